/*
 * Exposes the Visual Studio set of pending-changes commands to code that works through
 * IPendingChangesCommandsProvider. Each property getter reads one static member of
 * VisualStudioPendingChangesCommands, except the last two, which read PendingChangesCommands. The
 * class holds no state of its own, so any number of instances give the same answers. The commands
 * are WPF RoutedUICommand objects: they carry no action themselves, and the work is done by
 * whatever command bindings handle them as they route through the element tree. Most property
 * names are the static member's name plus a "Command" suffix, and the exceptions are noted where
 * they occur.
 */
namespace com.ibm.team.filesystem.ui.commands
{
    using System.Windows.Input;

    /// <summary>
    /// Maps each pending-changes command to its Visual Studio routed command; every getter returns
    /// the same static command object from VisualStudioPendingChangesCommands on each call.
    /// </summary>
    public class VisualStudioPendingChangesCommandsProvider : IPendingChangesCommandsProvider {

        /// <summary>
        /// Returns whatever VisualStudioPendingChangesCommands exposes under this name at the
        /// moment of the read; nothing is cached here, so the static member alone decides which
        /// object callers get. Routed commands reach their handlers through bindings made for that
        /// command object, so pointing a getter at another member moves every caller of this
        /// property onto that member's handlers.
        /// </summary>
        public RoutedUICommand UndoLocalChangesCommand {
            get {
                return VisualStudioPendingChangesCommands.UndoLocalChanges;
            }
        }

        /// <summary>
        /// The getters for UndoCheckedInChanges, UndoLocalChanges and, further down, UndoChange
        /// read three differently named members, so each must keep reading its own.
        /// </summary>
        public RoutedUICommand UndoCheckedInChangesCommand {
            get {
                return VisualStudioPendingChangesCommands.UndoCheckedInChanges;
            }
        }

        public RoutedUICommand UndoMergesCommand {
            get {
                return VisualStudioPendingChangesCommands.UndoMerges;
            }
        }

        /// <summary>
        /// AutoResolve here and AutoResolveChange near the end are separate static members read by
        /// separate properties; the per-change property drops the Command suffix.
        /// </summary>
        public RoutedUICommand AutoResolveCommand {
            get {
                return VisualStudioPendingChangesCommands.AutoResolve;
            }
        }

        /// <summary>
        /// Resolving with the proposed content has the same split: this property reads
        /// ResolveWithProposed, while ResolveChangeWithProposed has its own suffix-less property
        /// further down.
        /// </summary>
        public RoutedUICommand ResolveWithProposedCommand {
            get {
                return VisualStudioPendingChangesCommands.ResolveWithProposed;
            }
        }

        public RoutedUICommand ResolveWithMineCommand {
            get {
                return VisualStudioPendingChangesCommands.ResolveWithMine;
            }
        }

        /// <summary>
        /// ResolveAsMerged is read here, and MergeChange further down reads a different member, so
        /// swapping the two changes which bindings respond.
        /// </summary>
        public RoutedUICommand ResolveAsMergedCommand {
            get {
                return VisualStudioPendingChangesCommands.ResolveAsMerged;
            }
        }

        public RoutedUICommand MoveConflictsCommand {
            get {
                return VisualStudioPendingChangesCommands.MoveConflicts;
            }
        }

        /// <summary>
        /// CheckIn and CheckInAll come from two members, so the two properties stay separate even
        /// though their names differ only by the suffix.
        /// </summary>
        public RoutedUICommand CheckInCommand {
            get {
                return VisualStudioPendingChangesCommands.CheckIn;
            }
        }

        public RoutedUICommand CheckInAllCommand {
            get {
                return VisualStudioPendingChangesCommands.CheckInAll;
            }
        }

        /// <summary>
        /// NewChangeSet, NewBaseline and NewSnapshot follow the plain rule: the property name is
        /// the member name plus Command.
        /// </summary>
        public RoutedUICommand NewChangeSetCommand {
            get {
                return VisualStudioPendingChangesCommands.NewChangeSet;
            }
        }

