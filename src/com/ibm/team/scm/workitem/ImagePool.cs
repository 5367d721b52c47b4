using System;
using System.Windows;
using System.Drawing;

namespace com.ibm.team.scm.workitem
{
    /// <summary>
    /// Builds WPF pack URIs for the images embedded under images/ in this assembly.
    /// </summary>
    class ImagePool
    {
        public const String PACK_NAME = "pack://application:,,,/";
        public const String COMPONENT_RESOURCE_PATH = ";component/images/";
        public const String FORWARD_SLASH = "/";
        public const String BACKWARD_SLASH = "\\";

        public const String ACCEPT_ICON = "accept_action.gif";
        public const String CHANGE_SUMMARY = "change_summary.gif";
        public const String EDIT_CHANGE_SET_COMMENT = "check_in_comment_ovr.gif";
        public const String LOCATE_CHANGE_SET = "locate_change_obj.gif";
        public const String RELATED_ARTIFACTS = "related_artifact_ovr.gif";

        /// <summary>
        /// Gets the URI for images in the ScmWorkItem image repository.
        /// </summary>
        /// <param name="iconName">The file name of the icon.</param>
        /// <returns>An absolute image URI for use in any WPF element.</returns>
        public static Uri GetImageUri(String iconName)
        {
            return GetImageUri(iconName, String.Empty);
        }

        /// <summary>
        /// Gets the URI for images in the ScmWorkItem image repository.
        /// </summary>
        /// <param name="iconName">The file name of the icon.</param>
        /// <param name="relativePath">The relative path in the assembly to find the icon.</param>
        /// <returns>An absolute image URI for use in any WPF element.</returns>
        public static Uri GetImageUri(String iconName, String relativePath)
        {
            String assembly = typeof(ImagePool).Assembly.GetName().Name;
            return GetImageUri(iconName, relativePath, assembly);
        }

        /// <summary>
        /// Gets the URI for images in the ScmWorkItem image repository.
        /// </summary>
        /// <param name="iconName">The file name of the icon.</param>
        /// <param name="relativePath">The relative path in the assembly to find the icon.</param>
        /// <param name="assemblyName">The name of the assembly that contains the icon.</param>
        /// <returns>An absolute image URI for use in any WPF element.</returns>
        public static Uri GetImageUri(String iconName, String relativePath, String assemblyName)
        {
            String sUri = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;
            // Throws UriFormatException for a malformed name; GetImage catches this.
            Uri uri = new Uri(sUri, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Gets the Image for a given icon.
        /// Needed only for cross-pane UI (such as UAs) as WPF gets the image automatically using the uri we are returning above.
        /// </summary>
        /// <param name="iconName">The file name of the icon.</param>
        /// <returns>The image, or null if it cannot be loaded.</returns>
        public static Image GetImage(String iconName)
        {
            try
            {
                Uri imageUri = GetImageUri(iconName);

                // GetResourceStream needs the pack scheme to be registered, which happens once a
                // WPF Application exists.
                System.Windows.Resources.StreamResourceInfo info = System.Windows.Application.GetResourceStream(imageUri);
                if (info != null)
                {
                    // The stream is not disposed here because GDI+ needs the source stream to stay
                    // open for the image's lifetime.
                    return System.Drawing.Image.FromStream(info.Stream);
                }
                return null;
            }
            catch (Exception e)
            {
                // Any failure is logged as a warning and turned into null; callers must handle a
                // null image.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
