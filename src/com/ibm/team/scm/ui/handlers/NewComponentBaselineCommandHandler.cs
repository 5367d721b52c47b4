/*
 * Creates baselines for the component working copies selected in a tree view and walks the user
 * through the server's objections. CmdExecuted_NewComponentBaseline collects the selection, checks
 * each component's cached sync state, then calls CreateNewBaselines, which asks for a name and
 * comment and runs the server request in the background. CreateBaselineComplete receives the
 * result; if the server stopped the operation, HandleOperationFailure shows the matching dialog
 * and, when the user agrees, records the answer in the dilemma objects and calls
 * CreateNewBaselines again without prompting, so several rounds can occur within one command
 * invocation.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using System.Windows;
using System.Windows.Input;
using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.client;



namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// This command handler handles the creation of a new component baseline.
    /// </summary>
    public class NewComponentBaselineCommandHandler
    {
        /// <summary>
        /// Instance state persists across retries. The dilemma instructions and "already asked"
        /// flags carry each user answer into the next CreateNewBaselines call. compWCs, the flags
        /// and the dilemma instructions are reset at the start of each invocation.
        /// </summary>
        private DependencyObject parent;
        /// <summary>
        /// Overwritten for each selected component and read right after being set; only the last
        /// component checked leaves its value here.
        /// </summary>
        private bool hasConflictChanges;
        private bool hasIncomingChanges;
        /// <summary>
        /// Kept between rounds so that retries, which pass promptForBaselineDetails as false, reuse
        /// the name and comment entered in the first dialog.
        /// </summary>
        private string baselineName;
        private string baselineComment;
        /// <summary>
        /// HandleOperationFailure retries on this field rather than on the list given to the
        /// completion callback; both are the same list because the command handler passes this
        /// field to CreateNewBaselines.
        /// </summary>
        private List<ComponentWorkingCopy> compWCs = new List<ComponentWorkingCopy>();
        /// <summary>
        /// Carries the continue directions set by HandleOperationFailure into each later request of
        /// the same invocation.
        /// </summary>
        private ParmsCreateBaselineDilemmaHandler createBaselineDilemma = com.ibm.team.filesystem.client.dilemma.CreateBaselineDilemma.DefaultInstance;
        private PendingChangesDilemma pendingChangesDilemma = new PendingChangesDilemma();
        /// <summary>
        /// Its instruction is sent with every request; this field is assigned only here, not per
        /// invocation.
        /// </summary>
        private OutOfSyncDilemma outOfSyncDilemma = new OutOfSyncDilemma();

        // flags to indicate if each dilemma was handled
        private bool flagInaccessibleSubcomponents = false;
        /// <summary>
        /// Each flag is set as soon as its dialog is shown, whatever the answer, so a later round
        /// never asks the same question twice within one invocation.
        /// </summary>
        private bool flagConfigurationsWithUnCheckedInChanges = false;
        private bool flagConfigurationsWithUncheckedInChangesInSubcomponents = false;
        private bool flagActiveChangeSetsInSubcomponents = false;
        private bool flagNotFoundConfigurationsInSubcomponents = false;


        /// <summary>
        /// The tree is kept as owner for dialogs and the progress window; the command parameter,
        /// not this tree, decides what is baselined.
        /// </summary>
        public NewComponentBaselineCommandHandler(TreeView parentUI)
        {
            this.parent = parentUI;
        }

        /// <summary>
        /// Enables the command unless the parameter is a TreeView whose selected item exists and
        /// wraps something other than a component working copy; any other parameter, or no
        /// selection, leaves it enabled. Only the primary SelectedItem is examined, not a
        /// multi-selection.
        /// </summary>
        public void CmdCanExecute_NewComponentBaseline(object sender, CanExecuteRoutedEventArgs e)
        {
            Object o = e.Parameter;
            if (o is TreeView)
            {
                TreeView parentUI = (TreeView)o;
                TreeItem item = (TreeItem)parentUI.SelectedItem;
                if (item != null)
                {
                    Object o2 = item.Handle;
                    if (!(o2 is ComponentWorkingCopy))
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
            }
            e.CanExecute = true;
        }

        public void CmdExecuted_NewComponentBaseline(object sender, ExecutedRoutedEventArgs e)
        {
            Object o = e.Parameter;
            // Only a CustomTreeView parameter is acted on, since the full selection comes from its
            // GetSelectedItems.
            if (o is CustomTreeView)
            {
                CustomTreeView parentUI = (CustomTreeView)o;
                // Clearing the list and resetting the flags and two dilemma objects here means no
                // answer from an earlier run reaches this one.
                compWCs.Clear();
                this.flagInaccessibleSubcomponents = this.flagConfigurationsWithUnCheckedInChanges = this.flagConfigurationsWithUncheckedInChangesInSubcomponents = this.flagActiveChangeSetsInSubcomponents = this.flagNotFoundConfigurationsInSubcomponents = false;
                this.createBaselineDilemma = com.ibm.team.filesystem.client.dilemma.CreateBaselineDilemma.DefaultInstance;
                this.pendingChangesDilemma = new PendingChangesDilemma();
                List<object> items = parentUI.GetSelectedItems();                
                foreach(object i in items)
                {
                    if(i is ScmTreeItem)
                    {
                        ScmTreeItem item = (ScmTreeItem)i;
                        ComponentWorkingCopy compWC = item.Handle as ComponentWorkingCopy;
                        // Selected items whose handle is not a component working copy are skipped
                        // without a message.
                        if (compWC != null)
                        {
                            compWCs.Add(compWC);
                            TreeItem parent = item.Parent;
                            // The sync-cache checks run only for components shown under a
                            // workspace, because CheckLoadedComponentChangesUtility finds a
                            // component through its parent's item id.
                            if (parent.Handle is WorkspaceWorkingCopy)
                            {
                                // Based on what APIs are available, check if the component being baselined 
                                // has unresolved or outgoing conflicting changes - if so, a baseline cannot be created until changes
                                // are resolved
                                this.hasConflictChanges = CheckLoadedComponentChangesUtility.HasConflictingChanges(compWC);
                                if (this.hasConflictChanges)
                                {
                                    MessageDialog.Info(SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE, SCMUILibraryResources.NEW_BASELINE_WARNING_CONFLICT);
                                    // One conflicted component stops the whole command before the
                                    // name dialog appears, and e.Handled is left unset.
                                    return;
                                }

                                // Check if loaded component has incoming changes
                                this.hasIncomingChanges = CheckLoadedComponentChangesUtility.HasIncomingChanges(compWC);

                                if (this.hasIncomingChanges)
                                {
                                    // Only a Cancel answer stops; the command then ends for every
                                    // selected component, including ones already checked.
                                    MessageBoxResult result = MessageDialog.OkCancel(SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE, SCMUILibraryResources.NEW_BASELINE_WARNING_INCOMING, MessageBoxResult.Cancel);
                                    // do not proceed if user clicked Cancel
                                    if (result == MessageBoxResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs even when no component was collected; the name dialog then still appears
                // and the request array built later is empty.
                CreateNewBaselines(compWCs, true);
            }
            // Marks the event handled for every parameter type, but the early returns above skip
            // this.
            e.Handled = true;
        }

        /// <summary>
        /// Create new component baseline(s)
        /// </summary>
        private void CreateNewBaselines(List<ComponentWorkingCopy> componentWCs, bool promptForBaselineDetails)
        {
            // On retries from HandleOperationFailure this is false and the baselineName and
            // baselineComment fields from the first round are reused.
            if (promptForBaselineDetails)
            {
                    // prompt user for the new baseline's name and comment
                    NameAndDescriptionDialog nameAndDescDialog = new NameAndDescriptionDialog(parent,
                            SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE,
                            SCMUILibraryResources.ENTER_NEW_BASELINE_NAME,
                            SCMUILibraryResources.NEW_BASELINE_NAME);

                    // The dialog is modal, so Result and Description are read only after it
                    // closes.
                    WPFUtil.ShowModalDialog(nameAndDescDialog);
                
                baselineName = nameAndDescDialog.Result;
                baselineComment = nameAndDescDialog.Description;
            }

            // A null or empty name ends the command here without contacting the server.
            if (!String.IsNullOrEmpty(baselineName))
            {
                // create the new baseline in the background
                ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(parent as FrameworkElement, SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE);

                OperationRunner<List<ComponentWorkingCopy>, CreateBaselineResultDTO> runner;

                runner = new OperationRunner<List<ComponentWorkingCopy>, CreateBaselineResultDTO>(monitorDialog) { IsBlocking = true };

                // The delegate's compWCs parameter hides the field of that name, but the body
                // reads the captured componentWCs; both refer to the same list because runner.Run
                // is given componentWCs.
                OperationRunner<List<ComponentWorkingCopy>, CreateBaselineResultDTO>.RunWithProgress action =
                    delegate(List<ComponentWorkingCopy> compWCs, IProgressMonitor monitor)
                    {
                        // Progress is split into 10 units: 1 at start, 1 after the requests are
                        // built, 7 handed to the server call and 1 in the finally block.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.NEW_BASELINE_MESSAGE, baselineName), 10);
                        try
                        {
                            monitor.Worked(1);
                            // create the request
                            ParmsCreateBaselineRequest[] requests = new ParmsCreateBaselineRequest[componentWCs.Count];
                            int i = 0;
                            // One request per component, all sharing the same name and comment;
                            // each names its own component, its parent workspace and its
                            // repository. Two components in one workspace give two entries with
                            // the same workspace id.
                            foreach (ComponentWorkingCopy compWC in componentWCs)
                            {
                                requests[i] = new ParmsCreateBaselineRequest();
                                requests[i].name = baselineName;
                                requests[i].comment = baselineComment;
                                requests[i].componentItemId = compWC.ItemId;
                                requests[i].workspace = new ParmsWorkspace();
                                requests[i].workspace.repositoryUrl = compWC.Repository.ConnectionInfo.RepositoryURI;
                                requests[i].workspace.workspaceItemId = compWC.Parent.ItemId;
                                i++;
                            }
                            monitor.Worked(1);
                            
                            // Cancellation is checked once, after the requests are built and
                            // before the server call.
                            ProgressMonitorUtil.CheckCancel(monitor);

                            ParmsCreateBaselines p = new ParmsCreateBaselines();
                            // The current dilemma answers go with every attempt; on a retry they
                            // include whatever HandleOperationFailure has just set.
                            p.pendingChangesDilemmaHandler = this.pendingChangesDilemma.Instruction;
                            p.outOfSyncInstructions = this.outOfSyncDilemma.Instruction;
                            p.createBaselineDilemmaHandler = this.createBaselineDilemma;
                            // A fresh sandbox-update instruction is built for each attempt, so
                            // nothing about it carries between rounds.
                            p.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                            p.requests = requests;
                            CreateBaselineResultDTO result = FilesystemClient.DefaultInstance.CreateBaselines(p, new SubProgressMonitor(monitor, 7));

                            return result;
                        } finally
                        {
                            // Runs whether the server call returns or throws, so the monitor is
                            // closed in both cases.
                            monitor.Worked(1);
                            monitor.Done();
                        }
                    };

                   // CreateBaselineComplete receives the same list together with the result, a
                   // cancel flag and any error.
                   runner.Run(action, componentWCs, CreateBaselineComplete);
            }
        }

        private void CreateBaselineComplete(List<ComponentWorkingCopy> componentWCs, CreateBaselineResultDTO result, bool isCancelled, Exception error)
        {
            // Errors from the background work are reported through ExceptionHandler and end this
            // round.
            if (error != null)
            {                            
                ExceptionHandler.Handle(parent, SCMUILibraryResources.NEW_BASELINE_FAILED_TITLE, SCMUILibraryResources.NEW_BASELINE_FAILED_MESSAGE, error);
                return;
            }
            
            // if the operation was cancelled, resultDTO contains details about the failure
            if (result == null) return;
            // HandleOperationFailure returns false after it has shown a dialog or started a retry,
            // so this round stops here and the retry's own completion callback does the rest.
            if (result.Cancelled)
                    if (!HandleOperationFailure(result)) return;

            // A result with no baselines ends without refreshing anything.
            if (result.Baselines != null && result.Baselines.Length > 0)
            {
                foreach (BaselineDTO baseline in result.Baselines)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Created new baseline " + baseline.Id);
                }
                
                // Update baseline information for all repositories, components in story UI
                List<string> componentIDs = new List<string>();
                // Updates run once per distinct compWC.Parent.ItemId, despite the variable name;
                // for three components in two workspaces UpdateBaselineInformation runs twice,
                // using the repository URL of the first component seen for each id.
                foreach (ComponentWorkingCopy compWC in componentWCs)
                { 
                    string componentID = compWC.Parent.ItemId;
                    string repositoryURL = compWC.Repository.ConnectionInfo.RepositoryURI;
                    bool exist = false;
                    // The duplicate test compares only the id string, ordinally; the repository
                    // URL plays no part.
                    foreach (String ID in componentIDs)
                    {
                        if (ID.Equals(componentID))
                        {
                            exist = true;
                            break;
                        }
                    }
                    // Component is not yet in the list
                    if(!exist)
                    {
                        componentIDs.Add(componentID);
                        ComponentBaselineUpdater.UpdateBaselineInformation(repositoryURL, componentID);
                    }
                }
                /*
                 * Sync cache has to be updated AFTER the component wc baselines have been updated.
                 * **/
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
        }

        /// <summary>
        /// Checks the failure fields in a fixed order and acts on the first that applies.
        /// Out-of-sync shares and conflicts end the command after a dialog. Each of the five
        /// confirmable cases is asked at most once per invocation; on OK the matching direction or
        /// instruction is set and CreateNewBaselines runs again without prompting. Returns false
        /// after any dialog, and true only when no field applies or every applicable one was
        /// already asked.
        /// </summary>
        private bool HandleOperationFailure(CreateBaselineResultDTO resultDTO)
        {
            // CreateBaselineComplete returns on a null result before calling here, so a null
            // result does not reach this point.
            if (resultDTO == null)
            {
                return false;
            }

            if (resultDTO.OutOfSyncShares != null)
            {
                // Passed to the out-of-sync dilemma object with the parent and the affected
                // shares; no retry is started from here.
                this.outOfSyncDilemma.Handle(parent,
                                             SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline,
                                             resultDTO.OutOfSyncShares);                
                return false;
            }

            if (resultDTO.ConfigurationsWithConflicts != null)
            {
                MessageDialog.Info(SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline, SCMUILibraryResources.NEW_BASELINE_WARNING_CONFLICT);
                return false;
            }

            if (resultDTO.ConfigurationsWithConflictsInSubcomponents != null)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline;
                string message;

                // Only the singular or plural wording differs; the affected configurations
                // themselves are not passed to the dialog.
                if (resultDTO.ConfigurationsWithConflictsInSubcomponents.Length == 1) {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponent;
                } else {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponents;
                }
                MessageDialog.Info(title, message);
                return false;
            }

            if (resultDTO.InaccessibleConfigurationsInSubcomponents != null && !this.flagInaccessibleSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;

                string message;
                int numInaccessibleConfigs = resultDTO.InaccessibleConfigurationsInSubcomponents.Length;
                // One inaccessible configuration is named by its component item id; more than one
                // reports only the count, so three gives the plural message formatted with 3.
                if (numInaccessibleConfigs == 1)
                {
                    ConfigurationDescriptorDTO inaccessibleConfigurationDTO = resultDTO.InaccessibleConfigurationsInSubcomponents[0];
                    message = string.Format(SCMUILibraryResources.CreateBaselineDilemma_InaccessibleComponentSpecific, inaccessibleConfigurationDTO.ComponentItemId);
                }
                else
                {
                    message = string.Format(SCMUILibraryResources.CreateBaselineDilemma_InaccessibleComponents, numInaccessibleConfigs);
                }

                MessageBoxResult diagResult = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                // Set before the answer is checked, so a Cancel also counts as asked.
                this.flagInaccessibleSubcomponents = true;
                if (diagResult != MessageBoxResult.OK)
                {
                    return false;
                }
                // The direction stays on the dilemma object for every later round of this
                // invocation, so each retry carries all earlier answers.
                this.createBaselineDilemma.inaccessibleConfigurationsInSubcomponentsDirection = "continue";
                // retry creating baseline
                CreateNewBaselines(compWCs, false);
                // False keeps the current round from logging or refreshing; the retry's completion
                // callback handles its own result.
                return false;
            }

            if (resultDTO.ConfigurationsWithUncheckedInChanges != null && !this.flagConfigurationsWithUnCheckedInChanges)
            {
                MessageBoxResult diagResult = MessageDialog.OkCancel(parent, SCMUILibraryResources.ConfirmCheckInChanges, SCMUILibraryResources.NewBaselineWarningCheckIn, MessageBoxResult.Cancel);
                this.flagConfigurationsWithUnCheckedInChanges = true;
                if (diagResult != MessageBoxResult.OK)
                {
                    return false;
                }
                // This answer goes into the pending-changes instruction rather than the
                // create-baseline handler and is sent with the next request.
                this.pendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                // retry creating baseline
                CreateNewBaselines(compWCs, false);
                return false;
            }

            if (resultDTO.ConfigurationsWithUncheckedInChangesInSubcomponents != null && !this.flagConfigurationsWithUncheckedInChangesInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;

                string message;
                if (resultDTO.ConfigurationsWithUncheckedInChangesInSubcomponents.Length == 1) {
                    message = SCMUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponent;
                } else {
                    message = SCMUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponents;
                }

                MessageBoxResult diagResult = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                this.flagConfigurationsWithUncheckedInChangesInSubcomponents = true;
                if (diagResult != MessageBoxResult.OK)
                {
                    return false;
                }

                // The subcomponent case sets its own instruction field, leaving the top-level one
                // as answered earlier.
                this.pendingChangesDilemma.Instruction.pendingChangesInSubcomponentsInstruction = "no";
                // retry creating baseline
                CreateNewBaselines(compWCs, false);
                return false;
            }

            if (resultDTO.ActiveChangeSetsInSubcomponents != null  && !this.flagActiveChangeSetsInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;

                string message;
                if (resultDTO.ActiveChangeSetsInSubcomponents.Length == 1) {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponent;
                } else {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponents;
                }

                MessageBoxResult diagResult = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                this.flagActiveChangeSetsInSubcomponents = true;
                if (diagResult != MessageBoxResult.OK)
                {
                    return false;
                }

                // Like the other continue directions, this one is read by the server on the retry
                // that follows.
                this.createBaselineDilemma.activeChangeSetsInSubcomponentsDirection = "continue";
                // retry creating baseline
                CreateNewBaselines(compWCs, false);
                return false;
            }

            if (resultDTO.NotFoundConfigurationsInSubcomponents != null && !this.flagNotFoundConfigurationsInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;

                string message;
                if (resultDTO.NotFoundConfigurationsInSubcomponents.Length == 1) {
                    message = SCMUILibraryResources.CreateBaselineDilemma_SubcomponentNotInWorkspace;
                } else {
                    message = SCMUILibraryResources.CreateBaselineDilemma_SubcomponentsNotInWorkspace;
                }

                MessageBoxResult diagResult = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                this.flagNotFoundConfigurationsInSubcomponents = true;
                if (diagResult != MessageBoxResult.OK)
                {
                    return false;
                }

                // Last confirmable case; after it, only already-asked questions or none remain.
                this.createBaselineDilemma.notFoundConfigurationsInSubcomponentsDirection = "continue";
                // retry creating baseline
                CreateNewBaselines(compWCs, false);
                return false;
            }

            // CreateBaselineComplete then goes on to process any baselines in the result.
            return true;
        }
    }
}
