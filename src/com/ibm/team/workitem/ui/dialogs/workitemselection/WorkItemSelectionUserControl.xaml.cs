using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.navigator;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.usercontrols.querypicker;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.workitemhistory.data;

namespace com.ibm.team.workitem.ui.dialogs.workitemselection
{
	/// <summary>
	/// Control to be used in the WorkItem selection dialog
	/// </summary>
	public partial class WorkItemSelectionUserControl : UserControl
	{

		#region Instance variables
		public DependencyObject parentObject;
		public bool multipleSelection;
		public bool enableProjectAreaMenuAlways;

		private static IDictionary<string, string> MruProjectAreas;
		private bool repositorySelectionLoaded = false;
		private WorkItemSelector workItemSelector;
		private readonly WorkItemSelectionDlgMenu projectAreaMenu;
		private WIHistoryPersistenceManager wiManager = new WIHistoryPersistenceManager();
		public WorkerThreadObservableCollection<ITeamRepository> RepositoryListSource =
			new WorkerThreadObservableCollection<ITeamRepository>(); // allows for fetching repos again because of a login prompt later or slow/no connection
		private ObservableCollection<WorkItemMenuWrapper> ProjectAreaInfo;
		private WorkItemEditableProperties workItemEditableProperties;
		private string searchResultDescription;
		#endregion
		public ITeamRepository selRepository
		{
			get;private set;
		}

		#region Events
		public event EventHandler<EventArgs> OnSearchCompleted;
		public event EventHandler<EventArgs> OnWorkItemsSelected;
		public event EventHandler<EventArgs> OnWorkItemsDeselected;
		public event EventHandler<EventArgs> OnWorkItemDoubleClicked;
		public event EventHandler<EventArgs> OnChangeProjectArea;
		#endregion

		#region Constructors
		public WorkItemSelectionUserControl()
		{
			InitializeComponent();
            // Preferences are applied before SubscribeToEvents attaches the Checked handlers, so
            // restoring them neither writes them back nor starts a search.
            GetControlPreference();
			connect2Pa.Visibility = Visibility.Collapsed;
            rememberWiSelection.Visibility = Visibility.Collapsed;
            selRepository = null;
			Loaded += WorkItemSelectionUserControl_Loaded;
            // Checking the radio here fires OnKeywordSearchChecked before workItemSelector exists,
            // so that handler takes its UpdateSearchDescription(0) branch and reports zero items.
            _Radio_Button_KeywordSearch.IsChecked = true;
			this.projectAreaMenu = new WorkItemSelectionDlgMenu( this );
			projectAreaMenu.SetInactiveOnDefault(true);
			projectAreaMenu.UpdateEnablement += dialogMenu_UpdateEnablement;
			ProjectAreaInfo = new ObservableCollection<WorkItemMenuWrapper>();
            _Control_QueryPicker.EnterPressedOnQuery += new System.EventHandler(_Control_QueryPicker_QuerySelectedForRun); 
            _Control_QueryPicker.QueryDoubleClicked += new System.EventHandler(_Control_QueryPicker_QuerySelectedForRun);
		}
        #endregion Constructors

        #region HandleQueryBehavior

        private void _Control_QueryPicker_QuerySelectedForRun(object sender, EventArgs e)
        {
            TreeItem treeItem = _Control_QueryPicker.GetSelectedItem();
            if (treeItem != null)
            {
                if (treeItem is QueryTreeViewItem) // query or team query
                {
                    QueryTreeViewItem queryTreeViewItem = (QueryTreeViewItem)treeItem;
                    if (queryTreeViewItem.Type == WorkItemTreeItemType.QUERY)
                    {
                        RunQuery(queryTreeViewItem.Handle as QueryDTO);                    
                    }
                }
            }
            
        }


        /// <summary>
        /// Run the query that has just been double clicked or had enter pressed on it
        /// </summary>
        /// <param name="query"></param>
        private void RunQuery(QueryDTO runQuery)
        {
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(_Text_Block_Progress, true, null);
            OperationRunner<QueryDTO, List<WorkItemSummary>> operationRunner = new OperationRunner<QueryDTO, List<WorkItemSummary>>(progressViewer);
            operationRunner.IsBlocking = false;
            operationRunner.Run(RunQueryOperation, runQuery, RunQueryCompleted);
        }


