/*
 * Declares a read-only set of WPF RoutedUICommand properties, so code can obtain the pending
 * changes commands without referencing where they are defined. Every member is getter-only, so
 * callers can read the commands through this interface but not replace them.
 * DefaultPendingChangesCommandsProvider forwards each one to PendingChangesCommands; another
 * implementation may return other command objects. Because WPF command bindings match the exact
 * command instance, handlers must be bound to what the chosen provider returns.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.commands
{
    public interface IPendingChangesCommandsProvider
    {
        /// <summary>
        /// These three undo members are separate commands, and UndoChange near the end is a fourth.
        /// </summary>
        System.Windows.Input.RoutedUICommand UndoLocalChangesCommand { get; }
        System.Windows.Input.RoutedUICommand UndoCheckedInChangesCommand { get; }
        System.Windows.Input.RoutedUICommand UndoMergesCommand { get; }
        /// <summary>
        /// AutoResolve and ResolveWithProposed have per-change counterparts, AutoResolveChange and
        /// ResolveChangeWithProposed, further down.
        /// </summary>
        System.Windows.Input.RoutedUICommand AutoResolveCommand { get; }
        System.Windows.Input.RoutedUICommand ResolveWithProposedCommand { get; }
        System.Windows.Input.RoutedUICommand ResolveWithMineCommand { get; }
        System.Windows.Input.RoutedUICommand ResolveAsMergedCommand { get; }
        System.Windows.Input.RoutedUICommand MoveConflictsCommand { get; }
        /// <summary>
        /// CheckIn and CheckInAll are distinct, so each needs its own binding.
        /// </summary>
        System.Windows.Input.RoutedUICommand CheckInCommand { get; }
        System.Windows.Input.RoutedUICommand CheckInAllCommand { get; }
        /// <summary>
        /// Baseline and snapshot creation are separate from change set creation.
        /// </summary>
        System.Windows.Input.RoutedUICommand NewChangeSetCommand { get; }
        System.Windows.Input.RoutedUICommand NewBaselineCommand { get; }
        System.Windows.Input.RoutedUICommand NewSnapshotCommand { get; }
        System.Windows.Input.RoutedUICommand DeliverCommand { get; }
        /// <summary>
        /// Discarding suspended change sets is its own command, not a mode of
        /// DiscardChangeSetsCommand.
        /// </summary>
        System.Windows.Input.RoutedUICommand DiscardChangeSetsCommand { get; }
        System.Windows.Input.RoutedUICommand DiscardSuspendedChangeSetsCommand { get; }
        /// <summary>
        /// Suspend and resume are a pair of distinct commands.
        /// </summary>
        System.Windows.Input.RoutedUICommand SuspendChangeSetsCommand { get; }
        System.Windows.Input.RoutedUICommand ResumeChangeSetsCommand { get; }
        System.Windows.Input.RoutedUICommand CompleteChangeSetsCommand { get; }
        System.Windows.Input.RoutedUICommand SetCurrentChangeSetCommand { get; }
        System.Windows.Input.RoutedUICommand EditInPlaceChangeSetCommentCommand { get; }
        System.Windows.Input.RoutedUICommand EditChangeSetCommentCommand { get; }
        System.Windows.Input.RoutedUICommand AcceptCommand { get; }
        System.Windows.Input.RoutedUICommand ReplaceComponentWithCommand { get; }
        /// <summary>
        /// Implementations may return commands unrelated to ChangeSetExplorerCommands' fields of
        /// the same names.
        /// </summary>
        System.Windows.Input.RoutedUICommand AssociateWorkItemCommand { get; }
        System.Windows.Input.RoutedUICommand RemoveWorkItemCommand { get; }
        /// <summary>
        /// Unload and load are two members.
        /// </summary>
        System.Windows.Input.RoutedUICommand UnloadWorkspaceCommand { get; }
        System.Windows.Input.RoutedUICommand LoadWorkspaceCommand { get; }
        System.Windows.Input.RoutedUICommand LoadComponentAsCommand { get; }
        System.Windows.Input.RoutedUICommand RelocateCommand { get; }
        System.Windows.Input.RoutedUICommand MergeIntoWorkspaceCommand { get; }
        System.Windows.Input.RoutedUICommand ReplaceWorkspaceWithCommand { get; }
        System.Windows.Input.RoutedUICommand ReverseChangeSetsCommand { get; }
        /// <summary>
        /// The flow-target replace has separate workspace and component members.
        /// </summary>
        System.Windows.Input.RoutedUICommand ReplaceInFlowTargetWorkspaceCommand { get; }
        System.Windows.Input.RoutedUICommand ReplaceInFlowTargetComponentCommand { get; }
        System.Windows.Input.RoutedUICommand ChangeFlowTargetCommand { get; }
        /// <summary>
        /// The snapshot commands continue at NewStreamFromSnapshotCommand and
        /// NewWorksapceFromSnapshotCommand.
        /// </summary>
        System.Windows.Input.RoutedUICommand ShowSnapshotsCommand { get; }
        System.Windows.Input.RoutedUICommand PromoteSnapshotCommand { get; }
        System.Windows.Input.RoutedUICommand DeleteSnapshotCommand { get; }
        System.Windows.Input.RoutedUICommand ExpandChildrenCommand { get; }
        System.Windows.Input.RoutedUICommand CollapseChildrenCommand { get; }
        System.Windows.Input.RoutedUICommand RefreshLocalChangesCommand { get; }
        System.Windows.Input.RoutedUICommand SearchFilesCommand { get; }
        System.Windows.Input.RoutedUICommand OpenInCompareEditorCommand { get; }
        System.Windows.Input.RoutedUICommand OpenInExternalCompareToolCommand { get; }
        System.Windows.Input.RoutedUICommand RemovePendingPatchesCommand { get; }
        System.Windows.Input.RoutedUICommand NewStreamFromSnapshotCommand { get; }
        /// <summary>
        /// Implementations must use the spelling Worksapce exactly, since implicit implementation
        /// matches by name.
        /// </summary>
        System.Windows.Input.RoutedUICommand NewWorksapceFromSnapshotCommand { get; }
        System.Windows.Input.RoutedUICommand ResolveWorkItemCommand { get; }
        System.Windows.Input.RoutedUICommand LockResourcesCommand { get; }
        System.Windows.Input.RoutedUICommand UnlockResourcesCommand { get; }
        /// <summary>
        /// The default provider maps this to PendingChangesCommands.UpdatingLockedResources.
        /// </summary>
        System.Windows.Input.RoutedUICommand TransferLocksCommand { get; }
        System.Windows.Input.RoutedUICommand FindLocksCommand { get; }
        /// <summary>
        /// The three change request members are separate commands.
        /// </summary>
        System.Windows.Input.RoutedUICommand OpenChangeRequestCommand { get; }
        System.Windows.Input.RoutedUICommand RemoveChangeRequestCommand { get; }
        System.Windows.Input.RoutedUICommand AssociateChangeRequestCommand { get; }
        /// <summary>
        /// From here most names have no Command suffix, and implementations must spell them exactly
        /// as written.
        /// </summary>
        System.Windows.Input.RoutedUICommand CopyChangeSetUri { get; }
        System.Windows.Input.RoutedUICommand OpenPortEditor { get; }
        System.Windows.Input.RoutedUICommand OpenChangeCommand { get; }
        /// <summary>
        /// Abandon, complete and StartPort below are separate port commands.
        /// </summary>
        System.Windows.Input.RoutedUICommand AbandonCurrentPort { get; }
        System.Windows.Input.RoutedUICommand CompleteCurrentPort { get; }
        System.Windows.Input.RoutedUICommand AutoResolveChange { get; }
        /// <summary>
        /// Declared here but placed among the resolve properties in the default class; member order
        /// plays no part in implementation.
        /// </summary>
        System.Windows.Input.RoutedUICommand MergeChange { get; }
        /// <summary>
        /// The resolved and unresolved marks are two commands, not a toggle.
        /// </summary>
        System.Windows.Input.RoutedUICommand MarkChangeAsResolved { get; }
        System.Windows.Input.RoutedUICommand MarkChangeAsUnresolved { get; }
        System.Windows.Input.RoutedUICommand ResolveChangeWithProposed { get; }
        System.Windows.Input.RoutedUICommand RemovePendingPorts { get; }
        System.Windows.Input.RoutedUICommand UndoChange { get; }
        System.Windows.Input.RoutedUICommand SetParentFolder { get; }
        System.Windows.Input.RoutedUICommand StartPort { get; }
        /// <summary>
        /// The default provider forwards this to PendingChangesCommands.CompareWithRemote.
        /// </summary>
        System.Windows.Input.RoutedUICommand CompareWithRemoteCommand { get; }
    }
}
