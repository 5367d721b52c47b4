/*
 * A node of a display tree that is also the observable collection of its own child nodes. Each
 * node carries a name, icon, tooltip, decorator text, a tri-state tick, an opaque handle and a
 * group order. Property setters raise PropertyChanged through one handler list, which is shared by
 * the INotifyPropertyChanged interface and the base class's overridable event. Static helpers sort
 * the children, or insert a new child, by name or by group order. The name helpers can leave the
 * first startIndex entries in place and order only the rest.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Each item is the collection of its own children; Items, Insert, Add and ClearItems used
    /// below come from the base collection type.
    /// </summary>
    public class TreeItem : WorkerThreadObservableCollection<TreeItem>, INotifyPropertyChanged
    {
        private String name;
        private Uri icon;
        private String tooltip;
        private TreeItem parent;
        private bool? isTicked;
        private Object handle;
        private String decorator;
        /// <summary>
        /// Every item starts at -1 unless GroupOrder is set, so unset items sort and insert ahead
        /// of any item given a zero or positive order.
        /// </summary>
        private int groupOrder = -1;
        public TreeItem(String name, Uri icon, TreeItem parent):this(name, icon, parent, null)
        {
        }

        public TreeItem(String name, Uri icon, TreeItem parent, Object handle)
            : this(name, icon, parent, false, handle)
        {
        }

        /// <summary>
        /// The tooltip starts as the name and does not follow later changes to Name.
        /// </summary>
        public TreeItem(String name, Uri icon, TreeItem parent, bool? isTicked, Object handle)
        {
            Name = name;
            Icon = icon;
            Parent = parent;
            IsTicked = isTicked;
            Handle = handle;
            Tooltip = name;
        }

        public TreeItem(String name, Uri icon, TreeItem parent, String decorator, Object handle)
            : this(name, icon, parent, handle)
        {
            Decorator = decorator;
        }

        public TreeItem(String name, Uri icon, TreeItem parent, bool? isTicked, String decorator, Object handle)
            : this(name, icon, parent, isTicked, handle)
        {
            Decorator = decorator;
        }

        public String Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public String Tooltip
        {
            get { return tooltip; }
            set
            {
                tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }

        public TreeItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public Object Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        /// <summary>
        /// Name, Icon, Tooltip and Decorator notify on every set, but this one notifies only when
        /// the value really changes; Parent, Handle and GroupOrder never notify.
        /// </summary>
        public bool? IsTicked
        {
            get { return isTicked; }
            set
            {
                if (isTicked != value)
                {
                    isTicked = value;
                    OnPropertyChanged("IsTicked");
                }
            }
        }

        public String Decorator
        {
            get { return decorator; }
            set
            {
                decorator = value;
                OnPropertyChanged("Decorator");
            }
        }

        public int GroupOrder
        {
            get { return groupOrder; }
            set { groupOrder = value; }
        }

        /// <summary>
        /// Returns a new list copied from the children; adding to it or removing from it does not
        /// change this item.
        /// </summary>
        public IList<TreeItem> SubItems
        {
            get
            {
                IList<TreeItem> list = new List<TreeItem>();
                foreach (TreeItem ti in Items)
                {
                    list.Add(ti);
                }
                return list;
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Backing store for handlers added through either event below; OnPropertyChanged raises
        /// only this list.
        /// </summary>
        PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// The explicit interface event forwards to the overriding event, so subscribers through
        /// the interface and through the class land in the same list.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// Overrides the base class's protected PropertyChanged so its handlers are kept in
        /// PropertyChangedEvent too.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent += value; }
            remove { PropertyChangedEvent -= value; }
        }

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Searches direct children only and returns the first whose Handle is the same reference,
        /// because == on Object compares references. An equal but distinct object, such as a
        /// separately boxed number, is not found; null is returned when nothing matches.
        /// </summary>
        public TreeItem FindSubItem(Object handle)
        {
            foreach (TreeItem item in Items)
            {
                if (item.Handle == handle)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Searches direct children only; string == compares by value, and the first match or null
        /// is returned.
        /// </summary>
        public TreeItem FindSubItem(String name)
        {
            foreach (TreeItem item in Items)
            {
                if (item.Name == name)
                    return item;
            }
            return null;
        }

        public static void SortByName(List<TreeItem> items)
        {
            SortByName(items, 0);
        }

        /// <summary>
        /// With startIndex 0 the list is sorted in place; otherwise the first startIndex entries
        /// keep their order and the rest are sorted and appended after them. Names compare with
        /// culture-sensitive String.CompareTo. List.Sort is not stable, so equal names may swap
        /// places.
        /// </summary>
        public static void SortByName(List<TreeItem> items, int startIndex)
        {
            if (startIndex == 0)
            {
                items.Sort(delegate(TreeItem p1, TreeItem p2) { return p1.Name.CompareTo(p2.Name); });
            }
            else
            {
                // Example: [X, C, A] with startIndex 1 gives [X, A, C]. A startIndex at or beyond
                // the count leaves the order unchanged, and a negative one puts every item in
                // temp2, sorting the whole list.
                List<TreeItem> temp1 = new List<TreeItem>();
                List<TreeItem> temp2 = new List<TreeItem>();
                int i = 0;
                foreach (TreeItem item in items)
                {
                    if (i < startIndex)
                    {
                        temp1.Add(item);
                    }
                    else
                    {
                        temp2.Add(item);
                    }
                    i++;
                }
                temp2.Sort(delegate(TreeItem p1, TreeItem p2) { return p1.Name.CompareTo(p2.Name); });
                items.Clear();
                items.AddRange(temp1);
                items.AddRange(temp2);
            }
        }

        public static void SortChildrenByName(TreeItem parent)
        {
            SortChildrenByName(parent, 0);
        }

        /// <summary>
        /// Sort the child items by name starting at a startIndex, leaving entries before the start
        /// index sorted as they are.
        /// </summary>
        /// <param name="parent">TreeItem containing the children to be sorted.</param>
        /// <param name="index">start index for the name sort.</param>
        public static void SortChildrenByName(TreeItem parent, int index)
        {
            List<TreeItem> list = new List<TreeItem>();
            // first copy the contents of the parent
            foreach (TreeItem item in parent.Items)
            {
                list.Add(item);
            }

            // next sort the items in our copied List
            SortByName(list, index);

            // finally copy our sorted list back in to the parent
            // but first clear the list
            parent.ClearItems();
            foreach (TreeItem newItem in list)
            {
                // The same TreeItem objects are added back in sorted order; their Parent values
                // are not touched.
                parent.Add(newItem);
            }
        }

        public static void InsertByName(TreeItem parent, TreeItem child)
        {
            InsertByName(parent, child, 0);
        }

        /// <summary>
        /// Insert new child into sorted list based on name, starting
        /// at startIndex.
        /// </summary>
        /// <param name="parent">List which to insert new child into.</param>
        /// <param name="child">New child to insert into parent.</param>
        /// <param name="startIndex">start of alpha sort.</param>
        public static void InsertByName(TreeItem parent, TreeItem child, int startIndex)
        {
            // Counts past the first startIndex children, then past every child whose name is not
            // greater than the new one, and inserts at the first greater name; a new name equal to
            // existing ones therefore goes after them. This gives sorted order only if the
            // children from startIndex on are already sorted. Example: children [X, A, C],
            // startIndex 1, new child B: X is skipped (1), A is not greater (2), C is greater, so
            // B goes in at 2, giving [X, A, B, C]. A startIndex at or beyond the count adds the
            // child at the end.
            int indexOfInsertion = 0;

            int nameIndex = 0;
            foreach (TreeItem item in parent.Items)
            {
                if (nameIndex >= startIndex)
                {
                    // we've gone past the entries that need to be skipped over for the alpha sort.
                    int compValue = item.Name.CompareTo(child.Name);
                    if (compValue > 0)
                    {
                        break;
                    }
                    indexOfInsertion++;
                }            	
                else 
                {
                    nameIndex++;
                    indexOfInsertion++;
                }
            }

            parent.Insert(indexOfInsertion, child);
        }

        public static void InsertByName(List<TreeItem> childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        /// <summary>
        /// Insert new child into sorted list based on name
        /// starting at startIndex.
        /// </summary>
        /// <param name="childList">List which to insert new child into.</param>
        /// <param name="newChild">New child to insert into parent.</param>
        /// <param name="startIndex">start of alpha sort.</param>
        public static void InsertByName(List<TreeItem> childList, TreeItem newChild, int startIndex)
        {
            // Same search as the TreeItem overload above, applied to a plain list.
            int indexOfInsertion = 0;   // the position in the list to put the new child.

            int nameIndex = 0;
            foreach (TreeItem item in childList)
            {
                if (nameIndex >= startIndex)
                {
                    // we've gone past the entries that need to be skipped over for the alpha sort.
                    int compValue = item.Name.CompareTo(newChild.Name);
                    if (compValue > 0)
                    {
                        break;
                    }
                    indexOfInsertion++;
                }
                else
                {
                    nameIndex++;
                    indexOfInsertion++;
                }
            }

            childList.Insert(indexOfInsertion, newChild);
        }

        public static void InsertByName(TreeItems childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        public static void InsertByName(TreeItems childList, TreeItem newChild, int startIndex)
        {
            // Same search again, over a TreeItems collection.
            int indexOfInsertion = 0;  // the position in the list to put the new child.

            int nameIndex = 0;
            foreach (TreeItem item in childList)
            {
                if (nameIndex >= startIndex)
                {
                    // we've gone past the entries that need to be skipped over for the alpha sort.
                    int compValue = item.Name.CompareTo(newChild.Name);
                    if (compValue > 0)
                    {
                        break;
                    }
                    indexOfInsertion++;
                }
                else
                {
                    nameIndex++;
                    indexOfInsertion++;
                }
            }

            // Add newChild to the list at the discovered insertion point
            childList.Insert(indexOfInsertion, newChild);
        }
        
        /// <summary>
        /// Sorts ascending by group order; List.Sort is not stable, so items sharing an order may
        /// change places, undoing any earlier name order among them.
        /// </summary>
        public static void SortByGroup(List<TreeItem> items)
        {
            items.Sort(delegate(TreeItem p1, TreeItem p2) { return p1.groupOrder.CompareTo(p2.groupOrder); });
        }

        public static void InsertByGroup(TreeItems childList, TreeItem newChild)
        {
            // Inserts before the first item with a greater GroupOrder, so after all items of equal
            // or lower order; for orders [-1, 0, 2], a new item with 0 goes in at index 2. Only
            // input that is already sorted by group stays sorted.
            int indexOfInsertion = 0;
            foreach (TreeItem item in childList)
            {
                if (item.GroupOrder > newChild.GroupOrder)
                {
                    break;
                }
                indexOfInsertion++;
            }
            childList.Insert(indexOfInsertion, newChild);
        }

        /// <summary>
        /// Same rule as the TreeItems overload above, for a plain list.
        /// </summary>
        public static void InsertByGroup(List<TreeItem> childList, TreeItem newChild)
        {
            int indexOfInsertion = 0;
            foreach (TreeItem item in childList)
            {
                if (item.GroupOrder > newChild.GroupOrder)
                {
                    break;
                }
                indexOfInsertion++;
            }
            childList.Insert(indexOfInsertion, newChild);
        }
    }
}
