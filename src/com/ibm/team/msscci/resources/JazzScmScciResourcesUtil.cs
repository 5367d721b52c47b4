/*
 * Exposes user-facing text as static string properties read from JazzScmScciResources in the
 * nested resources namespace, plus one property that builds a path to an icon file beside the
 * running assembly. Callers read a property whenever they need the text. The class keeps no fields
 * and no state, so there is no setup step and no required order of calls. Each text property
 * forwards to a JazzScmScciResources member, usually of the same name, so renaming a member on one
 * side must be mirrored on the other or compilation stops.
 */
namespace com.ibm.team.msscci.resources
{
	using com.ibm.team.msscci.resources.resources;

	using ResilientPath = com.ibm.team.foundation.core.io.ResilientPath;

	/// <summary>
	/// Declared as a non-static class with no constructor, so C# still supplies a public
	/// parameterless one. Creating an instance gains nothing, because every member is static and
	/// reads no instance data.
	/// </summary>
	public class JazzScmScciResourcesUtil
	{

		/// <summary>
		/// Rebuilt on every read from the folder of the assembly that contains this class. The icon
		/// is therefore looked for next to that assembly file, not in the process working directory
		/// or the host executable's folder.
		/// </summary>
		public static string TeamConcertMsScciIconPath
		{
			get
			{
			  // GetExecutingAssembly returns the assembly holding this code, and Location is the
			  // file it was loaded from. The folder part of that path, as
			  // ResilientPath.GetDirectoryName computes it, becomes the base for the icon.
			  string assemblyPath = ResilientPath.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			  // The icon file name is a fixed literal, so moving or renaming the icon on disk
			  // means changing this string. No existence check is made: callers get a path even
			  // when the file is absent and must handle a failed load themselves.
			  string iconPath = ResilientPath.Combine(assemblyPath, "\\RTC.ico");
			  return iconPath;
			}
		}
		/// <summary>
		/// This property and every one below it is a read-only pass-through. The getter returns the
		/// JazzScmScciResources member at the time of the call, and this class caches nothing.
		/// Changes to wording therefore belong in the resources, not here.
		/// </summary>
		public static string ShareError_BrokenOnNonInteroperableLinksError
		{
			get
			{
				return JazzScmScciResources.ShareError_BrokenOnNonInteroperableLinksError;
			}
		}

		/// <summary>
		/// BrokenLink and NonInteroperableLink are separate members from the combined error above.
		/// Each is looked up on its own, and this class never assembles one from the others.
		/// </summary>
		public static string ShareError_BrokenLinkMessage
		{
			get
			{
				return JazzScmScciResources.ShareError_BrokenLinkMessage;
			}
		}

		public static string ShareError_NonInteroperableLinkMessage
		{
			get
			{
				return JazzScmScciResources.ShareError_NonInteroperableLinkMessage;
			}
		}

		/// <summary>
		/// ToolToUse and ExternalCompareToolToUse further down are distinct properties backed by
		/// distinct resource members, so changing one label leaves the other untouched.
		/// </summary>
		public static string ToolToUse
		{
			get
			{
				return JazzScmScciResources.ToolToUse;
			}
		}

		public static string OkToContinue
		{
			get
			{
				return JazzScmScciResources.OkToContinue;
			}
		}

		/// <summary>
		/// Same pass-through as its neighbours, written with the braces on the same line; the
		/// layout has no effect on behaviour.
		/// </summary>
		public static string GeneralGroup {
			  get {
				return JazzScmScciResources.GeneralGroup;
			  }
		}

		public static string Executable
		{
			get
			{
				return JazzScmScciResources.Executable;
			}
		}

		/// <summary>
		/// ClearHistory and ClearHistoryMessage are separate entries. A caller that shows both
		/// reads two resource members, and if either member is missing, compilation fails rather
		/// than the call failing at run time.
		/// </summary>
		public static string ClearHistory
		{
			get
			{
				return JazzScmScciResources.ClearHistory;
			}
		}

		public static string ClearHistoryMessage
		{
			get
			{
				return JazzScmScciResources.ClearHistoryMessage;
			}
		}

		public static string LanguageSettingTitle
		{
			get
			{
				return JazzScmScciResources.LanguageSettingTitle;
			}
		}

		/// <summary>
		/// ConfigureCompareTools through ExternalCompareToolToUse share a naming theme but are
		/// independent lookups. Nothing here groups them, validates them against each other, or
		/// orders them, so callers pick each one by name.
		/// </summary>
		public static string ConfigureCompareTools
		{
			get
			{
				return JazzScmScciResources.ConfigureCompareTools;
			}
		}

