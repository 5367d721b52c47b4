/*
 * Shows a properties dialog for the baseline given at construction after fetching its data from
 * the repository in the background. PerformExecute pairs a progress dialog with an
 * OperationRunner: the run delegate asks the filesystem client for that one baseline, and the
 * completion delegate either ignores cancellation, reports an error under ActionTitle and
 * ErrorMessage, or opens the dialog with the fetched DTO.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{

    /// <summary> 
    /// Handles the Baseline Properties command which opens a Baseline Properties Dialog.
    /// </summary>
    public class BaselinePropertiesHandler : CommandHandler
    {
        private readonly BaselineWrapper baselineWrapper;

        /// <summary>
        /// The base handler gets no parent control; the dialog later uses whatever ParentControl
        /// the base provides.
        /// </summary>
        public BaselinePropertiesHandler(BaselineWrapper baselineWrapper)
            : base(null, SCMUILibraryCommands.BaselineProperties)
        {
            this.baselineWrapper = baselineWrapper;
        }

        #region implements


        public override string ActionTitle
        {
            get
            {
                return SCMUILibraryResources.BaselinePropertiesBinding_error_title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.BaselinePropertiesBinding_error_message;
            }
        }

        #endregion

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES);
            OperationRunner<BaselineWrapper, com.ibm.team.filesystem.rest.client.core.BaselineDTO> operationRunner = new OperationRunner<BaselineWrapper, com.ibm.team.filesystem.rest.client.core.BaselineDTO>(progressViewer);

            OperationRunner<BaselineWrapper, com.ibm.team.filesystem.rest.client.core.BaselineDTO>.RunWithProgress run = new OperationRunner<BaselineWrapper, com.ibm.team.filesystem.rest.client.core.BaselineDTO>.RunWithProgress((input, monitor) =>
             {
                 // The 10 units of work are all handed to the sub-monitor given to GetBaselines.
                 monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES, 10);
                 try
                 {
                     // Exactly one item id is requested, which is why the result is read from
                     // index 0.
                     ParmsGetBaselines parms = new ParmsGetBaselines() { repositoryUrl = input.RepositoryURL, baselineItemIds = new string[] { input.BaselineItemId }, refresh = true };

                     GetBaselinesDTO result = FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 10));

                     return result.BaselinesInRepository[0];
                 }
                 finally
                 {
                     // Done runs in finally, so progress ends even when the request throws.
                     monitor.Done();
                 }
             });

            operationRunner.Run(run, baselineWrapper, new OperationRunner<BaselineWrapper, com.ibm.team.filesystem.rest.client.core.BaselineDTO>.RunCompleted((input, result, cancelled, error) =>
                {
                    // A cancelled run shows nothing, not even an error.
                    if (cancelled)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        ExceptionHandler.HandleException(ActionTitle, ErrorMessage, error);
                    }
                    else
                    {
                        BaselinePropertiesDialog dialog = new BaselinePropertiesDialog(ParentControl, result);
                        dialog.ShowDialog();
                    }
                }));
        }


    }
}
