/*
 * Prepares the lightweight creation dialog and creates it only after the editor presentation has
 * been loaded. GetLightWeightWorkitemCreationDialog builds editor data from the context and runs
 * FetchPresentation as a blocking operation behind a progress dialog. It creates and initializes
 * the dialog only when RunCompleted has marked the shared EditorPresentationInput as successful;
 * otherwise it returns null. The background step fetches presentation details, null-value details
 * and editor data for a new work item in turn. CreatedWorkItem reads its result from the dialog
 * made by the last call.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.workitem.ui.editors.lightweighteditor
{
    public class ProcessAwareLightWeightWorkitemUIProvider : ILightWeightWorkitemUIProvider
    {
        // need to maintain a parent reference so that the Popup doesnt get left behind the editor after the Operation Runner has completed.
        DependencyObject parent;
        /// <summary>
        /// Reset at the start of each call, so CreatedWorkItem never reports an item from a dialog
        /// made by an earlier call.
        /// </summary>
        private LightWeightWorkItemCreationDialog lightWeightWorkitemDialog;

        public Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context)
        {
            // Overload that passes no initial summary or description.
            return GetLightWeightWorkitemCreationDialog(parent, context, null, null);
        }
        public Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context, string initialSummary, string initialDescription)
        {                   
            lightWeightWorkitemDialog = null;
            this.parent = parent;
            OpenWorkItemEditorData editorData = CreateInputObject(context);
            // Fetch the presentation. This will  return false if the presentation does not exist or if the user cancels the operation.
            // we must not show the dialog in this case.
            bool isPresentationAvailable = FetchPresentation(editorData);
            if (isPresentationAvailable)
            {
                lightWeightWorkitemDialog = new LightWeightWorkItemCreationDialog(parent, editorData, initialSummary, initialDescription);
                lightWeightWorkitemDialog.InitializeEditorControl();
            }

            return lightWeightWorkitemDialog;
        }
        public WorkItemSummary CreatedWorkItem
        {
            get {
                //lightWeightWorkitemDialog could be null if "Cancel" was pressed on the dialog.
                if (lightWeightWorkitemDialog == null)
                {
                    return null;
                }
                return lightWeightWorkitemDialog.CreatedWorkitem;
            }
        }
        private Boolean FetchPresentation(OpenWorkItemEditorData editorData)
        {
            EditorPresentationInput presentationInput = new EditorPresentationInput(editorData);
            IProgressViewer viewer = new ProgressMonitorDialog(parent, WorkItemUILibraryResources.OperationInProgressMessage);
            OperationRunner<EditorPresentationInput, bool> runner = new OperationRunner<EditorPresentationInput, bool>(viewer);
            // The success flag is read right after Run, so the result depends on the blocking run
            // having reached RunCompleted by then.
            runner.IsBlocking = true;
            runner.Run(FetchPresentationInBackground, presentationInput, RunCompleted);
            return presentationInput.IsOperationSuccessful;
        }
       
        private bool FetchPresentationInBackground(EditorPresentationInput input, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "LightWeightEditorControl: Trying to fetch light weight workitem editor presentation");
            try
            {
                // The budget is 100 units: three fetch steps of 25 each, plus a final 25. When
                // there is no project area, only that final 25 is reported.
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.OperationInProgressMessage, 100);

                ProjectAreaWorkingCopy projectArea = input.Data.ProjectArea;
                String typeIdentifier = input.Data.TypeId;

                // A null project area skips every fetch, yet the method still returns true and
                // RunCompleted still marks success.
                if(projectArea != null)
                {
                    LightWeightWorkItemEditorPresentation.DefaultInstance.FetchEditorPresentationDetailsFromServer(
                         projectArea, typeIdentifier, false, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);
                    // Checking for cancellation between steps stops the run before the next server
                    // fetch once the user cancels.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    LightWeightWorkItemEditorPresentation.DefaultInstance.RetrieveNullValueDetailsFromServer(
                        projectArea, false, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);
                    ProgressMonitorUtil.CheckCancel(monitor);

                    WorkItemEditorControllerUtils.RetrieveEditorDataForNewWorkItem(input.Data, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                monitor.Worked(25);

                RTCTrace.Msg(TraceLevel.Verbose, "CreateWorkItemInEditorBinding: Exiting CreateNewWorkItemInEditorRun");
            }
            finally
            {
                // In finally, so the monitor is closed even when a fetch throws or the run is
                // cancelled.
                monitor.Done();
            }
            return true;
        }

        private void RunCompleted(EditorPresentationInput input, bool result, bool isCancelled, Exception error)
        {
            // A cancelled run leaves IsOperationSuccessful false, so no dialog is created.
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to open Light Workitem editor: " + error);
                // The error is shown to the user against the stored parent. The flag stays false,
                // so no dialog is created.
                ExceptionHandler.Handle(parent, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ERROR_WorkItemCreationFailed, error);
                return;
            }
            // Only a run that was neither cancelled nor failed reaches this line, so only such a
            // run lets the dialog be shown.
            input.IsOperationSuccessful = true;
        }

        /// <summary>
        /// TypeId is set only when the context carries a work item type; otherwise it keeps
        /// whatever the constructor gave it.
        /// </summary>
        internal static OpenWorkItemEditorData CreateInputObject(LightweightWorkItemCreationContext context)
        {
            ITeamRepository repository = context.TeamRepository;
            OpenWorkItemEditorData input = new OpenWorkItemEditorData(repository, null, -1) { ProjectArea = context.ProjectArea };

            if (context.WorkItemType != null)
            {
                input.TypeId = context.WorkItemType.Id;
            }

            return input;
        }

        /// <summary>
        /// Carries the editor data into the background operation and the success flag back out to
        /// FetchPresentation.
        /// </summary>
        private class EditorPresentationInput
        {
            internal OpenWorkItemEditorData Data { get; private set; }
            internal Boolean IsOperationSuccessful { get; set; }

            internal EditorPresentationInput(OpenWorkItemEditorData data)
            {
                Data = data;
            }
        }
    }
}
