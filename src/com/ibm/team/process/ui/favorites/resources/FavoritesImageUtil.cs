using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Windows.Controls;


namespace com.ibm.team.process.ui.favorites.resources
{
    /// <summary>
    /// Utility class for dealing with images.
    /// This class provides methods to convert an image name
    /// into an ImageSource or a Image.
    /// </summary>
    class FavoritesImageUtil
    {
        /// <summary>
        /// Folder path to be prepended in order to 
        /// locate images pertaining to this extension.
        /// </summary>
        private static readonly String ASSEMBLY_PATH = "Favorites";

        /// <summary>
        /// Path prefix used in loading the images.
        /// Includes the given folder path as relative
        /// to the root of this plug-in dll.
        /// </summary>
        private static readonly String IMAGE_PATH_PREFIX = 
            PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        /// <summary>
        /// The pack name which contains the image.
        /// </summary>
        public const String PACK_NAME = "pack://application:,,,/";

        /// <summary>
        /// The assemble belonging to a named project level
        /// called "component".  The folder path begins
        /// from within a project root in the workspace which
        /// is listed after the <code>COMPONENT_RESOURCE_PATH</code>.
        /// </summary>
        private const String COMPONENT_RESOURCE_PATH =
            ";component/images/";
       

        #region METHODS

        /// <summary>
        /// String which specified the forward slash value.
        /// </summary>
        public const String FORWARD_SLASH = "/";

        /// <summary>
        /// String which specified the backward slash value.
        /// </summary>
        public const String BACKWARD_SLASH = "\\";

        public const string REFRESH_ICON = "refresh_co.gif";
        public const string DELETE_ICON = "delete_edit.gif";

        /// <summary>
        /// Checks icon image of the given view part and returns the complete uri to the file.
        /// </summary>
        /// <param name="iconName">relative path of the icon we require.</param>
        /// <returns>full path to the icon</returns>
        public static Uri GetImageUri(String iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception ex)
            {
                // A name that does not form a valid absolute URI is traced as a warning and gives
                // null instead of throwing.
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The image source generated from an ImageName.
        /// </summary>
        /// <param name="iconName">The name of the image file including extension
        /// but not including the folder path.  This must be
        /// a file in the /images directory of this extension bundle.</param>
        /// <returns>The <code>ImageSource</code> of the corresponding iconName.</returns>
        /// <remarks>A BitmapImage object represents an image with extended support for
        /// Windows Presentation Foundation (WPF) data binding.</remarks>
        public static ImageSource GetImageSource(String iconName)
        {
            Uri uri = GetImageUri(iconName);
            BitmapImage bimg = new BitmapImage(uri);
            return bimg;

        }

        /// <summary>
        /// Converts an image name to an image.
        /// </summary>
        /// <param name="iconName">The name of the icon to convert.</param>
        /// <returns>The image created.  If an exception occurs, null is returned.</returns>
        /// <remarks>This method is merely a shortcut which calls the GetImageSource
        /// and then assigns the result to the supplied Image.Source.</remarks>
        public static System.Windows.Controls.Image GetImage(String iconName)
        {
            // Any failure while building the image or its source is traced as a warning, and null
            // is returned to the caller.
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconName);
                return image;
            }
            catch (Exception exept)
            {
                RTCTrace.Msg(TraceLevel.Warning, exept.ToString());
                return null;
            }
        }


        #endregion
    }
}
