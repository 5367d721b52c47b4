/*
 * Holds shared constant values for the SCM layer. These include preference option strings, context
 * type names, lock action names, limits, and dotted type and namespace identifiers. Localized
 * display strings are read from ScmCommonResources into static fields when the class is first
 * used. MapContextTypeId turns a context type name in any letter case into one of four canonical
 * constant values, or returns null.
 */
using System;
namespace com.ibm.team.scm.common {
    using com.ibm.team.scm.common.resources;
	public class ScmCommonConstants {

		/// <summary>
		/// The three possible values of the compare-properties setting. They are compared as plain
		/// strings, so a caller must pass exactly this text.
		/// </summary>
		public const string COMPARE_PROPERTIES_ALWAYS = "always";
		public const string COMPARE_PROPERTIES_NEVER = "never";
		public const string COMPARE_PROPERTIES_PROMPT = "prompt";

		/// <summary>
		/// The left-to-right mark, put after names in display formats so that right-to-left text
		/// does not swallow what follows.
		/// </summary>
		public const char LrmUnicodeChar = '\u200E';
		
		/// <summary>
		/// Only the first four of these names are recognized by MapContextTypeId. FILEITEM_CONTEXT
		/// and SYMBOLIC_LINK_CONTEXT map to null there.
		/// </summary>
		public const string WORKSPACE_CONTEXT = "Workspace";
		public const string BASELINE_CONTEXT = "Baseline";
		public const string SNAPSHOT_CONTEXT = "BaselineSet";
		public const string CHANGEHISTORY_CONTEXT = "ChangeHistory";
		public const String FILEITEM_CONTEXT = "FileItem";
		public const String SYMBOLIC_LINK_CONTEXT = "SymbolicLink";

		/// <summary>
		/// Compares the input with each context name using an ordinal, case-insensitive match and
		/// returns the stored constant, not the caller's string. For example, "WORKSPACE" returns
		/// "Workspace" and "baselineset" returns "BaselineSet". Null, empty or unknown input
		/// matches nothing and returns null.
		/// </summary>
		public static string MapContextTypeId(string contextTypeId) {
			if (WORKSPACE_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase)) {
				return WORKSPACE_CONTEXT;
			}
			if (BASELINE_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase)) {
				return BASELINE_CONTEXT;
			}
			// The snapshot context is spelled "BaselineSet", so an input of "Snapshot" falls
			// through and returns null.
			if (SNAPSHOT_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase)) {
				return SNAPSHOT_CONTEXT;
			}
			if (CHANGEHISTORY_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase)) {
				return CHANGEHISTORY_CONTEXT;
			}
			return null;
		}

		//--------Preference Page --------

		public const bool PROMPT_NOTIFY_BEFORE_LOCK = true;
		/// <summary>
		/// These are const values, so other assemblies compiled against them keep the value they
		/// were built with until they are rebuilt.
		/// </summary>
		public const bool ENABLE_AUTOLOCK = false;
		
		/// <summary>
		/// These are plain static fields, not const. Each one reads its resource once, during type
		/// initialization, and later reads return that stored string. Any code can also reassign
		/// them.
		/// </summary>
		public static string AnnotationMarkerDescription = ScmCommonResources.AnnotationMarkerDescription;
		public static string AnnotationMarkerName = ScmCommonResources.AnnotationMarkerName;
		
		public static String Command_HighlightChangeSet = ScmCommonResources.Command_HighlightChangeSet;
		public static string ErrorMarkerAttributeLanguageService = ScmCommonResources.ErrorMarkerAttributeLanguageService;
		
		/// <summary>
		/// The "prompt" text here is the same as COMPARE_PROPERTIES_PROMPT. The string alone does
		/// not show which setting it belongs to.
		/// </summary>
		public const string LOCKS_ACTION_HOLD = "hold";
		public const string LOCKS_ACTION_RELEASE = "release";
		public const string LOCKS_ACTION_PROMPT = "prompt";
		
		//-------Tooltips------
		
		public static String Tooltip_Author = ScmCommonResources.Tooltip_Author;
		public static String Tooltip_Comment = ScmCommonResources.Tooltip_Comment;
		public static String Tooltip_Date = ScmCommonResources.Tooltip_Date;
		public static String Tooltip_NoComment = ScmCommonResources.Tooltip_NoComment;
		public static String Tooltip_Pending = ScmCommonResources.Tooltip_Pending;
		public static String Tooltip_Reason = ScmCommonResources.Tooltip_Reason;
		public static String Tooltip_Workitem = ScmCommonResources.Tooltip_Workitem;
		public static String Tooltip_UnknownChangeSet = ScmCommonResources.Tooltip_UnknownChangeSet;
		
		//--------Properties Page Scoped Line Decorator strings----------

		public static string ComponentDirtyBaselineFormat = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT;
		public static string ComponentNonDirtyBaselineFormat = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT;
		
		public static string ComponentDirtyBaselineFormatWithLock = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT_WITH_LOCK;
		public static string ComponentNonDirtyBaselineFormatWithLock = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT_WITH_LOCK;
		
		public static string ComponentDirtyBaselineFormatLockedByMe = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME;
		public static string ComponentNonDirtyBaselineFormatLockedByMe = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME;
		
		//--------Properties Page Scoped Line Decorator strings----------

		
		public const Char LRM = '\u200E';

		/// <summary>
		/// This is a fixed key, not the localized Tooltip_UnknownChangeSet text.
		/// </summary>
		public const string UnknownChangeSet = "unknown_changeset";

		//--------Batch limits----------
		public const int MAX_BATCH_SIZE = 50;

		/// <summary>
		/// Fully qualified item type identifiers. Comparisons against them must match the full
		/// dotted string.
		/// </summary>
		public const String TEAM_AREA = "com.ibm.team.process.TeamArea";
		public const String PROJECT_AREA = "com.ibm.team.process.ProjectArea";
		
		public const String SCM_NAMESPACE = "com.ibm.team.scm";
		public const String FILESYSTEM_NAMESPACE = "com.ibm.team.filesystem";
		public const String FOLDER_AREA = "com.ibm.team.scm.Folder";
		public const String FILEITEM_AREA = "com.ibm.team.filesystem.FileItem";
		public const String SYMBOLIC_LINK_AREA = "com.ibm.team.filesystem.SymbolicLink";

		public const int HIGHEST_MAX_VALUE = 2048;
	}
}
