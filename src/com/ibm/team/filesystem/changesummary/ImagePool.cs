/*
 * Builds WPF pack URIs, resource path strings, image sources and Image controls for the change
 * summary icons, whose file names are kept as constants here. GetImage wraps GetImageSource, which
 * wraps the one-argument GetImageUri, which adds this class's own assembly name before calling the
 * two-argument form. Only GetImage catches failures.
 */
using System;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary
{
    public class ImagePool
    {

        /// <summary>
        /// These are the pieces GetImageUri joins. COMPONENT_RESOURCE_PATH starts with a semicolon
        /// because the assembly name sits between PACK_NAME and it.
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        public const string RESOURCE_PATH = "resources/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = @"\";

        /// <summary>
        /// Icon file names only. Each one is appended to the images folder path, so it must match
        /// the resource file name.
        /// </summary>
        public const string CHANGE_SUMMARY_ICON = "change_summary.gif";
        public const string COMPONENT_ICON = "component_obj.gif";
        public const string FOLDER_ICON = "folder_obj.gif";
        public const string FILE_ICON = "file_obj.gif";
        public const string CHANGE_WORKSPACE_ICON = "change_workspace.gif";
        public const string OVERLAY_FILE_CHANGE_DIRTY_ICON = "overlay_change_dirty.gif";
        public const string OVERLAY_FILE_CHANGE_ADD_ICON = "overlay_change_add.gif";
        public const string OVERLAY_FILE_CHANGE_DEL_ICON = "overlay_change_delete.gif";
        public const string BASELINE_ICON = "baseline_obj.gif";
        public const string IN_FOLDER_ICON = "in_folder_obj.gif";
        public const string OUT_FOLDER_ICON = "out_folder_obj.gif";
        public const string SYM_LINK_ICON = "symbolic_link.gif";
        public const string CHANGESET_ICON = "change_obj.gif";
        public const string OVERLAY_OUT_SMALL_ICON = "out_ovr.gif";
        public const string OVERLAY_OUT_BIG_ICON = "outchg_ovr.gif";
        public const string OVERLAY_OUT_ADD_ICON = "outadd_ovr.gif";
        public const string OVERLAY_OUT_DELETE_ICON = "outdel_ovr.gif";
        public const string OVERLAY_IN_SMALL_ICON = "in_ovr.gif";
        public const string OVERLAY_IN_BIG_ICON = "inchg_ovr.gif";
        public const string OVERLAY_IN_ADD_ICON = "inadd_ovr.gif";
        public const string OVERLAY_IN_DELETE_ICON = "indel_ovr.gif";
        public const string CHANGESET_COMPLETE_ICON = "compchange.gif";
        public const string OVERLAY_WORKITEM_ICON = "chng-plus_ovr.gif";
        public const string OVERLAY_MANY_WORKITEM_ICON = "chng-plus-many_ovr.gif";
        public const string DETAILS_PANE_CHECKED_ICON = "checked.gif";
        public const string WARNING_ICON = "warning.gif";

        public static Uri GetImageUri(string iconName)
        {
            string assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return ImagePool.GetImageUri(iconName, assemblyName);
        }

        public static Uri GetImageUri(string iconName, string assemblyName)
        {
            string uriString = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + iconName;
            Uri uri = new Uri(uriString, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// relativePath must carry its own trailing slash. With relativePath "icons/" and
        /// "file_obj.gif" the result is resources/icons/file_obj.gif, while "icons" would give
        /// resources/iconsfile_obj.gif.
        /// </summary>
        public static string GetResourcePath(string iconName, string relativePath)
        {
            return RESOURCE_PATH + relativePath + iconName;
        }

        /// <summary>
        /// Exceptions from building the URI or the BitmapImage are not caught here and reach the
        /// caller.
        /// </summary>
        public static ImageSource GetImageSource(string iconName)
        {
            Uri uri = ImagePool.GetImageUri(iconName);
            return new BitmapImage(uri);
        }

        public static System.Windows.Controls.Image GetImage(string iconName)
        {
            try
            {
                return new System.Windows.Controls.Image() { Source = GetImageSource(iconName) };
            }
            catch(Exception e)
            {
                // Any failure is traced as a warning and null is returned, so callers must handle
                // a null Image.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;
        }
    }
}
