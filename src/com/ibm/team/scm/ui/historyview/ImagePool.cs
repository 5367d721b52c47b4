using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.historyview
{
    /// <summary>
    /// Folder constants end with "/" because GetImageUri and GetResourcePath join the pieces
    /// without adding a separator.
    /// </summary>
    public static class ImagePool
    {
        /// <summary>
        /// Pack name
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/";
        /// <summary>
        /// Component resource path
        /// </summary>
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        /// <summary>
        /// Embed path
        /// </summary>
        public const string RESOURCE_PATH = "resources/";
        /// <summary>
        /// Forward Slash
        /// </summary>
        public const string FORWARD_SLASH = "/";
        /// <summary>
        /// Backward Slash
        /// </summary>
        public const string BACKWARD_SLASH = "\\";

        /// <summary>
        /// Enabled icons
        /// </summary>
        public const string ENABLED = "EnabledIcons/";
        /// <summary>
        /// Disabled icons
        /// </summary>
        public const string DISABLED = "DisabledIcons/";
        /// <summary>
        /// Object icons
        /// </summary>
        public const string OBJS = "Objects/";
        /// <summary>
        /// State Icons
        /// </summary>
        public const string STATES = "states/"; 
   
        /// <summary>
        /// Navigator toolbox icons
        /// </summary>
        public const string NAVIGATOR = "Navigator/";
        

        /// <summary>
        /// Refresh Image file
        /// </summary>
        public const string REFRESH_QUERY = "refresh.gif";
        /// <summary>
        /// Back in history Image file
        /// </summary>
        public const string BACK_IN_HISTORY = "back.gif";

        /// <summary>
        /// Open in incoming collaborator stream
        /// </summary>
        public const string OPEN_IN_INCOMING_COLLABORATOR_STREAM = "flow_incoming.gif";

        /// <summary>
        /// Open in outgoing collaborator stream
        /// </summary>
        public const string OPEN_IN_OUTGOING_COLLABORATOR_STREAM = "flow_outgoing.gif";

        /// <summary>
        /// Jump in higher entity icon
        /// </summary>
        public const string IN_HIGHER = "histstream.gif";
        /// <summary>
        /// Jump in repository entity icon
        /// </summary>
        public const string IN_REPOSITORY = "histrepo.gif";
        /// <summary>
        /// View history icon
        /// </summary>
        public const string VIEW_HISTORY = "historyview.gif";
        /// <summary>
        /// History Diagram icon
        /// </summary>
        public const string HISTORY_DIAGRAM = "graphical_baselines.gif";
        /// <summary>
        /// Baseline icon
        /// </summary>
        public const string BASELINE = "baseline_obj.gif";
        /// <summary>
        /// Change set icon
        /// </summary>
        public const string CHANGE_SET = "change_obj.gif";
        /// <summary>
        /// Change set with a single work item for the current work context icon
        /// </summary>
        public const string CHANGE_SET_WITH_WORK_ITEM = "chng-plus_obj.gif";
        /// <summary>
        /// Change set with multiple work items for the current work context icon
        /// </summary>
        public const string CHANGE_SET_WITH_WORK_ITEMS = "chng-plus-many_obj.gif";
        /// <summary>
        /// Menu items
        /// </summary>
        public const string VIEW_MENU_ICON = "view_menu.gif";
        /// <summary>
        /// Show Checkin History Icon
        /// </summary>
        public const string SHOW_CHECKIN_HISTORY_CHECKED_ICON = "checked.gif";

        /// <summary>
        /// Delete Content Icon
        /// </summary>
        public const string DELETE_ICON = "delete_edit.gif";

        /// <summary>
        /// Add state icon
        /// </summary>
        public const string ADD_STATE = "add-state_obj.gif";
        /// <summary>
        /// Delete state icon
        /// </summary>
        public const string DELETE_STATE = "delete-state_obj.gif";
        /// <summary>
        /// Initial state icon
        /// </summary>
        public const string INITIAL_STATE = "initial-state_obj.gif";
        /// <summary>
        /// Merge state icon
        /// </summary>
        public const string MERGE_STATE = "merge-state_obj.gif";
        /// <summary>
        /// Modify state icon
        /// </summary>
        public const string MODIFY_STATE = "modify-state_obj.gif";
        /// <summary>
        /// Move state icon
        /// </summary>
        public const string MOVE_STATE = "move-state_obj.gif";
        /// <summary>
        /// Rename state icon
        /// </summary>
        public const string RENAME_STATE = "rename-state_obj.gif";
        /// <summary>
        /// Undo state icon
        /// </summary>
        public const string UNDO_STATE = "undo-state_obj.gif";       

        /// <summary>
        /// Pin the history view toggle.
        /// </summary>
        public const string PIN_VIEW = "pin.gif";

        /// <summary>
        /// Get an Embed Image URI
        /// </summary>
        /// <param name="iconName">Icon name</param>
        /// <param name="relativePath">Relative path</param>
        /// <returns>URI</returns>
        public static System.Uri GetImageUri(string iconName, string relativePath)
        {
            // Uses the assembly that defines ImagePool, not the caller's assembly. Icons stored
            // elsewhere need the overload that takes an assembly name.
            string assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return GetImageUri(iconName, relativePath, assemblyName);
        } 

        /// <summary>
        /// Get an Embed Image URI
        /// </summary>
        /// <param name="iconName">Icon name</param>
        /// <param name="relativePath">Relative path</param>
        /// <param name="assemblyName">Name of the assembly containing the icon resource</param>
        /// <returns>URI</returns>
        public static System.Uri GetImageUri(string iconName, string relativePath, string assemblyName)
        {
            string uriString = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;
            // UriKind.Absolute makes the constructor throw rather than fall back to a relative URI
            // if the joined string is not a valid absolute URI.
            System.Uri uri = new Uri(uriString, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Gets the full resource path using the specified parameters
        /// </summary>
        /// <param name="iconName">Icon name</param>
        /// <param name="relativePath">Relative path</param>
        /// <returns>Full resource path</returns>
        public static string GetResourcePath(string iconName, string relativePath)
        {
            // For example, "baseline_obj.gif" with "Objects/" gives
            // "resources/Objects/baseline_obj.gif". As with the URI, relativePath must carry its
            // own trailing slash.
            return RESOURCE_PATH + relativePath + iconName;
        }

        /// <summary>
        /// Get an Embed Image source
        /// </summary>
        /// <param name="iconName">Icon name</param>
        /// <param name="relativePath">Relative path</param>
        /// <param name="assemblyName">Name of the assembly containing the icon resource</param>
        /// <returns>Image source</returns>
        public static ImageSource GetImageSource(string iconName, string relativePath, string assemblyName)
        {
            Uri uri = ImagePool.GetImageUri(iconName, relativePath, assemblyName);
            // Each call builds a new BitmapImage, and nothing is kept between calls.
            return new BitmapImage(uri);
        } 

        /// <summary>
        /// Get an Embed Image source
        /// </summary>
        /// <param name="iconName">Icon name</param>
        /// <param name="relativePath">Relative path</param>
        /// <returns>Image source</returns>
        public static ImageSource GetImageSource(string iconName, string relativePath)
        {
            // Resolves to the assembly that defines ImagePool, so the icon must be embedded there.
            string assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return GetImageSource(iconName, relativePath, assemblyName);
        }

        /// <summary>
        /// Get an Embed Image
        /// </summary>
        /// <param name="iconName">Icon file name</param>
        /// <param name="relativePath">Relative path</param>
        /// <param name="assemblyName">Name of the assembly containing the icon resource</param>
        /// <returns>Image</returns>
        public static Image GetImage(string iconName, string relativePath, string assemblyName)
        {
            // A fresh Image is returned each time. A WPF element can have only one parent, so one
            // shared instance could not sit in several places at once.
            return new Image()
            {
                Source = GetImageSource(iconName, relativePath, assemblyName)
            };
        }

        /// <summary>
        /// Same as the three-argument overload, but looks the icon up in the assembly that defines
        /// ImagePool.
        /// </summary>
        public static Image GetImage(string iconName, string relativePath)
        {
            string assemblyName = typeof(ImagePool).Assembly.GetName().Name;
            return GetImage(iconName, relativePath, assemblyName);
        }

        /// <summary>
        /// Get an embed image path
        /// </summary>
        /// <param name="iconName">Icon file name</param>
        /// <param name="relativePath">Relative path</param>
        /// <returns>Embed image path</returns>
        public static string GetRelativeImagePath(string iconName, string relativePath)
        {
            // Unlike the URI builders, this adds a missing separator. "Objects" and
            // "baseline_obj.gif" give "Objects/baseline_obj.gif", and a path ending in "\" is left
            // as it is. An empty relativePath becomes "/". A null relativePath throws here.
            if (!(relativePath.EndsWith(FORWARD_SLASH) || relativePath.EndsWith(BACKWARD_SLASH)))
            {
                relativePath += FORWARD_SLASH;
            }
            return relativePath + iconName;
        }          
    }
}
