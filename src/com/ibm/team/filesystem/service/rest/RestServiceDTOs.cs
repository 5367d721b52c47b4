using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.rest {
	#region Generated Java DTO representations
	/// <summary>
	/// The before and after fields describe the two sides of the compare. Each state ID pairs with
	/// the path hint and label suffix of the same side.
	/// </summary>
	public class ParmsShowItemCompare : IValidatingParameterWrapper, IParameterWrapper {
		public String repositoryUrl;
		public String versionableItemType;
		public String itemId;
		public String beforeStateId;
		public String afterStateId;
		public String beforePathHint;
		public String afterPathHint;
		public String beforeLabelSuffix;
		public String afterLabelSuffix;
		public ParmsExternalTool externalTool;
		public String compareProperties;
	}

	/// <summary>
	/// Takes a single stateId together with a local path and sandboxPath, rather than a before and
	/// after pair.
	/// </summary>
	public class ParmsShowLocalChangeCompare : IValidatingParameterWrapper, IParameterWrapper {
		public String repositoryUrl;
		public String sandboxPath;
		public String path;
		public String versionableItemType;
		public String itemId;
		public String stateId;
		public String externalCompareTool;
		public ParmsExternalTool externalTool;
		public String compareProperties;
	}

	public class ParmsShowVersionableChangeCompare : IValidatingParameterWrapper, IParameterWrapper {
		public ParmsWorkspace workspace;
		public String componentId;
		public String versionableId;
		public String name;
		public bool useThreeWayCompare;
		public ParmsExternalTool externalTool;
		public String compareProperties;
		
		/// <summary>
		/// This is a nested type. Its full name is
		/// ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare, and it shares no
		/// fields with the outer class.
		/// </summary>
		public class ParmsShowPropertyChangeDetailCompare : IValidatingParameterWrapper, IParameterWrapper {
			public ParmsWorkspace workspace;
			public String componentId;
			public String versionableId;
			public String propertyChangeDetailId;
		}
	}

	/// <summary>
	/// Another ParmsGetBlame with the same fields lives in com.ibm.team.filesystem.rest. The two
	/// are distinct types and cannot be used in place of each other.
	/// </summary>
	public class ParmsGetBlame : IParameterWrapper {
		public String workspaceItemId;
		public String componentItemId;
		public String baselineItemId;
		public String changeSetItemId;
		public String fileItemId;
		public String fileStateId;
	}
	#endregion
}

namespace com.ibm.team.filesystem.service.rest {
	/// <summary>
	/// These are static fields rather than const. They are read at run time and can be reassigned,
	/// unlike the const values elsewhere in this file.
	/// </summary>
	public static class IDebugRestClientConsts {
		public static String CTX_CONNECTIONS = "Connection";
		public static String CTX_REQUEST_RECEIVED = "Received Request";
		public static String CTX_NOTIFICATION = "Notification";

		public static String STAT_CLOSED = "Closed";
		public static String STAT_OPENED = "Opened";
	}
	
	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class SyncViewDTORefreshEvent : IParameterWrapper {
		/// <summary>
		/// TYPE names the event, and it differs from the registration key in
		/// IFilesystemRestClientConsts: SyncViewDTORefresh against SyncViewDTORefreshNotification.
		/// The two strings are not interchangeable.
		/// </summary>
		public static String TYPE = "SyncViewDTORefresh";
	}
	
	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class NewChangeSetInSyncViewEvent : IParameterWrapper {
		public static String TYPE = "NewChangeSetInSyncViewEvent";
		
		/// <summary>
		/// Holds one of the NewChangeSetInSyncViewState_ values defined in
		/// IFilesystemRestClientConsts.
		/// </summary>
		public String state;
        public String changeSetId;
        public String workspaceId;
        public String componentId;
	}
	
	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class IgnoredResourcesDTORefreshEvent : IParameterWrapper {
		public static String TYPE = "IgnoredResourcesDTORefresh";
		public String[] changeRoots;
	}

	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class LockedResourcesDTORefreshEvent : IParameterWrapper {
		public static String TYPE = "LockedResourcesDTORefresh";
	}

	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class OutOfSyncWorkspacesDTORefreshEvent : IParameterWrapper {
		public static String TYPE = "OutOfSyncWorkspacesDTORefresh";
	}

	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	[DataContract]
	public class RestCorruptCopyFileAreaEvent : IParameterWrapper {
		public static String TYPE = "CorruptCFAEvent";
		[DataMember]
		public String sandboxPath;
		[DataMember]
		public bool isCorrupt;
		[DataMember]
		public bool needsMigration;
	}

