/*
 * Shows a dialog where the user sets the permission for a component. It hands the given
 * VisibilityData to an embedded permission page and switches that page to component items. The
 * page raises events when the selection becomes complete or incomplete, and the dialog follows
 * them to turn the action button on or off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacepermission;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for ComponentPermissionDialog.xaml
    /// </summary>
    public partial class ComponentPermissionDialog : RTCDialog
    {
        private DependencyObject parent;

        public ComponentPermissionDialog(DependencyObject parent, VisibilityData data)
        {
            InitializeComponent();
            this.Title = SCMUILibraryResources.ComponentPermissionDialog_WindowTitle;
            _Top_StackPanel.PanelName = SCMUILibraryResources.ComponentPermissionDialog_Title;
            _Top_StackPanel.PanelSummary = SCMUILibraryResources.ComponentPermissionDialog_Description;
            // The dialog itself handles the button panel's action, so the panel calls back into
            // this instance.
            _Button_Panel.SetActionHandler(this);

            // The handlers are attached before PermissionData is set, so any selection event
            // raised while the data loads still reaches the button panel.
            _Permission_Page.PermissionSelectionIncomplete += new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionIncomplete);
            _Permission_Page.PermissionSelectionComplete += new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionComplete);
            _Permission_Page.PermissionData = data;
            
            this.parent = parent;
            // Parents this WPF window to the native window behind the given object, so the dialog
            // stays tied to its owner.
            WPFUtil.ParentToWin32Window(this.parent, this);
            _Permission_Page.setItemType(VisibilitySelectionPage.ItemType.Component);
        }

        void _Permission_Page_PermissionSelectionComplete(object sender, EventArgs e)
        {
            _Button_Panel.EnableActionButton = true;
            // Once the selection is complete, any earlier error shown in the header panel is
            // cleared.
            _Top_StackPanel.ClearError();
        }

        void _Permission_Page_PermissionSelectionIncomplete(object sender, EventArgs e)
        {
            // The error text is left in place here; it is only cleared when the selection becomes
            // complete again.
            _Button_Panel.EnableActionButton = false;
        }
    }
}
