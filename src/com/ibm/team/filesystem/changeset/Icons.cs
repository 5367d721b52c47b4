namespace com.ibm.team.filesystem.changeset
{
    /// <summary>
    /// Icons used by Changeset Explorer
    /// </summary>
    public static class Icons
    {
        /// <summary>
        /// Component icon
        /// </summary>
        public const string COMPONENT_ICON = @"..\images\compont_obj.gif";

        /// <summary>
        /// Baseline icon
        /// </summary>
        public const string BASELINE_ICON = @"..\images\baseline_obj.gif";

        /// <summary>
        /// folder icon
        /// </summary>
        public const string RELATED_GROUP_FOLDER = @"..\images\portsfolder_obj.gif";

        /// <summary>
        /// folder icon
        /// </summary>
        public const string FOLDER_ICON = @"..\images\folder_obj.gif";

        /// <summary>
        /// in folder icon
        /// </summary>
        public const string IN_FOLDER_ICON = @"..\images\in_folder_obj.gif";

        /// <summary>
        /// out folder icon
        /// </summary>
        public const string OUT_FOLDER_ICON = @"..\images\out_folder_obj.gif";

        /// <summary>
        /// symbolic link icon
        /// </summary>
        public const string SYM_LINK_ICON = @"..\images\symbolic_link.gif";

        /// <summary>
        /// file icon
        /// </summary>
        public const string FILE_ICON = @"..\images\file_obj.gif";

        /// <summary>
        /// Changeset icon
        /// </summary>
        public const string CHANGESET_ICON = @"..\images\compchange_obj.gif";

        /// <summary>
        /// Overlay for outgoing, small
        /// </summary>
        public const string OVERLAY_OUT_SMALL_ICON = @"..\images\out_ovr.gif";

        /// <summary>
        /// Overlay for outgoing, big
        /// </summary>
        public const string OVERLAY_OUT_BIG_ICON = @"..\images\outchg_ovr.gif";

        /// <summary>
        /// Overlay for outgoing, big, added
        /// </summary>
        public const string OVERLAY_OUT_ADD_ICON = @"..\images\outadd_ovr.gif";

        /// <summary>
        /// Overlay for outgoing, big, deleted
        /// </summary>
        public const string OVERLAY_OUT_DELETE_ICON = @"..\images\outdel_ovr.gif";

        /// <summary>
        /// Overlay for incoming, small
        /// </summary>
        public const string OVERLAY_IN_SMALL_ICON = @"..\images\in_ovr.gif";

        /// <summary>
        /// Overlay for incoming, big
        /// </summary>
        public const string OVERLAY_IN_BIG_ICON = @"..\images\inchg_ovr.gif";

        /// <summary>
        /// Overlay for incoming, big, added
        /// </summary>
        public const string OVERLAY_IN_ADD_ICON = @"..\images\inadd_ovr.gif";

        /// <summary>
        /// Overlay for incoming, big, deleted
        /// </summary>
        public const string OVERLAY_IN_DELETE_ICON = @"..\images\indel_ovr.gif";

        /// <summary>
        /// Changeset icon for completed changesets
        /// </summary>
        public const string CHANGESET_COMPLETE_ICON = @"..\images\compchange.gif";

        /// <summary>
        /// Overlay for work item indicator
        /// </summary>
        public const string OVERLAY_WORKITEM_ICON = @"..\images\chng-plus_ovr.gif";

        /// <summary>
        /// Overlay for work item of multiple items indicator
        /// </summary>
        public const string OVERLAY_MANY_WORKITEM_ICON = @"..\images\chng-plus-many_ovr.gif";
    }
}
