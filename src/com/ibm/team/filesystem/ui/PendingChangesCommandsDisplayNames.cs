/*
 * Provides display names for pending-changes commands, each read from a
 * FilesystemUILibraryResources property. Every field is a public static string set by its
 * initializer when the class is first initialized. Later reads return that stored value and do not
 * query the resource again. The fields are not readonly, so any caller can replace a name for all
 * later readers. Several commands share one resource string, so menus may show identical text for
 * different commands.
 */
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui {

    /// <summary>
    /// The fields are grouped roughly by area: undo and conflict resolution, change sets, workspace
    /// and component actions, flow targets, snapshots, tree expansion, locks and change requests,
    /// and port actions.
    /// </summary>
    public class PendingChangesCommandsDisplayNames {
        /// <summary>
        /// Local and checked-in undo both show the text of UndoCommand, so only the context tells
        /// them apart.
        /// </summary>
        public static string UndoLocalChanges = FilesystemUILibraryResources.UndoCommand;
        public static string UndoCheckedInChanges = FilesystemUILibraryResources.UndoCommand;
        public static string UndoMerges = FilesystemUILibraryResources.UndoMergesCommand;
        public static string AutoResolve = FilesystemUILibraryResources.AutoResolveCommand;
        public static string ResolveWithProposed = FilesystemUILibraryResources.ResolveWithProposedCommand;
        public static string ResolveWithMine = FilesystemUILibraryResources.ResolveWithMineCommand;
        public static string ResolveAsMerged = FilesystemUILibraryResources.ResolveAsMergedCommand;
        public static string MoveConflicts = FilesystemUILibraryResources.MoveConflictsCommand;
        public static string CheckIn = FilesystemUILibraryResources.CheckInCommand;
        public static string CheckInAll = FilesystemUILibraryResources.CheckInAllCommand;

        public static string NewChangeSet = FilesystemUILibraryResources.ChangeSetCommand;
        public static string NewBaseline = FilesystemUILibraryResources.BaselineCommand;
        public static string NewSnapshot = FilesystemUILibraryResources.NewSnapshot_Command;
        public static string Deliver = FilesystemUILibraryResources.DeliverCommand;
        /// <summary>
        /// Discarding active change sets and discarding suspended change sets both use
        /// DiscardCommand.
        /// </summary>
        public static string DiscardChangeSets = FilesystemUILibraryResources.DiscardCommand;
        public static string DiscardSuspendedChangeSets = FilesystemUILibraryResources.DiscardCommand;
        public static string SuspendChangeSets = FilesystemUILibraryResources.SuspendCommand;
        public static string ResumeChangeSets = FilesystemUILibraryResources.ResumeCommand;
        public static string CompleteChangeSets = FilesystemUILibraryResources.CompleteCommand;
        public static string SetCurrentChangeSet = FilesystemUILibraryResources.SetCurrentCommand;
        public static string EditInPlaceChangeSetComment = FilesystemUILibraryResources.EditCommentInPlaceCommand;
        public static string EditChangeSetComment = FilesystemUILibraryResources.EditCommentCommand;
        public static string Accept = FilesystemUILibraryResources.AcceptCommand;
        /// <summary>
        /// ReplaceComponentWith and ReplaceWorkspaceWith below both read ReplaceWithCommand.
        /// Changing one resource key renames both commands.
        /// </summary>
        public static string ReplaceComponentWith = FilesystemUILibraryResources.ReplaceWithCommand;
        public static string AssociateWorkItem = FilesystemUILibraryResources.AssociateWorkItemCommand;
        public static string RemoveWorkItem = FilesystemUILibraryResources.RemoveWorkItemCommand;

        public static string UnloadWorkspace = FilesystemUILibraryResources.UnloadCommand;
        public static string LoadWorkspace = FilesystemUILibraryResources.LoadCommand;
        public static string LoadComponentAs = FilesystemUILibraryResources.LoadAsCommand;
        /// <summary>
        /// The Relocate command is labelled with the MoveCommand resource.
        /// </summary>
        public static string Relocate = FilesystemUILibraryResources.MoveCommand;
        public static string MergeIntoWorkspace = FilesystemUILibraryResources.MergeIntoWorkspaceCommand;
        public static string ReplaceWorkspaceWith = FilesystemUILibraryResources.ReplaceWithCommand;
        public static string ReverseChangeSets = FilesystemUILibraryResources.ReverseChangeSetCommand;

        /// <summary>
        /// The workspace and component variants of replace-in-flow-target share
        /// ReplaceInFlowTargetCommand.
        /// </summary>
        public static string ReplaceInFlowTargetWorkspace = FilesystemUILibraryResources.ReplaceInFlowTargetCommand;
        public static string ReplaceInFlowTargetComponent = FilesystemUILibraryResources.ReplaceInFlowTargetCommand;
        public static string ChangeFlowTarget = FilesystemUILibraryResources.ChangeFlowTargetCommand;

        public static string ShowSnapshots = FilesystemUILibraryResources.ShowSnapshotsCommand;
        public static string PromoteSnapshot = FilesystemUILibraryResources.SnapshotPromoteCommand;
        public static string DeleteSnapshot = FilesystemUILibraryResources.SnapshotDeleteCommand;

        public static string ExpandChildren = FilesystemUILibraryResources.ExpandChildrenCommand;
        /// <summary>
        /// Unlike ExpandChildren, this reads a Title resource rather than a Command resource.
        /// </summary>
        public static string CollapseChildren = FilesystemUILibraryResources.CollapseChildrenTitle;

        public static string RefreshLocalChanges = FilesystemUILibraryResources.RefreshLocalChangesCommand;
        public static string SearchFiles = FilesystemUILibraryResources.SearchFilesCommand;
        public static string OpenInCompareEditor = FilesystemUILibraryResources.OpenInCompareEditorCommand;
        public static string OpenInExternalCompareTool = FilesystemUILibraryResources.OpenInExternalCompareToolCommand;
        public static string RemovePendingPatches = FilesystemUILibraryResources.RemovePendingPatchesCommand;
        public static string CompareWithRemote = FilesystemUILibraryResources.CompareWithRemoteCommand;
        public static string NewStreamFromSnapshot = FilesystemUILibraryResources.NewStreamFromSnapshotCommand;
        /// <summary>
        /// The field and resource names are used exactly as spelled here, so a rename must update
        /// every reference to the field, to the resource, or to both.
        /// </summary>
        public static string NewWorksapceFromSnapshot = FilesystemUILibraryResources.NewRepositoryWorksapceFromSnapshot;
        public static string ResolveWorkItem = FilesystemUILibraryResources.ResolveWorkItemCommand;
        public static string LockResources = FilesystemUILibraryResources.LockResourcesCommand;
        public static string UnlockResources = FilesystemUILibraryResources.UnlockResourcesCommand;
        public static string FindLocks = FilesystemUILibraryResources.FindLocksCommand;
        /// <summary>
        /// This text comes from a progress-message resource rather than a command label, so it
        /// names an operation in progress, not a menu item.
        /// </summary>
        public static string UpdatingLockedResources = FilesystemUILibraryResources.LockedResources_UpdateOperationProgress;
        public static string OpenChangeRequest = FilesystemUILibraryResources.OpenChangeRequestsCommand;
        public static string RemoveChangeRequest = FilesystemUILibraryResources.RemoveChangeRequestsCommand;
        public static string AssociateChangeRequest = FilesystemUILibraryResources.AssociateChangeRequestCommand;
        /// <summary>
        /// This is the only field whose name matches its resource key exactly.
        /// </summary>
        public static string CopyUrl_Menu = FilesystemUILibraryResources.CopyUrl_Menu;

        /// <summary>
        /// Port commands map to PortAction_ resources. ContinuePorting uses
        /// PortAction_OpenGapEditor, so its label comes from that resource, not from one named
        /// after continuing.
        /// </summary>
        public static string ContinuePorting = FilesystemUILibraryResources.PortAction_OpenGapEditor;
        public static string AbandonCurrentPort = FilesystemUILibraryResources.PortAction_AbandonCurrentPort;
        public static string CompleteCurrentPort = FilesystemUILibraryResources.PortAction_CompleteCurrentPort;
        public static string AutoResolveChange = FilesystemUILibraryResources.PortAction_AutoResolveChange;
        public static string MarkChangeAsResolved = FilesystemUILibraryResources.PortAction_MarkAsResolved;
        public static string MarkChangeAsUnresolved = FilesystemUILibraryResources.PortAction_MarkAsUnresolved;
        public static string SetParentFolder = FilesystemUILibraryResources.PortAction_SetParentFolder;
        public static string UndoChange = FilesystemUILibraryResources.PortAction_UndoChange;
        public static string RemovePendingPorts = FilesystemUILibraryResources.PortAction_RemovePendingPorts;
        public static string ResolveChangeWithProposed = FilesystemUILibraryResources.PortAction_ResolveChangeWithProposed;
        public static string MergeChange = FilesystemUILibraryResources.PortAction_MergeChange;
        /// <summary>
        /// StartPort is the only port field whose resource name starts with an action verb.
        /// </summary>
        public static string StartPort = FilesystemUILibraryResources.PortAction_StartPorting;
    }
}
