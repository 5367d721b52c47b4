namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Coarse relevances of contributed menu items; like <see cref="GroupRelevance"/>, higher
    /// relevance comes first within a group, so a low item goes after the group's other items.
    /// </summary>
    public static class Relevance
    {
        public const int Low = 0;
    }
}
