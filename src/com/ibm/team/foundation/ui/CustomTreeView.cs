/*
 * Extends the WPF TreeView with multiple selection by keeping its own list of selected
 * TreeViewItem containers. Each time the base control reports a new selected item, the list is
 * rebuilt. A plain click selects one item, which becomes the anchor. A Ctrl click or programmatic
 * multi-select toggles the item. A Shift click selects every visible row from the anchor to the
 * item. Non-public TreeView members are reached by reflection to find the clicked container and to
 * mark many containers selected at once. Static helpers map between data items and their generated
 * containers and find the TreeViewItem above a visual element.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
namespace com.ibm.team.foundation.ui
{
    public class CustomTreeView : TreeView
    {
        public delegate void SelectedItemsHandler(object o, SelectedItemsEventArgs e);

        /// <summary>
        /// Containers in the order they were selected; GetSelectedItems follows this order.
        /// </summary>
        private readonly List<TreeViewItem> selected = new List<TreeViewItem>();
        /// <summary>
        /// A non-public TreeView property, looked up once here; this code needs TreeView to have
        /// it, because GetProperty returns null otherwise.
        /// </summary>
        private readonly PropertyInfo IsSelectionChangeActive;

        /// <summary>
        /// Item of the last plain click and the start of Shift ranges; null until the first plain
        /// click.
        /// </summary>
        private TreeViewItem anchor = null;

        #region constructor
        public CustomTreeView()
        {
            IsSelectionChangeActive = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.Instance | BindingFlags.NonPublic);
        }
        #endregion

        #region public events
        public class SelectedItemsEventArgs : EventArgs
        {
            public SelectedItemsEventArgs()
            {
            }
        }

        public event SelectedItemsHandler SelectedItemsEvent;
        #endregion

        /// <summary>
        /// While true, items that code selects are added to the selection as with Ctrl, so that
        /// several items can be selected one after the other.
        /// </summary>
        public bool IsMultiselectProgramatically { get; set; }

        /// <summary>
        /// While true, Shift and Ctrl clicks select one item like a plain click.
        /// </summary>
        public bool IsSingleSelectMode { get; set; }

        #region public methods
        /// <summary>
        /// Returns each selected container's Header, which for generated containers is the data
        /// item, and skips null headers.
        /// </summary>
        public List<object> GetSelectedItems()
        {
            List<object> selectedItems = new List<object>();
            foreach (TreeViewItem cur in selected)
            {
                object curItem = cur.Header;
                if (curItem != null)
                {
                    selectedItems.Add(curItem);
                }
            }
            return selectedItems;
        }

        /// <summary>
        /// Returns a copy, so callers can change it without touching the selection.
        /// </summary>
        public List<TreeViewItem> GetSelectedTreeViewItems()
        {
            return new List<TreeViewItem>(selected);
        }
        #endregion

        #region overridden methods
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // Reads the container that the base TreeView has just selected from its non-public
            // field. With none, the method returns before the base handler, so neither
            // SelectedItemChanged nor SelectedItemsEvent is raised.
            TreeViewItem item = (TreeViewItem)typeof(TreeView).GetField("_selectedContainer",
                BindingFlags.Instance | BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance
            ).GetValue(this);
            if (item == null)
            {
                return;
            }
            // Held true while IsSelected is set on other containers below, so the base TreeView
            // does not take each of those changes as a new single selection.
            IsSelectionChangeActive.SetValue(this, true, null);
            // With no anchor yet, a Shift click leaves the list as it was, and the loop below only
            // marks it again.
            if (!IsSingleSelectMode && ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift))
            {
                //Range select
                if (anchor != null)
                {
                    // The range replaces the whole selection, while the anchor stays, so later
                    // Shift clicks extend from the same item.
                    List<TreeViewItem> list = GetElements(anchor, item);
                    foreach (TreeViewItem clearItem in selected)
                    {
                        clearItem.IsSelected = false;
                    }
                    selected.Clear();
                    selected.AddRange(list);
                }
            }
            else if (!IsSingleSelectMode && ((((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)) || IsMultiselectProgramatically))
            {
                //Item selection toggling
                if (selected.Contains(item))
                {
                    // Ctrl clicking a selected item removes it and clears its highlight; the
                    // anchor does not move.
                    selected.Remove(item);
                    item.IsSelected = false;
                }
                else
                {
                    selected.Add(item);
                }
            }
            else
            {
                //Single item selection
                foreach (TreeViewItem clearItem in selected)
                {
                    clearItem.IsSelected = false;
                }
                selected.Clear();
                anchor = item;
                selected.Add(item);
            }

            // Marks every listed container selected again, since the base TreeView leaves only its
            // newly selected container marked.
            foreach (TreeViewItem cur in selected)
            {
                cur.IsSelected = true;
            }
            IsSelectionChangeActive.SetValue(this, false, null);
            base.OnSelectedItemChanged(e);
            // Raised after the base handler with empty arguments; handlers read the selection
            // through GetSelectedItems or GetSelectedTreeViewItems.
            if (SelectedItemsEvent != null)
            {
                SelectedItemsEvent(this, new SelectedItemsEventArgs());
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Collects the containers shown between tvi1 and tvi2 in display order, both ends
        /// included, walking down expanded branches only, so rows inside collapsed branches are
        /// left out. Returns an empty list when the two share no ancestor.
        /// </summary>
        private List<TreeViewItem> GetElements(ItemsControl tvi1, ItemsControl tvi2)
        {
            List<TreeViewItem> elements = new List<TreeViewItem>();

            // Each path runs from the item up through its containing items to the TreeView; for C
            // under B the path is [C, B, TreeView].
            List<ItemsControl> firstParents = GetPath(tvi1);
            List<ItemsControl> secondParents = GetPath(tvi2);
            ItemsControl ancestor = GetAncestor(firstParents, secondParents);
            if (ancestor == null)
            {
                return elements;
            }
            // The ancestor's child on each path, or the end itself when that end is the ancestor.
            ItemsControl lastDirectChild1 = (ancestor != tvi1) ? firstParents[firstParents.IndexOf(ancestor) - 1] : tvi1;
            ItemsControl lastDirectChild2 = (ancestor != tvi2) ? secondParents[secondParents.IndexOf(ancestor) - 1] : tvi2;

            int lastDirectChild1Index = Items_IndexOf(ancestor, (TreeViewItem)lastDirectChild1);
            int lastDirectChild2Index = Items_IndexOf(ancestor, (TreeViewItem)lastDirectChild2);
            // Puts the end that comes first on screen into tvi1. When one end is the other's
            // ancestor, its index inside itself is -1, so it is moved to the front. Example: with
            // anchor C under B and a Shift click on B, B becomes tvi1, and the walk from B reaches
            // C.
            if (lastDirectChild2Index < lastDirectChild1Index)
            {
                //swap
                int temp = lastDirectChild2Index;
                lastDirectChild2Index = lastDirectChild1Index;
                lastDirectChild1Index = temp;

                ItemsControl tis = tvi2;
                tvi2 = tvi1;
                tvi1 = tis;

                List<ItemsControl> tisc = secondParents;
                secondParents = firstParents;
                firstParents = tisc;

                tis = lastDirectChild2;
                lastDirectChild2 = lastDirectChild1;
                lastDirectChild1 = tis;
            }
            // firstParents[1] is tvi1's direct parent. If the walk there does not reach tvi2, it
            // continues after tvi1's branch at each level up to the ancestor, then with the
            // ancestor's children after that branch.
            int tvi1index = Items_IndexOf(firstParents[1], (TreeViewItem)tvi1);
            if (tvi1index != -1)
            {
                if (!GetElements(firstParents[1], tvi1index, tvi2, elements))
                {
                    bool found = false;
                    // Climbs only to the level just below the ancestor; the ancestor's own
                    // remaining children are handled by the call after the loop.
                    for (int level = 1; !found && level + 1 < firstParents.IndexOf(ancestor); level++)
                    {
                        found = GetElements(firstParents[level + 1], Items_IndexOf(firstParents[level + 1], (TreeViewItem)firstParents[level]) + 1, tvi2, elements);
                    }
                    if (!found)
                    {
                        GetElements(ancestor, lastDirectChild1Index + 1,
                            tvi2, elements);
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Items holds either containers, when TreeViewItems are added directly, or data items,
        /// when containers are generated. The first entry decides which case applies, and then the
        /// container or its Header is looked up. An empty Items gives -1.
        /// </summary>
        private static int Items_IndexOf(ItemsControl control, TreeViewItem tvi)
        {
            if (control.Items.Count == 0)
            {
                return -1;
            }
            object value = (control.Items[0] is TreeViewItem) ? ((object)tvi) : tvi.Header;
            return control.Items.IndexOf(value);
        }

        /// <summary>
        /// Walks depth-first in display order: adds each container from indexStart on, goes into it
        /// when it is expanded, and returns true as soon as last has been added. False means the
        /// end of parent was reached without finding it.
        /// </summary>
        private bool GetElements(ItemsControl parent, int indexStart, ItemsControl last, List<TreeViewItem> result)
        {
            for (int i = indexStart; i < parent.Items.Count; i++)
            {
                TreeViewItem tvi = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromIndex(i);
                result.Add(tvi);
                if (tvi == last)
                {
                    return true;
                }
                if (tvi.IsExpanded)
                {
                    if (GetElements(tvi, 0, last, result))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private List<ItemsControl> GetPath(ItemsControl tvi)
        {
            List<ItemsControl> parents = new List<ItemsControl>();
            parents.Add(tvi);
            ItemsControl ic = tvi;
            while (ic != null)
            {
                ic = ItemsControl.ItemsControlFromItemContainer(ic);
                if (ic != null)
                {
                    parents.Add(ic);
                }
            }
            return parents;
        }

        /// <summary>
        /// Returns the first entry of parents2 that is also in parents1. Because the paths run
        /// upward, that is the nearest shared ancestor, which can be either end itself.
        /// </summary>
        private ItemsControl GetAncestor(List<ItemsControl> parents1, List<ItemsControl> parents2)
        {
            foreach (ItemsControl ic in parents2)
            {
                if (parents1.Contains(ic))
                {
                    return ic;
                }
            }
            return null;
        }
        #endregion

        #region utility methods
        /// <summary>
        /// Walks up the visual tree from a hit element to the nearest TreeViewItem, returning the
        /// element itself when it is one, or null. A Run gives null at once because it is not a
        /// Visual, and VisualTreeHelper.GetParent does not accept it.
        /// </summary>
        public static TreeViewItem FindParentTreeViewItem(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            if (child is Run)
            {
                return null;
            }

            if (child is TreeViewItem)
            {
                return child as TreeViewItem;
            }

            DependencyObject parent = VisualTreeHelper.GetParent(child);

            while (parent != null && !(parent is TreeViewItem))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent != null && parent is TreeViewItem)
            {
                return parent as TreeViewItem;
            }

            return null;
        }


        /// <summary>
        /// Tries the top-level generator first, then searches generated containers depth-first.
        /// Only items whose containers have been generated, such as those in expanded branches, can
        /// be found; others give null.
        /// </summary>
        public static TreeViewItem ContainerFromItem(TreeView treeView, object item)
        {
            TreeViewItem containerThatMightContainItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);

            if (containerThatMightContainItem != null)
                return containerThatMightContainItem;

            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object searchedItem)
        {
            foreach (object item in itemCollection)
            {
                TreeViewItem container = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(item);

                if (container != null)
                {
                    TreeViewItem searchedContainer = (TreeViewItem)container.ItemContainerGenerator.ContainerFromItem(searchedItem);

                    if (searchedContainer != null)
                        return searchedContainer;

                    TreeViewItem recursionResult = ContainerFromItem(container.ItemContainerGenerator, container.Items, searchedItem);

                    if (recursionResult != null)
                        return recursionResult;
                }
            }

            return null;
        }

        /// <summary>
        /// A generator returns DependencyProperty.UnsetValue for a container it did not make, so
        /// both that and null lead to the deeper search.
        /// </summary>
        public static object ItemFromContainer(TreeView treeView, TreeViewItem container)
        {
            object itemThatMightBeInContainer = treeView.ItemContainerGenerator.ItemFromContainer(container);

            if (itemThatMightBeInContainer != null && itemThatMightBeInContainer != DependencyProperty.UnsetValue)
                return itemThatMightBeInContainer;

            return ItemFromContainer(treeView.ItemContainerGenerator, treeView.Items, container);
        }

        private static object ItemFromContainer(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, TreeViewItem searchedContainer)
        {
            foreach (object item in itemCollection)
            {
                TreeViewItem container = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(item);

                if (container != null)
                {
                    object itemInContainer = container.ItemContainerGenerator.ItemFromContainer(searchedContainer);

                    if (itemInContainer != null && itemInContainer != DependencyProperty.UnsetValue)
                        return itemInContainer;

                    object recursionResult = ItemFromContainer(container.ItemContainerGenerator, container.Items, searchedContainer);

                    if (recursionResult != null)
                        return recursionResult;
                }
            }

            return null;
        }
        #endregion
    }
}
