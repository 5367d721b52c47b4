/*
 * Lets the user search a repository for snapshots and pick one whose baselines seed the new
 * workspace. Once the page loads, it fixes the search control to the wizard's repository and
 * listens for the control's search-completed event. Each completed search resets the list's
 * collection and starts a background snapshot search through an operation runner. WorkerCompleted
 * copies the search entries into the observable collection behind the list and switches between
 * the result list and a no-results message. Selecting a snapshot enables Next and replaces the
 * wizard data's SeedBaselineIds with that snapshot's baseline ids.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.wizards.NewRepositoryWorkspace
{
    /// <summary>
    /// Interaction logic for NewRepositoryWorkspace_PageSnapshot.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_PageSnapshot : RTCPage
    {
        #region fields

        /// <summary>
        /// Shared wizard data; this page reads MyRepository and writes SeedBaselineIds.
        /// </summary>
        private readonly newrepositoryworkspace.NewWorkspaceWizardData data;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controller"></param>
        public NewRepositoryWorkspace_PageSnapshot(newrepositoryworkspace.NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            data = Controller.WizardData as newrepositoryworkspace.NewWorkspaceWizardData;
            this.DataContext = data;

            InitializeComponent();

            // Without wizard data the search control is left unconfigured and no Loaded handler is
            // attached.
            if (data == null)
            {
                return;
            }

            SearchControl.HideCancelButton();
            SearchControl.HideRepositorySelection();
            // The result list is shown from the start, before any search has run.
            ShowResultPanel();
            // Setup that depends on the repository waits for the Loaded event.
            this.Loaded += new System.Windows.RoutedEventHandler(NewRepositoryWorkspace_PageSnapshot_Loaded);
        }


        /// <summary>
        /// Methods for handling the button clicks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickBackButton(object sender, System.Windows.RoutedEventArgs e)
        {
            GoBack();
        }

        private void OnClickNextButton(object sender, System.Windows.RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickCancelButton(object sender, System.Windows.RoutedEventArgs e)
        {
            Cancel();
        }

        private void OnClickFinishButton(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
        }

        /// <summary>
        /// Fetches snapshots in the background
        /// </summary>
        /// <param name="input"></param>
        private void FetchAndLoadResults(ISearchInput input)
        {
            // The progress dialog is parented to this page; unlike the component fetch, this
            // runner does not set IsBlocking.
            IProgressViewer monitor = new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(this, SCMUILibraryResources.FetchingSnapshots);
            OperationRunner<ISearchInput, object> compareRunner = new OperationRunner<ISearchInput, object>(monitor);
            compareRunner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// computes the result for the search query
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            // Compute fills arg.SearchEntries, which WorkerCompleted reads; the return value is
            // not used.
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// Updates the list with the new set of results
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            // Returns before touching the list, which stays the empty collection set when the
            // search began.
            if (isCancelled)
            {
                return;
            }

            // Errors are reported in a dialog, and the list stays empty.
            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.FetchingSnapshots, SCMUILibraryResources.ErrorFetchingSnapshots, error);
                return;
            }

            ObservableCollection<SnapshotViewObject> collectionToUpdate = this.snapshotListView.DataContext as ObservableCollection<SnapshotViewObject>;
            // The list is updated only when the view holds a collection and the call is on its UI
            // thread; otherwise the entries are not copied, but the selected index below is still
            // set.
            if ((collectionToUpdate != null) && (this.snapshotListView.CheckAccess()))
            {
                collectionToUpdate.Clear();
                // An empty result swaps the list for the no-results message.
                if (input.SearchEntries.Count > 0)
                {
                    ShowResultPanel();
                    foreach (ISearchResultObject resultObject in input.SearchEntries)
                    {
                        collectionToUpdate.Add(resultObject as SnapshotViewObject);
                    }
                }
                else
                {
                    HideResultPanel();
                }
            }
            // Preselects the first snapshot, which enables Next and loads its baseline ids through
            // the selection handler.
            this.snapshotListView.SetValue(ListBox.SelectedIndexProperty, 0);
        }

        /// <summary>
        /// Delayed initialization
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NewRepositoryWorkspace_PageSnapshot_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fixes searches to the wizard's repository, whose selector was hidden in the
            // constructor.
            SearchControl.SetRepositorySelection(data.MyRepository);
            // Register to search completion event to receive notification to later update buttons and fetch results                    
            SearchControl.OnSearchCompleted += new EventHandler<EventArgs>(SearchControl_OnSearchCompleted);
        }

        /// <summary>
        /// Listens to search completion event so that result can be fetched and buttons can be enabled accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SearchControl_OnSearchCompleted(object sender, EventArgs e)
        {
            // A fresh empty collection replaces the old results before the fetch, so stale
            // snapshots disappear even if the search fails or is cancelled.
            this.snapshotListView.DataContext = new ObservableCollection<SnapshotViewObject>();
            // The search input captures the control's owning object and its name, the search
            // prefix, whether the owner is a stream, and the repository URI.
            FetchAndLoadResults(new SnapshotSearchData(
                "Snapshot", data.MyRepository.ConnectionInfo.RepositoryURI,
                SearchControl.OwningRepoObject,
                SearchControl.OwningRepoObjectName,
                SearchControl.PrefixToSearch,
                SearchControl.IsOwningRepoObjectStream));
        }

        private void SnapshotListView_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Next is enabled exactly when an item is selected; the checks below only decide
            // whether the seed baselines are updated.
            this.Button_Next.IsEnabled = (this.snapshotListView.SelectedItem != null);
            SnapshotViewObject selectedSnapshotViewObject = this.snapshotListView.SelectedItem as SnapshotViewObject;
            if (selectedSnapshotViewObject == null)
            {
                return;
            }
            com.ibm.team.filesystem.rest.client.core.BaselineSetDTO selectedSnapshot = selectedSnapshotViewObject.DTO as com.ibm.team.filesystem.rest.client.core.BaselineSetDTO;
            if (selectedSnapshot == null)
            {
                return;
            }
            // Cleared and refilled, so switching from a snapshot with 5 baselines to one with 2
            // leaves 2 ids rather than 7.
            this.data.SeedBaselineIds.Clear();
            this.data.SeedBaselineIds.AddRange(selectedSnapshot.BaselineItemIds);
        }

        /// <summary>
        /// The two panels are set in opposite directions, so exactly one of them is visible.
        /// </summary>
        private void ShowResultPanel()
        {
            this.noResultsMessagePanel.Visibility = Visibility.Collapsed;
            this.snapshotListViewPanel.Visibility = Visibility.Visible;
        }

        private void HideResultPanel()
        {
            this.noResultsMessagePanel.Visibility = Visibility.Visible;
            this.snapshotListViewPanel.Visibility = Visibility.Collapsed;
        }
    }
}
