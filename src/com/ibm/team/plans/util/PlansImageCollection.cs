using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.plans.util
{
    /// <summary>
    /// This class is the entry point for accessing images needed by the plans plugin
    /// </summary>
    public class PlansImageCollection
    {
        /// <summary>
        /// Public and not readonly, so changing it at runtime breaks URIs for images that load
        /// later, but not IMAGE_PATH_PREFIX, which is fixed at class initialisation.
        /// </summary>
        public static string PACK_NAME = "pack://application:,,,/";

        // Plans services plugin name - Used when generating a URL to access images
        private const string ASSEMBLY_PATH = "PlansUI";

        // directory name where images are saved
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        // URI that is used to access image resources
        // This path format with "component" in the URI is the only
        // pattern that works when combining a WPF Frame and a UserControl
        // for displaying results.
        private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        // Punctuation
        public static string FORWARD_SLASH = "/";
        public static string BACKWARD_SLASH = "\\";

        public static string PLANS_DOMAIN = "planning_domain.gif";
        public static string CURR_ITER_PLAN = "crt_iteration_plan.gif";
        public static string ITER_PLAN = "iteration_plan.gif";
        public static string DEVELOPMENT_LINE = "develop_line_obj.gif";
        public static string PRJ_DEVELOPMENT_PLAN = "project_devline_obj.gif";
        public static string RELEASE_PLAN = "release_plan.gif";
        public static string PLAN_EDITOR = "iteration_plan_editor.gif";
        public static string REFRESH = "refresh.gif";
        public static string WORKITEMS = "sectn_wkitems.gif";
        public static string PRODUCT_BACKLOG = "backlog_plan_obj.gif";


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
        /// Using the iconName string creates a URI string used find an image
        /// </summary>		
        /// <param name="iconName">File name of the image</param>
        public static ImageSource GetImageSource(string iconName)
        {
            Uri uri = GetImageUri(iconName);
            // A null URI makes the BitmapImage constructor throw; GetImage catches that, but
            // direct callers do not.
            BitmapImage bitmapSource = new BitmapImage(uri);
            return bitmapSource;
        }

        /// <summary>
        /// Using the iconName string grabs the image found at GetImageUri()
        /// </summary>
        /// <param name="iconName">URI of the image</param>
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
