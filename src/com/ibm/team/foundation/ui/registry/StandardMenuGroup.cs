namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The menu groups that the contributions of several components share.
    /// </summary>
    public static class StandardMenuGroup
    {
        public const MenuGroup Open = MenuGroup.Open;

        /// <summary>
        /// Actions that run something, such as requesting a build.
        /// </summary>
        public const MenuGroup RunActions = MenuGroup.Actions;

        public const MenuGroup Refresh = MenuGroup.Refresh;
    }
}
