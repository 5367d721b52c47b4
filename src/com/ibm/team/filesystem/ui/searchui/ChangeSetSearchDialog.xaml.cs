using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.ui.searchdata;
using ComponentData = com.ibm.team.scm.ui.searchdata.ComponentData;
using LocationData = com.ibm.team.scm.ui.searchdata.LocationData;
using RepositoryInfo = com.ibm.team.scm.ui.searchdata.RepositoryInfo;
using UserData = com.ibm.team.scm.ui.searchdata.UserData;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.service.rest;
using com.ibm.team.filesystem.client.registry;
using ScmWorkspace = com.ibm.team.scm.Workspace;

using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.searchui
{
    
    ///<summary>
    ///A dialog for getting search criteria from a user.  No repository connection is established when the dialog is
    ///opened; a repository connection is done in the dialog as part of logging in.  SearchRepository is set to the
    ///value of the selected repository's ITeamRepository when the search is started.
    /// </summary>
    public partial class ChangeSetSearchDialog : Window
    {
        ///<summary>
        ///Returns the repository to be used for this search, which is the selected, logged-in repository.
        ///</summary>
        public ITeamRepository SearchRepository { get; private set; }
        
        ///<summary>
        ///Returns all the parameters used for this search.
        ///</summary>
        public ParmsChangeSetSearchCriteria SearchCriteria { get; private set; }
        
        /// <summary>Maximum number of results returned by the search.</summary>
        public int MaxResults { get { return SearchPersistedData.Instance.MaxResults; } }

        public String ModifiesItem { get; set; }
        
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        
        private RepositoryInfo savedRepoSelection;
        private ScmWorkspace selectedLocation;
        
        private readonly ObservableCollection<LocationData> locationData;
        private readonly ObservableCollection<ComponentData> componentData;
        private readonly ObservableCollection<UserData> creatorUserData;
        private readonly ObservableCollection<UserData> suspendedUserData;
        private readonly ObservableCollection<RepositoryInfo> repositoryData;
        /// <summary>
        /// Reference point for the millisecond timestamps sent to the search. Its Kind is
        /// Unspecified, so subtracting it from a UTC value counts from midnight 1970-01-01 UTC. For
        /// example, 1970-01-02 00:00 UTC gives 86,400,000.
        /// </summary>
        readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        readonly string BLANK = "";

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="parent"></param>
        public ChangeSetSearchDialog(DependencyObject parent)
        {
            InitializeComponent();
            
            createdAfterCheckLabel.Content = FilesystemUIResources.CreatedAfter;
            createdBeforeCheckLabel.Content = FilesystemUIResources.CreatedBefore;

            // Parent the dialog to the VS host window
            WPFUtil.ParentToWin32Window(parent, this);
            SearchRepository = null;
            SearchCriteria = null;
            searchButton.IsEnabled = false;
            
            // create a component data collection
            componentData = new ObservableCollection<ComponentData>();
            componentCombo.DataContext = componentData;
            
            // create a location data collection
            locationData = new ObservableCollection<LocationData>();
            locationCombo.DataContext = locationData;

            // create a user data collection
            creatorUserData = new ObservableCollection<UserData>();
            creatorCombo.DataContext = creatorUserData;
            
            suspendedUserData = new ObservableCollection<UserData>();
            suspendCombo.DataContext = suspendedUserData;
            
            // create a repo data collection
            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;

            FillRepositoryInfo();
            ToggleSearchByButtons(false);
            AddUserSelections(suspendCombo.DataContext as ObservableCollection<UserData>);
            AddUserSelections(creatorCombo.DataContext as ObservableCollection<UserData>);
            // Index 0 is UserData.AnyUser, added first by AddUserSelections, so both filters start
            // as any user.
            suspendCombo.SelectedIndex = creatorCombo.SelectedIndex = 0;
            maxResultsLabel.Content = FilesystemUIResources.MaxResults;
            // Max results is bound to the persisted data singleton, so the value survives across
            // dialog instances and MaxResults reads it back.
            maxResultsTextBox.DataContext = SearchPersistedData.Instance;
            integerValidtionRule.ErrorMessage =
                    String.Format(FilesystemUIResources.MaxResultsErrorMsg, Int32.MaxValue);
            // Together with the error message above, the rule accepts positive values up to
            // Int32.MaxValue.
            integerValidtionRule.CheckForPositiveNumber = true;
            
            InitializeComponentCombo();

            createdAfterDate.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            createdBeforeDate.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;

            modifiesLabel.Content = FilesystemUIResources.SpecificFile;
            browseModifiesButton.Content = FilesystemUIResources.Browse;
            clearModifiesButton.Content = FilesystemUIResources.ClearButton;
            
            UpdateControls();
        }

        ///<summary>
        /// HandleRepositoryChange -- when the selected repository changes, reinitialize all the UI elements
        ///that are dependent on the repository.
        /// </summary>
        private void HandleRepositoryChange()
        {
            InitializeComponentCombo();
            InitializeLocationCombo();
            creatorUserData.Clear();
            suspendedUserData.Clear();
            AddUserSelections(suspendCombo.DataContext as ObservableCollection<UserData>);
            AddUserSelections(creatorCombo.DataContext as ObservableCollection<UserData>);
            // The user lists are rebuilt because contributors chosen before belong to the previous
            // repository.
            suspendCombo.SelectedIndex = creatorCombo.SelectedIndex = 0;
            ClearModifiesItem();
            UpdateControls();
        }
        
        private void InitializeComponentCombo()
        {
            componentData.Clear();
            componentData.Add(ComponentData.AnyComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;
        }

        private void InitializeLocationCombo()
        {
            locationData.Clear();
            locationData.Add(LocationData.AnyLocationNode);
            locationData.Add(LocationData.WorkspaceStreamLocationNode);
            
            RepositoryInfo repo = GetRepositoryInfo();
            if ((repo != null) && repo.IsLoggedIn())
            {
                LoadWorkspacesAndStreams(repo.GetRepository(), locationData);
            }
            locationCombo.SelectedIndex = 0;
        }

        private static void LoadWorkspacesAndStreams(ITeamRepository repo,
                                                     ICollection<LocationData> collection)
        {
            if (repo != null)
            {
                WorkspaceRegistry workspaceRegistry = WorkspaceRegistry.DefaultInstance;
                
                // add all the (cached) workspaces for the current contributor
                List<WorkspaceWorkingCopy> workspaces =
                              workspaceRegistry.GetCachedWorkspacesForCurrentContributor(repo);
                
                foreach (WorkspaceWorkingCopy workspace in workspaces)
                    collection.Add(new LocationData(workspace.DTO.ItemId, workspace.DTO.Name, false));

                // add all the (cached) streams
                List<StreamWorkingCopy> streams  = workspaceRegistry.GetCachedStreams();
                
                foreach (StreamWorkingCopy stream in streams)
                {
                    if (stream.Repository == repo)
                        collection.Add(new LocationData(stream.DTO.ItemId, stream.DisplayName, true));
                }
            }
        }
        
        private void FillRepositoryInfo()
        {
            ITeamRepository[] repos = repositoryClient.GetTeamRepositories();

            if ((repos != null) && (repos.Length > 0))
            {
                RepositoryInfo bestSelection = null;

                for (int i = 0; i < repos.Length; i++)
                {
                    RepositoryInfo info = new RepositoryInfo(repos[i]);
                    repositoryData.Add(info);

                    // remember the first repo that is logged in
                    if ((bestSelection == null) && info.IsLoggedIn())
                        bestSelection = info;
                }
                
                // make the first repo that is logged in selected by default
                repoCombo.SelectedItem = bestSelection;
            }
            else
                repositoryData.Add(RepositoryInfo.BlankRepo);
            
            // The trailing RepositoryInfo(null) is the "New Repository" entry. It is always last,
            // and new connections are inserted at index 0, ahead of it.
            repositoryData.Add(new RepositoryInfo(null));   // add the "New Repository" node
        }

        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();
            
            if ((repo != null) && !repo.IsLoggedIn())
            {
                if (repo.GetRepository() == null)
                {
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    repo.SetRepository(newRepo);
                }
                else
                    repo.Login(this);
            }
            
            UpdateControls();
        }

        private void OnRepositorySelect(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();

            if (repo != null)
            {
                if (repo.IsNewRepository())
                {
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);

                    if (newRepo != null)
                    {
                        repo = new RepositoryInfo(newRepo);
                        
                        // The blank placeholder exists only when no repositories were found. It is
                        // removed once a real connection is added, so the combo never shows both.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());

                        // insert the new repo into the first position in the repoCombo, select it
                        repositoryData.Insert(0, repo);
                        // Setting SelectedItem raises this handler again for the inserted repo.
                        // That nested call takes the else branch and records the repo as
                        // savedRepoSelection.
                        repoCombo.SelectedItem = repo;
                        HandleRepositoryChange();
                    }
                    else
                        repoCombo.SelectedItem = savedRepoSelection;
                
                }
                else
                {
                    // we want to keep the last repo selection.  That is, if they choose the "new repo"
                    // node, login, and then the new repo goes at position 0 with no division line 
                    // between it and the repos that were always there, a call to this method is made.
                    // we want to keep their choice of what repo to use.
                    savedRepoSelection = repo;
                    HandleRepositoryChange();
                }
            }
            
            e.Handled = true;
        }

        private void OnComponentSelect(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();

            if ((repo != null) && repo.IsLoggedIn())
            {
                // if they chose "Browse for component" then do the browse.  If they hit cancel we go back to the 
                // previously selected item (Note, the previous selected item may be the "Browse for component" node if 
                // that was a prior selection
                ComponentData cd = componentCombo.SelectedItem as ComponentData;
                
                if ((cd != null) && cd.IsBrowseNode)
                {
                    // fetch the components (scoped by the workspace or stream if one is selected)
                    ComponentList componentList = new ComponentList(this, repo, GetLocationIDIfWorkspaceStream());
                    componentList.FetchComponents();
                    
                    // The null check is redundant once the result equals true. Only a confirmed
                    // choice replaces the combo contents.
                    if ((componentList.DialogResult == true) && (componentList.DialogResult != null))
                    {
                        // insert the new component into the first position in the componentCombo, and select it.
                        InitializeComponentCombo();
                        componentData.Insert(0, componentList.SelectedComponent);
                        componentCombo.SelectedItem = componentList.SelectedComponent;
                    }
                    else
                        componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
                }
            
                // A new component scope invalidates any file chosen under the old one, so the
                // modifies selection is always cleared.
                ClearModifiesItem();
            
                UpdateControls();
            }
            
            e.Handled = true;
        }

        private void OnLocationSelect(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();

            if ((repo != null) && repo.IsLoggedIn())
            {
                // if they chose "Browse for..." then do the browse.  If they hit cancel we go back to the 
                // previously selected item (Note, the previous selected item may be the "Browse for..." node if 
                // that was a prior selection
                LocationData ld = locationCombo.SelectedItem as LocationData;
                
                if ((ld != null) && ld.IsWorkspaceStreamNode)
                {
                    WorkspaceStreamPickerDataContext workspaceStreamPickerData =
                        new WorkspaceStreamPickerDataContext(repo.GetRepository());
                    WorkspaceStreamPickerDialog workspaceStreamPicker =
                        new WorkspaceStreamPickerDialog(this, workspaceStreamPickerData);
                    WPFUtil.ShowModalDialog(workspaceStreamPicker);

                    if ((workspaceStreamPicker.DialogResult == true) &&
                        (workspaceStreamPicker.SelectedWorkspace != null))
                    {
                        BasicWorkspaceDetails selectedWorkspace = workspaceStreamPicker.SelectedWorkspace;
                        // The picker can return a workspace from a different connection, so the
                        // repository is looked up by the picked workspace's URL rather than
                        // reusing the selected repo.
                        ITeamRepository newRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedWorkspace.repositoryUrl);

                        // The run is blocking, so selectedLocation is filled in before the next
                        // line reads it. If the fetch fails or is cancelled, selectedLocation stays
                        // null, the earlier value is restored and the previous item is reselected.
                        ScmWorkspace previousLocation = selectedLocation;
                        selectedLocation = null;
                        changeSelectedLocation(newRepo, selectedWorkspace.ItemId);
                        if (selectedLocation != null)
                        {
                            LocationData defaultLocationData =
                                new LocationData(selectedLocation.ItemId, selectedLocation.Name, selectedLocation.Stream);
                            
                            locationData.Insert(0, defaultLocationData);
                            locationCombo.SelectedItem = defaultLocationData;
                        }
                        else
                        {
                            selectedLocation = previousLocation;
                            locationCombo.SelectedIndex = locationCombo.Items.IndexOf(locationCombo.SelectionBoxItem);
                        }
                    }
                    else
                        locationCombo.SelectedIndex = locationCombo.Items.IndexOf(locationCombo.SelectionBoxItem);
                }
                else if ((ld != null) && ld.IsWorkspaceStream)
                {
                    // try to look the DTO up cheaply in the registry
                    WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
                    
                    ITeamRepository newRepo = repo.GetRepository();
                    WorkspaceWorkingCopy workspaceWorkingCopy =
                        registry.GetWorkspace(newRepo.ConnectionInfo.RepositoryURI, ld.ItemID);
                    
                    // A registry hit avoids a server round trip. Streams are not held there, so
                    // they fall through to a fetch.
                    if (workspaceWorkingCopy != null)
                        selectedLocation = workspaceWorkingCopy.DTO;    // got it 
                    else                                                // nope, (must be a stream -- fetch it)
                        changeSelectedLocation(newRepo, ld.ItemID);
                }
            
                // The modifies file is tied to the previous location and is dropped here.
                ClearModifiesItem();
                UpdateControls();
            }
            e.Handled = true;
        }
        
        private void changeSelectedLocation(ITeamRepository repository, String workspaceItemId)
        {
            IProgressViewer uiProgressMonitor =
                new VsStatusbarProgressViewer(this.Dispatcher, FilesystemUIResources.FETCHING_WORKSPACES_STREAM);
            OperationRunner<object, ScmWorkspace> opRunner =
                new OperationRunner<object, ScmWorkspace>(uiProgressMonitor);
            // Callers read selectedLocation right after this returns, so the operation must finish
            // before control comes back.
            opRunner.IsBlocking = true;

            opRunner.Run((object o, IProgressMonitor monitor) =>
            {
                try
                {
                    ScmWorkspace selectedWorkspace =
                        ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;

                    return selectedWorkspace;
                }
                finally
                {
                    // monitor.Done is called whether the fetch succeeds or throws, so the progress
                    // viewer is always closed.
                    monitor.Done();
                }
            },
                             workspaceItemId,
                             (object o, ScmWorkspace workspaceDTO, bool isCancelled, System.Exception error) =>
            {
                // On cancel or error, selectedLocation keeps its previous value.
                if (isCancelled)
                    return;

                if (error != null)
                {
                    ExceptionHandler.HandleException(FilesystemUIResources.FETCHING_WORKSPACES_STREAM,
                                                     FilesystemUIResources.ErrorFetchingWorkspaceStreams, error);
                    return;
                }
                
                selectedLocation = workspaceDTO;
            });
        }
        
        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        private void UpdateControls()
        {
            RepositoryInfo repo = GetRepositoryInfo();
            
            // enable different UI components based on the state of the connection.
            // only show the login button if logged-in isn't already true.  The repo combo can represent
            // an ITeamRepository instance, that logged-out state, or an add additional repo. We actually want to test
            // for whether we have (a) a repository instance (b) that is logged in.  Since control is disabled when
            // a member field is null however, it's simpler to test for "new repo" instead. If the repo data field is
            // null, it will simply look like un-logged-in state.
            if (repo != null)
            {
                // Don't log in until they add a repository -- they may want to login to a different repository
                loginButton.IsEnabled = !repo.IsLoggedIn() && !repo.IsNewRepository();
                // The Search button is first enabled from the login state and is then only
                // narrowed by the checks below. It is set before those checks so they can switch
                // it off.
                componentCombo.IsEnabled = searchButton.IsEnabled = creatorCombo.IsEnabled = suspendCombo.IsEnabled = repo.IsLoggedIn();
                int maxResultsValue = 0;

                // A blank, non-numeric or overflowing max results value fails TryParse and
                // disables Search. Zero and negative numbers are rejected on the next line.
                searchButton.IsEnabled &= Int32.TryParse(maxResultsTextBox.Text, out maxResultsValue);
                searchButton.IsEnabled &= maxResultsValue > 0;
                
                // we can specify a "modifies" file if a location is selected
                browseModifiesButton.IsEnabled = (GetLocationID() != null);

                // only enable location if repo is logged in.
                // location is disabled when suspended is not any
                if (!repo.IsLoggedIn())
                    locationCombo.IsEnabled = false;
                else
                {
                    // A specific suspended-by user disables the location combo. When that combo is
                    // disabled, CheckIfLocationIsDisabled clears the modifies file.
                    if (GetSuspendedID() != null)
                        locationCombo.IsEnabled = false;
                    else
                        locationCombo.IsEnabled = true;
                }

                // This can turn Search and Browse back off. It must run after they are enabled
                // above, or a mismatch between component and location would be overwritten.
                CheckComponentAndWorksapce();
                clearModifiesButton.IsEnabled = !string.IsNullOrEmpty(modifiesTextBox.Text);
            }
            else
            {
                loginButton.IsEnabled = false;
                componentCombo.IsEnabled = locationCombo.IsEnabled = searchButton.IsEnabled = false;
                browseModifiesButton.IsEnabled = false;
                creatorCombo.IsEnabled = suspendCombo.IsEnabled = false;
                clearModifiesButton.IsEnabled = false;
            }
        }
        
        private void CheckIfLocationIsDisabled()
        {
            errorIcon.Visibility = Visibility.Hidden;
            errorText.Content = string.Empty;

            RepositoryInfo repo = GetRepositoryInfo();
            // location is disabled when suspended is not any
            if ((repo != null) && repo.IsLoggedIn() && !locationCombo.IsEnabled)
            {
                errorIcon.Visibility = Visibility.Visible;
                errorText.Content = FilesystemUIResources.LocationFieldDisabled;
                browseModifiesButton.IsEnabled = false;
                ClearModifiesItem();
            }
        }

        private void CheckComponentAndWorksapce()
        {
            errorIcon.Visibility = Visibility.Hidden;
            errorText.Content = string.Empty;

            // selectedLocation is set only when a workspace or stream is picked or fetched. While
            // it is null, for example after a failed fetch, no containment check is made.
            if ((GetComponentID() != null) && (GetLocationID() != null) && (selectedLocation != null))
            {
                String selComponentId = GetComponentID();
                // Search selected workspace or stream if contains the selected component
                foreach (com.ibm.team.scm.ComponentFlow compFlow in selectedLocation.CurrentComponentFlows)
                {
                    // Finding any matching component flow means the location contains the
                    // component. The error stays hidden and the buttons keep their state.
                    if (compFlow.Component.ItemId.Equals(selComponentId))
                        return;
                }
                errorIcon.Visibility = Visibility.Visible;
                errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
                searchButton.IsEnabled = browseModifiesButton.IsEnabled = false;
            }
        }

        private void AddUserSelections(ICollection<UserData> userList)
        {
            if (userList != null)
            {
                userList.Add(UserData.AnyUser);
                userList.Add(UserData.CurrentUserNode);
                userList.Add(UserData.OtherUserNode);
            }
        }

        private void FillUserList(ObservableCollection<UserData> comboData, ICollection<ContributorWorkingCopy> contribList)
        {
            if (comboData == null)
                return;

            if ((contribList != null) && (contribList.Count > 0))
            {
                // An empty or cancelled contributor pick leaves the existing list untouched. A
                // non-empty pick replaces the earlier users.
                comboData.Clear();
                foreach (ContributorWorkingCopy cwc in contribList)
                {
                    comboData.Add(new UserData(cwc.ItemId, cwc.Name, cwc.UserId, OwnerType.USER));
                }

                // The special nodes are appended after the picked users, so index 0 is the first
                // picked user rather than any.
                AddUserSelections(comboData);
            }
        }

        /// <summary>
        /// We have all our information, and they're pumped and ready to search
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();
            
            if ((repo != null) && repo.IsLoggedIn())
            {
                // get the searching parameters for search using the tcserver (get/changeset/search)
                SearchCriteria = GetSearchParms();
                SearchRepository = repo.GetRepository();
                DialogResult = true;
            }
            else
                DialogResult = false;
        }

        ///<summary>
        ///GetSearchParms -- return the parameters setup by the user the dialog for get/changeset/search.  Note that
        ///in some cases, like empty string fields or "any username" types of options, the null value is used instead
        ///of the actual value so the has function will be correct (and will ignore null fields in its calculation)
        ///</summary>
        private ParmsChangeSetSearchCriteria GetSearchParms()
        {
            ParmsChangeSetSearchCriteria changeArgs = new ParmsChangeSetSearchCriteria()
            {
                        componentItemId = GetComponentID(),
                        authorContributorItemId = GetAuthorID(),
                        changeType = GetChangeType(),
                        suspendedByContributorItemId = GetSuspendedID(),
                        contextHandleItemId = GetLocationID(),
                        contextType = GetLocationIDType(),
                        modifiedAfterTimestamp = GetCreatedAfterDate(),
                        modifiedBeforeTimestamp = GetCreatedBeforeDate(),
                        length = MaxResults,
                        name = GetPrefixName(),
                        versionableItemType = "FileItem",
                        versionableItemTypeNamespace = "com.ibm.team.filesystem",
                        versionableItemId = ModifiesItem,
            };

            // Search by type checked with no boxes ticked gives a mask of 0. That is sent as null,
            // so the kinds filter is dropped rather than asking for no kinds.
            if (changeArgs.changeType == 0)
                changeArgs.changeType = null;
            
            return changeArgs;
        }

        ///<summary>
        ///Retrieve the item ID of the component selected, or null if we want to search all components.
        ///</summary>
        ///<returns>The ID of the selected component, or null</returns>        
        private String GetComponentID()
        {
            ComponentData cd = componentCombo.SelectedItem as ComponentData;
            
            if ((cd == null) || (cd.IsSpecial))
                return null;
            
            return cd.ItemID;
        }
        
        ///<summary>
        ///Returns the ID of the selected location.  If the UI is such that we're showing all locations, null is returned.
        ///</summary>
        ///<return>The ID of the selected location, or null</return>
        private String GetLocationID()
        {
            LocationData ld = locationCombo.SelectedItem as LocationData;
            
            if ((ld == null) || (ld.IsSpecial))
                return null;
            
            return ld.ItemID;
        }

        ///<summary>
        ///Returns the ID of the selected location.  If the UI is such that we're showing all locations, or the selected
        ///object is not a workspace or stream, null is returned.
        ///</summary>
        ///<return>The ID of the selected workspace or stream, or null</return>
        private String GetLocationIDIfWorkspaceStream()
        {
            LocationData ld = locationCombo.SelectedItem as LocationData;

            if ((ld == null) || (ld.IsSpecial) || !ld.IsWorkspaceStream)
                return null;
            
            return ld.ItemID;
        }
        
        private String GetLocationIDType()
        {
            LocationData ld = locationCombo.SelectedItem as LocationData;
            
            if ((ld == null) || (ld.IsSpecial))
                return null;
            
            return ld.IdType;
        }
        
        ///<summary>
        ///Returns the ID of the user that wishes to see their own changesets.  If the UI is such that we're showing
        ///all authors, null is returned.
        ///@return The ID of the logged in user
        ///</summary>
        private String GetAuthorID()
        {
            UserData cu = creatorCombo.SelectedItem as UserData;
            
            // AnyUser maps to null so the search ignores the author field.
            if ((cu == null) || (cu.IsSpecial && cu.IsAnyUser))
                return null;

            // The current-user node is resolved against the selected repository when the search is
            // built, not when the node is chosen.
            if (cu.IsSpecial && cu.IsCurrentUser)
                return GetRepositoryInfo().GetCurrentUserItemId();

            return cu.ItemID;
        }
        
        ///<summary>
        ///Returns the ID of the user that suspended the changeset.  If the UI is such that we're showing all users,
        ///null is returned
        ///@return The ID of the selected user
        ///</summary>
        private String GetSuspendedID()
        {
            UserData cu = suspendCombo.SelectedItem as UserData;
            
            if ((cu == null) || (cu.IsSpecial && cu.IsAnyUser))
                return null;

            if (cu.IsSpecial && cu.IsCurrentUser)
                return GetRepositoryInfo().GetCurrentUserItemId();

            return cu.ItemID;
        }
        
        ///<summary>
        ///Return an integer that serves as a mask for selecting between the five types of change sets.  Possible entries
        ///are 1 for add, 2 for content modification, 4 for rename, 8 for move, 16 for delete.
        ///@return An integer type-mask containing OR'd bits of add, content, etc, or 0
        ///</summary>
        private int GetChangeType()
        {
            if (searchByType.IsChecked == true)
                return GetSearchType();
            
            return 0;
        }

        ///<summary>
        ///Return the string the user typed into the prefix string used for the basic change set search.  If they did
        ///not type anything in, return null (caller will ignore it and return all records).
        ///@return The prefix string they typed in, or null
        ///</summary>        
        private String GetPrefixName()
        {
            // Surrounding whitespace is ignored. A blank or whitespace-only entry becomes null, so
            // the name filter is omitted.
            String prefixStr = nameBeginsWith.Text.Trim();
            
            if (!string.IsNullOrEmpty(prefixStr))
                return prefixStr;
            else
                return null;
        }

        ///<summary>
        /// Return an integer that serves as a mask for selecting between the five types of change sets.  Possible entries
        /// are 1 for add, 2 for content modification, 4 for rename, 8 for move, 16 for delete.
        /// </summary>
        private int GetSearchType()
        {
            // Bits: add 1, modify 2, rename 4, move 8, delete 16. For example, Added plus Renamed
            // gives 5, and all five give 31.
            int changeTypeValue = 0;
            
            if (byAddType.IsChecked == true)
                changeTypeValue |= 1;
            if (byDeleteType.IsChecked == true)
                changeTypeValue |= 16;
            if (byRenameType.IsChecked == true)
                changeTypeValue |= 4;
            if (byMoveType.IsChecked == true)
                changeTypeValue |= 8;
            if (byModifyType.IsChecked == true)
                changeTypeValue |= 2;
            
            return changeTypeValue;
        }

        ///<summary>
        /// Hit when the "search by type" checkbox is clicked.  Use it to enable/disable the checkboxes for the
        /// search criteria
        /// </summary>
        private void OnClickSearchByType(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            ToggleSearchByButtons(searchByType.IsChecked == true);
        }

        ///<summary>
        /// Toggle the "enabled" status of the search type buttons between a boolean of true and false.
        /// </summary>
        private void ToggleSearchByButtons(bool flag)
        {
            byAddType.IsEnabled = flag;
            byDeleteType.IsEnabled = flag;
            byModifyType.IsEnabled = flag;
            byMoveType.IsEnabled = flag;
            byRenameType.IsEnabled = flag;
        }
        
        ///<summary>
        ///Return the epoch time for the created after date.  Returns null if the control is not "checked."
        /// Get/change set search wants UTC times, so the start of the selected day is converted to UTC.
        ///</summary>
        private long? GetCreatedAfterDate()
        {
            if (createdAfterDate.Checked)
            {
                // The picker's time of day is discarded first, so the bound is always local
                // midnight of the chosen day, then converted to UTC. For example, picking 2 Jan at
                // UTC+2 sends midnight 1 Jan 22:00 UTC.
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdAfterDate.Value).ToUniversalTime());
            }
            
            return null;
        }

        ///<summary>
        /// Return the epoch time for the created before data.  Returns null if the control is not "checked."
        /// Adjust the timezone because server is using UTC time...
        ///</summary>
        private long? GetCreatedBeforeDate()
        {
            if (createdBeforeDate.Checked)
            {
                // The before bound is also local midnight of the chosen day. A change set made
                // later that same day therefore falls after it.
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdBeforeDate.Value).ToUniversalTime());
            }
            
            return null;
        }

        ///<summary>
        /// Given a date type variable, return a long long representing the number of milliseconds since the epoch.
        /// We should be handling a UTC time here.
        ///</summary>
        private long GetTimeStampFromDate(DateTime date)
        {
            // The cast truncates the fraction toward zero. Inputs here are always whole days, so
            // no precision is lost.
            long timestamp = (long) (date.Subtract(date1970)).TotalMilliseconds;
            return timestamp;
        }

        /// <summary>
        /// Return a date where the time portion was wiped out.  This returns the beginning of the given day.
        /// </summary>
        private static DateTime ChangeToBeginningOfDay(DateTime date)
        {
            // The result keeps Kind Unspecified. ToUniversalTime treats that as local time, which
            // is what the UTC conversion in the callers relies on.
            return new DateTime(date.Year, date.Month, date.Day);
        }
        
        private void SuspendComboSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UserData cu = suspendCombo.SelectedItem as UserData;
            RepositoryInfo repo = GetRepositoryInfo();

            if ((cu != null) && cu.IsOtherUser && (repo != null) && repo.IsLoggedIn())
            {
                FillUserList(suspendCombo.DataContext as ObservableCollection<UserData>, GetContributors(repo.GetRepository()));
                        
                // Index 0 selects the first picked user, or after a cancel the any node. Setting
                // it raises this handler again, which no longer sees the other node and so does
                // not reopen the dialog.
                suspendCombo.SelectedIndex = 0;
            }

            // location is disabled when suspended is not any
            if (GetSuspendedID() == null)
                locationCombo.IsEnabled = true;
            else
                locationCombo.IsEnabled = false;

            CheckIfLocationIsDisabled();            
        }

        private void CreatorComboSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UserData cu = creatorCombo.SelectedItem as UserData;
            RepositoryInfo repo = GetRepositoryInfo();

            if ((cu != null) && cu.IsOtherUser && (repo != null) && repo.IsLoggedIn())
            {
                FillUserList(creatorCombo.DataContext as ObservableCollection<UserData>, GetContributors(repo.GetRepository()));
                // As with the suspended combo, this selects the first picked user, or any if the
                // dialog was cancelled.
                creatorCombo.SelectedIndex = 0;
            }
        }

        ///<summary>
        ///Show a modal dialog for selecting contributors.  Return the selected contributors, or null if the dialog
        ///was cancelled.
        ///@param repository The logged-in repository connection to the server (an ITeamRepository)
        ///@return The selected contributors, or null
        ///</summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog contribList =
                            new ContributorSelectionDialog(this, repository, false,
                                                           FilesystemUIResources.SelectUser_Title,
                                                           FilesystemUIResources.SelectUserForSearch,
                                                           FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(contribList);
            
            if ((contribList.DialogResult == true) && (contribList.DialogResult != null))
                return contribList.GetSelectedContributors();
            else
                return null;
        }

        private void MaxResultsTextBox_OnTextChanged(Object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Launch a dialog selection list for selecting the "Modifies" item (a basic file selection list).  Unlike
        /// all other selections, its presence on serve cannot be verified (because we will explicitly ignore this
        /// search constraint on server versions that do not conain the changeset search query.  Instead, the item
        /// ID selected is pushed through to the query and the query may fail on the server side if the type of item
        /// does not actually contain a valid ID.
        /// @param sender The object sending the handler (not used)
        /// @param e The routed event object (not used)
        /// </summary>
        private void BrowseModifiesButton_Click(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repo = GetRepositoryInfo();
            // Despite the name, this holds the selected location's item ID. The file browser is
            // scoped to that location and to the chosen component.
            String parentContextType = GetLocationID();

            if ((repo != null) && repo.IsLoggedIn() && parentContextType != null)
            {
                RepositoryFileSelectionDialog fileSelectionDialog =
                              new RepositoryFileSelectionDialog(this, repo.GetRepository(), parentContextType, GetComponentID(), null);
                WPFUtil.ShowModalDialog(fileSelectionDialog);

                if ((fileSelectionDialog.DialogResult == true) && (fileSelectionDialog.SelectedResource != null))
                {
                    modifiesTextBox.Text = fileSelectionDialog.SelectedResource.Name;
                    // The item ID is what goes to the search as versionableItemId. The text box
                    // only displays the name.
                    ModifiesItem = fileSelectionDialog.SelectedResource.ItemId;
                }
                clearModifiesButton.IsEnabled = !string.IsNullOrEmpty(modifiesTextBox.Text);
            }
            return;
        }

        ///<summary>
        /// Unset the "modifies" selection box -- do not apply the selection criteria 
        ///</summary>        
        private void ClearModifiesButton_Click(object sender, RoutedEventArgs e)
        {
            ClearModifiesItem();
        }
        
        private void ClearModifiesItem()
        {
            modifiesTextBox.Text = string.Empty;
            // A null ModifiesItem leaves versionableItemId unset in the criteria.
            ModifiesItem = null;
            clearModifiesButton.IsEnabled = false;
        }
    }
}
