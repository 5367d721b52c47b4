/*
 * Declares a fixed set of WPF routed commands as shared static RoutedUICommand fields. They fall
 * into a main group whose identifiers start with PC_ and a second group whose identifiers start
 * with Port_. Each command takes its label from PendingChangesCommandsDisplayNames, has a string
 * identifier, and names PendingChangesCommands as its owner type. A routed command does no work by
 * itself: a CommandBinding in the element tree supplies the Executed and CanExecute handlers, and
 * WPF routes the command from the target element upward to the first binding for that exact
 * instance. All fields are built when the class is first touched, so each label is read from the
 * resource class once, at that moment.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui {

    public static class PendingChangesCommands
    {
        /// <summary>
        /// The three-argument constructor passes no gestures, so InputGestures starts empty; none
        /// of these commands has a keyboard shortcut unless one is added to it or to an
        /// InputBinding elsewhere.
        /// </summary>
        public static RoutedUICommand UndoLocalChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoLocalChanges, "PC_Command_UndoLocalChanges", typeof(PendingChangesCommands));
        /// <summary>
        /// Takes its label from the UndoLocalChanges entry, so both menu items read the same; they
        /// are still separate instances, so a binding for one is never invoked for the other.
        /// </summary>
        public static RoutedUICommand UndoCheckedInChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoLocalChanges, "PC_Command_UndoCheckedInChanges", typeof(PendingChangesCommands));
        public static RoutedUICommand UndoMerges = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoMerges, "PC_Command_UndoMerges", typeof(PendingChangesCommands));
        /// <summary>
        /// AutoResolve and the Resolve commands after it are distinct objects from the Port_
        /// commands with similar names further down, such as AutoResolveChange and
        /// ResolveChangeWithProposed, so each view must bind and raise the exact instance it means.
        /// </summary>
        public static RoutedUICommand AutoResolve = new RoutedUICommand(PendingChangesCommandsDisplayNames.AutoResolve, "PC_Command_AutoResolve", typeof(PendingChangesCommands));
        public static RoutedUICommand ResolveWithProposed = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWithProposed, "PC_Command_ResolveWithProposed", typeof(PendingChangesCommands));
        public static RoutedUICommand ResolveWithMine = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWithMine, "PC_Command_ResolveWithMine", typeof(PendingChangesCommands));
        public static RoutedUICommand ResolveAsMerged = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveAsMerged, "PC_Command_ResolveAsMerged", typeof(PendingChangesCommands));
        public static RoutedUICommand MoveConflicts = new RoutedUICommand(PendingChangesCommandsDisplayNames.MoveConflicts, "PC_Command_MoveConflicts", typeof(PendingChangesCommands));
        /// <summary>
        /// CheckIn and CheckInAll are independent commands, and the CanExecute handler bound to
        /// each decides, per instance, whether its menu item is enabled.
        /// </summary>
        public static RoutedUICommand CheckIn = new RoutedUICommand(PendingChangesCommandsDisplayNames.CheckIn, "PC_Command_CheckIn", typeof(PendingChangesCommands));
        public static RoutedUICommand CheckInAll = new RoutedUICommand(PendingChangesCommandsDisplayNames.CheckInAll, "PC_Command_CheckInAll", typeof(PendingChangesCommands));
        /// <summary>
        /// NewChangeSet, NewBaseline and NewSnapshot each read their own label from the resource
        /// class and carry an identifier of PC_Command_ plus the field name.
        /// </summary>
        public static RoutedUICommand NewChangeSet = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewChangeSet, "PC_Command_NewChangeSet", typeof(PendingChangesCommands));
        public static RoutedUICommand NewBaseline = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewBaseline, "PC_Command_NewBaseline", typeof(PendingChangesCommands));
        public static RoutedUICommand NewSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewSnapshot, "PC_Command_NewSnapshot", typeof(PendingChangesCommands));
        public static RoutedUICommand Deliver = new RoutedUICommand(PendingChangesCommandsDisplayNames.Deliver, "PC_Command_Deliver", typeof(PendingChangesCommands));
        /// <summary>
        /// The change-set commands from here to SetCurrentChangeSet follow one pattern: label from
        /// the resource entry of the same name, and identifier PC_Command_ plus the field name.
        /// </summary>
        public static RoutedUICommand DiscardChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.DiscardChangeSets, "PC_Command_DiscardChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand DiscardSuspendedChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.DiscardSuspendedChangeSets, "PC_Command_DiscardSuspendedChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand SuspendChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.SuspendChangeSets, "PC_Command_SuspendChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand ResumeChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResumeChangeSets, "PC_Command_ResumeChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand CompleteChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompleteChangeSets, "PC_Command_CompleteChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand SetCurrentChangeSet = new RoutedUICommand(PendingChangesCommandsDisplayNames.SetCurrentChangeSet, "PC_Command_SetCurrentChangeSet", typeof(PendingChangesCommands));
        /// <summary>
        /// These two comment-editing commands share no handler: routing matches by instance, not by
        /// label or identifier.
        /// </summary>
        public static RoutedUICommand EditInPlaceChangeSetComment = new RoutedUICommand(PendingChangesCommandsDisplayNames.EditInPlaceChangeSetComment, "PC_Command_EditInPlaceChangeSetComment", typeof(PendingChangesCommands));
        public static RoutedUICommand EditChangeSetComment = new RoutedUICommand(PendingChangesCommandsDisplayNames.EditChangeSetComment, "PC_Command_EditChangeSetComment", typeof(PendingChangesCommands));
        public static RoutedUICommand Accept = new RoutedUICommand(PendingChangesCommandsDisplayNames.Accept, "PC_Command_Accept", typeof(PendingChangesCommands));
        public static RoutedUICommand ReplaceComponentWith = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceComponentWith, "PC_Command_ReplaceComponentWith", typeof(PendingChangesCommands));
        /// <summary>
        /// AssociateWorkItem and RemoveWorkItem form a pair, as do the change-request commands
        /// further down, and each member needs its own CommandBinding.
        /// </summary>
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.AssociateWorkItem, "PC_Command_AssociateWorkItem", typeof(PendingChangesCommands));
        public static RoutedUICommand RemoveWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemoveWorkItem, "PC_Command_RemoveWorkItem", typeof(PendingChangesCommands));
        /// <summary>
        /// UnloadWorkspace and LoadWorkspace are separate instances, so enabling or handling one
        /// has no effect on the other.
        /// </summary>
        public static RoutedUICommand UnloadWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.UnloadWorkspace, "PC_Command_UnloadWorkspace", typeof(PendingChangesCommands));
        public static RoutedUICommand LoadWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.LoadWorkspace, "PC_Command_LoadWorkspace", typeof(PendingChangesCommands));
        public static RoutedUICommand LoadComponentAs = new RoutedUICommand(PendingChangesCommandsDisplayNames.LoadComponentAs, "PC_Command_LoadComponentAs", typeof(PendingChangesCommands));
        public static RoutedUICommand Relocate = new RoutedUICommand(PendingChangesCommandsDisplayNames.Relocate, "PC_Command_Relocate", typeof(PendingChangesCommands));
        public static RoutedUICommand MergeIntoWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.MergeIntoWorkspace, "PC_Command_MergeIntoWorkspace", typeof(PendingChangesCommands));
        public static RoutedUICommand ReplaceWorkspaceWith = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceWorkspaceWith, "PC_Command_ReplaceWorkspaceWith", typeof(PendingChangesCommands));
        public static RoutedUICommand ReverseChangeSets = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReverseChangeSets, "PC_Command_ReverseChangeSets", typeof(PendingChangesCommands));
        public static RoutedUICommand ReplaceInFlowTargetWorkspace = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceInFlowTargetWorkspace, "PC_Command_ReplaceInFlowTargetWorkspace", typeof(PendingChangesCommands));
        public static RoutedUICommand ReplaceInFlowTargetComponent = new RoutedUICommand(PendingChangesCommandsDisplayNames.ReplaceInFlowTargetComponent, "PC_Command_ReplaceInFlowTargetComponent", typeof(PendingChangesCommands));
        public static RoutedUICommand ChangeFlowTarget = new RoutedUICommand(PendingChangesCommandsDisplayNames.ChangeFlowTarget, "PC_Command_ChangeFlowTarget", typeof(PendingChangesCommands));
        /// <summary>
        /// ShowSnapshots, PromoteSnapshot and DeleteSnapshot each get their own label and
        /// identifier; nothing here links them beyond the shared owner type.
        /// </summary>
        public static RoutedUICommand ShowSnapshots = new RoutedUICommand(PendingChangesCommandsDisplayNames.ShowSnapshots, "PC_Command_ShowSnapshots", typeof(PendingChangesCommands));
        public static RoutedUICommand PromoteSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.PromoteSnapshot, "PC_Command_PromoteSnapshot", typeof(PendingChangesCommands));
        public static RoutedUICommand DeleteSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.DeleteSnapshot, "PC_Command_DeleteSnapshot", typeof(PendingChangesCommands));
        /// <summary>
        /// ExpandChildren and CollapseChildren are separate commands, so binding one does not make
        /// the other executable.
        /// </summary>
        public static RoutedUICommand ExpandChildren = new RoutedUICommand(PendingChangesCommandsDisplayNames.ExpandChildren, "PC_Command_ExpandChildren", typeof(PendingChangesCommands));
        public static RoutedUICommand CollapseChildren = new RoutedUICommand(PendingChangesCommandsDisplayNames.CollapseChildren, "PC_Command_CollapseChildren", typeof(PendingChangesCommands));
        public static RoutedUICommand RefreshLocalChanges = new RoutedUICommand(PendingChangesCommandsDisplayNames.RefreshLocalChanges, "PC_Command_RefreshLocalChanges", typeof(PendingChangesCommands));
        public static RoutedUICommand SearchFiles = new RoutedUICommand(PendingChangesCommandsDisplayNames.SearchFiles, "PC_Command_SearchFiles", typeof(PendingChangesCommands));
        /// <summary>
        /// This label is also used by the port command OpenChangeCommand, so two menu items can
        /// read alike while routing to different handlers.
        /// </summary>
        public static RoutedUICommand OpenInCompareEditor = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenInCompareEditor, "PC_Command_OpenInCompareEditor", typeof(PendingChangesCommands));
        /// <summary>
        /// Its identifier is PC_OpenInExternalCompareTool, without the Command_ part that the
        /// identifiers around it carry, so a search on PC_Command_ does not find it.
        /// </summary>
        public static RoutedUICommand OpenInExternalCompareTool = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenInExternalCompareTool, "PC_OpenInExternalCompareTool", typeof(PendingChangesCommands));
        public static RoutedUICommand RemovePendingPatches = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemovePendingPatches, "PC_Command_RemovePendingPatches", typeof(PendingChangesCommands));
        public static RoutedUICommand CompareWithRemote = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompareWithRemote, "PC_Command_CompareWithRemote", typeof(PendingChangesCommands));
        public static RoutedUICommand NewStreamFromSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewStreamFromSnapshot, "PC_Command_NewStreamFromSnapshot", typeof(PendingChangesCommands));
        public static RoutedUICommand NewWorksapceFromSnapshot = new RoutedUICommand(PendingChangesCommandsDisplayNames.NewWorksapceFromSnapshot, "PC_Command_NewWorkspaceFromSnapshot", typeof(PendingChangesCommands));
        public static RoutedUICommand ResolveWorkItem = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveWorkItem, "PC_Command_ResolveWorkItem", typeof(PendingChangesCommands));
        /// <summary>
        /// LockResources, UnlockResources, FindLocks and UpdatingLockedResources are the
        /// lock-related commands, each handled independently.
        /// </summary>
        public static RoutedUICommand LockResources = new RoutedUICommand(PendingChangesCommandsDisplayNames.LockResources, "PC_Command_LockResources", typeof(PendingChangesCommands));
        public static RoutedUICommand UnlockResources = new RoutedUICommand(PendingChangesCommandsDisplayNames.UnlockResources, "PC_Command_UnlockResources", typeof(PendingChangesCommands));
        public static RoutedUICommand FindLocks = new RoutedUICommand(PendingChangesCommandsDisplayNames.FindLocks, "PC_Command_FindLocks", typeof(PendingChangesCommands));
        /// <summary>
        /// The identifier here is PC_Command_TransferLocks, not one built from the field name, so
        /// any lookup by Name has to use that string.
        /// </summary>
        public static RoutedUICommand UpdatingLockedResources = new RoutedUICommand(PendingChangesCommandsDisplayNames.UpdatingLockedResources, "PC_Command_TransferLocks", typeof(PendingChangesCommands));
        /// <summary>
        /// OpenChangeRequest, RemoveChangeRequest and AssociateChangeRequest each get a label and
        /// identifier of their own.
        /// </summary>
        public static RoutedUICommand OpenChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenChangeRequest, "PC_Command_OpenChangeRequest", typeof(PendingChangesCommands));
        public static RoutedUICommand RemoveChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemoveChangeRequest, "PC_Command_RemoveChangeRequest", typeof(PendingChangesCommands));
        public static RoutedUICommand AssociateChangeRequest = new RoutedUICommand(PendingChangesCommandsDisplayNames.AssociateChangeRequest, "PC_Command_AssociateChangeRequest", typeof(PendingChangesCommands));
        /// <summary>
        /// The label comes from the CopyUrl_Menu entry and the identifier is PC_Command_CopyURL;
        /// neither matches the field name CopyChangeSetUri.
        /// </summary>
        public static RoutedUICommand CopyChangeSetUri = new RoutedUICommand(PendingChangesCommandsDisplayNames.CopyUrl_Menu, "PC_Command_CopyURL", typeof(PendingChangesCommands));

        // Ports commands
        public static RoutedUICommand OpenPortEditor = new RoutedUICommand(PendingChangesCommandsDisplayNames.ContinuePorting, "Port_OpenEditor", typeof(PendingChangesCommands));
        /// <summary>
        /// Shares the OpenInCompareEditor label with the command of that name, but it is its own
        /// instance with identifier Port_OpenChange, so the two are bound and handled
        /// independently.
        /// </summary>
        public static RoutedUICommand OpenChangeCommand = new RoutedUICommand(PendingChangesCommandsDisplayNames.OpenInCompareEditor, "Port_OpenChange", typeof(PendingChangesCommands));
        /// <summary>
        /// The port commands from here on use identifiers starting with Port_ rather than
        /// PC_Command_.
        /// </summary>
        public static RoutedUICommand AbandonCurrentPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.AbandonCurrentPort, "Port_AbandonCurrentPort", typeof(PendingChangesCommands));
        public static RoutedUICommand CompleteCurrentPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.CompleteCurrentPort, "Port_CompleteCurrentPort", typeof(PendingChangesCommands));
        public static RoutedUICommand AutoResolveChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.AutoResolveChange, "Port_AutoResolveChange", typeof(PendingChangesCommands));
        public static RoutedUICommand MarkChangeAsResolved = new RoutedUICommand(PendingChangesCommandsDisplayNames.MarkChangeAsResolved, "Port_MarkChangeAsResolved", typeof(PendingChangesCommands));
        public static RoutedUICommand ResolveChangeWithProposed = new RoutedUICommand(PendingChangesCommandsDisplayNames.ResolveChangeWithProposed, "Port_ResolveChangeWithProposed", typeof(PendingChangesCommands));
        public static RoutedUICommand MergeChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.MergeChange, "Port_MergeChange", typeof(PendingChangesCommands));
        public static RoutedUICommand MarkChangeAsUnresolved = new RoutedUICommand(PendingChangesCommandsDisplayNames.MarkChangeAsUnresolved, "Port_MarkChangeAsUnresolved", typeof(PendingChangesCommands));
        public static RoutedUICommand UndoChange = new RoutedUICommand(PendingChangesCommandsDisplayNames.UndoChange, "Port_UndoChange", typeof(PendingChangesCommands));
        public static RoutedUICommand RemovePendingPorts = new RoutedUICommand(PendingChangesCommandsDisplayNames.RemovePendingPorts, "Port_RemovePendingPorts", typeof(PendingChangesCommands));
        public static RoutedUICommand SetParentFolder = new RoutedUICommand(PendingChangesCommandsDisplayNames.SetParentFolder, "Port_SetParentFolder", typeof(PendingChangesCommands));
        /// <summary>
        /// StartPort's identifier is Port_Start, shorter than the field name.
        /// </summary>
        public static RoutedUICommand StartPort = new RoutedUICommand(PendingChangesCommandsDisplayNames.StartPort, "Port_Start", typeof(PendingChangesCommands));
    }
}
