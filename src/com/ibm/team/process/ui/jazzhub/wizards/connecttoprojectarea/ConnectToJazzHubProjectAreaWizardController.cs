using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.jazzhub;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.client.internalimpl.jazzhub;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.jazzhub;

namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    /// <summary>
    /// Wizard that signs in to the hosted service (page 1), fetches the user's projects there, lets
    /// the user pick them (page 2) and connects and disconnects the project areas the wizard data
    /// holds once the wizard finishes. It shares one
    /// ConnectToJazzHubProjectAreaWizardData with its pages.
    /// </summary>
    public class ConnectToJazzHubProjectAreaWizardController : WizardControllerWithOperationRunner
    {
        private ConnectToJazzHubProjectAreaWizardData data;

        public ConnectToJazzHubProjectAreaWizardController(DependencyObject parent)
            : base(parent, ProcessUIResources.MANAGE_JAZZHUB_PROJECTS_TITLE)
        {
            this.data = new ConnectToJazzHubProjectAreaWizardData();
            this.WizardData = data;
        }

        public override Page CreateFirstPage()
        {
            return new ConnectToJazzHubProjectAreaPage1(this);
        }

        /// <summary>
        /// Page 1 signs in and fetches the projects; page 2 picks the projects to connect and is
        /// the last page.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            if (currentPage is ConnectToJazzHubProjectAreaPage1)
            {
                return new ConnectToJazzHubProjectAreaPage2(this);
            }
            return null;
        }

        /// <summary>
        /// When a connection to the hosted service exists already, page 1 starts from its
        /// information and the connection counts as in use, so its user can't be changed.
        /// </summary>
        public void CheckForExistingJazzHubConnections()
        {
            foreach (ITeamRepository connection in JazzHubConnectionClient.DefaultInstance.GetJazzHubConnnections())
            {
                if (connection != null && connection.ConnectionInfo != null)
                {
                    data.NewJazzHubConnectionInfo = new JazzHubConnectionInfo(connection.ConnectionInfo);
                    data.JazzHubConnectionInUse = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Fetches the projects of the logged in user from the hosted connection, blocking, into
        /// the wizard data. A failure sets ErrorFetchingProjects and is reported to the user.
        /// </summary>
        public void FetchProjectAreas(ITeamRepository jazzHubConnection, IProgressViewer viewer)
        {
            data.ErrorFetchingProjects = false;
            OperationRunner<ITeamRepository, List<ProjectAreaRepositoryInfo>> runner =
                new OperationRunner<ITeamRepository, List<ProjectAreaRepositoryInfo>>(viewer);
            runner.IsBlocking = true;
            runner.Run(GetProjectAreasForUser, jazzHubConnection, ProjectAreasFetched);
        }

        private List<ProjectAreaRepositoryInfo> GetProjectAreasForUser(ITeamRepository jazzHubConnection, IProgressMonitor monitor)
        {
            return JazzHubRestClient.DefaultInstance.GetProjectAreasForUser(jazzHubConnection, monitor);
        }

        private void ProjectAreasFetched(ITeamRepository jazzHubConnection, List<ProjectAreaRepositoryInfo> projects, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                data.ErrorFetchingProjects = true;
                if (error != null)
                {
                    ExceptionHandler.Handle(Parent, DialogTitle, ProcessUIResources.ERROR_FETCHING_PROCESS_AREAS_MESSAGE, error);
                }
                return;
            }
            data.JazzHubProjectAreas.Clear();
            if (projects != null)
            {
                data.JazzHubProjectAreas.AddRange(projects);
            }
        }

        /// <summary>
        /// A password the user chose not to save is dropped from the connection information when
        /// the wizard is left.
        /// </summary>
        public void ResetPasswordIfNoSaveOption()
        {
            if (data.NewJazzHubConnectionInfo != null && !data.NewJazzHubConnectionInfo.SavePassword)
            {
                data.NewJazzHubConnectionInfo.Password = null;
            }
            if (data.SelectedJazzHubConnection != null && data.SelectedJazzHubConnection.Handle != null
                && !data.SelectedJazzHubConnection.Handle.ConnectionInfo.SavePassword)
            {
                data.SelectedJazzHubConnection.Handle.ConnectionInfo.Password = null;
            }
        }

        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.CONNECT_TO_PROJECT_AREA_MESSAGE, 100);
            try
            {
                monitor.Worked(50);
                ProcessFactory.GetProcessClient().ConnectProjectAreas(data.ProjectAreasToConnect);
                foreach (ProjectAreaRepositoryInfo project in data.ProjectAreasToDisconnect)
                {
                    ProcessFactory.GetProcessClient().DisconnectProjectArea(project.RepositoryUri, project.ItemId);
                }
                return null;
            }
            finally
            {
                monitor.Worked(50);
                monitor.Done();
            }
        }
    }
}
