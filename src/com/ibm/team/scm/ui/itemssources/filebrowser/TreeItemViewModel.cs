using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    // Checkbox Tree Item (Folder or File)
    //
    // TreeItemViewModel represents the base item that the fileSystem tree is composed 
    // of. Essentially there is actually a two level hierarchy. TreeItemViewModel models the 
    // items within the fileSystem tree. Each item is kept in a collection of a parent
    // TreeItemViewModel.
    public class TreeItemViewModel : INotifyPropertyChanged
    {
        #region Public properties

        /// <summary>
        /// ThePreferable (immediate) getter operation on any ModelViewItem can result in any callbacks through the property
        /// bound to the UI.
        /// </summary>

        public TreeItemViewModel Parent
        {
            get
            {
                return _parent;
            }
        }
        /// <summary>
        /// The ReadOnlyCollection (immediate) getter operation on any ModelViewItem can result in any callbacks through the property
        /// bound to the UI.
        /// </summary>
        public ObservableCollection<TreeItemViewModel> Children
        {
            get
            {
                return _children;
            }
        }
        /// <summary>
        /// Tree operations
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {

                    // While a load or unload is in progress, expand and collapse requests are
                    // ignored and _isExpanded keeps its old value. Subclasses must set
                    // isOpComplete back to true when they finish, or the node stops responding.
                    if (!isOpComplete)
                    {
                        return;
                    }

                    if (value)
                    {
                        if (HasRealChildren())
                        {
                            return;
                        }

                        // The dummy is removed before loading so LoadChildItems starts from a list
                        // without the placeholder.
                        if (HasDummyChild())
                        {
                            isOpComplete = false;
                            RemoveDummyChild();
                            LoadChildItems();
                        }
                    }
                    else
                    {
                        // Collapsing always unloads the children, so the next expand loads them
                        // again.
                        isOpComplete = false;
                        UnloadChildItems();
                    }
                    _isExpanded = value;
                }

            }
        }

        // Graphics overlay to be applied to the existing image when this item is included in something like 
        // a conflict  or has a flow (used for repo browser workspace mode) . Currently the string is a path
        // reference to a local Icon (ico, png, bmp, etc.)
        public string Overlay3
        {
            get
            {
                return overlay3;
            }
            set
            {
                overlay3 = value;
                OnPropertyChanged("Overlay3");
            }
        }
        public string LockColor
        {
            get
            {
                return lockColor;
            }
            set
            {
                lockColor = value;
                OnPropertyChanged("LockColor");
            }
        }

        #endregion Public (Get)

        #region Constructor and Member Variables

        // The following constructor accepts a data item in addition to the parent.
        public TreeItemViewModel(TreeItemViewModel _parent, bool _addDummyItem)
        {
            this._parent = _parent;
            this._isExpanded = false;

            // Create children as a collection.
            this._children = new ObservableCollection<TreeItemViewModel>();
            if (_addDummyItem)
            {
                // A dummy child makes the tree show an expander before the real children are
                // known.
                _children.Add(DummyItem);
            }
        }
        private String overlay3;
        private String lockColor;


        /// <summary>
        /// Used only for the shared DummyItem. Its _children stays null.
        /// </summary>
        private TreeItemViewModel()
        {
        }
        private TreeItemViewModel _parent;
        private ObservableCollection<TreeItemViewModel> _children;
        private bool _isExpanded;

        protected bool isOpComplete = true; //for expand/collapse

        #endregion Constructor and Member Variables

        #region Events

        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An explicit interface implementation lets WPF binding subscribe while the event stays
        /// non-public to other callers.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }
        #endregion Events

        #region Methods

        // Tree operations

        public bool HasRealChildren()
        {
            // Only index 0 is checked. A dummy appended after real children therefore counts as
            // real children.
            return _children.Count > 0 && !ReferenceEquals(_children[0], DummyItem);
        }

        public bool HasDummyChild()
        {
            return _children.Count > 0 && ReferenceEquals(_children[0], DummyItem);
        }


        protected bool IsLeafNode()
        {
            return _children.Count == 0;
        }

        public void AddDummyChild()
        {
            if (_children == null)
            {
                _children = new ObservableCollection<TreeItemViewModel>();
            }
            // Appends at the end. HasDummyChild detects it only when the list was empty
            // beforehand.
            _children.Add(DummyItem);
        }
        // Remove a dummy item.
        public void RemoveDummyChild()
        {
            if (HasDummyChild())
            {
                // Removes only a dummy at index 0. Real children are never removed here.
                _children.RemoveAt(0);
            }
        }
        // Virtual methods (overriden in subclasses).
        protected virtual void LoadChildItems()
        {

        }
        protected virtual void UnloadChildItems()
        {

        }

        // Perform action explicitly for the property specified.
        protected void OnPropertyChanged(String propertyName)
        {
            // If a subscriber exists, fire the event.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Methods

        #region colors
        /// <summary>
        /// Lock colors in WPF's #AARRGGBB string form, with the alpha byte first.
        /// </summary>
        public const String COLOR_USERLOCK = "#FF0661F0";
        public const String COLOR_TEAMLOCK = "#FFCB6000";
        #endregion

        #region Static
        // Dummy item.
        private static TreeItemViewModel DummyItem = new TreeItemViewModel();
        #endregion

    }
}
