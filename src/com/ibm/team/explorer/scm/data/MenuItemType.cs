namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// How an entry of the explorer's context menu is shown. A simple item runs its handler when
    /// clicked; a parent item opens a popup of its child items. The contributions name the two
    /// kinds in several ways; every spelling has the value of its kind.
    /// </summary>
    public enum MenuItemType
    {
        SimpleItem = 0,
        Action = SimpleItem,
        ACTION = SimpleItem,
        Normal = SimpleItem,
        PopupMenu = SimpleItem,
        HandlesOwn = SimpleItem,

        ParentMenuItem = 1,
        CASCADING = ParentMenuItem,
        Submenu = ParentMenuItem
    }
}
