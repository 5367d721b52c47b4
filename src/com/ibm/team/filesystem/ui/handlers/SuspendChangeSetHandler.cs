/*
 * Builds and runs a suspend operation for outgoing change sets picked in a pending changes view,
 * then handles the dialogs and notifications that follow. The item list is fixed when the handler
 * is built. CreateOperation and PostRun both filter that list through GetOutgoingChangeSets, so
 * the operation and the later event cover the same change sets. When the run fails,
 * HandleOperationFailure reads the operation's result. It may ask about un-checked-in changes and
 * rerun the same operation, or show out-of-sync shares. After a run, PostRun reports deleted
 * content, prompts for locks to release and raises a change-sets-suspended event, while
 * EvaluateCanExecute reads the control's current selection instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Command handler for the suspend change sets command that also supplies its own menu entry.
    /// </summary>
    public class SuspendChangeSetHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Read only by EvaluateCanExecute, which checks the live selection rather than treeitems.
        /// </summary>
        private readonly AbstractPendingChangesControl pendingChangesControl;
        /// <summary>
        /// Items captured at construction. CreateOperation produces no operation when this is null
        /// or empty.
        /// </summary>
        private readonly List<PCTreeItem> treeitems;

        /// <summary>
        /// The list passed here is what the command acts on later, so a selection made after
        /// construction does not zenvonor.
        /// </summary>
        public SuspendChangeSetHandler(AbstractPendingChangesControl control, List<PCTreeItem> changeSets, FilesystemOperationContextManager contextManager)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SuspendChangeSetsCommand)
        {
            this.pendingChangesControl = control;
            this.treeitems = changeSets;
            // Each handler gets its own operation context for the control, and CreateOperation
            // later fills it with treeitems.
            this.OperationContext = contextManager.CreateFilesystemOperationContext(control);
        }

        /// <summary>
        /// Takes the control's selection at construction time and passes it to the main
        /// constructor.
        /// </summary>
        public SuspendChangeSetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager) :
            this(control, control.GetSelectedItems(), contextManager)
        {

        } 


        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.SuspendChangeSets; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemSuspendingChangeSets; }
        }

        /// <summary>
        /// Menu entry in the ADD_TO group with relevance 8, carrying this handler's command binding
        /// and the suspend icon.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SuspendChangeSetsCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SuspendChangeSetsCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\suspend_action.gif"),
                CommandBindings = { this.Binding },
                MenuGroup = MenuGroup.ADD_TO,
                Relevance = 8
            };
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // With nothing captured, no operation is built.
            if (treeitems == null || treeitems.Count == 0)
            {
                return null;
            }
            // The context receives the full item list, work items included, not just the filtered
            // change sets.
            this.OperationContext.SetContext(treeitems);

            List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
            // Work items are flattened here. For example, a work item with two outgoing change
            // sets and one other child contributes two artifacts.
            foreach (PCTreeItem changeSet in GetOutgoingChangeSets())
            {
                artifacts.Add(changeSet.ToArtifact() as ChangeSetArtifact);
            }


            return new SuspendOperation(artifacts);
        }

        /// <summary>
        /// The outgoing change sets of treeitems, in order. Only outgoing change sets are
        /// collected. A work item or the no-work-item bucket contributes its outgoing change set
        /// children, one level deep, and every other item type is skipped.
        /// </summary>
        private List<PCTreeItem> GetOutgoingChangeSets()
        {
            List<PCTreeItem> changeSets = new List<PCTreeItem>();
            foreach (PCTreeItem treeitem in treeitems)
            {
                if (treeitem.Type == PCTreeItemType.OUTGOING_CHANGESET)
                {
                    changeSets.Add(treeitem);
                }
                else if (treeitem.Type == PCTreeItemType.WORKITEM || treeitem.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
                {
                    foreach (PCTreeItem child in treeitem)
                    {
                        if (child.Type == PCTreeItemType.OUTGOING_CHANGESET)
                        {
                            changeSets.Add(child);
                        }
                    }
                }
            }
            return changeSets;
        }

        /// <summary>
        /// Retries or shows a dialog for suspend-specific failures and leaves every other case to
        /// the base handler.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            SuspendOperation suspendoperation = operation as SuspendOperation;
            // Any other operation type falls back to the base handling.
            if (suspendoperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            SuspendResultDTO result = suspendoperation.Result;
            // Without a result there is no suspend-specific detail to act on.
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // The un-checked-in question is asked at most once per operation. The flag is set
            // below before the rerun, so a second failure with the same result skips this branch
            // and goes to the out-of-sync or base handling.
            if (!suspendoperation.flagConfigurationsWithUnCheckedInChanges && result.ConfigurationsWithUncheckedInChanges != null)
            {
                // Three choices: check in and suspend, suspend anyway, or cancel. Handle's return
                // value is read as the cancel decision.
                string[] options = new string[] { FilesystemUILibraryResources.AbandonCurrentPort_CheckinAndSuspendButtonLabel, FilesystemUILibraryResources.SuspendCommand, FilesystemUILibraryResources.CancelButtonText };
                bool cancelit = suspendoperation.PendingChangesDilemma.Handle(
                    this.ParentControl,
                    FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                    FilesystemUILibraryResources.SuspendWarningCheckIn,
                    options);

                // Set whatever the answer, so the rerun's failure handling does not ask again.
                suspendoperation.flagConfigurationsWithUnCheckedInChanges = true;
                if (cancelit)
                {
                    return false;
                }
                else
                {
                    // Reruns the same operation object, so it carries the flag and the dilemma's
                    // state.
                    this.RunOperationWithProgressViewer(operation);
                    return true;
                }
            }
            else if (result.OutOfSyncShares != null)
            {
                // Out-of-sync shares are shown, and false is returned as on the cancel path,
                // without rerunning.
                suspendoperation.OutOfSyncDilemma.Handle(this.ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            else
            {
                return base.HandleOperationFailure(operation);
            }
        }

        /// <summary>
        /// The first selected item decides the rule. If it is a work item or the no-work-item
        /// bucket, only the children of the selected work items and buckets are checked, and any
        /// other selected items are ignored. Otherwise the whole selection must be under one
        /// workspace.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return false;
            }

            PCTreeItem item = selectedItems[0];
            if (item.Type == PCTreeItemType.WORKITEM || item.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
            {
                List<PCTreeItem> allChildItems = new List<PCTreeItem>(selectedItems.Count);
                foreach (PCTreeItem workItemTreeItem in selectedItems)
                {
                    if (workItemTreeItem.Type == PCTreeItemType.WORKITEM || workItemTreeItem.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
                    {
                        if (workItemTreeItem.Count > 0)
                        {
                            // Adds every child, not only outgoing change sets.
                            allChildItems.AddRange(workItemTreeItem);
                        }
                    }
                }

                // For example, a selection of a childless work item followed by a change set is
                // disabled, because only work item children count once the first item is a work
                // item.
                if (allChildItems.Count == 0)
                {
                    return false;
                }

                if (!TreeItemsUtil.AreUnderOneWorkspace(allChildItems))
                {
                    return false;
                }

                return true;
            }

            if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
            {
                return false;
            }


            return true;
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            SuspendOperation suspendOperation = operation as SuspendOperation;
            if (suspendOperation != null)
            {
                SuspendResultDTO suspendResult = suspendOperation.Result;
                if (suspendResult != null)
                {
                    // The deleted-content message appears only when at least one shareable is
                    // listed.
                    if (suspendResult.SandboxUpdateDilemma.DeletedContentShareables != null &&
                        suspendResult.SandboxUpdateDilemma.DeletedContentShareables.Length > 0)
                    {
                        HandleDeletedContentUtil.ShowMessageForDeletedContentShareables(ParentControl,
                            suspendResult.SandboxUpdateDilemma.DeletedContentShareables,
                            FilesystemUILibraryResources.SuspendChangeSets,
                            PendingChangesConstants.PC_DeletedContentShareablesMessage);
                    }

                    // Prompts only when the operation carries no preset AutoReleaseLocks choice
                    // and the result lists at least one lock.
                    if (suspendOperation.AutoReleaseLocks == null &&
                       suspendResult.LocksToRelease != null &&
                       suspendResult.LocksToRelease.Length > 0)
                    {
                        IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                        String selectedAction = lockOptions.SuspendLockedAction;

                        // selectedAction is passed by ref so the dialog can change the remembered
                        // choice, which is saved only when it differs.
                        var toBeReleased = AutoLockUtil.PromptForLocks(this.ParentControl, suspendResult.LocksToRelease, true, FilesystemUILibraryResources.Locks_Suspend, ref selectedAction);
                        if (lockOptions.SuspendLockedAction != selectedAction)
                        {
                            lockOptions.SuspendLockedAction = selectedAction;
                            lockOptions.Save();
                        }

                        if (toBeReleased != null)
                        {
                            // releasing locks will run a similar job to this operation, so ony release locks in postRun, to prevent race conditions
                            this.RunOperationWithProgressViewer(new UnlockLocksOperation(System.Windows.Threading.Dispatcher.CurrentDispatcher, toBeReleased));
                        }
                    }
                }
            }

            // The suspend event reuses treeitems. Its repository URL comes from the first change
            // set only, which relies on the single-workspace check in EvaluateCanExecute.
            if (!exceptionOrCancelled)
            {
                List<String> restUuids = new List<string>();
                String repositoryUrl = null;
                foreach (PCTreeItem changeSet in GetOutgoingChangeSets())
                {
                    // Ids come from the same filtered list that built the operation's artifacts.
                    restUuids.Add(changeSet.Wrapper.GetWrapperData().ItemId);
                    if (repositoryUrl == null)
                    {
                        repositoryUrl = changeSet.Wrapper.RepositoryURL;
                    }
                }

                // With no outgoing change sets there is no URL, so no event is raised.
                if (repositoryUrl != null)
                {
                    ScmEventMediator.DefaultInstance.OnChangeSetsSuspended(ParentControl, repositoryUrl, restUuids);
                }
            }
            return true;
        }
    }
}
