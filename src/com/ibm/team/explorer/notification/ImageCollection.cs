/*
 * Builds WPF pack URIs for image files embedded under the images folder of the
 * RTCShellNotification assembly and loads them as WrapperImage objects. GetImage calls
 * GetImageUri, reads the resource stream through Application, and both methods trace failures and
 * return null instead of throwing.
 */
namespace com.ibm.team.explorer.notification
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Resources;

    using com.ibm.team.foundation.ui.explorer.utils;
    using com.ibm.team.RTC.NET.diagnostic;

    internal static class ImageCollection
    {
        public const string PACK_NAME = "pack://application:,,,/";
        private static readonly string ASSEMBLY_PATH = "RTCShellNotification";
        /// <summary>
        /// COMPONENT_RESOURCE_PATH is a compile-time constant, so using it before its declaration
        /// works, but ASSEMBLY_PATH is static readonly and must stay declared above this field or
        /// it would still be null here.
        /// </summary>
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        private const string COMPONENT_RESOURCE_PATH = ";component" + FORWARD_SLASH + "images" + FORWARD_SLASH;

        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = @"\";

        public const string RtcIcon = "RTC.ico";
        public const string OpenSandboxInExplorer = "windows-explorer_co.gif";      
        public const string Sandbox = "sandbox_obj.gif";
        public const string CurrentSandbox = "current_sandbox.gif";
        public const string PendingChanges = "change_obj.gif";


        public static Uri GetImageUri(String iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                return null;
            }
        }
        public static WrapperImage GetImage(String icon)
        {
            StreamResourceInfo streamInfo = null;

            try
            {
                Uri icon_uri = GetImageUri(icon);
                streamInfo = Application.GetResourceStream(icon_uri);
                return new WrapperImage(streamInfo);
            }
            catch (Exception ex)
            {
                // A null stream means the failure came from building the URI or reading the
                // resource, including a null URI from GetImageUri, not from the WrapperImage
                // constructor.
                if (streamInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Unable to obtain stream from image " + icon);
                }
                RTCTrace.Exception(ex);
                return null;
            }
        }
    }
}
