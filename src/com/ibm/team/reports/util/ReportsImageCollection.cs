using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.reports.util
{
    /// <summary>
    /// This class is the entry point for accessing images needed by the reports plugin
    /// </summary>
    public class ReportsImageCollection
    {
        public static string PACK_NAME = "pack://application:,,,/";

        // Reports plugin name - Used when generating a URL to access images
        private const string ASSEMBLY_PATH = "ReportsUI";

        // directory name where images are saved
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        // URI that is used to access image resources
        private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public static string REPORTS_DOMAIN = "reports_domain.gif";
        public static string REPORTS_FOLDER = "report_folder.gif";
        public static string REPORT = "report.gif";
        public static string DEFAULT_REPORT = "default_report.gif";
        public static string RENAME = "rename.gif";
        public static string DELETE = "delete.gif";
        public static string REFRESH = "refresh.gif";

        /// <summary>
        /// Using the iconName string creates a URI string used find an image
        /// </summary>
        /// <param name="iconName">File name of the image</param>
        public static Uri GetImageUri(string iconName)
        {
            try
            {
                // An invalid URI is traced and returns null instead of throwing.
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Using the iconName string creates the image source found at GetImageUri()
        /// </summary>
        /// <param name="iconName">File name of the image</param>
        public static ImageSource GetImageSource(string iconName)
        {
            return new BitmapImage(GetImageUri(iconName));
        }

        /// <summary>
        /// Using the iconName string grabs the image found at GetImageUri()
        /// </summary>
        /// <param name="iconName">File name of the image</param>
        public static Image GetImage(string iconName)
        {
            // Any failure results in a null image, so menu items are shown without an icon rather
            // than failing.
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconName);
                return image;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