		public static string RestoreDefaults
		{
			get
			{
				return JazzScmScciResources.RestoreDefaults;
			}
		}

		public static string Cancel
		{
			get
			{
				return JazzScmScciResources.Cancel;
			}
		}

		public static string Save
		{
			get
			{
				return JazzScmScciResources.Save;
			}
		}

		public static string DontOpenInDefaultCompareTool
		{
			get
			{
				return JazzScmScciResources.DontOpenInDefaultCompareTool;
			}
		}

		public static string OpenDefaultCompareTool
		{
			get
			{
				return JazzScmScciResources.OpenDefaultCompareTool;
			}
		}

		public static string PromptForAction
		{
			get
			{
				return JazzScmScciResources.PromptForAction;
			}
		}

		public static string DefaultActionCompare
		{
			get
			{
				return JazzScmScciResources.DefaultActionCompare;
			}
		}

		public static string Arguments
		{
			get
			{
				return JazzScmScciResources.Arguments;
			}
		}

		/// <summary>
		/// Supports3WayConflict and ThreeWayConflict write the number differently. Each forwards to
		/// the member spelled exactly like itself, so search for both forms when tracing where the
		/// text is used.
		/// </summary>
		public static string Supports3WayConflict
		{
			get
			{
				return JazzScmScciResources.Supports3WayConflict;
			}
		}

		public static string ThreeWayConflict
		{
			get
			{
				return JazzScmScciResources.ThreeWayConflict;
			}
		}

		/// <summary>
		/// RemoteCompArgs and LocalCompArgs return text only. Nothing in this class formats or
		/// substitutes values into them, so any filling in is left to the caller.
		/// </summary>
		public static string RemoteCompArgs
		{
			get
			{
				return JazzScmScciResources.RemoteCompArgs;
			}
		}

		public static string LocalCompArgs
		{
			get
			{
				return JazzScmScciResources.LocalCompArgs;
			}
		}

		/// <summary>
		/// BrowseEllipse is a different member from Browse further down. The two can hold different
		/// text, and callers must pick the one they mean.
		/// </summary>
		public static string BrowseEllipse
		{
			get
			{
				return JazzScmScciResources.BrowseEllipse;
			}
		}

		public static string LocationofExecutable
		{
			get
			{
				return JazzScmScciResources.LocationofExecutable;
			}
		}

		public static string TwoWayCompare
		{
			get
			{
				return JazzScmScciResources.TwoWayCompare;
			}
		}

		public static string UseExternalCompareTitle
		{
			get
			{
				return JazzScmScciResources.UseExternalCompareTitle;
			}
		}

		public static string ExternalCompareToolToUse
		{
			get
			{
				return JazzScmScciResources.ExternalCompareToolToUse;
			}
		}

		/// <summary>
		/// Sits apart from the other GetPreferences_ entries near GetPreferences_GroupTitle. The
		/// order of properties in this class carries no meaning for lookup or behaviour.
		/// </summary>
		public static string GetPreferences_AcceptRelatedIncomingChanges
		{
			get
			{
				return JazzScmScciResources.GetPreferences_AcceptRelatedIncomingChanges;
			}
		}

		public static string Select_WorkItem
		{
			get
			{
				return JazzScmScciResources.Select_WorkItem;
			}
		}

		public static string Options
		{
			get
			{
				return JazzScmScciResources.Options;
			}
		}

		public static string Advanced
		{
			get
			{
				return JazzScmScciResources.Advanced;
			}
		}

		public static string PotentialConflictsDetected_Detail
		{
			get
			{
				return JazzScmScciResources.PotentialConflictsDetected_Detail;
			}
		}

		public static string Proceed_Question
		{
			get
			{
				return JazzScmScciResources.Proceed_Question;
			}
		}

		public static string PotentialConflictsDetected
		{
			get
			{
				return JazzScmScciResources.PotentialConflictsDetected;
			}
		}

		public static string Make_Locals_ReadOnly
		{
			get
			{
				return JazzScmScciResources.Make_Locals_ReadOnly;
			}
		}

		/// <summary>
		/// RemovePreference_KeepLocals appears here, while RemovePreference_DeliverFiles and
		/// Remove_Preferences sit much further down. Related entries are scattered, so search by
		/// prefix rather than by position.
		/// </summary>
		public static string RemovePreference_KeepLocals
		{
			get
			{
				return JazzScmScciResources.RemovePreference_KeepLocals;
			}
		}

		public static string Advanced_Options
		{
			get
			{
				return JazzScmScciResources.Advanced_Options;
			}
		}

