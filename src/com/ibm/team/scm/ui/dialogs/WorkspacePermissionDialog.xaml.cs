/*
 * Shows a permission (visibility) selection page in a dialog for either a stream or a workspace,
 * choosing the summary text and the page's item type from isStream. The page reports through two
 * events whether the current selection is complete. The dialog turns the action button on or off
 * in response and clears the header error once a complete selection is made.
 */
using System;
using System.Windows;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacepermission;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for WorkspacePermissionDialog.xaml
    /// </summary>
    public partial class WorkspacePermissionDialog : RTCDialog
    {
        DependencyObject parent;
        public WorkspacePermissionDialog(DependencyObject parent, VisibilityData data, bool isStream)
        {
            InitializeComponent();

            Title = com.ibm.team.scm.ui.resources.SCMUILibraryResources.WorkspacePermissionDialog_WindowTitle;
            _Top_StackPanel.PanelName = com.ibm.team.scm.ui.resources.SCMUILibraryResources.WorkspacePermissionDialog_Title;
            _Top_StackPanel.PanelSummary = isStream ? com.ibm.team.scm.ui.resources.SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForStream : com.ibm.team.scm.ui.resources.SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForWorkspace;

            _Button_Panel.SetActionHandler(this);
            // Handlers are attached before PermissionData and the item type are set, so any
            // completeness event the page raises while taking that data is already caught.
            _Permission_Page.PermissionSelectionIncomplete +=new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionIncomplete);
            _Permission_Page.PermissionSelectionComplete += new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionComplete);
            _Permission_Page.PermissionData = data;
            this.parent = parent;
            WPFUtil.ParentToWin32Window(this.parent, this);
            if (isStream)
            {
                _Permission_Page.setItemType(VisibilitySelectionPage.ItemType.Stream);
            }
            else
            {
                _Permission_Page.setItemType(VisibilitySelectionPage.ItemType.Workspace);
            }
        }

        /// <summary>
        /// A complete selection both enables the action button and clears any error shown in the
        /// header panel.
        /// </summary>
        void _Permission_Page_PermissionSelectionComplete(object sender, EventArgs e)
        {
            _Button_Panel.EnableActionButton = true;
            _Top_StackPanel.ClearError();
        }

        /// <summary>
        /// An incomplete selection only disables the action button; any header error stays until a
        /// complete selection clears it.
        /// </summary>
        void _Permission_Page_PermissionSelectionIncomplete(object sender, EventArgs e)
        {
            _Button_Panel.EnableActionButton = false;
        }
    }
}
