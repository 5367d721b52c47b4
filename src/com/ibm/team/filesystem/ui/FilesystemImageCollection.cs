/*
 * Maps named icons to relative paths under the images folder and turns those paths into WPF pack
 * URIs, bitmaps and Image controls loaded from this assembly's own resources. GetImageUri builds
 * the URI from a prefix that is computed once for the type. GetImageSource wraps that URI in a new
 * BitmapImage, and GetImage wraps the bitmap in an Image control, logging and returning null if
 * any step throws. GetNativeFileImage instead asks the Windows shell for a file's small icon,
 * converts it to a bitmap and frees the icon handle, falling back to the bundled generic file
 * image on failure. No image is cached; each call loads afresh.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace com.ibm.team.filesystem.ui
{
  /// <summary>
  /// Centralized access to images.
  /// </summary>
  public class FilesystemImageCollection
  {
    //Icon constants
    public const string PENDING_PATCHES = @"images\pending_patch.gif";
    /// <summary>
    /// Each constant is a path relative to the assembly root, written with backslash separators,
    /// and is passed as iconName to the methods below. Several names point to the same file, so
    /// replacing one image file changes every name that uses it.
    /// </summary>
    public const string PATCH = @"images\patch_obj.gif";
    public const string WORKSPACE = @"images\workspace_obj.gif";
    public const string STREAM = @"images\stream_obj.gif";
    public const string SOURCE_CONTROL = @"images\streams_obj.gif";
    public const string COMPONENT = @"images\compont_obj.gif";
    public const string COMPONENT_UNLOADED = @"images\compont_unld_obj.gif";
    public const string UNRESOLVED = @"images\pendfold_obj.gif";
    public const string OUTGOING = @"images\out_folder_obj.gif";
    public const string INCOMING = @"images\in_folder_obj.gif";
    public const string SUSPENDED = @"images\suspend_folder.gif";
    public const string BASELINE = @"images\baseline_obj.gif";
    public const string BASELINE_SET = @"images\snapshot_obj.gif";
    public const string CHANGESET = @"images\change_obj.gif";
    public const string CHANGESET_COMPLETE = @"images\compchange.gif";
    public const string CHANGESET_MANY_WI = @"images\chng-plus-many_obj.gif";
    public const string CHANGESET_ONE_WI = @"images\chng-plus_obj.gif";
    public const string CHANGESET_1_ENABLED = @"images\changeset_etool.gif";
    public const string CHANGESET_1_DISABLED = @"images\changeset_dtool.gif";
    public const string CHANGESET_NEW_1_ENABLED = @"images\new_changeset_etool.gif";
    public const string CHANGESET_NEW_1_DISABLED = @"images\new_changeset_dtool.gif";
    public const string CHANGESET_CURRENT_1 = @"images\current_changeset.gif";
    public const string WORKITEM_GENERAL = @"images\wi_general.gif";
    public const string FOLDER = @"images\folder_obj.gif";
    public const string FILE = @"images\file_obj.gif";
    public const string SYMLINK = @"images\symbolic_link.gif";
    public const string UNDERLAY_UNRESOLVED = @"images\pending_under.gif";
    public const string OVERLAY_UNREACHABLE = @"images\presence_offline_ovr.gif";
    public const string OVERLAY_IN_OUT = @"images\inout_ovr.gif";
    public const string OVERLAY_OUT_SMALL = @"images\out_ovr.gif";
    public const string OVERLAY_OUT_BIG = @"images\outchg_ovr.gif";
    public const string OVERLAY_OUT_ADD = @"images\outadd_ovr.gif";
    public const string OVERLAY_OUT_DELETE = @"images\outdel_ovr.gif";
    public const string OVERLAY_IN_SMALL = @"images\in_ovr.gif";
    public const string OVERLAY_IN_BIG = @"images\inchg_ovr.gif";
    public const string OVERLAY_IN_ADD = @"images\inadd_ovr.gif";
    public const string OVERLAY_IN_DELETE = @"images\indel_ovr.gif";
    public const string ERROR = @"images\error.gif";
    public const string OVERLAY_CURRENT_CHANGESET = @"images\current_ovr.gif";
    public const string OVERLAY_WORKITEM = @"images\chng-plus_ovr.gif";
    public const string OVERLAY_MANY_WORKITEM = @"images\chng-plus-many_ovr.gif";
    public const string OVERLAY_ORIGINAL_CHANGESET = @"images\originalcs_ovr.gif";
    public const string OVERLAY_CONFLICT_SMALL = @"images\conf_ovr.gif";
    public const string OVERLAY_CONFLICT_BIG = @"images\conchg_ovr.gif";
    public const string OVERLAY_CONFLICT_ADD = @"images\conadd_ovr.gif";
    public const string OVERLAY_CONFLICT_DELETE = @"images\condel_ovr.gif";
    public const string OVERLAY_GAP_BIG = @"images\change-disjoint_ovr.gif";
    public const string OVERLAY_CHANGE_COMPLETE = @"images\complete_ovr.gif";
    public const string OVERLAY_PORT = @"images\port_ovr.gif";
    public const string OVERLAY_CONFLICT_LOCAL_SMALL = @"images\merconflic_ovr.gif";
    public const string OVERLAY_CONFLICT_LOCAL_BIG = @"images\merchg_ovr.gif";
    public const string OVERLAY_CONFLICT_LOCAL_ADD = @"images\meradd_ovr.gif";
    public const string OVERLAY_CONFLICT_LOCAL_DELETE = @"images\merdel_ovr.gif";
    public const string OVERLAY_LOCK_USER = @"images\lock_blue_ovr.gif";
    public const string OVERLAY_LOCK_TEAM = @"images\lock_orange_ovr.gif";
    public const string OVERLAY_BUILD_ERROR = @"images\error_ovr.gif";
    public const string OVERLAY_CYCLE = @"images\cycle_ovr.gif";
    public const string INCOMING_CHANGE = @"images\inchg_obj.gif";
    /// <summary>
    /// USER and the other members declared static String rather than const are ordinary static
    /// fields. They hold the same kind of relative path, but they can be reassigned at run time and
    /// cannot be used where a compile-time constant is required, such as a case label or an
    /// attribute argument.
    /// </summary>
    public static String USER = @"images\user_obj.gif";
    public static String TEAM_AREA = @"images\team-area.gif";
    public static String PROJECT_AREA = @"images\project-area.gif";
    public static String REPOSITORY_LOGIN = @"images\repository_logged_in.gif";
    public static String REPOSITORY_LOGOUT = @"images\repository_rep.gif";
    public const string INCOMING_CHANGE_DIS = @"images\inchgdis_obj.gif";
    public const string OUTGOING_CHANGE = @"images\outchg_obj.gif";
    public const string OUTGOING_CHANGE_DIS = @"images\outchgdis_obj.gif";
    public const string INCOMING_NOCHANGE = @"images\inchgnone_obj.gif";
    public const string OUTGOING_NOCHANGE = @"images\outchgnone_obj.gif";
    public const string OUTGOING_CHANGE_GROUP_DIS = @"images\outchggroupdis_obj.gif";
    public const string OVERLAY_OUTGOING_CHANGE_DIS = @"images\outchgdis_ovr.gif";
    public const string OVERLAY_OUTGOING_CHANGE_DIS_SMALL = @"images\outdis_ovr.gif";
    public const string OVERLAY_OUTGOING_DELETION_DIS = @"images\outdeldis_ovr.gif";
    public const string OVERLAY_OUTGOING_ADDITION_DIS = @"images\outadddis_ovr.gif";
    public const string SHOWALLTARGETS_ENABLED = @"images\showAllTargets_enabled.gif";
    public const string SHOWALLTARGETS_DISABLED = @"images\showAllTargets_disabled.gif";
    public const string SYMLINK_RENAME_CHANGE_DETAIL_ICON = @"images\linkrename_obj.gif";
    public const string FOLDER_RENAME_CHANGE_DETAIL_ICON = @"images\folderrename_obj.gif";
    public const string FILE_RENAME_CHANGE_DETAIL_ICON = @"images\filerename_obj.gif";
    public const string SYMLINK_MOVE_CHANGE_DETAIL_ICON = @"images\linkmove_obj.gif";
    public const string FOLDER_MOVE_CHANGE_DETAIL_ICON = @"images\foldermove_obj.gif";
    public const string FILE_MOVE_CHANGE_DETAIL_ICON = @"images\filemove_obj.gif";
    public const string PROPERTY_MOD_CHANGE_DETAIL_ICON = @"images\propmod_obj.gif";
    public const string PROPERTY_ADD_CHANGE_DETAIL_ICON = @"images\propadd_obj.gif";
    public const string PROPERTY_REMOVAL_CHANGE_DETAIL_ICON = @"images\propremoval_obj.gif";
    public const string CONTENT_CHANGE_DETAIL_ICON = @"images\contentchange_obj.gif";
    public const string SYMBOLIC_LINK_CHANGE_DETAIL_ICON = @"images\link_obj.gif";
    public const string ENCODING_CHANGE_DETAIL_ICON = @"images\encode_obj.gif";
    public const string LINE_DELIMITER_CHANGE_DETAIL_ICON = @"images\linedelimiter_obj.gif";
    public const string CONTENT_TYPE_CHANGE_DETAIL_ICON = @"images\contenttype_obj.gif";
    public const string EXECUTABLE_BIT_CHANGE_DETAIL_ICON = @"images\execbit_obj.gif";
    public const string TOOLBAR_FILTER_FULLVIEW = @"images\zoom_fullview.gif";
    public const string TOOLBAR_FILTER_FULLVIEW_DISABLED = @"images\zoom_disabled.gif";
    public const string MANUAL_REFRESH_REMOTE = @"images\refresh.gif";
    public const string MANUAL_REFRESH_SANDBOX_AND_REMOTE = @"images\refresh-sandbox_co.gif";
    public const string ACTION_NEW_CHANGESET = @"images\create_change.gif";
    public const string ACTION_NEW_BASELINE = @"images\create_baseline.gif";
    public const string ACTION_NEW_SNAPSHOT = @"images\create_snapshot.gif";
    public const string ACTION_DELIVER = @"images\deliver_action.gif";
    public const string ACTION_ACCEPT = @"images\accept_action.gif";
    public const string ACTION_SUSPEND_CHANGESET = @"images\suspend_action.gif";
    /// <summary>
    /// Same file as CHANGESET_COMPLETE and PENDING_PORT.
    /// </summary>
    public const string ACTION_COMPLETE_CHANGESET = @"images\compchange.gif";
    public const string ACTION_SET_CURRENT_CHANGESET = @"images\set_active.gif";
    public const string ACTION_RESUME_CHANGESET = @"images\stepreturn_co.gif";
    public const string ACTION_DISCARD_CHANGESET = @"images\clear.gif";
    /// <summary>
    /// Shares clear.gif with ACTION_DISCARD_CHANGESET.
    /// </summary>
    public const string ACTION_REMOVE_PATCHES = @"images\clear.gif";
    public const string ACTION_CHECKIN = @"images\checkin_chnge.gif";
    public const string ACTION_GAP_EDITOR = @"images\port_obj.gif";
    public const string PORT_FOLDER = @"images\ports_folder.gif";
    /// <summary>
    /// CURRENT_PORT reuses the CHANGESET file, and PENDING_PORT reuses the file of
    /// CHANGESET_COMPLETE.
    /// </summary>
    public const string CURRENT_PORT = @"images\change_obj.gif";
    public const string PENDING_PORT = @"images\compchange.gif";
    /// <summary>
    /// Reuses the FILE image.
    /// </summary>
    public const string CHANGE_DETAIL = @"images\file_obj.gif";
    public const string FIND_ALL = @"images\find_all.gif";
    public const string INFO_ICON = @"images\info.gif";
    /// <summary>
    /// PortEditorDataProvider passes FILTER_BUTTON_ENABLED and CHECKED_ICON to GetImageSource for
    /// its filter button and menu icons.
    /// </summary>
    public static String FILTER_BUTTON_ENABLED = @"images\filter_enabled.gif";
    public static String FILTER_BUTTON_DISABLED = @"images\filter_disabled.gif";
    public static String CHECKED_ICON = @"images\checked.gif";
    public static String ACTION_LOAD_WS = @"images\load_ws.gif";
    public static String ACTION_UNLOAD_WS = @"images\unload_ws.gif";
    public static String ACTION_LOCK_RESOURCE = @"images\locks.gif";
    public static String ACTION_UNLOCK_RESOURCE = @"images\unlock.gif";
    public static String ACTION_CHANGE_FLOWTARGET = @"images\change_flow_target.gif";

    /// <summary>
    /// This is the simple assembly name, with no version, culture or key, and it is read once when
    /// the type is first used. Because the prefix names this assembly, the images must be compiled
    /// as resources into the same assembly as this class.
    /// </summary>
    private static readonly string ASSEMBLY_PATH = typeof(FilesystemImageCollection).Assembly.GetName().Name;
    private const string PACK_NAME = "pack://application:,,,/";
    private const string COMPONENT_RESOURCE_PATH = ";component/";
    private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

    /// <summary>
    /// Gets the image URI of a image from the resource folder. This assuemes no special package needs to be specified to find an image.
    /// </summary>
    /// <param name="iconName">iconName within the images folder (which is the root).</param>
    /// <returns>image URI</returns>
    public static Uri GetImageUri(String iconName)
    {
      // The name is appended as given, backslashes included, with no check, and a null name
      // concatenates as empty. UriKind.Absolute makes the constructor throw UriFormatException if
      // the combined string is not an absolute URI.
      return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
    }

    /// <summary>
    /// Gets the image source of a image from the resource folder. This assuemes no special package needs to be specified to find an image.
    /// </summary>
    /// <param name="iconName">iconName within the images folder (which is the root).</param>
    /// <returns>image source</returns>
    public static ImageSource GetImageSource(String iconName)
    {
      // A new BitmapImage is created on every call, so a getter such as
      // PortEditorDataProvider.FilterMenuIcon yields a fresh bitmap on each read. Exceptions from
      // building the URI or the bitmap are not caught here; GetImage and GetNativeFileImage catch
      // them.
      return new BitmapImage(GetImageUri(iconName));
    }

    /// <summary>
    /// Gets an image control for a image from the resource folder. This assuemes no special package needs to be specified to find an image.
    /// </summary>
    /// <param name="iconName">iconName within the images folder (which is the root).</param>
    /// <returns>image control, null on failure</returns>
    public static Image GetImage(String iconName)
    {
      try
      {
        // The source is built inside the try, so a load failure from GetImageSource is caught
        // below as well.
        return new Image()
        {
          Source = GetImageSource(iconName)
        };
      }
      catch (Exception e)
      {
        // The full exception text, including the stack trace, goes to the trace at Warning level.
        // Null is then returned, so callers must check for null before placing the control in a
        // visual tree.
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
        return null;
      }
    }

    /// <summary>
    /// Gets the native windows icon for the specified file
    /// </summary>
    /// <param name="path">the path of the file</param>
    /// <returns>the native windows icon for the specified file. the generic file image if it cannot be determined.</returns>
    public static ImageSource GetNativeFileImage(string path)
    {
      try
      {
        // The struct is passed by reference for the shell call to fill, and its marshalled size is
        // given as the buffer size argument.
        SHFILEINFO shfileinfo = new SHFILEINFO();

        // The ICON and SMALLICON flags ask for the path's small icon, which comes back as a handle
        // in hIcon.
        Win32.SHGetFileInfo(path, 0, ref shfileinfo, (uint) Marshal.SizeOf(shfileinfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
        // The inner finally releases the icon handle after the conversion has run, whether the
        // conversion succeeds or throws. Each call therefore frees the handle it obtained before
        // the outer catch runs.
        try
        {
          // Int32Rect.Empty takes the whole icon, and FromEmptyOptions keeps its native size.
          return Imaging.CreateBitmapSourceFromHIcon(shfileinfo.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
        finally
        {
          Win32.DestroyIcon(shfileinfo.hIcon);
        }

      }
      catch (Exception ex)
      {
        // Any failure, whether from the shell call, the conversion or the handle release, is
        // logged at Warning level. The caller then gets the bundled generic FILE image instead of
        // null.
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
        return GetImageSource(FILE);
      }
    }
  }
}
