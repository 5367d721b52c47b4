/*
 * Collects the criteria for a baseline search: a repository, a component, a creator, a
 * created-after and created-before day, a name prefix and a maximum result count. When the user
 * searches, it turns them into a ParmsBaselineSearchCriteria and exposes that, with the chosen
 * repository, through public properties before setting DialogResult. Choosing a repository resets
 * the repository-specific component and creator lists. The component choice and the max-results
 * text each set a flag, and validateForm combines the two to enable or disable the search button.
 * UpdateControls enables the input controls only while the selected repository reports it is
 * logged in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using ComponentData = com.ibm.team.scm.ui.searchdata.ComponentData;
using RepositoryInfo = com.ibm.team.scm.ui.searchdata.RepositoryInfo;
using UserData = com.ibm.team.scm.ui.searchdata.UserData;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for BaselineSearchDialog.xaml
    /// </summary>
    public partial class BaselineSearchDialog : Window
    {
        /// <summary>
        /// Source of the known repository connections listed in the repository combo.
        /// </summary>
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        public ITeamRepository SearchRepository { get; private set; }

        public ParmsBaselineSearchCriteria SearchCriteria { get; private set; }

        /// <summary>
        /// Epoch reference with DateTimeKind.Unspecified; subtracting it from a UTC value just
        /// subtracts ticks, so results are milliseconds since the Unix epoch.
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Component validity starts false, so searching stays blocked until a real component is
        /// picked; max-results validity starts true.
        /// </summary>
        private bool compValidator = false;
        private bool maxValValidator = true;
        /// <summary>
        /// Compared against DisplayName in OnRepositorySelect to find and remove a matching entry
        /// before a newly created connection is inserted.
        /// </summary>
        private readonly string BLANK = "";

        /// <summary>
        /// These collections are the DataContexts of the three combos; they are cleared and
        /// refilled in place, so the bound combos follow every change.
        /// </summary>
        private ObservableCollection<ComponentData> componentData = new ObservableCollection<ComponentData>();
        private ObservableCollection<UserData> creatorUserData = new ObservableCollection<UserData>();
        private ObservableCollection<RepositoryInfo> repositoryData = new ObservableCollection<RepositoryInfo>();
        /// <summary>
        /// Last repository entry chosen that was not the new-repository entry, restored when
        /// creating a new connection is cancelled.
        /// </summary>
        private RepositoryInfo savedRepoSelection;
        /// <summary>
        /// Read from the shared SearchPersistedData instance, which is also the text box's
        /// DataContext, so edits in the text box flow into this value.
        /// </summary>
        public int MaxResults
        {
            get { return SearchPersistedData.Instance.MaxResults; }
        }
        public string ModifiesItem { get; set; }

        public BaselineSearchDialog(DependencyObject parent)
        {
            InitializeComponent();
            // Makes the given parent's window the owner of this dialog.
            WPFUtil.ParentToWin32Window(parent, this);
            SearchRepository = null;
            SearchCriteria = null;
            searchButton.IsEnabled = true;

            componentCombo.DataContext = componentData;
            creatorCombo.DataContext = creatorUserData;
            repoCombo.DataContext = repositoryData;
            FillRepositoryInfo();

            AddUserSelections();

            maxResultsTextBox.DataContext = SearchPersistedData.Instance;

            // The validation message is formatted with int.MaxValue, the upper bound that
            // int.TryParse in checkMaxResult can accept.
            integerValidtionRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, int.MaxValue);
            InitializeComponentCombo();
            // Runs last, so the controls reflect whichever repository FillRepositoryInfo selected,
            // and stay disabled if none is logged in.
            UpdateControls();
        }

    

        /// <summary>
        /// Components and users belong to one repository, so both lists are rebuilt.
        /// initializeValidator clears the component flag, so searching is blocked again until a
        /// component is picked in the new repository.
        /// </summary>
        private void HandleRepositoryChange()
        {
            InitializeComponentCombo();
            creatorUserData.Clear();
            AddUserSelections();
            creatorCombo.SelectedIndex = 0;
            initializeValidator();
            this.UpdateControls();
        }

        private void initializeValidator()
        {   
            checkMaxResult();
            compValidator = false;
        }

        /// <summary>
        /// Index 0 is the select-a-component node, which GetComponentID maps to null, so the fresh
        /// list starts in the invalid state.
        /// </summary>
        private void InitializeComponentCombo()
        {
            componentData.Clear();
            componentData.Add(ComponentData.SelectAComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds one entry per known repository and preselects the first that is logged in; if none
        /// is, SelectedItem is set to null. With no repositories at all, BlankRepo is added
        /// instead. An entry built with no repository is appended last in both cases, which OnLogin
        /// can later fill with a new connection.
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] repos = repositoryClient.GetTeamRepositories();
            if (repos != null && repos.Length > 0)
            {
                RepositoryInfo selected = null;
                for (int ii = 0; ii < repos.Length; ii++)
                {
                    RepositoryInfo info = new RepositoryInfo(repos[ii]);
                    this.repositoryData.Add(info);
                    if (selected == null && info.IsLoggedIn())
                    {
                        selected = info;
                    }
                }
                repoCombo.SelectedItem = selected;
            }
            else
            {
                this.repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            this.repositoryData.Add(new RepositoryInfo(null));
        }

        /// <summary>
        /// An entry without a repository gets a newly created connection attached; an existing but
        /// logged-out repository is asked to log in.
        /// </summary>
        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && !info.IsLoggedIn())
            {
                if (info.GetRepository() == null)
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(repo);
                }
                else
                {
                    info.Login(this);
                }
            }
            this.UpdateControls();
        }

        /// <summary>
        /// Choosing the new-repository entry prompts for a connection. On success the new entry
        /// goes to the top and becomes the selection; on cancel the previous selection is restored.
        /// Setting SelectedItem raises this handler again for whichever entry becomes selected.
        /// </summary>
        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null)
            {
                if (info.IsNewRepository())
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repo != null)
                    {
                        info = new RepositoryInfo(repo);
                        if (this.repositoryData.Any(p => p.DisplayName == this.BLANK))
                        {
                            // The Any check guards the no-match case; Single still throws
                            // InvalidOperationException if two entries match.
                            this.repositoryData.Remove(this.repositoryData.Where(i => i.DisplayName == this.BLANK).Single());
                        }
                        this.repositoryData.Insert(0, info);
                        this.repoCombo.SelectedItem = info;
                        this.HandleRepositoryChange();
                    }
                    else
                    {
                        repoCombo.SelectedItem = this.savedRepoSelection;
                    }
                }
                else
                {
                    this.savedRepoSelection = info;
                    HandleRepositoryChange();
                }
            }
            // SelectionChanged is a routed event; marking it handled stops it from bubbling to
            // parent elements.
            e.Handled = true;
        }

        private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                ComponentData comp = componentCombo.SelectedItem as ComponentData;
                if (comp != null && comp.IsBrowseNode)
                {
                    // After a confirmed browse, the list becomes [chosen component, browse node],
                    // which drops the select-a-component placeholder. If the user cancels, the
                    // selection is reset to the index of the item the combo box is still
                    // displaying.
                    ComponentList dialog = new ComponentList(this, info, null);
                    dialog.FetchComponents();
                    bool? result = dialog.DialogResult;
                    if (result != null && result.GetValueOrDefault())
                    {
                        componentData.Clear();
                        componentData.Add(ComponentData.BrowseComponetNode);
                        componentData.Insert(0, dialog.SelectedComponent);
                        componentCombo.SelectedItem = dialog.SelectedComponent;
                        compValidator = true;
                    }
                    else
                    {
                        componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
                    }
                } else if(GetComponentID() != null)
                {
                    compValidator = true;
                }
                else
                {
                    compValidator = false;
                }

                validateForm();

            }
            e.Handled = true;
        }

        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        private void validateForm()
        {
            // Both the component flag and the max-results flag must be true to enable search.
            if (!compValidator || !maxValValidator)
            {
                searchButton.IsEnabled = false;
            }
            else 
            {
                searchButton.IsEnabled = true;
            }
        }

        private void UpdateControls()
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                // Always false inside this branch, because the enclosing check already requires a
                // logged-in repository.
                loginButton.IsEnabled = (!info.IsLoggedIn());
                // Search is enabled here but may be disabled again right away by validateForm.
                componentCombo.IsEnabled = searchButton.IsEnabled = creatorCombo.IsEnabled = true;
                validateForm();
            }
            else
            {
                loginButton.IsEnabled = true;
                componentCombo.IsEnabled = searchButton.IsEnabled = creatorCombo.IsEnabled = false;
            }
        }

        /// <summary>
        /// The three special user nodes are appended after any contributors already in the list.
        /// </summary>
        private void AddUserSelections()
        {
            if (creatorUserData != null)
            {
                creatorUserData.Add(UserData.AnyUser);
                creatorUserData.Add(UserData.CurrentUserNode);
                creatorUserData.Add(UserData.OtherUserNode);
            }
        }

        private void FillUserList(ICollection<ContributorWorkingCopy> contribList)
        {
            if (creatorUserData == null)
            {
                return;
            }
            // A null or empty selection, such as a cancelled picker, leaves the current list
            // untouched. Otherwise the chosen contributors replace it, followed by the special
            // nodes. Example: picking A and B gives [A, B, Any, Current, Other].
            if (contribList != null && contribList.Count > 0)
            {
                creatorUserData.Clear();
                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    creatorUserData.Add(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.User));
                }
                AddUserSelections();
            }
        }

        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                SearchCriteria = GetSearchParms();
                SearchRepository = info.GetRepository();
                // Setting DialogResult closes the modal window; the caller reads SearchCriteria
                // and SearchRepository afterwards.
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        private ParmsBaselineSearchCriteria GetSearchParms()
        {
            ParmsBaselineSearchCriteria parms = new ParmsBaselineSearchCriteria()
            {
                componentItemId = GetComponentID(),
                authorContributorItemId = GetAuthorID(),
                modifiedAfterTimestamp = GetCreatedAfterDate(),
                modifiedBeforeTimestamp = GetCreatedBeforeDate(),
                length = MaxResults,
                name = GetPrefixName(),
                versionableItemType = "FileItem",
                versionableItemTypeNamespace = "com.ibm.team.filesystem"
            };

            return parms;
        }
        

        private string GetPrefixName()
        {
            // Whitespace-only input becomes null, so no name criterion is sent.
            string prefix = nameBeginsWith.Text.Trim();
            if (!string.IsNullOrEmpty(prefix))
            {
                return prefix;
            }
            else 
            {
                return null;
            }
            
            
        }

        private string GetComponentID()
        {
            ComponentData data = componentCombo.SelectedItem as ComponentData;
            // Special nodes such as browse or the placeholder yield null, which also drives
            // compValidator in OnComponentSelect.
            if (data == null || data.IsSpecial) //This actually checks to see if it's the browse or selectAcomponet node
            {
                return null;
            }
            return data.ItemID;
        }

        private string GetAuthorID()
        {
            UserData data = creatorCombo.SelectedItem as UserData;
            // Any user means no author filter. The current-user node is resolved through the
            // selected repository. Every other entry returns its own ItemID.
            if (data == null || (data.IsSpecial && data.IsAnyUser))
            {
                return null;
            }
            if (data.IsSpecial && data.IsCurrentUser)
            {
                return GetRepositoryInfo().GetCurrentUserItemId();
            }
            return data.ItemID;
        }

        private long? GetCreatedAfterDate()
        {
            if (createdAfterDate.Checked)
            {
                // Midnight is built with Unspecified kind, which ToUniversalTime treats as local
                // time. For example, local midnight in a UTC+2 zone becomes 22:00 UTC of the
                // previous day.
                DateTime timestampDate = ChangeToBeginningOfDay(createdAfterDate.Value).ToUniversalTime();
                return GetTimeStampFromDate(timestampDate);
            }
            return null;
        }

        private long? GetCreatedBeforeDate()
        {
            if (createdBeforeDate.Checked)
            {
                // Same conversion as the after date, so the before bound is also the start of the
                // chosen day.
                DateTime timestampDate = ChangeToBeginningOfDay(createdBeforeDate.Value).ToUniversalTime();
                return GetTimeStampFromDate(timestampDate);
            }
            return null;
        }

        private long GetTimeStampFromDate(DateTime date)
        {
            // The cast drops fractional milliseconds. Example: a UTC value exactly one day after
            // date1970 gives 86,400,000.
            return (long)date.Subtract(date1970).TotalMilliseconds;
        }

        private static DateTime ChangeToBeginningOfDay(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day);
        }

        private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData user = creatorCombo.SelectedItem as UserData;
            RepositoryInfo info = GetRepositoryInfo();
            // Only the other-user node opens the contributor picker. After the list is refilled,
            // index 0 selects the first chosen contributor, or the first existing entry if the
            // picker was cancelled.
            if (user != null && user.IsOtherUser && info != null && info.IsLoggedIn())
            {
                FillUserList(GetContributors(info.GetRepository()));
                creatorCombo.SelectedIndex = 0;
            }
        }

        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dialog =
                new ContributorSelectionDialog(this,
                    repository,
                    false,
                    FilesystemUIResources.SelectUser_Title,
                    FilesystemUIResources.SelectUserForSearch,
                    FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dialog);
            bool? result = dialog.DialogResult;
            // Returns null unless the picker closed with a true result, and FillUserList ignores
            // null.
            if (result != null && result.GetValueOrDefault())
            {
                return dialog.GetSelectedContributors();
            }
            return null;
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            
            // Re-checks on every keystroke so the search button tracks the current text.
            checkMaxResult();
            validateForm();
        }

        private void checkMaxResult()
        {
            int result;
            // TryParse fails on empty text, non-digits or values above int.MaxValue, and zero or
            // negatives are rejected. Example: "50" is valid, while "0" and "abc" are not.
            if (int.TryParse(maxResultsTextBox.Text, out result) && result > 0)
            {
                maxValValidator = true;
            }
            else
            {
                maxValValidator = false;
            }
        }
    }
}
