/*
 * Base tree node for WPF trees that load children on demand. A node built with the placeholder
 * flag shows the shared DummyItem as its only child. The first expand removes that placeholder and
 * calls LoadChildItems, and collapsing calls UnloadChildItems. While isOpComplete is false
 * IsExpanded ignores new values, so a subclass's load or unload override must set it back to true
 * when done. Children live in the separate _children collection, and property notices go through
 * OnPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace com.ibm.team.feeds.model
{
    public class GenericTreeItem : ObservableCollection<GenericTreeItem>, INotifyPropertyChanged
    {
        /// <summary>
        /// A UI placeholder item 
        /// </summary>
        private static GenericTreeItem DummyItem = new GenericTreeItem();

        // The value of the item
        private string displayName;

        // The parent of the item
        private GenericTreeItem _parent;

        /// <summary>
        /// HasDummyChild and RemoveDummyChild look for the placeholder only at index 0 of this
        /// collection.
        /// </summary>
        private ObservableCollection<GenericTreeItem> _children;

        private bool _isExpanded;

        /// <summary>
        /// False while a load or unload is running; IsExpanded drops changes until a subclass sets
        /// it back to true.
        /// </summary>
        protected bool isOpComplete = true;

        /// <summary>
        /// With _addDummyItem true the node starts with the placeholder as a child before any real
        /// child is loaded.
        /// </summary>
        public GenericTreeItem(string displayName, GenericTreeItem _parent, bool _addDummyItem)
        {
            this.displayName = displayName;
            this._parent = _parent;
            _isExpanded = false;
            _children = new ObservableCollection<GenericTreeItem>();
           
            if (_addDummyItem)
                _children.Add(DummyItem);

        }

        /// <summary>
        /// Builds only the shared placeholder and leaves its _children null, which AddDummyChild
        /// checks for.
        /// </summary>
        private GenericTreeItem()
        {
        }

        public GenericTreeItem Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<GenericTreeItem> Children
        {
            get { return _children; }
        }

        public String Name
        {
            get { return this.displayName; }
            set
            {
                this.displayName = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            // Setting the current value does nothing. Expanding a node with loaded children only
            // flips the flag, and expanding one with the placeholder removes it and loads.
            // Expanding a node with no children flips the flag without loading.
            set
            {
                if (_isExpanded != value)
                {
                    // if the operation is in progress then ignore the incoming value
                    if (!this.isOpComplete)
                        return;

                    if (value)
                    {
                        // Children are already loaded, so there is nothing to load and only
                        // _isExpanded changes.
                        if (HasRealChildren())
                        {
                            _isExpanded = value;
                            return ;
                        } else if (HasDummyChild()) 
                        {
                            this.isOpComplete = false;
                            RemoveDummyChild();
                            LoadChildItems();
                        }
                    }
                    else
                    {
                        // Collapsing calls UnloadChildItems whether or not children were ever
                        // loaded.
                        this.isOpComplete = false;
                        UnloadChildItems();
                    }

                    _isExpanded = value;
                }
            }
        }

        public bool HasRealChildren()
        {
            // Compares by reference with the single shared DummyItem, so only that instance counts
            // as a placeholder.
            return _children.Count > 0 && !Object.ReferenceEquals(_children[0], DummyItem) ;
        }

        public bool HasDummyChild()
        {
            return _children.Count > 0 && Object.ReferenceEquals( _children[0], DummyItem);
        }

        /// <summary>
        /// True only with no children at all; a node holding just the placeholder is not a leaf.
        /// </summary>
        protected Boolean IsLeafNode()
        {
            return _children.Count == 0;
        }

        public void AddDummyChild()
        {
            if (this._children == null)
                this._children = new ObservableCollection<GenericTreeItem>();

            this._children.Add(DummyItem);
        }

        public void RemoveDummyChild()
        {
            if (HasDummyChild())
                this._children.RemoveAt(0);

        }

        protected virtual void LoadChildItems()
        {
        }

        protected virtual void UnloadChildItems()
        {
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Overrides ObservableCollection's protected event, and the explicit interface event below
        /// sends INotifyPropertyChanged subscribers to it, so OnPropertyChanged reaches bound
        /// views.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
