/*
 * Drives a WPF tab that shows a snapshot's description and its components, bound to a
 * SnapshotEditorData that is supplied after construction. InitializeData must run before the
 * description handler, the login check or the Show Files button touch editorData, because it is
 * null until then. Once the controller reports Loaded, edits to the description are copied into
 * the data object and reported to the controller as a dirty page. Selecting exactly one component
 * enables a button that builds snapshot and component wrappers and loads them into the repository
 * file browser tool window. Enable and disable requests are run on the control's dispatcher at
 * background priority.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    /// <summary> Interaction logic for SnapshotEditOverviewTab.xaml </summary>
    public partial class SnapshotEditOverviewTab : UserControl
    {
        /// <summary>
        /// Null until InitializeData runs; description edits, the login check and file browsing all
        /// read it.
        /// </summary>
        private SnapshotEditorData editorData;
        /// <summary>
        /// Supplies the Loaded flag and receives dirty notifications; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly SnapshotEditViewController controller;

        /// <summary> Required empty constructor for XAML file </summary>
        public SnapshotEditOverviewTab()
        { /* Native empty constructor */
        }

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="controller">
        /// </param>
        public SnapshotEditOverviewTab(SnapshotEditViewController controller)
            : this()
        {
            this.controller = controller;
            // The controller is assigned first, so any handler hooked up during
            // InitializeComponent already finds it set.
            this.InitializeComponent();
        }

        /// <summary>
        /// Iniatializes the Panel once data is available for Snapshot
        /// </summary>
        /// <param name="data">
        /// </param>
        internal void InitializeData(SnapshotEditorData data)
        {
            // remove text changed event- to avoid raise page dirty on programmatic change of description
            this._TextBox_SnapshotDescription.TextChanged -= this.SnapshotDescriptionChanged;
            // Setting DataContext to null first makes the bindings refresh even when the same data
            // object is passed in again.
            this.DataContext = null;
            this.editorData = data;
            this.DataContext = this.editorData;
            // The list box gets the component collection directly, so later clearing and refilling
            // of that collection shows up without calling this again.
            this._ListBox_Components.ItemsSource = this.editorData.ComponentList;
            // attach back text changed event
            this._TextBox_SnapshotDescription.TextChanged += this.SnapshotDescriptionChanged;
        }

        /// <summary> Disables the snapshot edit tab controls </summary>
        internal void DisableEditorTab()
        {
            if (this.Dispatcher != null)
            {
                // Invoke is synchronous, so the caller blocks until the panel is disabled;
                // Background priority queues the change behind pending input and rendering work.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                    (System.Threading.ThreadStart) (() =>
                    {
                        this._Overview_DockPanel.IsEnabled = false;
                    }));
            }
        }

        /// <summary> Enables the snapshot edit tab controls </summary>
        internal void EnableEditorTab()
        {
            if (this.Dispatcher != null)
            {
                // enable the view
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                    (System.Threading.ThreadStart) (() =>
                    {
                        this._Overview_DockPanel.IsEnabled = true;
                    }));
            }
        }

        /// <summary>
        /// Show Files stays off until OnSelectComponent sees a single component selected.
        /// </summary>
        internal void DisableControlsAtStartup()
        {
            this._Button_ShowFiles.IsEnabled = false;
        }

        internal SnapshotEditorData getEditorData()
        {
            return this.editorData;
        }

        /// <summary>
        /// Returns true when a not-logged-in message was shown, and callers stop when it does;
        /// editorData must already be set.
        /// </summary>
        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, this.editorData.Repository);
        }


        private void SnapshotDescriptionChanged(object sender, TextChangedEventArgs e)
        {
            // Changes made while the controller is still loading are ignored, so filling in the
            // description does not mark the page dirty.
            if (this.controller.Loaded)
            {
                // A null Text is stored as an empty string.
                this.editorData.Description = this._TextBox_SnapshotDescription.Text ?? string.Empty;
                this.controller.RaisePageDirty(sender, e);
            }
        }

        /// <summary>
        /// Rebuilt on each selection change; because of the as cast, a selected item that is not a
        /// ListBox_ComponentDetailItem is added as null.
        /// </summary>
        private readonly List<ListBox_ComponentDetailItem> selectedComponents =
            new List<ListBox_ComponentDetailItem>();

        private void OnSelectComponent(object sender, SelectionChangedEventArgs e)
        {
            selectedComponents.Clear();
            foreach (object item in this._ListBox_Components.SelectedItems)
            {
                ListBox_ComponentDetailItem comp =
                    item as ListBox_ComponentDetailItem;
                selectedComponents.Add(comp);
            }

            // For example, two selected components fall to default and disable the button. A
            // single item enables it only if it is a ListBox_ComponentDetailItem; otherwise the
            // button keeps its previous state.
            switch (this._ListBox_Components.SelectedItems.Count)
            {
                case 0:
                    this._Button_ShowFiles.IsEnabled = false;
                    break;
                case 1:
                    if (this._ListBox_Components.SelectedItem is ListBox_ComponentDetailItem)
                    {
                        this._Button_ShowFiles.IsEnabled = true;
                    }
                    break;
                default:
                    this._Button_ShowFiles.IsEnabled = false;
                    break;
            }
        }

        private void OnClickShowRepositoryFilesButton(object sender, RoutedEventArgs e)
        {
            // Each lookup below returns quietly on null, so a missing provider service, tool
            // window or browser view means nothing is shown.
            IRepositoryFileBrowserToolWindowProvider provider =
                Package.GetGlobalService(typeof (SRepositoryFileBrowserToolWindowProvider)) as
                    IRepositoryFileBrowserToolWindowProvider;
            if (provider == null)
            {
                return;
            }
            RepositoryFileBrowserToolWindow fileBrowserToolWindow =
                provider.GetToolWindow_FileBrowser();
            if (fileBrowserToolWindow == null)
            {
                return;
            }
            RepositoryBrowserView fileBrowserView =
                fileBrowserToolWindow.GetFileBrowserView();
            {
                if (fileBrowserView != null)
                {
                    // if Not Logged in- Then will only Show log in Button Else Will Start FileBrowser
                    if (this.DisplayMessageIfNotLoggedIn())
                    {
                        return;
                    }
                    else
                    {
                        ListBox_ComponentDetailItem comp =
                            this._ListBox_Components.SelectedItem as
                                ListBox_ComponentDetailItem;
                        if (comp != null)
                        {
                            // Built from the current editor data, so it includes a description
                            // edit that has not been saved.
                            SnapshotWrapper snap =
                                new SnapshotWrapper(this.editorData.Repository.RepositoryId,
                                    this.editorData.WsWrapper, this.editorData.ItemId,
                                    this.editorData.SnapshotName,
                                    this.editorData.Description, this.editorData.BaselineItemIds,
                                    this.editorData.CreatorItemId,
                                    this.editorData.CreatedOn, this.editorData.ModifiedOn,
                                    this.editorData.OwnerWorkspaceItemId);
                            ComponentWrapper cmpw =
                                new ComponentWrapper(this.editorData.WsWrapper,
                                    comp.ComponentId, comp.Name, null);
                            // The chosen component is opened against the snapshot's item id with
                            // the "BaselineSet" tag, and the result is loaded into the view below.
                            ParmsRepositoryFileBrowser frp =
                                FileBrowserHandlerUtil.ShowFileInputFromComponent(
                                    cmpw, snap.ItemId, "BaselineSet",
                                    false);
                            // The label is set before loading, so the view shows the component
                            // name.
                            fileBrowserView.LabelContent = cmpw.ComponentName;
                            fileBrowserView.LoadContents(frp);
                        }
                    }
                }
            }
        }
    }
}