	/// <summary>
	/// Define events are raised from the GPAClient Platform UI(GPA) that has the base
	/// of data relating to Concert externally to this Platform.
	/// </summary>
	public class AcceptQueueDTORefreshEvent : IParameterWrapper {
		/// <summary>
		/// Unlike most event TYPE values, this one keeps the Event suffix, and it still differs
		/// from AcceptQueueDTO_REFRESH_NOTIFICATION_KEY.
		/// </summary>
		public static String TYPE = "AcceptQueueDTORefreshEvent";
		
		public String workspaceId;
		public String[] componentIdsWithCurrentPatchChanges;
		public String[] componentIdsWithAcceptQueueChanges;
	}

	/// <summary>
	/// REST Notification constants including dispatcher keys
	/// and action request/response text strings that are used
	/// for many-to-many request/notification handling using
	/// the REST service for this Platform.
	/// <para>
	/// For example, the RTCConflictsView editor on the client
	/// that has retrieved conflict data from the server
	/// (asynchronously) registers a SyncViewDTORefresh
	/// notification handler to listen to refreshed conflict data
	/// and, to invoke this later refresh when Sync View conflict
	/// data is changed since the SyncViewDTORefresh notification
	/// is sent as a result of a SYNCVIEWDTO_CONFLICTS_REFRESH request.
	/// </para>
	/// <para>
	/// Any conflict data modifying operation on the server using the SCM API
	/// results in a SYNCVIEWDTO_CONFLICTS_REFRESH notification.
	/// </para>
	/// </summary>
	public static class IFilesystemRestClientConsts {
		/// <summary>
		/// Key used for registering for Sync View Conflict Data Refresh notifications.
		/// <para>
		/// This should only really ever be invoked on the client. No-op on the server.
		/// </para>
		/// </summary>
		public const String SYNCVIEWDTO_REFRESH_NOTIFICATION_KEY = "SyncViewDTORefreshNotification";
		
		/// <summary>
		/// Key used for registering for newly added Sync View changeset notifications.
		/// <para>
		/// This should only really ever be invoked on the client. No-op on the server.
		/// </para>
		/// </summary>
		public const String SYNCVIEW_NEW_CHANGESET_NOTIFICATION_KEY = "NewChangeSetDTORefreshNotification";
		
		/// <summary>
		/// Const values are compiled into every assembly that uses them, so changing one requires
		/// rebuilding those callers.
		/// </summary>
		public const String IGNOREDRESOURCESDTO_REFRESH_NOTIFICATION_KEY = "IgnoredResourcesDTORefreshNotification";
		public const String LOCKEDRESOURCESDTO_REFRESH_NOTIFICATION_KEY = "LockedResourcesDTORefreshNotification";
		public const String OUTOFSYNCWORKSPACESDTO_REFRESH_NOTIFICATION_KEY = "OutOfSyncWorkspacesDTORefreshNotification";
		
		/// <summary>
		/// This is the registration key. The event itself carries AcceptQueueDTORefreshEvent.TYPE,
		/// which is a different string.
		/// </summary>
		public const String AcceptQueueDTO_REFRESH_NOTIFICATION_KEY = "AcceptQueueDTORefreshNotification";
		
		public const string IGNORE_SCOPE_PROJECT = "project-global";	// scope of a jazzignore file: applies to global ignores for entire project (sandbox)
		public const string IGNORE_SCOPE_RECURSIVE = "directory-recursive";	// scope of a jazzignore file: applies to ignores to specified directory and all contained sub-directories
		public const string IGNORE_SCOPE_DIRECTORY = "directory-local";	// scope of a jazzignore file: applies to ignores only in specified directory
		public const string IGNORE_TYPE_JAZZIGNORE = "jazzignore";	// ignore entry type was a pattern from a jazzignore file
		public const string IGNORE_TYPE_UNKNOWN = "unknown";		// ignore entry type is unknown - no file or rule context known
		
