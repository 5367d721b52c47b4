/*
 * Makes a tree node that is also the observable collection of its own children. It holds display
 * data (name, icon, tooltip, decorator and a tri-state tick) plus an opaque handle and a sort key.
 * Most setters raise PropertyChanged through the class's own event, which also serves the
 * INotifyPropertyChanged interface. Setting Name refreshes SortAttribute through the virtual
 * NameChanged. Static and instance helpers find children by handle, name or comparer, and they
 * insert, move or sort children by Name or SortAttribute. An optional startIndex leaves a leading
 * block of children untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Base element for tree items.
    /// </summary>
    public class TreeItem : WorkerThreadObservableCollection<TreeItem>, INotifyPropertyChanged
    {

        private string name;
        private Uri icon;
        private string tooltip;
        private TreeItem parent;
        private bool? isTicked;
        private object handle;
        private string decorator;
        /// <summary>
        /// Starts as an empty string rather than null, and changes to it raise no notification.
        /// </summary>
        private string groupOrder = string.Empty;

        private string sortAttribute;


        public TreeItem(string name, Uri icon, TreeItem parent) : this(name, icon, parent, null) { }

        /// <summary>
        /// Items built without an explicit tick state start unticked (false).
        /// </summary>
        public TreeItem(string name, Uri icon, TreeItem parent, object handle) : this(name, icon, parent, false, handle) { }

        public TreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, object handle) : base()
        {
            // The Name setter calls the virtual NameChanged, so a subclass override runs here
            // before the subclass constructor body has run.
            this.Name = name;
            this.Icon = icon;
            this.Parent = parent;
            this.IsTicked = isTicked;
            this.Handle = handle;
            // The tooltip defaults to the name and does not follow later renames.
            this.Tooltip = name;

            // SortAttribute defaults to the name; subclasses may zenvonor afterwards or in
            // NameChanged.
            this.SortAttribute = name;
        }

        public TreeItem(string name, Uri icon, TreeItem parent, string decorator, object handle) : this(name, icon, parent, handle)
        {
            // Set after the chained constructor, so it raises its own Decorator notification.
            this.Decorator = decorator;
        }


        public TreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, string decorator, object handle) : this(name, icon, parent, isTicked, handle)
        {
            this.Decorator = decorator;
        }

        public string Name
        {
            get { return name; }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
                NameChanged();
            }
        }
        protected virtual void NameChanged()
        {
            // Every rename overwrites SortAttribute with the new name unless a subclass overrides
            // this hook.
            SortAttribute = Name;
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

        public string Tooltip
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
            // Plain reference with no change notification; the insert helpers below do not set it.
            set { parent = value; }
        }

        public object Handle
        {
            get { return handle; }
            set
            {
                handle = value;
                OnPropertyChanged("Handle");
            }
        }

        public bool? IsTicked
        {
            get { return isTicked; }
            set
            {
                // Notifies only on a real change, including transitions to and from null.
                if (this.isTicked != value)
                {
                    this.isTicked = value;
                    OnPropertyChanged("IsTicked");
                }
            }
        }

        public string Decorator
        {
            get { return decorator; }
            set
            {
                this.decorator = value;
                this.OnPropertyChanged("Decorator");
            }
        }

        public string GroupOrder
        {
            get { return groupOrder; }
            set
            {
                // No PropertyChanged is raised, so bindings to GroupOrder do not refresh.
                this.groupOrder = value;
            }
        }

        public string SortAttribute
        {
            get { return sortAttribute; }
            set
            {
                this.sortAttribute = value;
                this.OnPropertyChanged("SortAttribute");
            }
        }


        #region TreeItemProperty
        /*
       * This method is the same as the Items property here.
       */
        public IList<TreeItem> SubItems
        {
            get
            {
                // Returns a fresh snapshot list; adding to or removing from it does not change the
                // children.
                IList<TreeItem> sortedItems = new List<TreeItem>();
                foreach (TreeItem item in Items)
                {
                    sortedItems.Add(item);
                }
                return sortedItems;
            }
        }

        public virtual bool Become(TreeItem other)
        {
            bool changed = false;
            // Copies only the name and reports true when it differed; Object.Equals also handles
            // null names on either side.
            if (!Object.Equals(Name, other.Name))
            {
                Name = other.Name;
                changed = true;
            }
            return changed;
        }
        #endregion

        #region Special properties
        public IList<TreeItem> SubItemsExpandFolders
        {
            get
            {

                // Flattens exactly two levels, with each child followed by its direct children.
                // For example, A(A1(A1a)), B gives A, A1, B, and A1a is left out.
                List<TreeItem> sortedItems = new List<TreeItem>();
                for (int i = 0; i < Items.Count; i++)
                {
                    TreeItem childitem = Items[i];
                    sortedItems.Add(childitem);

                    // Count is this child's own number of children, so leaf children add nothing
                    // after themselves.
                    if (childitem != null && childitem.Count > 0)
                    {
                        
                            IList<TreeItem> grandchildren = childitem.Items;
                            for (int j = 0; j < grandchildren.Count; j++)
                            {
                                TreeItem gradnchildItem = grandchildren[j];
                                sortedItems.Add(gradnchildItem);
                            }
                        
                    }
                }
                return sortedItems;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        //
        // We override this because we have to 
        // be the ones raising the event.
        //
        protected override event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Routes interface subscribers to the same event that OnPropertyChanged raises, so
        /// bindings that listen through INotifyPropertyChanged receive these notifications.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Raises nothing when there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public TreeItem FindSubItem(object handle)
        {
            foreach (TreeItem item in Items)
            {
                // Compares the object handles by reference, so an equal but different instance
                // does not match; returns the first match or null.
                if (item.Handle == handle)
                    return item;
            }
            return null;
        }

        public TreeItem FindSubItem(string name)
        {
            foreach (TreeItem item in Items)
            {
                // String equality by value; the first child with that name wins.
                if (item.Name == name)
                    return item;
            }
            return null;
        }

        public TreeItem FindSubItem<T>(System.Collections.Generic.IComparer<T> comparer, T other) where T : class
        {
            foreach (TreeItem item in Items)
            {
                // Children whose handle is not a T are skipped, and a compare result of 0 counts
                // as a match.
                T item2 = item.Handle as T;
                if (item2 != null && comparer.Compare(item2, other) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        public static void SortByName(List<TreeItem> items)
        {
            SortByName(items, 0);
        }

        public static void SortByName(List<TreeItem> items, int startIndex)
        {

            if (startIndex == 0)
            {
                // Uses the culture-aware string CompareTo, and List.Sort is not stable, so items
                // with equal names may swap; a null Name throws.
                items.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));
            }
            else
            {
                // Keeps the first startIndex items in place and sorts only the rest; for example,
                // [X, C, A, B] with startIndex 1 becomes [X, A, B, C].
                List<TreeItem> keep = new List<TreeItem>();
                List<TreeItem> rest = new List<TreeItem>();

                int i = 0;
                foreach (TreeItem item in items)
                {
                    if (i < startIndex)
                    {
                        keep.Add(item);
                    }
                    else
                    {
                        rest.Add(item);
                    }
                    i++;
                }
                rest.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));

                items.Clear();
                items.AddRange(keep);
                items.AddRange(rest);
            }
        }

        public static void InsertByName(TreeItem parent, TreeItem child)
        {
            InsertByName(parent, child, 0);
        }

        public static void InsertByName(TreeItem parent, TreeItem child, int startIndex)
        {
            // Skips the first startIndex positions, then moves past every child whose name sorts
            // at or before the new one and stops at the first that sorts after. Equal names
            // therefore go after existing ones. For example, [Top, B, D] with startIndex 1 and new
            // child C gives index 2. This keeps order only if the part after startIndex is already
            // sorted.
            int index = 0;

            int j = 0;
            foreach (TreeItem item in parent.Items)
            {
                if (j < startIndex)
                {
                    j++;
                    index++;
                    continue;
                }
                int comp = item.Name.CompareTo(child.Name);
                if (comp > 0)
                {
                    break;
                }
                index++;
            }
            parent.Insert(index, child);
        }

        public void InsertBySortAttribute(TreeItem child)
        {
            InsertBySortAttribute(child, 0);
        }

        public void InsertBySortAttribute(TreeItem child, int startIndex)
        {
            int index = 0;

            int j = 0;
            foreach (TreeItem item in this.Items)
            {
                if (j < startIndex)
                {
                    j++;
                    index++;
                    continue;
                }
                // Same scan as InsertByName but keyed on SortAttribute, so every child and the new
                // item need a non-null SortAttribute.
                int comp = item.SortAttribute.CompareTo(child.SortAttribute);
                if (comp > 0)
                {
                    break;
                }
                index++;
            }
            this.Insert(index, child);
        }

        /// <summary>
        /// Expects the child still to be in the list at oldIndex. It counts the items whose key
        /// sorts at or before the child's. If any of them has an equal key, such as the child
        /// itself, it steps back one because the child occupies one of those slots. For example,
        /// keys [E(child), C, D, F] with oldIndex 0 count to 3, drop to 2, and give [C, D, E, F].
        /// </summary>
        public void MoveBySortAttribute(TreeItem child, int oldIndex)
        {
            int newIndex = 0;
            bool added = false;
            foreach (TreeItem item in this.Items)
            {
                int comp = item.SortAttribute.CompareTo(child.SortAttribute);
                if (comp > 0)
                {
                    break;
                }
                if (comp == 0)
                {
                    added = true;
                }
                newIndex++;
            }
            if (added)
            {
                newIndex--;
            }
            this.MoveItem(oldIndex, newIndex);
        }

        // triggers observable collection events
        public void RefreshTreeItem(TreeItem child, int oldIndex)
        {
            // Moving an item to its own index leaves the order unchanged.
            this.MoveItem(oldIndex, oldIndex);
        }

        public static void InsertByName(List<TreeItem> childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        /// <summary>
        /// Applies the same name scan as the parent overload to a plain List, with the same
        /// already-sorted precondition.
        /// </summary>
        public static void InsertByName(List<TreeItem> childList, TreeItem newChild, int startIndex)
        {
            int index = 0;

            int j = 0;
            foreach (TreeItem item in childList)
            {
                if (j < startIndex)
                {
                    j++;
                    index++;
                    continue;
                }
                int comp = item.Name.CompareTo(newChild.Name);
                if (comp > 0)
                {
                    break;
                }
                index++;
            }
            childList.Insert(index, newChild);
        }

        public static void InsertByName(TreeItems childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        /// <summary>
        /// Applies the same name scan to a TreeItems list, inserting through its Insert.
        /// </summary>
        public static void InsertByName(TreeItems childList, TreeItem newChild, int startIndex)
        {
            int index = 0;

            int j = 0;
            foreach (TreeItem item in childList)
            {
                if (j < startIndex)
                {
                    j++;
                    index++;
                    continue;
                }
                int comp = item.Name.CompareTo(newChild.Name);
                if (comp > 0)
                {
                    break;
                }
                index++;
            }
            childList.Insert(index, newChild);
        }
    }
}
