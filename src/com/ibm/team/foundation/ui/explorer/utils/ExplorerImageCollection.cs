/*
 * Maps menu icon file names to WPF pack resource URIs in one assembly's images folder and loads
 * them as Windows Forms images or as disposable icon wrappers. Each loader builds the URI with
 * GetImageUri, opens the stream with Application.GetResourceStream and converts it. On any
 * exception it traces the error and returns null, so callers must check for null.
 */
using System;
using System.Windows.Resources;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    public class ExplorerImageCollection
    {
        private const string PackName = "pack://application:,,,/";
        private const string ComponentResourcePath = ";component/images/";
        private const string AssemblyPath = "UiUtils_WinExplorer";
        /// <summary>
        /// Built once at type initialization. GetImageUri appends the file name, so accept-menu.ico
        /// becomes the last segment after the images folder of the UiUtils_WinExplorer component.
        /// </summary>
        private static readonly string ImagePathPrefix = PackName + AssemblyPath + ComponentResourcePath;

        /// <summary>
        /// Each value is a file name relative to that images folder, not a full path.
        /// </summary>
        public const string AcceptMenuicon = "accept-menu.ico";
        public const string AddtoignorelistMenuicon = "add-ignorelist-menu.ico";
        public const string CheckinMenuicon = "checkin-menu.ico";
        public const string CheckinCommentMenuicon = "check-in-comment.ico";
        public const string DeliverMenuicon = "deliver-menu.ico";
        public const string DisconnectMenuicon = "disconnect-menu.ico";
        public const string HistoryMenuicon = "history-menu.ico";
        public const string LockMenuicon = "lock-menu.ico";
        public const string MoveMenuicon = "move-menu.ico";
        public const string PropertiesMenuicon = "properties-menu.ico";
        public const string RefreshMenuicon = "refresh-menu.ico";
        public const string RemoveignorelistMenuicon = "remove-ignorelist-menu.ico";
        public const string RenameMenuicon = "rename-menu.ico";
        public const string SetsandboxMenuicon = "set-sandbox-menu.ico";
        public const string ShareMenuicon = "share-menu.ico";
        public const string StatusMenuicon = "status-menu.ico";
        public const string UndoMenuicon = "undo-menu.ico";
        public const string UnlockMenuicon = "unlock-menu.ico";
        public const string RelatedartifactsMenuicon = "related-artifact-menu.ico";
        public const string RelatedworkitemsMenuicon = "related-workitem-menu.ico";
        /// <summary>
        /// RefreshSandboxInExplorerIcon and CurrentSandbox name the same files as RefreshMenuicon
        /// and SetsandboxMenuicon.
        /// </summary>
        public const string RefreshSandboxInExplorerIcon = "refresh-menu.ico";
        public const string CurrentSandbox = "set-sandbox-menu.ico";

        public const string NewChangeSetIcon = "new-changeset-menu.ico";
        public const string ChangeSetMenuIcon = "changeset-menu.ico";
        public const string CurrentChangeSetMenuIcon = "current-changeset-menu.ico";
        public const string RtcMenuIcon = "rtc-menu.ico";
        public const string PendingChangesMenuIcon = "change_obj.ico";
        
        /// <summary>
        /// UriKind.Absolute makes the Uri constructor reject a combination that is not a valid
        /// absolute URI. That failure is logged as a warning and null is returned, and the loaders
        /// below then fail in GetResourceStream and return null as well.
        /// </summary>
        public static Uri GetImageUri(string iconName)
        {
            try
            {
                return new Uri(ImagePathPrefix + iconName, UriKind.Absolute);
            }
            catch (Exception exp)
            {
                RTCTrace.Msg(TraceLevel.Warning, exp.ToString());
            }
            return null;
        }

        /// <summary>
        /// Returns its argument unchanged and adds no prefix.
        /// </summary>
        public static string GetImagePath(string icon)
        {
            return icon;
        }

        /// <summary>
        /// Helper method to fetch an image resource (an icon or a picture) as an image for a
        /// Windows Forms menu item
        /// </summary>
        /// <param name="imageResourceName"></param>
        /// <returns>the image or null</returns>
        public static System.Drawing.Image GetImage(string imageResourceName)
        {
            try
            {
                StreamResourceInfo sResInfo = Application.GetResourceStream(GetImageUri(imageResourceName));
                using (System.IO.Stream stream = sResInfo.Stream)
                {
                    // The extension test ignores case, so a name ending in .ICO also takes the
                    // icon branch. ToBitmap produces a bitmap that outlives the icon, which is
                    // disposed when the block exits.
                    if (imageResourceName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                    {
                        using (System.Drawing.Icon icon = new System.Drawing.Icon(stream))
                        {
                            return icon.ToBitmap();
                        }
                    }
                    // The bitmap copy no longer needs the stream, which is closed here.
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                    {
                        return new System.Drawing.Bitmap(image);
                    }
                }
            }
            catch (Exception exp)
            {
                RTCTrace.Exception(exp);
            }
            return null;
        }

        /// <summary>
        /// Helper method to fetch the icon resource and return an instance of WrapperIcon
        /// </summary>
        /// <param name="embeddedIconResourceName"></param>
        /// <returns>WrapperIcon or null</returns>
        public static WrapperIcon GetIcon(string embeddedIconResourceName)
        {
           
            try
            {
                // The returned wrapper owns the resource stream and closes it only in its Dispose,
                // so the caller must dispose the wrapper.
                StreamResourceInfo sResInfo = Application.GetResourceStream(GetImageUri(embeddedIconResourceName));
                return new WrapperIcon(sResInfo);
            }
            catch (Exception exp)
            {
                RTCTrace.Exception(exp);
            }
            return null;
        }


        /// <summary>
        /// Helper method to fetch the icon resource and resize it to the target height 
        /// width
        /// </summary>
        /// <param name="embeddedIconResourceName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns>WrapperIcon or null</returns>
        public static WrapperIcon GetIcon(string embeddedIconResourceName, int width, int height)
        {
           
            try
            {
                // Width and height go straight to the icon constructor, which picks the image in
                // the icon file that best fits that size; the stream ownership is the same as in
                // the overload above.
                StreamResourceInfo sResInfo = Application.GetResourceStream(GetImageUri (embeddedIconResourceName));
                return new WrapperIcon(sResInfo, width, height);
            }
            catch (Exception exp)
            {
                RTCTrace.Exception(exp);
            }
            return null;
        }
    }  
    
}
