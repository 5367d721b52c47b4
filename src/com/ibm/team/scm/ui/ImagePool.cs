using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// This class represents a common place where you can get icons for the various 
    /// objects which are represented in the Source Control tree-variant (Streams, Workspaces and Baselines)
    /// </summary>
    public class ImagePool
    {
        public const String PACK_NAME = "pack://application:,,,/";
        public const String COMPONENT_RESOURCE_PATH = ";component/images/";
        public const String FORWARD_SLASH = "/";
        public const String BACKWARD_SLASH = @"\";

        /// <summary>
        /// These are public constants which hold the constant access path
        /// to the corresponding icons in the SCMSatResources
        /// </summary>
        public const String STREAM_ICON = "stream_obj.gif";
        public const String WORKSPACE_ICON = "workspace_obj.gif";
        public const String BASELINE_ICON = "baseline_obj.gif";
        public const String COMPONENT_ICON = "compont_obj.gif";
        public const String CHANGE_ICON = "change_obj.gif";
        public const String SNAPSHOT_ICON = "snapshot_obj.gif";
        public const String LOCKS_ICON = "locks.gif";

        public const String VIEW_HISTORY = "historyview.gif";

        public static String REPOSITORY_LOGIN = "repository_logged_in.gif";
        public static String REPOSITORY_LOGOUT = "repository_rep.gif";
        public static String USER = "user_obj.gif";

        // Project Area Uris
        public static String TEAM_AREA = "team-area.gif";
        public static String PROJECT_AREA = "project-area.gif";

        public const String WORKSPACE = "workspace_obj.gif";
        public const String STREAM = "stream_obj.gif";
        public const String SOURCE_CONTROL = "streams_obj.gif";
        public const String COMPONENT = "compont_obj.gif";

        /// <summary>
        /// An overloaded utility method to get an Image Uri
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Uri GetImageUri(String iconName)
        {
            // With no relative path the icon is looked up directly under the images folder.
            return GetImageUri(iconName, String.Empty);
        }

        /// <summary>
        /// An overloaded utility method to get an Image Uri
        /// </summary>
        /// <param name="iconName"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public static Uri GetImageUri(String iconName, String relativePath)
        {
            // Defaults to the assembly holding ImagePool, so icons come from this library's own
            // resources.
            String assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return GetImageUri(iconName, relativePath, assemblyName);
        }

        /// <summary>
        /// Creates a Image Uri for the icon, relative path and Assembly
        /// </summary>
        /// <param name="iconName"></param>
        /// <param name="relativePath"></param>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public static Uri GetImageUri(String iconName, String relativePath, String assemblyName)
        {
            // get the path to the icon from the SCM Resouces in the plugin
            String fullPath = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;
            // Throws UriFormatException if the parts do not form a valid absolute URI.
            Uri imageUri = new Uri(fullPath, UriKind.Absolute);
            return imageUri;
        }

        /// <summary>
        /// overloaded utility method to return an image
        /// </summary>
        /// <param name="iconName"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public static Image GetImage(String iconName, String relativePath)
        {
            String assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return GetImage(iconName, relativePath, assemblyName);
        }

        /// <summary>
        /// Returns an image based on the iconName and relativePath passed
        /// </summary>
        /// <param name="iconName"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public static Image GetImage(String iconName, String relativePath, String assemblyName)
        {
            Uri imageUri = GetImageUri(iconName, relativePath, assemblyName);
            Image image = new Image();
            // The bitmap is created from the URI straight away, so a missing resource surfaces
            // when the image loads, not here.
            BitmapImage bitmap = new BitmapImage(imageUri);
            image.Source = bitmap;
            return image;
        }
    }
}
