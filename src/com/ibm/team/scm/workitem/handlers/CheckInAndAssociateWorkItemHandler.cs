/*
 * A pending-changes command handler that checks in changes and then links the resulting change
 * sets to work items the user picks. PreRun shows a work item picker and stores the choice in
 * workitemSummaries; if nothing is picked, it asks whether to check in anyway. CreateOperation
 * builds the check-in either from unresolved component nodes or from the current tree selection.
 * When the check-in succeeds, RunCompleted starts a second runner that resolves the committed
 * change set ids into outgoing sync records carrying workspace ids. Its completion then runs
 * AddWorkItemsOperation against the single repositoryURL taken from the first wrapper. PreRun
 * therefore has to run before the completion path for any association to happen.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace com.ibm.team.scm.workitem.handlers
{
    public class CheckInAndAssociateWorkItemHandler : CheckInAbstractHandler
    {
        /// <summary>
        /// Each alias shares the value of its base member, so a case for UNRESOLVED also matches PC
        /// and NODE, and so on for the other two.
        /// </summary>
        public enum NodeType
        {
            UNRESOLVED,
            UNRESOLVED_FOLDER,
            UNRESOLVED_FILE,
            // The names the menu contributions pass: the pending changes node, a folder node and
            // a file (change) node.
            PC = UNRESOLVED,
            NODE = UNRESOLVED,
            UNRESOLVED_FOLDER_NODE = UNRESOLVED_FOLDER,
            UNRESOLVED_CHANGE_API = UNRESOLVED_FILE
        }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUIResourceUtil.CheckInAndAssociateWorkItemTitleStr;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUIResourceUtil.CheckInAndAssociateWorkItemFailed;
            }
        }

        /// <summary>
        /// The pending-changes control supplies both the live selection and the parent for the work
        /// item picker.
        /// </summary>
        private readonly AbstractPendingChangesControl control;
        private readonly NodeType nodeType;
        /// <summary>
        /// Set only by the PcUnresolvedNodeWrapper constructor; the other constructors leave it
        /// null, which EvaluateCanExecute treats as not executable for UNRESOLVED.
        /// </summary>
        private readonly List<PcUnresolvedNodeWrapper> unresolvedNodeWrappers;
        /// <summary>
        /// Taken from the first element of whichever list was passed; the picker and every
        /// association use this one URL.
        /// </summary>
        private readonly string repositoryURL;
        /// <summary>
        /// Filled in PreRun, possibly with null or an empty list, and read when associating; an
        /// empty or null list means no association runs.
        /// </summary>
        private List<com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary> workitemSummaries;

        /// <summary>
        /// The shared constructor passes the check-in-and-associate command id to the base handler.
        /// </summary>
        private CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType)
            : base(control, ScmWorkItemCommands.CheckInAndAssociateWorkItem)
        {
            this.control = control;
            this.nodeType = nodeType;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<PcUnresolvedNodeWrapper> unresolvedNodeWrappers)
            : this(control, nodeType)
        {
            this.unresolvedNodeWrappers = unresolvedNodeWrappers;
            // Indexing the first element requires a non-empty list; an empty list throws
            // ArgumentOutOfRangeException.
            repositoryURL = unresolvedNodeWrappers[0].RepositoryURL;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<PcUnresolvedFolderNodeWrapper> unresolvedFolderNodeWrappers)
            : this(control, nodeType)
        {
            // Only the URL is kept; the check-in for folders is built from the control's selection
            // at execution time, not from this list.
            repositoryURL = unresolvedFolderNodeWrappers[0].RepositoryURL;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<FileItemWrapper> unresolvedFileNodeWrappers)
            : this(control, nodeType)
        {
            // As with folders, only the first item's URL is kept, and the operation later uses the
            // live selection.
            repositoryURL = unresolvedFileNodeWrappers[0].RepositoryURL;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            switch (nodeType)
            {
                case NodeType.UNRESOLVED:
                    // Each wrapper becomes a component artifact inside a workspace artifact built
                    // from its CFA and sync DTOs; the as casts give null when a DTO is not of the
                    // sync type.
                    List<ComponentArtifact> componentArtifacts = new List<ComponentArtifact>(unresolvedNodeWrappers.Count);
                    foreach (PcUnresolvedNodeWrapper wrapper in unresolvedNodeWrappers)
                    {
                        WorkspaceArtifact ws = new WorkspaceArtifact(wrapper.CFA, wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO);
                        ComponentArtifact component = new ComponentArtifact(ws, wrapper.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO);
                        componentArtifacts.Add(component);
                    }
                    // The component list fills the second argument of CheckInOperation, while the
                    // folder/file path fills the third.
                    return new CheckInOperation(null, componentArtifacts, null, null);
                case NodeType.UNRESOLVED_FOLDER:
                case NodeType.UNRESOLVED_FILE:
                    // Folder and file check-ins use whatever is selected when the command runs; an
                    // empty selection or a failed conversion yields no operation.
                    List<PCTreeItem> items = control.GetSelectedItems();
                    if (items == null || items.Count == 0)
                    {
                        return null;
                    }
                    CheckInArtifact artifact = TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(items, null, false);
                    if (artifact == null)
                    {
                        return null;
                    }
                    return new CheckInOperation(null, null, artifact, null);
                default:
                    return null;
            }
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Cancelled or failed check-ins go straight to the base handling, and no work item
            // association is attempted.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            try
            {
                CheckInOperation checkInOperation = operation as CheckInOperation;
                // Association is only attempted when the operation reports success and really is a
                // CheckInOperation.
                if (result && checkInOperation != null)
                {
                    RetrieveWorkspaceIdsandAssociateWorkItem(checkInOperation.Result);
                }
            }
            catch (Exception ex)
            {
                // Association errors are reported here, and the base completion still runs
                // afterward.
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, ex);
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Builds change set data from the repository URL and change set ids alone, without
        /// workspace ids.
        /// </summary>
        private void AssociateWorkItem(CheckInResultDTO result)
        {
            if (result.ChangeSetsCommitted == null || result.ChangeSetsCommitted.Length == 0)
            {
                return;
            }

            List<ChangeSetData> changesets = new List<ChangeSetData>(result.ChangeSetsCommitted.Length);
            foreach (string changesetId in result.ChangeSetsCommitted)
            {
                changesets.Add(new ChangeSetData(repositoryURL, changesetId));
            }

            if (workitemSummaries != null && workitemSummaries.Count > 0)
            {
                RunOperationWithProgressViewer(new AddWorkItemsOperation(changesets, workitemSummaries));
            }
        }

        /// <summary>
        /// Each outgoing sync record supplies the source workspace id and change set id for one
        /// change set to associate.
        /// </summary>
        private void AssociateWorkItem(OutgoingFileSyncInformation[] result)
        {
            if (result == null || result.Length == 0)
            {
                return;
            }

            List<ChangeSetData> changesets = new List<ChangeSetData>(result.Length);
            foreach (OutgoingFileSyncInformation syncInfo in result)
            {
                changesets.Add(new ChangeSetData(repositoryURL, syncInfo.sourceWorkspaceId, syncInfo.changesetId, null));
            }

            // If the user chose to check in without picking work items, the list is null or empty
            // and nothing is associated.
            if (workitemSummaries != null && workitemSummaries.Count > 0)
            {
                RunOperationWithProgressViewer(new AddWorkItemsOperation(changesets, workitemSummaries));
            }
        }

        /// <summary>
        /// operation handler entry for pre handle.
        /// when user does not choose any workitems, 
        /// then ask if continue to do checkin
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public override Boolean PreRun(AbstractOperation operation)
        {
            // The out argument stores the picker's result in the field even when it is empty, and
            // the continue prompt appears only in that case.
            if (!AssociateWorkItem(out workitemSummaries))
            {
                bool continueCheckin = ContinueWithCheckin();
                if (!continueCheckin)
                {
                    return false;
                }
            }
            return true;
        }

        //display a message box to ask user to decide wether to continue
        private bool ContinueWithCheckin()
        {
            // The check-in continues only if the dialog ends with Yes; closing it any other way
            // counts as no.
            BasicMessageDialog dialog = new BasicMessageDialog(ParentControl, ScmWorkItemLibraryResources.Checkin, ScmWorkItemLibraryResources.CheckIn_Not_Associate_Question,
                SystemIcons.Question, BasicMessageDialog.Yes_No, MessageBoxResult.Yes, MessageBoxResult.No);
            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result == MessageBoxResult.Yes;
        }

        private bool AssociateWorkItem(out List<com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary> workItemSummaryList)
        {
            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            // The picker is parented to the control and searches the repository found from
            // repositoryURL.
            workItemSummaryList = WorkItemSelectionDialog.GetWorkItems(control, teamRepository);
            return workItemSummaryList != null && workItemSummaryList.Count > 0;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command needs a non-empty selection that the base ShouldEnable also accepts
            // before the node-type checks run.
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }

            if (!ShouldEnable(selectedItems))
            {
                return false;
            }

            switch (nodeType)
            {
                case NodeType.UNRESOLVED:
                    if (unresolvedNodeWrappers == null || unresolvedNodeWrappers.Count == 0)
                    {
                        return false;
                    }
                    //Collect the repo url from the different unresolved node wrapper
                    if (unresolvedNodeWrappers.Count > 1)
                    {
                        string repositoryURL = null;
                        foreach (PcUnresolvedNodeWrapper wrapper in unresolvedNodeWrappers)
                        {
                            if (repositoryURL == null)
                            {
                                repositoryURL = wrapper.RepositoryURL;
                            }
                            else if (!string.Equals(repositoryURL, wrapper.RepositoryURL))
                            {
                                return false;
                            }
                        }
                    }
                    break;
                case NodeType.UNRESOLVED_FOLDER:
                case NodeType.UNRESOLVED_FILE:
                    // Folder and file selections must all lie under one component, or the command
                    // is disabled.
                    if (!TreeItemsUtil.AreUnderOneComponent(selectedItems))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        private void RetrieveWorkspaceIdsandAssociateWorkItem(CheckInResultDTO checkInResult)
        {
            // With no committed change sets, there is nothing to resolve and no second runner is
            // started.
            if (checkInResult == null
                || checkInResult.ChangeSetsCommitted == null
                || checkInResult.ChangeSetsCommitted.Length == 0)
            {
                return;
            }

            IProgressViewer progressViewer = new ProgressMonitorDialog(ParentControl, ActionTitle);
            OperationRunner<CheckInResultDTO, OutgoingFileSyncInformation[]> runner = new OperationRunner<CheckInResultDTO, OutgoingFileSyncInformation[]>(progressViewer);
            // The check-in result is the runner's input, so GetWorkSpaceIdOperation and its
            // completion both receive it.
            runner.Run(GetWorkSpaceIdOperation, checkInResult, GetWorkSpaceIdOperationCompleted);
        }

        private OutgoingFileSyncInformation[] GetWorkSpaceIdOperation(CheckInResultDTO checkInResult, IProgressMonitor monitor)
        {
            // The budget is 10 units: 3 for collecting the ids and 5 for the sub-monitor of the
            // lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 10);
            try
            {
                if (checkInResult == null ||
                    checkInResult.ChangeSetsCommitted == null ||
                    checkInResult.ChangeSetsCommitted.Length == 0)
                {
                    return null;
                }

                List<string> changeSetIds = new List<string>();
                changeSetIds.AddRange(checkInResult.ChangeSetsCommitted);
                monitor.Worked(3);
                // Turns the committed change set ids into outgoing sync records that carry each
                // change set's source workspace id.
                return FilesystemUtil.GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor, 5), changeSetIds.ToArray());
            }
            finally
            {
                monitor.Done();
            }
        }

        private void GetWorkSpaceIdOperationCompleted(CheckInResultDTO checkInResult, OutgoingFileSyncInformation[] result, bool cancelled, Exception error)
        {
            // A cancelled lookup shows nothing and associates nothing.
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                // The error is reported, and the association step below still runs if any records
                // were returned.
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, error);
            }

            try
            {
                if (result != null && result.Length > 0)
                {
                    // The records carry the workspace ids that
                    // AssociateWorkItem(OutgoingFileSyncInformation[]) needs to link the chosen
                    // work items.
                    AssociateWorkItem(result);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, ex);
            }
        }
    }
}
