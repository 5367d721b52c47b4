/*
 * Opens the new-work-item wizard as a modal dialog and, when the user finishes it, opens a web
 * editor on a create-work-item URL for the chosen project area and type. The URL includes a
 * timestamp read from the repository server through an operation runner with a hidden progress
 * viewer. The server time is reformatted by the date label provider before it goes into the URL.
 * Errors while building or opening the URL are traced as warnings.
 */
using System;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.workitem.ui.wizards.newworkitem
{
    public class NewWorkItemUtil
    {
        public static void CreateNewWorkItem(DependencyObject parent, ProjectAreaWorkingCopy projectArea)
        {
            NewWorkItemWizardMain main = new NewWorkItemWizardMain(parent, projectArea);

            WPFUtil.ShowModalDialog(main);

            // DialogResult is a nullable bool; only an explicit true goes on to create a work
            // item, so a null or false result creates nothing.
            if (main.DialogResult != null && (bool)main.DialogResult)
            {
                ProjectAreaWorkingCopy selectedProjectArea = main.ProjectArea;
                // The type comes from the wizard context, which was copied into the window when
                // the wizard returned.
                string typeId = main.Type.Identifier;
                CreateWorkItem(selectedProjectArea, typeId);
            }
        }
        
        /// <summary>
        /// Same flow, but the wizard starts restricted to the given repository and with no preset
        /// project area.
        /// </summary>
        public static void CreateNewWorkItem(DependencyObject parent, ITeamRepository repository)
        {
            NewWorkItemWizardMain main = new NewWorkItemWizardMain(parent,
                                                                  repository);

            WPFUtil.ShowModalDialog(main);

            if (main.DialogResult != null && (bool)main.DialogResult)
            {
                ProjectAreaWorkingCopy selectedProjectArea = main.ProjectArea;
                string typeId = main.Type.Identifier;
                CreateWorkItem(selectedProjectArea, typeId);
            }
        }

        private static void CreateWorkItem(ProjectAreaWorkingCopy projectArea, string typeId)
        {
            IProgressViewer progressViewer = new HiddenProgressViewer();
            OperationRunner<ProjectAreaWorkingCopy, string> operationRunner = new OperationRunner<ProjectAreaWorkingCopy, string>(
             progressViewer);

            // GetTimeFromRepository runs with projectArea as its input. The callback receives that
            // input, the timestamp, a cancel flag and an error value; on cancel, no editor is
            // opened.
            operationRunner.Run(GetTimeFromRepository, projectArea, (projectAreaWorkingCopy, timeStamp, isCancelled, error) =>
            {
                if (isCancelled)
                {
                    return;
                }
                try
                {
                    // The timestamp becomes part of the create URL together with the area and type
                    // id.
                    var location = WorkItemWebUrl.GetCreateWorkItemWebUrl(projectAreaWorkingCopy, typeId, timeStamp);
                    WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemInWebEditor(location);
                }
                catch (Exception e)
                {
                    // Failures are only written to the trace and are not shown to the user.
                    RTCTrace.Msg(TraceLevel.Warning, "NewWorkItemUtil::CreateWorkItem: error " + e);
                }
            });
        }

        private static string GetTimeFromRepository(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Begins 10 units of work with an empty task name.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 10);

            try
            {
                // The server time comes back as an object and is cast to a string. DateTime.Parse
                // reads it using the current culture, and DateLabelProvider then formats it into
                // the timestamp.
                string timeStamp = (string)WorkItemClient.DefaultInstance.GetTime(projectArea.Parent, monitor);
                DateTime dt = DateTime.Parse(timeStamp);
                return DateLabelProvider.GetTimeStamp(dt);
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
