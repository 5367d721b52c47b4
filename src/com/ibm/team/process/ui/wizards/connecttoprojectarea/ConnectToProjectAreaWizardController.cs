/*
 * Drives the connect-to-project-area wizard: it owns the shared wizard data, picks the first and
 * next pages, records every page it creates, and on finish connects and disconnects the queued
 * project areas. With a preselected repository the wizard starts at Fn2. Otherwise it starts at
 * Fn1, which leads to Fn0 when a new connection is requested and to Fn2 otherwise; Fn0 then leads
 * to Fn2. Each page reads the same data object through WizardData. Cleanup forwards to each
 * recorded page, so Fn0 drops its repository event subscriptions.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui.resources;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Controls;
using com.ibm.team.process.client;
using com.ibm.team.process;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    class ConnectToProjectAreaWizardController : WizardControllerWithOperationRunner
    {
        private ConnectToProjectAreaWizardData data;
        /// <summary>
        /// Stays false unless RunOperation completes without throwing; callers read it after Show
        /// returns.
        /// </summary>
        public bool IsSuccessfulReturn;

        /// <summary>
        /// Every page returned by CreateFirstPage or CreateNextPage is kept here, because each one
        /// needs Cleanup called when the wizard ends.
        /// </summary>
        private readonly List<RTCPage> _createdPages = new List<RTCPage>();

        public ConnectToProjectAreaWizardController(DependencyObject parent)
            : base(parent, ProcessUIResources.CONNECT_TO_PROJECT_AREA_TITLE)
        {
            this.data = new ConnectToProjectAreaWizardData();
            // Pages cast WizardData back to this type, so sharing this one instance is what lets
            // pages pass the selected repository and project lists to each other.
            this.WizardData = data;
            this.IsSuccessfulReturn = false;
        }

        public ConnectToProjectAreaWizardController(DependencyObject parent, com.ibm.team.repository.common.ITeamRepository repository)
            : this(parent)
        {

            // The chained constructor has already created data, so the preselected item can be
            // stored on it here.
            string itemName = repository.ConnectionInfo.DisplayName;
            this.data.SelectedRepository = new ListBox_RepositorySourceItem(itemName, repository);
            this.data.IsPreSelectedRepository = true;

        }

        public override Page CreateFirstPage()
        {
            RTCPage page;
            if(this.data.IsPreSelectedRepository)
            {
                // Go to IncludeProjectAreaPage if PreSelectedRepository
                page = new ConnectProjAreaPageFn2(this);
            }
            else
            {
                // Go to RepositoryListPage 
                page = new ConnectProjAreaPageFn1(this);
            }
            this._createdPages.Add(page);
            
            return page;
        }

        /// <summary>
        /// Returns null when no page follows, for example when the current page is Fn2, or Fn0 with
        /// a preselected repository.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage nextPage = null;
            if (currentPage is ConnectProjAreaPageFn1)
            {
                if(this.data.IsCreateNewRepository)
                {
                    // Create New Repository Connection: Go to RepositoryConnectionPage
                    nextPage = new ConnectProjAreaPageFn0(this);
                }
                else if (!this.data.IsPreSelectedRepository)
                {
                    // Selected Repository has not been logged into: Go to IncludeProjectAreaPage
                    nextPage = new ConnectProjAreaPageFn2(this);
                }
            }
            else if (currentPage is ConnectProjAreaPageFn0)
            {
                if(!this.data.IsPreSelectedRepository)
                {
                    // Go to IncludeProjectAreaPage
                    nextPage = new ConnectProjAreaPageFn2(this);
                }
            }

            if(nextPage != null)
            {
                this._createdPages.Add(nextPage);
            }
            return nextPage;
        }

        /// <summary>
        /// If UpdateProjectAreaConnections throws, IsSuccessfulReturn is never set.
        /// </summary>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            this.UpdateProjectAreaConnections(monitor);
            this.IsSuccessfulReturn = true;

            return null;
        }

        /// <summary>
        /// Cycle through all visited pages and calls "Cleanup" methods of each page
        /// </summary>
        protected override void Cleanup()
        {
            foreach(RTCPage page in this._createdPages)
            {
                page.Cleanup();
            }
            base.Cleanup();
        }

        /// <summary>
        /// Handles the processing of connect and disconnect project area operations
        /// </summary>
        /// <param name="monitor">IProgressMonitor</param>
        private void UpdateProjectAreaConnections(IProgressMonitor monitor)
        {
            // The 100 units are split into 50 reported before the client calls and 50 in finally.
            // This way the monitor reaches its total and Done runs even when a call throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.CONNECT_TO_PROJECT_AREA_MESSAGE, 100);

            try
            {
                monitor.Worked(50);

                IProcessClient processclient = ProcessFactory.GetProcessClient();
                // Connections are made before disconnections, each from the list queued on the
                // shared data.
                processclient.ConnectProjectAreas(this.data.ProjectAreasToConnect);
                processclient.DisconnectProjectAreas(this.data.ProjectAreasToDisconnect);
                
            }
            finally
            {
                monitor.Worked(50);
                monitor.Done();
            }
        }

    }
}
