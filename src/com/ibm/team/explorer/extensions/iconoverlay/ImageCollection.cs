/*
 * Builds full paths to icon files kept in a resources folder beside the assembly that holds this
 * class; callers pass one of the icon name fields to GetImagePath.
 */
namespace com.ibm.team.explorer.extensions.iconoverlay
{
    internal class ImageCollection
    {
        static ImageCollection()
        {
            DefaultInstance = new ImageCollection();
        }

        /// <summary>
        /// The single instance, created once by the static constructor; the private constructor
        /// stops any other from being made.
        /// </summary>
        public static ImageCollection DefaultInstance { get; private set; }

        public static string UNRESOLVED_ICON = "unresolved.ico";
        public static string OUTGOING_ICON = "outgoing.ico";
        public static string IGNORED_ICON = "ignored.ico";
        public static string LOCKED_ICON = "locked.ico";
        public static string INCOMING_ICON = "incoming.ico";
        public static string CONFLICT_ICON = "conflict.ico";
        public static string SHARED_ICON = "shared.ico";

        private ImageCollection()
        {
        }

        public static string GetImagePath(string icon)
        {
            string rtcExtensionPath = DefaultInstance.GetType().Assembly.Location;

            // Cuts at the last backslash, so C:\ext\a.dll with LOCKED_ICON gives
            // C:\ext\resources\locked.ico.
            string rtcExtensionFolder = rtcExtensionPath.Substring(0, rtcExtensionPath.LastIndexOf('\\'));
            string rtcExtensionResourceFolder = rtcExtensionFolder + System.IO.Path.DirectorySeparatorChar + "resources";

            return rtcExtensionResourceFolder + System.IO.Path.DirectorySeparatorChar + icon;
        }
    }
}
