/*
 * Turns sandbox external-change listening on or off in the filesystem client whenever that SCM
 * preference changes. The constructor subscribes to the default ScmEventMediator, and each
 * instance constructed adds its own subscription. For a matching event, the handler runs either
 * EnableSandboxListening or DisableSandboxListening through an OperationRunner, with progress
 * shown in the Visual Studio status bar, and then finishes the progress viewer.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
    class SandboxExternalChangesListenerHandle
    {

        public SandboxExternalChangesListenerHandle()
        {
            ScmEventMediator.DefaultInstance.ScmPreferencesChanged += ScmPreferencesChanged;
        }
        private void ScmPreferencesChanged(object sender, ScmPreferencesEventArgs e)
        {
            // Events for every other preference type are ignored.
            if (e.PreferenceType.Equals(ScmPreferenceType.ENABLE_SANDBOX_EXTERNAL_CHANGE_LISTENING))
            {
                // The viewer is bound to the dispatcher of the thread that raised the event.
                VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.Sync_External_Changes);
                OperationRunner<object, object> operationRunner =
                    new OperationRunner<object, object>(progressViewer);
                operationRunner.IsBlocking = true;
                // e.Value true enables listening and false disables it; the monitor from the
                // runner is passed to the client call.
                if (e.Value)
                {
                    operationRunner.Run(
                        delegate(object obj, IProgressMonitor monitor)
                        {
                            com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.EnableSandboxListening(monitor);
                            return null;
                        }, null, null);
                }
                else
                {
                    operationRunner.Run(
                        delegate(object obj, IProgressMonitor monitor)
                        {
                            com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.DisableSandboxListening(monitor);
                            return null;
                        }, null, null);
                }
                // Runs after either branch, so the status bar progress is finished for both enable
                // and disable.
                progressViewer.Finish(false);


            }
        }
    }
}
