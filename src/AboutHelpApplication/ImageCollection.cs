/*
 * Builds absolute WPF pack URIs that point at images compiled into this assembly's images folder,
 * and loads them as bitmaps; GetImageSource relies on GetImageUri for the path.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AboutHelpApplication
{
    class ImageCollection
    {
        /////////////////////////////////////////////////////////////////////////
        // Class-level variables
        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/"; //$NON-NLS-1$
        public const string RESOURCE_PATH = "resources/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = "\\";
        public const string RTC_ICON = "rtc.ico";

        public static ImageSource GetImageSource(string iconName)
        {
            Uri imageUri = GetImageUri(iconName);
            return new BitmapImage(imageUri);
        }

        public static Uri GetImageUri(string iconName)
        {
            string storageAssemblyName = typeof(ImageCollection).Assembly.GetName().Name;
            string uri = PACK_NAME + storageAssemblyName + COMPONENT_RESOURCE_PATH + iconName;
            Uri resourceUri = new Uri(uri, UriKind.Absolute);
            return resourceUri;
        }
    }
}
