/*
 * Implements IPendingChangesCommandsProvider by forwarding each property to a static member of
 * PendingChangesCommands. The class has no fields, so every instance answers alike. Each getter
 * rereads the static member on every call instead of caching it. Property names must match the
 * interface exactly because the implementation is implicit, so renaming only one side stops the
 * class compiling. Most properties map to the PendingChangesCommands member minus the Command
 * suffix, but TransferLocksCommand maps to a differently named member, and several interface names
 * have no suffix at all.
 */
namespace com.ibm.team.filesystem.ui.commands
{
    using System.Windows.Input;

    /// <summary>
    /// No constructor is declared, so the compiler's public parameterless one is used and creating
    /// a provider runs nothing here.
    /// </summary>
    public class DefaultPendingChangesCommandsProvider : IPendingChangesCommandsProvider
    {
        /// <summary>
        /// Distinct from UndoChange near the end, which reads PendingChangesCommands.UndoChange, so
        /// a binding for one does not handle the other.
        /// </summary>
        public System.Windows.Input.RoutedUICommand UndoLocalChangesCommand
        {
            get
            {
                return PendingChangesCommands.UndoLocalChanges;
            }
        }

        /// <summary>
        /// Reads a different static member than UndoLocalChangesCommand.
        /// </summary>
        public System.Windows.Input.RoutedUICommand UndoCheckedInChangesCommand
        {
            get
            {
                return PendingChangesCommands.UndoCheckedInChanges;
            }
        }

        /// <summary>
        /// A third undo command, separate from the two above.
        /// </summary>
        public System.Windows.Input.RoutedUICommand UndoMergesCommand
        {
            get
            {
                return PendingChangesCommands.UndoMerges;
            }
        }

        /// <summary>
        /// Paired with AutoResolveChange below, which reads a different static member.
        /// </summary>
        public System.Windows.Input.RoutedUICommand AutoResolveCommand
        {
            get
            {
                return PendingChangesCommands.AutoResolve;
            }
        }

        /// <summary>
        /// Paired likewise with ResolveChangeWithProposed further down.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ResolveWithProposedCommand
        {
            get
            {
                return PendingChangesCommands.ResolveWithProposed;
            }
        }

        /// <summary>
        /// Has no Command suffix because the interface names it MergeChange; it sits here among the
        /// resolve properties but later in the interface, and member order does not affect the
        /// implementation.
        /// </summary>
        public System.Windows.Input.RoutedUICommand MergeChange
        {
            get
            {
                return PendingChangesCommands.MergeChange;
            }
        }

        /// <summary>
        /// One of the resolve properties, each forwarding to its own static member.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ResolveWithMineCommand
        {
            get
            {
                return PendingChangesCommands.ResolveWithMine;
            }
        }

        /// <summary>
        /// Forwards to ResolveAsMerged.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ResolveAsMergedCommand
        {
            get
            {
                return PendingChangesCommands.ResolveAsMerged;
            }
        }

        /// <summary>
        /// Forwards to MoveConflicts.
        /// </summary>
        public System.Windows.Input.RoutedUICommand MoveConflictsCommand
        {
            get
            {
                return PendingChangesCommands.MoveConflicts;
            }
        }

        /// <summary>
        /// CheckIn and CheckInAll are separate members, so handling one does not cover the other.
        /// </summary>
        public System.Windows.Input.RoutedUICommand CheckInCommand
        {
            get
            {
                return PendingChangesCommands.CheckIn;
            }
        }

        public System.Windows.Input.RoutedUICommand CheckInAllCommand
        {
            get
            {
                return PendingChangesCommands.CheckInAll;
            }
        }

        /// <summary>
        /// This creation property and the next two each read their own static member.
        /// </summary>
        public System.Windows.Input.RoutedUICommand NewChangeSetCommand
        {
            get
            {
                return PendingChangesCommands.NewChangeSet;
            }
        }

        public System.Windows.Input.RoutedUICommand NewBaselineCommand
        {
            get
            {
                return PendingChangesCommands.NewBaseline;
            }
        }

        public System.Windows.Input.RoutedUICommand NewSnapshotCommand
        {
            get
            {
                return PendingChangesCommands.NewSnapshot;
            }
        }

        /// <summary>
        /// Forwards to Deliver.
        /// </summary>
        public System.Windows.Input.RoutedUICommand DeliverCommand
        {
            get
            {
                return PendingChangesCommands.Deliver;
            }
        }

