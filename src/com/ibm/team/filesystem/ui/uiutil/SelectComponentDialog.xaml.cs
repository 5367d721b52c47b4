/*
 * Lets the user pick one component of a sync workspace and returns it through SelectedComponent.
 * The constructor builds the list once from the workspace's components, keeping local ones whose
 * item id is not in componentsToExclude, and binds it to the ListBox. A selection change and a
 * double-click both copy the selected row's component into SelectedComponent, and OK is enabled
 * only while a row is selected. OK and Cancel just set DialogResult.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
            
namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// Interaction logic for SelectComponentDialog.xaml
    /// </summary>
    public partial class SelectComponentDialog : RTCWindow
    {
        // Constructor

        /// <param name="parent">Object for using the RTC "Owner" concept of UI dialogs</param>
        /// <param name="title">dialogTitle</param>
        public SelectComponentDialog(System.Windows.DependencyObject parent, string title, WorkspaceSyncDTO workspace, HashSet<string> componentsToExclude)
        {
            // Standard begin of code for WPF Window
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // Init dialog title. Keep resource default if none provided by caller
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }

            // Sandbox for whole solution
            this.workspace = workspace;

            // Fill components list and display it if needed
            this.componentList = new ObservableCollection<ComponentListData>();
            // Excluded ids are matched against ComponentItemId, and loaded components get a
            // different icon from unloaded ones. If every component is filtered out, the list is
            // empty and OK can never be enabled.
            foreach (ComponentSyncDTO component in workspace.Components)
            {
                if (!TreeItemsUtil.IsComponentNotLocal(component) && 
                    !componentsToExclude.Contains(component.ComponentItemId))
                {
                    if ( component.Loaded )
                    {
                        this.componentList.Add(new ComponentListData(component, FilesystemImageCollection.GetImageSource("images\\compont_obj.gif")));
                    }
                    else
                    {
                        this.componentList.Add(new ComponentListData(component, FilesystemImageCollection.GetImageSource("images\\compont_unld_obj.gif")));
                    }
                }
            }
                     
            this.ListBox.DataContext = this.componentList;
            // Reset. User must select a component from the list.
            this.Button_OK.IsEnabled = false;
        }

        // Properties


        public ComponentSyncDTO SelectedComponent { get; set; }

        private readonly WorkspaceSyncDTO workspace;

        private readonly ObservableCollection<ComponentListData> componentList;

        // Inner classes

        // Helper class to load request data into dialog's list
        internal class ComponentListData
        {
            public ComponentSyncDTO Component { get; set; }

            /// <summary>
            /// Read from the wrapped component on each access rather than stored, so the row always
            /// shows the component's current name.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    return Component.ComponentName;
                }
            }

            public ImageSource Image { get; set; }


            /// <summary>
            /// Leaves Image null, so a row built this way has no icon.
            /// </summary>
            public ComponentListData(ComponentSyncDTO component)
            {
                this.Component = component;
            }

            public ComponentListData(ComponentSyncDTO component, ImageSource image)
            {
                this.Component = component;
                this.Image = image;
            }
        }

        // Event handlers

        // Button clicks
        // ....and selection changed for the usual ListBox components select

        private void ListBox_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing the selection resets SelectedComponent to null, so OK being enabled always
            // matches a non-null SelectedComponent.
            var selected = (sender as ListBox).SelectedItem as ComponentListData;
            if (selected != null)
            {
                this.SelectedComponent = selected.Component;
                this.Button_OK.IsEnabled = true;
            }
            else
            {
                this.SelectedComponent = null;
                this.Button_OK.IsEnabled = false;
            }
        }
        /// <summary>
        /// Applies the same update as a selection change. It does not close the dialog, so the user
        /// still has to click OK.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, EventArgs e)
        {
            var selected = (sender as ListBox).SelectedItem as ComponentListData;
            if (selected != null)
            {
                this.SelectedComponent = selected.Component;
                this.Button_OK.IsEnabled = true;
            }
            else
            {
                this.SelectedComponent = null;
                this.Button_OK.IsEnabled = false;
            }

        }

        /// <summary>
        /// The caller reads SelectedComponent after a true result. OK can only be clicked while it
        /// is non-null.
        /// </summary>
        private void OnClick_Button_OK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnClick_Button_Cancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
