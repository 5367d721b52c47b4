/*
 * Holds relative paths to GIF images as string constants. They fall into object icons, outgoing
 * and incoming change overlays, a completed change-set icon and work item overlays.
 */
namespace com.ibm.team.filesystem.ui.util
{
    public static class Icons
    {
        /// <summary>
        /// The doubled backslash is a C# escape, so at run time the value reads
        /// images\compont_obj.gif. Because these are const, each value is copied into every
        /// assembly that uses it, at compile time.
        /// </summary>
        public const string COMPONENT_ICON = "images\\compont_obj.gif";
        public const string COMPONENT_UNLOADED_ICON = "images\\compont_unld_obj.gif";
        public const string BASELINE_ICON = "images\\baseline_obj.gif";
        public const string RELATED_GROUP_FOLDER = "images\\portsfolder_obj.gif";
        public const string FOLDER_ICON = "images\\folder_obj.gif";
        public const string IN_FOLDER_ICON = "images\\in_folder_obj.gif";
        public const string OUT_FOLDER_ICON = "images\\out_folder_obj.gif";
        public const string SYM_LINK_ICON = "images\\symbolic_link.gif";
        public const string FILE_ICON = "images\\file_obj.gif";
        public const string CHANGESET_ICON = "images\\compchange_obj.gif";

        /// <summary>
        /// The four OUT overlays come in small, big, add and delete forms, and the four IN overlays
        /// below follow the same pattern.
        /// </summary>
        public const string OVERLAY_OUT_SMALL_ICON = "images\\out_ovr.gif";
        public const string OVERLAY_OUT_BIG_ICON = "images\\outchg_ovr.gif";
        public const string OVERLAY_OUT_ADD_ICON = "images\\outadd_ovr.gif";
        public const string OVERLAY_OUT_DELETE_ICON = "images\\outdel_ovr.gif";

        public const string OVERLAY_IN_SMALL_ICON = "images\\in_ovr.gif";
        public const string OVERLAY_IN_BIG_ICON = "images\\inchg_ovr.gif";
        public const string OVERLAY_IN_ADD_ICON = "images\\inadd_ovr.gif";
        public const string OVERLAY_IN_DELETE_ICON = "images\\indel_ovr.gif";

        public const string CHANGESET_COMPLETE_ICON = "images\\compchange.gif";

        public const string OVERLAY_WORKITEM_ICON = "images\\chng-plus_ovr.gif";
        /// <summary>
        /// This path differs from the one above only by the -many suffix in its file name.
        /// </summary>
        public const string OVERLAY_MANY_WORKITEM_ICON = "images\\chng-plus-many_ovr.gif";
    }
}