        /// <summary>
        /// DiscardChangeSets and DiscardSuspendedChangeSets are two commands, and each needs its
        /// own handling.
        /// </summary>
        public System.Windows.Input.RoutedUICommand DiscardChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.DiscardChangeSets;
            }
        }

        public System.Windows.Input.RoutedUICommand DiscardSuspendedChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.DiscardSuspendedChangeSets;
            }
        }

        /// <summary>
        /// Suspend and Resume are separate members rather than one toggling command.
        /// </summary>
        public System.Windows.Input.RoutedUICommand SuspendChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.SuspendChangeSets;
            }
        }

        public System.Windows.Input.RoutedUICommand ResumeChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.ResumeChangeSets;
            }
        }

        /// <summary>
        /// Forwards to CompleteChangeSets.
        /// </summary>
        public System.Windows.Input.RoutedUICommand CompleteChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.CompleteChangeSets;
            }
        }

        /// <summary>
        /// Forwards to SetCurrentChangeSet.
        /// </summary>
        public System.Windows.Input.RoutedUICommand SetCurrentChangeSetCommand
        {
            get
            {
                return PendingChangesCommands.SetCurrentChangeSet;
            }
        }

        /// <summary>
        /// Edit in place and EditChangeSetComment below read different static members.
        /// </summary>
        public System.Windows.Input.RoutedUICommand EditInPlaceChangeSetCommentCommand
        {
            get
            {
                return PendingChangesCommands.EditInPlaceChangeSetComment;
            }
        }

        public System.Windows.Input.RoutedUICommand EditChangeSetCommentCommand
        {
            get
            {
                return PendingChangesCommands.EditChangeSetComment;
            }
        }

        /// <summary>
        /// PendingChangesCommandNames.AcceptChangeSets holds the string "Accept" for other
        /// assemblies, while this property returns the command object itself.
        /// </summary>
        public System.Windows.Input.RoutedUICommand AcceptCommand
        {
            get
            {
                return PendingChangesCommands.Accept;
            }
        }

        public System.Windows.Input.RoutedUICommand ReplaceComponentWithCommand
        {
            get
            {
                return PendingChangesCommands.ReplaceComponentWith;
            }
        }

        /// <summary>
        /// Comes from PendingChangesCommands, not from ChangeSetExplorerCommands.AssociateWorkItem,
        /// which is a separate static field holding its own instance.
        /// </summary>
        public System.Windows.Input.RoutedUICommand AssociateWorkItemCommand
        {
            get
            {
                return PendingChangesCommands.AssociateWorkItem;
            }
        }

        /// <summary>
        /// Likewise separate from ChangeSetExplorerCommands.RemoveWorkItem.
        /// </summary>
        public System.Windows.Input.RoutedUICommand RemoveWorkItemCommand
        {
            get
            {
                return PendingChangesCommands.RemoveWorkItem;
            }
        }

        /// <summary>
        /// Unload and Load are two members.
        /// </summary>
        public System.Windows.Input.RoutedUICommand UnloadWorkspaceCommand
        {
            get
            {
                return PendingChangesCommands.UnloadWorkspace;
            }
        }

        public System.Windows.Input.RoutedUICommand LoadWorkspaceCommand
        {
            get
            {
                return PendingChangesCommands.LoadWorkspace;
            }
        }

        /// <summary>
        /// Forwards to LoadComponentAs.
        /// </summary>
        public System.Windows.Input.RoutedUICommand LoadComponentAsCommand
        {
            get
            {
                return PendingChangesCommands.LoadComponentAs;
            }
        }

        /// <summary>
        /// Forwards to Relocate.
        /// </summary>
        public System.Windows.Input.RoutedUICommand RelocateCommand
        {
            get
            {
                return PendingChangesCommands.Relocate;
            }
        }

        /// <summary>
        /// Merge and Replace for a workspace read different static members.
        /// </summary>
        public System.Windows.Input.RoutedUICommand MergeIntoWorkspaceCommand
        {
            get
            {
                return PendingChangesCommands.MergeIntoWorkspace;
            }
        }

        public System.Windows.Input.RoutedUICommand ReplaceWorkspaceWithCommand
        {
            get
            {
                return PendingChangesCommands.ReplaceWorkspaceWith;
            }
        }

        /// <summary>
        /// PendingChangesCommandNames.ReverseChangeSets carries the string "ReverseChangeSets" for
        /// other assemblies.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ReverseChangeSetsCommand
        {
            get
            {
                return PendingChangesCommands.ReverseChangeSets;
            }
        }

        /// <summary>
        /// Workspace and component variants of the flow-target replace are separate commands.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ReplaceInFlowTargetWorkspaceCommand
        {
            get
            {
                return PendingChangesCommands.ReplaceInFlowTargetWorkspace;
            }
        }

        public System.Windows.Input.RoutedUICommand ReplaceInFlowTargetComponentCommand
        {
            get
            {
                return PendingChangesCommands.ReplaceInFlowTargetComponent;
            }
        }

        /// <summary>
        /// Forwards to ChangeFlowTarget.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ChangeFlowTargetCommand
        {
            get
            {
                return PendingChangesCommands.ChangeFlowTarget;
            }
        }

        /// <summary>
        /// This snapshot property and the next two each forward to their own member.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ShowSnapshotsCommand
        {
            get
            {
                return PendingChangesCommands.ShowSnapshots;
            }
        }

        public System.Windows.Input.RoutedUICommand PromoteSnapshotCommand
        {
            get
            {
                return PendingChangesCommands.PromoteSnapshot;
            }
        }

        public System.Windows.Input.RoutedUICommand DeleteSnapshotCommand
        {
            get
            {
                return PendingChangesCommands.DeleteSnapshot;
            }
        }

        /// <summary>
        /// Separate from ChangeSetExplorerCommands.ExpandChildren, which is a different static
        /// field.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ExpandChildrenCommand
        {
            get
            {
                return PendingChangesCommands.ExpandChildren;
            }
        }

        /// <summary>
        /// Forwards to CollapseChildren.
        /// </summary>
        public System.Windows.Input.RoutedUICommand CollapseChildrenCommand
        {
            get
            {
                return PendingChangesCommands.CollapseChildren;
            }
        }

        /// <summary>
        /// Forwards to RefreshLocalChanges.
        /// </summary>
        public System.Windows.Input.RoutedUICommand RefreshLocalChangesCommand
        {
            get
            {
                return PendingChangesCommands.RefreshLocalChanges;
            }
        }

        /// <summary>
        /// Forwards to SearchFiles.
        /// </summary>
        public System.Windows.Input.RoutedUICommand SearchFilesCommand
        {
            get
            {
                return PendingChangesCommands.SearchFiles;
            }
        }

        /// <summary>
        /// Separate from ChangeSetExplorerCommands.OpenInCompareEditor, and the next property is
        /// likewise separate from that class's OpenInExternalCompareTool.
        /// </summary>
        public System.Windows.Input.RoutedUICommand OpenInCompareEditorCommand
        {
            get
            {
                return PendingChangesCommands.OpenInCompareEditor;
            }
        }

        public System.Windows.Input.RoutedUICommand OpenInExternalCompareToolCommand
        {
            get
            {
                return PendingChangesCommands.OpenInExternalCompareTool;
            }
        }

        /// <summary>
        /// Forwards to RemovePendingPatches.
        /// </summary>
        public System.Windows.Input.RoutedUICommand RemovePendingPatchesCommand
        {
            get
            {
                return PendingChangesCommands.RemovePendingPatches;
            }
        }

        /// <summary>
        /// Creates a stream from a snapshot, the counterpart of the workspace variant below.
        /// </summary>
        public System.Windows.Input.RoutedUICommand NewStreamFromSnapshotCommand
        {
            get
            {
                return PendingChangesCommands.NewStreamFromSnapshot;
            }
        }

        /// <summary>
        /// The spelling Worksapce appears in the interface and on PendingChangesCommands too, so a
        /// rename must change all three together.
        /// </summary>
        public System.Windows.Input.RoutedUICommand NewWorksapceFromSnapshotCommand
        {
            get
            {
                return PendingChangesCommands.NewWorksapceFromSnapshot;
            }
        }

        /// <summary>
        /// Forwards to ResolveWorkItem.
        /// </summary>
        public System.Windows.Input.RoutedUICommand ResolveWorkItemCommand
        {
            get
            {
                return PendingChangesCommands.ResolveWorkItem;
            }
        }

        /// <summary>
        /// Lock and Unlock are separate members.
        /// </summary>
        public System.Windows.Input.RoutedUICommand LockResourcesCommand
        {
            get
            {
                return PendingChangesCommands.LockResources;
            }
        }

        public RoutedUICommand UnlockResourcesCommand
        {
            get
            {
                return PendingChangesCommands.UnlockResources;
            }
        }

        /// <summary>
        /// Returns UpdatingLockedResources, so trace it by that member name rather than by
        /// TransferLocks.
        /// </summary>
        public RoutedUICommand TransferLocksCommand
        {
            get
            {
                return PendingChangesCommands.UpdatingLockedResources;
            }
        }

        /// <summary>
        /// Forwards to FindLocks.
        /// </summary>
        public RoutedUICommand FindLocksCommand
        {
            get
            {
                return PendingChangesCommands.FindLocks;
            }
        }

        /// <summary>
        /// The open, remove and associate change request properties each read their own member.
        /// </summary>
        public RoutedUICommand OpenChangeRequestCommand
        {
            get
            {
                return PendingChangesCommands.OpenChangeRequest;
            }
        }

        public RoutedUICommand RemoveChangeRequestCommand
        {
            get
            {
                return PendingChangesCommands.RemoveChangeRequest;
            }
        }

        /// <summary>
        /// Written as a one-line getter, but it behaves the same as the other properties.
        /// </summary>
        public RoutedUICommand AssociateChangeRequestCommand
        {
            get { return PendingChangesCommands.AssociateChangeRequest; }
        }


        /// <summary>
        /// Property and static member share the name CopyChangeSetUri, without a suffix.
        /// </summary>
        public RoutedUICommand CopyChangeSetUri
        {
            get
            {
                return PendingChangesCommands.CopyChangeSetUri;
            }
        }

        /// <summary>
        /// Forwards to OpenPortEditor.
        /// </summary>
        public RoutedUICommand OpenPortEditor
        {
            get
            {
                return PendingChangesCommands.OpenPortEditor;
            }
        }

        /// <summary>
        /// Here the static member also ends in Command, so the names match exactly.
        /// </summary>
        public RoutedUICommand OpenChangeCommand
        {
            get
            {
                return PendingChangesCommands.OpenChangeCommand;
            }
        }
        /// <summary>
        /// Abandon and complete for the current port are two separate commands.
        /// </summary>
        public RoutedUICommand AbandonCurrentPort
        {
            get
            {
                return PendingChangesCommands.AbandonCurrentPort;
            }
        }
        public RoutedUICommand CompleteCurrentPort
        {
            get
            {
                return PendingChangesCommands.CompleteCurrentPort;
            }
        }
      
        /// <summary>
        /// Resolved and unresolved marking are two members, not one toggle.
        /// </summary>
        public RoutedUICommand MarkChangeAsResolved
        {
            get
            {
                return PendingChangesCommands.MarkChangeAsResolved;
            }
        }
        public RoutedUICommand MarkChangeAsUnresolved
        {
            get
            {
                return PendingChangesCommands.MarkChangeAsUnresolved;
            }

        }
        /// <summary>
        /// The per-change counterpart of AutoResolveCommand, read from a different static member.
        /// </summary>
        public RoutedUICommand AutoResolveChange
        {
            get
            {
                return PendingChangesCommands.AutoResolveChange;
            }

        }
        /// <summary>
        /// The per-change counterpart of ResolveWithProposedCommand.
        /// </summary>
        public RoutedUICommand ResolveChangeWithProposed
        {
            get
            {
                return PendingChangesCommands.ResolveChangeWithProposed;
            }

        }
        /// <summary>
        /// The per-change counterpart of the undo commands at the top.
        /// </summary>
        public RoutedUICommand UndoChange
        {
            get
            {
                return PendingChangesCommands.UndoChange;
            }

        }


        /// <summary>
        /// Forwards to RemovePendingPorts.
        /// </summary>
        public RoutedUICommand RemovePendingPorts
        {
            get
            {
                return PendingChangesCommands.RemovePendingPorts;
            }

        }
        /// <summary>
        /// Forwards to SetParentFolder.
        /// </summary>
        public RoutedUICommand SetParentFolder
        {
            get
            {
                return PendingChangesCommands.SetParentFolder;
            }
        }
        /// <summary>
        /// Forwards to StartPort.
        /// </summary>
        public RoutedUICommand StartPort
        {
            get
            {
                return PendingChangesCommands.StartPort;
            }
        }

        /// <summary>
        /// Returns PendingChangesCommands.CompareWithRemote, without the Command suffix.
        /// </summary>
        public RoutedUICommand CompareWithRemoteCommand
        {
            get
            {
                return PendingChangesCommands.CompareWithRemote;
            }
        }
    }
}