        public RoutedUICommand NewBaselineCommand {
            get {
                return VisualStudioPendingChangesCommands.NewBaseline;
            }
        }

        public RoutedUICommand NewSnapshotCommand {
            get {
                return VisualStudioPendingChangesCommands.NewSnapshot;
            }
        }

        public RoutedUICommand DeliverCommand {
            get {
                return VisualStudioPendingChangesCommands.Deliver;
            }
        }

        public RoutedUICommand DiscardChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.DiscardChangeSets;
            }
        }

        /// <summary>
        /// Reads its own member, separate from DiscardChangeSets above, so a caller that offers
        /// both actions must read both properties.
        /// </summary>
        public RoutedUICommand DiscardSuspendedChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.DiscardSuspendedChangeSets;
            }
        }

        public RoutedUICommand SuspendChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.SuspendChangeSets;
            }
        }

        public RoutedUICommand ResumeChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.ResumeChangeSets;
            }
        }

        public RoutedUICommand CompleteChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.CompleteChangeSets;
            }
        }

        public RoutedUICommand SetCurrentChangeSetCommand {
            get {
                return VisualStudioPendingChangesCommands.SetCurrentChangeSet;
            }
        }

        /// <summary>
        /// Two comment-editing commands are exposed, this in-place one and EditChangeSetComment
        /// next; each reads the member with the matching name.
        /// </summary>
        public RoutedUICommand EditInPlaceChangeSetCommentCommand {
            get {
                return VisualStudioPendingChangesCommands.EditInPlaceChangeSetComment;
            }
        }

        public RoutedUICommand EditChangeSetCommentCommand {
            get {
                return VisualStudioPendingChangesCommands.EditChangeSetComment;
            }
        }

        public RoutedUICommand AcceptCommand {
            get {
                return VisualStudioPendingChangesCommands.Accept;
            }
        }

        public RoutedUICommand ReplaceComponentWithCommand {
            get {
                return VisualStudioPendingChangesCommands.ReplaceComponentWith;
            }
        }

        public RoutedUICommand AssociateWorkItemCommand {
            get {
                return VisualStudioPendingChangesCommands.AssociateWorkItem;
            }
        }

        public RoutedUICommand RemoveWorkItemCommand {
            get {
                return VisualStudioPendingChangesCommands.RemoveWorkItem;
            }
        }

        /// <summary>
        /// UnloadWorkspace and LoadWorkspace are read from two members, so binding one does not
        /// bind the other.
        /// </summary>
        public RoutedUICommand UnloadWorkspaceCommand {
            get {
                return VisualStudioPendingChangesCommands.UnloadWorkspace;
            }
        }

        public RoutedUICommand LoadWorkspaceCommand {
            get {
                return VisualStudioPendingChangesCommands.LoadWorkspace;
            }
        }

        public RoutedUICommand LoadComponentAsCommand {
            get {
                return VisualStudioPendingChangesCommands.LoadComponentAs;
            }
        }

        public RoutedUICommand RelocateCommand {
            get {
                return VisualStudioPendingChangesCommands.Relocate;
            }
        }

        public RoutedUICommand MergeIntoWorkspaceCommand {
            get {
                return VisualStudioPendingChangesCommands.MergeIntoWorkspace;
            }
        }

        public RoutedUICommand ReplaceWorkspaceWithCommand {
            get {
                return VisualStudioPendingChangesCommands.ReplaceWorkspaceWith;
            }
        }

        public RoutedUICommand ReverseChangeSetsCommand {
            get {
                return VisualStudioPendingChangesCommands.ReverseChangeSets;
            }
        }

        /// <summary>
        /// The flow-target replace action comes as a workspace variant and a component variant,
        /// each read from its own member.
        /// </summary>
        public RoutedUICommand ReplaceInFlowTargetWorkspaceCommand {
            get {
                return VisualStudioPendingChangesCommands.ReplaceInFlowTargetWorkspace;
            }
        }

        public RoutedUICommand ReplaceInFlowTargetComponentCommand {
            get {
                return VisualStudioPendingChangesCommands.ReplaceInFlowTargetComponent;
            }
        }

        public RoutedUICommand ChangeFlowTargetCommand {
            get {
                return VisualStudioPendingChangesCommands.ChangeFlowTarget;
            }
        }

        /// <summary>
        /// ShowSnapshots, PromoteSnapshot and DeleteSnapshot follow the plain naming rule, with the
        /// suffix on the property only.
        /// </summary>
        public RoutedUICommand ShowSnapshotsCommand {
            get {
                return VisualStudioPendingChangesCommands.ShowSnapshots;
            }
        }

        public RoutedUICommand PromoteSnapshotCommand {
            get {
                return VisualStudioPendingChangesCommands.PromoteSnapshot;
            }
        }

        public RoutedUICommand DeleteSnapshotCommand {
            get {
                return VisualStudioPendingChangesCommands.DeleteSnapshot;
            }
        }

        /// <summary>
        /// ExpandChildren and CollapseChildren are read like the rest; nothing in this class ties
        /// them together.
        /// </summary>
        public RoutedUICommand ExpandChildrenCommand {
            get {
                return VisualStudioPendingChangesCommands.ExpandChildren;
            }
        }

        public RoutedUICommand CollapseChildrenCommand {
            get {
                return VisualStudioPendingChangesCommands.CollapseChildren;
            }
        }

        public RoutedUICommand RefreshLocalChangesCommand {
            get {
                return VisualStudioPendingChangesCommands.RefreshLocalChanges;
            }
        }

        public RoutedUICommand SearchFilesCommand {
            get {
                return VisualStudioPendingChangesCommands.SearchFiles;
            }
        }

        public RoutedUICommand OpenInCompareEditorCommand {
            get {
                return VisualStudioPendingChangesCommands.OpenInCompareEditor;
            }
        }

        public RoutedUICommand RemovePendingPatchesCommand {
            get {
                return VisualStudioPendingChangesCommands.RemovePendingPatches;
            }
        }

        /// <summary>
        /// NewStreamFromSnapshot is spelled normally on both sides, so only the workspace property
        /// that follows carries the odd spelling.
        /// </summary>
        public RoutedUICommand NewStreamFromSnapshotCommand {
            get {
                return VisualStudioPendingChangesCommands.NewStreamFromSnapshot;
            }
        }

        /// <summary>
        /// The misspelled member names on both sides match as they are; renaming one side alone
        /// breaks the build.
        /// </summary>
        public RoutedUICommand NewWorksapceFromSnapshotCommand {
            get {
                return VisualStudioPendingChangesCommands.NewWorksapceFromSnapshot;
            }
        }

        public RoutedUICommand ResolveWorkItemCommand {
            get {
                return VisualStudioPendingChangesCommands.ResolveWorkItem;
            }
        }

        /// <summary>
        /// LockResources, UnlockResources and FindLocks come from the Visual Studio class, but
        /// TransferLocksCommand at the end reads from PendingChangesCommands under a different
        /// member name.
        /// </summary>
        public RoutedUICommand LockResourcesCommand {
            get {
                return VisualStudioPendingChangesCommands.LockResources;
            }
        }

        public RoutedUICommand UnlockResourcesCommand {
            get {
                return VisualStudioPendingChangesCommands.UnlockResources;
            }
        }

        public RoutedUICommand FindLocksCommand {
            get {
                return VisualStudioPendingChangesCommands.FindLocks;
            }
        }

        /// <summary>
        /// The change-request commands (open, remove, associate) follow the plain naming rule.
        /// </summary>
        public RoutedUICommand OpenChangeRequestCommand {
            get {
                return VisualStudioPendingChangesCommands.OpenChangeRequest;
            }
        }

        public RoutedUICommand RemoveChangeRequestCommand {
            get {
                return VisualStudioPendingChangesCommands.RemoveChangeRequest;
            }
        }

        public RoutedUICommand AssociateChangeRequestCommand {
            get {
                return VisualStudioPendingChangesCommands.AssociateChangeRequest;
            }
        }

        /// <summary>
        /// Unlike most members here this one has no "Command" suffix, and neither do the port and
        /// change members below; callers bind to these exact names.
        /// </summary>
        public RoutedUICommand CopyChangeSetUri {
            get {
                return VisualStudioPendingChangesCommands.CopyChangeSetUri;
            }
        }

        public RoutedUICommand OpenPortEditor {
            get {
                return VisualStudioPendingChangesCommands.OpenPortEditor;
            }
        }

        /// <summary>
        /// The property keeps the "Command" suffix while several neighbours drop it, so the name
        /// cannot be derived from the static field name.
        /// </summary>
        public RoutedUICommand OpenChangeCommand {
            get {
                return VisualStudioPendingChangesCommands.OpenChangeCommand;
            }
        }

        /// <summary>
        /// From here to StartPort each property has exactly the same name as the member it reads,
        /// so the name can be copied across unchanged.
        /// </summary>
        public RoutedUICommand AbandonCurrentPort {
            get {
                return VisualStudioPendingChangesCommands.AbandonCurrentPort;
            }
        }

        public RoutedUICommand CompleteCurrentPort {
            get {
                return VisualStudioPendingChangesCommands.CompleteCurrentPort;
            }
        }

        /// <summary>
        /// MarkChangeAsResolved and MarkChangeAsUnresolved are two members, one property each,
        /// rather than one command with a parameter.
        /// </summary>
        public RoutedUICommand MarkChangeAsResolved {
            get {
                return VisualStudioPendingChangesCommands.MarkChangeAsResolved;
            }
        }

        public RoutedUICommand MarkChangeAsUnresolved {
            get {
                return VisualStudioPendingChangesCommands.MarkChangeAsUnresolved;
            }
        }

        public RoutedUICommand AutoResolveChange {
            get {
                return VisualStudioPendingChangesCommands.AutoResolveChange;
            }
        }

        public RoutedUICommand ResolveChangeWithProposed {
            get {
                return VisualStudioPendingChangesCommands.ResolveChangeWithProposed;
            }
        }

        public RoutedUICommand MergeChange {
            get {
                return VisualStudioPendingChangesCommands.MergeChange;
            }
        }

        /// <summary>
        /// UndoChange reads a different member from UndoLocalChanges at the top of the class.
        /// </summary>
        public RoutedUICommand UndoChange {
            get {
                return VisualStudioPendingChangesCommands.UndoChange;
            }
        }

        public RoutedUICommand RemovePendingPorts {
            get {
                return VisualStudioPendingChangesCommands.RemovePendingPorts;
            }
        }

        public RoutedUICommand SetParentFolder {
            get {
                return VisualStudioPendingChangesCommands.SetParentFolder;
            }
        }

        public RoutedUICommand StartPort {
            get {
                return VisualStudioPendingChangesCommands.StartPort;
            }
        }

        /// <summary>
        /// CompareWithRemoteCommand is the last property backed by
        /// VisualStudioPendingChangesCommands; the getters after it read PendingChangesCommands.
        /// </summary>
        public RoutedUICommand CompareWithRemoteCommand {
            get {
                return VisualStudioPendingChangesCommands.CompareWithRemote;
            }
        }

        /// <summary>
        /// Visual Studio has no command of its own for these two; the common ones are used.
        /// </summary>
        public RoutedUICommand OpenInExternalCompareToolCommand {
            get {
                return PendingChangesCommands.OpenInExternalCompareTool;
            }
        }

        public RoutedUICommand TransferLocksCommand {
            // The property name and the member name differ here: TransferLocksCommand returns
            // PendingChangesCommands.UpdatingLockedResources, so searching the command class for a
            // TransferLocks member will not lead to it.
            get {
                return PendingChangesCommands.UpdatingLockedResources;
            }
        }
    }
}
