/*
 * Collects the criteria for a workspace and stream search in a modal dialog: repository, owner,
 * name pattern, kind and maximum result count. The constructor fills the owner combo with four
 * fixed choices and the repository combo with the configured repositories plus a final entry built
 * from a null repository, which OnLogin and OnRepositorySelect treat as a request for a new
 * connection. The selection handlers keep the combos consistent. Picking the new-connection entry
 * opens a connection dialog, a repository change resets the owner list, and picking another user
 * or a team or project area opens a picker whose result replaces the owner list. UpdateControls
 * recomputes which buttons are enabled after each change. OnSearch, when logged in, closes the
 * dialog with true and fills the public properties from the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.validationrules;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.ui.searchdata;
using OwnerType = com.ibm.team.filesystem.ui.searchdata.OwnerType;
using RepositoryInfo = com.ibm.team.filesystem.ui.searchdata.RepositoryInfo;
using UserData = com.ibm.team.filesystem.ui.searchdata.UserData;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for WorkspaceStreamSearchDialog.xaml
    /// </summary>
    public partial class WorkspaceStreamSearchDialog : Window
    {
        public ITeamRepository SearchRepository { get; private set; }
        public String OwnedUser { get; private set; }
        public String OwnedUserName { get; set; }
        public OwnerType OwnedUserType { get; private set; }
        /// <summary>
        /// Null when no pattern was captured or the trimmed text was empty; otherwise the text
        /// wrapped in asterisks.
        /// </summary>
        public String NamePattern
        {
            get
            {
                if (string.IsNullOrEmpty(namePattern))
                {
                    return null;
                }
                return appendAsterisks(namePattern);
            }
        }
        /// <summary>
        /// Adds an asterisk before the first character and after the last one only when that
        /// character is not already an asterisk: "foo" gives "*foo*", "*foo" gives "*foo*", "a"
        /// gives "*a*" because both checks apply to its single character, and "*" stays "*". An
        /// empty string gives an empty result, but NamePattern never passes one.
        /// </summary>
        private static string appendAsterisks(string text)
        {
            string result = string.Empty;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];

                if (i == 0 && c != '*')
                {
                    result += "*";
                }
                result += c;

                if (i == text.Length - 1 && c != '*')
                {
                    result += "*";
                }
            }

            return result;
        }
        public bool SearchStreams
        {
            get
            {
                // The all-above choice sets both SearchStreams and SearchWorkspaces to true.
                return streamsButton.IsChecked == true || allAboveButton.IsChecked == true;
            }
        }
        public bool SearchWorkspaces
        {
            get
            {
                return workspacesButton.IsChecked == true || allAboveButton.IsChecked == true;
            }
        }
        public int MaxResults
        {
            get
            {
                // Reads the shared persisted instance, the same object set as maxResultsTextBox's
                // DataContext.
                return SearchPersistedData.Instance.MaxResults;
            }
        }

        private string namePattern;
        /// <summary>
        /// The last chosen repository that was not the new-connection entry; restored when the
        /// connection dialog gives no repository. While it is null, a selection only records itself
        /// and does not reset the owner list.
        /// </summary>
        private RepositoryInfo savedRepoSelection;
        private readonly ObservableCollection<UserData> ownedUserData;
        private readonly ObservableCollection<RepositoryInfo> repositoryData;

        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// Entries whose DisplayName equals this are removed once a new connection is added to the
        /// list.
        /// </summary>
        private readonly string BLANK = "";
        public WorkspaceStreamSearchDialog(DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            // Search stays disabled until UpdateControls at the end of the constructor has checked
            // the repository and the result count.
            searchButton.IsEnabled = false;

            SearchRepository = null;
            OwnedUser = null;

            ownedUserData = new ObservableCollection<UserData>();
            ownedByCombo.DataContext = ownedUserData;

            AddUserSelections();
            // Index 0 is the any-user entry added first by AddUserSelections.
            ownedByCombo.SelectedIndex = 0;

            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;

            FillRepositoryInfo();

            maxResultsLabel.Content = FilesystemUIResources.MaxResults;
            maxResultsTextBox.DataContext = SearchPersistedData.Instance;

            // The message is formatted with int.MaxValue as the largest count the box accepts.
            integerValidtionRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, int.MaxValue);
            integerValidtionRule.CheckForPositiveNumber = true;

            UpdateControls();
        }

        /// <summary>
        /// Owners picked for one repository, such as contributors or areas, are dropped, and the
        /// list returns to the four fixed choices with any-user selected.
        /// </summary>
        private void HandleRepositoryChange()
        {
            ownedUserData.Clear();

            AddUserSelections();
            ownedByCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Preselects the repository and puts the given owner at the top of the owner list ahead of
        /// the fixed choices. A repository that is not in the list gives index -1, which leaves no
        /// repository selected. When both kinds are requested the all-above button is checked;
        /// otherwise each button follows its flag.
        /// </summary>
        public void SetInitialInput(ITeamRepository repository, String itemId, String name, String userId, OwnerType type, bool searchStreams, bool searchWorkspaces)
        {
            repoCombo.SelectedIndex = GetSelectedRepositoryIndex(repository);
            UserData search = new UserData(itemId, name, userId, type);
            ownedUserData.Insert(0, search);
            if (searchWorkspaces && searchStreams)
            {
                allAboveButton.IsChecked = true;
            }
            else
            {
                workspacesButton.IsChecked = searchWorkspaces;
                streamsButton.IsChecked = searchStreams;
            }
            UpdateControls();
        }
        /// <summary>
        /// Compares with object.Equals and returns -1 when no entry holds the repository.
        /// </summary>
        private int GetSelectedRepositoryIndex(ITeamRepository repository)
        {
            for (int i = 0; i < repositoryData.Count; i++)
            {
                if (object.Equals(repositoryData[i].GetRepository(), repository))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The null-repository entry is appended in every case, so the list is never empty; with no
        /// configured repositories the placeholder comes first and no index is selected here.
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] repos = repositoryClient.GetTeamRepositories();

            if (repos != null && repos.Length > 0)
            {
                for (int i = 0; i < repos.Length; i++)
                {
                    repositoryData.Add(new RepositoryInfo(repos[i]));
                }

                repoCombo.SelectedIndex = 0;
            }
            else
            {
                //Put in fake "No repositories configured" entry to prompt the user.
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }

            repositoryData.Add(new RepositoryInfo(null));
        }

        /// <summary>
        /// A new-connection entry opens the connection dialog. On success the new repository goes
        /// to the top, any placeholder is removed, it is selected and the owners are reset;
        /// otherwise the previous choice is reselected. Any other entry resets the owners unless it
        /// is the first choice, and is remembered.
        /// </summary>
        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null)
            {
                if (info.IsNewRepository())
                {
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (newRepo != null)
                    {
                        info = new RepositoryInfo(newRepo);
                        if (repositoryData.Any((p) => p.DisplayName == BLANK))
                        {
                            // Any guards Single against finding no match, and Single expects
                            // exactly one placeholder.
                            repositoryData.Remove(repositoryData.Where((i) => i.DisplayName == BLANK).Single());
                        }
                        repositoryData.Insert(0, info);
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
                    if (savedRepoSelection != null)
                    {
                        HandleRepositoryChange();
                    }
                    savedRepoSelection = info;
                }
                UpdateControls();
            }
        }

        /// <summary>
        /// An entry without a repository gets its connection and login in one step through the
        /// connection dialog; an existing repository logs in directly. The controls are refreshed
        /// afterwards in every case.
        /// </summary>
        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && !info.IsLoggedIn())
            {
                if (info.GetRepository() == null)
                {
                    // We have a new repository entry.  Specify the connection info and login in one operation.
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(newRepo);
                }
                else
                {
                    // We have an existing repository.  Attempt to login directly.
                    info.Login(this);
                }
            }

            UpdateControls();
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Setting DialogResult to true closes the dialog, and the properties assigned after it are
        /// what the caller reads. The pattern is trimmed here, so NamePattern only ever sees
        /// trimmed text.
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && info.IsLoggedIn())
            {
                DialogResult = true;
                SearchRepository = info.GetRepository();

                namePattern = namePatternTextBox.Text.Trim();

                SetOwnedUserInfo();
            }
            else
            {
                DialogResult = false;
            }
        }
        /// <summary>
        /// Login is enabled only for an existing repository that is not logged in. Search and the
        /// owner combo need a logged-in repository, and search also needs a max result text that
        /// parses as an integer above zero: "25" enables it, while "0" or "abc" disables it. With
        /// no repository selected, all three are disabled.
        /// </summary>
        private void UpdateControls()
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null)
            {
                loginButton.IsEnabled = !info.IsLoggedIn() && !info.IsNewRepository();
                searchButton.IsEnabled = ownedByCombo.IsEnabled = info.IsLoggedIn();

                int maxSearchResults = 0;
                bool isIntegerText = int.TryParse(maxResultsTextBox.Text, out maxSearchResults);
                searchButton.IsEnabled &= isIntegerText;
                searchButton.IsEnabled &= maxSearchResults > 0;
            }
            else
            {
                loginButton.IsEnabled = false;
                searchButton.IsEnabled = false;
                ownedByCombo.IsEnabled = false;
            }
        }

        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// The any-user entry or no selection gives a null owner id and the Unknown name. The
        /// current-user entry is resolved through the repository, and any other entry supplies its
        /// own id and name. The type falls back to the enum default when nothing is selected.
        /// </summary>
        private void SetOwnedUserInfo()
        {
            UserData item = ownedByCombo.SelectedItem as UserData;

            if (item != null && !item.IsAnyUser)
            {
                if (item.IsCurrentUser)
                {
                    OwnedUser = GetRepositoryInfo().GetCurrentUserItemId();
                    OwnedUserName = GetRepositoryInfo().GetCurrentUserName();
                }
                else
                {
                    OwnedUser = item.ItemID;
                    OwnedUserName = item.Name;
                }
            }
            else
            {
                OwnedUser = null;
                OwnedUserName = FilesystemUIResources.Unknown;
            }

            OwnedUserType = item != null ? item.Type : default(OwnerType);
        }

        /// <summary>
        /// The fixed choices always sit at the end of the list in this order; callers add specific
        /// owners before them so that index 0 is the specific owner.
        /// </summary>
        private void AddUserSelections()
        {
            ownedUserData.Add(UserData.AnyUser);
            ownedUserData.Add(UserData.CurrentUserNode);
            ownedUserData.Add(UserData.OtherUserNode);
            ownedUserData.Add(UserData.OtherTeamPaArea);
        }

        /// <summary>
        /// A null or empty list, as returned when the contributor dialog is cancelled, keeps the
        /// current owners and only reselects index 0. Otherwise the contributors come first,
        /// followed by the fixed choices, so the first contributor ends up selected.
        /// </summary>
        private void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            if (contribList != null && contribList.Count > 0)
            {
                ownedUserData.Clear();
                foreach (ContributorWorkingCopy item in contribList)
                {
                    ownedUserData.Add(new UserData(item.ItemId, item.Name, item.UserId, OwnerType.CONTRIBUTOR));
                }
                AddUserSelections();
            }

            ownedByCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Nothing happens unless a logged-in repository is selected. The current-user entry is
        /// replaced by a concrete entry for the signed-in user. If an entry with the same item id
        /// exists, it is selected. Otherwise it overwrites a specific owner at index 0 or is
        /// inserted ahead of any-user. For example, with the four fixed choices, picking the
        /// current user gives the user followed by those four, with index 0 selected.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData item = ownedByCombo.SelectedItem as UserData;
            RepositoryInfo info = GetRepositoryInfo();

            if (item != null && info != null && info.IsLoggedIn())
            {
                if (item.IsCurrentUser)
                {
                    UserData user = new UserData(GetRepositoryInfo().GetCurrentUserItemId(), GetRepositoryInfo().GetCurrentUserName(), GetRepositoryInfo().GetCurrentUserId(), OwnerType.CONTRIBUTOR);
                    bool alreadyContains = false;

                    for (int i = 0; i < ownedUserData.Count; ++i)
                    {
                        UserData currentUser = ownedUserData[i];
                        if (user.ItemID.Equals(currentUser.ItemID))
                        {
                            alreadyContains = true;
                            ownedByCombo.SelectedIndex = i;
                            break;
                        }
                    }

                    if (!alreadyContains)
                    {
                        if (ownedUserData[0] != UserData.AnyUser)
                        {
                            ownedUserData[0] = user;
                        }
                        else
                        {
                            ownedUserData.Insert(0, user);
                        }
                        ownedByCombo.SelectedIndex = 0;
                    }
                }
                else if (item.IsOtherUser)
                {
                    FillUserList(GetContributors(info.GetRepository()));
                }
                else if (item.IsTeamPaArea)
                {
                    GetTeamProjectArea(info.GetRepository());
                }
            }
        }

        /// <summary>
        /// Returns the picked contributors, or null when the dialog is not confirmed.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, false, FilesystemUIResources.SelectUser_Title, FilesystemUIResources.SelectUserForSearch, FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dialog);

            if (dialog.DialogResult == true)
            {
                return dialog.GetSelectedContributors();
            }
            return null;
        }

        /// <summary>
        /// On confirmation the owner list is replaced by the project area, the team area or both,
        /// followed by the fixed choices, so the project area is selected when both are given. Its
        /// DTO item id fills both id fields. Without confirmation the list is kept and only index 0
        /// is reselected.
        /// </summary>
        private void GetTeamProjectArea(ITeamRepository repository)
        {
            ProcessAreaPickerDialog processDialog = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(processDialog);

            if (processDialog.DialogResult == true)
            {
                ownedUserData.Clear();
                if (processDialog.SelectedProjectArea != null)
                {
                    ownedUserData.Add(new UserData(processDialog.SelectedProjectArea.DTO.ItemId, processDialog.SelectedProjectArea.DTO.Name, processDialog.SelectedProjectArea.DTO.ItemId, OwnerType.PROJECT_AREA));
                }
                if (processDialog.SelectedTeamArea != null)
                {
                    ownedUserData.Add(new UserData(processDialog.SelectedTeamArea.ItemId, processDialog.SelectedTeamArea.Name, processDialog.SelectedTeamArea.ItemId, OwnerType.TEAM_AREA));
                }
                AddUserSelections();
            }

            ownedByCombo.SelectedIndex = 0;
        }
    }
}
