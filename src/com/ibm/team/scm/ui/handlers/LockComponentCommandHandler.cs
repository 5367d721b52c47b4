/*
 * Locks one component, either directly in a stream or, when its owner is a workspace, in the
 * stream that workspace currently flows out to. The component, workspace and repository identity
 * are captured once in a constructor, from a tree selection or a ComponentWrapper, and every later
 * step reads those fields. For a stream, PerformExecute runs one blocking background lock. For a
 * workspace, it first fetches the outgoing-flow stream through
 * LockStreamOfWorkspaceCommandHandler.GetOutgoingFlowStream, asks the user to confirm, then runs a
 * second blocking lock. Each completion callback reports errors and, on success, raises
 * stream-refresh and lock-changed events plus a pending-changes sync; subclasses choose hierarchy
 * locking through IsLockHierarchy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    public class LockComponentCommandHandler : CommandHandler
    {
        /// <summary>
        /// These identifiers are assigned only in a constructor; if the tree selection is not a
        /// ComponentWorkingCopy, or reading it throws part way, the ones not yet assigned stay null
        /// and isStream stays false, so execution would take the workspace path.
        /// </summary>
        private readonly string repositoryUrl;
        private readonly string componentId;
        private readonly string componentName;
        private readonly string workspaceId;
        private readonly string workspaceName;

        // true if the component is being locked from a stream
        private readonly bool isStream;

        /// <summary>
        /// Protected so a subclass can pass its own command, as the hierarchy handler does, while
        /// reusing the same selection reading.
        /// </summary>
        protected LockComponentCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            TreeItem treeItem = (TreeItem)parentUI.SelectedItem;
            Object handle = treeItem.Handle;

            if (handle is ComponentWorkingCopy)
            {
                try
                {
                    ComponentWorkingCopy component = handle as ComponentWorkingCopy;
                    componentId = component.ItemId;
                    componentName = component.Name;
                    repositoryUrl = component.Repository.ConnectionInfo.RepositoryURI;
                    workspaceId = component.Parent.ItemId;
                    workspaceName = component.Parent.Name;
                    // This flag alone decides in PerformExecute whether the component is locked in
                    // its owner directly or in the owner's outgoing-flow stream.
                    isStream = component.Parent.Stream;
                }
                catch (Exception e)
                {
                    // The failure is only traced, so the handler is still built and its fields may
                    // be incomplete.
                    RTCTrace.Msg(TraceLevel.Error, "LockComponentCommandHandler::LockComponentCommandHandler() error " + e);
                }
            }
        }

        public LockComponentCommandHandler(TreeView parentUI)
            : this(parentUI, SCMUILibraryCommands.LockComponent)
        { }

        /// <summary>
        /// Builds the handler from a ComponentWrapper instead of a tree selection, always with the
        /// plain LockComponent command, so no subclass hook changes the command here.
        /// </summary>
        public LockComponentCommandHandler(DependencyObject parentUI, ComponentWrapper component)
            : base(parentUI, SCMUILibraryCommands.LockComponent)
        {
            componentId = component.ComponentId;
            componentName = component.ComponentName;
            repositoryUrl = component.RepositoryURL;
            workspaceId = component.WorkspaceId;
            workspaceName = component.WorkspaceWrapper.Name;
            isStream = component.WorkspaceWrapper.IsStream;
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.LOCK_COMPONENT_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // Also used as the title of the warning shown when a workspace has no stream to
                // lock.
                return string.Format(SCMUILibraryResources.LOCK_COMPONENT_FAILED_MESSAGE, componentName);
            }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            if (isStream)
            {
                LockComponentInStream();
            }
            else
            {
                LockComponentInStreamOfWorkspace();
            }
        }

        /// <summary>
        /// Read by LockComponent to fill lockComponentHierarchy; false here, so only the single
        /// component is requested.
        /// </summary>
        protected virtual bool IsLockHierarchy()
        {
            return false;
        }

        private void LockComponentInStream()
        {
            // Lock the component in the stream now
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_TITLE);
            OperationRunner<Object, LockResourcesResultDTO> operationRunner = new OperationRunner<object, LockResourcesResultDTO>(progressDialog);
            operationRunner.IsBlocking = true;
            // The null input is handed to the worker and then, with the result, the cancel flag
            // and any error, to LockComponentInStreamComplete.
            operationRunner.Run(LockComponentInStream, null, LockComponentInStreamComplete);
        }

        private LockResourcesResultDTO LockComponentInStream(Object input, IProgressMonitor monitor)
        {
            // All 10 units go to one SubProgressMonitor, and the finally block closes the monitor
            // even when the lock throws or is cancelled.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_COMPONENT_TITLE, 10);
            try
            {
                // On this path the owner is itself the stream, so workspaceId is passed as the
                // stream id.
                return LockComponent(componentId, workspaceId, repositoryUrl, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void LockComponentInStreamComplete(Object componentWC, LockResourcesResultDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_FAILED_TITLE, string.Format(SCMUILibraryResources.LOCK_COMPONENT_FAILED_MESSAGE, componentName), error);
                }
                else if (!isCancelled && !result.Cancelled)
                {
                    // Reached only when there is no error and neither the runner nor the server
                    // result reports cancellation; result is read only after error is known to be
                    // null.
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                    LockComponentComplete(repository, workspaceId);
                }
            }
            catch (Exception e)
            {
                // Any exception here, including one from the error dialog or the event handlers,
                // is only traced so it does not escape the callback.
                RTCTrace.Msg(TraceLevel.Warning, "LockComponentCommandHandler::LockComponentInStreamComplete error " + e);
            }
        }

        /// <summary>
        /// First of two blocking stages; the lock itself starts only from
        /// StreamForWorkspaceFetched, after the stream is known and the user agrees.
        /// </summary>
        private void LockComponentInStreamOfWorkspace()
        {
            // fetch the stream first
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_TITLE);
            OperationRunner<Object, WorkspaceDetailsDTO> operationRunner = new OperationRunner<object, WorkspaceDetailsDTO>(progressDialog);
            operationRunner.IsBlocking = true;
            operationRunner.Run(FetchStreamForWorkspaceContainingComponent, null, StreamForWorkspaceFetched);
        }

        private WorkspaceDetailsDTO FetchStreamForWorkspaceContainingComponent(Object input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_COMPONENT_TITLE, 10);
            try
            {
                // Returns null when the workspace has no current outgoing flow to a stream, which
                // StreamForWorkspaceFetched turns into a warning.
                return LockStreamOfWorkspaceCommandHandler.GetOutgoingFlowStream(repositoryUrl, workspaceId, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void StreamForWorkspaceFetched(Object input, WorkspaceDetailsDTO streamDTO, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_FAILED_TITLE, string.Format(SCMUILibraryResources.ERROR_FETCHING_STREAM_FOR_WORKSPACE, workspaceName), error);
                }
                else if (streamDTO != null)
                {
                    // The lock stage starts only when the user answers OK; Cancel simply ends the
                    // command.
                    if (PromptOkCancel(SCMUILibraryResources.LOCK_COMPONENT_TITLE, string.Format(SCMUILibraryResources.PROMPT_TO_LOCK_COMPONENT_OF_WORKSPACE_IN_STREAM, workspaceName, streamDTO.Name, componentName)))
                    {
                        LockComponentInStreamOfWorkspace(streamDTO);
                    }
                }
                else if (!isCancelled)
                {
                    // Shown only when the fetch neither failed nor was cancelled but found no
                    // stream.
                    MessageDialog.Warn(ParentControl, ErrorMessage, string.Format(SCMUILibraryResources.NO_STREAM_TO_LOCK, workspaceName));
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "LockComponentCommandHandler::StreamForWorkspaceFetched error " + e);
            }
        }

        private bool PromptOkCancel(string title, string message)
        {
            // OK is passed as the default button, and the method returns true only for an OK
            // answer.
            MessageBoxResult result = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.OK);
            return result == MessageBoxResult.OK;
        }

        private void LockComponentInStreamOfWorkspace(WorkspaceDetailsDTO streamDTO)
        {
            // Lock the component in the stream now
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_TITLE);
            OperationRunner<WorkspaceDetailsDTO, LockResourcesResultDTO> operationRunner = new OperationRunner<WorkspaceDetailsDTO, LockResourcesResultDTO>(progressDialog);
            operationRunner.IsBlocking = true;
            // The fetched stream is the runner input, so both the worker and the completion
            // callback receive it.
            operationRunner.Run(LockComponentInStreamOfWorkspace, streamDTO, LockComponentInStreamOfWorkspaceComplete);
        }

        private LockResourcesResultDTO LockComponentInStreamOfWorkspace(WorkspaceDetailsDTO streamDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LOCK_COMPONENT_TITLE, 10);
            try
            {
                // The stream's own repository URL is used, because the flow target may live in a
                // different repository than the workspace.
                return LockComponent(componentId, streamDTO.ItemId, streamDTO.RepositoryURL, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void LockComponentInStreamOfWorkspaceComplete(WorkspaceDetailsDTO streamDTO, LockResourcesResultDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(ParentControl, SCMUILibraryResources.LOCK_COMPONENT_FAILED_TITLE, string.Format(SCMUILibraryResources.LOCK_COMPONENT_FAILED_MESSAGE, componentName), error);
                }
                else if (!isCancelled && !result.Cancelled)
                {
                    // The repository is looked up by the stream's URL for the same reason as in
                    // the worker.
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(streamDTO.RepositoryURL);
                    LockComponentComplete(repository, streamDTO.ItemId);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "LockComponentCommandHandler::LockComponentInStreamOfWorkspaceComplete error " + e);
            }
        }

        /// <summary>
        /// The parameters shadow the fields, so callers choose whether the owner or the fetched
        /// stream is locked.
        /// </summary>
        private LockResourcesResultDTO LockComponent(string componentId, string streamId, string repositoryUrl, IProgressMonitor monitor)
        {
            // Checking before building the request means a cancelled monitor never sends a lock
            // request.
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }

            ParmsLock[] locks = new ParmsLock[1];
            locks[0] = new ParmsLock();

            locks[0].workspace = new ParmsWorkspace();
            locks[0].workspace.repositoryUrl = repositoryUrl;
            locks[0].workspace.workspaceItemId = streamId;
            locks[0].componentItemId = componentId;
            // For example, the hierarchy subclass returns true here, so the same single entry asks
            // the server to lock the component hierarchy.
            locks[0].lockComponentHierarchy = IsLockHierarchy();

            var parms = new ParmsLockResources();
            parms.locks = locks;

            return FilesystemClient.DefaultInstance.LockResources(parms, monitor);
        }

        private void LockComponentComplete(ITeamRepository repository, string streamId)
        {
            ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, streamId);
            // The refresh uses the locked stream, but this event uses workspaceId in both paths:
            // on the stream path streamId already equals workspaceId, and on the workspace path it
            // is the selected workspace, not the fetched stream.
            ScmEventMediator.DefaultInstance.OnComponentLockedOrUnlocked(this, repository, (isStream ? streamId : workspaceId), componentId);

            PendingChangesSynchronizer.RaiseSyncCacheEvent();
        }
    }
}
