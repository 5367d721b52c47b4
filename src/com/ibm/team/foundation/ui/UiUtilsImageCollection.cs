/*
 * Builds pack URIs for icons stored under the images folder of the UiUtils assembly and loads them
 * as a WPF ImageSource, a WPF Image control or a System.Drawing image. The loaders build on
 * GetImageUri, or on the same resource path, and trace failures as warnings. GetImageUri, GetImage
 * and GetDrawingImage then return null, while GetImageSource lets errors through to its caller.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using ToolBar = System.Windows.Controls.ToolBar;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Image Collection - store static imge path and image type constant
    /// </summary>
    public static class UiUtilsImageCollection
    {
        private static readonly string ASSEMBLY_PATH = "UiUtils";
        /// <summary>
        /// COMPONENT_RESOURCE_PATH is a const, so it is set even though it is declared below; the
        /// prefix ends at the images folder, ready for a file name.
        /// </summary>
        private static readonly string IMAGE_PATH_PREFIX = "pack://application:,,,/" + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public const string PACK_NAME = "pack://application:,,,/";

        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        public const string FORWARD_SLASH = @"/";
        public const string BACKWARD_SLASH = @"\";

        public const string WARNING_ICON = "Warning.gif";
        public const string ERROR_ICON = "error.gif";
        public const string INFO_ICON = "info.gif";
        public const string OK_ICON = "ok.gif";
        public const string REFRESH_ICON = "refresh.gif";
        /// <summary>
        /// HELP_ICON names the same image file as INFO_ICON.
        /// </summary>
        public const string HELP_ICON = "info.gif";
        public const string PROGRESS_ICON = "progress.gif";

        public static Uri GetImageUri(string iconName)
        {
            try
            {
                // Example: OK_ICON appended to the prefix names ok.gif in the images folder of the
                // UiUtils assembly.
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static ImageSource GetImageSource(string iconName)
        {
            Uri iconUri = GetImageUri(iconName);
            // A null Uri from GetImageUri makes the BitmapImage constructor throw; GetImage
            // catches that, but direct callers do not.
            return new BitmapImage(iconUri);
        }

        public static Image GetImage(string iconName)
        {
            ImageSource image;
            try
            {
                image = GetImageSource(iconName);

                return new Image()
                {
                    Source = image
                };
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static System.Drawing.Image GetDrawingImage(string iconName)
        {
            // GetResourceStream takes the assembly-relative form of the path rather than the pack
            // prefix; any failure, such as a missing resource, is traced and yields null.
            try
            {
                // The image is read from the same assembly resource that the pack uri names.
                return System.Drawing.Image.FromStream(System.Windows.Application.GetResourceStream(
                    new Uri(FORWARD_SLASH + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH + iconName, UriKind.Relative)).Stream);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
