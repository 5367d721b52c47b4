/*
 * Holds process-wide static settings for the SCM UI library and a table of its user-facing
 * strings. ScmClientUIEnvironment keeps the current load helper, file-open utility, graphical
 * baseline view provider and scripting mediator provider in static members, so whatever one caller
 * sets is seen by every later reader in the same application domain. Only the load helper falls
 * back to a default. ScmUILibraryCommonMessages copies texts from SCMUILibraryResources into
 * public static fields once, when the class is first initialized. It builds a few composed
 * messages from other fields with String.Format, so the textual order of those fields matters.
 */
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;
using com.ibm.team.scm.ui.graphicalbaseline;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// All members are static, so creating an instance of this class does not give it separate
    /// settings.
    /// </summary>
    public class ScmClientUIEnvironment
    {
        /// <summary>
        /// Backing field for CurrentClientLoadHelper; null means no helper has been created yet or
        /// the helper was reset, and the getter then fills it with the default.
        /// </summary>
        private static IScmClientLoadHelper loadHelper = null;
        /// <summary>
        /// Backing field for CurrentFileOpenUtility; it starts null and nothing in this class
        /// replaces it with a default.
        /// </summary>
        private static IFileOpenUtility fileOpenUtility = null;
        #region LoadHelper

        /// <summary>
        /// Returns the registered load helper, creating a DefaultScmClientLoadHelper on the first
        /// read when none was set; if a helper is assigned before the first read, the default is
        /// never constructed.
        /// </summary>
        public static IScmClientLoadHelper CurrentClientLoadHelper
        {get
            {
                // Assigning null through the setter brings the next read here, so null acts as a
                // reset: that read builds a new default, which later reads then share.
                if(loadHelper == null)
                {
                    loadHelper = new DefaultScmClientLoadHelper();
                }
                return loadHelper;
            }
            // Replaces the helper for every later reader; callers that kept a reference to the
            // previous helper still hold that old object.
            set
            {
                loadHelper = value;
            }
        }

        /// <summary>
        /// Unlike the load helper, this property supplies no default: reads return null until some
        /// caller assigns a utility.
        /// </summary>
        public static IFileOpenUtility CurrentFileOpenUtility
        {
            get
            {
                return fileOpenUtility;
            }
            set
            {
                fileOpenUtility = value;
            }
        }

        #endregion


        #region GraphicalBaselineViewProvider

        /// <summary>
        /// Auto-property with a static backing field: it is null until assigned, and that single
        /// assignment is shared by every reader.
        /// </summary>
        public static IGraphicalBaselineViewProvider GraphicalBaselineViewProvider
        { get;
            set;
        }

        #endregion

        #region ScriptingMediaoProvider
        /// <summary>
        /// Follows the same pattern as GraphicalBaselineViewProvider: null until set, with no
        /// default and no check on the value given.
        /// </summary>
        public static IScriptingMediatorProvider ScriptingMediatorProvider
        { get; set; }
        #endregion

    }

    /// <summary>
    /// Each field is evaluated once, in the order written, when the class is first initialized, so
    /// later changes to what SCMUILibraryResources returns are not seen here. The fields are not
    /// readonly, so any caller can overwrite a message for all other readers.
    /// </summary>
    public class ScmUILibraryCommonMessages
    {
        public static string Disonnect_cfa_dialog_message = SCMUILibraryResources.Disonnect_cfa_dialog_message;
        public static string Error_can_not_start_daemon = SCMUILibraryResources.Error_can_not_start_daemon;
        public static string Operation_disconnecting_sandbox = SCMUILibraryResources.Operation_disconnecting_sandbox;
        public static string LoadWizardData_load_dialog_title = SCMUILibraryResources.LoadWizardData_load_dialog_title;

        public static string DefaultEditorNotFound = SCMUILibraryResources.DefaultEditorNotFound;
        public static string GenericErrorLoadAs = SCMUILibraryResources.GenericErrorLoadAs;
        public static string LoadFileAs = SCMUILibraryResources.LoadFileAs;
        public static string LoadFolderAs = SCMUILibraryResources.LoadFolderAs;
        public static string GenericErrorOpeningFile = SCMUILibraryResources.GenericErrorOpeningFile;
        public static string GenericErrorOpeningLocalFile = SCMUILibraryResources.GenericErrorOpeningLocalFile;
        public static string LocalFileNotFound = SCMUILibraryResources.LocalFileNotFound;
        public static string RemoteFileNotFound = SCMUILibraryResources.RemoteFileNotFound;
        public static string OpenFile = SCMUILibraryResources.OpenFile;
        public static string OpeningLocalFile = SCMUILibraryResources.OpeningLocalFile;
        /// <summary>
        /// The field name drops the _Menu suffix of the resource it reads; LoadAs and
        /// OpenRemoteFile do the same, which matters when searching for the source resource.
        /// </summary>
        public static string OpenLocalFile = SCMUILibraryResources.OpenLocalFile_Menu;
        public static string OpeningRemoteFile = SCMUILibraryResources.OpeningRemoteFile;
        public static string GettingResourcePath = SCMUILibraryResources.GettingResourcePath;
        public static string LoadAs = SCMUILibraryResources.LoadAs_Menu;
        public static string CompareWithPrevious = SCMUILibraryResources.CompareWithPrevious;
        public static string CompareEditor = SCMUILibraryResources.CompareEditor;
        public static string CompareWithOther = SCMUILibraryResources.CompareWithOther;
        public static string CompareWithLocal = SCMUILibraryResources.CompareWithLocal;
        public static string OpenRemoteFile = SCMUILibraryResources.OpenRemoteFile_Menu;
        public static string VALIDATING_LOAD = SCMUILibraryResources.VALIDATING_LOAD;
        public static string ACCEPT_TITLE = SCMUILibraryResources.ACCEPT_TITLE;
        public static string ACCEPT_FILES = SCMUILibraryResources.ACCEPT_FILES;
        public static string DELIVER_TITLE = SCMUILibraryResources.DELIVER_TITLE;
        /// <summary>
        /// The resource name here is Deliver_Files, with different casing from the field that holds
        /// it.
        /// </summary>
        public static string DELIVER_FILES = SCMUILibraryResources.Deliver_Files;
        public static string Deliver_More_Than_Selected_Warning = SCMUILibraryResources.Deliver_More_Than_Selected_Warning;
        public static string Accept_More_Than_Selected_Warning = SCMUILibraryResources.Accept_More_Than_Selected_Warning;
        public static string ERROR_GETTING_CHANGESETINFO = SCMUILibraryResources.ERROR_GETTING_CHANGESET_INFORMATION;
        public static string FOUND_FILES_IN_CONFLICT = SCMUILibraryResources.FOUND_FILES_IN_CONFLICT;
        public static string ACCEPT_FAILED_USE_PC = SCMUILibraryResources.ACCEPT_FAILED_USE_PC;
        /// <summary>
        /// These four fields each read their own resource. The field names end in USERACTION,
        /// USEREXPLANATION, USERMSG and MessageId, while the resources end in _UserAction,
        /// _UserExplanation, no suffix and _MessageId.
        /// </summary>
        public static string DELIVER_NOFLOWTARGET_USERACTION = SCMUILibraryResources.DELIVER_NOFLOWTARGET_UserAction;
        public static string DELIVER_NOFLOWTARGET_USEREXPLANATION = SCMUILibraryResources.DELIVER_NOFLOWTARGET_UserExplanation;
        public static string DELIVER_NOFLOWTARGET_USERMSG = SCMUILibraryResources.DELIVER_NOFLOWTARGET;
        public static string DELIVER_NOFLOWTARGET_MessageId = SCMUILibraryResources.DELIVER_NOFLOWTARGET_MessageId;
        public static string GETTING_RESOURCE_PROPERTIES = SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES;


        public static string SANDBOX = SCMUILibraryResources.SANDBOX;
        /// <summary>
        /// WORKAREA reads WORK_AREA, while SANDBOX reads a separate SANDBOX resource, so the two
        /// texts can differ.
        /// </summary>
        public static string WORKAREA = SCMUILibraryResources.WORK_AREA;

        public static string EDIT_COMMENT_TITLE = SCMUILibraryResources.EDIT_COMMENT;
        public static string EDIT_COMMENT_MESSAGE = SCMUILibraryResources.ADD_CHECK_IN_COMMENT;

        public static string SELECT_STREAM_WORKSPACE_TITLE = SCMUILibraryResources.SELECT_STREAM_OR_WORKSPACE_TITLE;
        public static string SELECT_STREAMS_AND_WORKSPACES_TITLE = SCMUILibraryResources.SELECT_STREAMS_AND_WORKSPACES_TITLE;
        public static string SELECT_STREAMS_TITLE = SCMUILibraryResources.SELECT_STREAMS_TITLE;
        public static string SELECT_STREAM_TITLE = SCMUILibraryResources.SELECT_STREAM_TITLE;
        /// <summary>
        /// The two workspace title fields read the SELECT_REPOSITORY_WORKSPACE resources, so their
        /// field names are shorter than their sources.
        /// </summary>
        public static string SELECT_WORKSPACES_TITLE = SCMUILibraryResources.SELECT_REPOSITORY_WORKSPACES_TITLE;
        public static string SELECT_WORKSPACE_TITLE = SCMUILibraryResources.SELECT_REPOSITORY_WORKSPACE_TITLE;

        // Decorators
        public static string ResourceLockedDecorator = SCMUILibraryResources.ResourceLockedDecorator;
        public static string LockInfoContributorName_User = SCMUILibraryResources.LockInfoContributorName_User;

        // Resource deletion
        public static string ResourcesDeleted = SCMUILibraryResources.RESOURCES_DELETED;
        /// <summary>
        /// FILE_DELETED_MESSAGE is used as a format string whose {0} receives the FILES text; the
        /// folder variant below passes FILES_AND_FOLDERS to the same format string.
        /// </summary>
        public static string FileDeletedMessage = String.Format(SCMUILibraryResources.FILE_DELETED_MESSAGE, SCMUILibraryResources.FILES);
        public static string FolderDeletedMessage = String.Format(SCMUILibraryResources.FILE_DELETED_MESSAGE, SCMUILibraryResources.FILES_AND_FOLDERS);
        /// <summary>
        /// Built from FileDeletedMessage, which must stay above this line: static initializers run
        /// in textual order, and if this line ran first {0} would receive null, which String.Format
        /// renders as an empty string.
        /// </summary>
        public static string FileDeletedMessageWithAction = String.Format("{0}. {1}", FileDeletedMessage, SCMUILibraryResources.ACTION_FILE_DELETED_MESSAGE);
        /// <summary>
        /// Same ordering rule as the line above, here relying on FolderDeletedMessage being
        /// initialized first.
        /// </summary>
        public static string FolderDeletedMessageWithAction = String.Format("{0}. {1}", FolderDeletedMessage, SCMUILibraryResources.ACTION_FILE_DELETED_MESSAGE);

        // Checkin failure
        public static string CheckInFailureTitle = SCMUILibraryResources.CHECKIN_FAILURE_TITLE;
        public static string CheckInFailureMessage = SCMUILibraryResources.CHECKIN_FAILURE_MESSAGE;

        // Resources being added
        public static string NewResourcesAddedTitle = SCMUILibraryResources.NEW_RESOURCES_ADDED_TITLE;
        /// <summary>
        /// One format string, NEW_FILE_ADDED_MESSAGE, serves files, folders, and files and folders
        /// by swapping its first argument; all three detailed messages share
        /// ACTION_NEW_FILE_ADDED_MESSAGE unchanged.
        /// </summary>
        public static string NewFilesAddedMessage = String.Format(SCMUILibraryResources.NEW_FILE_ADDED_MESSAGE, SCMUILibraryResources.FILES);
        public static string NewFilesAddedDetailedMessage = SCMUILibraryResources.ACTION_NEW_FILE_ADDED_MESSAGE;
        public static string NewFoldersAddedMessage = String.Format(SCMUILibraryResources.NEW_FILE_ADDED_MESSAGE, SCMUILibraryResources.FOLDERS);
        public static string NewFoldersAddedDetailedMessage = SCMUILibraryResources.ACTION_NEW_FILE_ADDED_MESSAGE;
        public static string NewFilesAndFoldersAddedMessage = String.Format(SCMUILibraryResources.NEW_FILE_ADDED_MESSAGE, SCMUILibraryResources.FILES_AND_FOLDERS);
        public static string NewFilesAndFoldersAddedDetailedMessage = SCMUILibraryResources.ACTION_NEW_FILE_ADDED_MESSAGE;

        // New incoming changes
        public static string NewIncomingChangesMessage = SCMUILibraryResources.INCOMING_CHANGES_MESSAGE;
        public static string NewIncomingChangesDetailedMessage = SCMUILibraryResources.INCOMING_CHANGES_DETAILED_MESSAGE;
        public static string NewIncomingChangesTitle = SCMUILibraryResources.INCOMING_CHANGES_TITLE;

        // Workspace out of sync
        public static string WorkspaceOutOfSyncTitle = SCMUILibraryResources.WORK_AREA_OUT_OF_SYNC_TITLE;
        public static string WorkspaceOutOfSyncMessage = SCMUILibraryResources.WORK_AREA_OUT_OF_SYNC_DETAILED_MESSAGE;

        // Conflict
        public static string ConflictDetailedMessage = SCMUILibraryResources.CONFLICT_CHANGES_DETAILED_MESSAGE;
        public static string ConflictMessage = SCMUILibraryResources.CONFLICT_CHANGES_DETAILED_MESSAGE;
        public static string ConflictTitle = SCMUILibraryResources.CONFLICT_CHANGES_TITLE;
        public static string LocalConflictDetailedMessage = SCMUILibraryResources.LOCAL_CONFLICT_CHANGES_DETAILED_MESSAGE;
        public static string LocalConflictTitle = SCMUILibraryResources.LOCAL_CONFLICT_CHANGES_TITLE;

        // Repository client not connected
        public static string RepositoryNotConnected = SCMUILibraryResources.REPOSITORY_NOT_LOGGED_IN_ERROR;
        public static string ClickForMore = SCMUILibraryResources.CLICK_FOR_MORE_MESSAGE;
        public static string CheckLogFiles = SCMUILibraryResources.CheckLogs;
        public static string OpenLogsShell = SCMUILibraryResources.OpenLogsShell;
        public static string RepositoryNotConnectedAction = SCMUILibraryResources.RepositoryNotConnectedAction;

        // Project already shared
        public static string ProjectAlreadyShared = SCMUILibraryResources.ProjectAlreadyShared;

        // Common widgets
        public static string State = SCMUILibraryResources.STATE;
        /// <summary>
        /// Multiple_States is read from its own resource and is not built from the single-state
        /// texts below it.
        /// </summary>
        public static string Multiple_States = SCMUILibraryResources.MULTIPLE_STATES;
        public static string State_Local = SCMUILibraryResources.STATE_LOCAL;
        public static string State_Remote = SCMUILibraryResources.STATE_REMOTE;
        public static string State_Shared = SCMUILibraryResources.STATE_SHARED;

        public static string Lock_Hierarchy_Menu = SCMUILibraryResources.LOCK_HIERARCHY_MENU;
        public static string Unlock_Hierarchy_Menu = SCMUILibraryResources.UNLOCK_HIERARCHY_MENU;

        /// <summary>
        /// A plain copy like most fields here; only the deletion and added-resource messages above
        /// are composed with String.Format.
        /// </summary>
        public static string Unknown = SCMUILibraryResources.Unknown;
    }
}
