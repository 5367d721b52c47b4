/*
 * A modal WPF dialog that gathers lock search filters (repository, component, location, lock
 * owner, one file and a result limit) and, on Search, stores them as a ParmsLockSearchCriteria
 * together with the chosen repository for the caller to read. Each combo is bound to its own
 * ObservableCollection seeded with special nodes, and picking a browse-style node opens a picker
 * whose result is inserted at index 0 and selected. Changing the repository resets the owner,
 * component, location and file choices, while changing component or location clears only the file.
 * Most handlers finish with UpdateControls, which recomputes enabled states and can disable Search
 * when a picked stream lacks the chosen component.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using ComponentData = com.ibm.team.scm.ui.searchdata.ComponentData;
using LocationData = com.ibm.team.scm.ui.searchdata.LocationData;
using RepositoryInfo = com.ibm.team.scm.ui.searchdata.RepositoryInfo;
using UserData = com.ibm.team.scm.ui.searchdata.UserData;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.service.rest;
using ParmsLockSearchCriteria = com.ibm.team.scm.common.rest.ParmsLockSearchCriteria;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    public partial class LocksSearchDialog
    {
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// Compared against DisplayName to find the placeholder repository entry, which
        /// OnRepositorySelect removes once a real connection has been created.
        /// </summary>
        private readonly string BLANK = "";

        public ITeamRepository SearchRepository { get; private set; }

        /// <summary>
        /// Read from the shared SearchPersistedData singleton, which is also the DataContext of
        /// maxResultsTextBox, so the limit typed in the box is the value used here.
        /// </summary>
        public int MaxResults
        {
        get { return SearchPersistedData.Instance.MaxResults; }
        }

        /// <summary>
        /// Item ID of the file picked through Browse, or null when none is chosen; it is cleared
        /// whenever repository, component or location changes and is sent as versionableItemId.
        /// </summary>
        public string ModifiesItem { get; set; }

        /// <summary>
        /// Assigned only by OnSearch, and only when the selected repository is logged in.
        /// </summary>
        public ParmsLockSearchCriteria SearchCriteria { get; private set; }

        #region private instance variables

        /// <summary>
        /// Last regular repository entry selected; OnRepositorySelect restores it when creating a
        /// new connection is cancelled.
        /// </summary>
        private RepositoryInfo savedRepoSelection;
        /// <summary>
        /// Workspace of the stream last chosen in the stream picker; CheckComponentAndWorksapce
        /// uses it only while its ItemId matches the current location selection.
        /// </summary>
        private Workspace selectedLocation;

        readonly ObservableCollection<LocationData> locationData;
        readonly ObservableCollection<ComponentData> componentData;
        readonly ObservableCollection<UserData> ownedByUserData;
        readonly ObservableCollection<RepositoryInfo> repositoryData;

        #endregion private instance variables

        #region public methods

        /// <summary>
        /// The collections are created and bound as DataContexts before being filled, and
        /// UpdateControls runs last so enabled states match the initial selections; Search starts
        /// disabled.
        /// </summary>
        public LocksSearchDialog(DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            SearchRepository = null;
            searchButton.IsEnabled = false;

            componentData = new ObservableCollection<ComponentData>();
            componentCombo.DataContext = componentData;

            locationData = new ObservableCollection<LocationData>();
            locationCombo.DataContext = locationData;

            ownedByUserData = new ObservableCollection<UserData>();
            ownedByCombo.DataContext = ownedByUserData;

            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;

            FillRepositoryInfo();
            ownedByUserData.Clear();
            AddUserSelections(ownedByCombo.DataContext as ObservableCollection<UserData>);
            ownedByCombo.SelectedIndex = 0;

            maxResultsLabel.Content = FilesystemUIResources.MaxResults;
            maxResultsTextBox.DataContext = SearchPersistedData.Instance;
            // The error text is formatted with int.MaxValue as the upper bound of the accepted
            // number.
            integerValidtionRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, int.MaxValue);
            integerValidtionRule.CheckForPositiveNumber = true;

            InitializeComponentCombo();

            browseModifiesFileButton.Content = FilesystemUIResources.Browse;
            clearModifiesFileButton.Content = FilesystemUIResources.ClearButton;

            UpdateControls();
        }

        #endregion public methods

        #region event handlers

        /// <summary>
        /// Resets owner to the three special entries with the first one selected, restores the
        /// component and location combos to their defaults, and clears the file, since IDs from the
        /// previous repository no longer apply.
        /// </summary>
        private void HandleRepositoryChange()
        {
            ownedByUserData.Clear();
            AddUserSelections(ownedByCombo.DataContext as ObservableCollection<UserData>);
            ownedByCombo.SelectedIndex = 0;

            InitializeComponentCombo();
            InitializeLocationCombo();

            ClearModifiesItem();
        }

        /// <summary>
        /// Leaves only the Any and Browse nodes and selects Any; OnComponentSelect also calls it so
        /// that a previously browsed component is dropped before the new one is inserted.
        /// </summary>
        private void InitializeComponentCombo()
        {
            componentData.Clear();
            componentData.Add(ComponentData.AnyComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Puts the Any and Stream picker nodes first, then appends the cached streams of the
        /// selected repository only when it is logged in, and selects Any.
        /// </summary>
        private void InitializeLocationCombo()
        {
            locationData.Clear();
            locationData.Add(LocationData.AnyLocationNode);
            locationData.Add(LocationData.StreamLocationNode);

            var info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                LoadStreams(info.GetRepository(), locationData);
            }
            locationCombo.SelectedIndex = 0;
        }
 
        /// <summary>
        /// Streams are taken from the WorkspaceRegistry cache and kept only when their Repository
        /// is the same object as repo; a null repo adds nothing.
        /// </summary>
        private static void LoadStreams(ITeamRepository repo, ICollection<LocationData> collection)
        {
            if (repo != null)
            {
                var registry = WorkspaceRegistry.DefaultInstance;
                var localStreams = registry.GetCachedStreams();
                foreach (var stream in localStreams)
                {
                    if (stream.Repository == repo)
                    {
                        collection.Add(new LocationData(stream.DTO.ItemId, stream.DisplayName, true));
                    }
                }
            }
        }

        /// <summary>
        /// Adds one entry per known repository and selects the first, or a placeholder when there
        /// are none; in both cases a final entry with a null repository is appended, which OnLogin
        /// treats as needing a new connection.
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] resp = repositoryClient.GetTeamRepositories();
            if (resp != null && resp.Length > 0)
            {
                for (int i = 0; i < resp.Length; i++)
                {
                    repositoryData.Add(new RepositoryInfo(resp[i]));
                }
                repoCombo.SelectedIndex = 0;
            }
            else
            {
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            repositoryData.Add(new RepositoryInfo((ITeamRepository)null));
        }

        /// <summary>
        /// For a selected entry that is not logged in, a null repository leads to creating a new
        /// connection attached to that entry, otherwise it logs in; UpdateControls then refreshes
        /// the buttons either way.
        /// </summary>
        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && !info.IsLoggedIn())
            {
                if (info.GetRepository() == null)
                {
                    var server = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(server);
                }
                else
                {
                    info.Login(this);
                }
            }
            UpdateControls();
        }

        /// <summary>
        /// Selecting the new-repository node creates a connection; on success the placeholder is
        /// removed, the new entry is inserted at the top and selected, and dependent combos are
        /// reset, while on cancel the selection reverts to savedRepoSelection.
        /// </summary>
        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null)
            {
                if (info.IsNewRepository())
                {
                    ITeamRepository repository =
                       RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repository != null)
                    {
                        info = new RepositoryInfo(repository);
                        // Any guards the case of no placeholder, because Single throws when
                        // nothing matches.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                        {
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());
                        }
                        repositoryData.Insert(0, info);
                        // Setting SelectedItem raises this handler again for a regular entry,
                        // which records it in savedRepoSelection.
                        repoCombo.SelectedItem = info;

                        HandleRepositoryChange();
                    }
                    else
                    {
                        repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    savedRepoSelection = info;
                    HandleRepositoryChange();
                }
                UpdateControls();
            }

            // Marking the routed SelectionChanged event handled stops it from bubbling to parent
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Choosing the Browse node opens ComponentList, scoped to the location only when it is a
        /// workspace stream; on OK the combo is reset and the picked component inserted and
        /// selected, otherwise the selection moves to the SelectionBoxItem index instead of staying
        /// on Browse.
        /// </summary>
        private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                var componentData = componentCombo.SelectedItem as ComponentData;
                if (componentData != null && componentData.IsBrowseNode)
                {
                    var list = new ComponentList(this, info, GetLocationIDIfWorkspaceStream());
                    list.FetchComponents();
                    if (list.DialogResult == true)
                    {
                        InitializeComponentCombo();
                        // this. is needed because the local variable componentData hides the
                        // field.
                        this.componentData.Insert(0, list.SelectedComponent);
                        componentCombo.SelectedItem = list.SelectedComponent;
                    }
                    else
                    {
                        componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
                    }
                }

                // The chosen file may not belong to the new component, so it is cleared.
                ClearModifiesItem();
                UpdateControls();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Choosing the Stream node opens StreamPickerDialog; on OK the workspace is fetched, kept
        /// in selectedLocation and added at the top of the list, and streams picked earlier stay in
        /// the list.
        /// </summary>
        private void OnLocationSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                var locationData = locationCombo.SelectedItem as LocationData;
                if (locationData != null && locationData.IsStreamNode)
                {
                    var dlg = new StreamPickerDialog(info.GetRepository().ConnectionInfo.RepositoryURI);
                    WPFUtil.ShowModalDialog(dlg);
                    if (dlg.DialogResult == true && dlg.Selection != null)
                    {

                        var selection = dlg.Selection;
                        // The repository is looked up by the URL carried in the picker's selection
                        // rather than taken from the selected combo entry.
                        var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selection.repositoryUrl);
                        selectedLocation = ScmClient.DefaultInstance.GetWorkspace(repo, selection.ItemId, null).Workspace;

                        var newLocationData = new LocationData(selectedLocation.ItemId, selectedLocation.Name, selectedLocation.Stream);
                        this.locationData.Insert(0, newLocationData);
                        locationCombo.SelectedItem = newLocationData;
                    }
                    else
                    {
                        locationCombo.SelectedIndex = locationCombo.Items.IndexOf(locationCombo.SelectionBoxItem);
                    }

                }

                ClearModifiesItem();
                UpdateControls();
            }

            e.Handled = true;
        }

        #endregion event handlers

        #region private methods

        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// Login is enabled only for an entry that is neither logged in nor the new-repository
        /// node, and the other combos and Search follow login state; Search also needs the limit
        /// text to parse as a positive int, and Browse needs a specific location.
        /// </summary>
        private void UpdateControls()
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null)
            {
                loginButton.IsEnabled = !info.IsLoggedIn() && !info.IsNewRepository();
                componentCombo.IsEnabled = locationCombo.IsEnabled = searchButton.IsEnabled = info.IsLoggedIn();
                ownedByCombo.IsEnabled = info.IsLoggedIn();

                int intValue;
                // TryParse leaves intValue at 0 on failure, so "abc" fails both checks, while "-5"
                // parses but fails the check that it is greater than zero.
                searchButton.IsEnabled &= Int32.TryParse(maxResultsTextBox.Text, out intValue);
                searchButton.IsEnabled &= intValue > 0;

                browseModifiesFileButton.IsEnabled = GetLocationID() != null;

                CheckComponentAndWorksapce();
            }
            else
            {
                loginButton.IsEnabled = false;
                componentCombo.IsEnabled = locationCombo.IsEnabled = searchButton.IsEnabled = false;
                browseModifiesFileButton.IsEnabled = false;
                ownedByCombo.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs only when a specific component and location are chosen and that location is the
        /// picked workspace; a component found among its current flows leaves states unchanged,
        /// otherwise an error is shown and Search and Browse are disabled.
        /// </summary>
        private void CheckComponentAndWorksapce()
        {
         errorText.Content = string.Empty;
            if (GetComponentID() != null && GetLocationID() != null && selectedLocation != null
                && selectedLocation.ItemId.Equals(GetLocationID()))
            {
                String componentId = GetComponentID();
                foreach (ComponentFlow flow in selectedLocation.CurrentComponentFlows)
                {
                    if (flow.Component.ItemId.Equals(componentId))
                    {
                        return;
                    }

                }
                errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
                searchButton.IsEnabled = browseModifiesFileButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// The order matters because callers select index 0, which makes Any the default; a null
        /// list is ignored.
        /// </summary>
        private void AddUserSelections(ICollection<UserData> userList)
        {
            if (userList != null)
            {
                userList.Add(UserData.AnyUser);
                userList.Add(UserData.CurrentUserNode);
                userList.Add(UserData.OtherUserNode);
            }
        }

        /// <summary>
        /// Replaces the list with the chosen contributors followed by the three special nodes; a
        /// null or empty contributor list, as returned on cancel, leaves it untouched.
        /// </summary>
        private void FillUserList(ObservableCollection<UserData> comboData, ICollection<ContributorWorkingCopy> contribList)
        {
            if (comboData == null)
            {
                return;
            }

            if (contribList != null && contribList.Count > 0)
            {
                comboData.Clear();
                foreach (var user in contribList)
                {
                    comboData.Add(new UserData(user.ItemId, user.Name, user.UserId, OwnerType.Requested));
                }
                AddUserSelections(comboData);
            }
        }

        private string GetComponentID()
        {
            var component = componentCombo.SelectedItem as ComponentData;
            // null will be returned if the special node is selected which has a NULL ItemID
            return (component == null || component.IsSpecial) ? null : component.ItemID;
        }

        private string GetLocationID()
        {
            var location = locationCombo.SelectedItem as LocationData;
            // null will be returned if the special node is selected which has a NULL ItemID
            return (location == null || location.IsSpecial) ? null : location.ItemID;
        }

        /// <summary>
        /// Narrower than GetLocationID: a specific location whose IsWorkspaceStream is false also
        /// yields null, and OnComponentSelect passes the result to ComponentList.
        /// </summary>
        private string GetLocationIDIfWorkspaceStream()
        {
            var location = locationCombo.SelectedItem as LocationData;
            // null will be returned if the special node is selected which has a NULL ItemID
            return (location == null || location.IsSpecial || !location.IsWorkspaceStream) ? null : location.ItemID;
        }

        /// <summary>
        /// Null selection or the Any node gives null, the current-user node resolves through the
        /// repository's current user item ID, and every other entry, including contributors from
        /// the picker, returns its own ItemID.
        /// </summary>
        private string GetAuthorID()
        {
            var requester = ownedByCombo.SelectedItem as UserData;
            // && binds tighter than ||, so this reads as null selection or a special Any node.
            if (requester == null || requester.IsSpecial && requester.IsAnyUser)
            {
                return null;
            }

            if (requester.IsSpecial && requester.IsCurrentUser)
            {
                RepositoryInfo info = GetRepositoryInfo();
                return info.GetCurrentUserItemId();
            }

            // Must be other user.
            return requester.ItemID;
        }

        /// <summary>
        /// Choosing Other user while logged in opens the contributor picker; afterwards index 0 is
        /// selected, which is the first picked contributor, or the Any node when the list was left
        /// unchanged.
        /// </summary>
        private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            var creator = ownedByCombo.SelectedItem as UserData;
            if (creator != null && creator.IsOtherUser && info != null && info.IsLoggedIn())
            {
                FillUserList(ownedByCombo.DataContext as ObservableCollection<UserData>, GetContributors(info.GetRepository()));
                ownedByCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled, which FillUserList treats as no change.
        /// </summary>
        private ICollection<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            var dlg = new ContributorSelectionDialog(this,
                                                     repository,
                                                     false,
                                                     FilesystemUIResources.SelectUser_Title,
                                                     FilesystemUIResources.SelectUserForSearch,
                                                     FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dlg);
            if (dlg.DialogResult == true)
            {
                return dlg.GetSelectedContributors();
            }

            return null;
        }

        /// <summary>
        /// Re-evaluated on every edit so Search stays enabled only while the limit is a valid
        /// positive number.
        /// </summary>
        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Needs a specific location, while the component ID may be null; the file's name is shown
        /// and its item ID stored in ModifiesItem.
        /// </summary>
        private void BrowseModifiesFileButton_Click(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn() && GetLocationID() != null)
            {
                var dlg = new RepositoryFileSelectionDialog(this,
                                                            info.GetRepository(),
                                                            GetLocationID(),
                                                            GetComponentID(),
                                                            null);
                WPFUtil.ShowModalDialog(dlg);
                if (dlg.DialogResult == true && dlg.SelectedResource != null)
                {
                    modifiesFileTextBox.Text = dlg.SelectedResource.Name;
                    ModifiesItem = dlg.SelectedResource.ItemId;
                }
            }
        }

        private void ClearModifiesFileButton_Click(object sender, RoutedEventArgs e)
        {
            ClearModifiesItem();
        }

        private void ClearModifiesItem()
        {
            modifiesFileTextBox.Text = string.Empty;
            ModifiesItem = null;
        }

        /// <summary>
        /// Criteria and repository are stored before DialogResult is set, since setting it on the
        /// modal window closes the dialog; without a login the dialog closes with false.
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                SearchCriteria = GetSearchParms();
                SearchRepository = info.GetRepository();
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Each filter is a one-element array, so an unset filter such as Any component becomes an
        /// array holding null rather than an empty array; the item type is fixed to FileItem in the
        /// com.ibm.team.filesystem namespace.
        /// </summary>
        private ParmsLockSearchCriteria GetSearchParms()
        {
            var searchParms = new ParmsLockSearchCriteria
            {
                componentItemIds = new[] { GetComponentID() },
                length = MaxResults,
                lockedByContributorId = GetAuthorID(),
                streamItemIds = new[] { GetLocationID() },
                versionableItemId = new[] { ModifiesItem },
                versionableItemType = new[] { "FileItem" },
                versionableItemTypeNamespace = new[] { "com.ibm.team.filesystem" }
            };
            return searchParms;
        }

        #endregion private methods
    }
}
