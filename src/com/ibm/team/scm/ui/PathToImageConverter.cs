using System;
using System.IO;
using System.Windows.Data;
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.ui
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Data;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.ui.resources;
    using System.Diagnostics;

    /// <summary>
    /// This class implements the IValueConverter interface
    /// This class is used as a XAML binder when binding Path Element or objects to Icons
    /// </summary>
    public class PathToImageConverter : IValueConverter
    {
        /// <summary>
        /// Static instance of the PathToImageConverter
        /// </summary>
        public static PathToImageConverter Instance = new PathToImageConverter();

        /// <summary>
        /// This is the pack URI for the images in the resource files
        /// </summary>
        private const string PACK_URI = "pack://application:,,,/{0};component/images/{1}";

        /// <summary>
        /// This method converts the path object to a corresponding BitmapImage.
        /// If the path is a folder, we are using our folder image
        /// if not we are getting the native icon for the file
        /// </summary>
        /// <param name="value">The path object</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>A BitmapImage</returns>
        public Object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // value must not be null; ToString is called on it unconditionally.
            String filePath = value.ToString();
            String iconName = "file_obj.gif";
            // Directories always get the bundled folder icon, not a shell icon.
            if (System.IO.Directory.Exists(filePath))
            {
                iconName = "folder_obj.gif";
            }
            else
            {
                // this is a workaround for getting a native file icon
                try
                {
                    SHFILEINFO shinfo = new SHFILEINFO();
                    // Asks the shell for the small icon of the path; the returned handle is turned
                    // into a WPF bitmap.
                    Win32.SHGetFileInfo(filePath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
                    try
                    {
                        return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(shinfo.hIcon, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        if (shinfo.hIcon != IntPtr.Zero)
                        {
                            Win32.DestroyIcon(shinfo.hIcon);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors from the shell lookup are only traced, and the bundled file icon is
                    // used instead.
                    RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                }
            }

            // if the path is not a folder/file return our default icon for a file
            String assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // The fallback icon comes from the assembly running this code.
            Uri uri = new Uri(String.Format(PACK_URI, assemblyName, iconName));
            BitmapImage bitmap = new BitmapImage(uri);
            return bitmap;
        }

        /// <summary>
        /// Default convert back operation.. Not implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public Object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; binding back always throws.
            throw new Exception(SCMUILibraryResources.NOT_IMPLEMENTED);
        }
    }
}
