/*
 * A WPF user control for choosing who can see a component, stream or workspace: public, private,
 * scoped to a project or team area, or deferred to an access group. The host assigns
 * PermissionData. Its setter repairs a missing owner type, collapses the public/private choices
 * for non-contributor owners, fills the project-area list, checks the radio button that matches
 * the stored visibility, binds the DataContext and refreshes the captions. The radio handlers, the
 * list selection handler and the browse button then write the user's choice into that same
 * VisibilityData object. They raise PermissionSelectionComplete or PermissionSelectionIncomplete
 * so the host can tell whether the choice can be saved yet.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.scm.ui.usercontrols.workspacepermission
{
    /// <summary>
    /// Interaction logic for VisibilitySelectionPage.xaml
    /// </summary>
    public partial class VisibilitySelectionPage : UserControl
    {
        /// <summary>
        /// Raised through OnPermissionSelectionIncomplete when the current choice cannot be saved
        /// yet, for example scoped with no area selected or access group with no group picked.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionIncomplete;
        /// <summary>
        /// Raised through OnPermissionSelectionComplete once PermissionData holds a usable
        /// visibility and, where one is needed, a deferral target.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionComplete;
        /// <summary>
        /// Picks the caption set used by updateText; with the parameterless constructor it keeps
        /// its default, Component, the first enum member.
        /// </summary>
        private ItemType currentItemType;
		/// <summary>
		/// Backing collection for the project-area list box, filled by FillInProjectAreas from
		/// PermissionData.ProcessAreasInScope.
		/// </summary>
		public WorkerThreadObservableCollection<ListBox_ProjectAreaDetailItem> ProjectAreaDetailItems = new WorkerThreadObservableCollection<ListBox_ProjectAreaDetailItem>();
		
		
		/// <summary>
		/// Chooses which resource strings label the four visibility choices in updateText.
		/// </summary>
		public enum ItemType 
		{
			Component,
			Stream,
			Workspace
		}

        /// <summary>
        /// The area list and browse button start disabled until a scoped or access-group choice
        /// enables them; updateText runs while permissionData is still null, so the scoped caption
        /// takes the non-team-area text.
        /// </summary>
        public VisibilitySelectionPage()
        {
            InitializeComponent();
            _ListBox_Project_Areas.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            updateText();
        }

        /// <summary>
        /// The item type is stored before updateText runs, and the four caption arguments then
        /// overwrite the resource captions; assigning PermissionData later calls updateText again,
        /// which replaces these captions with the resource strings for the item type.
        /// </summary>
        public VisibilitySelectionPage(ItemType itemType, string publicText, string privateText, string scopedText, string accessGroupText)
        {
            this.currentItemType = itemType;
            InitializeComponent();
            _ListBox_Project_Areas.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            updateText();
			publicButtonText.Text = publicText;
			privateButtonText.Text = privateText;
			scopedButtonText.Text = scopedText;
            accessGroupButtonText.Text = accessGroupText;
        }

        /// <summary>
        /// Captions are recomputed at once; for Component and Stream the scoped caption also
        /// depends on the owner type of permissionData, if set.
        /// </summary>
        public void setItemType(ItemType itemType)
        {
            this.currentItemType = itemType;
            updateText();
        }

        /// <summary>
        /// Stream reuses the workspace public and private strings; only Component and Stream switch
        /// the scoped caption for a team-area owner, and the null check covers calls made before
        /// PermissionData is assigned.
        /// </summary>
        private void updateText()
        {
            switch(currentItemType)
            {
				case ItemType.Component:
					publicButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PublicTextForComponent;
					privateButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForComponent;
					if (permissionData != null && permissionData.OwnerType.Equals(FilesystemClient.TEAM_AREA))
					{
						scopedButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForComponentWithTeamAreaOwner;
					}
					else
					{
						scopedButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForComponent;
					}
					accessGroupButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForComponent;
					break;
				case ItemType.Stream:
					publicButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PublicTextForWorkspace;
					privateButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForWorkspace;
					if (permissionData != null && permissionData.OwnerType.Equals(FilesystemClient.TEAM_AREA))
					{
						scopedButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForStreamWithTeamAreaOwner;
					}
					else
					{
						scopedButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForStream;
					}
					accessGroupButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForStream;
					break;
				case ItemType.Workspace:
					publicButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PublicTextForWorkspace;
					privateButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForWorkspace;
					scopedButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForWorkspace;
					accessGroupButtonText.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForWorkspace;
					break;
            }
        }
		
        /// <summary>
        /// The object being edited; every handler changes it in place, so the host sees the user's
        /// choice through the same reference it assigned.
        /// </summary>
        private VisibilityData permissionData;
        /// <summary>
        /// Must be assigned a non-null value before any handler runs, because the setter and the
        /// handlers dereference it without checks.
        /// </summary>
        public VisibilityData PermissionData
        {
            get 
            { 
                return permissionData; 
            }
            set
            {
                this.permissionData = value;

                // An empty owner paired with public, private or contributor-scoped visibility is
                // treated as contributor-owned; for example owner "" with PUBLIC_SCOPE becomes
                // CONTRIBUTOR, which keeps the public/private choices visible in
                // UpdateVisibleAreas.
                if ((permissionData.OwnerType == null || permissionData.OwnerType.Length == 0) && permissionData.Visibility != null && permissionData.Visibility.Length > 0)
                {
                    if (permissionData.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || permissionData.Visibility.Equals(VisibilityData.PUBLIC_SCOPE) ||
                        permissionData.Visibility.Equals(VisibilityData.PRIVATE_SCOPE))
                    {
                        //this shouldn't happen--we shouldn't ever have contributor visibility without an owner, but
                        //defend against it anyway
                        permissionData.OwnerType = FilesystemClient.CONTRIBUTOR;
                    }
                }
                // Runs after the owner repair because it reads OwnerType to decide whether public
                // and private are offered.
                UpdateVisibleAreas();

                // A stored visibility selects its matching button; with no visibility yet,
                // contributor owners default to public and other owners default to scoped.
                if (permissionData.Visibility != null)
                {
                    if (permissionData.Visibility.Equals(VisibilityData.PUBLIC_SCOPE))
                    {
                        _Public_Button.IsChecked = true;
                    }
                    else if (permissionData.Visibility.Equals(VisibilityData.PRIVATE_SCOPE))
                    {
                        _Private_Button.IsChecked = true;
                    }
                    else if(	 (permissionData.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)) || 
								 (permissionData.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)) ||
								 (permissionData.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)))
                    {
                        _Scoped_Button.IsChecked = true;
                        _ListBox_Project_Areas.IsEnabled = true;
                    }
                    else if (permissionData.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        // Seeds the remembered group so that switching to another choice and back
                        // to access group restores it in OnAccessGroupChecked.
                        accessGroupItemId = permissionData.DefersToItemId;
                        accessGroupName = permissionData.DefersToName;
                        AccessGroupDisplayLabel.Text = permissionData.DefersToName;
                        _AccessGroup_Button.IsChecked = true;
                        _AccessGroupBrowseButton.IsEnabled = true;
                        AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                    }
                }
                else if (FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
                {
                    //New contributor, default to public
                    _Public_Button.IsChecked = true;
                }
                else
                {
                    //New contributor owned object, default to scoped
                    _Scoped_Button.IsChecked = true;
                    _ListBox_Project_Areas.IsEnabled = true;
                }
                // Binding happens after the owner repair and the button choice, so bound elements
                // see the adjusted data.
                this.DataContext = permissionData;

                // Done last because the scoped caption depends on the owner type, which may have
                // been repaired above.
                updateText();
            }
        }

        /// <summary>
        /// Owners other than contributors can only pick scoped or access-group visibility, so the
        /// public/private grid is collapsed for them.
        /// </summary>
        private void UpdateVisibleAreas()
        {




            if (!FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
            {
                PublicPrivate_Grid.Visibility = System.Windows.Visibility.Collapsed;
            }

            FillInProjectAreas();
        }

        private void FillInProjectAreas()
        {

            // Each process area in scope becomes one list entry, in the same order as
            // ProcessAreasInScope.
            if (permissionData.ProcessAreasInScope.Count > 0)
            {
                foreach (VisibilityProcessArea processArea in permissionData.ProcessAreasInScope)
                {
                    ProjectAreaDetailItems.Add(new ListBox_ProjectAreaDetailItem(processArea));
                }
            }
            
            _ListBox_Project_Areas.ItemsSource = ProjectAreaDetailItems;

            // Walks the items in order and selects the first one that either has the
            // DefersToItemId or fits the visibility kind; a project area fits process-area and
            // access-group scope, a team area fits team-area scope. With
            // TEAM_AREA_OWNED_PRIVATE_SCOPE, items [project area, team area] and no id match,
            // index 1 is chosen. An earlier type match wins over a later id match.
            if (permissionData.ProcessAreasInScope.Count > 0)
            {
                //First unselect whatever is selected.
                _ListBox_Project_Areas.SelectedIndex = -1;
                // Counts positions in step with the enumeration so the match can be turned into a
                // SelectedIndex.
                int i = 0;
                foreach (ListBox_ProjectAreaDetailItem item in ProjectAreaDetailItems)
                {
                    if (item.Handle.ItemId.Equals(permissionData.DefersToItemId))
                    {
                        _ListBox_Project_Areas.SelectedIndex = i;
                        break;
                    }
                    else
                    {
                        //Select the process area by visibility type, even if the item id doesn't match.
                        if (item.Handle.IsProjectArea && VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE.Equals(permissionData.Visibility) ||
                            (!item.Handle.IsProjectArea && VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE.Equals(permissionData.Visibility)))
                        {
                            _ListBox_Project_Areas.SelectedIndex = i;
                            break;
                        }
                        else if (item.Handle.IsProjectArea && VisibilityData.ACCESS_GROUP_SCOPE.Equals(permissionData.Visibility))
                        {
                            _ListBox_Project_Areas.SelectedIndex = i;
                            break;
                        }
                    }
                    i++;
                }
            }
        }
        /// <summary>
        /// Public needs no deferral target, so both DefersTo fields are cleared, the area list and
        /// browse button are disabled, and the choice is always complete.
        /// </summary>
        private void OnPublicChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._AccessGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._ListBox_Project_Areas.Visibility = System.Windows.Visibility.Collapsed;
            PermissionData.Visibility = VisibilityData.PUBLIC_SCOPE;
            PermissionData.DefersToItemId = null;
            PermissionData.DefersToName = null;
            _ListBox_Project_Areas.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }
        /// <summary>
        /// Same as public apart from the scope constant; private also needs no deferral target and
        /// is always complete.
        /// </summary>
        private void OnPrivateChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._AccessGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._ListBox_Project_Areas.Visibility = System.Windows.Visibility.Collapsed;
            PermissionData.Visibility = VisibilityData.PRIVATE_SCOPE;
            PermissionData.DefersToItemId = null;
            PermissionData.DefersToName = null;           
            _ListBox_Project_Areas.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }
        /// <summary>
        /// Enables the area list, then takes its current selection; an empty list or no selection
        /// leaves the choice incomplete and shows an error.
        /// </summary>
        private void OnScopedChecked(object sender, RoutedEventArgs e)
        {
            this._AccessGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._ListBox_Project_Areas.Visibility = System.Windows.Visibility.Visible;
            _ListBox_Project_Areas.IsEnabled = true;
            _AccessGroupBrowseButton.IsEnabled = false;

            ListBox_ProjectAreaDetailItem detailItem = null;
            // With no project areas at all the scope can never be satisfied, so the handler
            // reports incomplete and returns before touching the data.
            if (this.ProjectAreaDetailItems.Count > 0)
            {
                if (_ListBox_Project_Areas.SelectedIndex != -1)
                {
                    detailItem = _ListBox_Project_Areas.SelectedItem as ListBox_ProjectAreaDetailItem;
                }
            }
			else
			{
				this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Visible;
				this._ScopedGroup_Error.ErrorText = com.ibm.team.scm.ui.resources.SCMUILibraryResources.NO_CONNECTED_PROJECT_AREAS;
				OnPermissionSelectionIncomplete();
				return;
			}

            // For contributor owners the chosen area is recorded through DefersTo; for other
            // owners the scope constant alone says project area or team area, and the DefersTo
            // fields are cleared.
            if (detailItem != null)
            {
                if (FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
                {
                    PermissionData.Visibility = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
                    PermissionData.DefersToItemId = detailItem.Handle.ItemId;
                    PermissionData.DefersToName = detailItem.Handle.Name;
                }
                else
                {
                    PermissionData.DefersToItemId = null;
                    PermissionData.DefersToName = null;
                    if (detailItem.Handle.IsProjectArea)
                    {
                        PermissionData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                    }
                    else
                    {
                        PermissionData.Visibility = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                    }
                }

                this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
                OnPermissionSelectionComplete();
            }
            else
            {
                // Clearing Visibility keeps the data from holding an earlier choice while the
                // scoped option shows an error.
                PermissionData.Visibility = null;
                this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Visible;
                this._ScopedGroup_Error.ErrorText = com.ibm.team.scm.ui.resources.SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR;
                OnPermissionSelectionIncomplete();
            }
        }

        /// <summary>
        /// The access group survives radio switches; it is set from existing data in the
        /// PermissionData setter or from the browse dialog.
        /// </summary>
        private string accessGroupItemId;
        private string accessGroupName;

        /// <summary>
        /// Restores the remembered group into the data; a null item id means no group has been
        /// picked yet, so the group icon is hidden and the choice is incomplete.
        /// </summary>
        private void OnAccessGroupChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
            this._ListBox_Project_Areas.Visibility = System.Windows.Visibility.Collapsed;
            PermissionData.Visibility = VisibilityData.ACCESS_GROUP_SCOPE;
            PermissionData.DefersToItemId = accessGroupItemId;
            PermissionData.DefersToName = accessGroupName;
            _ListBox_Project_Areas.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = true;
            if (PermissionData.DefersToItemId == null)
            {
                _AccessGroup_Error.Visibility = System.Windows.Visibility.Visible;
                _AccessGroup_Error.ErrorText = String.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.NO_ACCESS_GROUP_SELECTED);
                AccessGroupImage.Visibility = System.Windows.Visibility.Collapsed;
                OnPermissionSelectionIncomplete();
            }
            else
            {
                _AccessGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
                AccessGroupImage.Visibility = System.Windows.Visibility.Visible;
                OnPermissionSelectionComplete();
            }

        }
 

        /// <summary>
        /// Invokes subscribers only when at least one is attached; the two raise methods are
        /// public, so the host can also call them.
        /// </summary>
        public void OnPermissionSelectionIncomplete()
        {
            if (PermissionSelectionIncomplete != null)
            {
                PermissionSelectionIncomplete(this, new System.EventArgs());
            }
        }
        public void OnPermissionSelectionComplete()
        {
            if (PermissionSelectionComplete != null)
            {
                PermissionSelectionComplete(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Ignored while the list is disabled, so selection changes made during loading or while
        /// another choice is active leave the data untouched; otherwise it applies the same rules
        /// as OnScopedChecked.
        /// </summary>
        private void _ListBox_Project_Areas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ListBox_Project_Areas.IsEnabled)
            {
                ListBox_ProjectAreaDetailItem detailItem = _ListBox_Project_Areas.SelectedItem as ListBox_ProjectAreaDetailItem;
                if (detailItem != null)
                {
                    if (FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
                    {
                        PermissionData.Visibility = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
                        PermissionData.DefersToItemId = detailItem.Handle.ItemId;
                        PermissionData.DefersToName = detailItem.Handle.Name;
                    }
                    else
                    {
                        PermissionData.DefersToItemId = null;
                        PermissionData.DefersToName = null;
                        if (detailItem.Handle.IsProjectArea)
                        {
                            PermissionData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                        }
                        else
                        {
                            PermissionData.Visibility = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                        }
                    }

                    this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
                    OnPermissionSelectionComplete();
                }
                else
                {
                    PermissionData.Visibility = null;
                    this._ScopedGroup_Error.Visibility = System.Windows.Visibility.Visible;
                    this._ScopedGroup_Error.ErrorText = com.ibm.team.scm.ui.resources.SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR;
                    OnPermissionSelectionIncomplete();
                }
            }
        }

        /// <summary>
        /// Opens the access-group picker modally against the repository of PermissionData.
        /// </summary>
        private void OnClickAccessGroupBrowseButton(object sender, RoutedEventArgs e)
        {
            AccessGroupPickerDataContext dc = new AccessGroupPickerDataContext(PermissionData.Repository);
            AccessGroupSelectionDialog dialog = new AccessGroupSelectionDialog(this, dc);
            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            // DialogResult is a nullable bool, so a cancelled or closed dialog (false or null)
            // leaves the group and the data unchanged.
            if (dialog.DialogResult == true)
            {
                // A chosen group is stored both in the remembered fields and in PermissionData,
                // and any access-group error is hidden.
                BasicAccessGroupDetails accessGroup = dialog.GetSelectedAccessGroup();
                if (accessGroup != null)
                {
                    AccessGroupDisplayLabel.Text = accessGroup.Name;
                    AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                    AccessGroupImage.Visibility = System.Windows.Visibility.Visible;
                    accessGroupItemId = accessGroup.ItemId;
                    accessGroupName = accessGroup.Name;
                    PermissionData.DefersToItemId = accessGroup.ItemId;
                    PermissionData.DefersToName = accessGroup.Name;
                    _AccessGroup_Error.Visibility = System.Windows.Visibility.Collapsed;
                }
                // If the dialog returned no group, completeness rests on whatever item id was
                // already stored.
                if (PermissionData.DefersToItemId != null)
                {
                    OnPermissionSelectionComplete();
                }
                else
                {
                    OnPermissionSelectionIncomplete();
                }
            }
        }
    }
}