        /// <summary>
        /// Method to handle query run completion
        /// </summary>
        /// <param name="query"></param>
        /// <param name="result"></param>
        /// <param name="iscanceled"></param>
        /// <param name="exception"></param>
        private void RunQueryCompleted(QueryDTO argument, List<WorkItemSummary> result, Boolean iscanceled, Exception exception)
        {
            // A null result (cancel, failure or a row with a non-numeric id) keeps the previous
            // list instead of clearing it.
            if (result != null)
            {
                _Control_Query_Results.SetDataContext(result);
            }

            if (exception != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error runnung query: " + exception);
            }
        }


        /// <summary>
        /// Method that is run in the background thread to check the query and return the query results
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<WorkItemSummary> RunQueryOperation(QueryDTO query, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(WorkItemUILibraryResources.WorkItemSelectionDialog_RUNNING_QUERY, 100);

                List<WorkItemSummary> itemsToReturn = new List<WorkItemSummary>();

                // id of the query
                string queryUuid = query.ItemId;
                // The column order fixes the Labels and IconUrls indices below: 0 is id, 1 is
                // summary, 2 is type.
                string[] queryColumns = new string[] { "id", "summary", "workItemType" };
                int SUMMARY_INDEX = 1; // index to the array "cell"
                int TYPE_INDEX = 2; // index to the array "cell"

                // This runs on the worker thread, so selRepository can be set here, outside the UI
                // thread.
                if (selRepository == null)
                {
                    if (ProjectArea != null)
                    {
                        selRepository = ProjectArea.Parent;
                    }
                }

                // run the query for the first 50 results
                ResultSetDTO resultSetDTO = QueryClient.DefaultInstance.PostGetResultSetByQueryItemId(0, 50, queryUuid, queryColumns, selRepository, monitor);
                if (resultSetDTO != null)
                {
                    if (resultSetDTO.Rows != null)
                    {
                        foreach (ResultRowDTO row in resultSetDTO.Rows)
                        {
                            WorkItemSummary item = new WorkItemSummary();
                            item.ItemId = row.ItemId;
                            item.Summary = row.Labels[SUMMARY_INDEX];

                            // extract work item number from row
                            try
                            {
                                item.Id = Convert.ToInt32(row.Id);
                            }
                            catch (Exception)
                            {
                                // One row with an id that is not a number drops the whole result.
                                // RunQueryCompleted then gets null and leaves the previous results
                                // on screen.
                                return null;
                            }
                            // A work item must be of a particular type.  However, that type may have a category as well. It is the category that is of interest.
                            Uri categoryIconUri = TYPE_INDEX >= 0 && TYPE_INDEX < row.IconUrls.Length ? ImageLocationFetcher.GetImageLocation(row.IconUrls[TYPE_INDEX], selRepository, null) : null;
                            item.Type = new WorkItemType(null, row.Labels[TYPE_INDEX], categoryIconUri, ProjectArea);
                            item.ProjectArea = ProjectArea;
                            itemsToReturn.Add(item);
                        }
                    }

                    return itemsToReturn;
                }

                // The cancel check is only reached when no result set came back; a returned set is
                // used even if the run was cancelled.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                return new List<WorkItemSummary>();
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion HandleQueryBehavior

        #region EventHandlers
		public void UpdateProjectAreaMenu()
		{
			UpdateControls();
			UpdateErrorPanel();
		}

		/// <summary>
		/// When the found is loaded, initialise the view, create the viewer, and perform a search
		/// </summary>
		private void WorkItemSelectionUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateControls();

			// Selects the combo entry whose project area has the same ItemId as ProjectArea. The
			// combo holds wrappers, not the working copy itself, so matching is done by id.
			if (this.ProjectArea != null && this.ProjectArea.DTO != null && this.ProjectAreaInfo != null)
			{
				foreach (WorkItemMenuWrapper wrapper in this.ProjectAreaInfo)
				{
					ProjectAreaWorkingCopy projArea = wrapper.DescribingObject as ProjectAreaWorkingCopy;
					if (projArea != null && projArea.DTO != null)
					{
						if (projArea.DTO.ItemId.Equals(this.ProjectArea.DTO.ItemId))
						{
							this.ProjectAreaSelectionCombo.SelectedItem = wrapper;
							break;
						}
					}
				}
			}
			UpdateErrorPanel();
			searchIdText.Focus();
		}

