/*
 * Lets the user search the snapshots of the selected workspace by partial name and pick one or
 * more of them as a wizard page. Each keystroke restarts a 700 ms timer. When the timer fires, any
 * running search is cancelled and a non-blocking OperationRunner calls the repository's SCM REST
 * service on a worker. WorkerCompleted then refills data.SnapshotListForSelectedWorkspace, which
 * the list control is bound to. Selection changes copy the chosen rows into data.SelectedSnapshots
 * and enable Finish. Double-click and Finish both hand the shared wizard data back to the
 * controller. While a search runs, the list is disabled and the wait cursor is shown until
 * WorkerCompleted restores both.
 */
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.rest;

using System.Windows.Threading;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// Interaction logic for SnapshotSelectionWizard_Page2.xaml
    /// </summary>
    public partial class SnapshotSelectionWizard_Page2 : com.ibm.team.foundation.ui.wizards.RTCPage
    {

        /// <summary>
        /// Debounce timer: a search starts only after typing has paused for its interval.
        /// </summary>
        private DispatcherTimer delayTimer = null;
        private SnapshotSelectionWizardData data;
        /// <summary>
        /// Cursor to put back when a search completes; it is never set to the wait cursor itself.
        /// </summary>
        private Cursor oldCursor;
        private bool multiSelect;
        private ScmSnapshotList snapshots;
        /// <summary>
        /// Most recent search, kept so CancelSearch can stop it before the next one starts.
        /// </summary>
        private OperationRunner<ParmsSearchSnapshots, ScmSnapshotList> runner;

        public SnapshotSelectionWizard_Page2(string windowTitle, com.ibm.team.foundation.ui.wizards.WizardController wizardController, string panelSummary, bool allowMultiSelect) :
            base(windowTitle, wizardController)
        {
            // Created before InitializeComponent because the TextChanged handler uses the timer,
            // so it must exist before any text event can arrive.
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += delayTimer_Tick;
   
            InitializeComponent();
            TextBox_SearchString.Focus();
            TopStackPanel.PanelSummary = panelSummary;

            // WizardData must be a SnapshotSelectionWizardData; otherwise data is null and the
            // binding below throws.
            data = Controller.WizardData as com.ibm.team.scm.ui.searchdata.SnapshotSelectionWizardData;
            this.DataContext = data;

            ButtonPanel.SetNavigationHandler(this);
            oldCursor = null;

            multiSelect = allowMultiSelect;        

            // The list control is bound to the same collection WorkerCompleted clears and refills,
            // so new results show without rebinding.
            SnapshotListControl.DataContext = data.SnapshotListForSelectedWorkspace;
            SnapshotListControl.OnSelectionChanged_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnSelectionChanged_SnapshotList);
            SnapshotListControl.OnMouseDoubleClick_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnMouseDoubleClick_SnapshotList);

            // In Multiple mode each click toggles a row without modifier keys; in Single mode at
            // most one row is selected.
            if (multiSelect)
            {
                SnapshotListControl.ListView_Snapshots.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
            }
            else
            {
                SnapshotListControl.ListView_Snapshots.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            }
            snapshots = null;       
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping makes each tick one-shot, and cancelling first means a slower earlier
            // search is reported as cancelled and its result is dropped.
            delayTimer.Stop();
            CancelSearch();
            FetchSnaphots(TextBox_SearchString.Text);
        }

        private void CancelSearch()
        {
            if (this.runner != null)
            {
                try
                {
                    // Any exception from Cancel is swallowed so the new search still starts.
                    this.runner.Cancel();
                }
                catch
                {
                }
            }
        }  

        public void FetchSnaphots(String searchPattern)
        {
            SnapshotListControl.IsEnabled = false;
            // A search started while another is still running would otherwise save the wait cursor
            // as the one to restore, leaving it stuck after completion.
            if (Mouse.OverrideCursor != Cursors.Wait)
            {
                oldCursor = Mouse.OverrideCursor;
            }
            Mouse.OverrideCursor = Cursors.Wait;

            HiddenProgressViewer viewer = new HiddenProgressViewer();
            ParmsSearchSnapshots parms = new ParmsSearchSnapshots();
            // The name filter is read from the text box, not from searchPattern, so both calls
            // here search the current text.
            parms.baselineSetName = TextBox_SearchString.Text;
            // Matches snapshot names partially and asks for at most 1024 results.
            parms.baselineSetNameKind = "partial";
            parms.maxResultSize = 1024;
            // Requires data.SelectedWorkspace to be set before any search runs.
            parms.workspaceItemId = data.SelectedWorkspace.ItemId;

            this.runner = new OperationRunner<ParmsSearchSnapshots, ScmSnapshotList>(viewer);
            // Non-blocking, so the UI thread keeps running and results arrive through
            // WorkerCompleted.
            this.runner.IsBlocking = false;
            this.runner.Run(WorkerRun, parms, WorkerCompleted);  

        }

    /// <summary>
    /// Runs on the runner's worker with 10 units of work, reporting 2 before the call. It resolves
    /// the repository by URL, gets the SCM rich-client service for it, and passes the monitor on to
    /// the search. Done is called in the finally block even when the call throws.
    /// </summary>
    private ScmSnapshotList WorkerRun(ParmsSearchSnapshots parms,IProgressMonitor monitor)
    {
       monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingSnapshots, 10);
        monitor.Worked(2);

        try
        {
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(data.RepositoryURL);
            ServiceInterfaceManager siManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);

            IScmRichClientRestService scmService = siManager.GetModeledRestServiceInterface<IScmRichClientRestService>();
            return scmService.getSearchSnapshots(parms,monitor);
        }
        finally
        {
            monitor.Done();
        }
     }

    /// <summary>
    /// Cancelled searches are ignored and errors are shown through ExceptionHandler. In either
    /// case, as with a null result, the displayed list is left as it was. The finally block
    /// re-enables the list and restores the saved cursor in every outcome.
    /// </summary>
    private void WorkerCompleted(ParmsSearchSnapshots input, ScmSnapshotList result,  bool isCancelled, Exception error)
    {
        try
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.FetchingSnapshotsTitle,
                SCMUILibraryResources.ProblemFetchingSnapshots, error);
                return;
            }


            if (result != null)
            {
                snapshots = result;
                // Each result replaces the previous list rather than adding to it, and each
                // snapshot is wrapped together with the repository URL.
                data.SnapshotListForSelectedWorkspace.Clear();
                foreach(ScmSnapshot snapshot in result.Snapshots)
                {
                    data.SnapshotListForSelectedWorkspace.Add(new SnapshotListDialogData(snapshot,data.RepositoryURL));
                }          
            }
        }
        finally
        {
            SnapshotListControl.IsEnabled = true;
            Mouse.OverrideCursor = oldCursor;
        }
        }    

        void  SnapshotListControl_OnSelectionChanged_SnapshotList(object sender, EventArgs e)
        {
            // SelectedSnapshots is rebuilt from the list view on every change, so it always
            // mirrors the current selection; a row of any other type is added as null by the as
            // cast.
            data.SelectedSnapshots = new List<SnapshotListDialogData>();
            if (SnapshotListControl.ListView_Snapshots.SelectedItems != null )
            {
                foreach (Object item in SnapshotListControl.ListView_Snapshots.SelectedItems)
                {
                    data.SelectedSnapshots.Add(item as SnapshotListDialogData);
                }

                if (data.SelectedSnapshots.Count > 0)
                {
                    ButtonPanel.EnableFinishButton = true;
                }                      
            }
            else
            {
                // There are no selections in listview so disable the finish button
                ButtonPanel.EnableFinishButton = false;
            }
        }

        void SnapshotListControl_OnMouseDoubleClick_SnapshotList(object sender, EventArgs e)
        {
            PerformAction();  
        }

        /// <summary>
        /// Used by both double-click and Finish. It re-reads the selection, so the returned data
        /// matches the list even without a prior selection event. With nothing selected, the wizard
        /// returns Cancel instead of OK.
        /// </summary>
        private void PerformAction()
        {
            if (SnapshotListControl.ListView_Snapshots.SelectedItems != null && SnapshotListControl.ListView_Snapshots.SelectedItems.Count > 0)
            {
                data.SelectedSnapshots = new List<SnapshotListDialogData>();
                foreach (Object item in SnapshotListControl.ListView_Snapshots.SelectedItems)
                {
                    data.SelectedSnapshots.Add(item as SnapshotListDialogData);
                }
                Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.RESULT_OK, data));
            }
            else
            {
                Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.RESULT_CANCEL, data));
            }                       
        }

        public override void Finish()
        {
            PerformAction();
        }


        /// <summary>
        /// Restarting on every change means typing "abc" quickly runs one search, 700 ms after the
        /// last key; Stop then Start resets the countdown.
        /// </summary>
        private void TextBox_SearchString_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (delayTimer.IsEnabled == false)
            {
                delayTimer.Start();
            }
            else
            {
                delayTimer.Stop();
                delayTimer.Start();
            }          
        }    
    } 
}