		/// <summary>
		/// A property named Get is legal even though get starts the accessor just below. get is
		/// only a contextual keyword inside a property body, so the name and the accessor do not
		/// clash.
		/// </summary>
		public static string Get
		{
			get
			{
				return JazzScmScciResources.Get;
			}
		}

		public static string Checkin
		{
			get
			{
				return JazzScmScciResources.Checkin;
			}
		}

		public static string Checkout
		{
			get
			{
				return JazzScmScciResources.Checkout;
			}
		}

		public static string Rename
		{
			get
			{
				return JazzScmScciResources.Rename;
			}
		}

		/// <summary>
		/// Remove is one of three separate remove-related members, along with Remove_Operation and
		/// Remove_Preferences below. Each reads its own resource entry.
		/// </summary>
		public static string Remove
		{
			get
			{
				return JazzScmScciResources.Remove;
			}
		}

		public static string Do_Not_Ask_Again
		{
			get
			{
				return JazzScmScciResources.Do_Not_Ask_Again;
			}
		}

		/// <summary>
		/// The tooltip is its own member, not derived from Do_Not_Ask_Again, so editing one string
		/// does not change the other.
		/// </summary>
		public static string Do_Not_Ask_Again_Tooltip
		{
			get
			{
				return JazzScmScciResources.Do_Not_Ask_Again_Tooltip;
			}
		}

		public static string IncomingChanges_Question
		{
			get
			{
				return JazzScmScciResources.IncomingChanges_Question;
			}
		}

		public static string Uncheckout
		{
			get
			{
				return JazzScmScciResources.Uncheckout;
			}
		}

		public static string PostCheckout_LockFiles_Message
		{
			get
			{
				return JazzScmScciResources.PostCheckout_LockFiles_Message;
			}
		}

		public static string PostUncheckout_UnlockFiles_Message
		{
			get
			{
				return JazzScmScciResources.PostUncheckout_UnlockFiles_Message;
			}
		}

		public static string Add
		{
			get
			{
				return JazzScmScciResources.Add;
			}
		}

		public static string ErrorDetected_OpenPendingChanges
		{
			get
			{
				return JazzScmScciResources.ErrorDetected_OpenPendingChanges;
			}
		}

		public static string RemoveFiles_OpenPendingChanges_Message
		{
			get
			{
				return JazzScmScciResources.RemoveFiles_OpenPendingChanges_Message;
			}
		}

		/// <summary>
		/// Remove_Operation and Rename_Operation are separate from the plain Remove and Rename
		/// properties above. Code that wants one must not assume it can reach the other.
		/// </summary>
		public static string Remove_Operation
		{
			get
			{
				return JazzScmScciResources.Remove_Operation;
			}
		}

		public static string RenameFiles_OpenPendingChanges_Message
		{
			get
			{
				return JazzScmScciResources.RenameFiles_OpenPendingChanges_Message;
			}
		}

		public static string Rename_Operation
		{
			get
			{
				return JazzScmScciResources.Rename_Operation;
			}
		}

		public static string Rename_Preferences
		{
			get
			{
				return JazzScmScciResources.Rename_Preferences;
			}
		}

		public static string RenamePreference_DeliverFiles
		{
			get
			{
				return JazzScmScciResources.RenamePreference_DeliverFiles;
			}
		}

		public static string RenamePreference_KeepLocals
		{
			get
			{
				return JazzScmScciResources.RenamePreference_KeepLocals;
			}
		}

		public static string Remove_Preferences
		{
			get
			{
				return JazzScmScciResources.Remove_Preferences;
			}
		}

		public static string RemovePreference_DeliverFiles
		{
			get
			{
				return JazzScmScciResources.RemovePreference_DeliverFiles;
			}
		}

		/// <summary>
		/// Many entries from here through Removing_File_Subtask come as a base name plus a _Subtask
		/// variant, each backed by its own resource member. Removing_Files pairs in position with
		/// Removing_File_Subtask, whose name is singular, so lookups must use the exact spelling.
		/// </summary>
		public static string Dir_Query_Info
		{
			get
			{
				return JazzScmScciResources.Dir_Query_Info;
			}
		}

		public static string Dir_Query_Info_Subtask
		{
			get
			{
				return JazzScmScciResources.Dir_Query_Info_Subtask;
			}
		}

		public static string Enumerating_Changed_Files
		{
			get
			{
				return JazzScmScciResources.Enumerating_Changed_Files;
			}
		}

		public static string Enumerating_Changed_Files_Subtask
		{
			get
			{
				return JazzScmScciResources.Enumerating_Changed_Files_Subtask;
			}
		}

		public static string Getting_Resource
		{
			get
			{
				return JazzScmScciResources.Getting_Resource;
			}
		}

