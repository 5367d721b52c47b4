/*
 * Extends ExplorerImageCollection without new behaviour, adding only one static icon file name.
 */
namespace com.ibm.team.explorer.extensions.contextmenu
{
    using System;
    using Microsoft.Win32;
    using com.ibm.team.foundation.ui.explorer.utils;

    /// <summary>
    /// Default images.
    /// </summary>
    internal class ImageCollection : ExplorerImageCollection
    {
        /// <summary>
        /// Only calls the base constructor.
        /// </summary>
        public ImageCollection() : base() {}
        
        /// <summary>
        /// The static field is shared by all instances.
        /// </summary>
        public static String RTC_MEN_ICON = "rtc-menu.ico";
    }
}
