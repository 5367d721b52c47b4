/*
 * Lets the user search for a flow target by text and by a radio choice, and shows the matches in a
 * list. Typing restarts a 700 ms timer; when it fires, any running search is cancelled and a new
 * non-blocking OperationRunner runs the view model's Search command on a worker. The completion
 * handler copies the view model's SearchResult into the collection bound to the list box, then
 * recomputes whether saving is allowed. InitPicker must run first, because it supplies the data
 * and builds the view model that every search uses. An authentication error leads to a login and,
 * if that connects, a retry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui;
using System.Diagnostics;

using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public partial class FlowTargetPicker : UserControl
    {
        /// <summary>
        /// Wizard data set by InitPicker or the Data setter; the code uses it to report a result
        /// through OnReturn and as the parent for the login UI.
        /// </summary>
        private FlowTargetPickerData data;
        private WorkspaceViewModel selectedWorkspace;
        private DispatcherTimer delayTimer;
        /// <summary>
        /// Keeps the default SelectionType value until GetCurrentRadioSelection runs, so the first
        /// search from InitPicker uses that default.
        /// </summary>
        private SelectionType currentRadioSelection;
        private ChangeFlowTargetViewModel cftViewModel;
        /// <summary>
        /// Only the latest search is held here, because each PerformSearch replaces it, so only
        /// that one can be cancelled.
        /// </summary>
        private OperationRunner<ParmsChangeFlowTarget, object> runner;
        private com.ibm.team.scm.client.ScmClient scmclient = com.ibm.team.scm.client.ScmClient.DefaultInstance;

        /// <summary>
        /// Serves as the list box DataContext; it is cleared and refilled in place so the binding
        /// sees each change.
        /// </summary>
        private ObservableCollection<WorkspaceViewModel> _ItemsToDisplay = new ObservableCollection<WorkspaceViewModel>();

        /// <summary>
        /// Placeholder entry, matched by reference, that must never count as a real selection.
        /// </summary>
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;

        // constructor
        public FlowTargetPicker()
        {
            this.delayTimer = new DispatcherTimer();
            // Quiet period after the last keystroke before a search starts.
            this.delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            this.delayTimer.Tick += new EventHandler(delayTimer_Tick);
            InitializeComponent();
            this.TextBox_SearchString.Focus();
        }

        private void OnClickDefaultButton(object sender, RoutedEventArgs e)
        {
            return;
        }

        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            // Stopping and starting restarts the full interval: keystrokes at 0, 300 and 600 ms
            // give one search at about 1300 ms.
            if (delayTimer.IsEnabled)
            {
                this.delayTimer.Stop(); // reset
                this.delayTimer.Start(); // reset timer behind the scenes
            }
            else
            {
                this.delayTimer.Start();
            }
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = (ListBoxItem)((ListBoxItem)sender);
            WorkspaceViewModel workspace = (WorkspaceViewModel)item.Content;
            // A double click on the placeholder does nothing.
            if (workspace == DummyWorkspace)
            {
                return;
            }
            // OK handlers run before the wizard is told it finished.
            this.PerformOkAction(sender, e);
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopped so each pause in typing gives one tick.
            this.delayTimer.Stop();
            if (this.runner != null)
            {
                try
                {
                    // A failed cancel is only logged; the new search still starts.
                    this.runner.Cancel();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "FlowTargetPicker::delayTimer_Tick: the previous search may still be running " + ex);
                }
            }
            PerformSearch(this.TextBox_SearchString.Text, this.currentRadioSelection);
        }

        // re compute results as per new radiobox selection
        public void RecomputeResults(object sender, RoutedEventArgs e)
        {
            // The radio buttons are re-read here, while the typing path reuses the last stored
            // choice.
            GetCurrentRadioSelection();
            PerformSearch(this.TextBox_SearchString.Text, this.currentRadioSelection);
        }

        // public interface to add or remove delegates
        public event EventHandler PerformOkAction;

        public event EventHandler EnableSave;

        public event EventHandler DisableSave;

        private void OnSelectWorkspace(object sender, RoutedEventArgs e)
        {
            // Save state is first set from the list itself; if the placeholder is selected, the
            // next lines disable it again.
            ToggleSaveButton(sender, e);
            if (this.ListBox_SearchResult.HasItems)
            {
                WorkspaceViewModel obj = (sender as ListBox).SelectedItem as WorkspaceViewModel;
                if (obj == DummyWorkspace)
                {
                    // this is the dummy return, do not break
                    this.DisableSave(sender, e);
                    return;
                }
                this.selectedWorkspace = obj;
            }
        }

        public ObservableCollection<WorkspaceViewModel> ItemsToDisplay
        {
            get
            {
                // If the field is null, a new empty collection is returned each time, not bound to
                // anything.
                return this._ItemsToDisplay ?? new ObservableCollection<WorkspaceViewModel>();
            }
        }

        public WorkspaceViewModel GetSelection()
        {
            return this.selectedWorkspace;
        }

        public FlowTargetPickerData Data
        {
            set
            {
                this.data = value;
            }
        }

        public ChangeFlowTargetViewModel Model { get { return cftViewModel ; }}

        private void GetCurrentRadioSelection()
        {
            // IsChecked is nullable, and null counts as unchecked; with neither button checked the
            // choice is COMMON.
            if (this.Radio_Stream.IsChecked ?? false)
            {
                this.currentRadioSelection = SelectionType.STREAM;
            }
            else if (this.Radio_Workspace.IsChecked ?? false)
            {
                this.currentRadioSelection = SelectionType.WORKSPACE;
            }
            else
            {
                this.currentRadioSelection = SelectionType.COMMON;
            }
        }

        private void ToggleSaveButton(Object sender, EventArgs e)
        {
            // Save stays disabled for an empty list or when SelectedIndex is -1 (nothing
            // selected).
            if (!this.ListBox_SearchResult.HasItems || this.ListBox_SearchResult.SelectedIndex == -1)
            {
                this.DisableSave(sender, e);
                return;
            }
            this.EnableSave(sender, e);
        }
        private void PerformSearch(string searchCriteria, SelectionType type)
        {
            // InitPicker passes null, which becomes an empty search string.
            searchCriteria = searchCriteria ?? string.Empty;
            ParmsChangeFlowTarget input = new ParmsChangeFlowTarget(searchCriteria, type, null);
            // Progress is shown in Block_Progress.
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.Block_Progress, true, null);

            this.runner = new OperationRunner<ParmsChangeFlowTarget, object>(progressViewer);
            // Non-blocking, so the UI stays responsive while the worker runs.
            this.runner.IsBlocking = false;

            this.runner.Run(WorkerRunSearch, input, WorkerCompletedSearch);
        }
        private object WorkerRunSearch(ParmsChangeFlowTarget input, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(SCMUILibraryResources.SearchingProgressMsg, 100);

                // The monitor travels with the input so the Search command can report progress and
                // see cancellation.
                input.Monitor = monitor;
                this.cftViewModel.Search.Execute(input);

                // Cancellation is checked only after Search returns; it is raised as
                // OperationCanceledException instead of a normal null result.
                if (monitor.Canceled)
                {
                    throw new System.OperationCanceledException();
                }
                return null;
            }
            finally
            {
                // Done runs on every path, including the thrown cancellation.
                monitor.Done();
            }
        }
        private void WorkerCompletedSearch(ParmsChangeFlowTarget input, object result, Boolean isCancelled, Exception error)
        {
            // A cancelled search leaves the current list as it was.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // Token expiry: the repository is marked disconnected with an expired token, the
                // user is asked to log in, and the search is retried once the repository is
                // connected again.
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository reposiroty = ((AuthenticationRequiredException)error).Repository;
                    //reauthenticat the account.
                    reposiroty.State = TeamRepositoryState.DISCONNECTED;
                    reposiroty.ErrorState = TeamRepositoryErrorState.TOKEN_EXPIRED;

                    //login ui.
                    CommonLoginUtils.Login(this.data.Parent, reposiroty);

                    //check
                    if ((reposiroty != null) && (reposiroty.State == TeamRepositoryState.CONNECTED))
                    {
                        // The retry uses the criteria and radio type stored in the input, not the
                        // current text box.
                        PerformSearch(input.SearchCriteria, input.RadioSelectionType);
                        return;
                    }
                }
                else
                {
                    // if the error is something else, simply inform the user and bail out
                    ExceptionHandler.Handle(SCMUILibraryResources.ChangeFlowTarget, SCMUILibraryResources.GenericErrorSearchingStreams, error);
                }
                // A failed re-login and any other error both close the wizard as Canceled.
                this.data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
                return;
            }

            this._ItemsToDisplay.Clear();
            foreach (WorkspaceViewModel obj in this.cftViewModel.SearchResult)
            {
                this._ItemsToDisplay.Add(obj);
            }
            // Save state is recomputed for the new list contents.
            this.ToggleSaveButton(this, new EventArgs());
        }


        // Called by the wizard to populate the drop down list in the data object.
        public void InitPicker(FlowTargetPickerData data)
        {
            // Builds the view model from the data before starting the first search with empty
            // text; nothing happens when data is null.
            this.TextBox_SearchString.Focus();
            if (data != null)
            {
                this.data = data;
                cftViewModel = new ChangeFlowTargetViewModel(data);
                PerformSearch(null, currentRadioSelection);
                // The DataContext can be set after the search starts, because results arrive later
                // in this same collection.
                this.ListBox_SearchResult.DataContext = this.ItemsToDisplay;
            }
        }
    }

    /// <summary>
    /// One search request: text, radio type, and a monitor that starts null and is filled in on the
    /// worker.
    /// </summary>
    public class ParmsChangeFlowTarget
    {
        public String SearchCriteria { get; set; }
        public SelectionType RadioSelectionType { get; set; }
        public IProgressMonitor Monitor { get; set; }
        public ParmsChangeFlowTarget(String searchCriteria, SelectionType type, IProgressMonitor monitor)
        {
            this.SearchCriteria = searchCriteria;
            this.RadioSelectionType = type;
            this.Monitor = monitor;
        }
    }

    /// <summary>
    /// Holds the choices for saving a flow target: the selected workspace, the incoming and
    /// outgoing flags, the default flag, and a progress monitor.
    /// </summary>
    class ParmsSaveFlowTarget
    {
        public BasicWorkspaceDetails Selection;
        public bool IsIncoming;
        public bool IsOutgoing;
        public bool IsSetAsDefault;
        public IProgressMonitor Monitor;
        public ParmsSaveFlowTarget(BasicWorkspaceDetails selection, bool isIncoming, bool isOutgoing, bool isSetAsDefault, IProgressMonitor monitor)
        {
            this.Selection = selection;
            this.IsIncoming = isIncoming;
            this.IsOutgoing = isOutgoing;
            this.IsSetAsDefault = isSetAsDefault;
            this.Monitor = monitor;
        }
    }

    /// <summary>
    /// Wraps a workspace for display in the results list, with a selection flag and an icon name.
    /// </summary>
    public class WorkspaceViewModel
    {
        private scm.Workspace _workspace;
        private bool _isSelected;
        private string _iconName;
        public WorkspaceViewModel(com.ibm.team.scm.Workspace workspace)
        {
            this._workspace = workspace;
            this._isSelected = false;
        }

        public string Name
        {
            get
            {
                return this._workspace.Name;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The change is raised only when the value differs.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public string Icon
        {
            get {
                return this._iconName;
            }
            set {
                this._iconName = value;
            }
        }

        public scm.Workspace Workspace
        {
            get
            {
                return this._workspace;
            }
        }

        public bool NameContainsText(String text)
        {
            // Wildcards are removed, then a case-insensitive prefix match runs: "*ma?" becomes
            // "ma" and matches "Main".
            text = text.Replace("?", String.Empty).Replace("*", String.Empty);
            return this._workspace.Name.ToLower().StartsWith(text.ToLower());
        }

        public bool OwnerContainsText(String text)
        {
            // Always false, whatever text is given.
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
} // com.ibm.team.scm.ui.wizards.changeflowtarget