		public static string Getting_Resource_Subtask
		{
			get
			{
				return JazzScmScciResources.Getting_Resource_Subtask;
			}
		}

		public static string Populating_List
		{
			get
			{
				return JazzScmScciResources.Populating_List;
			}
		}

		public static string Populating_List_Subtask
		{
			get
			{
				return JazzScmScciResources.Populating_List_Subtask;
			}
		}

		/// <summary>
		/// Checkin_Subtask and Deliver_Subtask have no base-name partner beside them. Checkin is
		/// further up, and this class has no property named just Deliver.
		/// </summary>
		public static string Checkin_Subtask
		{
			get
			{
				return JazzScmScciResources.Checkin_Subtask;
			}
		}

		public static string Deliver_Subtask
		{
			get
			{
				return JazzScmScciResources.Deliver_Subtask;
			}
		}

		/// <summary>
		/// Computing_Difference here and ComputingDifference further down are two distinct
		/// properties reading two distinct resource members, told apart only by the underscore.
		/// </summary>
		public static string Computing_Difference
		{
			get
			{
				return JazzScmScciResources.Computing_Difference;
			}
		}

		public static string Computing_Difference_Subtask
		{
			get
			{
				return JazzScmScciResources.Computing_Difference_Subtask;
			}
		}

		public static string Computing_History
		{
			get
			{
				return JazzScmScciResources.Computing_History;
			}
		}

		public static string Computing_History_Subtask
		{
			get
			{
				return JazzScmScciResources.Computing_History_Subtask;
			}
		}

		public static string Querying_Changes
		{
			get
			{
				return JazzScmScciResources.Querying_Changes;
			}
		}

		public static string Querying_Changes_Subtask
		{
			get
			{
				return JazzScmScciResources.Querying_Changes_Subtask;
			}
		}

		public static string Renaming_Files
		{
			get
			{
				return JazzScmScciResources.Renaming_Files;
			}
		}

		public static string Renaming_Files_Subtask
		{
			get
			{
				return JazzScmScciResources.Renaming_Files_Subtask;
			}
		}

		public static string Removing_Dirs
		{
			get
			{
				return JazzScmScciResources.Removing_Dirs;
			}
		}

		public static string Removing_Dirs_Subtask
		{
			get
			{
				return JazzScmScciResources.Removing_Dirs_Subtask;
			}
		}

		/// <summary>
		/// Team_Concert_MS_SCCI, MS_SCCI and TeamConcertMsScciProvider are separate members. None
		/// of them is built from another in this class.
		/// </summary>
		public static string Team_Concert_MS_SCCI
		{
			get
			{
				return JazzScmScciResources.Team_Concert_MS_SCCI;
			}
		}

		public static string Removing_Files
		{
			get
			{
				return JazzScmScciResources.Removing_Files;
			}
		}

		public static string Removing_File_Subtask
		{
			get
			{
				return JazzScmScciResources.Removing_File_Subtask;
			}
		}

		public static string MS_SCCI
		{
			get
			{
				return JazzScmScciResources.MS_SCCI;
			}
		}

		public static string Global
		{
			get
			{
				return JazzScmScciResources.Global;
			}
		}

		public static string Preferences
		{
			get
			{
				return JazzScmScciResources.Preferences;
			}
		}

		public static string Trace_Level
		{
			get
			{
				return JazzScmScciResources.Trace_Level;
			}
		}

		public static string Source_Control
		{
			get
			{
				return JazzScmScciResources.Source_Control;
			}
		}

		public static string General
		{
			get
			{
				return JazzScmScciResources.General;
			}
		}

		public static string ConflictDetected_Title
		{
			get
			{
				return JazzScmScciResources.ConflictDetected_Title;
			}
		}

		public static string ConflictDetected_OpenPendingChanges
		{
			get
			{
				return JazzScmScciResources.ConflictDetected_OpenPendingChanges;
			}
		}

		public static string Miscellaneous_AlwaysFetchPropertiesFromServer
		{
			get
			{
				return JazzScmScciResources.Miscellaneous_AlwaysFetchPropertiesFromServer;
			}
		}

		public static string Miscellaneous
		{
			get
			{
				return JazzScmScciResources.Miscellaneous;
			}
		}

		/// <summary>
		/// A pass-through like the rest, only indented differently; the extra spaces before the
		/// braces change nothing.
		/// </summary>
		public static string AcceptChangesFromPendingChangesView
	    {
		  get {
			return JazzScmScciResources.AcceptChangesFromPendingChangesView;
		  }
	    }

		public static string Checkout_IncomingChangesQuestion
		{
			get
			{
				return JazzScmScciResources.Checkout_IncomingChangesQuestion;
			}
		}

