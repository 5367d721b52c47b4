namespace com.ibm.team.filesystem.ui
{
    using System.Windows.Input;

    /// <summary>
    /// Collection of VisualStudio Source Control Explorer API RoutedUICommands related to the pending changes table
    /// </summary>
    public static class VisualStudioPendingChangesCommands
    {
        /// <summary>
        /// Command that undoes local changes to one or more change sets.
        /// </summary>
        public static RoutedUICommand UndoLocalChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoLocalChanges, "UndoLocalChanges", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that undoes checked-in changes to one or more change sets.
        /// </summary>
        public static RoutedUICommand UndoCheckedInChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoLocalChanges, "UndoCheckedInChanges", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that undoes checked-in merged changes to one or more change sets.
        /// </summary>
        public static RoutedUICommand UndoMerges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoMerges, "UndoMerges", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that auto resolves conflicts in one or more change sets.
        /// </summary>
        public static RoutedUICommand AutoResolve = new RoutedUICommand(PendingChangesCommandsDisplayNames.AutoResolve, "AutoResolve", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that Resolves conflicts in one or more change sets with their proposed state
        /// </summary>
        public static RoutedUICommand ResolveWithProposed = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWithProposed, "ResolveWithProposed", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that Resolves conflicts in one or more change sets with local file
        /// </summary>
        public static RoutedUICommand ResolveWithMine = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWithMine, "ResolveWithMine", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that Resolves conflicts as already merged in one or more change sets
        /// </summary>
        public static RoutedUICommand ResolveAsMerged = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveAsMerged, "ResolveAsMerged", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that Resolves conflicts by updating local file names
        /// </summary>
        public static RoutedUICommand MoveConflicts = new RoutedUICommand(PendingChangesCommandsDisplayNames.MoveConflicts, "MoveConflicts", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that performs a check in on one or more change sets.
        /// </summary>
        public static RoutedUICommand CheckIn = new RoutedUICommand(PendingChangesCommandsDisplayNames.CheckIn, "CheckIn", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that checkes-in all unchecked change sets
        /// </summary>
        public static RoutedUICommand CheckInAll = new RoutedUICommand(PendingChangesCommandsDisplayNames.CheckInAll, "CheckInAll", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that creates a new change set.
        /// </summary>
        public static RoutedUICommand NewChangeSet = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewChangeSet, "NewChangeSet", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that creates a new baseline (applies to Always Set Baselining Streams )
        /// </summary>
        public static RoutedUICommand NewBaseline = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewBaseline, "NewBaseline", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that creates a new snapshot (applies to non Always Set Baselining Streams)
        /// </summary>
        public static RoutedUICommand NewSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewSnapshot, "NewSnapshot", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that delivers one or more change sets.
        /// </summary>
        public static RoutedUICommand Deliver = new RoutedUICommand(PendingChangesCommandsDisplayNames.Deliver, "Deliver", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that discards one or more change sets
        /// </summary>
        public static RoutedUICommand DiscardChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.DiscardChangeSets, "DiscardChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that discards one or more change sets that are suspended i.e. can only be called against suspended change sets.
        /// </summary>
        public static RoutedUICommand DiscardSuspendedChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.DiscardSuspendedChangeSets, "DiscardSuspendedChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that suspends one or more change sets.
        /// </summary>
        public static RoutedUICommand SuspendChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.SuspendChangeSets, "SuspendChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that resumes one or more suspended change sets.
        /// </summary>
        public static RoutedUICommand ResumeChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResumeChangeSets, "ResumeChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that completes one or more change sets.
        /// </summary>
        public static RoutedUICommand CompleteChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompleteChangeSets, "CompleteChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that sets the current change set.
        /// </summary>
        public static RoutedUICommand SetCurrentChangeSet = new RoutedUICommand(PendingChangesCommandsDisplayNames.SetCurrentChangeSet, "SetCurrentChangeSet", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that edits the comments of the current change set.
        /// </summary>
        public static RoutedUICommand EditInPlaceChangeSetComment = new RoutedUICommand(PendingChangesCommandsDisplayNames.EditInPlaceChangeSetComment, "EditInPlaceChangeSetComment", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that edits the comments of the current change sets in the modal dialog.
        /// </summary>
        public static RoutedUICommand EditChangeSetComment = new RoutedUICommand(PendingChangesCommandsDisplayNames.EditChangeSetComment, "EditChangeSetComment", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that accepts one or more change sets.
        /// </summary>
        public static RoutedUICommand Accept = new RoutedUICommand(PendingChangesCommandsDisplayNames.Accept, "Accept", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that replaces a component.
        /// </summary>
        public static RoutedUICommand ReplaceComponentWith = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceComponentWith, "ReplaceComponentWith", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that associates a work item with a change set.
        /// </summary>
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.AssociateWorkItem, "AssociateWorkItem", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that removes a work item from a change set.
        /// </summary>
        public static RoutedUICommand RemoveWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemoveWorkItem, "RemoveWorkItem", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that unloads a workspace.
        /// </summary>
        public static RoutedUICommand UnloadWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.UnloadWorkspace, "UnloadWorkspace", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that loads a workspace.
        /// </summary>
        public static RoutedUICommand LoadWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.LoadWorkspace, "LoadWorkspace", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that loads a component under another name.
        /// </summary>
        public static RoutedUICommand LoadComponentAs = new RoutedUICommand(PendingChangesCommandsDisplayNames.LoadComponentAs, "LoadComponentAs", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that relocates the selection.
        /// </summary>
        public static RoutedUICommand Relocate = new RoutedUICommand(PendingChangesCommandsDisplayNames.Relocate, "Relocate", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that merges the selection into a workspace.
        /// </summary>
        public static RoutedUICommand MergeIntoWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.MergeIntoWorkspace, "MergeIntoWorkspace", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that replaces the repository selection with changes from other stream/snapshot.
        /// </summary>
        public static RoutedUICommand ReplaceWorkspaceWith = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceWorkspaceWith, "ReplaceWorkspaceWith", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that reverses one or more change sets.
        /// </summary>
        public static RoutedUICommand ReverseChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReverseChangeSets, "ReverseChangeSets", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that replaces the selection in the flow target workspace.
        /// </summary>
        public static RoutedUICommand ReplaceInFlowTargetWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceInFlowTargetWorkspace, "ReplaceInFlowTargetWorkspace", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that replaces the selection in the flow target component.
        /// </summary>
        public static RoutedUICommand ReplaceInFlowTargetComponent = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceInFlowTargetComponent, "ReplaceInFlowTargetComponent", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that changes the flow target.
        /// </summary>
        public static RoutedUICommand ChangeFlowTarget = new RoutedUICommand(PendingChangesCommandsDisplayNames.ChangeFlowTarget, "ChangeFlowTarget", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that opens the snapshots view for the selected workspace.
        /// </summary>
        public static RoutedUICommand ShowSnapshots = new RoutedUICommand(PendingChangesCommandsDisplayNames.ShowSnapshots, "ShowSnapshots", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that promotes a snapshot.
        /// </summary>
        public static RoutedUICommand PromoteSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.PromoteSnapshot, "PromoteSnapshot", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that deletes a snapshot.
        /// </summary>
        public static RoutedUICommand DeleteSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.DeleteSnapshot, "DeleteSnapshot", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that expands all the children of the selected change set.
        /// </summary>
        public static RoutedUICommand ExpandChildren = new RoutedUICommand(PendingChangesCommandsDisplayNames.ExpandChildren, "ExpandChildren", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that collapses all the children of the selected change set.
        /// </summary>
        public static RoutedUICommand CollapseChildren = new RoutedUICommand(PendingChangesCommandsDisplayNames.CollapseChildren, "CollapseChildren", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that refreshes the list of local changes.
        /// </summary>
        public static RoutedUICommand RefreshLocalChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.RefreshLocalChanges, "RefreshLocalChanges", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that searches the detected list of files. This command is not a popup menu command.
        /// </summary>
        public static RoutedUICommand SearchFiles = new RoutedUICommand(PendingChangesCommandsDisplayNames.SearchFiles, "SearchFiles", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that opens the file selected in the pending changes view in the compare editor.
        /// </summary>
        public static RoutedUICommand OpenInCompareEditor = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenInCompareEditor, "OpenInCompareEditor", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that removes the pending patches.
        /// </summary>
        public static RoutedUICommand RemovePendingPatches = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemovePendingPatches, "RemovePendingPatches", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that compares the selected items with remote change sets in the history view.
        /// </summary>
        public static RoutedUICommand CompareWithRemote = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompareWithRemote, "CompareWithRemote", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// The display text and the routed name both come from NewStreamFromSnapshot, so key
        /// bindings and menu lookups by name stay in step with the field.
        /// </summary>
        public static RoutedUICommand NewStreamFromSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewStreamFromSnapshot, "NewStreamFromSnapshot", typeof(VisualStudioPendingChangesCommands));
        /// <summary>
        /// The routed name is "NewWorkspaceFromSnapshot" while the field and display-name member
        /// are spelled NewWorksapceFromSnapshot. Code that looks the command up by name must use
        /// the routed string, and code that uses the field must use the field spelling.
        /// </summary>
        public static RoutedUICommand NewWorksapceFromSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewWorksapceFromSnapshot, "NewWorkspaceFromSnapshot", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that resolves a work item.
        /// </summary>
        public static RoutedUICommand ResolveWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWorkItem, "ResolveWorkItem", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that locks files
        /// </summary>
        public static RoutedUICommand LockResources = new RoutedUICommand(PendingChangesCommandsDisplayNames.LockResources, "LockResources", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that unlocks files
        /// </summary>
        public static RoutedUICommand UnlockResources = new RoutedUICommand(PendingChangesCommandsDisplayNames.UnlockResources, "UnlockResources", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that opens up the find lock dialog
        /// </summary>
        public static RoutedUICommand FindLocks = new RoutedUICommand(PendingChangesCommandsDisplayNames.FindLocks, "FindLocks", typeof(VisualStudioPendingChangesCommands));
        /// <summary>
        /// Command that opens the ChangeRequest for review
        /// </summary>
        public static RoutedUICommand OpenChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenChangeRequest, "OpenChangeRequest", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that removes the link to the ChangeRequest from the ChangeSet
        /// </summary>
        public static RoutedUICommand RemoveChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemoveChangeRequest, "RemoveChangeRequest", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that links a ChangeRequest to the ChangeSet
        /// </summary>
        public static RoutedUICommand AssociateChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.AssociateChangeRequest, "AssociateChangeRequest", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// The routed name "Command_CopyURL" does not follow the field name. Any lookup by name has
        /// to use this string, not "CopyChangeSetUri".
        /// </summary>
        public static RoutedUICommand CopyChangeSetUri = new RoutedUICommand(PendingChangesCommandsDisplayNames.CopyUrl_Menu, "Command_CopyURL", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that opens the port items editor.  This will open a port if one is not ongoing.
        /// </summary>
        public static RoutedUICommand OpenPortEditor = new RoutedUICommand(PendingChangesCommandsDisplayNames.ContinuePorting, "Port_OpenEditor", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that opens the compare editor showing how the item is changing on the current port.
        /// </summary>
        public static RoutedUICommand OpenChangeCommand = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenInCompareEditor, "Port_OpenChange", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that abandons current port operation.
        /// </summary>
        public static RoutedUICommand AbandonCurrentPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.AbandonCurrentPort, "Port_AbandonCurrentPort", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that completes current port operation.
        /// </summary>
        public static RoutedUICommand CompleteCurrentPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompleteCurrentPort, "Port_CompleteCurrentPort", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that performs SCM "auto-resolve" on currently selected conflicts.
        /// </summary>
        public static RoutedUICommand AutoResolveChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.AutoResolveChange, "Port_AutoResolveChange", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that marks the currently selected items as resolved.
        /// </summary>
        public static RoutedUICommand MarkChangeAsResolved = new RoutedUICommand(PendingChangesCommandsDisplayNames.MarkChangeAsResolved, "Port_MarkChangeAsResolved", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that accepts and resolves the currently selected items.
        /// </summary>
        public static RoutedUICommand ResolveChangeWithProposed = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveChangeWithProposed, "Port_ResolveChangeWithProposed", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that merges the proposed change in the local file.
        /// </summary>
        public static RoutedUICommand MergeChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.MergeChange, "Port_MergeChange", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Command that marks the currently selected conflicts as unresolved.
        /// </summary>
        public static RoutedUICommand MarkChangeAsUnresolved = new RoutedUICommand(PendingChangesCommandsDisplayNames.MarkChangeAsUnresolved, "Port_MarkChangeAsUnresolved", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Like the other port commands, the routed name carries the "Port_" prefix, which keeps it
        /// distinct from UndoLocalChanges and the other change-set undo commands.
        /// </summary>
        public static RoutedUICommand UndoChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoChange, "Port_UndoChange", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// The "Port_" prefix separates this from RemovePendingPatches, which acts on patches
        /// rather than ports.
        /// </summary>
        public static RoutedUICommand RemovePendingPorts = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemovePendingPorts, "Port_RemovePendingPorts", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// Port command; the routed name is "Port_SetParentFolder", not the bare field name.
        /// </summary>
        public static RoutedUICommand SetParentFolder = new RoutedUICommand(PendingChangesCommandsDisplayNames.SetParentFolder, "Port_SetParentFolder", typeof(VisualStudioPendingChangesCommands));

        /// <summary>
        /// The routed name is "Port_Start" rather than "Port_StartPort", so lookups by name must
        /// use the shorter form.
        /// </summary>
        public static RoutedUICommand StartPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.StartPort, "Port_Start", typeof(VisualStudioPendingChangesCommands));
    }
}
