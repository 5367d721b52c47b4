using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui
{
    /// <summary>
    /// Entry point for the images of the process UI (team artifacts tree, pickers, menus)
    /// </summary>
    public static class ProcessImageCollection
    {
        private static readonly string ASSEMBLY_PATH = typeof(ProcessImageCollection).Assembly.GetName().Name;
        private const string PACK_NAME = "pack://application:,,,/";
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public const string PROJECT_AREA_ROOT_ICON = "projectarea_obj.gif";

        /// <summary>
        /// The pack URI of the named image, or null (traced) when it can't be formed
        /// </summary>
        public static Uri GetImageUri(string iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// An Image control showing the named image (menu icons), or null (traced) when it can't be loaded
        /// </summary>
        public static Image GetImage(string iconName)
        {
            try
            {
                Image image = new Image();
                image.Source = new BitmapImage(GetImageUri(iconName));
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