		public static string Get_IncomingChangesQuestion
		{
			get
			{
				return JazzScmScciResources.Get_IncomingChangesQuestion;
			}
		}

		public static string OpenJazzNetForum
		{
			get
			{
				return JazzScmScciResources.OpenJazzNetForum;
			}
		}

		public static string ReportABug
		{
			get
			{
				return JazzScmScciResources.ReportABug;
			}
		}

		public static string IBMCopyright
		{
			get
			{
				return JazzScmScciResources.IBMCopyright;
			}
		}

		public static string MSCopyright
		{
			get
			{
				return JazzScmScciResources.MSCopyright;
			}
		}

		public static string PortionsCopyright
		{
			get
			{
				return JazzScmScciResources.PortionsCopyright;
			}
		}

		/// <summary>
		/// BuildId and Version are resource lookups like every other property here, not values read
		/// from assembly metadata. They change only when the resource text changes.
		/// </summary>
		public static string BuildId
		{
			get
			{
				return JazzScmScciResources.BuildId;
			}
		}

		public static string Version
		{
			get
			{
				return JazzScmScciResources.Version;
			}
		}

		public static string TeamConcertMsScciProvider_CopyrightText
		{
			get
			{
				return JazzScmScciResources.TeamConcertMsScciProvider_CopyrightText;
			}
		}

		public static string TeamConcertMsScciProvider
		{
			get
			{
				return JazzScmScciResources.TeamConcertMsScciProvider;
			}
		}

		public static string DisconnectProjectConfirmation_DialogTitle
		{
			get
			{
				return JazzScmScciResources.DisconnectProjectConfirmation_DialogTitle;
			}
		}

		public static string DisconnectProjectConfirmation_DialogMessage
		{
			get
			{
				return JazzScmScciResources.DisconnectProjectConfirmation_DialogMessage;
			}
		}

		public static string GetOverwriteLocal_DialogTitle
		{
			get
			{
				return JazzScmScciResources.GetOverwriteLocal_DialogTitle;
			}
		}

		public static string GetOverwriteLocal_DialogMessage
		{
			get
			{
				return JazzScmScciResources.GetOverwriteLocal_DialogMessage;
			}
		}

		public static string GetPreferences_OverwriteLocalsPref
		{
			get
			{
				return JazzScmScciResources.GetPreferences_OverwriteLocalsPref;
			}
		}

		public static string GetPreferences_GroupTitle
		{
			get
			{
				return JazzScmScciResources.GetPreferences_GroupTitle;
			}
		}

		public static string MsScciControlPanel_Description
		{
			get
			{
				return JazzScmScciResources.MsScciControlPanel_Description;
			}
		}

		public static string QueryInfo
		{
			get
			{
				return JazzScmScciResources.QueryInfo;
			}
		}

		public static string QueryInfo_Subtask
		{
			get
			{
				return JazzScmScciResources.QueryInfo_Subtask;
			}
		}

		/// <summary>
		/// Checking_Out, Checkout and Checkout_Subtask are three different members with close
		/// names. Match the exact spelling when choosing one.
		/// </summary>
		public static string Checking_Out
		{
			get
			{
				return JazzScmScciResources.Checking_Out;
			}
		}

		public static string Checkout_Subtask
		{
			get
			{
				return JazzScmScciResources.Checkout_Subtask;
			}
		}

		/// <summary>
		/// Undoing_Checkout_Subtask comes before its base string, Undoing_Checkout, which is
		/// defined much later. Order is irrelevant, but search both places when editing them.
		/// </summary>
		public static string Undoing_Checkout_Subtask
		{
			get
			{
				return JazzScmScciResources.Undoing_Checkout_Subtask;
			}
		}

		public static string AssociateWorkitemPreference
		{
			get
			{
				return JazzScmScciResources.AssociateWorkitemPreference;
			}
		}

		public static string AutoOpenPendingChangesPreference
		{
			get
			{
				return JazzScmScciResources.AutoOpenPendingChangesPreference;
			}
		}

		public static string Browse
		{
			get
			{
				return JazzScmScciResources.Browse;
			}
		}

		public static string CheckinAndDeliverTitle
		{
			get
			{
				return JazzScmScciResources.CheckinAndDeliverTitle;
			}
		}

		public static string CheckingInFiles
		{
			get
			{
				return JazzScmScciResources.CheckingInFiles;
			}
		}

		public static string CheckInPreferences_DeliverChanges
		{
			get
			{
				return JazzScmScciResources.CheckInPreferences_DeliverChanges;
			}
		}

		public static string CheckInPreferences_Header
		{
			get
			{
				return JazzScmScciResources.CheckInPreferences_Header;
			}
		}