		// Auto-Conflict-Resolution responses.
		public const String FAIL = "fail";
		public const String CONTINUE = "continue";
		public const String CANCEL = "cancel";
		public const String NO = "no";
		
		// Changes and Conflict types
		
		// Outgoing change types
		public const String LOAD = "load";
		public const String ADD = "add";
		public const String DELETE = "delete";
		public const String MOD = "mod";
		public const String CONFLICT = "conflict";
		// Incoming change type
		public const String AUTORESOLVE = "autoresolve";
		// Stream merge type
		public const String INCIDENTAL = "incidental";
		public const String GAP = "gap";
		
		// structural conflict kinds
		// External structural conflict kinds
		public const String ITEM_MISSING = "item_missing";
		public const String PARENT_MISSING = "parent_missing";
		public const String NAME_COLLISION = "name_collision";
		public const String DEPENDS_ON_CHANGE = "depends_on_change";
		public const String HAS_DESCENDANTS = "has_descendants";		// directory had children - prevents directory removal
		
		// Edit conflict kinds
		public const String ADD_ADD = "add_add";
		public const String ADD_DELETE = "add_delete";
		public const String DELETE_ADD = "delete_add";
		public const String DELETE_MOVE = "delete_move";
		public const String DELETE_MODIFY = "delete_modify";
		public const String MOVE_MOVE = "move_move";
		public const String MOVE_ADD = "move_add";
		public const String MOVE_DELETE = "move_delete";
		public const String MODIFY_MODIFY = "modify_modify";
		public const String MODIFY_DELETE = "modify_delete";
		
		// Internal structural conflict kind.
		// All conflicts other than EditConflict that aren't ExternalStructuralConflicts
		public const String UNKNOWN_CONFLICT = "unknown";
		
		// Default text line delimiters supported by oetc.text component.
		public const string PLATFORM = "platform";
		public const string NONE = "none";
		public const string CR = "cr";
		public const string LF = "lf";
		public const string CRLF = "crlf";
		
		// UpdateConfigurationProperties action
		public const String ADD_FLOW_TARGET = "addFlowTarget";
		public const String REMOVE_FLOW_TARGET = "removeFlowTarget";
		public const String MODIFY_FLOW_TARGET = "modifyFlowTarget";
		public const String ADD_COMPONENT = "addComponent";
		public const String REPLACE_COMPONENT = "replaceComponent";
		public const String REMOVE_COMPONENT = "removeComponent";
		
		// ItemType
		public const String WORKSPACE = "workspace";
		public const String BASELINE = "baseline";
		public const String SNAPSHOT = "snapshot";
		public const String COMPONENT = "component";
		public const String CHANGEHISTORY = "changehistory";
		public const String BASELINESET = "baselineset";
		public const String HISTORY_REFERENCE = "historyreference";
		
		public const int CONTENT_THREADS_MAX = 50;  // e.g. short-duration scoped thread pool creation upper limit.
		
		public const String CHANGELOG_ENTRY_TYPE_ROOT = "clentry_root";
		public const String CHANGELOG_ENTRY_TYPE_DIRECTION = "clentry_direction";
		public const String CHANGELOG_ENTRY_TYPE_COMPONENT = "clentry_component";
		public const String CHANGELOG_ENTRY_TYPE_CHANGESET = "clentry_changeset";
		public const String CHANGELOG_ENTRY_TYPE_BASELINE = "clentry_baseline";
		public const String CHANGELOG_ENTRY_TYPE_VERSIONABLE = "clentry_versionable";
    	public const String CHANGELOG_ENTRY_TYPE_WORKITEM = "clentry_workitem";
    	public const String CHANGELOG_ENTRY_TYPE_OSLC = "clentry_oslc";

		public const String FLOW_DIRECTION_INCOMING = "incoming";
		public const String FLOW_DIRECTION_OUTGOING = "outgoing";
		public const String FLOW_DIRECTION_BOTH = "incoming_outgoing";
		
		/// <summary>
		/// The value none is also held by NONE. Likewise unknown, file, workspace and autoresolve
		/// each appear in more than one group. A received string must therefore be compared only
		/// against the constants of its own field's group.
		/// </summary>
		public const String PREOP_REFRESH_NONE = "none";
		public const String PREOP_REFRESH_COMPLETE = "complete";
		
