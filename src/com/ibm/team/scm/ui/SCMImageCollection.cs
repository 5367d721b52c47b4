using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Centralized access to the source control images. An image is named by its file name in
    /// the images folder of this assembly's resources (for example "refresh_co.gif").
    /// </summary>
    public static class SCMImageCollection
    {
        //Icon constants
        public const string USER = "user_obj.gif";
        public const string ACTION_LOCK_RESOURCE = "locks.gif";
        public const string ACTION_UNLOCK_RESOURCE = "unlock.gif";
        public const string ACTION_CHECK_IN_RESOURCE = "checkin_chnge.gif";
        public const string ACTION_DELIVER_RESOURCE = "deliver_action.gif";
        public const string LOCATECHANGESET_ICON = "locate_changeset.gif";
        public const string CURRENT_SANDBOX_ICON = "current_sandbox.gif";
        public const string EXPLORE_SANDBOX_ICON = "explore_sandbox.gif";
        public const string OPEN_SANDBOX_IN_EXPLORER_ICON = "open_sandbox_explorer.gif";
        public const string OPEN_SANDBOX_PROJECT_ICON = "open_sandbox_project.gif";
        public const string GENERATE_LOAD_RULES_ICON = "generate_load_rules.gif";
        public const string CREATE_CONFIGURATION_FILE = "create_config_file.gif";
        public const string TRACK_PENDING_CHANGES_ICON = "track_pending_changes.gif";
        public const string SYM_LINK_ICON = "symbolic_link.gif";
        public const string EXPAND_ALL_ICON = "expandall.gif";
        public const string COLLAPSE_ALL_ICON = "collapseall.gif";

        // Overlays shown on menu items
        public const string ACCEPT_OVR = "accept_ovr.gif";
        public const string UNDO_OVR = "undo_ovr.gif";
        public const string MOVE_GENERIC_OVR = "move_ovr.gif";
        public const string RENAME_OVR = "rename_ovr.gif";
        public const string SHARE_OVR = "share_ovr.gif";
        public const string DISCONNECT_OVR = "disconnect_ovr.gif";
        public const string CHECKIN_COMMENT_OVR = "checkin_comment_ovr.gif";
        public const string RELATED_ARTIFACTS_OVR = "related_artifacts_ovr.gif";
        public const string PROPERTIES_OVER = "properties_ovr.gif";
        public const string ADD_TO_IGNORELIST_OVR = "add_ignore_ovr.gif";
        public const string REMOVE_IGNORELIST_OVR = "remove_ignore_ovr.gif";

        // How well a located change set matches: empty, a quarter, half, three quarters, full
        public const string LCS_MATCH_EMPTY = "lcs_match_empty.gif";
        public const string LCS_MATCH_QUARTER_FULL = "lcs_match_quarter.gif";
        public const string LCS_MATCH_HALF_FULL = "lcs_match_half.gif";
        public const string LCS_MATCH_THREE_FULL = "lcs_match_three_quarters.gif";
        public const string LCS_MATCH_FULL = "lcs_match_full.gif";

        /// <summary>
        /// The simple name of the assembly holding this class, so the images resolve inside that
        /// assembly even when another assembly is the running application.
        /// </summary>
        private static readonly string ASSEMBLY_PATH = typeof(SCMImageCollection).Assembly.GetName().Name;
        private const string PACK_NAME = "pack://application:,,,/";
        private const string COMPONENT_RESOURCE_PATH = ";component/";
        private const string IMAGES_FOLDER = "images/";
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH + IMAGES_FOLDER;

        /// <summary>
        /// Gets the image URI of an image from the images folder.
        /// </summary>
        /// <param name="iconName">file name within the images folder</param>
        /// <returns>image URI</returns>
        public static Uri GetImageUri(String iconName)
        {
            return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
        }

        /// <summary>
        /// Gets the image source of an image from the images folder.
        /// </summary>
        /// <param name="iconName">file name within the images folder</param>
        /// <returns>image source</returns>
        public static ImageSource GetImageSource(String iconName)
        {
            return new BitmapImage(GetImageUri(iconName));
        }

        /// <summary>
        /// Gets an image control for an image from the images folder.
        /// </summary>
        /// <param name="iconName">file name within the images folder</param>
        /// <returns>image control, null on failure</returns>
        public static Image GetImage(String iconName)
        {
            try
            {
                return new Image()
                {
                    Source = GetImageSource(iconName)
                };
            }
            catch (Exception e)
            {
                // A missing image must not keep a menu from being built: the failure is logged and
                // the item goes without an icon.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