		public static string CheckInPreferences_UnlockFileAfterDelivering
		{
			get
			{
				return JazzScmScciResources.CheckInPreferences_UnlockFileAfterDelivering;
			}
		}

		public static string CheckOutPreferences_Header
		{
			get
			{
				return JazzScmScciResources.CheckOutPreferences_Header;
			}
		}

		public static string CheckOutPreferences_LockFile
		{
			get
			{
				return JazzScmScciResources.CheckOutPreferences_LockFile;
			}
		}

		/// <summary>
		/// Separate from Computing_Difference earlier. Both exist side by side, and neither
		/// forwards to the other.
		/// </summary>
		public static string ComputingDifference
		{
			get
			{
				return JazzScmScciResources.ComputingDifference;
			}
		}

		public static string DeliverMessage
		{
			get
			{
				return JazzScmScciResources.DeliverMessage;
			}
		}

		public static string EnterComponentName
		{
			get
			{
				return JazzScmScciResources.EnterComponentName;
			}
		}

		public static string EnterRepositoryWorkspaceName
		{
			get
			{
				return JazzScmScciResources.EnterRepositoryWorkspaceName;
			}
		}

		public static string ErrorCreatingNewComponent
		{
			get
			{
				return JazzScmScciResources.ErrorCreatingNewComponent;
			}
		}

		public static string ErrorCreatingNewRepositoryWorkspace
		{
			get
			{
				return JazzScmScciResources.ErrorCreatingNewRepositoryWorkspace;
			}
		}

		public static string ErrorExecutingOperation
		{
			get
			{
				return JazzScmScciResources.ErrorExecutingOperation;
			}
		}

		public static string FetchingShareRootsMsg
		{
			get
			{
				return JazzScmScciResources.FetchingShareRootsMsg;
			}
		}

		/// <summary>
		/// GenericErrorMessage and GenericErrorTitle are fetched independently. A dialog that needs
		/// both makes two reads.
		/// </summary>
		public static string GenericErrorMessage
		{
			get
			{
				return JazzScmScciResources.GenericErrorMessage;
			}
		}

		public static string GenericErrorTitle
		{
			get
			{
				return JazzScmScciResources.GenericErrorTitle;
			}
		}
		public static string GetProjectPathWizard_Title
		{
			get
			{
				return JazzScmScciResources.GetProjectPathWizard_Title;
			}
		}

		public static string GettingResourceProperties
		{
			get
			{
				return JazzScmScciResources.GettingResourceProperties;
			}
		}

		public static string GettingResourceProperties_Subtask
		{
			get
			{
				return JazzScmScciResources.GettingResourceProperties_Subtask;
			}
		}

		public static string GettingSyncStatus
		{
			get
			{
				return JazzScmScciResources.GettingSyncStatus;
			}
		}

		public static string GettingSyncStatus_Subtask
		{
			get
			{
				return JazzScmScciResources.GettingSyncStatus_Subtask;
			}
		}

		/// <summary>
		/// The JazzTrayApplication_NotifyIcon_ entries are plain text lookups like all the others.
		/// This class creates no menu or icon objects.
		/// </summary>
		public static string JazzTrayApplication_NotifyIcon_Menu_About
		{
			get
			{
				return JazzScmScciResources.JazzTrayApplication_NotifyIcon_Menu_About;
			}
		}

		public static string JazzTrayApplication_NotifyIcon_Menu_Exit
		{
			get
			{
				return JazzScmScciResources.JazzTrayApplication_NotifyIcon_Menu_Exit;
			}
		}

		public static string JazzTrayApplication_NotifyIcon_Menu_ShowScciPreferences
		{
			get
			{
				return JazzScmScciResources.JazzTrayApplication_NotifyIcon_Menu_ShowScciPreferences;
			}
		}

		public static string JazzTrayApplication_NotifyIcon_Name
		{
			get
			{
				return JazzScmScciResources.JazzTrayApplication_NotifyIcon_Name;
			}
		}

		public static string JazzTrayApplication_NotifyIcon_Text
		{
			get
			{
				return JazzScmScciResources.JazzTrayApplication_NotifyIcon_Text;
			}
		}

		public static string LoggingOntoRepository
		{
			get
			{
				return JazzScmScciResources.LoggingOntoRepository;
			}
		}

		public static string MsScciPreferenceDialog_Title
		{
			get
			{
				return JazzScmScciResources.MsScciPreferenceDialog_Title;
			}
		}