		public const String FILE_VERSIONABLE_ITEM_TYPE = "file";
		public const String FOLDER_VERSIONABLE_ITEM_TYPE = "folder";
		public const String SYMBOLIC_LINK_VERSIONABLE_ITEM_TYPE = "symbolic_link";
		
		// RTC Accept Queue.
		
		public const String CHANGE_SET_SOURCE_TYPE = "changeset";
		public const String CHANGE_SET_SOURCE_PATCH_TYPE = "patch";
		
		public const string CHANGESET_OSLC_CM_CHANGEREQUEST_LINKTYPE_ID = "";
		
		public static String READSCOPE_PUBLIC;
		public static String READSCOPE_CONTRIBUTOR_DEFERRING;
		public static String READSCOPE_PRIVATE;
		public static String READSCOPE_PROCESS_AREA;
		public static String READSCOPE_TEAM_AREA_PRIVATE;
		public static String READSCOPE_ACCESS_GROUP;
		public static String READSCOPE_UNKNOWN;
		
		public const String IMPORT_PROJECTS = "import_projects";
		public const String CREATE_PROJECTS_FOR_NEW_SHARE_ROOTS = "create_projects";
		
		public const String FILE_LINK_TYPE = "file";
		public const String DIRECTORY_LINK_TYPE = "directory";

		public const String MAKE_CURRENT_PENDING = "make_pending";
        public const String DISCARD_CURRENT = "discard_current";
        public const String DISCARD_ALL = "discard_all";
		public const String CREATE_CURRENT_PATCH = "create_current_patch";
		public const String CREATE_CURRENT_PATCH_AND_AUTO_RESOLVE = "create_current_patch_with_auto";
		public const String INITIATE_AUTO_PATCH = "initiate_auto_patch";

		// Sync Views
		public static String NewChangeSetInSyncViewState_ACTIVATED = "activated";
		public static String NewChangeSetInSyncViewState_RUNNING = "running";
		public static String NewChangeSetInSyncViewState_DEACTIVATED = "deactived";

		// the RepositoryWorkspaceSyncDTO's workspace and stream type keys...(to set from client)
		public const String WorkspaceSyncDTO_WORKSPACE_TYPE_STREAM = "stream";
		/// <summary>
		/// Same value as the WORKSPACE item type, but the two belong to different groups.
		/// </summary>
		public const String WorkspaceSyncDTO_WORKSPACE_TYPE_REPOSITORY_WORKSPACE = "workspace";

		public const String MARK_AS_RESOLVED = "mark_as_resolved";
		public const String MARK_AS_UNRESOLVED = "mark_as_unresolved";
		/// <summary>
		/// Same value as AUTORESOLVE, but it belongs to a different group: a resolution action
		/// rather than an incoming change type.
		/// </summary>
		public const String AUTO_RESOLVE = "autoresolve";
		public const String RESOLVED_WITH_PROPOSED = "resolve_with_proposed";

		public const String UNDO = "undo";
		public const String REPARENT = "reparent";
	}
}

namespace com.ibm.team.filesystem.rest {
	/// <summary>
	/// This has the same name and fields as ParmsGetBlame in com.ibm.team.filesystem.service.rest.
	/// Code that imports both namespaces must qualify the name.
	/// </summary>
	public class ParmsGetBlame : IParameterWrapper {
		public String workspaceItemId;
		public String componentItemId;
		public String baselineItemId;
		public String changeSetItemId;
		public String fileItemId;
		public String fileStateId;
	}

	public class ParmsContentStatus : IParameterWrapper {
		public String[] fileItemId;
		public String[] fileItemStateId;
	}
}

namespace com.ibm.team.filesystem.service.rest {
	/// <summary>
	/// Lists one ServiceVersionParam per service interface. Each one pairs an interfaceId with the
	/// version expected of it.
	/// </summary>
	public class ExpectedVersionParam : IValidatingParameterWrapper, IParameterWrapper {
		public ServiceVersionParam[] services;
	}

	public class ServiceVersionParam : IParameterWrapper {
		public String interfaceId;
		public String expectedVersion;
	}
}
