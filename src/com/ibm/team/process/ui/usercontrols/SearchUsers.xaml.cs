/*
 * Lets the user pick one or more contributors of a repository, first from the local contributor
 * cache and then from the server. On open, the matching list shows every cached contributor for
 * the repository URI. Typing restarts a 700 ms timer whose tick filters that cache locally.
 * Return, the search button or the archived-users check box instead start a server query through
 * an OperationRunner, with RetrieveUsers doing the work and ShowUsers showing the result. Only the
 * latest runner is kept, and each new search or timer tick cancels it first. Callers read the
 * choice through GetSelectedContributors or GetSelectedContributor, which also add each returned
 * contributor to the cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Threading;
using com.ibm.team.process.common.wrapper;
using System.Windows.Markup;
using System.Diagnostics;

namespace com.ibm.team.process.ui.usercontrols
{
    public partial class SearchUsers : UserControl
    {
        /// <summary>
        /// Carries the query text and the archived flag to the worker thread in one object; the
        /// shorter constructors default to empty text and to showing archived users.
        /// </summary>
        private class UserSearchParameters
        {
            public string Text { get; set; }
            public bool HideArchivedUsers { get; set; }

            public UserSearchParameters()
                : this(string.Empty)
            {
            }
            public UserSearchParameters(string text)
                : this(text, false)
            {
            }
            public UserSearchParameters(string text, bool hideArchivedUsers)
            {
                this.Text = text;
                this.HideArchivedUsers = hideArchivedUsers;
            }
        }

        /// <summary>
        /// Owner passed to the error handler when a server search fails, together with
        /// errorDialogTitle.
        /// </summary>
        private readonly DependencyObject parent;
        private readonly ITeamRepository repository;
        private readonly String errorDialogTitle;
        /// <summary>
        /// Created only in multi-selection mode and null otherwise, which is why the public query
        /// methods check it for null before use.
        /// </summary>
        private readonly ObservableCollection<ContributorWorkingCopy> selectedContributorList;
        private readonly bool multiSelection;

        /// <summary>
        /// Debounce timer for typing: every text change restarts it, so the local filter runs once,
        /// 700 ms after the last keystroke.
        /// </summary>
        private DispatcherTimer delayTimer;

        /// <summary>
        /// Runner of the most recent server search; ScheduleSearch replaces it and CancelSearch
        /// acts on it, so at most one search can still report back.
        /// </summary>
        private OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>> runner;

        public SearchUsers(DependencyObject parent, ITeamRepository repository,
            bool multiSelection, String errorDialogTitle)
        {
            // The timer is built before InitializeComponent so that it exists for the TextChanged
            // handler, which reads and restarts it.
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);

            InitializeComponent();

            // Multi-selection shows the selected-users pane at 0.4 of the star height and starts
            // both move buttons disabled until a list has a selection.
            if (multiSelection)
            {
                this.selectedUsersRow.Height = new GridLength(0.4, GridUnitType.Star);
                this.selectedUsersGrid.Visibility = Visibility.Visible;
                selectedContributorList = new ObservableCollection<ContributorWorkingCopy>();
                selectedUsersListBox.DataContext = selectedContributorList;
                this.selectButton.IsEnabled = this.deselectButton.IsEnabled = false;
            }
            else
            {
                this.selectedUsersRow.Height = GridLength.Auto;
            }

            this.parent = parent;
            this.repository = repository;
            this.errorDialogTitle = errorDialogTitle;
            this.multiSelection = multiSelection;

            // Extended mode allows Shift and Ctrl selection of several users, which the select
            // button then moves as one batch.
            matchingUsersListBox.SelectionMode = multiSelection ? SelectionMode.Extended : SelectionMode.Single;
            searchUsersLabel.Content = ProcessUIResources.SearchUsers_SEARCH_TEXT_LABEL;
            matchingUsersLabel.Content = ProcessUIResources.SearchUsers_USERS_FROM_HISTORY;
            searchUsersButton.Content = ProcessUIResources.SearchUsersBntText;

            // The search button stays disabled until text is typed, and the progress bar and
            // details pane stay hidden until a search or a single selection needs them.
            searchUsersButton.IsEnabled = false;
            progressBar.Visibility = System.Windows.Visibility.Hidden;
            selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Hidden;

            InitializeContributors();
        }

        /// <summary>
        /// Stopping the timer makes each pause in typing trigger one local filter. Cancelling any
        /// running server search means its results cannot later overwrite the filtered list,
        /// because ShowUsers returns early on cancellation.
        /// </summary>
        void delayTimer_Tick(object sender, EventArgs e)
        {
            delayTimer.Stop();
            CancelSearch();
            PerformSearchInCachedUsers(this.searchUsersText.Text);
        }

        /// <summary>
        /// Performs search in cached contributors
        /// </summary>
        private void PerformSearchInCachedUsers(string searchCriteria)
        {
            // A null text is treated as empty, which shows the whole cache.
            searchCriteria = searchCriteria == null ? string.Empty : searchCriteria;

            ObservableCollection<ContributorWorkingCopy> filteredList = null;
            // The label shows the count format only for zero matches, which yields "0", and the
            // generic label otherwise. With empty text the label is not set here, because
            // TextChanged has already reset it to the history label.
            if (!String.IsNullOrEmpty(searchCriteria))
            {
                filteredList = GetFilteredCachedContributors(searchCriteria);
                matchingUsersListBox.DataContext = filteredList;
                if (filteredList.Count == 0)
                    this.matchingUsersLabel.Content = String.Format(ProcessUIResources.SearchUsers_MATCHING_FROM_HISTORY_FOUND_LABEL, filteredList.Count);
                else
                    this.matchingUsersLabel.Content = ProcessUIResources.SearchUsers_MATCHING_FROM_HISTORY_LABEL;
            }
            else
            {
                filteredList = GetCachedContributors();
                matchingUsersListBox.DataContext = filteredList;
            }
        }

        protected void InitializeContributors()
        {
            matchingUsersListBox.DataContext = GetCachedContributors();
        }

        /// <summary>
        /// Builds fresh working copies from the cached wrappers on every call; a repository with
        /// nothing cached gives an empty list rather than null.
        /// </summary>
        private ObservableCollection<ContributorWorkingCopy> GetCachedContributors()
        {
            ObservableCollection<ContributorWorkingCopy> contributorList = new ObservableCollection<ContributorWorkingCopy>();

            //look up contributor in cache
            ContributorWrapper[] cachedContributors = ContributorCache.DefaultInstance.GetContributors(this.repository.ConnectionInfo.RepositoryURI);
            if (cachedContributors != null)
            {
                ContributorWorkingCopy contributor;
                foreach (ContributorWrapper wr in cachedContributors)
                {
                    contributor = new ContributorWorkingCopy(wr.ItemId, this.repository);
                    contributor.UserId = wr.UserId;
                    contributor.Name = wr.UserName;
                    contributor.EmailAddress = wr.EmailAdress;
                    contributorList.Add(contributor);
                }
            }
            return contributorList;
        }

        /// <summary>
        /// Two filter modes, both case-insensitive. Without a leading space, the text is matched as
        /// a substring anywhere in the full name; with one, the trimmed text is matched only
        /// against the last space-separated word. For example, "smi" matches "Ann Smith" and
        /// "Smithers", while " smi" matches "Ann Smith" but not "Smithers". A lone "*" matches
        /// every contributor in either mode.
        /// </summary>
        private ObservableCollection<ContributorWorkingCopy> GetFilteredCachedContributors(string filter)
        {
            ObservableCollection<ContributorWorkingCopy> contributorList = new ObservableCollection<ContributorWorkingCopy>();

            //look up contributor in cache
            ContributorWrapper[] cachedContributors = ContributorCache.DefaultInstance.GetContributors(this.repository.ConnectionInfo.RepositoryURI);
            if (cachedContributors != null)
            {
                ContributorWorkingCopy contributor;
                //filter based on user name
                if (!filter.StartsWith(" "))
                {
                    foreach (ContributorWrapper wr in cachedContributors)
                    {
                        // Checking Trim() lets "* " also act as the match-all wildcard.
                        if (wr.UserName.ToLower().Contains(filter.ToLower()) || filter.Trim().Equals("*"))
                        {
                            contributor = new ContributorWorkingCopy(wr.ItemId, this.repository);
                            contributor.UserId = wr.UserId;
                            contributor.Name = wr.UserName;
                            contributor.EmailAddress = wr.EmailAdress;
                            contributorList.Add(contributor);
                        }
                    }
                }
                //filter based on last name
                else
                {
                    // The filter " " trims to an empty string, and every string contains the empty
                    // string, so it matches every name of two or more words.
                    filter = filter.Trim();
                    foreach (ContributorWrapper wr in cachedContributors)
                    {
                        string[] names;
                        // Splitting on single spaces means a name with a trailing space has an
                        // empty last word, and a name with no space is never matched in last-name
                        // mode.
                        names = wr.UserName.Split(' ');
                        if(names != null && names.Length > 1)
                        {
                            if (names[names.Length - 1].ToLower().Contains(filter.ToLower()) || filter.Equals("*"))
                            {
                                contributor = new ContributorWorkingCopy(wr.ItemId, this.repository);
                                contributor.UserId = wr.UserId;
                                contributor.Name = wr.UserName;
                                contributor.EmailAddress = wr.EmailAdress;
                                contributorList.Add(contributor);
                            }
                        }
                      
                    }
                }
            }
            return contributorList;
        }

        /// <summary>
        /// Down moves focus into the result list. Return starts a server search only when nothing
        /// is selected; otherwise the key is left unhandled and keeps routing to the enclosing
        /// window.
        /// </summary>
        private void OnSearchUsersText_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Down))
            {
                matchingUsersListBox.Focus();
            }
            else if (e.Key.Equals(Key.Return))
            {
                if (!HasElementsSelected())
                {
                    e.Handled = true;
                    SearchForUsers();
                }
            }
        }

        private void OnSearchUsersText_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.searchUsersButton.IsEnabled = !String.IsNullOrEmpty(this.searchUsersText.Text);

            // An empty text restores the history label here, because the empty-text branch of the
            // local filter does not set it.
            if (String.IsNullOrEmpty(this.searchUsersText.Text))
            {
                matchingUsersLabel.Content = ProcessUIResources.SearchUsers_USERS_FROM_HISTORY;
            }

            //Restart the timer whenever text is changed. Search is performed only after a wait period of 700 ms
            if (!delayTimer.IsEnabled)
            {
                delayTimer.Start();
            }
            else
            {
                delayTimer.Stop();
                delayTimer.Start();
            }
        }

        /// <summary>
        /// Toggling archived users re-runs the server search with the current text; with empty text
        /// nothing happens.
        /// </summary>
        private void OnShowArchivedUsers_Click(object sender, RoutedEventArgs e)
        {
            SearchForUsers();
        }

        /// <summary>
        /// The details pane needs exactly one selected user. With several or none selected it is
        /// hidden and cleared, while the select button is enabled for any selection.
        /// </summary>
        private void OnMatchingUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.selectButton.IsEnabled = matchingUsersListBox.SelectedItems.Count > 0;

            if (matchingUsersListBox.SelectedItems.Count == 1)
            {
                // The cast relies on every list bound here holding only ContributorWorkingCopy
                // items.
                ContributorWorkingCopy wcContributor = (ContributorWorkingCopy)matchingUsersListBox.SelectedItem;
                selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Visible;

                this.selectedUserDetails.Text = String.Format(ProcessUIResources.SeacrhUsers_USER_DETAILS_FORMAT, wcContributor.EmailAddress, wcContributor.UserId);
            }
            else
            {
                selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Hidden;
                selectedUserDetails.Text = string.Empty;
            }
        }

        private void OnSelectedUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.deselectButton.IsEnabled = selectedUsersListBox.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Stopping the timer matters: a tick fired after the server search starts would cancel it
        /// and replace the list with the local filter.
        /// </summary>
        public void SearchForUsers()
        {
           
            delayTimer.Stop();
            if (!String.IsNullOrEmpty(this.searchUsersText.Text))
            {
                ScheduleSearch();
            }
        }

        /// <summary>
        /// The search button is disabled until ShowUsers restores it, and any earlier search is
        /// cancelled first.
        /// </summary>
        private void ScheduleSearch()
        {
            this.searchUsersButton.IsEnabled = false;
            CancelSearch();

            bool hideArchivedUsers = true;
            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked and
            // archived users stay hidden. The tooltip names the action that the next click would
            // perform.
            if (showArchivedUsers.IsChecked.Equals(true))
            {
                showArchivedUsers.ToolTip = ProcessUIResources.HIDE_ARCHIVED_USERS;
                hideArchivedUsers = false;
            }
            else
            {
                showArchivedUsers.ToolTip = ProcessUIResources.SHOW_ARCHIVED_USERS;
            }

            UserSearchParameters searchParms = new UserSearchParameters(this.searchUsersText.Text, hideArchivedUsers);

            // A new runner is built for each search, bound to the progress bar, and stored so that
            // CancelSearch can reach it.
            runner = new OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>>(this.progressBar);
            progressBar.Visibility = Visibility.Visible;

            runner.Run(RetrieveUsers, searchParms, ShowUsers);
        }

        /// <summary>
        /// Completion of the server search, on the UI thread: shows the users found, or reports
        /// the error. A cancelled search leaves the list as it is.
        /// </summary>
        private void ShowUsers(UserSearchParameters searchParms, List<ContributorWorkingCopy> contributors, bool isCancelled, Exception error)
        {
            // These two steps come before the early returns, so the progress bar is hidden and the
            // button restored on cancellation and on error too.
            progressBar.Visibility = Visibility.Hidden;
            this.searchUsersButton.IsEnabled = !String.IsNullOrEmpty(this.searchUsersText.Text);
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(parent, errorDialogTitle, ProcessUIResources.SearchUsers_ERROR_SEARCHING_USERS, error);
                return;
            }
            // A null result is shown as an empty list, so the count label reads zero instead of
            // failing.
            ObservableCollection<ContributorWorkingCopy> foundList = new ObservableCollection<ContributorWorkingCopy>(contributors ?? new List<ContributorWorkingCopy>());
            matchingUsersListBox.DataContext = foundList;
            if (foundList.Count == 0)
                this.matchingUsersLabel.Content = String.Format(ProcessUIResources.SearchUsers_MATCHING_USERS_FOUND_LABEL, foundList.Count);
            else
                this.matchingUsersLabel.Content = ProcessUIResources.SearchUsers_MATCHING_USERS_LABEL;
        }

        /// <summary>
        /// Any exception raised while cancelling is logged as a warning and swallowed, so a new
        /// search can still be scheduled.
        /// </summary>
        private void CancelSearch()
        {
            if (runner != null)
            {
                try
                {
                    if (runner.CanCancel)
                    {
                        runner.Cancel();
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Cancelling user search operation");
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
            }
        }

        
        /// <summary>
        /// Runs through the OperationRunner with a 10-unit monitor: 5 units are marked before the
        /// query and 4 are given to the server call's sub-monitor. The finally block closes the
        /// monitor even when GetContributors throws. The query searches both name and user ID, and
        /// honours the archived flag.
        /// </summary>
        private List<ContributorWorkingCopy> RetrieveUsers(UserSearchParameters searchParms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.SearchUsers_RETRIEVING_USERS, 10);
            try
            {
                monitor.Worked(5);
                List<ContributorWorkingCopy> contributors =
                    ProcessClient.DefaultInstance.GetContributors(
                    searchParms.Text,
                    ContributorSearchField.NAME_AND_USER_ID,
                    false,
                    false,
                    searchParms.HideArchivedUsers,
                    null,
                    repository,
                    new SubProgressMonitor(monitor, 4));

                return contributors;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// In single-selection mode the list is null, so this always returns true there.
        /// </summary>
        public bool IsSelectedContributorListEmpty()
        {
            if(this.selectedContributorList != null && this.selectedContributorList.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// In multi-selection mode, users already moved to the selected pane or a selection in the
        /// result list count. In single mode only a selection in the result list counts.
        /// </summary>
        public bool HasElementsSelected()
        {
            if (this.multiSelection)
            {
                if (this.selectedContributorList != null && this.selectedContributorList.Count > 0)
                    return true;

                return matchingUsersListBox.HasItems && matchingUsersListBox.SelectedItems.Count > 0;
            }

            if (!this.matchingUsersListBox.HasItems)
                return false;

            return matchingUsersListBox.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The selected pane takes precedence, and the result-list selection is used only when that
        /// pane is empty or absent. Each returned contributor is written to the cache under the
        /// repository URI, so it appears in later cached lists and filters.
        /// </summary>
        public List<ContributorWorkingCopy> GetSelectedContributors()
        {
            List<ContributorWorkingCopy> selectedContributors = new List<ContributorWorkingCopy>();

            if (this.selectedContributorList != null && selectedContributorList.Count > 0)
            {
                string repoUri = this.repository.ConnectionInfo.RepositoryURI;
                foreach(ContributorWorkingCopy wcContributor in selectedContributorList)
                {
                    //save the contributor in the cache                    
                    ContributorCache.DefaultInstance.AddContributor(repoUri, new ContributorWrapper(repoUri, wcContributor.Name, wcContributor.UserId, wcContributor.ItemId, wcContributor.EmailAddress));
                    selectedContributors.Add(wcContributor);
                }

            }

            else if (this.matchingUsersListBox.SelectedItems != null && matchingUsersListBox.SelectedItems.Count > 0)
            {
                string repoUri = this.repository.ConnectionInfo.RepositoryURI;
                foreach(ContributorWorkingCopy wcContributor in matchingUsersListBox.SelectedItems)
                {
                    //save the contributor in the cache
                    ContributorCache.DefaultInstance.AddContributor(repoUri, new ContributorWrapper(repoUri, wcContributor.Name, wcContributor.UserId, wcContributor.ItemId, wcContributor.EmailAddress));
                    selectedContributors.Add(wcContributor);
                }
            }

            return selectedContributors;
        }


        /// <summary>
        /// Single-selection counterpart that uses SelectedItem, the first selected user, and caches
        /// it the same way; it returns null when nothing is selected.
        /// </summary>
        public ContributorWorkingCopy GetSelectedContributor()
        {
            ContributorWorkingCopy selectedContributor = this.matchingUsersListBox.SelectedItem as ContributorWorkingCopy;

            if (selectedContributor != null)
            {
                //save the contributor in the cache
                string repoUri = this.repository.ConnectionInfo.RepositoryURI;
                ContributorCache.DefaultInstance.AddContributor(repoUri, new ContributorWrapper(repoUri, selectedContributor.Name, selectedContributor.UserId, selectedContributor.ItemId, selectedContributor.EmailAddress));
            }

            return selectedContributor;
        }

        public void SetInitialFocus()
        {
            this.searchUsersText.Focus();
        }

        private void searchUsers_Click(object sender, RoutedEventArgs e)
        {
            SearchForUsers();
        }

        private void selectButton_Click(object sender, RoutedEventArgs e)
        {
            updateSelectedContributorList();           
        }

        /// <summary>
        /// The selected items are copied first because removing users from selectedContributorList
        /// also changes SelectedItems, which cannot be enumerated while it changes. Each user is
        /// appended to whatever list the result box currently shows, a filtered list or a server
        /// result, even if it does not match that filter.
        /// </summary>
        private void deselectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.selectedUsersListBox.SelectedItems.Count > 0)
            {
                List<ContributorWorkingCopy> selectedItems = new List<ContributorWorkingCopy>();
                foreach (object selectedItem in this.selectedUsersListBox.SelectedItems)
                {
                    selectedItems.Add(selectedItem as ContributorWorkingCopy);
                }
                {
                    ObservableCollection<ContributorWorkingCopy> matchingContributors = matchingUsersListBox.DataContext as ObservableCollection<ContributorWorkingCopy>;
                    foreach (ContributorWorkingCopy wcContributor in selectedItems)
                    {
                            this.selectedContributorList.Remove(wcContributor);
                            matchingContributors.Add(wcContributor);                   
                    }
                    this.selectedUsersListBox.SelectedItems.Clear();
                }
            }
        }
        /// <summary>
        /// Moves the result-list selection into the selected pane, again copying the selection
        /// before the collections change. Contains prevents adding the same user twice, but the
        /// user is removed from the result list either way.
        /// </summary>
        public void updateSelectedContributorList()
        {
            if (this.matchingUsersListBox.SelectedItems.Count > 0)
            {
                List<ContributorWorkingCopy> selectedItems = new List<ContributorWorkingCopy>();
                foreach (object selectedItem in this.matchingUsersListBox.SelectedItems)
                {
                    selectedItems.Add(selectedItem as ContributorWorkingCopy);
                }
                {
                    ObservableCollection<ContributorWorkingCopy> matchingContributors = matchingUsersListBox.DataContext as ObservableCollection<ContributorWorkingCopy>;
                    foreach (ContributorWorkingCopy wcContributor in selectedItems)
                    {
                        if (!this.selectedContributorList.Contains(wcContributor))
                        {
                            this.selectedContributorList.Add(wcContributor);                           
                        }
                        matchingContributors.Remove(wcContributor);
                    }
                    this.matchingUsersListBox.SelectedItems.Clear();
                }
            }
        }
    }
}