		/// <summary>
		/// NewComponent, NewRepositoryWorkspace and NewWorkspace each read their own resource
		/// member. Nearby CreateNewWorkspace is yet another distinct entry.
		/// </summary>
		public static string NewComponent
		{
			get
			{
				return JazzScmScciResources.NewComponent;
			}
		}

		public static string NewRepositoryWorkspace
		{
			get
			{
				return JazzScmScciResources.NewRepositoryWorkspace;
			}
		}

		public static string NewWorkspace
		{
			get
			{
				return JazzScmScciResources.NewWorkspace;
			}
		}

		public static string OpenProjectWizard_Title
		{
			get
			{
				return JazzScmScciResources.OpenProjectWizard_Title;
			}
		}

		public static string OperationInProgress
		{
			get
			{
				return JazzScmScciResources.OperationInProgress;
			}
		}

		public static string PCViewTitle
		{
			get
			{
				return JazzScmScciResources.PCViewTitle;
			}
		}

		public static string PendingChangesPreferences
		{
			get
			{
				return JazzScmScciResources.PendingChangesPreferences;
			}
		}

		public static string PendingChangesPreferences_AlwaysShow
		{
			get
			{
				return JazzScmScciResources.PendingChangesPreferences_AlwaysShow;
			}
		}

		public static string PendingChangesPreferences_AutoStart
		{
			get
			{
				return JazzScmScciResources.PendingChangesPreferences_AutoStart;
			}
		}

		public static string ProjectPath
		{
			get
			{
				return JazzScmScciResources.ProjectPath;
			}
		}

		public static string RepositoryLoginPage_Description
		{
			get
			{
				return JazzScmScciResources.RepositoryLoginPage_Description;
			}
		}

		public static string RepositoryLoginPage_Title
		{
			get
			{
				return JazzScmScciResources.RepositoryLoginPage_Title;
			}
		}

		public static string SandboxPath
		{
			get
			{
				return JazzScmScciResources.SandboxPath;
			}
		}

		public static string SandboxSelectionPage_Description
		{
			get
			{
				return JazzScmScciResources.SandboxSelectionPage_Description;
			}
		}

		public static string SandboxSelectionPage_Title
		{
			get
			{
				return JazzScmScciResources.SandboxSelectionPage_Title;
			}
		}

		public static string SelectedPathNotValid
		{
			get
			{
				return JazzScmScciResources.SelectedPathNotValid;
			}
		}

		public static string SelectProjectPathPage_Description
		{
			get
			{
				return JazzScmScciResources.SelectProjectPathPage_Description;
			}
		}

		public static string SelectProjectPathPage_Title
		{
			get
			{
				return JazzScmScciResources.SelectProjectPathPage_Title;
			}
		}

		public static string SelectRemotePathPage_Description
		{
			get
			{
				return JazzScmScciResources.SelectRemotePathPage_Description;
			}
		}

		public static string SelectRemotePathPage_Title
		{
			get
			{
				return JazzScmScciResources.SelectRemotePathPage_Title;
			}
		}

		public static string SettingSandbox
		{
			get
			{
				return JazzScmScciResources.SettingSandbox;
			}
		}

		public static string ShareMessage
		{
			get
			{
				return JazzScmScciResources.ShareMessage;
			}
		}

		public static string SharingFiles
		{
			get
			{
				return JazzScmScciResources.SharingFiles;
			}
		}

		public static string StartingPendingChangesMessage
		{
			get
			{
				return JazzScmScciResources.StartingPendingChangesMessage;
			}
		}

		public static string UndoCheckoutPreferences_Header
		{
			get
			{
				return JazzScmScciResources.UndoCheckoutPreferences_Header;
			}
		}

		public static string UndoCheckoutPreferences_UnlockFile
		{
			get
			{
				return JazzScmScciResources.UndoCheckoutPreferences_UnlockFile;
			}
		}

		public static string ValidatingRepositoryTitle
		{
			get
			{
				return JazzScmScciResources.ValidatingRepositoryTitle;
			}
		}

		public static string ViewOptionGroupPreference
		{
			get
			{
				return JazzScmScciResources.ViewOptionGroupPreference;
			}
		}

		public static string Undoing_Checkout
		{
			get
			{
				return JazzScmScciResources.Undoing_Checkout;
			}
		}

		public static string AssociatingWorkItem
		{
			get
			{
				return JazzScmScciResources.AssociatingWorkItem;
			}
		}

		public static string FetchingWorkitemDetails
		{
			get
			{
				return JazzScmScciResources.FetchingWorkitemDetails;
			}
		}

		public static string OpenPendingChangesView
		{
			get
			{
				return JazzScmScciResources.OpenPendingChangesView;
			}
		}

		public static string OpenWorkItems
		{
			get
			{
				return JazzScmScciResources.OpenWorkItems;
			}
		}

