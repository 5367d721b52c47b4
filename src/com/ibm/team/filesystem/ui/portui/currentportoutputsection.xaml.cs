/*
 * Shows the result of the current port for one repository, workspace and component, and lets the
 * user abandon or complete that port. Initialize binds the panels to the data provider and then
 * fills the section from a sync view. Filling it finds the port's target change set among the
 * component's outgoing change sets and shows that change set as the only root of the tree. It also
 * shows a message comparing the files in that change set with the port's own changes. Whenever the
 * tree ends up empty, a placeholder node is shown instead. The size handlers keep the tree filling
 * whatever height is left after the fixed parts measured on first load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui;

using TcFilesystemRest = com.ibm.team.filesystem.rest.client.sync;
namespace com.ibm.team.filesystem.ui.portui
{
    /// <summary>
    /// Interaction logic for CurrentPortOutputSection.xaml
    /// </summary>
    public partial class CurrentPortOutputSection: UserControl, ISelectionProvider
    {
        #region Variables
        /// <summary>
        /// Assigned from the sync-view lookup in PopulatePortOutputSection, which returns null when
        /// the change set is not found. It is read when the complete button is enabled and when the
        /// port is completed.
        /// </summary>
        private TcFilesystemRest.ChangeSetSyncDTO targetChangeSet;
        /// <summary>
        /// One shared placeholder instance, so that Contains and Remove in
        /// ClearNoChangeSetMessageIfBeingDisplayed find the exact node that
        /// DisplayMessageForNoChangeSets added.
        /// </summary>
        private readonly PCTreeItem noChangeSetNode = new NoChangesToDisplayTreeItem();
        /// <summary>
        /// Created in Initialize and handed to the context-menu and compare handlers; it stays null
        /// until then.
        /// </summary>
        private AbstractPendingChangesControl peControl;
        /// <summary>
        /// Controls whether the create-link checkbox is shown, and also gates the link flag passed
        /// when completing the port.
        /// </summary>
        private bool hasSourceChangeSet = true;
        /// <summary>
        /// Height of everything in the control except the tree, measured once in OnSectionLoaded.
        /// </summary>
        private double fixedPortion;
        /// <summary>
        /// Stays false until OnSectionLoaded has measured fixedPortion, so early size changes are
        /// ignored.
        /// </summary>
        private bool isInitialized;
        #endregion

        #region Properties

        public PortEditorDataProvider EditorDataProvider { get; private set; }
        /// <summary>
        /// Null while the provider has no editor input; PopulatePortOutputSection treats that like
        /// having no current port.
        /// </summary>
        private PortEditorInput Input
        {
            get
            {
                if (EditorDataProvider != null)
                {
                    return EditorDataProvider.EditorInput;
                }
                return null;
            }
        }
        #endregion

        #region Loading / Init
        public CurrentPortOutputSection()
        {
            // A default provider exists from the start so the EnableDisableButtons call below has
            // an object to work on; Initialize replaces it.
            EditorDataProvider = new PortEditorDataProvider();
            InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            EnableDisableButtons();
        }

        /// <summary>
        /// Called by the hosting tab each time a sync view becomes available. The bindings and
        /// peControl are set up before populating, and the button state is refreshed afterwards so
        /// it sees the new targetChangeSet.
        /// </summary>
        public void Initialize(PortEditorDataProvider dataProvider, TcFilesystemRest.SyncViewDTO syncViewDto)
        {
            EditorDataProvider = dataProvider;
            // Rebinds the panels because the constructor bound nothing to the provider that is
            // passed in here.
            buttonPanel_portOutput.DataContext = EditorDataProvider;
            checkbox_createLink.DataContext = EditorDataProvider;
            panel_portOutputInfo.DataContext = EditorDataProvider;

            peControl = new PortingEditorControl(this);

            PopulatePortOutputSection(syncViewDto);
            EnableDisableButtons();
        }

        private void PopulatePortOutputSection(TcFilesystemRest.SyncViewDTO syncViewDto)
        {
            bool infoVisible = false;
            String infoMessage = null;

            // A current port must be registered for this exact repository, workspace and
            // component; otherwise the tree is simply emptied.
            if (Input != null && PortsUtil.HasCurrentPort(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId))
            {
                ClearNoChangeSetMessageIfBeingDisplayed();

                CurrentPortWrapper port = PortsUtil.GetCurrentPortWrapper(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);
                hasSourceChangeSet = port.SourceChangeSet != null;
                if (hasSourceChangeSet)
                {
                    checkbox_createLink.Visibility = Visibility.Visible;
                }
                else
                {
                    checkbox_createLink.Visibility = Visibility.Collapsed;
                }

                if (port.TargetChangeSet != null)
                {
                    // Looks only in the sync view passed in and only among the outgoing change
                    // sets after the basis. When the change set is not found, the tree keeps its
                    // current items and the info message stays hidden.
                    targetChangeSet = FindChangeSetInSyncViewDto(syncViewDto, Input.WorkspaceId, Input.ComponentId, port.TargetChangeSet.ChangeSetItemId);
                    if (targetChangeSet != null)
                    {
                        PCTreeItem outgoing = null;
                        // On a repeat populate, the OUTGOING ancestor of the existing root is
                        // reused, so the same node chain is updated instead of being rebuilt.
                        PCTreeItem item = tree_portOutput.Items.Count > 0 ? (tree_portOutput.Items[0] as PCTreeItem) : null;
                        if (item != null)
                        {
                            outgoing = item.FindParent(PCTreeItemType.OUTGOING);
                        }
                        if (outgoing == null)
                        {
                            // Builds a workspace, component, outgoing parent chain so the
                            // change-set node has ancestors. These parents are looked up in the
                            // SyncCache sync view, not in the syncViewDto argument.
                            PCTreeItem workspaceLevelParent = CreateWorkspaceLevelParent();
                            PCTreeItem componentLevelParent = CreateComponentLevelParent(workspaceLevelParent);

                            workspaceLevelParent.Add(componentLevelParent);

                            //Name of the item does not matter here so just pass in "Outgoing"
                            outgoing = new PCTreeItem(FilesystemUILibraryResources.Outgoing, PCTreeItemType.OUTGOING, componentLevelParent, null, Input.CopyFileArea);
                            componentLevelParent.Add(outgoing);
                        }

                        // Reuses the existing change-set child of the outgoing node when there is
                        // one.
                        PCTreeItem targetChangeSetTreeItem = PortUIHelper.GetChildOfType(outgoing, PCTreeItemType.OUTGOING_CHANGESET);

                        if (targetChangeSetTreeItem == null)
                        {
                            targetChangeSetTreeItem = new PCTreeItem()
                            {
                                Type = PCTreeItemType.OUTGOING_CHANGESET
                            };
                            outgoing.Add(targetChangeSetTreeItem);
                        }

                        // Fills the change-set node from the DTO before it is placed in the tree.
                        PortsUtil.UpdateMergeResultNode(outgoing, targetChangeSetTreeItem, targetChangeSet);
                        // Only the change-set node is a root; its workspace, component and
                        // outgoing parents are never added to the tree themselves.
                        tree_portOutput.Items.Clear();
                        tree_portOutput.Items.Add(targetChangeSetTreeItem);

                        infoVisible = true;
                        infoMessage = GetInfoMessageForAddedRemovedFiles(port, targetChangeSet);
                    }
                }
                else
                {
                    ClearOutputSection();
                }
            }
            else
            {
                ClearOutputSection();
            }

            // Runs after every branch, so any path that leaves the tree empty ends with the
            // placeholder showing.
            if (NoChangeSetsToDisplay())
            {
                DisplayMessageForNoChangeSets();
            }
            // The info panel is visible only when the target change set was found above.
            DisplayOutputInfo(infoMessage, infoVisible);
        }

        private void ClearOutputSection()
        {
            tree_portOutput.Items.Clear();
        }

        /// <summary>
        /// When the workspace is missing from the cached sync view, an empty PCTreeItem is returned
        /// as the parent.
        /// </summary>
        private PCTreeItem CreateWorkspaceLevelParent()
        {
            PCTreeItem parent = new PCTreeItem();
            TcFilesystemRest.WorkspaceSyncDTO workspace = FindWorkspaceInSyncViewDto(SyncCache.Instance.GetSyncView(), Input.WorkspaceId);

            if (workspace != null)
            {
                parent.Update(Input.ComponentName, PCTreeItemType.WORKSPACE, null, workspace, Input.CopyFileArea);
            }
            return parent;
        }

        /// <summary>
        /// Like CreateWorkspaceLevelParent, it returns an empty item when the component is not
        /// found.
        /// </summary>
        private PCTreeItem CreateComponentLevelParent(PCTreeItem parent)
        {
            PCTreeItem component = new PCTreeItem();
            TcFilesystemRest.ComponentSyncDTO comp = FindComponentInSyncViewDto(SyncCache.Instance.GetSyncView(), Input.WorkspaceId, Input.ComponentId);

            if (comp != null)
            {
                component.Update(Input.ComponentName, PCTreeItemType.COMPONENT, parent, comp, Input.CopyFileArea);
            }
            return component;
        }

        /// <summary>
        /// Writes to the provider, which the info panel is bound to.
        /// </summary>
        private void DisplayOutputInfo(String message, bool show)
        {
            EditorDataProvider.PortOutputStatusInfo = message;
            EditorDataProvider.HasOutputInfo = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// First collects the distinct versionable item ids in the output change set, across all
        /// its folders. Port changes whose id is in that set mark it as seen; each port change
        /// whose id is not in it counts as removed. Ids left unseen count as added. For example,
        /// output {A,B,C} and port changes {B,D} give removed 1 (D) and added 2 (A,C).
        /// </summary>
        private static void CountAddedRemovedFilesInOutput(TcFilesystemRest.ChangeSetSyncDTO portOutput, CurrentPortWrapper currentPort,
                                                            out int added, out int removed)
        {
            added = 0;
            removed = 0;

            Dictionary<String, bool> items = new Dictionary<string, bool>();

            if (portOutput != null && portOutput.Changes != null)
            {
                foreach (TcFilesystemRest.ChangeFolderSyncDTO folder in portOutput.Changes)
                {
                    if (folder.Changes != null)
                    {
                        foreach (TcFilesystemRest.ChangeSyncDTO change in folder.Changes)
                        {
                            if (!items.ContainsKey(change.VersionableItemId))
                            {
                                items.Add(change.VersionableItemId, false);
                            }
                        }
                    }
                }
            }

            // With no port changes to compare against, every output item counts as added.
            if (currentPort == null || currentPort.Changes == null)
            {
                added += items.Count;
                return;
            }
            else
            {
                foreach (PortChangeWrapper change in currentPort.Changes)
                {
                    // Port changes with a null id are ignored and are not counted as removed.
                    String key = change.VersionableItemId;
                    if (key != null)
                    {
                        if (items.ContainsKey(key))
                        {
                            items[key] = true;
                        }
                        else
                        {
                            removed++;
                        }
                    }
                }
            }

            foreach (String key in items.Keys)
            {
                if (!items[key])
                {
                    added++;
                }
            }
        }

        /// <summary>
        /// Picks the message for each combination of none, one or many added and removed files,
        /// filling in the counts for the "many" cases. For example, added 2 and removed 1 gives the
        /// multiple-added, single-removed message formatted with 2.
        /// </summary>
        private String GetInfoMessageForAddedRemovedFiles(CurrentPortWrapper currentPort, TcFilesystemRest.ChangeSetSyncDTO portOutput)
        {
            int added, removed;
            CountAddedRemovedFilesInOutput(portOutput, currentPort, out added, out removed);
            if (removed == 0 && added == 0)          return FilesystemUILibraryResources.PortEditorInfoMessage_NoMissingFile;
            else if (removed == 0 && added == 1)     return FilesystemUILibraryResources.PortEditorInfoMessage_SingleFileAdded;
            else if (removed == 0 && added > 1)      return string.Format(FilesystemUILibraryResources.PortEditorInfoMessage_MultipleAddedFiles, added);
            else if (removed == 1 && added == 0)     return FilesystemUILibraryResources.PortEditorInfoMessage_SingleMissingFile;
            else if (removed == 1 && added == 1)     return FilesystemUILibraryResources.PortEditorInfoMessage_SingleAddedSingleRemoved;
            else if (removed == 1 && added > 1)      return string.Format(FilesystemUILibraryResources.PortEditorInfoMessage_MultipleAddedSingleRemoved, added);
            else if (removed > 1 && added == 0)      return string.Format(FilesystemUILibraryResources.PortEditorInfoMessage_MultipleMissingFiles, removed);
            else if (removed > 1 && added == 1)      return string.Format(FilesystemUILibraryResources.PortEditorInfoMessage_SingleAddedMultipleRemoved, removed);
            else if (removed > 1 && added > 1)       return string.Format(FilesystemUILibraryResources.PortEditorInfoMessage_MultipleAddedMultipleRemoved, added, removed);
            return null;
        }

        /// <summary>
        /// Searches for the workspace by id, then the component, then the change set. It returns
        /// null as soon as the matching workspace has no components or the matching component has
        /// no outgoing list, or when no change set matches.
        /// </summary>
        private TcFilesystemRest.ChangeSetSyncDTO FindChangeSetInSyncViewDto(TcFilesystemRest.SyncViewDTO syncViewDto, String workspaceId,
                                                                                    String componentId, String changeSetId)
        {
            if (syncViewDto != null && workspaceId != null && componentId != null)
            {
                if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
                {
                    foreach (TcFilesystemRest.WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                    {
                        if (workspace.WorkspaceItemId.Equals(workspaceId))
                        {
                            if (workspace.Components == null)
                            {
                                return null;
                            }
                            foreach (TcFilesystemRest.ComponentSyncDTO component in workspace.Components)
                            {
                                if (component.ComponentItemId.Equals(componentId))
                                {
                                    if (component.OutgoingChangeSetsAfterBasis == null)
                                        return null;

                                    foreach (TcFilesystemRest.ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (changeSet.ChangeSetItemId.Equals(changeSetId))
                                        {
                                            return changeSet;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first workspace whose id matches, or null.
        /// </summary>
        private TcFilesystemRest.WorkspaceSyncDTO FindWorkspaceInSyncViewDto(TcFilesystemRest.SyncViewDTO syncViewDto, String workspaceId)
        {
            if (syncViewDto != null && workspaceId != null)
            {
                if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
                {
                    foreach (TcFilesystemRest.WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                    {
                        if (workspace.WorkspaceItemId.Equals(workspaceId))
                        {
                            return workspace;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reuses FindWorkspaceInSyncViewDto, then returns the first component in it with a
        /// matching id, or null.
        /// </summary>
        private TcFilesystemRest.ComponentSyncDTO FindComponentInSyncViewDto(TcFilesystemRest.SyncViewDTO syncViewDto, String workspaceId, String componentId)
        {
            if (syncViewDto != null && workspaceId != null)
            {
                if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
                {
                    TcFilesystemRest.WorkspaceSyncDTO workspace = FindWorkspaceInSyncViewDto(syncViewDto, workspaceId);
                    if (workspace != null && workspace.Components != null)
                    {
                        foreach (TcFilesystemRest.ComponentSyncDTO component in workspace.Components)
                        {
                            if (component.ComponentItemId.Equals(componentId))
                            {
                                return component;
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion // Loading / Init

        #region Command Listener

        /// <summary>
        /// The provider recomputes both button states; completing depends on the current
        /// targetChangeSet.
        /// </summary>
        private void EnableDisableButtons()
        {
            EditorDataProvider.UpdateAbandonPortProperty();
            EditorDataProvider.UpdateCompletePortProperty(targetChangeSet);
        }

        private void OnAbandonPortClick(object sender, RoutedEventArgs e)
        {
            // Acts only on clicks raised by a Button.
            if (sender is Button)
            {
                EditorDataProvider.AbandonCurrentPort(this);
            }
        }

        private void OnCompletePortClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // IsChecked is nullable, so an unset checkbox counts as unchecked. A link is
                // requested only when the port also has a source change set.
                EditorDataProvider.CompleteCurrentPort(this, targetChangeSet, checkbox_createLink.IsChecked == true && hasSourceChangeSet);
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // The menu is built from the selection at the moment it opens. OnMouseRightButtonDown
            // selects the item under the pointer before this runs.
            List<Object> items = tree_portOutput.GetSelectedItems();
            PortUIHelper.CreateContextMenuWithContributions(element, items, Input, peControl);
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeView)
            {
                PCTreeItem item = (sender as TreeView).SelectedItem as PCTreeItem;
                if (item == null)
                {
                    return;
                }
                // Only file items open the compare editor; other node types ignore double-clicks.
                if (item.Wrapper is FileItemWrapper)
                {
                    OpenInCompareEditorHandler compareHandler = new OpenInCompareEditorHandler(peControl);
                    compareHandler.ExecuteCommandExplicitly(item);
                }
            }
        }
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its TreeViewItem. If there is none, the
            // selection is left as it is.
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }
        #endregion

        #region SizeChange related
        /// <summary>
        /// This event handler is called when the control comes into view for the very first time
        /// Here I am initializing a few values that I'll need to account for the size change 
        /// </summary>
        private void OnSectionLoaded(object sender, RoutedEventArgs e)
        {
            // For example, a control 300 high with a tree 200 high gives fixedPortion 100. When
            // the control later grows to 450, the tree is set to 350.
            double treeviewHeight = tree_portOutput.ActualHeight;
            double controlHeight = this.ActualHeight;
            fixedPortion = controlHeight - treeviewHeight;
            // Gives the tree an explicit height so that OnParentGridSizeChange can resize it
            // later.
            tree_portOutput.Height = treeviewHeight;
            isInitialized = true;
        }

        public List<PCTreeItem> GetSelectedItems()
        {
            // Maps the selected tree view items to their PCTreeItems for selection consumers.
            return PortUIHelper.GetSelectedItems(tree_portOutput.GetSelectedTreeViewItems());
        }

        /// <summary>
        /// This event handler is always called after OnSectionLoaded. Its called when sections are expanded or collapsed
        /// I will use this to manipluate the size of the subcontrols to get the desired effect
        /// </summary>
        private void OnParentGridSizeChange(object sender, SizeChangedEventArgs e)
        {
            // When the control becomes shorter than fixedPortion, the tree keeps its last height.
            if (isInitialized && this.ActualHeight > fixedPortion)
            {
                tree_portOutput.Height = this.ActualHeight - fixedPortion;
            }
        }
		#endregion

        #region Display Messages
        /// <summary>
        /// Returns true if the output tree holds no items.
        /// </summary>
        /// <returns></returns>
        private bool NoChangeSetsToDisplay()
        {
            return (tree_portOutput.Items.Count == 0);
        }

        /// <summary>
        /// Adds the message "No changesets to display"
        /// </summary>
        private void DisplayMessageForNoChangeSets()
        {
            tree_portOutput.Items.Add(noChangeSetNode);
        }

        private void ClearNoChangeSetMessageIfBeingDisplayed()
        {
            if (tree_portOutput.Items.Contains(noChangeSetNode))
            {
                tree_portOutput.Items.Remove(noChangeSetNode);
            }
        }
        #endregion
    }

    /// <summary>
    /// Placeholder row named from the resources and typed UNKNOWN.
    /// </summary>
    internal class NoChangesToDisplayTreeItem : PCTreeItem
    {
        internal NoChangesToDisplayTreeItem()
        {
            Name = FilesystemUILibraryResources.NoChangeSetMessage;
            Type = PCTreeItemType.UNKNOWN;
        }
    }
}
