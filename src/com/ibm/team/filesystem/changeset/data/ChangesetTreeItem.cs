/*
 * Represents one node of the change-set explorer tree. A node holds display data (name, icon,
 * underlay, overlays and two column texts), a handle to its backing object, and ids for the change
 * set, component and baseline. Each node is itself the observable collection of its children and
 * keeps a link to its parent. Upward lookups such as FindItemOfType, FindHandleOfType and
 * OwningWorkspaceID walk the Parent chain starting at the node itself. Most property setters raise
 * PropertyChanged so bound views refresh, and the default icon is chosen from the node type when
 * the node is constructed.
 */
using System;
using System.ComponentModel;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.changeset.data
{
    /// <summary>
    /// Children live in the inherited collection. The parent link is passed to a constructor or set
    /// through Parent.
    /// </summary>
    public class ChangesetTreeItem : WorkerThreadObservableCollection<ChangesetTreeItem>, IComparable, INotifyPropertyChanged
    {
        private string name;
        private ChangesetTreeItem parent;
        private ChangesetTreeItemType type;
        /// <summary>
        /// Backing object for the node. Its runtime type decides the results of ToolTip,
        /// ShouldEnableCompareMenuItem and FindHandleOfType.
        /// </summary>
        private object handle;

        private string icon;

        private string property1;
        private string property2;
        private string underlay;
        private string overlay1;
        private string overlay2;

        internal bool HasPortInfo { get; set; }
        internal PortDetails PortInfo { get; set; }

        /// <summary>
        /// The OwningWorkspaceID getter reads this field only from the nearest COMPONENT node. A
        /// value stored on a node of any other type is not returned by that node's own getter.
        /// </summary>
        private String owningWorkspaceID;

        /// <summary>
        /// IsExpanded flag for compare viewer selections
        /// </summary>
        private bool expanded;

        /// <summary>
        /// These are set only by constructors. ChangeSetID, ComponentID and BaselineItemId expose
        /// them read-only.
        /// </summary>
        private String changesetID;
        private String componentID;
        private String baselineItemId;
        private int baselineId;
        private String baselineName;

        /// <summary>
        /// A single static field shared by every tree item, not a per-node value.
        /// </summary>
        public static com.ibm.team.filesystem.changeset.ui.ChangeSetBaseControl control;

        /// <summary>
        /// Leaves the change set and component ids null and inherits no owning workspace id.
        /// </summary>
        public ChangesetTreeItem(string name, ChangesetTreeItem parent, ChangesetTreeItemType type, object handle)
        {
            this.name = name;
            this.parent = parent;
            this.type = type;
            this.handle = handle;
            this.changesetID = null;
            this.componentID = null;
            this.icon = GetDefaultIcon(this.type);
            this.IsIncoming = false;
        }

        public ChangesetTreeItem(string name, ChangesetTreeItem parent, ChangesetTreeItemType type, object handle,
            String changesetID, String componentID)
        {
            this.name = name;
            this.parent = parent;
            this.type = type;
            this.handle = handle;
            this.changesetID = changesetID;
            this.componentID = componentID;
            this.icon = GetDefaultIcon(this.type);
            this.IsIncoming = false;

            // When the parent is a COMPONENT with a non-empty id, that id is stored in this node's
            // own field. parent.OwningWorkspaceID resolves to the parent's own field, because the
            // lookup starts at the parent itself.
            if (parent != null && ChangesetTreeItemType.COMPONENT.Equals(parent.Type))
            {
                if (!String.IsNullOrEmpty(parent.OwningWorkspaceID))
                {
                    this.owningWorkspaceID = parent.OwningWorkspaceID;
                }
            }
        }

        /// <summary>
        /// Unlike the six-argument constructor, this one does not take an owning workspace id from
        /// a COMPONENT parent.
        /// </summary>
        public ChangesetTreeItem(string name, ChangesetTreeItem parent, ChangesetTreeItemType type, object handle,
            String changesetID, String componentID,
            String baselineItemId, int baselineId, String baselineName)
        {
            this.name = name;
            this.parent = parent;
            this.type = type;
            this.handle = handle;
            this.changesetID = changesetID;
            this.componentID = componentID;
            this.baselineItemId = baselineItemId;
            this.icon = GetDefaultIcon(this.type);
            this.baselineId = baselineId;
            this.baselineName = baselineName;
            this.IsIncoming = false;

        }

        /// <summary>
        /// Copies a node under a new parent. Name, type, handle, ids, column texts, icon layers,
        /// owning workspace and the incoming flag are copied. Baseline id and name, expansion, port
        /// info, context ids and children are not. The icon is recomputed from the type, so a
        /// custom Icon set on the source is not carried over.
        /// </summary>
        public ChangesetTreeItem(ChangesetTreeItem item, ChangesetTreeItem parent)
        {
            this.name = item.name;
            this.parent = parent;
            this.type = item.type;
            this.handle = item.handle;
            this.changesetID = item.changesetID;
            this.componentID = item.componentID;
            this.baselineItemId = item.baselineItemId;
            this.icon = GetDefaultIcon(item.type);
            this.property1 = item.property1;
            this.property2 = item.property2;
            this.underlay = item.underlay;
            this.overlay1 = item.overlay1;
            this.overlay2 = item.overlay2;
            this.owningWorkspaceID = item.owningWorkspaceID;
            this.IsIncoming = item.IsIncoming;
        }

        /// <summary>
        /// Orders items by Name length only. For example, "ab" sorts before "abc", while "ab" and
        /// "cd" compare as equal. A non-ChangesetTreeItem argument makes the cast throw, and a null
        /// argument or null Name throws when Length is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            ChangesetTreeItem item = (ChangesetTreeItem)obj;
            if (this.Name.Length < item.Name.Length)
            {
                return -1;
            }
            else if (this.Name.Length == item.Name.Length)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Maps each node type to a relative image path. Types without a case, such as UNRESOLVED,
        /// which the pending node uses, fall through to null.
        /// </summary>
        public static string GetDefaultIcon(ChangesetTreeItemType type)
        {
            switch (type)
            {
                case ChangesetTreeItemType.FOLDER:
                    return "..\\images\\folder_obj.gif";
                case ChangesetTreeItemType.IN_FOLDER:
                    return "..\\images\\in_folder_obj.gif";
                case ChangesetTreeItemType.OUT_FOLDER:
                    return "..\\images\\out_folder_obj.gif";
                case ChangesetTreeItemType.FILE:
                    return "..\\images\\file_obj.gif";
                case ChangesetTreeItemType.CHANGESET:
                    return "..\\images\\compchange_obj.gif";
                case ChangesetTreeItemType.COMPONENT:
                    return "..\\images\\compont_obj.gif";
                case ChangesetTreeItemType.BASELINE:
                    return "..\\images\\baseline_obj.gif";
                //New object for Symbolic link icons
                case ChangesetTreeItemType.SYMLINK:
                    return "..\\images\\symbolic_link.gif";
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets the type of this tree element.
        /// </summary>
            public ChangesetTreeItemType Type
            {
                get
                {
                    return this.type;
                }

                set
                {
                    this.type = value;
                    OnPropertyChanged("Type");
                }
            }
        /// <summary>
        /// Gets the name of the tree element.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {

                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets the baseline id for COMPARE mode tree elements.
        /// </summary>
        public int BaselineID
        {
            get
            {
                return this.baselineId;
            }
            set{
                this.baselineId = value;
                OnPropertyChanged("BaselineID");
            }
        }

        /// <summary>
        /// Gets the baseline name for COMPARE mode tree elements.
        /// </summary>
        public string BaselineName
        {
            get
            {
                return this.baselineName;
            }
            set
            {
                this.baselineName = value;
                OnPropertyChanged("BaselineName");
            }
        }

        /// <summary>
        /// Gets the tooltip for tree elements.
        /// </summary>
        public string ToolTip
        {
            get
            {
                // The as-cast gives null when Handle is not a ChangeSetSyncDTO, and that null is
                // what ChangeSetUtil.GetToolTip receives.
                return ChangeSetUtil.GetToolTip(this.Handle as ChangeSetSyncDTO);
            }
        }

        /// <summary>
        /// Gets the changeset tree item parent.
        /// </summary>
        public ChangesetTreeItem Parent
        {
            get
            {
                return parent;
            }

            set
            {

                parent = value;
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Gets the icon for changeset explorer tree items.
        /// </summary>
        public string Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Gets the handle to the tree item DTO.
        /// </summary>
        public object Handle
        {
            get
            {
                return handle;
            }

            set
            {
                handle = value;
                OnPropertyChanged("Handle");
            }
        }

       

        /// <summary>
        /// Gets the first column text value for the tree item.
        /// </summary>
        public string Property1
        {
            get
            {
                return property1;
            }

            set
            {
                property1 = value;
                OnPropertyChanged("Property1");
            }
        }

        /// <summary>
        /// Gets the second column text value for the tree item.
        /// </summary>
        public string Property2
        {
            get
            {
                return property2;
            }

            set
            {
                property2 = value;
                OnPropertyChanged("Property2");

            }
        }

        /// <summary>
        /// Gets the underlay icon for the tree item
        /// </summary>
        public string Underlay
        {
            get
            {
                return underlay;
            }

            set
            {
                underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        /// <summary>
        /// Gets the overlay top right icon for the tree item
        /// </summary>
        public string Overlay1
        {
            get
            {
                return overlay1;
            }

            set
            {
                overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        /// <summary>
        /// Gets the overlay botton right icon for the tree item
        /// </summary>
        public string Overlay2
        {
            get
            {
                return overlay2;
            }

            set
            {
                overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }

        

        /// <summary>
        /// Returns the stored id of the nearest COMPONENT node at or above this one, or null when
        /// there is none. The setter writes only this node's field and raises no PropertyChanged.
        /// </summary>
        public string OwningWorkspaceID {
            get {
                ChangesetTreeItem item = FindItemOfType(ChangesetTreeItemType.COMPONENT);
                if (item != null)
                {
                    return item.owningWorkspaceID;
                }
                return null;
            }
            set {
                this.owningWorkspaceID = value;
            }
        }

        /// <summary>
        /// True when the nearest COMPONENT at or above this node carries a non-empty owning
        /// workspace id. Example: a file under a component whose id is empty gives false.
        /// </summary>
        public bool ShouldEnableMenuItem {
            get
            {
                return (!String.IsNullOrEmpty(OwningWorkspaceID));
            }
        }

        /// <summary>
        /// True only when Handle is a ChangeSyncDTO with at least one of before state, last merge
        /// state or after state non-empty. Any other handle, including null, gives false.
        /// </summary>
        public bool ShouldEnableCompareMenuItem
        {
            get
            {
                if (this.Handle is ChangeSyncDTO)
                {
                    ChangeSyncDTO dto = this.Handle as ChangeSyncDTO;
                    return (!String.IsNullOrEmpty(dto.BeforeStateId) ||
                        !String.IsNullOrEmpty(dto.LastMergeState)
                        || !String.IsNullOrEmpty(dto.AfterStateId));
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a flag saying if the change set is incoming or outgoing.
        /// </summary>
        public bool IsIncoming { get; set; }

        /// <summary>
        /// Gets a flag saying if the item is expanded.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return expanded;
            }

            set
            {
                expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        public string ChangeSetID
        {
            get
            {
                return this.changesetID;
            }
        }

        public string ComponentID
        {
            get
            {
                return this.componentID;
            }
        }

        public string BaselineItemId
        {
            get
            {
                return this.baselineItemId;
            }
        }

        #region ident

        /// <summary>
        /// Gets the context id for the content represented by the item.
        /// </summary>
		public String ContextID { get; set; }

        /// <summary>
        /// Gets the context id type for the content represented by the item.
        /// </summary>
        public String ContextIDType { get; set; }

		#endregion ident

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// The explicit INotifyPropertyChanged implementation below routes subscriptions to this
        /// event, and this is the event OnPropertyChanged raises.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// The null check covers the case where nothing has subscribed. The name passed must match
        /// the property name exactly for WPF bindings on that property to refresh.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

      

        /// <summary>
        /// Walks from this node up through Parent until it finds a node whose Handle is an instance
        /// of T, then returns that handle cast to T. Null handles never match, and null is returned
        /// once the root is passed. Example: if only the grandparent's handle is a T, two steps are
        /// taken and the grandparent's handle is returned.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            Type type = typeof(T);
            ChangesetTreeItem item = this;
            while (item != null && !type.IsInstanceOfType(item.Handle))
            {
                item = item.Parent;
            }
            if (item == null)
            {
                return null;
            }
            return (T)item.Handle;
        }

        /// <summary>
        /// The same upward walk, but matching on Type instead of the handle. Returns this node when
        /// its own Type already matches, or null when no node up to the root matches.
        /// </summary>
        public ChangesetTreeItem FindItemOfType(ChangesetTreeItemType type)
        {
            ChangesetTreeItem item = this;
            while (item != null && item.Type != type)
            {
                item = item.Parent;
            }
            return item;
        }

    }
}