		public static string RetryOperation
		{
			get
			{
				return JazzScmScciResources.RetryOperation;
			}
		}

		/// <summary>
		/// Close and CloseButton further down are different members. OkButton and OkToContinue are
		/// likewise separate, so a caller must pick the one it means.
		/// </summary>
		public static string Close
		{
			get
			{
				return JazzScmScciResources.Close;
			}
		}

		/// <summary>
		/// TeamAdviewErrorHint and TeamAdviewErrorTitle spell their middle part differently from
		/// TeamAdviseErrorOpenPc below. Each matches its resource member exactly, so keep the
		/// spellings as they stand.
		/// </summary>
		public static string TeamAdviewErrorHint
		{
			get
			{
				return JazzScmScciResources.TeamAdviewErrorHint;
			}
		}

		public static string TeamAdviewErrorTitle
		{
			get
			{
				return JazzScmScciResources.TeamAdviewErrorTitle;
			}
		}

		public static string TeamAdviseErrorOpenPc
		{
			get
			{
				return JazzScmScciResources.TeamAdviseErrorOpenPc;
			}
		}

		public static string JazzMsscciControlPanelTitle
		{
			get
			{
				return JazzScmScciResources.JazzMsscciControlPanelTitle;
			}
		}

		public static string OpenPreferenceManager
		{
			get
			{
				return JazzScmScciResources.OpenPreferenceManager;
			}
		}

		public static string OpenTeamInvite
		{
			get
			{
				return JazzScmScciResources.OpenTeamInvite;
			}
		}
		public static string Help
		{
			get
			{
				return JazzScmScciResources.Help;
			}
		}
		public static string OpenLoadWizard
		{
			get
			{
				return JazzScmScciResources.OpenLoadWizard;
			}
		}
		public static string OkButton
		{
			get
			{
				return JazzScmScciResources.OkButton;
			}
		}
		public static string CloseButton
		{
			get
			{
				return JazzScmScciResources.CloseButton;
			}
		}
		public static string CreateNewWorkspace
		{
			get
			{
				return JazzScmScciResources.CreateNewWorkspace;
			}
		}
		public static string NoConnectedRepositoriesTitle
		{
			get
			{
				return JazzScmScciResources.NoConnectedRepositoriesTitle;
			}
		}
		public static string NoConnectedRepositories
		{
			get
			{
				return JazzScmScciResources.NoConnectedRepositories;
			}
		}
		public static string DeliverFailedErrorMessage
		{
			get
			{
				return JazzScmScciResources.DeliverFailedErrorMessage;
			}
		}

		public static string OperationFailedErrorMessage
		{
			get
			{
				return JazzScmScciResources.OperationFailedErrorMessage;
			}
		}

		/// <summary>
		/// Unlike its neighbours, this property reads a member with a different name,
		/// CompareToolDialogTitle with singular Tool. Renaming either side must keep that mapping.
		/// </summary>
		public static string CompareToolsDialogTitle
		{
			get
			{
				return JazzScmScciResources.CompareToolDialogTitle;
			}
		}

		public static string CompareToolsGroup
		{
			get
			{
				return JazzScmScciResources.CompareToolsGroup;
			}
		}

		public static string CustomCompareTool
		{
			get
			{
				return JazzScmScciResources.CustomCompareTool;
			}
		}

		public static string CreateRepositoryConnectionTitle
		{
			get
			{
				return JazzScmScciResources.CreateRepositoryConnectionTitle;
			}
		}

		public static string WorkWithSourceControlTitle
		{
			get
			{
				return JazzScmScciResources.WorkWithSourceControlTitle;
			}
		}

		public static string GetConnectedToJazzTitle
		{
			get
			{
				return JazzScmScciResources.GetConnectedToJazzTitle;
			}
		}

		public static string ManagePreferences
		{
			get
			{
				return JazzScmScciResources.ManagePreferences;
			}
		}

		public static string AccessHelp
		{
			get
			{
				return JazzScmScciResources.AccessHelp;
			}
		}

		/// <summary>
		/// A pass-through like the rest, with the accessor indented a little further; the layout
		/// has no effect.
		/// </summary>
		public static string ConnectToAProjectArea
		{
			  get
			  {
				return JazzScmScciResources.ConnectToAProjectArea;
			  }
		}
		/// <summary>
		/// The last text property, following the same pattern as all the others: it returns the
		/// same-named JazzScmScciResources member on each read and stores nothing.
		/// </summary>
		public static string SameAsWindows
		{
			get
			{
				return JazzScmScciResources.SameAsWindows;
			}
		}
	}
}
