/*
 * Builds absolute pack URIs for image files embedded in this assembly under images/, given only a
 * file name such as one of the icon constants below.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Controls;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.admin
{
	public class WinExplorerImageCollection
	{
		public const string PACK_NAME = "pack://application:,,,/";

        private static readonly String ASSEMBLY_PATH = typeof(WinExplorerImageCollection).Assembly.GetName().Name;
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

		public const string FORWARD_SLASH = "/";
		public const string BACKWARD_SLASH = "\\"; // use two \\ so that the \ itself isn't escaped

		/*
		 * Constants for the filenames for the icons to use in the window
		 */
		public const string RTC16_ICON = "RTC_16.png";
		public const string JAZZ_ICON = "Jazz_16.gif";
		public const string TAN_ICON = "manage_tan.png";
		public const string Pref_ICON = "manage_prefs.png";

        public static Uri GetImageUri(string iconName)
        {
            try
            {
                // For example TAN_ICON yields the prefix followed by manage_tan.png; a name that
                // makes the URI invalid is traced as a warning and yields null, not an exception.
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }

            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

      
    }
}
