/*
 * Resolves work item UI icons to WPF pack URIs and Image controls. GetImageName turns an icon file
 * name, such as the end of an attribute icon URI, into the file name kept under the images
 * folders. GetImageUri then joins PACK_NAME, an assembly name, COMPONENT_RESOURCE_PATH, a
 * subfolder constant and that file name. The GetImage and GetImageFromIconUrl overloads wrap the
 * URI in a BitmapImage or Image, and GetImageFromIconUrl falls back to an empty BitmapImage when
 * the URL is null or loading throws. GetIconUriForNavigatorFolders picks a navigator folder icon
 * by tree item type. Apart from the public static PININPUT_TRUE field, the class holds no mutable
 * state.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.navigator;

namespace com.ibm.team.workitem.ui
{
    public static class WorkItemImagePool
    {
        /// <summary>
        /// Fixed assembly name used only by GetIconUriForNavigatorFolders; the other helpers read
        /// the name from typeof(WorkItemImagePool).Assembly or take it as a parameter.
        /// </summary>
        private static readonly string ASSEMBLY_PATH = "WorkItemUILibrary"; // $NON-NLS-1$
        public const string PACK_NAME = "pack://application:,,,/"; // $NON-NLS-1$
        public const string COMPONENT_RESOURCE_PATH = ";component/images/"; // $NON-NLS-1$
        public const string FORWARD_SLASH = "/"; // $NON-NLS-1$
        public const string BACKWARD_SLASH = "\\"; // $NON-NLS-1$

        /// <summary>
        /// Subfolder names below images/; each ends in a slash because GetImageUri appends the file
        /// name straight after the relative path, with no separator of its own.
        /// </summary>
        public const string ENABLED = "EnabledIcons/"; // $NON-NLS-1$
        public const string NAVIGATOR = "Navigator/"; // $NON-NLS-1$
        public const string DIALOG = "Dialog/"; // $NON-NLS-1$
        public const string QUICK_SEARCH = "QuickSearch/"; // $NON-NLS-1$

        public const string ERROR = "error.gif"; // $NON-NLS-1$

        public const string CREATE_QUERY = "crtquery.gif"; // $NON-NLS-1$
        public const string EDIT_QUERY = "edit-current-query.gif"; // $NON-NLS-1$
        public const string RUN_QUERY = "run-query.gif"; // $NON-NLS-1$
        public const string REFRESH_QUERY = "refreshquery.gif"; // $NON-NLS-1$
        public const string CANCEL_QUERY = "cancel.gif"; // $NON-NLS-1$
        public const string CREATE_WORK_ITEM = "crtworkitem.gif"; // $NON-NLS-1$
        public const string CREATE_WORK_ITEM_FROM_TEMPLATE = "wifromtemplate.gif"; // $NON-NLS-1$
        public const string SEARCH_NEXT = "search_next.gif"; // $NON-NLS-1$
        public const string SEARCH_PREV = "search_prev.gif"; // $NON-NLS-1$

        public const string WORK_ITEM_QUERIES_ICON = "wrkitmqurs_obj.gif"; // $NON-NLS-1$
        public const string PROJECT_AREA_QUERIES_ICON = "project-area.gif"; // $NON-NLS-1$
        public const string PROJECT_AREA_SELECTED_ICON = "project-area-sel.gif"; // $NON-NLS-1$
        public const string PROJECT_AREA_NOT_SELECTED_ICON = "project-area-not-sel.gif"; // $NON-NLS-1$
        public const string QUERY_ICON = "wrkitmqur_obj.gif"; // $NON-NLS-1$
        public const string FOLDER_ICON = "folder_obj.gif"; // $NON-NLS-1$
        public const string TEAM_FOLDER_ICON = "team-area.gif"; // $NON-NLS-1$
        public const string USER_ICON = "user_obj.gif"; // $NON-NLS-1$
        public const string DELETE_ICON = "remove.gif"; // $NON-NLS-1$

        public const string QUICK_SEARCH_ICON = "q-search-icon.gif"; // $NON-NLS-1$
        public const string SEARCH_WORK_ITEM_SELECTED = "search-workItemIcon-sel.gif"; // $NON-NLS-1$
        public const string SEARCH_WORK_ITEM_NOT_SELECTED = "search-workItemIcon.gif"; // $NON-NLS-1$
        public const string GENERIC = "generic.gif"; // $NON-NLS-1$
        public const string CATEGORY_ICON = "category_obj.gif"; // $NON-NLS-1$
        public const string MILESTONE_ICON = "milestone_obj.gif"; // $NON-NLS-1$
        public const string PROJECT_PHASE_ICON = "projectphase_obj.gif"; // $NON-NLS-1$
        public const string APPROVAL_ICON = "appr_generic.gif";



        /// <summary>
        /// Used by GetImageName for "general.gif" and by WIHistoryTreeUtil as the fallback icon for
        /// a work item entry whose type has no icon URL.
        /// </summary>
        public const string WORKITEM_GENERAL_ICON = "wi_general.gif"; // $NON-NLS-1$
        public const string WORKITEM_HISTORY_FOLDER = "historycollectn_obj.gif"; // $NON-NLS-1$
        public const string MESSAGES_AT_ME = "messagesatme.gif"; //$NON-NLS-1$

        public const string WORKITEM_RESOLVE_OVERLAY = "resolve_ovr.gif"; // $NON-NLS-1$
        public const string WORKITEM_CURRENT_WORK_OVERLAY = "current_ovr.gif"; // $NON-NLS-1$

        public const string REFRESH_ICON = "refresh.gif"; // $NON-NLS-1$

        /// <summary>
        /// Unlike the constants above, this is a writable static field, so any assignment changes
        /// the name for every later reader.
        /// </summary>
        public static string PININPUT_TRUE = "pin.gif";

        /// <summary>
        /// Maps an icon file name in the form an attribute reports it to the local file name in the
        /// images folders; a name with no case is returned unchanged, so the caller gets either a
        /// renamed file or its own input. Example: "/bug.gif" loses its slash, matches "bug.gif"
        /// and yields "wi_bug.gif", while "foo.gif" yields "foo.gif". Matching is exact and
        /// case-sensitive, and a null name throws at StartsWith.
        /// </summary>
        public static string GetImageName(string name)
        {
            //checks for / at the beginning of name and removes it, as full URL may passed causing exception in Uri creation
            if (name.StartsWith(FORWARD_SLASH))
            {
                // Only one leading slash is removed, so "//bug.gif" becomes "/bug.gif", matches no
                // case and is returned as is.
                name = name.Substring(1);
            }
            String fileName;
            switch (name)
            {
                // Attribute.iconUri
                case "bug.gif": // $NON-NLS-1$
                    fileName = "wi_bug.gif"; // $NON-NLS-1$
                    break;
                case "enhancement.gif": // $NON-NLS-1$
                    fileName = "wi_enhancmt.gif"; // $NON-NLS-1$
                    break;
                case "ticket.gif": // $NON-NLS-1$
                    fileName = "wi_ticket.gif"; // $NON-NLS-1$
                    break;
                case "general.gif": // $NON-NLS-1$
                    fileName = WORKITEM_GENERAL_ICON;
                    break;
                case "planitem.gif": // $NON-NLS-1$
                    fileName = "wi_planitem.gif"; // $NON-NLS-1$
                    break;
                // Two source names share one target; the .png form is mapped to the .gif file.
                case "rfs.gif": // $NON-NLS-1$
                case "wi_rfs.png": // $NON-NLS-1$
                    fileName = "wi_rfs.gif"; // $NON-NLS-1$
                    break;
                case "risk.gif": // $NON-NLS-1$
                    fileName = "wi_risk.gif"; // $NON-NLS-1$
                    break;
                case "story.gif": // $NON-NLS-1$
                    fileName = "wi_story.gif"; // $NON-NLS-1$
                    break;
                case "task.gif": // $NON-NLS-1$
                    fileName = "wi_task.gif"; // $NON-NLS-1$
                    break;
                // Priority icons. "unassigned.gif" maps into the priority set while
                // "unassigned2.gif" below maps into the severity set, so the 2 suffix picks a
                // different family.
                case "high.gif": // $NON-NLS-1$
                    fileName = "priority_high.gif"; // $NON-NLS-1$
                    break;
                case "low.gif": // $NON-NLS-1$
                    fileName = "priority_low.gif"; // $NON-NLS-1$
                    break;
                case "medium.gif": // $NON-NLS-1$
                    fileName = "priority_medium.gif"; // $NON-NLS-1$
                    break;
                case "unassigned.gif": // $NON-NLS-1$
                    fileName = "priority_unassign.gif"; // $NON-NLS-1$
                    break;
                case "blocker.gif": // $NON-NLS-1$
                    fileName = "sev_blocker.gif"; // $NON-NLS-1$
                    break;
                case "critical.gif": // $NON-NLS-1$
                    fileName = "sev_critical.gif"; // $NON-NLS-1$
                    break;
                case "major.gif": // $NON-NLS-1$
                    fileName = "sev_major.gif"; // $NON-NLS-1$
                    break;
                case "minor.gif": // $NON-NLS-1$
                    fileName = "sev_minor.gif"; // $NON-NLS-1$
                    break;
                case "normal.gif": // $NON-NLS-1$
                    fileName = "sev_normal.gif"; // $NON-NLS-1$
                    break;
                case "unassigned2.gif": // $NON-NLS-1$
                    fileName = "sev_unassign.gif"; // $NON-NLS-1$
                    break;
                // Both close names resolve to the same closed state icon.
                case "close.gif": // $NON-NLS-1$
                case "close2.gif": // $NON-NLS-1$
                    fileName = "state_closed.gif"; // $NON-NLS-1$
                    break;
                // State icons. The plain define, implement, resolve, test and verify names map to
                // states here, while their 2-suffixed forms further down map to action icons.
                case "define.gif": // $NON-NLS-1$
                    fileName = "state_defined.gif"; // $NON-NLS-1$
                    break;
                case "idea.gif": // $NON-NLS-1$
                    fileName = "state_idea.gif"; // $NON-NLS-1$
                    break;
                case "implement.gif": // $NON-NLS-1$
                    fileName = "state_implemented.gif"; // $NON-NLS-1$
                    break;
                case "inprogress.gif": // $NON-NLS-1$
                    fileName = "state_inprogress.gif"; // $NON-NLS-1$
                    break;
                case "open.gif":// $NON-NLS-1$
                case "new.gif": // $NON-NLS-1$
                    fileName = "state_open.gif"; // $NON-NLS-1$
                    break;
                case "reopen.gif": // $NON-NLS-1$
                    fileName = "state_reopened.gif"; // $NON-NLS-1$
                    break;
                case "resolve.gif": // $NON-NLS-1$
                    fileName = "state_resolved.gif"; // $NON-NLS-1$
                    break;
                case "stop.gif": // $NON-NLS-1$
                    fileName = "state_stopped.gif"; // $NON-NLS-1$
                    break;
                case "test.gif": // $NON-NLS-1$
                    fileName = "state_tested.gif"; // $NON-NLS-1$
                    break;
                case "unconfigure.gif": // $NON-NLS-1$
                    fileName = "state_unconf.gif"; // $NON-NLS-1$
                    break;
                case "verify.gif": // $NON-NLS-1$
                    fileName = "state_verified.gif"; // $NON-NLS-1$
                    break;
                // These three map .gif requests to .png files, so the returned extension can
                // differ from the input.
                case "red.gif": // $NON-NLS-1$
                    fileName = "rfs_red.png"; // $NON-NLS-1$
                    break;
                case "green.gif": // $NON-NLS-1$
                    fileName = "rfs_green.png"; // $NON-NLS-1$
                    break;
                case "yellow.gif": // $NON-NLS-1$
                    fileName = "rfs_yellow.png"; // $NON-NLS-1$
                    break;
                case "defer.gif": // $NON-NLS-1$
                    fileName = "resolutn_defer.gif"; // $NON-NLS-1$
                    break;
                case "done.gif": // $NON-NLS-1$
                    fileName = "resolutn_done.gif"; // $NON-NLS-1$
                    break;
                case "duplicate.gif": // $NON-NLS-1$
                    fileName = "resolutn_dupl.gif"; // $NON-NLS-1$
                    break;
                case "invalid.gif": // $NON-NLS-1$
                    fileName = "resolutn_invalid.gif"; // $NON-NLS-1$
                    break;
                case "remind.gif": // $NON-NLS-1$
                    fileName = "resolutn_remind.gif"; // $NON-NLS-1$
                    break;
                case "unresolve.gif": // $NON-NLS-1$
                    fileName = "resolutn_unresolv.gif"; // $NON-NLS-1$
                    break;
                case "wontdo.gif": // $NON-NLS-1$
                    fileName = "resolutn_wontdo.gif"; // $NON-NLS-1$
                    break;
                case "works.gif": // $NON-NLS-1$
                    fileName = "resolutn_works.gif"; // $NON-NLS-1$
                    break;
                case "define2.gif": // $NON-NLS-1$
                    fileName = "action_define.gif"; // $NON-NLS-1$
                    break;
                case "implement2.gif": // $NON-NLS-1$
                    fileName = "action_implement.gif"; // $NON-NLS-1$
                    break;
                case "redefine.gif": // $NON-NLS-1$
                    fileName = "action_redefine.gif"; // $NON-NLS-1$
                    break;
                case "reiterate.gif": // $NON-NLS-1$
                    fileName = "action_reiterate.gif"; // $NON-NLS-1$
                    break;
                case "reject.gif": // $NON-NLS-1$
                    fileName = "action_reject.gif"; // $NON-NLS-1$
                    break;
                case "resolve2.gif": // $NON-NLS-1$
                    fileName = "action_resolve.gif"; // $NON-NLS-1$
                    break;
                case "test2.gif": // $NON-NLS-1$
                    fileName = "action_test.gif"; // $NON-NLS-1$
                    break;
                case "verify2.gif": // $NON-NLS-1$
                    fileName = "action_verify.gif"; // $NON-NLS-1$
                    break;
                // Maps the remove icon to itself, the same result the default branch would give.
                case DELETE_ICON:
                    fileName = DELETE_ICON;
                    break;
                // Unmatched names, including ones already in local form such as "wi_bug.gif", pass
                // through unchanged.
                default:
                    fileName = name;
                    break;
            }

            return fileName;
        }

        /// <summary>
        /// Gives image URI for specified iconName inside assembly WorkItemUILibrary
        /// </summary>
        /// <param name="iconName">icon name</param>
        /// <param name="relativePath">relative path of icon</param>
        /// <returns>image URI</returns>
        public static Uri GetImageUri(string iconName, string relativePath)
        {
            string iconPath = PACK_NAME + typeof(WorkItemImagePool).Assembly.GetName().Name +
                COMPONENT_RESOURCE_PATH + relativePath + iconName;
            // UriKind.Absolute makes the constructor throw UriFormatException if the joined string
            // is not a valid absolute URI; nothing here catches it, so it reaches the caller.
            Uri uri = new Uri(iconPath, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Gives image URI for specified iconName inside given assembly
        /// </summary>
        /// <param name="iconName">icon name</param>
        /// <param name="relativePath">relative path of icon</param>
        /// <param name="assemblyName">assembly name</param>
        /// <returns>image URI</returns>
        public static Uri GetImageUri(string iconName, string relativePath, string assemblyName)
        {
            // Same layout as the two-argument overload but with the caller's assembly, so another
            // assembly can resolve its own images; relativePath must end in a slash or be empty.
            string iconPath = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;
            Uri uri = new Uri(iconPath, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Gives image control for specified iconName inside assembly WorkItemUILibrary
        /// </summary>
        /// <param name="iconName">icon name</param>
        /// <param name="relativePath">relative path of icon</param>
        /// <returns>Image</returns>
        public static Image GetImage(string iconName, string relativePath)
        {
            string assemblyName = typeof(WorkItemImagePool).Assembly.GetName().Name;
            // Delegates with this class's assembly name, so both GetImage overloads build the same
            // URI for the same file.
            return GetImage(iconName, relativePath, assemblyName);
        }

        /// <summary>
        /// Gives image control for specified iconName inside given assembly
        /// </summary>
        /// <param name="iconName">icon name</param>
        /// <param name="relativePath">relative path of icon</param>
        /// <param name="assemblyName">assembly name</param>
        /// <returns>Image</returns>
        public static Image GetImage(string iconName, string relativePath, string assemblyName)
        {
            Uri uri = GetImageUri(iconName, relativePath, assemblyName);
            // Any exception from GetImageUri or the BitmapImage constructor is not caught here,
            // unlike in GetImageFromIconUrl.
            Image image = new Image { Source = new BitmapImage(uri)};
            return image;
        }

        /// <summary>
        /// Gives image control for specified icon URI
        /// </summary>
        /// <param name="iconUrl">icon URI</param>
        /// <returns>Image</returns>
        public static Image GetImageFromIconUrl(Uri IconUrl)
        {
            BitmapImage img;
            // A new Image is always returned; a null URL or a failed load gives one whose source
            // is an empty BitmapImage rather than null.
            if (IconUrl != null)
            {
                try
                {
                    img = new BitmapImage(IconUrl);
                }
                catch
                {
                    // The bare catch takes every exception, logs the URL as a warning and goes on
                    // with an empty bitmap.
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Unable to find the icon at the specified location - {0}", IconUrl));
                    img = new BitmapImage();
                }
            }
            else
            {
                img = new BitmapImage();
            }
            Image image = new Image { Source = img};
            return image;
        }

        /// <summary>
        /// Gives image control for specified icon URI
        /// </summary>
        /// <param name="iconUrl">icon URI</param>
        /// <param name="assemblyName">assembly name</param>
        /// <returns>Image</returns>
        public static BitmapImage GetImageFromIconUrl(String iconUrl, string assemblyName)
        {
            // Returns a BitmapImage, not an Image control; null input or any exception gives an
            // empty BitmapImage.
            if (iconUrl != null)
            {
                try
                {
                    // Keeps only the text after the last slash, and with no slash LastIndexOf
                    // gives -1, so the whole string is kept. Example: "a/b/bug.gif" gives
                    // "bug.gif", which GetImageName turns into "wi_bug.gif", looked up under
                    // EnabledIcons/ in assemblyName.
                    String fileName = iconUrl.Substring(iconUrl.LastIndexOf("/") + 1);
                    Uri imgUri = GetImageUri(WorkItemImagePool.GetImageName(fileName), WorkItemImagePool.ENABLED, assemblyName);
                    BitmapImage iconImage = new BitmapImage(imgUri);
                    return iconImage;
                }
                catch (Exception e)
                {
                    // Only the message is logged, not the stack trace, before falling through to
                    // the empty image.
                    RTCTrace.Msg(TraceLevel.Warning, e.Message);
                }
            }
            return new System.Windows.Media.Imaging.BitmapImage();
        }

        /// <summary>
        /// Picks a file under Navigator/ by tree item type and returns its absolute URI, or null if
        /// the URI cannot be built.
        /// </summary>
        public static Uri GetIconUriForNavigatorFolders(WorkItemTreeItemType type)
        {
            // A type with no case leaves this empty, so the URI then names the Navigator folder
            // itself rather than a file.
            String iconFile = string.Empty;
            switch (type)
            {
                case WorkItemTreeItemType.WORK_ITEM_QUERIES_FOLDER:
                    iconFile = WORK_ITEM_QUERIES_ICON;
                    break;

                // The personal, shared, shared predefined, individually shared and team area
                // shared folders all get the same folder icon; only the work item queries folder,
                // the team queries folder and queries have their own.
                case WorkItemTreeItemType.PERSONAL_QUERIES_FOLDER:
                    iconFile = FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.SHARED_QUERIES_FOLDER:
                    iconFile = FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.SHARED_PREDEFINED_QUERIES_FOLDER:
                    iconFile = FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.SHARED_INDIVIDUALLY_QUERIES_FOLDER:
                    iconFile = FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.SHARED_TEAM_AREA_QUERIES_FOLDER:
                    iconFile = FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.TEAM_QUERIES_FOLDER:
                    iconFile = TEAM_FOLDER_ICON;
                    break;

                case WorkItemTreeItemType.QUERY:
                    iconFile = QUERY_ICON;
                    break;
            }

            // Uses the fixed ASSEMBLY_PATH rather than reflection, so the URI points into that
            // named assembly whatever assembly this class is loaded from.
            String path = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH + NAVIGATOR;
            Uri uri;
            try
            {
                uri = new Uri(path + iconFile, UriKind.Absolute);
            }
            catch (Exception e)
            {
                // Logs the full exception and returns null, so callers must handle a null URI.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                uri = null;
            }

            return uri;
        }
    }
}
