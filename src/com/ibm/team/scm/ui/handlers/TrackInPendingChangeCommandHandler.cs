/*
 * Runs the command that starts tracking a workspace or stream in pending changes. A workspace is
 * handed straight to TrackStreamWorksapceUtil.StartTracking. A stream also needs its flow targets:
 * if the wrapper has no loaded Workspace, it is fetched inside an OperationRunner and
 * StartTrackingStream is called from the completion callback. StartTrackingStream does nothing for
 * a null stream and shows a warning instead of tracking when the stream has no flows.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackInPendingChangeCommandHandler : CommandHandler
    {
        /// <summary>
        /// The workspace or stream this command acts on; its IsStream flag picks both the execution
        /// path and the error text.
        /// </summary>
        private readonly WorkspaceWrapper wrapper;


        public TrackInPendingChangeCommandHandler(DependencyObject parent, RoutedUICommand command, WorkspaceWrapper workspaceWrapper)
            : base(parent, command)
        {
            this.wrapper = workspaceWrapper;
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUILibraryResources.TrackInPendingChanges;
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                // Picks the stream or workspace failure text and fills in the wrapper's name.
                String message = wrapper.IsStream ? SCMUILibraryResources.TRACK_STREAM_FAILED_MESSAGE : SCMUILibraryResources.TRACK_WORKSPACE_FAILED_MESSAGE; //$NON-NLS-1$
                return string.Format(message, wrapper.Name);
            }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            // Resolved once here and captured by the lambdas below, so the fetch and the tracking
            // both use the same repository.
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            DependencyObject dependencyObject = sender as DependencyObject;
            // If it is a stream (wrapper is a stream) then the described dto may not have 
            // been loaded with the flow toplogy. The topology is necessary to determine the flow
            // compatibility of streams.
            if (wrapper.IsStream)
            {
                Workspace stream = wrapper.Workspace;
                // No loaded Workspace on the wrapper means the flows are not known yet, so the
                // stream must be fetched from the server first.
                if (stream == null)
                {

                    new OperationRunner<object, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dependencyObject, SCMUILibraryResources.GetFlowTargets))
                        .Run((object nullObject, IProgressMonitor monitor) =>
                        {
                            ScmClient scmClient = ScmClient.DefaultInstance;
                            // A null DTO leaves stream null, and StartTrackingStream then returns
                            // without tracking or warning.
                            WorkspaceDTO workspaceDTO = scmClient.GetWorkspace(repository, wrapper.ItemId, monitor);
                            if (workspaceDTO != null)
                            {
                                stream = workspaceDTO.Workspace;
                            }
                            // stream will have one of two values after running this method
                            // 1. null workspace DTO could not be fetched
                            // 2. non-null workspaceDTO was fetched.   workspaceDTO.Workspace , may or may not be null
                            return null;

                        }, null,
                            (param0, param1, param2, param3) =>
                            {
                                // Runs when the operation completes, using the stream value the
                                // fetch assigned to the captured local.
                                StartTrackingStream(sender, repository, wrapper, stream);
                            }

                         );


                }
                // Runs for every stream; if stream is still null here, StartTrackingStream returns
                // at once.
                StartTrackingStream(sender, repository, wrapper, stream);
            }
            else
            {
                // Workspaces need no flow check, so tracking starts directly.
                TrackStreamWorksapceUtil.StartTracking(sender, dependencyObject, repository, wrapper.ItemId, wrapper.IsStream);
            }
        }

        /// <summary>
        /// Tracking a stream needs at least one flow target. A stream with none gets a warning
        /// naming it instead of tracking.
        /// </summary>
        private void StartTrackingStream(object sender, ITeamRepository repository, WorkspaceWrapper wrapper, Workspace stream)
        {
            // No stream could be loaded, so there is nothing to check or track.
            if (stream == null)
            {
                return;
            }
            // A null Flows array counts the same as an empty one.
            if (stream.Flows == null || stream.Flows.Length == 0)
            {
                String message = String.Format(SCMUILibraryResources.ShowInPcError_MSG, wrapper.Name);
                MessageBox.Show(message, SCMUILibraryResources.ShowInPcStreamWithNoFlowTargetTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, repository, wrapper.ItemId, wrapper.IsStream);
        }
    }

}