		private void OnSearchIdText_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key.Equals(System.Windows.Input.Key.Down))
			{
				workItemSelector.SetFocus();
			}
		}

		/// <summary>
		/// When the text in the search box is changed, schedule a new search.
		/// </summary>
		private void OnSearchIdText_TextChanged(object sender, TextChangedEventArgs e)
		{
			ScheduleSearch();
			// Clearing the text undoes the lock set by an id search in ScheduleSearch. The project
			// area combo is turned on here even when dialogMenu_UpdateEnablement had turned it
			// off.
			if (string.IsNullOrEmpty(searchIdText.Text))
			{
				// user may want to clear serach string upon invalid search in some project area. So always enable project area combo in empty search criteria
				ProjectAreaSelectionCombo.IsEnabled = true;
				includeResolvedCheckBox.IsEnabled = true;
				currentUserOnlyCheckBox.IsEnabled = true;
				workitemTypeCombo.IsEnabled = true;
			}
		}

		/// <summary>
		/// When include resolved selection box is checked
		/// </summary>
		private void OnIncludeResolvedCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			SetControlPreferenceAndSearch();
		}

		/// <summary>
		/// When only my own selection box is checked
		/// </summary>
		private void OnCurrentUserOnlyCheckBox_Checked(object sender, RoutedEventArgs e)
		{
            SetControlPreferenceAndSearch();
		}

		/// <summary>
		/// When the desired work item type changes, schedule a new search.
		/// </summary>
		private void workitemTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ScheduleSearch();
		}

		/// <summary>
		/// When a search is completed.
		/// </summary>
		private void viewer_SearchCompleted(object sender, EventArgs e)
		{
			UpdateSearchDescription();
		}

		/// <summary>
		/// When the search results for the query change.
		/// </summary>
		private void _Control_Query_Results_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateSearchDescription();
		}

		/// <summary>
		/// Updates the description of the search.
		/// </summary>
		private void UpdateSearchDescription()
		{
			statusText.Text = string.Empty;
			if (_Radio_Button_KeywordSearch.IsChecked == true)
			{
				SetSearchResultDescription(workItemSelector.GetItemCount());
			}
			else
			{
				SetSearchResultDescription(_Control_Query_Results.GetWorkItemsCountInQuery());
			}
			if (this.OnSearchCompleted != null)
			{
				this.OnSearchCompleted(this, new EventArgs());
			}
		}

		/// <summary>
		/// Updates the description of the search with given count.
		/// </summary>
		private void UpdateSearchDescription(int count)
		{
			SetSearchResultDescription(count);
			if (this.OnSearchCompleted != null)
			{
				this.OnSearchCompleted(this, new EventArgs());
			}
		}

		/// <summary>
		/// When a work item is double clicked.
		/// </summary>
		private void listBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			DependencyObject originalSource = (DependencyObject)e.OriginalSource;
			// Walks up from the clicked element to its ListBoxItem; clicks on empty space or on
			// the scrollbar find none and are ignored.
			while ((originalSource != null) && !(originalSource is ListBoxItem))
			{
				originalSource = VisualTreeHelper.GetParent(originalSource);
			}

			if (originalSource == null)
			{
				return;
			}

			WorkItemSummary workItemSelected = (WorkItemSummary)((ListBox)sender).ItemContainerGenerator.ItemFromContainer(originalSource);
			// The separator row between repository matches is not a work item, so double-clicking
			// it raises nothing.
			if (workItemSelected != null && !workItemSelected.Equals(WorkItemSelector.RepositoryMatchSeparator))
			{
				if (this.OnWorkItemDoubleClicked != null)
				{
					OnWorkItemDoubleClicked(this, e);
				}
			}
		}

		/// <summary>
		/// When the selection in the work item list has changed,
		/// send the approriate event notification.
		/// </summary>
		private void matchingWorkItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Both lists feed this handler, so the "selected" event fires if either one has a
			// selection, whatever the current search mode.
			if (workItemSelector.GetSelectedItemsCount() > 0 || _Control_Query_Results.GetSelectedWorkItems().Count > 0)
			{
				if (this.OnWorkItemsSelected != null)
				{
					this.OnWorkItemsSelected(this, e);
				}
			}
			else
			{
				if (this.OnWorkItemsDeselected != null)
				{
					this.OnWorkItemsDeselected(this, e);
				}
			}
		}

		#region Project Area Menu Stuff
		private void ProjectAreaSelectionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = (ComboBox)e.OriginalSource;
			if (comboBox.SelectedItem is WorkItemMenuWrapper)
			{
				WorkItemMenuWrapper wrapper = (WorkItemMenuWrapper)comboBox.SelectedItem;
				wrapper.MenuClickedEventHandler(sender, e);
				if (this.OnChangeProjectArea != null)
				{
					this.OnChangeProjectArea(this, e);
				}
			}
		}

		private void dialogMenu_UpdateEnablement(object sender, EventArgs e)
		{
			// When enableProjectAreaMenuAlways is set, the menu's enablement is ignored and the
			// combo keeps its state.
			if (!this.enableProjectAreaMenuAlways)
				this.ProjectAreaSelectionCombo.IsEnabled = projectAreaMenu.GetEnablement();
		}
		#endregion
		#endregion EventHandlers

        #region Properties
        public Boolean RememberSelectedWI
        {
            get
            {
                return rememberWiSelection.IsChecked == true;
            }
        }

		public ProjectAreaWorkingCopy ProjectArea
		{
			get;set;
		}
        #endregion Properties

        #region PublicMethods
		/// <summary>
		/// If this dialog is for connecting remote project areas...
		/// </summary>
		public void ShowConnect2PaButton()
		{
			this.connect2Pa.Visibility = Visibility.Visible;
		}

        public void ShowRememberWorkItemSelectionBox()
        {
            this.rememberWiSelection.Visibility = Visibility.Visible;
        }


        /// <summary>
		/// This is method is called in the case where the user is connecting to remote project area. In this case
		/// there is no "server" repository yet so everything will start with null
		/// </summary>
		public void RestrictToRepository(ITeamRepository repository)
		{
            selRepository = repository;
			projectAreaMenu.RestrictToRepository(repository);
			ProjectArea = projectAreaMenu.GetProjectArea();
			ProjectAreaInfo = projectAreaMenu.GetWorkItemComboWrappers();
		}

		public void SetDefaultProjectArea()
		{
			ProjectArea = projectAreaMenu.GetProjectArea();
			ProjectAreaInfo = projectAreaMenu.GetWorkItemComboWrappers();
            
        }

        /// <summary>
        /// Enable the work item picker
        /// </summary>
        /// <param name="value"></param>
        public void EnableWorkItemPicker(Boolean value)
        {
            _Radio_Button_KeywordSearch.IsEnabled = value;
            _Radio_Button_QuerySearch.IsEnabled = value;
            searchIdText.IsEnabled = value;
            workitemTypeCombo.IsEnabled = value;
            rememberWiSelection.IsEnabled = value;
            currentUserOnlyCheckBox.IsEnabled = value;
            includeResolvedCheckBox.IsEnabled = value;
			// connect2Pa is always enabled here, whatever value is passed.
			connect2Pa.IsEnabled = true;
		}

		/// <summary>
		/// Check if there are connected PA's available
		/// </summary>
		/// <returns></returns>
		public Boolean CheckConnectedProjectArea()
		{
			if (ProjectAreaInfo != null && ProjectAreaInfo.Count > 0)
			{
				return true;
			}
			return false;
		}

		public void SetProjectArea(ProjectAreaWorkingCopy projArea)
		{
			this.ProjectArea = projArea;
			if (this.ProjectArea != null)
			{
				// this is needed to auto-restrict it to a repository if the use connects a remote PA
				projectAreaMenu.RestrictToRepository(this.ProjectArea.Parent);
			}
			this.ProjectAreaInfo = projectAreaMenu.GetWorkItemComboWrappers();
			if (workItemSelector != null)
			{
				workItemSelector.SetProjectArea(this.ProjectArea);
			}
			if (ProjectAreaInfo != null && ProjectAreaInfo.Count > 0)
			{
				// The query picker is given only the current project area, and only when connected
				// areas exist.
				this._Control_QueryPicker.SetProjectAreasForQueries(new ProjectAreaWorkingCopy[] { this.ProjectArea});
			}

            if (selRepository == null)
            {
                if (ProjectArea != null)
                {
                    selRepository = ProjectArea.Parent;
                }
            }
		}

        public List<WorkItemSummary> GetWorkItems()
        {
            if (_Radio_Button_KeywordSearch.IsChecked == true)
            {
                return workItemSelector.GetWorkItems();
            }
            else
            {
                return _Control_Query_Results.GetSelectedWorkItems();
            }
        }

		public String GetSearchResultDescription()
		{
			return searchResultDescription;
		}

        public void LoginCheck()
        {
            // The button is off when there is no repository or it is already logged in, so it is
            // only on for a chosen repository that is not logged in.
            if (selRepository != null && selRepository.State == TeamRepositoryState.LOGGED_IN || selRepository == null)
            {
                LoginButton.IsEnabled = false;
            }
            else
            {
                LoginButton.IsEnabled = true;
            }
        }

		#endregion PublicMethods

		#region Helper methods
		internal ProjectAreaWorkingCopy GetMRUProjectArea(ITeamRepository repository)
		{
			// The MRU map is keyed by repository URI and holds one project area ItemId each; it is
			// static, so it is shared by all instances of the control.
			if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN && 
				MruProjectAreas != null && MruProjectAreas.ContainsKey(repository.ConnectionInfo.RepositoryURI))
			{
				string MRUProjectAreaID = MruProjectAreas[repository.ConnectionInfo.RepositoryURI];
				List<ProjectAreaWorkingCopy> projAreas = ProjectAreaPicker.GetAllConnectedProjectAreas(repository, false);
				if (projAreas != null)
				{
					foreach (ProjectAreaWorkingCopy projArea in projAreas)
					{
						if (projArea.DTO != null && !string.IsNullOrEmpty(projArea.DTO.ItemId)
							&& projArea.DTO.ItemId.Equals(MRUProjectAreaID))
						{
							return projArea;
						}
					}
				}
			}
			// If we got here, either the repository is not logged in or
			//   this is the server and no MRU Project Area was remembered
			//   or the remembered MRU the current user cannot access
			return null;
		}

		internal void UpdateMRUList()
		{
			if (ProjectArea != null)
			{
				// Any existing entry is removed first, because Dictionary.Add throws on a
				// duplicate key.
				string repoURI = ProjectArea.Parent.ConnectionInfo.RepositoryURI;
				if (MruProjectAreas == null)
				{
					MruProjectAreas = new Dictionary<string, string>(1);
				}
				else if (MruProjectAreas.ContainsKey(repoURI))
				{
					MruProjectAreas.Remove(repoURI);
				}
				// If the DTO is null, the old entry has already been removed and nothing replaces
				// it, so this repository is forgotten.
				if (ProjectArea.DTO != null)
				{
					MruProjectAreas.Add(repoURI, ProjectArea.DTO.ItemId);
				}
			}
		}

		/// <summary>
		/// Each call builds a new WorkItemSelector that replaces the previous one in
		/// matchingWorkItemsGrid, and SubscribeToEvents keeps a single copy of each checkbox and
		/// combo handler, so repeated calls (load, login, repository change) start one search per click.
		/// </summary>
		private void UpdateControls()
		{
			this.ProjectAreaSelectionCombo.DataContext = this.ProjectAreaInfo;

			CreateViewer();
			SubscribeToEvents();
			GetWorkItemAttributesOperation();
		}

		private void UpdateErrorPanel()
		{
			// The error panel only shows when the list exists and is empty; a null list counts as
			// nothing to report.
			if (ProjectAreaInfo != null && ProjectAreaInfo.Count <= 0)
			{
				this.ErrorPanel.Visibility = Visibility.Visible;
				this.ErrorPanel.ErrorText = WorkItemUILibraryResources.NO_CONNECTED_PROJECT_AREAS;
				if (selRepository != null)
				{
					this.ErrorPanel.ErrorText = String.Format(WorkItemUILibraryResources.NO_CONNECTED_PROJECT_AREAS_FOR_REPO, selRepository.ConnectionInfo.DisplayName);
					ShowConnect2PaButton();
				}
			}
			else {
				this.ErrorPanel.Visibility = Visibility.Collapsed;
			}
		}

		private void CreateViewer()
		{
			if (workItemSelector != null)
				matchingWorkItemsGrid.Children.Remove(workItemSelector);
			workItemSelector = new WorkItemSelector(this.ProjectArea, multipleSelection);
			workItemSelector.SearchCompleted += new EventHandler(viewer_SearchCompleted);
			workItemSelector.listBox.SelectionChanged += new SelectionChangedEventHandler(matchingWorkItems_SelectionChanged);
			workItemSelector.listBox.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(listBox_MouseDoubleClick);
			// These handlers go on the shared query results list, so any earlier copy is detached
			// before each is attached.
			_Control_Query_Results._ListBox_QueryResults.MouseDoubleClick -= new System.Windows.Input.MouseButtonEventHandler(listBox_MouseDoubleClick);
			_Control_Query_Results._ListBox_QueryResults.SelectionChanged -= new SelectionChangedEventHandler(matchingWorkItems_SelectionChanged);
			_Control_Query_Results._ListBox_QueryResults.DataContextChanged -= new DependencyPropertyChangedEventHandler(_Control_Query_Results_DataContextChanged);
			_Control_Query_Results._ListBox_QueryResults.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(listBox_MouseDoubleClick);
			_Control_Query_Results._ListBox_QueryResults.SelectionChanged += new SelectionChangedEventHandler(matchingWorkItems_SelectionChanged);
			_Control_Query_Results._ListBox_QueryResults.DataContextChanged += new DependencyPropertyChangedEventHandler(_Control_Query_Results_DataContextChanged);
			// Put the tree in place of the list and label it
			matchingWorkItemsGrid.Children.Add(workItemSelector);
			matchingWorkItemLabel.Target = workItemSelector.listBox;
		}

		private void SubscribeToEvents()
		{
			currentUserOnlyCheckBox.Checked -= new RoutedEventHandler(OnCurrentUserOnlyCheckBox_Checked);
			currentUserOnlyCheckBox.Unchecked -= new RoutedEventHandler(OnCurrentUserOnlyCheckBox_Checked);
			workitemTypeCombo.SelectionChanged -= new SelectionChangedEventHandler(workitemTypeCombo_SelectionChanged);
			includeResolvedCheckBox.Checked -= new RoutedEventHandler(OnIncludeResolvedCheckBox_Checked);
			includeResolvedCheckBox.Unchecked -= new RoutedEventHandler(OnIncludeResolvedCheckBox_Checked);
			currentUserOnlyCheckBox.Checked += new RoutedEventHandler(OnCurrentUserOnlyCheckBox_Checked);
			currentUserOnlyCheckBox.Unchecked += new RoutedEventHandler(OnCurrentUserOnlyCheckBox_Checked);
			workitemTypeCombo.SelectionChanged += new SelectionChangedEventHandler(workitemTypeCombo_SelectionChanged);
			includeResolvedCheckBox.Checked += new RoutedEventHandler(OnIncludeResolvedCheckBox_Checked);
			includeResolvedCheckBox.Unchecked += new RoutedEventHandler(OnIncludeResolvedCheckBox_Checked);
		}

		/// <summary>
		/// Starts a new search operation for obtaining matching work items based on the current
		/// criteria on the user control.
		/// </summary>
		private void ScheduleSearch()
		{
			if (workItemSelector != null)
			{
				statusText.Text = WorkItemUILibraryResources.WorkItemSelectionDialog_SEARCHING;
				UIItemDTO selectedWorkItemType = (UIItemDTO)this.workitemTypeCombo.SelectedItem;
				// The list is emptied before the new search starts, so results from the previous
				// criteria are not shown while it runs.
				workItemSelector.listBox.DataContext = new List<WorkItemSummary>();
				// if we're trying to match by id, then do that instead of the rest of the search criteria
				int id;
				// A search text that parses as an int is treated as a work item number: the
				// project area, type and filter controls are locked and the other criteria are
				// ignored. For example, "1234" searches by number only, while "1234 crash" is a
				// keyword search.
				if (int.TryParse(this.searchIdText.Text, out id))
				{
					ProjectAreaSelectionCombo.IsEnabled = false;
					includeResolvedCheckBox.IsEnabled = false;
					currentUserOnlyCheckBox.IsEnabled = false;
					workitemTypeCombo.IsEnabled = false;

					workItemSelector.Search(searchIdText.Text, false, true, null);
				}
				else
				{
					if (selectedWorkItemType != null)
						workItemSelector.Search(searchIdText.Text, currentUserOnlyCheckBox.IsChecked == true, includeResolvedCheckBox.IsChecked == true, selectedWorkItemType);
					else
						workItemSelector.Search(searchIdText.Text, currentUserOnlyCheckBox.IsChecked == true, includeResolvedCheckBox.IsChecked == true);
				}
			}
		}

		/// <summary>
		/// Updates the search result description.
		/// </summary>
		/// <param name="matchingCount">Number of matching work items</param>
		private void SetSearchResultDescription(int totalCount)
		{
			string resultsText;
			int N = totalCount;
			if (N == 1)
				resultsText = WorkItemUILibraryResources.WorkItemSelectionDialog_ONE_WORKITEM_FOUND;
			else
				resultsText = WorkItemUILibraryResources.WorkItemSelectionDialog_WORKITEMS_FOUND;
			// The count replaces a literal "{0}" in the resource text; for example, 3 gives the
			// WORKITEMS_FOUND text with "3" in place of "{0}".
			resultsText = resultsText.Replace("{0}", totalCount.ToString());
			searchResultDescription = resultsText;
		}

		/// <summary>
		/// Get the work items attributes
		/// </summary>
		private void GetWorkItemAttributesOperation()
		{
			// run in the background - with no ui except indicating busy
			IProgressViewer progressViewer = new HiddenProgressViewer();
			OperationRunner<String, String> operationRunner = new OperationRunner<String, String>(progressViewer);
			// The operation is handed "workItemType", which matches the attribute set that
			// RunCompleted filters for.
			operationRunner.Run(GetWorkItemAttributes, "workItemType", RunCompleted);
		}

		private String GetWorkItemAttributes(String attributeType, IProgressMonitor monitor)
		{

			monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
			try
			{
				IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;

				monitor.Worked(10);
				// The result is kept in a field and read in RunCompleted on the UI thread; the
				// return value is not used.
				workItemEditableProperties = workItemClient.GetWorkItemEditableProperties(this.ProjectArea, null, null, null, new SubProgressMonitor(monitor, 80));
				ProgressMonitorUtil.CheckCancel(monitor);

				return null;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		private void RunCompleted(String fileItem, Object result,
		   Boolean cancelled, Exception error)
		{
			// A cancelled fetch leaves the type combo as it was, and its SelectionChanged handler
			// stays attached from the previous run.
			if (cancelled)
			{
				return;
			}

			List<UIItemDTO> workItemTypes = new List<UIItemDTO>();
			UIItemDTO anyType = new UIItemDTO();
			anyType.Label = WorkItemUILibraryResources.LightweightWorkItemCreator_WorkItemType_Any;
			anyType.Id = "Any";
			workItemTypes.Add(anyType);
			// The type combo's handler is detached while ItemsSource is replaced, so filling the
			// list does not start a search; it is attached again at the end, even when no types
			// were found.
			this.workitemTypeCombo.SelectionChanged -= workitemTypeCombo_SelectionChanged;
			// The "Any" entry is only shown if a workItemType attribute set comes back; otherwise
			// ItemsSource keeps its old value and the combo may stay empty.
			if (this.workItemEditableProperties != null && this.workItemEditableProperties.AllValues != null)
			{
				foreach (UIItemSetDTO itemSet in this.workItemEditableProperties.AllValues)
				{
					String attributeId = itemSet.AttributeName;
					switch (attributeId)
					{
						case "workItemType":
							workItemTypes.AddRange(itemSet.UiItems);
							this.workitemTypeCombo.ItemsSource = workItemTypes;
							break;
					}
				}
			}
			this.workitemTypeCombo.SelectionChanged += workitemTypeCombo_SelectionChanged;
		}
		#endregion

		#region Helper Classes
		private class WorkItemSelectionDlgMenu : ProjectAreaSelectionMenu
		{
			private readonly WorkItemSelectionUserControl control;

			public WorkItemSelectionDlgMenu( WorkItemSelectionUserControl ctrl )
			{
				this.control = ctrl;
			}

			protected override void ProjectAreaSelected( ProjectAreaWorkingCopy projectArea )
			{
				// SetProjectArea runs first so the new search uses the new area; the search is
				// skipped before CreateViewer has run.
				control.SetProjectArea( projectArea );
				if ( control.workItemSelector != null )
					control.ScheduleSearch();
			}
		}
		#endregion

		private void Connect2Pa_Click(object sender, RoutedEventArgs e)
		{
			if (selRepository != null)
			{
				ProcessWizardLauncher.ConnectToProjectAreas(this, selRepository);
				ProjectAreaInfo = projectAreaMenu.GetWorkItemComboWrappers();
				ProjectAreaSelectionCombo.DataContext = ProjectAreaInfo;
				LoginCheck();
				// Only hides the panel; an area list that is still empty leaves the earlier error
				// showing.
				if (ProjectAreaInfo.Count > 0)
				{
					ErrorPanel.Visibility = Visibility.Collapsed;
				}
			}
		}

		#region Search mode handling

		private void OnKeywordSearchChecked(object sender, RoutedEventArgs e)
		{
			_Radio_Button_QuerySearch.IsChecked = false;
			IdTextSearchGrid.Visibility = Visibility.Visible;
			QuerySearchGrid.Visibility = Visibility.Collapsed;
			if (workItemSelector != null)
			{
				UpdateSearchDescription();
			}
			else
			{
				UpdateSearchDescription(0);
			}
		}

		/// <summary>
		/// When the query search checkbox is checked.
		/// </summary>
		private void OnQuerySearchChecked(object sender, RoutedEventArgs e)
		{
			_Radio_Button_KeywordSearch.IsChecked = false;
			IdTextSearchGrid.Visibility = Visibility.Collapsed;
			QuerySearchGrid.Visibility = Visibility.Visible;
			// The description is cleared so it doesn't show the keyword count while the query list
			// is counted.
			searchResultDescription = string.Empty;
			UpdateSearchDescription();
		}

		#endregion

		#region Cleanup
		/// <summary>
		/// Cleanup the objects as the dialog closes
		/// </summary>
		public void Cleanup()
		{
			projectAreaMenu.Cleanup();
		}
		#endregion

		private void LoginButton_Click(object sender, RoutedEventArgs e)
		{
			if (selRepository == null)
				return;
            CommonLoginUtils.Login(this, selRepository);
            if (selRepository.State == TeamRepositoryState.LOGGED_IN)
			{
				LoginButton.IsEnabled = false;
				RestrictToRepository(selRepository);
				// After login the menu has project areas for this repository, so the viewer and
				// type list are rebuilt for the chosen area.
				UpdateControls();
				UpdateErrorPanel();
			}
		}

		#region RepositorySelcXAMLEventHandlers
		/// <summary>
		/// Populates the repository combobox with available repositories
		/// </summary>
		public void InitRepositoryCombo()
		{
			searchRepository.Items.Clear();
			ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
			if (repositories != null)
			{
				foreach (ITeamRepository team in repositories)
				{
					RepositoryListSource.Add(team);
				}
			}
			// The DummyTeamRepository entry is the list's last item; picking it in
			// searchRepository_SelectionChanged opens a new connection instead of selecting a
			// server.
			RepositoryListSource.Add(new DummyTeamRepository());
			searchRepository.ItemsSource = RepositoryListSource;
			repositorySelectionLoaded = true;
			if (RepositoryListSource.Count > 1)
			{
				selRepository = RepositoryListSource[0];
				searchRepository.SelectedItem = selRepository;
				LoginCheck();
			}
			else
			{
				selRepository = null;
				searchRepository.SelectedIndex = -1;
				LoginCheck();
			}
			RepositoryList.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Repository selection changed. Default project area will be updated if login is done for the newly selected repository item
		/// </summary>		
		private void searchRepository_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// ignore selection events that could come from the visual tree loading, instead of real user interaction
			if ((RepositoryListSource.Count == 1) && !repositorySelectionLoaded)
			{
				return;
			}

			ITeamRepository repo = searchRepository.SelectedItem as ITeamRepository;

			if (repo is DummyTeamRepository)
			{
				ITeamRepository dummyRepo = repo;
				repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
				if (repo == null)
				{
					// If no connection was created, the selection returns to the previous item, or
					// to nothing when there was none. Setting it raises this handler again with
					// that item.
					if (e.RemovedItems.Count == 0)
					{
						searchRepository.SelectedIndex = -1;
						return;
					}
					else
					{
						searchRepository.SelectedItem = e.RemovedItems[0];
						return;
					}

				}
				else
				{
					// The new repository goes in at the dummy's index, which pushes the dummy down
					// one so it stays last.
					int index = RepositoryListSource.IndexOf(dummyRepo);
					RepositoryListSource.Insert(index, repo);
					searchRepository.SelectedIndex = index;
					searchRepository.SelectedItem = repo;
				}
			}
            RestrictToRepository(repo);
            LoginCheck();
            UpdateProjectAreaMenu();

        }

        #endregion RepositorySelcXAMLEventHandlers

        public void SetControlPreferenceAndSearch()
        {
            // The casts throw if a checkbox is in the indeterminate (null) state.
            wiManager.StoreWorkItemPref((Boolean)currentUserOnlyCheckBox.IsChecked,
            (Boolean)includeResolvedCheckBox.IsChecked);
            
            ScheduleSearch();
        }

        public void GetControlPreference()
        {
            currentUserOnlyCheckBox.IsChecked = wiManager.GetMyAssignments();
            includeResolvedCheckBox.IsChecked = wiManager.GetShowResolved();
        }
    }
}
