/*
 * A modal dialog lets the user choose an access permission for one or more files or folders. Each
 * constructor fills in the header text, hands the caller's repository and AccessPermissionData to
 * the permission page, and sets up the child-items checkbox. The page's complete and incomplete
 * events turn the action button on or off. The checkbox click handler keeps IncludeChildren in
 * step with the checkbox. The showCheckBox flag means folders: it picks the folder wording and
 * whether children can be included.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.usercontrols.readaccesspermission;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.dialogs {
    /// <summary>
    /// Interaction logic for AccessPermissionSelectionDialog.xaml
    /// </summary>
    public partial class AccessPermissionSelectionDialog : RTCDialog {
        /// <summary>
        /// Kept so the dialog can be attached to the owning Win32 window once construction is
        /// finished.
        /// </summary>
        private DependencyObject parent;

        /// <summary>
        /// Single-item constructor: the header always uses the singular file or folder description.
        /// </summary>
        public AccessPermissionSelectionDialog(
            DependencyObject parent, 
            ITeamRepository repository,
            AccessPermissionData data,
            Boolean showCheckBox
        ) {

            InitializeComponent();

            Title = SCMUILibraryResources.AccessPermissionSelectionDialog_WindowTitle;
            _Top_StackPanel.PanelName = SCMUILibraryResources.AccessPermissionSelectionDialog_Title;
            _Top_StackPanel.PanelSummary = showCheckBox ?
                    SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFolder :
                    SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFile;
            // The dialog itself is registered as the handler for the button panel's action.
            _Button_Panel.SetActionHandler(this);

            // Both handlers are attached before the data is assigned, so the action button only
            // ever follows the page's own complete or incomplete reports.
            _Permission_Page.PermissionSelectionComplete += _Permission_Page_PermissionSelectionComplete;
            _Permission_Page.PermissionSelectionInComplete += _Permission_Page_PermissionSelectionInComplete;
            _Permission_Page.Repository = repository;
            _Permission_Page.PermissionData = data;
            this.parent = parent;

            // For folders the checkbox is shown ticked and IncludeChildren starts true. For files
            // the checkbox is hidden and IncludeChildren is forced false, whatever the caller
            // passed in.
            if (showCheckBox) {
                ChildItemsCheckBox.Visibility = Visibility.Visible;
                ChildItemsCheckBox.IsChecked = true;
                _Permission_Page.PermissionData.IncludeChildren = true;
            }
            else {
                ChildItemsCheckBox.Visibility = Visibility.Collapsed;
                _Permission_Page.PermissionData.IncludeChildren = false;
            }

            // Parenting is done last, after the page and checkbox are fully set up.
            WPFUtil.ParentToWin32Window(this.parent, this);
        }
        
        /// <summary>
        /// Multi-item constructor: itemCounts only changes the header text; the rest of the setup
        /// is the same as in the single-item constructor.
        /// </summary>
        public AccessPermissionSelectionDialog(
            DependencyObject parent,
            ITeamRepository repository,
            AccessPermissionData data,
            Boolean showCheckBox,
            int itemCounts)
        {

            InitializeComponent();

            Title = SCMUILibraryResources.AccessPermissionSelectionDialog_WindowTitle;
            _Top_StackPanel.PanelName = SCMUILibraryResources.AccessPermissionSelectionDialog_Title;
            
            // Counts above 1 use the plural format strings with the count filled in. For example,
            // 3 folders gives the folder-plural text formatted with 3. A count of 1, 0 or below
            // falls back to the singular wording.
            if (itemCounts > 1) {
                String desc = showCheckBox ?
                            String.Format(SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForFolderPlural, itemCounts) :
                            String.Format(SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForFilePlural, itemCounts);
                _Top_StackPanel.PanelSummary = desc;
            }
            else {
                _Top_StackPanel.PanelSummary = showCheckBox ?
                        SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFolder :
                        SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFile;
            }
            
            _Button_Panel.SetActionHandler(this);

            _Permission_Page.PermissionSelectionComplete += _Permission_Page_PermissionSelectionComplete;
            _Permission_Page.PermissionSelectionInComplete += _Permission_Page_PermissionSelectionInComplete;
            _Permission_Page.Repository = repository;
            _Permission_Page.PermissionData = data;
            this.parent = parent;

            // Same defaults as the single-item constructor: folders start with children included
            // and the box ticked, files never include children.
            if (showCheckBox) {
                ChildItemsCheckBox.Visibility = Visibility.Visible;
                ChildItemsCheckBox.IsChecked = true;
                _Permission_Page.PermissionData.IncludeChildren = true;
            }
            else {
                ChildItemsCheckBox.Visibility = Visibility.Collapsed;
                _Permission_Page.PermissionData.IncludeChildren = false;
            }

            WPFUtil.ParentToWin32Window(this.parent, this);
        }

        /// <summary>
        ///  Callback for the selection of permissions is incomplete
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event data</param>
        void _Permission_Page_PermissionSelectionInComplete(object sender, EventArgs e) {
            // The OK action stays disabled until the page reports that a complete permission has
            // been chosen again.
            _Button_Panel.EnableActionButton = false;
        }

        /// <summary>
        /// Indicate that permission selection is complete
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event data</param>
        void _Permission_Page_PermissionSelectionComplete(object sender, EventArgs e) {
            _Button_Panel.EnableActionButton = true;
        }

        /// <summary>
        /// Callback for the child selection checkbox
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event data</param>
        private void ChildItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an unset or indeterminate box counts as not
            // including children.
            _Permission_Page.PermissionData.IncludeChildren = (ChildItemsCheckBox.IsChecked == true ? true : false);
        }
    }

    /// <summary>
    /// Object for dealing with file/folder permissions
    /// </summary>
    public class AccessPermissionData {
        
        /// <summary>
        /// Get the access scope.
        /// It is one of the scope values below.
        /// </summary>
        public String AccessScope { get; set; }

        /// <summary>
        ///  Get the item id of the scope owner
        /// </summary>
        public String ScopeOwnerItemId { get; set; }

        /// <summary>
        /// Get the label of the sharing context
        /// </summary>
        public String ScopeOwnerlabel { get; set; }

        /// <summary>
        /// (applies only to folders) Get if child items should be updated
        /// </summary>
        public bool IncludeChildren { get; set; }

        /// <summary>
        /// Available access scopes
        /// </summary>
        public static String PUBLIC_SCOPE = "public";
        /// <summary>
        /// AccessScope is meant to hold one of these strings. The private scope is stored as the
        /// value contributor, so its name and its value differ.
        /// </summary>
        public static String PRIVATE_SCOPE = "contributor";
        public static String PROJECT_AREA_SCOPE = "ProjectArea";
        public static String TEAM_AREA_SCOPE = "TeamArea";
        public static String ACCESS_GROUP_SCOPE = "AccessGroup";

    }
}
