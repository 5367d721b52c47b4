/*
 * A search box for repository components: the user types a name prefix, optionally picks an owner,
 * and matching components appear in the list box. Typing restarts a 700 ms DispatcherTimer, so a
 * search runs only after a pause. Changing the owner combo cancels any running search and searches
 * at once. InitPicker must run before either path, because both read the ComponentPickerData it
 * creates. A static OperationRunner builds ComponentData on a worker in GetComponentsInBackground,
 * and GetComponentsComplete then replaces the data's ItemsToDisplay with the results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.repository.common.service;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.client;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ComponentPicker.xaml
    /// </summary>
    public partial class ComponentPicker : UserControl
    {
        const char ESCAPE_CHAR = '\\';
        const string UNDERSCORE = "_";
        /// <summary>
        /// Used by GetComponents to decide whether the search text already ends in a wildcard.
        /// </summary>
        const string ASTERISK = "*";
        const string QUESTIONMARK = "?";

        /// <summary>
        /// Debounces typing: each text change restarts it, so Tick fires only after 700 ms without
        /// a keystroke.
        /// </summary>
        DispatcherTimer delayTimer;
        /// <summary>
        /// Search context and result list, created by InitPicker; the tick and combo handlers
        /// dereference it.
        /// </summary>
        ComponentPickerData data;

        public event System.EventHandler ComponentDoubleClicked;
        public event System.EventHandler ComponentSelectionChanged;

        public ComponentPicker()
        {
            // The timer is built before InitializeComponent, so it exists by the time any
            // XAML-wired handler such as OnTextChange can run.
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            InitializeComponent();
        }

        public void InitPicker(RepositoryInfo repository)
        {
            this.TextBox_SearchString.Focus();
            data = new ComponentPickerData(repository);
            // The combo shows ownedUserData; AddUserSelections adds the four fixed entries, and
            // index 0 then selects AnyUser, the first of them.
            ownedByCombo.DataContext = data.ownedUserData;

            AddUserSelections();
            ownedByCombo.SelectedIndex = 0;

            this.ListBox_SearchResult.DataContext = data;
        }

        /// <summary>
        /// Stop followed by Start resets the interval. For example, keystrokes at 0, 300 and 500 ms
        /// give a single tick at about 1200 ms.
        /// </summary>
        void OnTextChange(object sender, TextChangedEventArgs e)
        {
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
        /// Setting SelectedIndex to 0 inside FillUserList or GetTeamProjectArea re-enters this
        /// handler. The outer call then repeats SetOwnedUserInfo and the search, and CancelSearch
        /// stops the nested run.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData userDataSelection = ownedByCombo.SelectedItem as UserData;

            if (userDataSelection != null && data.Repo != null && data.Repo.IsLoggedIn())
            {
                // if choose other user, pop up contributor dialog
                if (userDataSelection.IsOtherUser)
                {
                    // GetContributors returns null when the dialog is cancelled; FillUserList then
                    // keeps the old entries and only reselects index 0.
                    FillUserList(GetContributors(data.Repo.GetRepository()));
                }
                // if choose other team process area, pop up process area picker dialog
                else if (userDataSelection.IsTeamPaArea)
                {
                    GetTeamProjectArea(data.Repo.GetRepository());
                }
            }

            SetOwnedUserInfo();
            // Cancelled runs are dropped by GetComponentsComplete, so an older query cannot
            // overwrite the results of this one.
            CancelSearch();

            // Unlike the timer path, this searches even when the text equals PrefixToSearch,
            // because the owner filter changed. Empty text searches nothing and leaves the list as
            // it is.
            PerformSearch(TextBox_SearchString.Text, data, Block_Progress);
        }

        void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ComponentDoubleClicked(sender, e);
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComponentSelectionChanged(sender, e);
        }


        /// <summary>
        /// Shows a modal multi-select contributor dialog. It returns the chosen contributors only
        /// when DialogResult is true, and null when the dialog is cancelled or closed.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            /*
             * Get multiple selection from dialog
             */
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, true, FilesystemUIResources.SelectUsers_Title, FilesystemUIResources.SelectUsersForSearch, "");
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                return dialog.GetSelectedContributors();

            }
            return null;
        }


        /// <summary>
        /// On OK, replaces the owner list with the chosen project area and/or team area, followed
        /// by the fixed entries. On cancel the list is untouched.
        /// </summary>
        private void GetTeamProjectArea(ITeamRepository repository)
        {
            /*
             * Get multiple selection from dialog
             */
            ProcessAreaPickerDialog dialog = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(dialog);

            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                data.ownedUserData.Clear();
                if (dialog.SelectedProjectArea != null)
                {
                    // The area's item id fills both id arguments of UserData.
                    data.ownedUserData.Add(new UserData(dialog.SelectedProjectArea.DTO.ItemId, dialog.SelectedProjectArea.DTO.Name,
                        dialog.SelectedProjectArea.DTO.ItemId, OwnerType.ProjectArea));
                }
                if (dialog.SelectedTeamArea != null)
                {
                    data.ownedUserData.Add(new UserData(dialog.SelectedTeamArea.ItemId, dialog.SelectedTeamArea.Name, dialog.SelectedTeamArea.ItemId, OwnerType.TeamArea));
                }

                AddUserSelections();
            }

            // Moves the selection off the placeholder entry to whatever entry is now first, such
            // as the chosen area or AnyUser.
            ownedByCombo.SelectedIndex = 0;
        }


        private void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            // A null or empty selection keeps the previous entries.
            if (contribList != null && contribList.Count > 0)
            {
                data.ownedUserData.Clear();
                foreach (ContributorWorkingCopy contributor in contribList)
                {
                    data.ownedUserData.Add(new UserData(contributor.ItemId, contributor.Name, contributor.UserId, OwnerType.Contributor));
                }

                AddUserSelections();
            }

            ownedByCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Appends without clearing; callers clear first, or the list is new. With no specific
        /// owners, AnyUser lands at index 0.
        /// </summary>
        private void AddUserSelections()
        {
            data.ownedUserData.Add(UserData.AnyUser);
            data.ownedUserData.Add(UserData.CurrentUserNode);
            data.ownedUserData.Add(UserData.OtherUserNode);
            data.ownedUserData.Add(UserData.OtherTeamPaArea);
        }

        /// <summary>
        /// Turns the combo selection into data.OwnedUser. The current-user node is replaced by a
        /// Contributor entry built from the repository's logged-in user. From OwnedUser, the item
        /// id and owner type are derived, and the background search reads those.
        /// </summary>
        private void SetOwnedUserInfo()
        {
            // null means no owner restriction for the component search
            UserData selectedOwner = ownedByCombo.SelectedItem as UserData;
            // A null selection, for example while the list is being cleared, is treated as no
            // owner filter.
            if (selectedOwner == null || selectedOwner.IsAnyUser)
            {
                data.OwnedUser = null;
            }
            else if (selectedOwner.IsCurrentUser)
            {
                data.OwnedUser = new UserData(data.Repo.GetCurrentUserItemId(), data.Repo.GetCurrentUserName(), data.Repo.GetCurrentUserId(), OwnerType.Contributor);
            }
            else
            {
                data.OwnedUser = selectedOwner;
            }
            // Both setters must follow the assignment above. GetComponentsInBackground reads
            // OwnedUserName and OwnedUserType, not OwnedUser.
            data.setOwnedUser(data.OwnedUser);
            data.setOwnedUserType(data.OwnedUser);
        }

        /// <summary>
        /// If the text equals the last searched prefix, the method returns before Stop, so the
        /// timer keeps ticking every 700 ms until the text differs.
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // if search string has been processsed 
            // then don't process it again.
            string searchText = TextBox_SearchString.Text;
            if (searchText.Equals(data.PrefixToSearch))
            {
                return;
            }

            //stop the timer
            delayTimer.Stop();
            CancelSearch();

            //if nothing to search then clear the list & return
            if (searchText.Length == 0)
            {
                // Resetting the prefix to "" means the next non-empty text is treated as new, and
                // later empty-text ticks return at the equality check.
                data.ClearItems();
                data.PrefixToSearch = "";
                return;
            }

            // checkout and perform search!
            PerformSearch(TextBox_SearchString.Text, data, Block_Progress);
        }

        /// <summary>
        /// Shared by every ComponentPicker instance. Each PerformSearch replaces it, so
        /// CancelSearch reaches only the most recent run.
        /// </summary>
        static OperationRunner<ComponentPickerData, List<ComponentData>> runner;

        /// <summary>
        /// Records the prefix first so the timer's equality check treats it as handled. It then
        /// starts a non-blocking run whose progress is shown in the given TextBlock.
        /// </summary>
        private static void PerformSearch(string searchText, ComponentPickerData searchData, TextBlock progressText)
        {
            // An empty string starts no search and leaves the current results shown.
            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }

            searchData.PrefixToSearch = searchText;

            EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(progressText, true, null);
            runner = new OperationRunner<ComponentPickerData, List<ComponentData>>(viewer);
            runner.IsBlocking = false;
            runner.Run(GetComponentsInBackground, searchData, GetComponentsComplete);
        }


        /// <summary>
        /// Runs off the UI thread and returns an empty list when the repository is not logged in.
        /// Each ScmComponent is wrapped in a ComponentData with a null second argument.
        /// </summary>
        static List<ComponentData> GetComponentsInBackground(ComponentPickerData input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);
            try
            {
                List<ComponentData> foundItems = new List<ComponentData>();
                if (input.Repo.IsLoggedIn())
                {
                    List<ScmComponent> candidates = GetComponents(input.Repo.GetRepository(), input.OwnedUserName, input.OwnedUserType, input.PrefixToSearch,
                        new SubProgressMonitor(monitor, 25));
                    // Together with the 25-unit sub-monitor, this accounts for 50 of the 100 units
                    // before Done.
                    monitor.Worked(25);
                    if (candidates != null)
                    {
                        for (int i = 0; i < candidates.Count; i++)
                        {
                            ScmComponent ScmComp = candidates[i];
                            ComponentData workingCopy = new ComponentData(ScmComp, null);
                            foundItems.Add(workingCopy);
                        }
                    }
                }
                // Checks for a cancel requested during the query before any results are handed
                // back.
                ProgressMonitorUtil.CheckCancel(monitor);
                return foundItems;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Appends "*" unless the text already ends in "*" or "?": "lib" becomes "lib*", "lib?" is
        /// unchanged, and "li*b" becomes "li*b*". ownerId is the item id from OwnedUserName.
        /// Unknown or any other owner type searches the whole repository.
        /// </summary>
        private static List<ScmComponent> GetComponents(ITeamRepository repository, string ownerId, OwnerType type, string searchText, IProgressMonitor monitor)
        {
            // add on the wildcard if it is not in the string.
            bool noAsterisk = !searchText.EndsWith(ASTERISK) && !searchText.EndsWith(QUESTIONMARK);
            if (noAsterisk)
            {
                searchText += ASTERISK;
            }

            switch (type)
            {
                case OwnerType.ProjectArea:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByProjectArea(repository, ownerId, searchText, true, monitor);
                case OwnerType.TeamArea:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByTeamArea(repository, ownerId, searchText, true, monitor);
                case OwnerType.Contributor:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByContributor(repository, ownerId, searchText, true, monitor);
                default:
                    return ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, searchText, true, monitor);
            }
        }


        /// <summary>
        /// Cancelled runs are dropped silently. Errors go to ExceptionHandler, and a failure while
        /// filling the list is only traced.
        /// </summary>
        static void GetComponentsComplete(ComponentPickerData input, List<ComponentData> result, Boolean isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(FilesystemUIResources.FetchingComponents, FilesystemUIResources.ProblemFetchingComponents, error);
                return;
            }
            try
            {
                input.PopulateItems(result);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ComponentPicker::GetComponentsComplete: error " + e);
            }
        }


        /// <summary>
        /// Static, so it stops the latest search started by any instance; exceptions from Cancel
        /// are swallowed.
        /// </summary>
        public static void CancelSearch()
        {
            if (runner != null)
            {
                try
                {
                    runner.Cancel();
                }
                catch
                {
                    // somehow sometimes runner is null even if we check for it above.
                    // that's why we need this try/catch. 
                }
            }
        }
    }

    /// <summary>
    /// Holds the search context and results shared between the UI thread and the completion
    /// callback; ItemsToDisplay is what the list box shows.
    /// </summary>
    public class ComponentPickerData
    {
        private WorkerThreadObservableCollection<ComponentData> _ItemsToDisplay = new WorkerThreadObservableCollection<ComponentData>();
        /*
         * Search Context - default is search for component by all user 
         */
        public RepositoryInfo Repo { get; set; }
        public UserData OwnedUser { get; set; }
        /// <summary>
        /// Despite its name, this holds the owner's item id, or null for no owner; only
        /// setOwnedUser sets it.
        /// </summary>
        public string OwnedUserName { get; private set; }
        public OwnerType OwnedUserType { get; private set; }
        /// <summary>
        /// Backs the owner combo; the reference is fixed, and the picker replaces its contents.
        /// </summary>
        public readonly ObservableCollection<UserData> ownedUserData;

        /*
         * To prevent making the same query.
         */
        public string PrefixToSearch { get; set; }

        public WorkerThreadObservableCollection<ComponentData> ItemsToDisplay { get { return this._ItemsToDisplay; } }


        public ComponentPickerData(RepositoryInfo repository)
        {
            this.Repo = repository;
            this.ownedUserData = new ObservableCollection<UserData>();
            this.OwnedUser = null;
        }

        public void setOwnedUser(UserData ownedUser)
        {
            OwnedUserName = (ownedUser != null) ? ownedUser.ItemID : null;
        }

        //   if the ownedUser is null, then we do a search for all the components,
        //  therefore, the type is unknown.
        public void setOwnedUserType(UserData ownedUser)
        {
            OwnedUserType = (ownedUser != null) ? ownedUser.Type : OwnerType.Unknown;
        }

        /// <summary>
        /// Clears before adding, so each completed search replaces the previous results instead of
        /// appending to them.
        /// </summary>
        internal void PopulateItems(List<ComponentData> components)
        {
            this._ItemsToDisplay.Clear();
            foreach (ComponentData c in components)
            {
                this._ItemsToDisplay.Add(c);
            }
        }

        public void ClearItems()
        {
            this._ItemsToDisplay.Clear();
        }

    }
}
