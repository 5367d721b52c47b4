using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    class ImageUtil
    {
        // Common icon names
        public static string ERROR_OBJ = "error_obj.gif";
        public static string WARNING_OBJ = "warning_obj.gif";
        public static string SUCCESS_OBJ = "success_obj.gif";
        public static string ERROR_OVR = "error_ovr.gif";
        public static string SUCCESS_OVR = "success_ovr.gif";
        public static string WARN_OVR = "warn_ovr.gif";
        public static string OPERATION_OBJ = "operation_obj.gif";
        public static string REMOVE_OBJ = "remove_all.gif";
        public static string ACTION_HINT = "smartmode_co.gif";

        // this is the schema to find the embedded resource
        public const string PACK_NAME = "pack://application:,,,/";

        // places where image icons are stored
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        /// <summary>
        /// Built only from constants, so its value does not depend on the order in which static
        /// fields are initialized.
        /// </summary>
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ImageUtil.ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        // Assembly name
        private const string ASSEMBLY_PATH = "TeamAdvisor";

        public static Uri GetImageUri(string iconName, string relativePath, string assemblyName)
        {
            // skip the images dir prefix if not necessary
            string pathToImage = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;
            Uri uri = new Uri(pathToImage, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Returns null instead of throwing when the URI or bitmap cannot be made; GetImageSource
        /// has no catch of its own, so its errors are caught and logged here.
        /// </summary>
        public static Image GetImage(string iconName)
        {
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconName);
                return image;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;
        }

        public static ImageSource GetImageSource(string iconName)
        {
            Uri imageUri = GetImageUri(iconName);
            ImageSource imageSource = new BitmapImage(imageUri);
            return imageSource;
        }

        /// <summary>
        /// Returns null on a malformed URI, logging the exception as a warning.
        /// </summary>
        public static Uri GetImageUri(string iconName)
        {
            try
            {
                // get icons for expand and collapse
                Uri uri = new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
                return uri;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;
        }
    }
}
