using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using System.Windows.Data;
using System.Globalization;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// This user control uses a repository picker.
    /// </summary>
    public partial class SnapshotSearchUserControl : UserControl
    {
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// Display name used to find and remove the placeholder repository entry once a real
        /// repository is added; must match the name RepositoryInfo.BlankRepo shows.
        /// </summary>
        private readonly String BLANK = ""; // fake name

        private RepositoryInfo savedRepoSelection = null;

        private readonly ObservableCollection<LocationData> ownedLocationData;

        private readonly ObservableCollection<RepositoryInfo> repositoryData;

        private LocationData anyLocation;

        private LocationData savedLocation;

        /// <summary>
        /// Count of entries in the owned-by list that are not a user pick; a picked entry sits at
        /// index 0 only when Count exceeds this.
        /// </summary>
        private int numDefaultLocations;

        /// <summary>
        /// Remembers, per repository, the last workspace or stream picked through the dialog so it
        /// can be offered again when that repository is reselected.
        /// </summary>
        private Dictionary<RepositoryInfo, LocationData> repoSpecificLocation;

        /// <summary> 
        /// The constructor.
        /// </summary>
        public SnapshotSearchUserControl()
        {
            InitializeComponent();
            searchButton.IsEnabled = false;
            SearchRepository = null;

            // Set up the owned/sharing container.
            ownedLocationData = new ObservableCollection<LocationData>();
            ownedByCombo.DataContext = ownedLocationData;
            anyLocation = LocationData.AnyLocationNode;
            this.repoSpecificLocation = new Dictionary<RepositoryInfo, LocationData>();

            AddLocationSelections();
            ownedByCombo.SelectedIndex = 0;

            // Set up the repository combo.
            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;
            FillRepositoryInfo();

            // check to see what controls should be enabled
            UpdateControls();
        }

        #region Event Handling Code

        /// <summary>
        /// User selects a new repository in the combo box.
        /// </summary>
        /// <param name="sender">combo box</param>
        /// <param name="e">event args</param>
        private void OnRepositorySelect(object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RepositoryInfo selectedRepositoryInfo = GetRepositoryInfo();

            if (selectedRepositoryInfo != null)
            {
                if (selectedRepositoryInfo.IsNewRepository())
                {
                    ITeamRepository teamRepository =
                        RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (teamRepository != null)
                    {
                        // Wraps the new connection so the entry the user chose (the trailing empty
                        // item) stays in the list for adding further repositories.
                        selectedRepositoryInfo = new RepositoryInfo(teamRepository);

                        // If this is the first repository added, the single BlankRepo may be in there.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                        {
                            // Single() throws if more than one placeholder matches, so only one
                            // BlankRepo may ever be in the list.
                            repositoryData.Remove(
                                repositoryData.Where(i => i.DisplayName == BLANK).Single());
                        }

                        // Inserted at the front, keeping the empty "add repository" entry last.
                        repositoryData.Insert(0, selectedRepositoryInfo);
                        repoCombo.SelectedItem = selectedRepositoryInfo;
                    }
                    else
                    {
                        // Connection was cancelled or failed; go back to the previous real
                        // selection, which is null if none was ever made.
                        repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    savedRepoSelection = selectedRepositoryInfo;
                }
                // Rebuilt after every selection change, since loaded workspaces and the remembered
                // pick depend on the repository.
                AddLocationSelections();
                UpdateControls();
            }
        }

        /// <summary>
        /// Called when the user clicks on the login to other repository button.  A dialog
        /// should pop up to login to the other repository.
        /// </summary> 
        /// <param name="sender">button control</param>
        /// <param name="e">event info</param>
        private void OnLogin(object sender, System.Windows.RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                if (!repoInfo.IsLoggedIn())
                {
                    if (repoInfo.GetRepository() == null)
                    {
                        // This is a new repository.
                        ITeamRepository teamRepository =
                        RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                        // May store null if the user cancels the connection dialog; the entry then
                        // stays not logged in.
                        repoInfo.SetRepository(teamRepository);
                    }
                    else
                    {
                        // Not a new repository; so log in.
                        repoInfo.Login(this);
                    }
                }
            }
            // Runs even when nothing was selected or the login failed, so the list and buttons
            // always reflect the current state.
            AddLocationSelections();
            UpdateControls();
        }

        /// <summary>
        /// Retrieve the information for the selected repository.
        /// </summary>
        /// <returns>RepositoryInfo with the selected repository</returns>
        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// Fill in the RepositoryInfo array with the repository data.
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] teamRepositories = repositoryClient.GetTeamRepositories();
            if (teamRepositories != null && teamRepositories.Length > 0)
            {
                foreach (ITeamRepository teamRepository in teamRepositories)
                {
                    // Selecting index 0 below raises OnRepositorySelect, which rebuilds the
                    // location list for that repository.
                    repositoryData.Add(new RepositoryInfo(teamRepository));
                }
                // select first repo in repository list
                repoCombo.SelectedIndex = 0;
            }
            else
            {
                // With no known repositories, a placeholder is shown first; it is removed when the
                // first real repository is added.
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }

            // always add a blank line at the end, so the user can add another
            repositoryData.Add(new RepositoryInfo(null));
        }

        /// <summary>
        /// called by client to hide repository selection
        /// </summary>
        public void HideRepositorySelection()
        {
            this.RepoLabel.Visibility = Visibility.Collapsed;
            this.repoCombo.Visibility = Visibility.Collapsed;
            this.loginButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Select the given repository
        /// </summary>
        /// <param name="repository">the repository</param>
        public void SetRepositorySelection(ITeamRepository repository)
        {
            foreach (RepositoryInfo repositoryInfo in repositoryData)
            {
                // Reference comparison; only an instance already in the list is matched. An
                // unknown repository leaves the selection unchanged.
                if (repositoryInfo.GetRepository() == repository)
                {
                    savedRepoSelection = repositoryInfo;
                    repoCombo.SelectedItem = repositoryInfo;
                    UpdateControls();
                    return;
                }
            }
        }

        /// <summary>
        /// Add location search defaults to the drop-down menu.
        /// </summary>
        private void AddLocationSelections()
        {
            ownedLocationData.Clear();
            ownedLocationData.Add(anyLocation);
            ownedLocationData.Add(LocationData.WorkspaceStreamLocationNode);
            // Two defaults before the repository's own entries are added.
            numDefaultLocations = ownedLocationData.Count;
            savedLocation = anyLocation;

            // If a repository is selected and logged in, add in the loaded local workspace names.
            List<WorkspaceWrapper> localWorkspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
            RepositoryInfo selRepository = GetRepositoryInfo();

            // Loaded workspaces are only offered for a logged-in repository, since matching needs
            // its connection URI.
            if (selRepository != null && selRepository.IsLoggedIn())
            {
                string selRepositoryURI = selRepository.GetRepository().ConnectionInfo.RepositoryURI;
                foreach (WorkspaceWrapper loadedWorkspace in localWorkspaces)
                {
                    if (loadedWorkspace.RepositoryURL.Equals(selRepositoryURI))
                    {
                        // Each match goes to the front, so later workspaces appear above earlier
                        // ones and above the two defaults.
                        ownedLocationData.Insert(0, new LocationData(
                            loadedWorkspace.ItemId,
                            loadedWorkspace.Name,
                            loadedWorkspace.IsStream));

                        if (loadedWorkspace.DescribingDTO != null &&
                            loadedWorkspace.DescribingDTO is WorkspaceSyncDTO)
                        {
                            WorkspaceSyncDTO workspaceSyncDTO = loadedWorkspace.DescribingDTO as WorkspaceSyncDTO;

                            // The flow targets can repeat across workspaces or match a loaded
                            // workspace; the ItemID check keeps each one once.
                            if (!ownedLocationData.Any(p =>
                                p.ItemID.Equals(workspaceSyncDTO.TargetOutgoingWorkspaceItemId)))
                            {
                                ownedLocationData.Insert(0, new LocationData(
                                   workspaceSyncDTO.TargetOutgoingWorkspaceItemId,
                                   workspaceSyncDTO.TargetOutgoingWorkspaceName,
                                   workspaceSyncDTO.TargetOutgoingWorkspaceType.Equals("stream")));
                            }

                            if (!ownedLocationData.Any(p =>
                                p.ItemID.Equals(workspaceSyncDTO.TargetIncomingWorkspaceItemId)))
                            {
                                ownedLocationData.Insert(0, new LocationData(
                                   workspaceSyncDTO.TargetIncomingWorkspaceItemId,
                                   workspaceSyncDTO.TargetIncomingWorkspaceName,
                                   workspaceSyncDTO.TargetIncomingWorkspaceType.Equals("stream")));
                            }
                        }
                    }
                }
                // Everything added so far counts as a default, so a later dialog pick replaces
                // only the remembered entry at index 0.
                numDefaultLocations = ownedLocationData.Count;

                LocationData oldLocation;
                if (repoSpecificLocation.TryGetValue(selRepository, out oldLocation))
                {
                    // The remembered pick goes above the defaults but is not selected; the combo
                    // still starts on "any location".
                    ownedLocationData.Insert(0, oldLocation);
                }
            }

            // Detached so that setting the selection does not reopen the picker dialog.
            this.ownedByCombo.SelectionChanged -= OwnedByComboSelectionChanged;
            ownedByCombo.SelectedItem = anyLocation;
            this.ownedByCombo.SelectionChanged += OwnedByComboSelectionChanged;
        }

        /// <summary>
        /// Open the workspace / stream picker to search for a generic workspace / stream item ID,
        /// or select an existing loaded workspace from the dropdown.
        /// </summary>
        /// <param name="sender">the combobox</param>
        /// <param name="e">event args</param>
        private void OwnedByComboSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            LocationData selectedLocation = ownedByCombo.SelectedItem as LocationData;
            RepositoryInfo selectedRepository = GetRepositoryInfo();

            if (selectedLocation != null && selectedLocation.IsWorkspaceStreamNode &&
                selectedRepository != null && selectedRepository.IsLoggedIn())
            {
                WorkspaceStreamPickerDataContext dataContext =
                    new WorkspaceStreamPickerDataContext(GetRepositoryInfo().GetRepository());

                WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, dataContext);
                WPFUtil.ShowModalDialog(dialog);

                // Detached while the list and selection are changed, so these changes cannot
                // reenter this handler and reopen the dialog.
                ownedByCombo.SelectionChanged -= OwnedByComboSelectionChanged;
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue &&
                    dialog.SelectedWorkspace != null)
                {
                    BasicWorkspaceDetails basicWSDetails = dialog.SelectedWorkspace;
                    LocationData newWSNode = new LocationData(
                        basicWSDetails.ItemId,
                        basicWSDetails.Name,
                        basicWSDetails.Stream);

                    // If the pick is already listed, nothing is added and the selection falls back
                    // to savedLocation below, not to the existing entry.
                    if (!ownedLocationData.Any(p =>
                        p.ItemID.Equals(newWSNode.ItemID)))
                    {
                        // Only one user pick is kept: drop the previous one at index 0 before
                        // adding the new one.
                        if (ownedLocationData.Count > numDefaultLocations)
                        {
                            ownedLocationData.RemoveAt(0);
                        }

                        ownedLocationData.Insert(0, newWSNode);
                        savedLocation = newWSNode;
                        ownedByCombo.SelectedItem = newWSNode;
                        repoSpecificLocation[selectedRepository] = newWSNode;
                    }

                    UpdateControls();
                }
                // Leaves the combo off the workspace/stream node, either on the new pick or back
                // on the earlier choice after a cancel.
                ownedByCombo.SelectedItem = savedLocation;
                ownedByCombo.SelectionChanged += OwnedByComboSelectionChanged;
            }
            else
            {
                // Also reached when the node is picked while not logged in; savedLocation then
                // holds the node itself.
                savedLocation = ownedByCombo.SelectedItem as LocationData;
            }
        }

        /// <summary>
        /// Called when the user clicks on the search button.  Invokes the snapshot search.
        /// </summary>
        /// <param name="sender">button control</param>
        /// <param name="e">event info</param>
        private void OnSearch(object sender, System.Windows.RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();

            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                SearchRepository = repoInfo.GetRepository();
                // Surrounding spaces are ignored; an empty prefix is still passed on.
                PrefixToSearch = this.componentTextBox.Text.Trim();
                SetOwnerInfo();

                // fire event, letting client know that search has completed
                if (OnSearchCompleted != null)
                {
                    OnSearchCompleted(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Collect owner ID information into repo owner info.
        /// </summary>
        private void SetOwnerInfo()
        {
            LocationData owningData = ownedByCombo.SelectedItem as LocationData;
            // "Any location" and no selection both mean no owner filter.
            OwningRepoObject = (owningData == null || owningData.IsAnyLocationNode) ? null : owningData.ItemID;
            OwningRepoObjectName = (OwningRepoObject == null) ? null : owningData.Name;
            // Based on owningData, not OwningRepoObject, so it also follows IsStream of the "any
            // location" entry.
            IsOwningRepoObjectStream = owningData != null && owningData.IsStream;
        }

        /// <summary>
        /// Make buttons active/inactive as needed
        /// </summary>
        private void UpdateControls()
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                bool loggedIn = repoInfo.IsLoggedIn();
                // A new entry has nothing to log in to; connecting goes through selecting it
                // instead.
                loginButton.IsEnabled = !loggedIn && !repoInfo.IsNewRepository();
                searchButton.IsEnabled = loggedIn;
                ownedByCombo.IsEnabled = loggedIn;
            }
            else
            {
                loginButton.IsEnabled = false;
                searchButton.IsEnabled = false;
                ownedByCombo.IsEnabled = false;
                // With no repository the owner filter goes back to "any location".
                ownedByCombo.SelectedItem = anyLocation;
            }
        }

        /// <summary>
        /// Called by client to hide the cancel button.
        /// </summary>
        public void HideCancelButton()
        {
            this.CancelButton.Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Raised only after a search with a logged-in repository; the result properties are set
        /// before it fires.
        /// </summary>
        public event EventHandler<EventArgs> OnSearchCompleted;

        /// get/sets the repository used for search
        public ITeamRepository SearchRepository
        {
            get; private set;
        }

        /// the prefix to search
        public string PrefixToSearch
        {
            get; private set;
        }

        /// For snapshot / owner search, the user has selected a repo object
        public string OwningRepoObjectName
        { 
            get; private set;
        }

        /// For snapshot / owner search, the uuid of a repo object
        public string OwningRepoObject
        {
            get; private set;
        }
        
        /// For snapshot / owner search, flag to indicate stream or workspace
        public bool IsOwningRepoObjectStream
        {
            get; private set;
        }
    }

    /// <summary>
    /// A value converter to convert location names to their display name.
    /// </summary>
    public class NameToDisplayNameConverter : IValueConverter
    {
        private const string SNAPSHOT_DISPLAY_FORMAT = "{0} {1}";

        /// <summary>
        /// Convert a location name to a display string in the drop-down list.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <param name="targetType">the type we are converting into</param>
        /// <param name="parameter">optional parameter for the conversion</param>
        /// <param name="culture">localization information</param>
        /// <returns> a converted display string for the object </returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RepositoryInfo repository = value as RepositoryInfo;
            // Repository entries use their own display name; no prefix is added.
            if (repository != null && targetType == typeof(string))
            {
                return repository.DisplayName;
            }

            LocationData locationData = value as LocationData;
            // Only string targets are handled; other values give null and the item shows empty.
            if (locationData == null || targetType != typeof(string))
            {
                return null;
            }

            if (locationData.IsSpecial)
            {
                // The two built-in entries show their names as they are, without the
                // stream/workspace prefix.
                if (locationData.IsAnyLocationNode || locationData.IsWorkspaceStreamNode)
                {
                    return locationData.Name;
                }
            }
            if (locationData.IsStream)
            {
                // e.g. a stream named "Main" shows as the STREAM_1 resource text, a space, then
                // "Main".
                return String.Format(
                    SNAPSHOT_DISPLAY_FORMAT,
                    SCMUILibraryResources.STREAM_1,
                    locationData.Name);
            }
            return String.Format(
                    SNAPSHOT_DISPLAY_FORMAT,
                    SCMUILibraryResources.WORKSPACE_1,
                    locationData.Name);
        }

        /// <summary>
        /// This is a one-way display converter and so the ConvertBack is unneeded.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <param name="targetType">the type we are converting into</param>
        /// <param name="parameter">optional parameter for the conversion</param>
        /// <param name="culture">localization information</param>
        /// <returns> never returns successfully. </returns>
        /// <exception cref="System.NotSupportedException">The convert back operation is
        /// not valid for this display-only converter.</exception>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
