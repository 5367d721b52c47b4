namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Relevances of contributed menu items named after the menu group they go in; like
    /// <see cref="GroupRelevance"/>, higher relevance comes first within a group.
    /// </summary>
    public static class MenuRelevance
    {
        public const int OPEN = GroupRelevance.OPEN;

        public const int MODIFY = 50;

        public const int URL = GroupRelevance.DIAGNOSTICS;
    }
}
