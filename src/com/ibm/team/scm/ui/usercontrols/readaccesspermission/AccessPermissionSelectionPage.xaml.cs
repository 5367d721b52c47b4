/*
 * A WPF user control that lets the user pick one of four read-access scopes and writes the choice
 * into a shared AccessPermissionData object: public, private to one contributor, a project or team
 * area, or an access group. The Repository setter supplies the default private owner (the
 * logged-in contributor). The PermissionData setter then loads a saved scope into the radio
 * buttons and labels. After that, each radio handler and browse dialog updates that same data
 * object in place. Each also enables only the browse button that belongs to the chosen scope. The
 * contributor, processArea and accessGroupItemId fields remember the last pick of each kind, so
 * switching away and back restores it. Every change ends by raising PermissionSelectionComplete or
 * PermissionSelectionInComplete so a host can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.readaccesspermission
{
    /// <summary>
    /// Scope based Access Permission Selection Page. 
    /// </summary>
    public partial class AccessPermissionSelectionPage : UserControl
    {
        #region Fields

        /// <summary>
        /// Repository used for the contributor lookup and for every browse dialog; it is set
        /// through the Repository property.
        /// </summary>
        private ITeamRepository repository;

        /// <summary>
        /// Permission Data holder
        /// </summary>
        private AccessPermissionData permissionData = null;

        /// <summary>
        /// Contributor used for the private scope.
        /// </summary>
        private ContributorWorkingCopy contributor;

        #endregion

        /// <summary>
        /// Store the selection for restore.
        /// </summary>
        private string accessGroupItemId;
        /// <summary>
        /// Last project or team area loaded or picked; it stays null until then, and
        /// OnScopedChecked treats null as an incomplete selection.
        /// </summary>
        private VisibilityProcessArea processArea;
        
        /// <summary>
        /// Construct a AccessPermissionSelectionPage.
        /// </summary>
        public AccessPermissionSelectionPage()
        {
            // No browse button is usable until PermissionData or a radio handler enables the one
            // matching the chosen scope.
            InitializeComponent();

            _BrowseButton.IsEnabled = false;
            _ContributorBrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
        }

        public ITeamRepository Repository
        {
            get
            {
                return this.repository;
            }
            set
            {
                this.repository = value;
                // The logged-in contributor becomes the default private owner, so checking Private
                // without browsing assigns the scope to the current user.
                Contributor creator = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);

                ContributorTextBlock.Text = string.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, creator.Name);
                contributor = new ContributorWorkingCopy(creator.ItemId, repository);
                contributor.Name = creator.Name;

            }
        }


        public AccessPermissionData PermissionData
        {
            get
            {
                return this.permissionData;
            }
            set
            {
                // The handlers below mutate this object rather than a copy, so the caller sees
                // every change through its own reference.
                this.permissionData = value;

                // Handlers are detached so that setting IsChecked below does not fire them and
                // rewrite the data being loaded. For example, OnScopedChecked would run before
                // processArea is assigned further down and would report an incomplete selection.
                _Public_Button.Checked -= OnPublicChecked;
                _Private_Button.Checked -= OnPrivateChecked;
                _Scoped_Button.Checked -= OnScopedChecked;
                _AccessGroup_Button.Checked -= OnAccessGroupChecked;

                // All browse buttons start disabled, and only the branch matching the saved scope
                // enables one again.
                _BrowseButton.IsEnabled = false;
                _AccessGroupBrowseButton.IsEnabled = false;
                _ContributorBrowseButton.IsEnabled = false;

                AccessGroupText.Text = SCMUILibraryResources.AccessPermissions_AccessGroupText;
                ScopedText.Text = SCMUILibraryResources.AccessPermissions_ScopedText;
                PublicText.Text = SCMUILibraryResources.AccessPermissions_PublicText;

                // AccessScope is compared with Equals on the stored value, so it must be non-null
                // here. A value matching none of the four constants leaves every radio button as
                // it was.
                if (permissionData.AccessScope.Equals(AccessPermissionData.PUBLIC_SCOPE))
                {
                    _Public_Button.IsChecked = true;
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.PRIVATE_SCOPE))
                {
                    _Private_Button.IsChecked = true;
                    _ContributorBrowseButton.IsEnabled = true;
                    // The saved owner replaces the logged-in default set by the Repository setter,
                    // so a later Private check keeps this owner.
                    ContributorTextBlock.Text = String.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, permissionData.ScopeOwnerlabel);
                    contributor = new ContributorWorkingCopy(permissionData.ScopeOwnerItemId, repository);
                    contributor.Name = permissionData.ScopeOwnerlabel;
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.PROJECT_AREA_SCOPE) ||
                         permissionData.AccessScope.Equals(AccessPermissionData.TEAM_AREA_SCOPE))
                {
                    // The same flag chooses the icon and is stored in processArea, which lets
                    // OnScopedChecked restore the right scope kind later.
                    bool isProjectArea = permissionData.AccessScope.Equals(AccessPermissionData.PROJECT_AREA_SCOPE);
                    _Scoped_Button.IsChecked = true;
                    _BrowseButton.IsEnabled = true;
                    ProjectAreaImage.Source = (isProjectArea) ?
                        SCMImageCollection.GetImageSource(@"projectarea_obj.gif") : SCMImageCollection.GetImageSource(@"teamarea_obj.gif");
                    ProjectAreaDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                    processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, isProjectArea);
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE))
                {
                    _AccessGroup_Button.IsChecked = true;
                    _AccessGroupBrowseButton.IsEnabled = true;
                    _AccessGroup_Error.Visibility = Visibility.Collapsed;                    
                    // Kept so OnAccessGroupChecked can restore this group if the user switches to
                    // another scope and back.
                    accessGroupItemId = permissionData.ScopeOwnerItemId;
                    AccessGroupImage.Visibility = Visibility.Visible;
                    AccessGroupImage.Source = SCMImageCollection.GetImageSource(@"access-group_obj.gif");
                    AccessGroupDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                }

                // Handlers are reattached only after all state is restored, so only user clicks
                // from now on update the data.
                _Public_Button.Checked += new RoutedEventHandler(OnPublicChecked);
                _Private_Button.Checked += new RoutedEventHandler(OnPrivateChecked);
                _Scoped_Button.Checked += new RoutedEventHandler(OnScopedChecked);
                _AccessGroup_Button.Checked += new RoutedEventHandler(OnAccessGroupChecked);

                // Raised after every load, including a scope that matched no branch.
                OnPermissionSelectionComplete();
            }
        }

        private void OnPublicChecked(object sender, RoutedEventArgs e)
        {
            // The errors belong to the scoped and access-group options; once Public is chosen they
            // no longer apply.
            _Scoped_Error.Visibility = Visibility.Collapsed;
            _AccessGroup_Error.Visibility = Visibility.Collapsed;
            // Public selected
            PermissionData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
            // Public access has no owner, so both owner fields are cleared.
            PermissionData.ScopeOwnerItemId = null;
            PermissionData.ScopeOwnerlabel = null;

            _BrowseButton.IsEnabled = false;
            _ContributorBrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            
            this.OnPermissionSelectionComplete();
        }

        private void OnPrivateChecked(object sender, RoutedEventArgs e)
        {
            _Scoped_Error.Visibility = Visibility.Collapsed;
            _AccessGroup_Error.Visibility = Visibility.Collapsed;
            // Private selected
            PermissionData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
            // The owner comes from the contributor field: the logged-in user, the saved owner, or
            // the last contributor picked by browsing.
            permissionData.ScopeOwnerItemId = contributor.ItemId;
            permissionData.ScopeOwnerlabel = contributor.Name;

            _ContributorBrowseButton.IsEnabled = true;
            _BrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            
            this.OnPermissionSelectionComplete();
        }

        private void OnScopedChecked(object sender, RoutedEventArgs e)
        {
            _AccessGroup_Error.Visibility = Visibility.Collapsed;

            // No area has been loaded or picked yet. The error is shown, the icon is hidden and
            // incomplete is signalled, while the browse button enabled at the end still lets the
            // user pick one.
            if (processArea == null)
            {
                _Scoped_Error.Visibility = Visibility.Visible;
                _Scoped_Error.ErrorText = String.Format(SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR);
                ProjectAreaImage.Visibility = Visibility.Collapsed;
                this.OnPermissionSelectionInComplete();
            }
            else

            {
                _Scoped_Error.Visibility = Visibility.Collapsed;
                ProjectAreaImage.Visibility = Visibility.Visible;
                // The scope is rebuilt from the remembered area. For example, a team area chosen
                // earlier, then Public, then Scoped again, yields TEAM_AREA_SCOPE with that team's
                // id and name.
                if (processArea.IsProjectArea)
                {
                    // Project Area selected. Reset the area.
                    permissionData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                    ProjectAreaImage.Source = SCMImageCollection.GetImageSource(@"projectarea_obj.gif");
                }
                else
                {
                    // Team Area selected. Reset the area.
                    permissionData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                    ProjectAreaImage.Source = SCMImageCollection.GetImageSource(@"teamarea_obj.gif");
                }

                permissionData.ScopeOwnerItemId = processArea.ItemId;
                permissionData.ScopeOwnerlabel = processArea.Name;

                this.OnPermissionSelectionComplete();
            }
            
            // Runs on both paths, so the area browse button is usable even when no area is chosen
            // yet.
            _ContributorBrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            _BrowseButton.IsEnabled = true;
        }

        private void OnAccessGroupChecked(object sender, RoutedEventArgs e)
        {
            _Scoped_Error.Visibility = Visibility.Collapsed;

            PermissionData.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
            // The id and label are copied before the null check, so with no group chosen the data
            // holds a null id along with the current display label text.
            permissionData.ScopeOwnerItemId = accessGroupItemId;
            permissionData.ScopeOwnerlabel = AccessGroupDisplayLabel.Text;

            // Null means no group was loaded by PermissionData or picked through the browse
            // dialog.
            if (accessGroupItemId == null)
            {                                
                _AccessGroup_Error.Visibility = Visibility.Visible;
                _AccessGroup_Error.ErrorText = String.Format(SCMUILibraryResources.NO_ACCESS_GROUP_SELECTED);
                AccessGroupImage.Visibility = Visibility.Collapsed;
                this.OnPermissionSelectionInComplete();
            }
            else
            {
                _AccessGroup_Error.Visibility = Visibility.Collapsed;
                AccessGroupImage.Visibility = Visibility.Visible;

                this.OnPermissionSelectionComplete();
            }
            
            // Only the access-group browse button stays usable while this scope is selected.
            _ContributorBrowseButton.IsEnabled = false;
            _BrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = true;
        }

        /// <summary>
        /// OnPermissionSelectionComplete event.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionComplete;

        /// <summary>
        /// On Permission Selection Complete
        /// </summary>
        public void OnPermissionSelectionComplete()
        {
            // With no subscribers the event is null and nothing is raised.
            if (PermissionSelectionComplete != null)
            {
                PermissionSelectionComplete(this, (new EventArgs()));
            }
        }

        /// <summary>
        /// OnPermissionSelectionIncomplete event.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionInComplete;

        /// <summary>
        /// On Permission Selection In Complete
        /// </summary>
        public void OnPermissionSelectionInComplete()
        {
            // As with the complete event, nothing is raised when no handler is attached.
            if (PermissionSelectionInComplete != null)
            {
                PermissionSelectionInComplete(this, (new EventArgs()));
            }
        }


        /// <summary>
        /// Open the Browse Dialog for Process Area.
        /// </summary>
        private void _BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            ProcessAreaPickerDialog choice = new ProcessAreaPickerDialog(this.Parent, Repository, true);
            WPFUtil.ShowModalDialog(choice);
            // DialogResult is a nullable bool, so comparing with true treats both cancel and null
            // as no selection.
            if (choice.DialogResult == true)
            {
                // A project area takes precedence when both are set. Its id and name are read
                // through DTO, while the team area supplies them directly.
                if ( choice.SelectedProjectArea != null)
                {
                    permissionData.ScopeOwnerItemId = choice.SelectedProjectArea.DTO.ItemId;
                    permissionData.ScopeOwnerlabel = choice.SelectedProjectArea.DTO.Name;
                    PermissionData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                    ProjectAreaImage.Source = SCMImageCollection.GetImageSource(@"projectarea_obj.gif");
                    // Remembered so that a later Scoped check restores this area and its project
                    // flag.
                    processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, true);
                }
                else if (choice.SelectedTeamArea != null)
                {
                    permissionData.ScopeOwnerItemId = choice.SelectedTeamArea.ItemId;
                    permissionData.ScopeOwnerlabel = choice.SelectedTeamArea.Name;
                    PermissionData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                    ProjectAreaImage.Source = SCMImageCollection.GetImageSource(@"teamarea_obj.gif");
                    processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, false);
                }

                // Runs even when neither area is set; the label then shows the existing owner
                // label and completion is still raised.
                ProjectAreaDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                ProjectAreaImage.Visibility = Visibility.Visible;
                _Scoped_Error.Visibility = Visibility.Collapsed;
                this.OnPermissionSelectionComplete();
            }
        }

        /// <summary>
        /// Open the Browse Dialog for Contributor.
        /// </summary>
        private void _ContributorBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            string title = SCMUILibraryResources.SelectUsers;
            string queryTemplate = SCMUILibraryResources.SelectUsersForSearch;
            string helpContextId = "";
            // The false argument is passed as shown; the single selection is read back through
            // GetSingleSelectedContributor.
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, false, title, queryTemplate, helpContextId);

            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult == true)
            {
                // The field is replaced so that a later Private check reuses this contributor
                // instead of the earlier default.
                contributor = dialog.GetSingleSelectedContributor();
                permissionData.ScopeOwnerItemId = contributor.ItemId;
                permissionData.ScopeOwnerlabel = contributor.Name;
                // The scope is set explicitly, so the data ends up private even if it held another
                // scope value.
                PermissionData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                ContributorTextBlock.Text = String.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, contributor.Name);
                this.OnPermissionSelectionComplete();
            }
        }

        /// <summary>
        /// Open the Browse Dialog for Access Group.
        /// </summary>
        private void _AccessGroupBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // The picker context is built from the same repository the rest of the page uses.
            AccessGroupPickerDataContext context = new AccessGroupPickerDataContext(repository);
            AccessGroupSelectionDialog choice = new AccessGroupSelectionDialog(this, context);
            WPFUtil.ShowModalDialog(choice);
            if (choice.DialogResult == true)
            {
                BasicAccessGroupDetails selectedAccessGroup = choice.GetSelectedAccessGroup();
                AccessGroupDisplayLabel.Text = selectedAccessGroup.Name;
                AccessGroupImage.Source = SCMImageCollection.GetImageSource(@"access-group_obj.gif");
                AccessGroupImage.Visibility = Visibility.Visible;
                // Stored in the field as well as the data, so a later access-group radio check
                // restores this group.
                accessGroupItemId = selectedAccessGroup.ItemId;
                permissionData.ScopeOwnerItemId = accessGroupItemId;
                permissionData.ScopeOwnerlabel = selectedAccessGroup.Name;
                _AccessGroup_Error.Visibility = Visibility.Collapsed;
                this.OnPermissionSelectionComplete();
            }
        }
    }
}
