/*
 * Shows a tree of change sets, or the folders and linked items of one change set, built from the
 * cached sync view, and lets the user check, select and act on its rows. One of the Initialize
 * overloads stores the flow direction and inputs and sets FilterContext. It then calls
 * PopulateView, which fills treeItemRoots from the sync view snapshot. ShowChanges then picks the
 * filter that matches FilterContext and makes the result both ViewDataContext and the tree's
 * DataContext. Selection, pick and context-menu methods then work on the top-level rows of
 * TreeView_ChangeSets. The snapshot is read in the constructor and refreshed only by ReInitialize,
 * so ReInitialize has to run before Initialize for a changed cache to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    public partial class ChangeSetOperationsUserControl : AbstractPendingChangesControl
    {
        /// <summary>
        /// Item ids that change sets are matched against in the change-set modes. The resources
        /// overload sets this to null, and ShowChanges then filters by resources instead.
        /// </summary>
        private List<string> selectedFiles = new List<string>();
        /// <summary>
        /// Sync view snapshot that PopulateView builds the tree from; only the constructor and
        /// ReInitialize replace it.
        /// </summary>
        private SyncViewDTO syncViewDto;
        /// <summary>
        /// Set only by the resources overload. When it is not null, ShowChanges filters rows by
        /// component and checks the rows that touch these items.
        /// </summary>
        private ResourcePropertiesDTO[] resources;
        /// <summary>
        /// Change set whose folders, work items, change requests and related change sets are kept
        /// in the folder modes.
        /// </summary>
        private ChangeSetWrapper changeSet;
        /// <summary>
        /// Only "incoming" and "outgoing" set a FilterContext. A null or "incoming" value also
        /// stops the context menu from opening.
        /// </summary>
        private string flowDirection;

        public WrapperViewContext? ViewHint { get; set; }

        public ChangeSetOperationsUserControl()
            : base()
        {
            // Creates the XAML elements, including TreeView_ChangeSets, which the handlers and the
            // filters below use.
            this.InitializeComponent();

            //Create the data context
            ViewDataContext = treeItemRoots;

            this.DataContext = ViewDataContext;

            syncViewDto = SyncCache.Instance.GetSyncView();

            // Registered on the control itself, so expansions of any nested TreeViewItem bubble up
            // to OnNodeExpanded.
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnNodeExpanded));
        }

        public override void Dispose()
        {
            // A new delegate for the same method and target compares equal to the one added in the
            // constructor, so this removes that handler.
            this.RemoveHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnNodeExpanded));
            base.Dispose();
        }

        public void Initialize(string flowDirection, List<string> fileIds)
        {
            // Keeps the work-item button hidden.
            Initialize(flowDirection, fileIds, false);
        }

        public void Initialize(string flowDirection, List<string> fileIds, bool enableWorkItem)
        {
            this.flowDirection = flowDirection;
            // Equals is an instance call, so flowDirection must not be null here.
            if (flowDirection.Equals("incoming"))
            {
                FilterContext = PCTreeItemType.INCOMING_CHANGESET;
            }
            else if (flowDirection.Equals("outgoing"))
            {
                FilterContext = PCTreeItemType.OUTGOING_CHANGESET;
                if (enableWorkItem)
                {
                    // The work-item button is made visible only for outgoing change sets when
                    // enableWorkItem is true.
                    Associate_Work_Item_Button.Visibility = Visibility.Visible;
                }
            }
            // Stored as given. It is null when called from the resources overload, where
            // ShowChanges does not read it.
            selectedFiles = fileIds;
            
            PopulateView();
        }

        public void Initialize(string flowDirection, ResourcePropertiesDTO[] resources)
        {
            // Only one row can be selected, which matches GetSelectedItems returning at most one
            // item.
            TreeView_ChangeSets.IsSingleSelectMode = true;
            this.resources = resources;
            // Null file ids are acceptable because resources is already set, so ShowChanges takes
            // the component filter.
            Initialize(flowDirection, null, false);
        }

        /// <summary>
        /// Folder mode: FilterContext picks the folder rows, and changeSet narrows them to one
        /// change set.
        /// </summary>
        public void Initialize(string flowDirection, ChangeSetWrapper changeSet)
        {
            this.flowDirection = flowDirection;
            this.changeSet = changeSet;

            if (flowDirection.Equals("incoming"))
            {
                FilterContext = PCTreeItemType.INCOMING_FOLDER;
            }
            else if (flowDirection.Equals("outgoing"))
            {
                FilterContext = PCTreeItemType.OUTGOING_FOLDER;
            }
            
            PopulateView();
        }

        public void ReInitialize()
        {
            // Only the snapshot is replaced; the tree stays as it is until the next Initialize
            // calls PopulateView.
            syncViewDto = SyncCache.Instance.GetSyncView();
        }

        public void UnInitialize()
        {
            // Empties the shared roots and rebinds the tree to them, leaving the view blank.
            treeItemRoots.Clear();
            ViewDataContext = treeItemRoots;
            TreeView_ChangeSets.DataContext = ViewDataContext;
        }

        private void PopulateView()
        {
            // Rebuilds treeItemRoots from the snapshot under the current sandbox's display name;
            // ShowChanges then narrows the result.
            TreeItemsUtil.PopulatePendingChanges(treeItemRoots, SyncCache.Instance.CurrentSandbox.DisplayName, syncViewDto, null);

            ShowChanges();
        }

        /// <summary>
        /// Returns a new collection that holds only the change-set rows with at least one changed
        /// file or folder in fileIds; treeItems itself is left unchanged. For example, with fileIds
        /// {a}, a change set changing files a and b is kept and one changing only c is dropped.
        /// </summary>
        private PCTreeItem FilterForSelectedFiles(PCTreeItem treeItems, string[] fileIds)
        {
            PCTreeItem filterTreeItem = new PCTreeItem();

            foreach (PCTreeItem childItem in treeItems)
            {
                bool foundChangedFile = false;

                // && binds tighter than ||, so incoming rows pass on their type alone, while
                // outgoing rows also need a ChangeSetSyncDTO handle.
                if (childItem.Handle is ChangeSetSyncDTO && childItem.Type == PCTreeItemType.OUTGOING_CHANGESET || childItem.Type == PCTreeItemType.INCOMING_CHANGESET)
                {
                    foreach (PCTreeItem grandchildItem in childItem)
                    {
                        if(grandchildItem.Handle is ChangeSyncDTO)
                        {
                            // Each grandchild overwrites the flag, and the loop breaks on the
                            // first true, so the flag ends true only if some grandchild matched.
                            foundChangedFile = IsASelectedFile(grandchildItem, fileIds);
                        }
                        else if (grandchildItem.Handle is ChangeFolderSyncDTO)
                        {
                            foundChangedFile = AreSelectedFilesInFolder(grandchildItem, fileIds);
                        }

                        if (foundChangedFile)
                        {
                            break;
                        }
                    }

                    if (foundChangedFile)
                    {
                        filterTreeItem.Add(childItem);
                    }
                }
            }

            return filterTreeItem;
        }

        /// <summary>
        /// Works in place on typedList. Only rows whose component matches one of the resources are
        /// kept. Each kept row is checked when it changes any resource item and is emptied of
        /// children. Rows without a ChangeSetWrapper are removed, because filterOut stays true for
        /// them.
        /// </summary>
        private PCTreeItem FilterForSelectedComponents(PCTreeItem typedList)
        {
            PCTreeItem filterTreeItem = new PCTreeItem();

            foreach (PCTreeItem childItem in typedList)
            {
                // Every row gets a checkbox, whether or not it is later checked or removed.
                childItem.ShowCheck = true;
                bool filterOut = true;

                ChangeSetWrapper wrap = childItem.Wrapper as ChangeSetWrapper;

                if (wrap != null)
                {
                    foreach (ResourcePropertiesDTO dto in resources)
                    {
                        // There is no break, so every resource is compared, but a single component
                        // match is enough to keep the row.
                        if (wrap.ComponentId.Equals(dto.Share.ComponentItemId))
                        {
                            filterOut = false;
                        }
                    }

                    // Check whether the change set touches any of the selected resources
                    bool foundChangedFile = false;

                    // The resource item ids play the same role here that the selected file ids
                    // play in FilterForSelectedFiles.
                    string[] fileIds = new string[resources.Length];
                    for (int i = 0; i < resources.Length; i++)
                    {
                        fileIds[i] = resources[i].ItemId;
                    }

                    foreach (PCTreeItem grandchildItem in childItem)
                    {
                        if (grandchildItem.Handle is ChangeSyncDTO)
                        {
                            foundChangedFile = IsASelectedFile(grandchildItem, fileIds);
                        }
                        else if (grandchildItem.Handle is ChangeFolderSyncDTO)
                        {
                            foundChangedFile = AreSelectedFilesInFolder(grandchildItem, fileIds);
                        }

                        if (foundChangedFile)
                        {
                            break;
                        }
                    }

                    // Checked rows are what GetPickedItems returns, and the first checked row is
                    // the default in SetInitialSelection.
                    childItem.IsChecked = foundChangedFile;
                }

                if (filterOut)
                {
                    filterTreeItem.Add(childItem);
                }

                // Children are cleared only after they were searched, and this happens for every
                // row, so kept change sets appear as leaf rows.
                childItem.RemoveAllItems();
            }

            // Removal runs as a second pass, so the first loop never changes the collection it is
            // enumerating.
            foreach (PCTreeItem itemToRemove in filterTreeItem)
            {
                typedList.Remove(itemToRemove);
            }

            return typedList;
        }

        /// <summary>
        /// Works in place and keeps only the folder, work-item, change-request and
        /// related-change-set rows whose wrapper points at changeSet by ChangeSetId. Rows of any
        /// other type, or rows with a missing wrapper, are removed. For example, with changeSet
        /// "X", a folder of "X" stays and a work item of "Y" goes.
        /// </summary>
        private PCTreeItem FilterForSelectedChangeSet(PCTreeItem typedList)
        {
            PCTreeItem filterTreeItem = new PCTreeItem();

            foreach (PCTreeItem childItem in typedList)
            {
                switch (childItem.Type)
                {
                    case PCTreeItemType.OUTGOING_FOLDER:
                        PcChangeFolderNodeWrapper wrapperOutgoingFolder = childItem.Wrapper as PcChangeFolderNodeWrapper;

                        if (wrapperOutgoingFolder == null || !wrapperOutgoingFolder.ChangeSetWrapper.ChangeSetId.Equals(changeSet.ChangeSetId))
                        {
                            filterTreeItem.Add(childItem);
                        }
                        break;
                    case PCTreeItemType.INCOMING_FOLDER:
                        PcChangeFolderNodeWrapper wrapperIncomingFolder = childItem.Wrapper as PcChangeFolderNodeWrapper;

                        if (wrapperIncomingFolder == null || !wrapperIncomingFolder.ChangeSetWrapper.ChangeSetId.Equals(changeSet.ChangeSetId))
                        {
                            filterTreeItem.Add(childItem);
                        }
                        break;
                    case PCTreeItemType.WORKITEM:
                        PcWorkItemWrapper wrapperWorkItem = childItem.Wrapper as PcWorkItemWrapper;

                        if (wrapperWorkItem == null || !wrapperWorkItem.ChangeSetWrapper.ChangeSetId.Equals(changeSet.ChangeSetId))
                        {
                            filterTreeItem.Add(childItem);
                        }
                        break;
                    case PCTreeItemType.CHANGE_REQUEST:
                        PcChangeRequestWrapper wrapperCR = childItem.Wrapper as PcChangeRequestWrapper;

                        if (wrapperCR == null || !wrapperCR.ChangeSetWrapper.ChangeSetId.Equals(changeSet.ChangeSetId))
                        {
                            filterTreeItem.Add(childItem);
                        }
                        break;
                    case PCTreeItemType.RELATED_CHANGESET:
                        ChangeSetWrapper wrapperRelatedChangeSet = childItem.Wrapper as ChangeSetWrapper;

                        if (wrapperRelatedChangeSet == null || !wrapperRelatedChangeSet.ChangeSetId.Equals(changeSet.ChangeSetId))
                        {
                            filterTreeItem.Add(childItem);
                        }
                        break;
                    default:
                        filterTreeItem.Add(childItem);
                        break;
                }
            }

            foreach (PCTreeItem itemToRemove in filterTreeItem)
            {
                typedList.Remove(itemToRemove);
            }

            return typedList;
        }

        /// <summary>
        /// A row counts as selected when its change touches any id in fileIds, as decided by
        /// IsChangedFileOrFolder; an empty fileIds array gives false.
        /// </summary>
        private bool IsASelectedFile(PCTreeItem childItem, string[] fileIds)
        {
            if (!(childItem.Handle is ChangeSyncDTO))
            {
                return false;
            }

            ChangeSyncDTO change = childItem.Handle as ChangeSyncDTO;

            foreach (string fileId in fileIds)
            {
                if (SyncCache_Common.IsChangedFileOrFolder(change, fileId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks nested folders depth-first and stops at the first changed file under the folder
        /// that is in fileIds; an empty folder gives false.
        /// </summary>
        private bool AreSelectedFilesInFolder(PCTreeItem folderItem, string[] fileIds)
        {
            bool selectedFile = false;
            foreach (PCTreeItem childItem in folderItem)
            {
                if (childItem.Handle is ChangeSyncDTO)
                {
                    selectedFile = IsASelectedFile(childItem, fileIds);
                }
                else if (childItem.Handle is ChangeFolderSyncDTO)
                {
                    selectedFile = AreSelectedFilesInFolder(childItem, fileIds);
                }

                if (selectedFile)
                {
                    break;
                }
            }
            return selectedFile;
        }

        /// <summary>
        /// Narrows treeItemRoots to the rows for FilterContext and binds the tree to them. If
        /// FilterContext matches no branch, an empty collection is bound.
        /// </summary>
        private void ShowChanges()
        {
            PCTreeItem itemContext = new PCTreeItem();
            if (FilterContext == PCTreeItemType.OUTGOING_CHANGESET)
            {
                itemContext = TreeItemsUtil.GetTreeItemCollectionOfType(this, FilterContext, treeItemRoots, false);
                // A null resources value means file mode, which came from the fileIds overload.
                if (resources == null)
                {
                    itemContext = FilterForSelectedFiles(itemContext, selectedFiles.ToArray());
                }
                else
                {
                    itemContext = FilterForSelectedComponents(itemContext);
                }
                if (itemContext.Count == 0)
                {
                    // A placeholder row of type UNKNOWN shows the empty message. The context menu
                    // and SetSelection both skip this row.
                    itemContext.Add(new PCTreeItem(PendingChangesConstants.PC_ZoomMode_NoOutgoingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
                }
            }
            else if (FilterContext == PCTreeItemType.INCOMING_CHANGESET)
            {
                itemContext = TreeItemsUtil.GetTreeItemCollectionOfType(this, FilterContext, treeItemRoots, false);
                // Same choice between file and component filtering as the outgoing branch.
                if (resources == null)
                {
                    itemContext = FilterForSelectedFiles(itemContext, selectedFiles.ToArray());
                }
                else
                {
                    itemContext = FilterForSelectedComponents(itemContext);
                }
                if (itemContext.Count == 0)
                {
                    // Incoming counterpart of the empty-result placeholder.
                    itemContext.Add(new PCTreeItem(PendingChangesConstants.PC_ZoomMode_NoIncomingChangeSets, PCTreeItemType.UNKNOWN, null, null, null));
                }
            }
            else if(FilterContext == PCTreeItemType.OUTGOING_FOLDER || FilterContext == PCTreeItemType.INCOMING_FOLDER)
            {
                itemContext = TreeItemsUtil.GetTreeItemCollectionOfType(this, FilterContext, treeItemRoots, false);

                // Work items, change requests and related change sets are added after the folders,
                // so all four kinds go through the same change-set filter.
                foreach(PCTreeItem item in TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.WORKITEM, treeItemRoots, false))
                {
                    itemContext.Add(item);
                }
                foreach (PCTreeItem item in TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.CHANGE_REQUEST, treeItemRoots, false))
                {
                    itemContext.Add(item);
                }
                foreach (PCTreeItem item in TreeItemsUtil.GetTreeItemCollectionOfType(this, PCTreeItemType.RELATED_CHANGESET, treeItemRoots, false))
                {
                    itemContext.Add(item);
                }

                // Drops every added row that belongs to a change set other than changeSet.
                itemContext = FilterForSelectedChangeSet(itemContext);
            }

            // The filtered collection becomes the bound view, replacing treeItemRoots as the
            // tree's source.
            ViewDataContext = itemContext;
            TreeView_ChangeSets.DataContext = ViewDataContext;
        }

        /// <summary>
        /// Only baseline rows get special handling; other expansions are left to default behavior.
        /// </summary>
        private void OnNodeExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item == null)
            {
                return;
            }

            // retrieve the corresponding PCTreeItem
            PCTreeItem data = item.Header as PCTreeItem;

            if (data == null)
            {
                return;
            }

            // only handle baselines
            if (data.Type == PCTreeItemType.OUTGOING_BASELINE || data.Type == PCTreeItemType.INCOMING_BASELINE)
            {
                // make sure the grand children are expanded
                ExpandChildrenHandler.ExpandChildren(this, data, true);
                // Marking the event handled stops it from bubbling further once the baseline's
                // children have been expanded.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting the row under the pointer on right-click makes the context menu that follows
        /// act on that row.
        /// </summary>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem =
                    CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;

                // remember the treeViewItem the context menu was opened on
                contextTreeViewItem = treeViewItem;
            }
        }

        /// <summary>
        /// F2 starts editing only for an outgoing change-set row; any other key or row type is
        /// ignored.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2)
            {
                return;
            }

            PCTreeItem data = TreeView_ChangeSets.SelectedItem as PCTreeItem;
            if (data == null)
            {
                return;
            }

            if (data.Type != PCTreeItemType.OUTGOING_CHANGESET)
            {
                return;
            }

            // The row is found from the element that received the key, not from SelectedItem.
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

            EditNode(treeViewItem);
            e.Handled = true;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Incoming views and an uninitialized control get no context menu, because the event
            // is marked handled.
            if (string.IsNullOrEmpty(flowDirection) || flowDirection.Equals("incoming"))
            {
                e.Handled = true;
                return;
            }
 
            FrameworkElement fe = sender as FrameworkElement;
            if (fe == null)
            {
                return;
            }

            IList<object> selectedItems = TreeView_ChangeSets.GetSelectedItems();
            // Returns without marking the event handled, so any existing menu opens as is.
            if (selectedItems.Count == 0)
            {
                return;
            }

            if(selectedItems.Count == 1)
            {
                PCTreeItem wrapItem = selectedItems[0] as PCTreeItem;
                if (wrapItem != null)
                {
                    // A lone placeholder row gets no menu.
                    if(wrapItem.Type == PCTreeItemType.UNKNOWN)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            List<Object> selectedWrappers = new List<Object>(selectedItems.Count);
            HashSet<PCTreeItemType> types = new HashSet<PCTreeItemType>();
            List<PCTreeItem> selectedTreeItems = new List<PCTreeItem>(selectedItems.Count);
            foreach (Object obj in selectedItems)
            {
                PCTreeItem treeItem = obj as PCTreeItem;
                if (treeItem != null)
                {
                    types.Add(treeItem.Type);
                    Wrapper wrapper = treeItem.Wrapper;
                    if (wrapper != null)
                    {
                        // The hint is set on each selected row's wrapper object, so it remains on
                        // that wrapper after the menu closes.
                        wrapper.ViewHint = WrapperViewContext.PENDING_CHANGES_ADD;
                        selectedWrappers.Add(wrapper);
                    }
                    selectedTreeItems.Add(treeItem);
                }
            }

            // Figure out which handlers are allowed
            List<ContributedMenuItem> filteredContributedMenuItems = new List<ContributedMenuItem>();
            
            // allow relocation only when all selected items are outgoing files or folders
            bool enableRelocate = true;
            // Relocate is offered only when every selected row is an outgoing folder or outgoing
            // change. For example, one outgoing folder plus one change-set row disables it.
            foreach (PCTreeItem item in selectedTreeItems)
            {
                if (item.Type != PCTreeItemType.OUTGOING_FOLDER && item.Type != PCTreeItemType.CHANGE_OUTGOING)
                {
                    enableRelocate = false;
                    break;
                }
            }

            if (enableRelocate)
            {
                filteredContributedMenuItems.Add(new RelocateHandler(this).GetContributedMenuItem());
            }
            
            // When relocate is disabled, this array is empty.
            ContributedMenuItem[] cmis = filteredContributedMenuItems.ToArray();
            ContextMenu cm = fe.ContextMenu;
            // With no menu yet, one is created and opened here, and the default opening is
            // cancelled by marking the event handled.
            if (cm == null)
            {
                e.Handled = true;
                cm = new ContextMenu();
                fe.ContextMenu = cm;
                fe.ContextMenu.IsOpen = true;
            }
            // Relocate gets a null selection, while the disabled case passes the selected wrappers
            // with no contributed items.
            cm = ContextMenuHelper.ContributeItemsToContextMenu(enableRelocate ? null : Selection.Create(this, selectedWrappers), cmis, fe.ContextMenu);
            fe.ContextMenu = cm;
            // An empty result closes the menu and cancels the opening, so no blank menu appears.
            if (cm.Items == null || cm.Items.Count == 0)
            {
                fe.ContextMenu.IsOpen = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selects the first checked top-level row; if none is checked, SetSelection falls back to
        /// the first row.
        /// </summary>
        public void SetInitialSelection()
        {
            PCTreeItem initialSelection = null;

            foreach (PCTreeItem item in TreeView_ChangeSets.Items)
            {
                if (item.IsChecked)
                {
                    initialSelection = item;
                    break;
                }
            }

            SetSelection(initialSelection);
        }

        /// <summary>
        /// Matches rows by ChangeSetId rather than by reference, so a row from an earlier tree can
        /// still find its counterpart. With no match, or with a null prev, the first row is used.
        /// </summary>
        public void SetPreviousSelection(PCTreeItem prev)
        {
            ChangeSetWrapper prevWrapper = prev != null ? prev.Wrapper as ChangeSetWrapper : null;
            PCTreeItem selected = null;
            foreach (PCTreeItem item in TreeView_ChangeSets.Items)
            {
                ChangeSetWrapper wrap = item.Wrapper as ChangeSetWrapper;
                if (prevWrapper != null && wrap != null && prevWrapper.ChangeSetId.Equals(wrap.ChangeSetId))
                {
                    selected = item;
                    break;
                }
            }
            SetSelection(selected);
        }

        /// <summary>
        /// Selects the given row, or the first row when it is null. Placeholder rows of type
        /// UNKNOWN are never selected.
        /// </summary>
        private void SetSelection(PCTreeItem selected)
        {
            if (selected == null && TreeView_ChangeSets.Items.Count > 0)
            {
                selected = TreeView_ChangeSets.Items.GetItemAt(0) as PCTreeItem;                
            }

            if (selected != null)
            {
                // ContainerFromItem returns null when the row's container has not been generated
                // yet, so the selection then waits until the containers exist.
                TreeViewItem tvi = TreeView_ChangeSets.ItemContainerGenerator.ContainerFromItem(selected) as TreeViewItem;
                if (tvi != null)
                {
                    tvi.IsSelected = selected.Type != PCTreeItemType.UNKNOWN;
                }
                else
                {
                    // The handler is declared before it is assigned so the lambda can refer to
                    // itself when it unsubscribes.
                    EventHandler handler = null;
                    handler = (s, args) =>
                    {
                        if (TreeView_ChangeSets.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                        {
                            return;
                        }
                        // Unsubscribes as soon as the containers exist, so the deferred selection
                        // runs once.
                        TreeView_ChangeSets.ItemContainerGenerator.StatusChanged -= handler;
                        TreeViewItem generated = TreeView_ChangeSets.ItemContainerGenerator.ContainerFromItem(selected) as TreeViewItem;
                        if (generated != null)
                        {
                            generated.IsSelected = selected.Type != PCTreeItemType.UNKNOWN;
                        }
                    };
                    TreeView_ChangeSets.ItemContainerGenerator.StatusChanged += handler;
                }
            }
        }

        public PCTreeItem GetSelectedItem()
        {
            return TreeView_ChangeSets.SelectedItem as PCTreeItem;
        }

        /// <summary>
        /// Returns a list with the single selected row, or an empty list when nothing is selected.
        /// </summary>
        public override List<PCTreeItem> GetSelectedItems()
        {
            List<PCTreeItem> items = new List<PCTreeItem>();

            if (TreeView_ChangeSets.SelectedItem != null)
            {
                items.Add(TreeView_ChangeSets.SelectedItem as PCTreeItem);
            }
            return items;
        }

        /// <summary>
        /// Collects the checked top-level rows; only the component filter checks rows, so other
        /// modes return rows only after SetPreviousPicks.
        /// </summary>
        public List<PCTreeItem> GetPickedItems()
        {
            List<PCTreeItem> items = new List<PCTreeItem>();

            foreach (PCTreeItem item in TreeView_ChangeSets.Items)
            {
                if (item.IsChecked)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Checks each change-set row whose ChangeSetId matches any pick and unchecks the others,
        /// so an empty picks list unchecks them all. Rows without a ChangeSetWrapper keep their
        /// state.
        /// </summary>
        public void SetPreviousPicks(List<PCTreeItem> picks)
        {
            foreach (PCTreeItem item in TreeView_ChangeSets.Items)
            {
                ChangeSetWrapper wrapItem = item.Wrapper as ChangeSetWrapper;
                if (wrapItem != null)
                {
                    bool match = false;
                    foreach (PCTreeItem pick in picks)
                    {
                        if (wrapItem.ChangeSetId.Equals((pick.Wrapper as ChangeSetWrapper).ChangeSetId))
                        {
                            match = true;
                            break;
                        }
                    }

                    item.IsChecked = match;
                }
            }
        }        
    }
}
