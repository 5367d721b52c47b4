namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Standard relevances of contributed menu items. Within a group, items of higher relevance
    /// come first; callers add or subtract a little to order items that share one.
    /// </summary>
    public static class GroupRelevance
    {
        public const int NEW = 100;

        public const int OPEN = 90;

        public const int VIEWS = 80;

        public const int DIAGNOSTICS = 10;
    }
}
