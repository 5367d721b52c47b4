/*
 * Searches a repository's access groups as the user types and raises selection events for the
 * hosting view. Each text change restarts a 700 ms timer. When the timer fires, any running search
 * is cancelled and a new non-blocking OperationRunner runs the search on a worker thread, showing
 * progress inline. On completion the searcher's results are copied into the shared data context
 * and the selection events are re-sent. InitPicker must run before any typing or clicking, because
 * the handlers read the context and the searcher it sets up. One shared placeholder item stands
 * for "no results", and the converters grey it out and drop its icon.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Threading;
using System.Threading;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker {
    public partial class AccessGroupPicker : UserControl {
        /// <summary>
        /// Debounce timer that is restarted on every keystroke, so a search runs only after 700 ms
        /// with no typing. For example, typing "abc" quickly gives one search for "abc", not three.
        /// </summary>
        DispatcherTimer delayTimer;
        /// <summary>
        /// Built by InitPicker from the context's SearchInput. Its Search command fills
        /// SearchResult, which the completion handler then copies into the displayed list.
        /// </summary>
        AccessGroupSearcher searchAccessGroup;
        /// <summary>
        /// The same object as DataContext, kept as a typed field so the handlers can read
        /// SelectedAccessGroup, ItemsToDisplay and SearchInput.
        /// </summary>
        AccessGroupPickerDataContext data;
        /// <summary>
        /// The shared placeholder instance. Handlers compare against it by reference to ignore the
        /// "no results" row.
        /// </summary>
        AccessGroupItem DummyAccessGroup = AccessGroupPickerConstants.DUMMY_ACCESS_GROUP;
        public event EventHandler AccessGroupDoubleClicked;
        public event EventHandler AccessGroupSelected;
        public event EventHandler AccessGroupUnselected;
        /// <summary>
        /// Runner of the latest search. It is replaced on each PerformSearch and kept so that
        /// CancelSearch can stop it. It is null until the first search.
        /// </summary>
        OperationRunner<AccessGroupSearchCriteria, Object> runner = null;
           
        #region Constructor
        /// <summary>
        /// The timer is created and wired before InitializeComponent, so OnTextChange never finds
        /// it null, even if text changes while the XAML loads.
        /// </summary>
        public AccessGroupPicker() {
            this.delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            InitializeComponent();
            
            TextBox_SearchString.Focus();
        }
        #endregion 

        #region Utility Methods
        /// <summary>
        /// Sets both DataContext, for the bindings, and the data field, then builds the searcher
        /// from the context's SearchInput. Calling it again replaces the searcher but does not stop
        /// a search that is already running.
        /// </summary>
        public void InitPicker(AccessGroupPickerDataContext dataContext) {
            this.TextBox_SearchString.Focus();
            this.DataContext = dataContext;
            this.data = dataContext;
            
            AccessGroupsHeader.Text = SCMUILibraryResources.AccessGroupsHeading;
            TextBlock_SearchInput.Text = SCMUILibraryResources.AccessGroups_Search_Input;
           
            this.searchAccessGroup = new AccessGroupSearcher(data.SearchInput);
            ListBox_SearchResult.SelectionMode = SelectionMode.Single;
        }
        #endregion

        #region Bindable Event Handlers
        /// <summary>
        /// Stop followed by Start resets the interval, so the tick comes 700 ms after the last
        /// change rather than after the first one.
        /// </summary>
        private void OnTextChange(object sender, TextChangedEventArgs e) {
            if (!delayTimer.IsEnabled) {
                this.delayTimer.Start();
            }
            else {
                delayTimer.Stop();
                this.delayTimer.Start();
            }
        }

        /// <summary>
        /// Double-clicking the placeholder row raises nothing.
        /// </summary>
        private void OnMouseDoubleClick (object sender, RoutedEventArgs e) {
            if (data.SelectedAccessGroup == DummyAccessGroup)
                return;
            this.OnAccessGroupDoubleClicked(sender, e);
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Stopping the timer makes it fire once per
        /// pause. The previous search is asked to stop before a new one starts. The text and
        /// repository are read at tick time, not at keystroke time.
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e) {
            
            delayTimer.Stop();
            CancelSearch();

            // perform search
            this.PerformSearch(this.TextBox_SearchString.Text, data.SearchInput.Repository);
        }

        /// <summary>
        /// Does nothing before the first search. Any exception thrown by Cancel is ignored.
        /// </summary>
        public void CancelSearch() {
            if (this.runner != null)
            {
                try
                {
                    this.runner.Cancel();
                }
                catch { }
            }

        }

        /// <summary>
        /// If the placeholder is selected in a non-empty list, only AccessGroupUnselected is
        /// raised. Otherwise the list state decides between the selected and unselected events.
        /// </summary>
        private void OnSelectAccessGroup(object sender, RoutedEventArgs e) {
            if (ListBox_SearchResult.HasItems && data.SelectedAccessGroup == DummyAccessGroup) {
                this.OnAccessGroupUnselected(sender, e);
                return;
            }
            
            this.SendSelectUnselectEvents(sender, e);
        }

        /// <summary>
        /// Returns the details of the selected item, or null when no context has been set or
        /// nothing is selected.
        /// </summary>
        public BasicAccessGroupDetails GetSelectedAccessGroup() {
            if (this.data != null && this.data.SelectedAccessGroup != null) {
                return this.data.SelectedAccessGroup.AccessGroup;
            }

            return null;
        }

        /// <summary>
        /// Raises Unselected when the list is empty or SelectedIndex is -1, and Selected otherwise.
        /// </summary>
        private void SendSelectUnselectEvents(object sender, EventArgs e) {
            if (!ListBox_SearchResult.HasItems || ListBox_SearchResult.SelectedIndex == -1) {
                OnAccessGroupUnselected(sender, e);
            } else {
                OnAccessGroupSelected(sender, e);
            }
        }
        #endregion

        #region Search
        private void PerformSearch(string searchCriteria, ITeamRepository repository) {
            
            // Without a repository that is logged in or remembered, the list is cleared and no
            // search is started.
            if (repository == null
                    || (repository.State != TeamRepositoryState.LOGGED_IN && repository.State != TeamRepositoryState.REMEMBERED)) {
                data.ItemsToDisplay.Clear();
                return;
            }

            // sanity checks
            if (searchCriteria == null) {
                // A null query becomes an empty string, so a search is still sent.
                searchCriteria = String.Empty;
            }

            if( data != null)   {
                // The criteria are stored on the context and also passed to the worker as its
                // input.
                data.SearchCriteria = new AccessGroupSearchCriteria(searchCriteria, repository, null);

                // Progress is shown inline in Block_Progress rather than in a dialog.
                EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.Block_Progress, true, null);
                this.runner = new OperationRunner<AccessGroupSearchCriteria, Object>(progressViewer);
                // Set to non-blocking so typing can continue while a search runs.
                runner.IsBlocking = false;
                
                runner.Run(
                        new OperationRunner<AccessGroupSearchCriteria, Object>.RunWithProgress(this.WorkerRunSearch),
                        this.data.SearchCriteria,
                        new OperationRunner<AccessGroupSearchCriteria, Object>.RunCompleted(this.WorkerCompletedSearch));
            }

        }

        /// <summary>
        /// Runs on a worker thread. The monitor is placed inside the criteria so the searcher can
        /// report progress and see cancellation. If cancellation was requested during Execute,
        /// OperationCanceledException ends the run as cancelled. Results stay in the searcher, so
        /// null is returned. Done is called in every case.
        /// </summary>
        private Object WorkerRunSearch(AccessGroupSearchCriteria input, IProgressMonitor monitor) {
                  
            try {
                monitor.BeginWork(SCMUILibraryResources.SearchingProgressMsg, 100);
                input.Monitor = monitor;

                this.searchAccessGroup.Search.Execute(input);

                if (monitor.Canceled) {
                    throw new OperationCanceledException();
                }
                return null;
            }

            finally {
                monitor.Done();
            }

        }

        /// <summary>
        /// Called when the worker ends. A cancelled run returns early and leaves the previous list
        /// as it was. An error is shown in a dialog. Otherwise the results replace the list, or the
        /// placeholder replaces it when there are none. The selection events are then re-sent
        /// because the old selection may no longer exist. Failures while populating are only traced
        /// as warnings.
        /// </summary>
        private void WorkerCompletedSearch(AccessGroupSearchCriteria input, Object result, Boolean isCancelled, Exception error) {
            if (isCancelled) {
                return;
            }

            if (error != null) {
                ExceptionHandler.Handle(CommonMessages.ERROR_TITLE, SCMUILibraryResources.GenericErrorSearchingStreams, error);
                return;
            }

            try {
                data.PopulateItems(this.searchAccessGroup.SearchResult);
                SendSelectUnselectEvents(this, new EventArgs());
            }

            catch (Exception ex)    {
                RTCTrace.Msg(TraceLevel.Warning, "AccessGroupPicker::WorkerCompletedSearch: error " + ex);
            }

            return;
        }
        #endregion

        #region Event Invokers
        /// <summary>
        /// Each invoker raises its event only when it has subscribers.
        /// </summary>
        private void OnAccessGroupSelected(object sender, EventArgs e) {
            if (AccessGroupSelected != null)
                AccessGroupSelected(sender, e);
        }

        private void OnAccessGroupUnselected(object sender, EventArgs e) {
            if (AccessGroupUnselected != null)
                AccessGroupUnselected(sender, e);
        }

        private void OnAccessGroupDoubleClicked(object sender, EventArgs e) {
            if (AccessGroupDoubleClicked != null)
                AccessGroupDoubleClicked(sender, e);
        }
        #endregion

    }

    /// <summary>
    /// Creates the placeholder lazily, with the "no results" text as its name, and returns the same
    /// instance on every later call, so reference comparisons in the picker and the converters
    /// match.
    /// </summary>
    public class AccessGroupPickerConstants {
        private static AccessGroupItem dummyAccessGroup;
        public static AccessGroupItem DUMMY_ACCESS_GROUP
        {
            get
            {
                if (AccessGroupPickerConstants.dummyAccessGroup == null)
                {
                    BasicAccessGroupDetails acggroup = new BasicAccessGroupDetails();
                    acggroup.setAccessGroupName(SCMUILibraryResources.AccessGroups_No_results);
                    AccessGroupPickerConstants.dummyAccessGroup = new AccessGroupItem(acggroup);
                }
                return AccessGroupPickerConstants.dummyAccessGroup;
            }
        }
    }

    /// <summary>
    /// Maps a list item to its icon. A null value or the placeholder gives null, so no icon is
    /// drawn; every other item gets the access group image.
    /// </summary>
    [ValueConversion(typeof(String), typeof(ImageSource))]
    public class AccessGroupPickerImageConverter : IValueConverter {
        AccessGroupItem DummyAccessGroup = AccessGroupPickerConstants.DUMMY_ACCESS_GROUP;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null)
                return null;

            if ((AccessGroupItem)value == (DummyAccessGroup))
                return null;

            return SCMImageCollection.GetImageSource("access-group_obj.gif");
                   
        }

        /// <summary>
        /// Binding is one-way only; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Draws the placeholder row in grey and real access groups in black.
    /// </summary>
    [ValueConversion(typeof(String), typeof(ImageSource))]
    public class AccessGroupPickerFontColorConverter : IValueConverter {
        AccessGroupItem DummyAccessGroup = AccessGroupPickerConstants.DUMMY_ACCESS_GROUP;
        /// <summary>
        /// The brushes are created once per converter instance and reused for every row.
        /// </summary>
        Brush BlackBrush = new SolidColorBrush(Colors.Black);
        Brush GrayBrush = new SolidColorBrush(Colors.Gray);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ((AccessGroupItem)value == DummyAccessGroup)
                return GrayBrush;

            return BlackBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
