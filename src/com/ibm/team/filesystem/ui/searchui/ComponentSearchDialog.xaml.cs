/*
 * Modal dialog that collects component search criteria: a repository, an optional owner (any user,
 * the current user, chosen contributors, or a project or team area), a name prefix and a case
 * flag. The repository and owner combos are backed by two observable collections. Changing the
 * repository resets the owner list to four fixed choices. Picking the other-user or team/area
 * entry opens a picker whose results replace the list, followed again by the fixed choices.
 * UpdateControls ties the login, owner and search controls to the selected repository's login
 * state. OnSearch copies the criteria into the public properties only for a logged-in repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;


namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for ComponentSearchDialog.xaml
    /// </summary>
    public partial class ComponentSearchDialog : System.Windows.Window
    {
        /// <summary>
        /// This client supplies the repositories listed when the dialog opens.
        /// </summary>
        readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        private UserData ownedUser;
        /// <summary>
        /// Holds the last repository chosen normally. It is restored when creating a new connection
        /// yields no repository.
        /// </summary>
        private RepositoryInfo savedRepoSelection;
        private readonly ObservableCollection<UserData> ownedUserData;
        private readonly ObservableCollection<RepositoryInfo> repositoryData;
        private readonly string BLANK = "";

        #region properties
        public ITeamRepository SearchRepository { get; private set; }
        /// <summary>
        /// Null before OnSearch runs or when any user is chosen. Otherwise it is the owner's item
        /// id, and the owner can be a project or team area.
        /// </summary>
        public string OwnedUser { get { return ownedUser == null ? null : ownedUser.ItemID; } }
        public OwnerType OwnedUserType { get { return ownedUser == null ? OwnerType.Unassigned : ownedUser.Type; } }
        public string PrefixToSearch { get; private set; }
        public bool IgnoreCase { get; private set; }
        #endregion


        public ComponentSearchDialog(System.Windows.DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            // Stays disabled until UpdateControls sees a logged-in repository.
            searchButton.IsEnabled = false;

            this.SearchRepository = null;
            ownedUser = null;

            ownedUserData = new ObservableCollection<UserData>();
            ownedByCombo.DataContext = ownedUserData;
            AddUserSelections();
            // Index 0 is AnyUser right after AddUserSelections.
            ownedByCombo.SelectedIndex = 0;

            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;
            // ownedUserData is created and bound before this call because selecting a repository
            // here can run OnRepositorySelect, which clears and refills it.
            FillRepositoryInfo();

            UpdateControls();
        }

        #region button wire ups and combo box selection handling
        /// <summary>
        /// Contributors or areas chosen for the previous repository are dropped, leaving the four
        /// fixed choices with the first selected.
        /// </summary>
        private void HandleRepositoryChange()
        {
            ownedUserData.Clear();
            AddUserSelections();
            ownedByCombo.SelectedIndex = 0;
        }
        
        private void OnRepositorySelect(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                // Selecting the new-connection entry asks for a new connection instead of
                // switching. On success the new repository is inserted first and selected.
                // Otherwise the combo goes back to savedRepoSelection.
                if (repoInfo.IsNewRepository())
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repo != null)
                    {
                        repoInfo = new RepositoryInfo(repo);

                        // Entries whose DisplayName equals BLANK are removed before the insert.
                        // Single requires exactly one such entry.
                        if (repositoryData.Any(p => p.DisplayName == BLANK)) repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());

                        repositoryData.Insert(0, repoInfo);
                        // Setting SelectedItem raises this handler again for the inserted entry.
                        this.repoCombo.SelectedItem = repoInfo;
                        HandleRepositoryChange();
                    }
                    else
                    {
                        this.repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    savedRepoSelection = repoInfo;
                    HandleRepositoryChange();
                }
                UpdateControls();
            }
        }

        private void OnLogin(object sender, System.Windows.RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                // An entry without a repository gets a new connection, while one with a repository
                // logs in through it. An entry that is already logged in changes nothing.
                if (!repoInfo.IsLoggedIn())
                {
                    if (repoInfo.GetRepository() == null)
                    {
                        ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                        repoInfo.SetRepository(repo);
                    }
                    else
                    {
                        repoInfo.Login(this);
                    }
                }
            }
            UpdateControls();
        }

        private void OnSearch(object sender, System.Windows.RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                // The criteria properties below are filled only on this path, so they are
                // meaningful only after a true result.
                this.DialogResult = true;
                SearchRepository = repoInfo.GetRepository();
                // Surrounding whitespace is trimmed, for example "  abc " becomes "abc".
                PrefixToSearch = componentTextBox.Text.Trim();
                // An indeterminate checkbox counts as not ignoring case.
                IgnoreCase = ignoreCaseCheckBox.IsChecked ?? false;

                SetOwnedUserInfo();
            }
            else
            {
                // Without a logged-in repository the dialog closes with false and the properties
                // keep their previous values.
                this.DialogResult = false;
            }
        }

        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        private void FillRepositoryInfo()
        {
            ITeamRepository[] repositories = repositoryClient.GetTeamRepositories();

            if (repositories != null && repositories.Length > 0)
            {
                for (int i = 0; i < repositories.Length; i++)
                {
                    repositoryData.Add(new RepositoryInfo(repositories[i]));
                }
                this.repoCombo.SelectedIndex = 0;
            }
            else
            {
                // When there are no known repositories, a blank placeholder is added and nothing
                // is selected.
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            // A RepositoryInfo wrapping null is appended last in both branches. OnLogin creates a
            // connection for an entry that has no repository.
            repositoryData.Add(new RepositoryInfo(null));
        }

        private void SetOwnedUserInfo()
        {
            UserData owned = ownedByCombo.SelectedItem as UserData;
            // A missing selection and AnyUser both mean no owner filter.
            if (owned == null || owned.IsAnyUser)
            {
                ownedUser = null;
            }
            else if (owned.IsCurrentUser)
            {
                // The current-user node is replaced by a concrete user built from the selected
                // repository's current login.
                ownedUser = new UserData(this.GetRepositoryInfo().GetCurrentUserItemId(), 
                    this.GetRepositoryInfo().GetCurrentUserName(), 
                    this.GetRepositoryInfo().GetCurrentUserId(), 
                    OwnerType.User);
            }
            else
            {
                ownedUser = owned;
            }
        }

        private void UpdateControls()
        {
            RepositoryInfo ri = GetRepositoryInfo();
            if (ri != null)
            {
                // Login is offered only for a logged-out entry that is not the new-connection
                // entry. The owner filter and search both need a logged-in repository.
                this.loginButton.IsEnabled = !ri.IsLoggedIn() && !ri.IsNewRepository();
                this.ownedByCombo.IsEnabled = this.searchButton.IsEnabled = ri.IsLoggedIn();
            }
            else
            {
                this.loginButton.IsEnabled = false;
                this.searchButton.IsEnabled = false;
                this.ownedByCombo.IsEnabled = false;
            }
        }

        /// <summary>
        ///  Add user selection combo box of choose owner.
        /// </summary>
        private void AddUserSelections()
        {
            ownedUserData.Add(UserData.AnyUser);
            ownedUserData.Add(UserData.CurrentUserNode);
            ownedUserData.Add(UserData.OtherUserNode);
            ownedUserData.Add(UserData.OtherTeamPaArea);
        }

        /// <summary>
        /// Chosen contributors replace the list and are followed by the fixed choices, so the first
        /// contributor becomes selected. When nothing is returned, the list is unchanged and index
        /// 0 is reselected.
        /// </summary>
        private void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            if (contribList != null && contribList.Count > 0)
            {
                ownedUserData.Clear();
                foreach (ContributorWorkingCopy contributor in contribList)
                {
                    UserData newData = new UserData(contributor.ItemId, contributor.Name, contributor.UserId, OwnerType.User);
                    ownedUserData.Add(newData);
                }
                AddUserSelections();
            }
            ownedByCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// The other-user and team/area entries act as commands that open a picker. The picker then
        /// resets the combo to index 0, which raises this handler again for an ordinary entry.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UserData userData = ownedByCombo.SelectedItem as UserData;
            RepositoryInfo repoInfo = GetRepositoryInfo();

            if (userData != null && repoInfo != null && repoInfo.IsLoggedIn())
            {
                if (userData.IsOtherUser)
                {
                    FillUserList(GetContributors(repoInfo.GetRepository()));
                }
                else if (userData.IsTeamPaArea)
                {
                    GetTeamProjectArea(repoInfo.GetRepository());
                }
            }
        }

        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog ocsd = new ContributorSelectionDialog(this, repository, false,
                FilesystemUIResources.SelectUser_Title,
                FilesystemUIResources.SelectUserForSearch,
                FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(ocsd);

            // A dialog closed without a true result yields null, which FillUserList treats as no
            // change.
            if (ocsd.DialogResult.GetValueOrDefault() && ocsd.DialogResult == true)
            {
                return ocsd.GetSelectedContributors();
            }
            return null;
        }

        private void GetTeamProjectArea(ITeamRepository repository)
        {
            ProcessAreaPickerDialog ocsd = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(ocsd);

            // Only a confirmed pick replaces the list. The project area comes first, then the team
            // area, each using its item id for both ids, then the fixed choices.
            if (ocsd.DialogResult.GetValueOrDefault() && ocsd.DialogResult == true)
            {
                this.ownedUserData.Clear();
                if (ocsd.SelectedProjectArea != null)
                {
                    ownedUserData.Add(new UserData(((RepoItemDTO)ocsd.SelectedProjectArea.DTO).ItemId, ((ProcessAreaDTO)ocsd.SelectedProjectArea.DTO).Name, ((RepoItemDTO)ocsd.SelectedProjectArea.DTO).ItemId, OwnerType.ProjectArea));
                }
                if (ocsd.SelectedTeamArea != null)
                {
                    ownedUserData.Add(new UserData(ocsd.SelectedTeamArea.ItemId, ocsd.SelectedTeamArea.Name, ocsd.SelectedTeamArea.ItemId, OwnerType.TeamArea));
                }
                AddUserSelections();
            }
            // Runs even on cancel, moving the selection off the team/area entry and back to the
            // first choice.
            ownedByCombo.SelectedIndex = 0;
        }
        #endregion
    }
}
