/*
 * Shows the current port's changes in a tree bound to the port editor data provider, and keeps the
 * info panels and action buttons in step with that tree. Initialize points the panels at the
 * provider, caches the sync view, builds the tree, and then chooses which message panels to show.
 * Rebuilding reuses any existing Changes and Unresolved folders, adds change details, and writes a
 * resolved-count summary. It adds a placeholder node when nothing else is left. Toggling the
 * resolved filter rebuilds from the cached sync view, and the resolve buttons hand the tree
 * selection to the provider and then recompute which buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.client;
using com.ibm.team.RTC.NET.diagnostic;
using Image=System.Windows.Controls.Image;
using com.ibm.team.process.client;

namespace com.ibm.team.filesystem.ui.portui
{

    /// <summary>
    /// Interaction logic for CurrentPortDetailsSection.xaml
    /// </summary>
    public partial class CurrentPortDetailsSection : UserControl, ISelectionProvider
    {

        WorkerThreadObservableCollection<PCTreeItem> portDetailsCollection = new WorkerThreadObservableCollection<PCTreeItem>();
        /// <summary>
        /// Sync view captured by Initialize and reused whenever the resolved-changes filter is
        /// toggled, so refiltering rebuilds the tree without needing a new sync view.
        /// </summary>
        SyncViewDTO cachedSyncViewDto;
        /// <summary>
        /// Created in Initialize with this section and passed to context-menu construction; it is
        /// null until Initialize has run.
        /// </summary>
        private AbstractPendingChangesControl peControl;
        /// <summary>
        /// Holds the most recent menu item returned by GetContributedMenuitem so
        /// FilterResolvedItems can refresh its icon; it stays null until that method is called.
        /// </summary>
        private MenuItem filterMenu;
        /// <summary>
        /// One placeholder instance for the whole section, so the node that is added when the tree
        /// is empty is the same one later found and removed.
        /// </summary>
        private readonly PCTreeItem noChangeSetNode = new NoChangesToDisplayTreeItem();

        /// <summary>
        /// The editor data provider for the port editor
        /// </summary> 
        public PortEditorDataProvider EditorDataProvider { get; private set; }
        /// <summary>
        /// Yields null when no data provider is set, and the populate paths treat that as having no
        /// current port and no pending ports.
        /// </summary>
        private PortEditorInput Input
        {
            get
            {
                if (EditorDataProvider == null)
                {
                    return null;
                }

                return EditorDataProvider.EditorInput;
            }
        }

        /// <summary>
        /// The default provider is created before InitializeComponent so that EnableDisableButtons,
        /// at the end, has a provider to update; Initialize later replaces it with the real one.
        /// </summary>
        public CurrentPortDetailsSection()
        {
            this.EditorDataProvider = new PortEditorDataProvider();
            InitializeComponent();
            // add the shared theme dictionary to the local resources
            this.ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            EnableDisableButtons();
        }

        /// <summary>
        /// Must run before the tree shows data. The panels are bound to the provider first and the
        /// tree is populated, and only then may the info panel's context switch to the source
        /// change set node.
        /// </summary>
        public void Initialize(PortEditorDataProvider dataProvider, SyncViewDTO syncViewDto)
        {
            EditorDataProvider = dataProvider;
            buttonPanel_portDetails.DataContext = EditorDataProvider;
            tree_portDetails.DataContext = EditorDataProvider;
            panel_currentPortInfo.DataContext = EditorDataProvider;
            panel_portDetailInfo.DataContext = EditorDataProvider;
            cachedSyncViewDto = syncViewDto;
            peControl = new PortingEditorControl(this);

            PopulateCurrentPortDetailsSection(syncViewDto);

            // With a current port, the info panel shows that port's source change set; without
            // one, the message shown depends on whether any ports are pending.
            if (Input != null && PortsUtil.HasCurrentPort(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId))
            {
                // Get the current port wrapper with all of the source change set information
                CurrentPortWrapper currentPortWrapper = PortsUtil.GetCurrentPortWrapper(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);
                PCTreeItem sourceChangeSetPCTreeItem = null;
                // With no source change set, both flags are false, which selects the third state
                // of ChangeInfoMessageVisibility, and the panel keeps the provider as its data
                // context.
                if (currentPortWrapper.SourceChangeSet == null)
                {
                    ChangeInfoMessageVisibility(false, false);
                    return;
                }
                // change the set of the source change set into a PCTreeItem so we can display the
                // comment of the change set using a hyperlink
                sourceChangeSetPCTreeItem = PortsUtil.CreateChangeSetNode(new PCTreeItem(FilesystemUILibraryResources.Incoming, PCTreeItemType.INCOMING, null, null, Input.CopyFileArea), currentPortWrapper.SourceChangeSet);
                // Replacing the provider with the change set node makes the panel's bindings read
                // the change set, including its comment hyperlink, instead of provider properties.
                panel_currentPortInfo.DataContext = sourceChangeSetPCTreeItem;
                ChangeInfoMessageVisibility(true, false);
            }
            else
            {
                // hasCurrentPort is false here, so only the pending-ports check decides between
                // the second and third visibility states.
                ChangeInfoMessageVisibility(false, Input != null && PortsUtil.HasPendingPorts(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId));
            }
        }

        /// <summary>
        /// Can run many times over the same tree, for instance on each filter toggle, so existing
        /// folder nodes are found and reused rather than added again.
        /// </summary>
        public void PopulateCurrentPortDetailsSection(SyncViewDTO syncViewDto)
        {

            RTCTrace.Msg(TraceLevel.Error, "updating details tree: " + DateTime.Now.Ticks);
            // Stays null only when the current port wrapper is null, and that collapses the detail
            // info text further down.
            string remainingChangesString = null;
            if (Input != null && PortsUtil.HasCurrentPort(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId))
            {
                // Clear the message for no change sets if it is being displayed
                ClearNoChangeSetMessageIfBeingDisplayed();

                // Both the change detail items and the unresolved folder item display as children in the tree
                // PopulateUnresolvedFolder will populate the Unresolved treeitem with conflicting changes for the
                // unresolved folder item and List.Add will append change detail items to the end of the child list
                string changesFolderName = FilesystemUILibraryResources.PortChangesFolderName;
                // Get the tree item for the Changes folder if it exists
                PCTreeItem changesFolderPCTreeItem = PortUIHelper.GetChildInTree(tree_portDetails, changesFolderName);
                // Reusing the folder already in the tree means a repeated population updates one
                // node instead of adding a second Changes folder.
                PCTreeItem localChangesFolderPCTreeItem = changesFolderPCTreeItem;
                if (localChangesFolderPCTreeItem == null)
                {
                    localChangesFolderPCTreeItem = new PCTreeItem(changesFolderName,
                        PCTreeItemType.ALL_PORT_CHANGES_FOLDER, null, null, Input.CopyFileArea);
                    localChangesFolderPCTreeItem.Expanded = true;
                }
                PCTreeItem parent = localChangesFolderPCTreeItem;
                // Only a newly created folder is added to the collection and given its sort; an
                // existing one keeps its position and sort order.
                if (changesFolderPCTreeItem == null)
                {
                    EditorDataProvider.CurrentPortDetailsCollection.Add(parent);
                    // The folder's children are sorted ascending by GroupAndName, so change items
                    // appear in that order whatever order they were added in.
                    ICollectionView collectionView = CollectionViewSource.GetDefaultView(parent);
                    collectionView.SortDescriptions.Clear();
                    collectionView.SortDescriptions.Add(new SortDescription("GroupAndName", ListSortDirection.Ascending));
                }

                // Add change details
                CurrentPortWrapper portWrapper = PortsUtil.GetCurrentPortWrapper(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);
                // Resolved changes are added or skipped according to the provider's
                // ShowResolvedChanges flag, which the filter menu toggles.
                PortsUtil.AddChangeDetails(parent, portWrapper, EditorDataProvider.ShowResolvedChanges);
                remainingChangesString = CreateInfoMessageForRemainingChanges(portWrapper);

                // The unresolved folder is handled only when a sync view is supplied; with a null
                // sync view, an Unresolved folder already in the tree is left untouched.
                if (syncViewDto != null)
                {
                    WorkspaceSyncDTO workspaceSyncDto;
                    ComponentSyncDTO componentSyncDto;
                    FindWorkspaceAndComponentInSyncViewDto(syncViewDto, out workspaceSyncDto, out componentSyncDto);
                    // The workspace and component nodes are built fresh on each call and serve
                    // only as the parent chain for a new unresolved folder; they are not added to
                    // the collection themselves.
                    PCTreeItem workspacePCTreeItem = CreateWorkspaceLevelParent(workspaceSyncDto);
                    PCTreeItem componentPCTreeItem = CreateComponentLevelParent(workspacePCTreeItem, componentSyncDto);
                    workspacePCTreeItem.Add(componentPCTreeItem);
                    string unresolvedFolderName = FilesystemUILibraryResources.Unresolved;

                    // Get the tree item for the unresolved folder if it exists
                    PCTreeItem unresolvedFolderPCTreeItem = PortUIHelper.GetChildInTree(tree_portDetails,
                        unresolvedFolderName);
                    // There are three outcomes: unresolved entries create or reuse the folder and
                    // repopulate it; no entries remove a folder left from an earlier run;
                    // otherwise nothing changes.
                    if (componentSyncDto != null && componentSyncDto.Unresolved != null &&
                        componentSyncDto.Unresolved.Length > 0)
                    {
                        // A reused folder is repopulated in place, while a new one is inserted at
                        // index 0 so conflicts are listed above the Changes folder.
                        PCTreeItem unresolvedFolder = unresolvedFolderPCTreeItem;
                        if (unresolvedFolder == null)
                        {
                            unresolvedFolder = new PCTreeItem(unresolvedFolderName,
                                PCTreeItemType.UNRESOLVED_FOLDER, componentPCTreeItem, null, Input.CopyFileArea);
                            componentPCTreeItem.Add(unresolvedFolder);
                        }
                        PortsUtil.PopulateUnresolvedFolder(unresolvedFolder, componentSyncDto);
                        //Only add the unresolved folder if it hasn't already been added
                        if (unresolvedFolderPCTreeItem == null)
                            EditorDataProvider.CurrentPortDetailsCollection.Insert(0, unresolvedFolder);
                    }
                    else if (unresolvedFolderPCTreeItem != null)
                    {
                        // Removing the folder here keeps an empty Unresolved node from lingering
                        // after all conflicts are gone.
                        EditorDataProvider.CurrentPortDetailsCollection.Remove(unresolvedFolderPCTreeItem);
                    }
                }

                ChangeInfoMessageVisibility(true, false);
            }
            else
            {
                // Clearing also drops the placeholder node, so the check below re-adds it as the
                // only entry.
                EditorDataProvider.CurrentPortDetailsCollection.Clear();
                remainingChangesString = FilesystemUILibraryResources.PortInfoMessage_NoChangesToMerge;
                ChangeInfoMessageVisibility(false, Input != null && PortsUtil.HasPendingPorts(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId));
            }
            // The text is null or empty only when there is no port wrapper, and in that case
            // HasDetailInfo collapses the panel.
            tblock_portDetailInfo.Text = remainingChangesString;
            // Display the message if there are no conflicting changes being displayed
            EditorDataProvider.HasDetailInfo = String.IsNullOrEmpty(remainingChangesString) ? Visibility.Collapsed : Visibility.Visible;
            // Checked after every addition and removal, so the placeholder appears only when no
            // real node remains; ClearNoChangeSetMessageIfBeingDisplayed removes it again on the
            // next population that has a current port.
            if (NoChangeSetsToDisplay())
            {
                // If all conflicting change sets are resolved, no conflicting change sets exist
                DisplayMessageForNoChangeSets();
            }
            // Runs last, so listeners see the finished tree and message in a single notification.
            EditorDataProvider.NotifyCurrentPortDetailChange();
        }

        /// <summary>
        /// Sets one of three states. A current port shows the port info and message panels, and it
        /// wins even when pending ports also exist. Pending ports alone show TextBlock_1 and the
        /// no-port message. With neither, panel_portInfoMessage and panel_noPortMessage keep
        /// whatever an earlier call set.
        /// </summary>
        private void ChangeInfoMessageVisibility(bool hasCurrentPort, bool hasPendingPorts)
        {
            if (hasCurrentPort)
            {
                TextBlock_1.Visibility = Visibility.Collapsed;
                panel_noSourceChangeSet.Visibility = Visibility.Visible;
                panel_currentPortInfo.Visibility = Visibility.Visible;
                panel_portInfoMessage.Visibility = Visibility.Visible;
                panel_noPortMessage.Visibility = Visibility.Collapsed;
            }
            else if (hasPendingPorts)
            {
                TextBlock_1.Visibility = Visibility.Visible;
                panel_noSourceChangeSet.Visibility = Visibility.Collapsed;
                panel_currentPortInfo.Visibility = Visibility.Visible;
                panel_portInfoMessage.Visibility = Visibility.Collapsed;
                panel_noPortMessage.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_1.Visibility = Visibility.Visible;
                panel_noSourceChangeSet.Visibility = Visibility.Collapsed;
                panel_currentPortInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both outputs are set to null first, so callers get nulls when nothing matches. The
        /// search stops at the first workspace with a matching id; if that workspace lacks the
        /// component, the workspace is returned with a null component, and
        /// CreateComponentLevelParent then yields an empty node.
        /// </summary>
        private void FindWorkspaceAndComponentInSyncViewDto(SyncViewDTO syncViewDto,
            out WorkspaceSyncDTO workspaceSyncDto, out ComponentSyncDTO componentSyncDto)
        {
            workspaceSyncDto = null;
            componentSyncDto = null;
            if (syncViewDto == null || syncViewDto.Workspaces == null)
            {
                return;
            }
            foreach (WorkspaceSyncDTO workspaceDto in syncViewDto.Workspaces)
            {
                if (Input.WorkspaceId.Equals(workspaceDto.WorkspaceItemId))
                {
                    workspaceSyncDto = workspaceDto;
                    foreach (ComponentSyncDTO componentDto in workspaceDto.Components)
                    {
                        if (Input.ComponentId.Equals(componentDto.ComponentItemId))
                        {
                            componentSyncDto = componentDto;
                            return;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Flips the resolved filter, rebuilds from the cached sync view, and replaces the stored
        /// menu item's bound icon with a fixed image of the new FilterMenuIcon.
        /// </summary>
        public void FilterResolvedItems()
        {
            if (EditorDataProvider != null)
            {
                EditorDataProvider.ShowResolvedChanges = !EditorDataProvider.ShowResolvedChanges;
                PopulateCurrentPortDetailsSection(cachedSyncViewDto);
                if (filterMenu != null)
                {
                    filterMenu.Icon = new Image()
                    {
                        Source = EditorDataProvider.FilterMenuIcon
                    };
                }
            }
        }

        /// <summary>
        /// Each call builds a new item and overwrites filterMenu. The icon is bound to the
        /// provider's FilterMenuIcon property rather than given a fixed image.
        /// </summary>
        public List<Control> GetContributedMenuitem()
        {
            List<Control> controls = new List<Control>(1);
            // This local hides the field of the same name; the assignment just before the return
            // stores it there.
            MenuItem filterMenu = new MenuItem();
            filterMenu.Header = FilesystemUILibraryResources.ShowResolvedChangesFilterMenuText;
            filterMenu.Click += new RoutedEventHandler(this.OnMenuClick);
            Binding binding = new Binding();
            binding.Path = new PropertyPath("FilterMenuIcon");
            binding.Source = EditorDataProvider;
            Image image = new Image();
            image.SetBinding(Image.SourceProperty, binding);
            filterMenu.Icon = image;
            controls.Add(filterMenu);
            this.filterMenu = filterMenu;
            return controls;
        }

        /// <summary>
        /// Performs the same toggle and rebuild as FilterResolvedItems, but refreshes the icon of
        /// the clicked item rather than the stored filterMenu.
        /// </summary>
        public void OnMenuClick(object sender, RoutedEventArgs args)
        {
            if (sender is MenuItem)
            {
                MenuItem mi = sender as MenuItem;
                if (EditorDataProvider != null)
                {
                    EditorDataProvider.ShowResolvedChanges = !EditorDataProvider.ShowResolvedChanges;
                    PopulateCurrentPortDetailsSection(cachedSyncViewDto);
                    mi.Icon = new Image() { Source = EditorDataProvider.FilterMenuIcon };
                }
            }
        }

        /// <summary>
        /// Returns an empty item when the DTO is null so a component node can still be attached;
        /// when filled, it is labelled with the component name, not a workspace name.
        /// </summary>
        private PCTreeItem CreateWorkspaceLevelParent(WorkspaceSyncDTO workspaceSyncDto)
        {
            PCTreeItem workspacePCTreeItem = new PCTreeItem();
            if (workspaceSyncDto != null)
            {
                workspacePCTreeItem.Update(Input.ComponentName, PCTreeItemType.WORKSPACE, null, workspaceSyncDto, Input.CopyFileArea);
            }
            return workspacePCTreeItem;
        }

        /// <summary>
        /// As with the workspace node, a null DTO gives an empty item that is not linked to the
        /// parent.
        /// </summary>
        private PCTreeItem CreateComponentLevelParent(PCTreeItem parent, ComponentSyncDTO componentDto)
        {
            PCTreeItem componentPCTreeItem = new PCTreeItem();
            if (componentDto != null)
            {
                componentPCTreeItem.Update(Input.ComponentName, PCTreeItemType.COMPONENT, parent, componentDto, Input.CopyFileArea);
            }
            return componentPCTreeItem;
        }




        /// <summary>
        /// Create the informational message displayed in the detail info panel.
        /// Append a secondary message if resolved items are being filtered
        /// </summary>
        /// <param name="portWrapper">The port wrapper is the port object to get the number of changes.</param>
        /// <returns>The message with the number of changes resolved on the port wrapper</returns>
        private string CreateInfoMessageForRemainingChanges(CurrentPortWrapper portWrapper)
        {
            // A null message collapses the detail info panel in PopulateCurrentPortDetailsSection.
            if (portWrapper == null)
            {
                return null;
            }
            string info;
            if (portWrapper.Changes != null && portWrapper.Changes.Length > 0)
            {
                int resolvedCount = 0;
                int unresolvedCount = 0;
                CountResolvedAndUnresolvedChanges(portWrapper.Changes, out resolvedCount, out unresolvedCount);
                // For example, 2 resolved and 1 unresolved are passed as 2 and 3, giving an "x of
                // y" message of 2 of 3.
                info = String.Format(FilesystemUILibraryResources.PortInfoMessage_XOfYChangesResolved, resolvedCount, (resolvedCount + unresolvedCount));
            }
            else
            {
                info = FilesystemUILibraryResources.PortInfoMessage_NoChangesToMerge;
            }
            // The hiding suffix is appended whenever resolved changes are filtered out, even to
            // the no-changes message.
            if (!EditorDataProvider.ShowResolvedChanges)
            {
                info += " " + FilesystemUILibraryResources.DecoratorText_HidingResolvedChanges;
            }
            return info;
        }

        /// <summary>
        /// Counts the number of resolved and unresolved changes in each change wrapper. A change can have 
        /// n number of change details within it. Each change detail could have been different in the way that it was resolved
        /// and therefore each resolved detail would need to be counted. A value of 2 for the "x" in x of y changes resolved
        /// means 2 changes out of a total of 3 changes (resolved and unresolved changes) have been resolved
        /// </summary>
        /// <param name="portWrappersArray">The array of change wrappers</param>
        /// <param name="resolvedCount">The number of resolved changes calculated from the port wrappers</param>
        /// <param name="unresolvedCount">The number of unresolved changes for a port display</param>
        private void CountResolvedAndUnresolvedChanges(PortChangeWrapper[] portWrappersArray, out int resolvedCount, out int unresolvedCount)
        {
            // Add and delete changes count once, by their own flag. A resolved change of any other
            // kind adds its detail count, or 1 when it has no details. An unresolved one counts
            // each detail by that detail's own flag, or counts 1 unresolved when it has no
            // details. Example: a resolved modify with 3 details, an unresolved modify with one
            // resolved and one unresolved detail, and an unresolved add give 4 resolved and 2
            // unresolved.
            resolvedCount = unresolvedCount = 0;
            // The change wrappers have an IsResolved property which is the resolved state for the wrapper
            // The change wrappers also have the ChangeDetails which can have different values
            foreach (PortChangeWrapper changeWrapper in portWrappersArray)
            {
                if (changeWrapper.Kind.Equals("add") || 
                    changeWrapper.Kind.Equals("delete"))
                {
                    if (changeWrapper.IsResolved)
                    {
                        resolvedCount++;
                    }
                    else
                    {
                        unresolvedCount++;
                    }                 
                    continue;
                }

                //Check if the change is already resolved
                if (changeWrapper.IsResolved)
                {
                    resolvedCount = resolvedCount + (changeWrapper.ChangeDetails != null?changeWrapper.ChangeDetails.Length:1);
                    continue;
                }
                // The change was not resolved yet check the different change details to
                // Add to the total resolved and unresolved changes
                if (changeWrapper.ChangeDetails != null)
                {
                    foreach (ChangeDetailWrapper changeDetail in changeWrapper.ChangeDetails)
                    {
                        if (changeDetail.IsResolved)
                        {
                            resolvedCount++;
                        }
                        else
                        {
                            unresolvedCount++;
                        }
                    }
                }
                else {
                    ++unresolvedCount;
                }

            }
        }

        /// <summary>
        /// Acts only when a Button raised the event; afterwards, the button states are recomputed
        /// because the resolve state of the selection has changed.
        /// </summary>
        private void OnMarkAsResolved(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
                EditorDataProvider.MarkAsResolved(this, selectedItems);
                EnableDisableButtons();
            }
        }

        private void OnResolveWithProposed(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
                EditorDataProvider.ResolveWithProposed(this, selectedItems);
                EnableDisableButtons();
            }
        }

        private void OnMarkAsUnresolved(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
                EditorDataProvider.MarkAsUnresolved(this, selectedItems);
            }
        }

        private void OnAutoResolve(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
                EditorDataProvider.AutoResolve(this, selectedItems);
                EnableDisableButtons();
            }
        }

        private void OnMergeChange(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
                EditorDataProvider.MergeChange(this, selectedItems);
                EnableDisableButtons();
            }
        }

        /// <summary>
        /// Every selection change recomputes which actions the current selection allows.
        /// </summary>
        private void DetailTreeSelectionChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (sender is CustomTreeView)
            {
                EnableDisableButtons();
            }
        }

        private void OnStartPortingClick(object sender, RoutedEventArgs e)
        {
            // Starting is attempted only when the provider reports CanStart.
            if (EditorDataProvider.CanStart)
            {
                EditorDataProvider.StartPorting(this);
            }
        }

        private void OnOpenPendingPortsPageClick(object sender, RoutedEventArgs e)
        {
            // Opens the pending ports page only when the input has a port editor to show it in.
            if (Input.PortEditor != null)
            {
                Input.PortEditor.ShowPendingPortsPage();
            }
        }

        /// <summary>
        /// Each update receives the same selection and sets a provider property; the button panel
        /// binds to these because its data context is the provider.
        /// </summary>
        private void EnableDisableButtons()
        {
            // Update the button panel buttons for the current selection
            List<PCTreeItem> selectedItems = PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
            EditorDataProvider.UpdateAutoResolveProperty(selectedItems);
            EditorDataProvider.UpdateResolveWithProposedProperty(selectedItems);
            EditorDataProvider.UpdateMergeChangeProperty(selectedItems);
            EditorDataProvider.UpdateMarkAsResolvedProperty(selectedItems);
            EditorDataProvider.UpdateMarkAsUnresolvedProperty(selectedItems);
            EditorDataProvider.UpdateUndoProperty(selectedItems);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is built on whatever element raised the event, and senders that are not
            // framework elements are ignored.
            FrameworkElement treeView = sender as FrameworkElement;
            if (treeView == null)
            {
                return;
            }

            List<Object> selectedItems = tree_portDetails.GetSelectedItems();
            // Uses the tree's full multi-selection, together with the input and the porting
            // control created in Initialize.
            PortUIHelper.CreateContextMenuWithContributions(treeView, selectedItems, Input, peControl);
        }


        /// <summary>
        /// Does nothing unless the info message panel's data context is a tree item whose handle is
        /// a ChangeSetSyncDTO. Otherwise it wraps that DTO as a single change set in the
        /// GAP_FILLING context and raises the mediator event that opens it in the change explorer.
        /// </summary>
        private void OnSourceChangeSetClick(object sender, RoutedEventArgs e)
        {
            PCTreeItem pcTreeItem = panel_portInfoMessage.DataContext as PCTreeItem;
            if (pcTreeItem != null && pcTreeItem.Handle is ChangeSetSyncDTO)
            {
                ChangeSetSyncDTO changeSetSyncDto = pcTreeItem.Handle as ChangeSetSyncDTO;
                var changeSet = new scm.common.wrappers.ChangeSetWrapper(
                    changeSetSyncDto.RepositoryUrl, null,
                    changeSetSyncDto.ComponentItemId, changeSetSyncDto.ComponentName,
                    changeSetSyncDto.ChangeSetItemId, changeSetSyncDto.ChangeSetComment,
                    changeSetSyncDto.AuthorContributorItemId, changeSetSyncDto.AuthorContributorName, null, null, com.ibm.team.foundation.core.wrappers.WrapperContext.GAP_FILLING, null);
                var changeSets = new List<scm.common.wrappers.ChangeSetWrapper>() { changeSet };
                MergeGapEventMediator.DefaultInstance.RaiseEventToOpenInChangeExplorer(this, new OpenInChangeExplorerEventArgs(changeSets));
            }
        }

        private void OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks that did not start inside a tree item are ignored and stay unhandled.
            if (CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject) == null)
            {
                return;
            }
            if (sender is TreeView)
            {
                PCTreeItem pcTreeItem = (sender as TreeView).SelectedItem as PCTreeItem;

                if (pcTreeItem == null)
                {
                    return;
                }
                // Only port changes and port change details open a compare editor; other node
                // types, such as folders, do nothing.
                if ((pcTreeItem.Type == PCTreeItemType.PORT_CHANGE_ITEM ||
                        pcTreeItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL))
                {
                    PortsUtil.OpenChangeInCompareEditor(pcTreeItem, Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId, this);
                }
            }
            // Marked handled so the double-click stops routing to outer elements once a tree item
            // has been reached.
            e.Handled = true;
        }

        private void OnMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Select the item the user right clicked on. 
            TreeViewItem cmItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            // Selecting the clicked item first means the selection read when the context menu
            // opens includes the item under the pointer.
            if (cmItem != null)
            {
                cmItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Height of everything in the section except the tree, measured once when the section
        /// loads.
        /// </summary>
        double fixedPortion;
        /// <summary>
        /// Keeps the size handler idle until fixedPortion has been measured.
        /// </summary>
        bool isInitialized;
        private void OnSectionLoaded(object sender, RoutedEventArgs e)
        {
            double treeHeight = tree_portDetails.ActualHeight;
            double totalHeight = ActualHeight;
            // Example: a 500-high section with a 300-high tree gives a fixed portion of 200, so
            // growing the section to 650 later sets the tree to 450.
            fixedPortion = totalHeight - treeHeight;
            // Pins the tree to an explicit height, so from now on only OnParentGridSizeChange
            // resizes it.
            tree_portDetails.Height = treeHeight;
            isInitialized = true;
        }

        /// <summary>
        /// Gets selected items in the port details tree.
        /// </summary>
        /// <returns>List of selected PC tree items</returns>
        public List<PCTreeItem> GetSelectedItems()
        {
            return PortUIHelper.GetSelectedItems(tree_portDetails.GetSelectedTreeViewItems());
        }

        private void OnParentGridSizeChange(object sender, SizeChangedEventArgs e)
        {

            // When the section is no taller than the fixed portion, the tree keeps its last height
            // instead of being given zero or a negative value.
            if (isInitialized && this.ActualHeight > fixedPortion)
                tree_portDetails.Height = this.ActualHeight - fixedPortion;
        }
        private bool NoChangeSetsToDisplay()
        {
            // An empty collection, including one just cleared, is treated as having nothing to
            // show.
            return EditorDataProvider.CurrentPortDetailsCollection.Count == 0;
        }

        private void DisplayMessageForNoChangeSets()
        {
            EditorDataProvider.CurrentPortDetailsCollection.Add(noChangeSetNode);
        }

        /// <summary>
        /// If the message for 'no changes to display' is currently being displayed,
        /// the message is removed before new content is entered into the tree view.
        /// </summary>
        private void ClearNoChangeSetMessageIfBeingDisplayed()
        {
            // The check lets this run on every population, whether or not the placeholder is
            // currently in the tree.
            if (EditorDataProvider.CurrentPortDetailsCollection.Contains(noChangeSetNode))
            {
                EditorDataProvider.CurrentPortDetailsCollection.Remove(noChangeSetNode);
            }
        }
    }
}
