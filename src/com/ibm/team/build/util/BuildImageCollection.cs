/*
 * Builds WPF pack URIs and images for icons embedded in the BuildUI assembly's images folder, by
 * joining a fixed prefix with an icon file name. GetImageUri returns null on a malformed URI, and
 * GetImage returns null when the image cannot be created; both write a warning trace.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.util
{
	public class BuildImageCollection
	{
		private const string COMPONENT_RESOURCE_PATH = ";component/images/";
		private const string ASSEMBLY_PATH = "BuildUI";
		public const string REFRESH_ICON = "refresh.gif";
		
		/// <summary>
		/// This must stay declared above IMAGE_PATH_PREFIX: static fields are initialised in
		/// textual order, and the prefix reads this value.
		/// </summary>
		public static string PACK_NAME = "pack://application:,,,/";

		/// <summary>
		/// This is computed once when the type is initialised, so assigning PACK_NAME later does
		/// not change it.
		/// </summary>
		private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

		public static string FORWARD_SLASH = "/";
		public static string BACKWARD_SLASH = @"\";
		public static string BUILDS_ICON = "build.gif";
		public static string MY_BUILD_ICON = "mybuild.gif";
		public static string BUILDS_FOLDER_ICON = "builds_obj.gif";
		public static string BUILD_ENGINE_FOLDER_ICON = "folder_obj.gif";
		/// <summary>
		/// Engine folders and definition folders share the same icon file.
		/// </summary>
		public static string BUILD_DEFINITION_FOLDER_ICON = "folder_obj.gif";
		public static string BUILD_ENGINE_ICON = "build_engine_obj.gif";
		public static string BUILD_ENGINE_WARN_ICON = "warning_engine.gif";
		public static string BUILD_DEFINITION_ICON = "build_type_obj.gif";
		public static string BUILD_QUEUE_ICON = "buildque.gif";
		//BuildResult picons
		public static string BUILD_FAILED = "error-log.gif";
		public static string BUILD_SUCCEEDED = "completedblds_obj.gif";
		public static string BUILD_WARNING = "warningblds.gif";
		public static string BUILD_INCOMPLETE = "incomplete.gif";
		public static string BUILD_RUNNING = "running.gif";
		public static string BUILD_CANCELED = "cancelled.gif";
		public static string BUILD_PENDING = "pending.gif";
		public static string BUILD_RUNNING_PERSONAL = "inprogress_personal_build.gif";
		public static string BUILD_RESULT_PERSONAL = "bld_rslt_personal.gif";
		public static string BUILD_PENDING_PERSONAL = "pending_personal_build.gif";
		public static string BUILD_CANCELED_PERSONAL = "cancelled_personal_build.gif";
		public static string BUILD_INCOMPLETE_PERSONAL = "incomplete_personal_build.gif";
		//State picons
		public static string BUILD_STATUS_ERROR = "build_type_err.gif";
		public static string BUILD_STATUS_OK = "build_type_ok.gif";
		public static string BUILD_STATUS_WARN = "build_type_warn.gif";
		//Context Menu picons
		public static string REQUEST_BUILD = "rquebuild.gif";
		public static string STOP_BUILD = "stop.gif";
		/// <summary>
		/// This reuses the same file as BUILD_FAILED.
		/// </summary>
		public static string CANCEL_BUILD = "error-log.gif";
		public static string DELETE_BUILD = "delete_edit.gif";
		public static string WORKITEMS = "sectn_wkitems.gif";

		public static Uri GetImageUri(string iconName)
		{
			try
			{
				return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				return null;
			}
		}

		public static ImageSource GetImageSource(string iconName)
		{
		    Uri imageUri = GetImageUri(iconName);
			// This has no exception handling of its own, so a null URI or a load failure reaches
			// the caller.
			return new BitmapImage(imageUri);
		}

		public static Image GetImage(string iconName)
		{
			try
			{
				// This catches failures from GetImageSource, so callers get null instead of an
				// exception.
				return new Image { Source = GetImageSource(iconName) };
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				return null;
			}
		}
	}
}
