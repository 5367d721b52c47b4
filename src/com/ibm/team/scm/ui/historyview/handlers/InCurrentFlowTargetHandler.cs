/*
 * Finds the workspace that the file's own workspace currently flows to or from, then shows the
 * same file's history in that workspace. PerformExecute takes the file from the view's current
 * ChangeSetsFromFile input. On a background runner it resolves the target id, first from component
 * sync data and otherwise from a server lookup of the source workspace's flow entries, and then
 * loads the target's details. The completion callback either reports an error, warns that no flow
 * target exists, or rebuilds the file on the target and shows it. EvaluateCanExecute does a
 * similar resolution from locally held DTOs only.
 */
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Shows the same file's history in the workspace that is the current incoming or outgoing flow
    /// target of the file's workspace. The incoming flag picks the direction once, at construction.
    /// </summary>
    public class InCurrentFlowTargetHandler : CommandHandler {
        /// <summary>
        /// The view supplies the current input, owns the progress dialog and receives the rebuilt
        /// history. It is also passed to the base.
        /// </summary>
        private readonly HistoryView historyView;
        /// <summary>
        /// Read by the command choice, the messages, the progress text and every target lookup. It
        /// is never changed after construction.
        /// </summary>
        private readonly bool incoming;


        /// <summary>
        /// The base command follows the flag, so covering both directions takes one instance per
        /// direction.
        /// </summary>
        public InCurrentFlowTargetHandler(HistoryView historyView, bool incoming)
            : base(historyView, incoming ? HistoryCommands.InCurrentIncomingFlowTarget : HistoryCommands.InCurrentOutgoingFlowTarget)
        {
            this.historyView = historyView;
            this.incoming = incoming;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.InCurrentFlowTargetBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The error title is shared by both directions, and only the message differs.
                if (!incoming)
                {
                    return ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_error_message;
                }
                else
                {
                    return ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_error_message;
                }

            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            // A null input or any other input type makes execution do nothing.
            ChangeSetsFromFile input = historyView.GetCurrentInput() as ChangeSetsFromFile;
            if (input != null) {
                Wrapper w = input.Wrapper;
                // Wrappers that are not file wrappers are ignored without any message.
                if (w is FileItemWrapper) {
                    FileItemWrapper fwrapper = w as FileItemWrapper;
                    ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title);
                    // The runner takes no input object (null is passed below) and hands a
                    // WorkspaceDetailsDTO, possibly null, to the completion delegate.
                    OperationRunner<object, WorkspaceDetailsDTO> runner = new OperationRunner<object, WorkspaceDetailsDTO>(monitorDialog);
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                        // Ten units in all: five for looking up the flow target and five for
                        // loading that target's details. Each path that skips a lookup reports its
                        // five units by hand so the total stays at ten.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_progress_message : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_progress_message, 10);
                        try {
                            // targetRepoUrl can only be set from component sync data. The server
                            // fallback fills in just the item id.
                            string targetItemId = null, targetRepoUrl = null;
                            // The component's sync data is tried first, and it may also give a
                            // target repository URL.
                            if (fwrapper.ComponentWrapper != null && fwrapper.ComponentWrapper.DescribingDTO != null) {
                                ComponentSyncDTO dto = fwrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
                                // Example: with incoming true, TargetIncomingWorkspaceItemId and
                                // TargetIncomingRepositoryUrl are read. A null or empty id here
                                // sends the code to the server lookup below.
                                targetItemId = incoming ? dto.TargetIncomingWorkspaceItemId : dto.TargetOutgoingWorkspaceItemId;
                                targetRepoUrl = incoming ? dto.TargetIncomingRepositoryUrl : dto.TargetOutgoingRepositoryUrl;
                            }
                            // The default client instance serves both server calls in this
                            // delegate.
                            FilesystemClient client = FilesystemClient.DefaultInstance;
                            if (string.IsNullOrEmpty(targetItemId)) {
                                // Fallback: reads the source workspace's flow entries and takes
                                // the first one marked current for this direction.
                                WorkspaceDetailsDTO wDTO = client.GetWorkspaceDetails(fwrapper.RepositoryURL, fwrapper.WorkspaceId, false, true, new SubProgressMonitor(monitor, 5));
                                // A null details object or a missing flow-entry array leaves the
                                // target id null, which ends in the no-flow-target warning.
                                if (wDTO != null && wDTO.FlowEntries != null) {
                                    // Array.Find returns the first match or null. If several
                                    // entries are flagged current for the direction, only the
                                    // first one is used.
                                    WorkspaceFlowEntryDTO flowEntry = Array.Find(wDTO.FlowEntries, dto => { return incoming ? dto.CurrentIncomingFlow : dto.CurrentOutgoingFlow; });
                                    if (flowEntry != null) {
                                        targetItemId = flowEntry.WorkspaceItemId;
                                    } else {
                                        monitor.Worked(5);
                                    }
                                } else {
                                    monitor.Worked(5);
                                }
                            } else {
                                // The component data already gave the target, so the source
                                // lookup's five units are counted here instead.
                                monitor.Worked(5);
                            }
                            // Reached with an empty id either when neither source gave a target or
                            // when the matching flow entry had an empty WorkspaceItemId.
                            if (string.IsNullOrEmpty(targetItemId)) {
                                RTCTrace.Msg(TraceLevel.Error, "Not able to find the flow target");
                                // A null result tells the completion callback to show the
                                // no-flow-target warning, not an error.
                                return null;
                            }
                            if (string.IsNullOrEmpty(targetRepoUrl)) {
                                // When no repository URL was found for the target, the file's own
                                // repository is assumed.
                                targetRepoUrl = fwrapper.RepositoryURL;
                            }
                            // Unlike the source lookup, this call passes false as its fourth
                            // argument. Its result, which may be null, becomes the value given to
                            // the completion delegate.
                            return client.GetWorkspaceDetails(targetRepoUrl, targetItemId, false, false, new SubProgressMonitor(monitor, 5));
                        }
                        finally {
                            // Runs on every exit, including the early null return and any
                            // exception thrown by the server calls.
                            monitor.Done();
                        }
                    },
                    null,
                    delegate(object nullObj, WorkspaceDetailsDTO result, bool isCancelled, Exception error) {
                        // A cancelled run shows nothing, not even the no-flow-target warning.
                        if (isCancelled) return;
                        if (error != null) {
                            // Exceptions from either server call arrive here and are shown with
                            // the shared title and the message for this direction.
                            com.ibm.team.foundation.ui.ExceptionHandler.Handle(ActionTitle, ErrorMessage, error);
                        } else {
                            if (result == null) {
                                // The warning text depends on whether the source is a stream. It
                                // defaults to a workspace message when no workspace data is
                                // loaded.
                                bool stream = false;
                                if (fwrapper.ComponentWrapper != null && fwrapper.ComponentWrapper.WorkspaceWrapper != null && fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO != null) {
                                    // Sync data exposes IsStream. Any other describing DTO is read
                                    // as WorkspaceDetailsDTO and its Stream property is used.
                                    if (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO is WorkspaceSyncDTO) {
                                        WorkspaceSyncDTO wsDTO = fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
                                        stream = wsDTO.IsStream;
                                    } else {
                                        WorkspaceDetailsDTO wDTO = fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceDetailsDTO;
                                        stream = wDTO.Stream;
                                    }
                                }
                                if (stream) {
                                    MessageDialog.Warn(ActionTitle, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_noflow_message_for_stream : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_noflow_message_for_stream);
                                } else {
                                    MessageDialog.Warn(ActionTitle, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_noflow_message : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_noflow_message);
                                }
                            } else {
                                // The file is rebuilt on the target workspace with the same
                                // component, item and state ids, so the history shown is the
                                // file's history in the target.
                                WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(result.RepositoryURL, result.ItemId, result.Name, null, null, result.Stream);
                                // Only the component id and name come from the source. The
                                // workspace is replaced by the target built above, and the last
                                // argument is null.
                                ComponentWrapper componentWrapper = new ComponentWrapper(workspaceWrapper, fwrapper.ComponentId, fwrapper.ComponentWrapper.ComponentName, null);
                                // The item id, name and state id are copied from the source file
                                // wrapper, so the same file is identified in the target workspace.
                                ChangeSetsFromFile changeSetInput = new ChangeSetsFromFile(new FileItemWrapper(componentWrapper, fwrapper.FileItemId, fwrapper.Name, fwrapper.FileItemStateId, null));
                                // The rebuilt input goes back to the same view that supplied the
                                // original input.
                                historyView.ShowHistory(changeSetInput);
                            }
                        }
                    });
                }
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Starts false, so any check below that fails leaves the command disabled.
            bool value = false;
            // The command can only be enabled while the view's result list is active.
            if (historyView.IsResultListActive()) {
                IHistoryInput input= historyView.GetCurrentInput();
                if (input is ChangeSetsFromFile) {
                    ChangeSetsFromFile chInput = input as ChangeSetsFromFile;
                    // Inputs that show everything in the repository are excluded, and only
                    // per-workspace file history qualifies.
                    if (!chInput.ShowAllInRepository) {
                        Wrapper w = chInput.Wrapper;
                        if (w is FileItemWrapper) {
                            FileItemWrapper wrapper = w as FileItemWrapper;
                            // Needs at least one piece of descriptive data, on the component or on
                            // its workspace, to resolve a target without a server call.
                            if (wrapper.ComponentWrapper != null && 
                                    !(wrapper.ComponentWrapper.DescribingDTO == null && (wrapper.ComponentWrapper.WorkspaceWrapper == null || wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO == null)))
                            {
                                string targetItemId = null;
                                if (wrapper.ComponentWrapper.DescribingDTO != null) {
                                    // As in PerformExecute, the component's sync data is tried
                                    // first.
                                    ComponentSyncDTO dto = wrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
                                    targetItemId = incoming ? dto.TargetIncomingWorkspaceItemId : dto.TargetOutgoingWorkspaceItemId;
                                }
                                // Unlike PerformExecute, the fallback reads the workspace's
                                // locally held DTO and makes no server call.
                                if (string.IsNullOrEmpty(targetItemId) && wrapper.ComponentWrapper.WorkspaceWrapper != null && wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO != null) {
                                    if (wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO is WorkspaceSyncDTO) {
                                        WorkspaceSyncDTO dto = wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
                                        targetItemId = incoming ? dto.TargetIncomingWorkspaceItemId : dto.TargetOutgoingWorkspaceItemId;
                                    } else {
                                        WorkspaceDetailsDTO wDTO = wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceDetailsDTO;
                                        if (wDTO.FlowEntries != null) {
                                            // Example: incoming is true, the component sync target
                                            // is empty, and the entries are [A not current, B with
                                            // CurrentIncomingFlow]. The loop stops at B, matching
                                            // the Array.Find in PerformExecute. If B equals the
                                            // file's own workspace item id, the command stays
                                            // disabled.
                                            foreach (WorkspaceFlowEntryDTO flowEntry in wDTO.FlowEntries) {
                                                if (incoming && flowEntry.CurrentIncomingFlow) {
                                                    targetItemId = flowEntry.WorkspaceItemId;
                                                    break;
                                                } else if (!incoming && flowEntry.CurrentOutgoingFlow) {
                                                    targetItemId = flowEntry.WorkspaceItemId;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Enabled only when a target exists, differs from the file's own
                                // workspace, and the file's workspace is not a stream.
                                value = !string.IsNullOrEmpty(targetItemId) && !wrapper.ComponentWrapper.WorkspaceWrapper.ItemId.Equals(targetItemId) && !wrapper.ComponentWrapper.WorkspaceWrapper.IsStream;
                            }
                        }
                    }
                }
            }
            // Nothing is cached, so every query repeats the whole resolution against the current
            // input.
            return value;
        }
    }
}
