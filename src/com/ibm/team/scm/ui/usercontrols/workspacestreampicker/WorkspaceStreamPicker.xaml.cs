/*
 * A WPF control for finding workspaces and streams. The user picks a repository and types a search
 * string; after a 700 ms pause the search runs in the background through an OperationRunner. Items
 * whose ids are listed in the data context are dropped from the results before they are shown.
 * List selection raises the selected, unselected and double-clicked events, and each selection
 * sets the flow-direction radios from the matching flow target. InitPicker must run before any
 * handler fires, because nearly every path reads the shared data context held in data. A lazily
 * built dummy item marks "no valid selection".
 */
namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    using System;
    using System.Windows.Controls;
    using System.Windows;
    using System.Diagnostics;
    using System.Windows.Threading;
    using com.ibm.team.repository.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.repository.common;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
    using com.ibm.team.scm.common.preferences;
    using com.ibm.team.foundation.ui.operationrunner;
    using filesystem_rest_client_dtos = com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.foundation.ui.util;

    public partial class WorkspaceStreamPicker : UserControl
    {
        /// <summary>
        /// Raised only when the current selection is not the dummy item, and only after the flow
        /// radios have been brought in line with the double-clicked item.
        /// </summary>
        public event EventHandler WorkspaceStreamDoubleClicked;
        /// <summary>
        /// Raised after SetFlowDirection has recorded the new item and set the flow radios for it.
        /// </summary>
        public event EventHandler WorkspaceStreamSelected;
        /// <summary>
        /// Raised after the flow radios are disabled and currentSelectedItem is reset to the dummy
        /// item.
        /// </summary>
        public event EventHandler WorkspaceStreamUnselected;
        /// <summary>
        /// Read by isIncomingFlow and isOutgoingFlow, where BOTH makes both return true.
        /// SetFlowDirection and the three flow radio handlers write it.
        /// </summary>
        private FlowDirectionType currentFlowDirectionSelection = FlowDirectionType.BOTH;
        
        /**
         * This is a singleton that stands for "no valid selection".
         */
        private WorkspaceStreamItem DummyWorkspace = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
        
        /**
         * When the users changes their selection, we want to initialize the flow direction values.
         * However, we want to ignore double clicked events.
         */
        private WorkspaceStreamItem currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
        
        /// <summary>
        /// Debounces the search box. Every keystroke restarts the timer, so a search starts only
        /// after typing has paused for the full interval.
        /// </summary>
        private DispatcherTimer delayTimer;
        /// <summary>
        /// The stream, workspace or common filter passed to every search. GetCurrentRadioSelection
        /// reads it from the radios, and InitPicker can force it to WORKSPACE.
        /// </summary>
        private SelectionType currentRadioSelection;
        /// <summary>
        /// Replaced on every InitPicker. The worker thread runs its Search, and the completion
        /// handler reads its SearchResult.
        /// </summary>
        private SearchStreamWorkspace searchStreamWorkspace;
        /// <summary>
        /// The same object as DataContext. It holds the displayed items, the selection, flow
        /// targets, exclusions and display flags.
        /// </summary>
        private WorkspaceStreamPickerDataContext data;
        public WorkspaceStreamPicker()
        {
            // Initialize the WPF page
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);            
            // The timer is built before InitializeComponent, so it already exists if a text-change
            // handler fires while the markup loads.
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            InitializeComponent();
            TextBox_SearchString.Focus();
            // PerformSearch turns this on only when the chosen repository is missing or not
            // connected.
            LoginButton.IsEnabled = false;
            // Stays hidden until InitPicker sees that the data context asks for flow direction.
            FlowDirectionGrid.Visibility = Visibility.Hidden;
            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceComponentHierarchyMessage;
            
            // Each of these handlers unchecks the other two radios and records the matching
            // direction, so exactly one radio stays checked.
            Radio_Incoming.Checked += new System.Windows.RoutedEventHandler(Radio_Incoming_Checked);
            Radio_Outgoing.Checked += new System.Windows.RoutedEventHandler(Radio_Outgoing_Checked);
            Radio_IncomingOutgoing.Checked += new System.Windows.RoutedEventHandler(Radio_IncomingOutgoing_Checked);
        }
        
        /**
         * This is the method client code should call to initialize the picker.
         * 
         * They also should listen in on the double click events.
         * 
         * This dataContext holds the list of items to display in the list. To populate the item list,
         * use the PopulateItems method in WorkspaceStreamPickerDataContext.cs 
         */
        public void InitPicker(WorkspaceStreamPickerDataContext dataContext)
        {
            TextBox_SearchString.Focus();
            this.DataContext = dataContext;
            this.data = dataContext;
            // If the radio changes, setting it raises Radio_IncomingOutgoing_Checked. The next
            // lines also reset the tracked item and direction, so a reused picker starts from no
            // selection and BOTH.
            Radio_IncomingOutgoing.IsChecked = true;
            currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
            if (!data.showFlowDirection)
            {
                FlowDirectionGrid.Visibility = Visibility.Hidden;
            } 
            else 
            {
                FlowDirectionGrid.Visibility = Visibility.Visible;
            }
            
            // A search limited to one kind makes the stream/workspace filter pointless, so the
            // filter is hidden.
            if (data.SearchInput.StreamsOnly || data.SearchInput.WorkspacesOnly)
            {
                FilterGrid.Visibility = Visibility.Hidden;
            }
            
            if (data.SearchInput.StreamsOnly)
            {
                this.TextBlock_SearchInput.Text = SCMUILibraryResources.Streams_Search_Input;
            }
            else if (data.SearchInput.WorkspacesOnly)
            {
                this.TextBlock_SearchInput.Text = SCMUILibraryResources.Workspaces_Search_Input;
            }
            
            // Only WORKSPACE is applied here. For any other type, currentRadioSelection keeps
            // whatever value it already holds.
            if (data.SearchInput.SelectionType == SelectionType.WORKSPACE)
            {
                Radio_Workspace.IsChecked = true;
                currentRadioSelection = SelectionType.WORKSPACE;
            } 
            
            String url = null;
            searchStreamWorkspace = new SearchStreamWorkspace(data.SearchInput);
            String searchCriteria = null;
            // Reusing the last stored search string lets a re-initialized picker repeat its
            // previous query. A null string becomes empty in PerformSearch.
            if (data.SearchCriteria != null)
            {
                searchCriteria = data.SearchCriteria.SearchString;
            }

            // With no repository in the input, the combo is still filled, but no search starts
            // here.
            if (data.SearchInput.Repository != null)
            {
                url = data.SearchInput.Repository.ConnectionInfo.RepositoryURI;                
                InitRepositoryCombo(url);
                PerformSearch(searchCriteria, data.SearchInput.Repository, currentRadioSelection);
            }
            else
            {
                InitRepositoryCombo(null);                
            }
            
            // Extended lets GetSelectedWorkspacesAndStreams return several items. Single leaves at
            // most one.
            if (dataContext.AllowMultipleSelection)
            {
                this.ListBox_SearchResult.SelectionMode = SelectionMode.Extended;
            }
            else
            {
                this.ListBox_SearchResult.SelectionMode = SelectionMode.Single;
            }

            // A null url means no repository was given. That counts as enabled, so the checkbox
            // can still show in a replace context.
            bool isProjectAreaLevelEnabled = url == null || ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(url);
            if (dataContext.IsReplaceContext && isProjectAreaLevelEnabled)
            {
                checkbox_replaceHierarchy.Visibility = Visibility.Visible;
                checkbox_replaceHierarchy.IsChecked = ScmPreferences.Instance.ReplaceBaselineWithHierarchy;
                // The flag is seeded from the saved preference. OnPreferenceChanged later keeps
                // the flag and the preference in step.
                this.replaceWithHierarchy = checkbox_replaceHierarchy.IsChecked ?? false;
            }
            else
            {
                checkbox_replaceHierarchy.Visibility = Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// Rebuilds the repository combo from every known team repository. It selects the entry
        /// whose URI equals url, or else the first entry, and appends the NEW_DROPDOWN entry that
        /// OnSelectionChanged treats as a request to create a connection.
        /// </summary>
        private void InitRepositoryCombo(String url)
        {
            // The combo is cleared first so that repeated calls, such as after creating a
            // connection, do not duplicate entries.
            this.SearchRepository.Items.Clear();
            
            ITeamRepository[] teamRepositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            
            if (teamRepositories != null)
            {
                foreach (ITeamRepository repository in teamRepositories) 
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = repository.ConnectionInfo.RepositoryURI;
                    this.SearchRepository.Items.Add(item);
                    
                    // Exact string match on the repository URI. With no match, the first entry is
                    // chosen below.
                    if (url != null && url == (item.Content as String))
                    {
                        this.SearchRepository.SelectedItem = item;
                    }
                }
            }
            
            if (this.SearchRepository.SelectedItem == null && this.SearchRepository.Items.Count > 0)
            {
                this.SearchRepository.SelectedItem = this.SearchRepository.Items[0];
            }
            
            // This entry is added after the default selection is made, so it is never picked
            // automatically. With no repositories, the combo holds only this entry and nothing is
            // selected.
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = SCMUILibraryResources.NEW_DROPDOWN;
            this.SearchRepository.Items.Add(newItem);
            
            // This reads data, so InitPicker must assign data before calling here.
            if (!data.showRepositoryPicker) {
                this.RepositoryList.Visibility = Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// Debounce logic: the first keystroke starts the timer, and each later keystroke stops and
        /// restarts it. For example, typing "abc" quickly gives one tick 700 ms after the "c".
        /// </summary>
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            if (!delayTimer.IsEnabled)
            {    
                delayTimer.Start();
                return;
            }

            delayTimer.Stop();
            delayTimer.Start();
        }
        
        /// <summary>
        /// A double click while the dummy item is selected does nothing.
        /// </summary>
        private void OnMouseDoubleClick(object sender, RoutedEventArgs e) 
        {     
            if (data.SelectedWorkspace == DummyWorkspace)
            {
                return;
            }
            OnWorkspaceStreamDoubleClicked(sender, e);
        }

        /// <summary>
        /// The timer is stopped so each pause fires it once. Any search still running is cancelled
        /// before the new one starts.
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            this.delayTimer.Stop();
            CancelSearch();
            if (this.SearchRepository.SelectedItem == null)
            {
                return;
            }
            // The combo item text is the repository URI, which is used to look up the repository.
            String url = (this.SearchRepository.SelectedItem as ComboBoxItem).Content as String;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(url);
            PerformSearch(TextBox_SearchString.Text, repository, currentRadioSelection);
        }

        /// <summary>
        /// Cancels the most recently started search. Exceptions from Cancel are swallowed so
        /// callers never see them. The runner reference is kept afterward.
        /// </summary>
        public void CancelSearch()
        {
            if (runner != null)
            {
                try {
                    runner.Cancel();
                } catch {
                    
                }
            }
        }
        
        /// <summary>
        /// Rereads the filter radios and searches again only when the filter actually changed. For
        /// example, clicking Stream while the filter is already STREAM does nothing.
        /// </summary>
        public void RecomputeResults(object sender, RoutedEventArgs e)
        {        
            SelectionType lastSelection = currentRadioSelection;
            GetCurrentRadioSelection();
            if (this.SearchRepository.SelectedItem == null || lastSelection == this.currentRadioSelection)
            {
                return;
            }
            String url = (this.SearchRepository.SelectedItem as ComboBoxItem).Content as String;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(url);
            PerformSearch(TextBox_SearchString.Text, repository, currentRadioSelection);
        }

        /// <summary>
        /// A non-empty list whose current selection is the dummy item counts as no selection, so
        /// only the unselected event is raised.
        /// </summary>
        private void OnSelectWorkspace(object sender, RoutedEventArgs e)
        {
            if (ListBox_SearchResult.HasItems && data.SelectedWorkspace == DummyWorkspace)
            {
                OnWorkspaceStreamUnselected(sender, e);
                return;
            }
            SendSelectUnselectEvents(sender, e);
        }
        
        /// <summary>
        /// Returns null only when data or its selection is null. When the dummy item is selected,
        /// the dummy's details are returned.
        /// </summary>
        public BasicWorkspaceDetails GetSelectedWorkspaceStream()
        {
            if (data != null && data.SelectedWorkspace != null)
            {
                return data.SelectedWorkspace.Workspace;
            }
            
            return null;
        }
        
        /// <summary>
        /// Side effect: replaces data.SelectedWorkspaces with the current list-box selection, after
        /// clearing the old list in place for anyone still holding it. When nothing is selected,
        /// this returns null rather than an empty list, while data.SelectedWorkspaces becomes
        /// empty.
        /// </summary>
        public System.Collections.Generic.List<BasicWorkspaceDetails> GetSelectedWorkspacesAndStreams()
        {
            System.Collections.Generic.List<BasicWorkspaceDetails> ss = new System.Collections.Generic.List<BasicWorkspaceDetails>();
            if (data.SelectedWorkspaces != null)
            {
                data.SelectedWorkspaces.Clear();
            }
            data.SelectedWorkspaces = new System.Collections.Generic.List<WorkspaceStreamItem>();
            
            if (this.ListBox_SearchResult.HasItems 
                && this.ListBox_SearchResult.SelectedItems.Count > 0)
            {               
                for (int i = 0; i < this.ListBox_SearchResult.SelectedItems.Count; i++)
                {
                    // The cast assumes every list-box entry is a WorkspaceStreamItem.
                    WorkspaceStreamItem item = (WorkspaceStreamItem)this.ListBox_SearchResult.SelectedItems[i];
                    data.SelectedWorkspaces.Add(item);
                    ss.Add(item.Workspace);
                }
                return ss;
            }
            
            return null;
        }
        
        /// <summary>
        /// BOTH counts as incoming, so with BOTH this and isOutgoingFlow both return true.
        /// </summary>
        public Boolean isIncomingFlow()
        {
            return (currentFlowDirectionSelection == FlowDirectionType.INCOMING ||
                    currentFlowDirectionSelection == FlowDirectionType.BOTH);
        }
        
        public Boolean isOutgoingFlow()
        {
            return (currentFlowDirectionSelection == FlowDirectionType.OUTGOING ||
                    currentFlowDirectionSelection == FlowDirectionType.BOTH);
        }
        
        /// <summary>
        /// IsChecked is a nullable bool, so comparing with true treats null as unchecked. If
        /// neither the Stream nor the Workspace radio is checked, the filter falls back to COMMON.
        /// </summary>
        private void GetCurrentRadioSelection()
        {
            if (true == this.Radio_Stream.IsChecked) 
            {
                currentRadioSelection = SelectionType.STREAM;
            } 
            else if (true == this.Radio_Workspace.IsChecked) 
            {
                currentRadioSelection = SelectionType.WORKSPACE;
            }
            else
            {
                currentRadioSelection = SelectionType.COMMON;
            }
        }

        /// <summary>
        /// SelectedIndex -1 means nothing is selected, so the unselected path runs.
        /// </summary>
        private void SendSelectUnselectEvents(object sender, EventArgs e)
        {
            if (!ListBox_SearchResult.HasItems || ListBox_SearchResult.SelectedIndex == -1 ) 
            {
                OnWorkspaceStreamUnselected(sender, e);
                return;
            }
            OnWorkspaceStreamSelected(sender, e);
        }
        
        /// <summary>
        /// True only when a data context exists, it is a replace context, and the checkbox is
        /// ticked.
        /// </summary>
        public bool IsHierarchicalReplace { get { return data != null && data.IsReplaceContext && this.replaceWithHierarchy; } }
        
        private bool replaceWithHierarchy;
        /// <summary>
        /// Writes the preference at once, so the next InitPicker in a replace context starts with
        /// the user's last choice.
        /// </summary>
        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            this.replaceWithHierarchy = checkbox_replaceHierarchy.IsChecked ?? false;
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = this.replaceWithHierarchy;
        }

        /// <summary>
        /// Holds only the latest search. Each PerformSearch replaces it, so CancelSearch reaches
        /// only the most recent run.
        /// </summary>
        OperationRunner<ParmsSearchCriteria, Object> runner;
        private void PerformSearch(String searchCriteria, ITeamRepository repository, SelectionType type) {
            CancelSearch();
            // A repository that is missing, or in a state other than Connected or New, cannot be
            // searched. The login button is enabled and the result list is emptied instead.
            if (repository == null || ( repository.State != TeamRepositoryState.Connected 
                && repository.State != TeamRepositoryState.New))
            {
                LoginButton.IsEnabled = true;
                this.data.ItemsToDisplay.Clear();
                return;
            }
            LoginButton.IsEnabled = false;

            searchCriteria = searchCriteria ?? string.Empty;

            if (data != null)
            {
                // The criteria are stored in data, so a later InitPicker can replay the search
                // string.
                data.SearchCriteria = new ParmsSearchCriteria(searchCriteria, type, repository,
                    null, // Do not run searches in the UI thread
                    null); // progress monitor - UI version does not need a IProgressMonitor
                
                // Search progress is shown in Block_Progress.
                EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(Block_Progress, true, null);
                runner = new OperationRunner<ParmsSearchCriteria, Object>(viewer);
                runner.IsBlocking = false;

                // WorkerRunSearch does the search. WorkerCompletedSearch then receives the result,
                // the cancel flag and any error.
                runner.Run(
                    this.WorkerRunSearch,
                    data.SearchCriteria,
                    this.WorkerCompletedSearch
                    );
            }
        }
        
        /// <summary>
        /// Runs the search, which fills searchStreamWorkspace.SearchResult. It returns null because
        /// the completion handler reads the results from that object.
        /// </summary>
        private Object WorkerRunSearch(ParmsSearchCriteria input, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(SCMUILibraryResources.SearchingProgressMsg, 100);
                input.Monitor = monitor;
                searchStreamWorkspace.Search.Execute(input);
                // A search cancelled through the monitor ends with an exception, not a normal
                // return. The finally block still calls Done.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// A cancelled or failed search leaves the displayed list as it was. Only a failure shows
        /// an error dialog.
        /// </summary>
        private void WorkerCompletedSearch(ParmsSearchCriteria input, Object result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(
                    CommonMessages.ERROR_TITLE, 
                    SCMUILibraryResources.GenericErrorSearchingStreams,
                    error);
                return;
            }

            try
            {
                System.Collections.Generic.List<WorkspaceStreamItem> results = this.searchStreamWorkspace.SearchResult;
                // Exclusions are removed from a copy because removing from results while iterating
                // it would throw.
                System.Collections.Generic.List<WorkspaceStreamItem> copy = new System.Collections.Generic.List<WorkspaceStreamItem>();
                copy.AddRange(results);
                // Example: results [A, B, C] with B's ItemId excluded give a copy of [A, C], which
                // is then displayed.
                if (data.TobeExcludedItemIds != null && data.TobeExcludedItemIds.Count > 0) {
                    foreach (WorkspaceStreamItem item in results)
                    {
                        if (data.TobeExcludedItemIds.Contains(item.Workspace.ItemId))
                        {    
                            copy.Remove(item);
                        }
                    }
                }
                // After repopulating, the selection may have moved to a different item or been
                // cleared, so the selected or unselected event is sent again.
                data.PopulateItems(copy);
                // When searchCriteria changes, the 'next item' selected may not be the
                // same as the previous one.
                SendSelectUnselectEvents(this, new EventArgs());
            } catch (Exception e)
            {
                // Failures while populating are only traced. They are not shown to the user.
                RTCTrace.Msg(TraceLevel.Warning, "WorkspaceStreamPicker::WorkerCompletedSearch: error " + e.ToString());
            }
        }
        
        /// <summary>
        /// Disabling leaves the checked state and currentFlowDirectionSelection unchanged.
        /// </summary>
        private void EnableFlowDirection(Boolean enable)
        {
            this.Radio_Incoming.IsEnabled = enable;
            this.Radio_Outgoing.IsEnabled = enable;
            this.Radio_IncomingOutgoing.IsEnabled = enable;
        }
        
        /// <summary>
        /// Records the selected item first, even when flow direction is hidden, so
        /// OnWorkspaceStreamDoubleClicked can detect a missed selection. It then sets the radios
        /// from the first flow target whose workspace id matches the selection. With no flow
        /// targets or no match, it falls back to BOTH.
        /// </summary>
        private void SetFlowDirection()
        {
            currentSelectedItem = data.SelectedWorkspace;
            if (!data.showFlowDirection)
            {
                return;
            }
            this.EnableFlowDirection(true);

            /**
             * Since we are putting this picker on the SelectMergeWorkspacePage, 
             * we are not guaranteed to have the flow targets.
             * In that case, make incoming, outgoing and incoming-outgoing enabled.
             */
            if (data.flowTargets != null && data.flowTargets.Count > 0)
            {
                
                // Matching is by workspace ItemId, so the first flow target for the selected item
                // decides the direction.
                foreach (filesystem_rest_client_dtos.WorkspaceFlowEntryDTO entry in data.flowTargets)
                {
                    if (entry.WorkspaceItemId.Equals(data.SelectedWorkspace.Workspace.ItemId))
                    {
                        Boolean incomingEnabled = entry.CurrentIncomingFlow;
                        Boolean outgoingEnabled = entry.CurrentOutgoingFlow;
                        
                        // The current flow flags take priority. Only if both are false are the
                        // configured flags used. For example, current false/false with configured
                        // incoming true and outgoing false gives INCOMING.
                        if (!incomingEnabled && !outgoingEnabled) 
                        {
                            incomingEnabled = entry.IncomingFlow;
                            outgoingEnabled = entry.OutgoingFlow;
                        } 
                        
                        if (incomingEnabled && outgoingEnabled)
                        {
                            Radio_Incoming.IsChecked = false;
                            Radio_Outgoing.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.BOTH;
                        }
                        else if (incomingEnabled)
                        {
                            Radio_Outgoing.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = false;
                            Radio_Incoming.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.INCOMING;
                        }
                        else if (outgoingEnabled)
                        {
                            Radio_Incoming.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = false;
                            Radio_Outgoing.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.OUTGOING;
                        }
                        // An entry with every flag false still returns here, so the radios and the
                        // direction stay as they were.
                        return;
                    }
                }
            } 
            // No flow targets or no matching entry means the direction is unknown, so BOTH is
            // selected.
            Radio_Incoming.IsChecked = false;
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
        }
        
        /// <summary>
        /// The flow radios are updated before subscribers run, so handlers of
        /// WorkspaceStreamSelected can read isIncomingFlow and isOutgoingFlow.
        /// </summary>
        private void OnWorkspaceStreamSelected(object sender, EventArgs e)
        {
            SetFlowDirection();
            if (WorkspaceStreamSelected != null)
            {
                WorkspaceStreamSelected(sender, e);
            }
        }
        
        /// <summary>
        /// Disables the flow radios and resets the tracked item, so a later double click recomputes
        /// the flow direction.
        /// </summary>
        private void OnWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            EnableFlowDirection(false);
            currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            if (WorkspaceStreamUnselected != null)
            {
                WorkspaceStreamUnselected(sender, e);
            }
        }

        private void OnWorkspaceStreamDoubleClicked(object sender, EventArgs e)
        {
            // The reference comparison spots a double click on an item that never went through the
            // selection path, and applies its flow direction first.
            if (data.SelectedWorkspace != currentSelectedItem)
            {
                /**
                 * There was no previous selection event (e.g., when the user clicked on enlarge)
                 * so we simulate it.
                 */
                SetFlowDirection();
            }
            if (WorkspaceStreamDoubleClicked != null)
            {
                WorkspaceStreamDoubleClicked(sender, e);
            }
        }
        
        /// <summary>
        /// Handles the repository combo. Choosing the NEW_DROPDOWN entry opens connection creation
        /// and returns without searching. Any other entry searches that repository with the current
        /// text and filter.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SearchRepository.SelectedItem == null)
            {
                return;
            }
            String selectedLabel = (this.SearchRepository.SelectedItem as ComboBoxItem).Content as String;
            if (selectedLabel.Equals(SCMUILibraryResources.NEW_DROPDOWN))
            {
                // On success, the combo is rebuilt with the new repository selected. Otherwise it
                // reselects the item that was replaced, taken from RemovedItems, or the first
                // entry if there was none.
                ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this.Parent);
                
                if (repository != null && repository.ConnectionInfo.RepositoryURI != null &&
                    repository.State == TeamRepositoryState.Connected)
                {
                    this.InitRepositoryCombo(repository.ConnectionInfo.RepositoryURI);
                }
                else 
                {
                    this.InitRepositoryCombo(e.RemovedItems.Count > 0 ? (e.RemovedItems[0] as ComboBoxItem).Content as string : null);
                }
                return;
            }            
            // The entry text is the repository URI.
            ITeamRepository repository1 = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedLabel);
            PerformSearch(TextBox_SearchString.Text, repository1, currentRadioSelection);
        }

        /// <summary>
        /// Validates or logs in to the selected repository. On success it only disables the button
        /// and focuses the search box, and starts no search itself.
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SearchRepository.SelectedItem == null)
            {
                return;
            }
            String selectedLabel = (this.SearchRepository.SelectedItem as ComboBoxItem).Content as String;

            IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, SCMUILibraryResources.LOGGING_IN);
            ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(this, selectedLabel, statusViewer);

            if (repository != null && repository.State == TeamRepositoryState.Connected)
            {
                LoginButton.IsEnabled = false;
                TextBox_SearchString.Focus();
            }
        }
        
        /// <summary>
        /// This handler and the next two keep exactly one flow radio checked and keep
        /// currentFlowDirectionSelection equal to it.
        /// </summary>
        private void Radio_Incoming_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = false;
            Radio_Incoming.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.INCOMING;
        }
        
        private void Radio_Outgoing_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Incoming.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = false;
            Radio_Outgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.OUTGOING;
        }
        
        private void Radio_IncomingOutgoing_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Incoming.IsChecked = false;
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
        }
        
    }
        
    /// <summary>
    /// Shared icon names, an image path and the "no selection" dummy item used by the picker.
    /// </summary>
    public class WorkspaceStreamPickerConstants
    {    
        public const String RELATIVEPATH = "..\\..\\images\\";
        public const String STREAM_ICON = "stream_obj.gif";
        public const String WORKSPACE_ICON = "workspace_obj.gif";
        public const String SEPARATOR_ICON = "Jazz_16.gif";
        
        /// <summary>
        /// Built on first access and reused afterward, because the picker detects "no selection" by
        /// reference equality with this one instance.
        /// </summary>
        private static WorkspaceStreamItem dummyWorkspace;
        
        public static WorkspaceStreamItem DUMMY_WORKSPACE {
            get {
                if (dummyWorkspace == null) {
                    BasicWorkspaceDetails sw = new BasicWorkspaceDetails();
                    sw.setWorkspaceName(SCMUILibraryResources.RepositoryMatchesSeparator);                
                    dummyWorkspace = new WorkspaceStreamItem(sw);
                }
                return dummyWorkspace;
            }
        }
    }
}
