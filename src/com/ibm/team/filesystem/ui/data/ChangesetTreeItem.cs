/*
 * Models one node of the change set tree shown in the UI. Each node is itself the observable
 * collection of its child nodes and also keeps a parent link, a node kind, an arbitrary handle
 * object such as a sync DTO, and display strings for the icon, overlays and extra columns. Setters
 * of most displayed values raise property-change notifications so bound views refresh. Several
 * lookups walk the parent chain upward: the owning workspace comes from the nearest component
 * node, and FindHandleOfType and FindItemOfType return the nearest match starting at the node
 * itself. Subclasses mark placeholder, group and related-change-set nodes, and PortDetails carries
 * port source data for a node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui;
using System.Runtime.CompilerServices;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.data
{
    /// <summary>
    /// Each node is also the list of its children: indexing, Add and Clear on a node act on its
    /// child rows, and PendingChildrenComputer swaps child 0 to show loading state.
    /// </summary>
    public class ChangesetTreeItem : WorkerThreadObservableCollection<ChangesetTreeItem>, IComparable, INotifyPropertyChanged
    {

        private string name;
        private ChangesetTreeItem parent;
        private ChangesetTreeItemType type;
        private Object handle;
        private string icon;
        private string property1;
        private string property2;
        private string underlay;
        private string overlay1;
        private string overlay2;
        private string owningWorkspaceID;
        private bool isChecked = true; // Whether this changeset is Checked in the GUI
        private bool expanded;
        /// <summary>
        /// The three ids are readonly, so only constructors set them; the first constructor leaves
        /// the change set and component ids null.
        /// </summary>
        private readonly string changesetID;
        private readonly string componentID;
        private readonly String baselineItemId;
        /// <summary>
        /// Baseline number and name are set only by the baseline constructor or their setters;
        /// other constructors leave 0 and null.
        /// </summary>
        private int baselineId;
        private string baselineName;
        private bool isInaccessible;
        bool showCheck;
        public static ChangeSetBaseControl control;

        public bool IsChecked
        {
            get { return isChecked; }

            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Unlike IsChecked, this setter raises no notification, so a bound view is not told of
        /// later changes.
        /// </summary>
        public bool ShowCheck
        {
            get { return showCheck; }
            set { showCheck = value; }
        }
        internal bool HasPortInfo { get; set; }

        internal PortDetails PortInfo { get; set; }

        /// <summary>
        /// Builds a node without change set or component id. Unlike the id-taking constructor it
        /// copies no workspace id from the parent, and the icon is the type's default, which is
        /// null for types without one.
        /// </summary>
        public ChangesetTreeItem(String name, ChangesetTreeItem parent, ChangesetTreeItemType type, Object handle)
        {

            this.name = name;
            this.parent = parent;
            this.type = type;
            this.handle = handle;
            this.changesetID = null;
            this.componentID = null;
            this.icon = GetDefaultIcon(this.type);
            IsIncoming = false;
        }

        /// <summary>
        /// Besides the ids, the node inherits the workspace id when its parent is a component with
        /// a non-empty one. Since OwningWorkspaceID resolves to the nearest component, reading it
        /// on a component parent returns that parent's own field.
        /// </summary>
        public ChangesetTreeItem(String name, ChangesetTreeItem parent, ChangesetTreeItemType type, Object handle, string changesetID, string componentID)
        {
            this.name = name;
            this.parent = parent;
            this.type = type;
            this.handle = handle;
            this.changesetID = changesetID;
            this.componentID = componentID;
            this.icon = GetDefaultIcon(this.type);

            this.IsIncoming = false;
            if (parent != null)
            {
                if (ChangesetTreeItemType.COMPONENT.Equals(parent.Type))
                {
                    if (!String.IsNullOrEmpty(parent.OwningWorkspaceID))
                    {
                        this.owningWorkspaceID = parent.OwningWorkspaceID;
                    }
                }
            }
        }

        /// <summary>
        /// Chains to the id constructor, so the workspace id rule applies, then records
        /// inaccessibility; this is the only way IsInaccessible becomes true.
        /// </summary>
        public ChangesetTreeItem(String name, ChangesetTreeItem parent, ChangesetTreeItemType type, Object handle,
            string changesetID, string componentID, bool isInaccessible)
            : this(name, parent, type, handle, changesetID, componentID)
        {
            this.isInaccessible = isInaccessible;
        }

        /// <summary>
        /// Baseline form: stores the baseline item id, number and name, and copies no workspace id
        /// from the parent.
        /// </summary>
        public ChangesetTreeItem(String name, ChangesetTreeItem parent, ChangesetTreeItemType type, Object handle, string changesetID,string componentID, String baselineItemId,int baselineId, String baselineName)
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
        /// Copies another node under a new parent. Ids, handle, display strings, workspace id and
        /// the incoming flag are copied, but the icon is reset to the type's default, and checked
        /// state (back to true), expansion, baseline number and name, inaccessibility, port data
        /// and context ids are not. Children are not copied, so the copy starts empty.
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

        //IComparable Implementation
        public int CompareTo(Object obj)
        {
            // Orders by name. A null or non-node argument throws.
            ChangesetTreeItem target = (ChangesetTreeItem)obj;
            int cmp = String.Compare(this.Name, target.Name);
            // String.Compare can return any magnitude; this maps it to -1, 0 or 1. A null name
            // compares lower than any string.
            if (cmp < 0)
            {
                return -1;
            }
            else if (cmp == 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Maps a node kind to a relative image path. Kinds without a case, such as GROUP,
        /// RELATED_GROUP and UNRESOLVED, get null, so the group subclasses below set Icon after
        /// construction.
        /// </summary>
        public static string GetDefaultIcon(ChangesetTreeItemType type)
        {
            switch (type)
            {
            case ChangesetTreeItemType.FOLDER:
                return "images\\folder_obj.gif";
            case ChangesetTreeItemType.IN_FOLDER:
                return "images\\in_folder_obj.gif";
            case ChangesetTreeItemType.OUT_FOLDER:
                return "images\\out_folder_obj.gif";
            case ChangesetTreeItemType.FILE:
                return "images\\file_obj.gif";
            case ChangesetTreeItemType.CHANGESET:
                return "images\\compchange_obj.gif";
            case ChangesetTreeItemType.SUB_COMPONENT:
                return "images\\compont_unld_obj.gif";
            case ChangesetTreeItemType.COMPONENT:
                return "images\\compont_obj.gif";
            case ChangesetTreeItemType.BASELINE:
                return "images\\baseline_obj.gif";
            case ChangesetTreeItemType.SYMLINK:
                return "images\\symbolic_link.gif";
            default:
                return null;
            }
        }

        public ChangesetTreeItemType Type
        {
            get { return type; }

            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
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

        public int BaselineID
        {
            get { return baselineId; }

            set
            {
                baselineId = value;
                OnPropertyChanged("BaselineID");
            }
        }

        public String BaselineName
        {
            get { return baselineName; }

            set
            {
                baselineName = value;
                OnPropertyChanged("BaselineName");
            }
        }

        /// <summary>
        /// Only a ChangeSetSyncDTO handle is passed on; any other handle type reaches GetToolTip as
        /// null.
        /// </summary>
        public String ToolTip
        {
            get
            {
                return ChangeSetUtil.GetToolTip(handle as com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO);
            }
        }

        public ChangesetTreeItem Parent
        {
            get { return parent; }

            set
            {
                parent = value;
                OnPropertyChanged("Parent");
            }
        }

        public string Icon
        {
            get { return icon; }

            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public Object Handle
        {
            get { return handle; }

            set
            {
                handle = value;
                OnPropertyChanged("Handle");
            }
        }

        public string Property1
        {
            get { return property1; }

            set
            {
                property1 = value;
                OnPropertyChanged("Property1");
            }
        }

        public string Property2
        {
            get { return property2; }

            set
            {
                property2 = value;
                OnPropertyChanged("Property2");
            }
        }

        public string Underlay
        {
            get { return underlay; }

            set
            {
                underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        public string Overlay1
        {
            get { return overlay1; }

            set
            {
                overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        public string Overlay2
        {
            get { return overlay2; }

            set
            {
                overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }

        /// <summary>
        /// The getter ignores this node's own field unless the node is itself a component. It walks
        /// up to the nearest COMPONENT node, this one included, and returns that node's field, or
        /// null when there is none. Example: a file under a change set under a component holding W
        /// reports W. The setter writes only this node's field and raises no notification.
        /// </summary>
        public string OwningWorkspaceID
        {
            get
            {
                ChangesetTreeItem c = this.FindItemOfType(ChangesetTreeItemType.COMPONENT);
                if (c != null)
                {
                    return c.owningWorkspaceID;
                }

                return null;
            }

            set
            {
                owningWorkspaceID = value;
            }
        }

        /// <summary>
        /// Picks the id that matches the node kind. Every other kind yields null, and so do these
        /// kinds when their id was not supplied. PendingChildrenComputer uses this value as a
        /// dictionary key.
        /// </summary>
        public string ItemId
        {
            get
            {
                string itemId = null;
                switch (this.Type)
                {
                    case ChangesetTreeItemType.COMPONENT:
                        itemId = this.ComponentID;
                        break;
                    case ChangesetTreeItemType.BASELINE:
                        itemId = this.BaselineItemId;
                        break;
                    case ChangesetTreeItemType.CHANGESET:
                        itemId = this.ChangeSetID;
                        break;
                    default:
                        break;
                }
                return itemId ;
            }
        }

        /// <summary>
        /// True only when the nearest component node up the chain carries a non-empty workspace id.
        /// </summary>
        public bool ShouldEnableMenuItem
        {
            get
            {
                return !String.IsNullOrEmpty(this.OwningWorkspaceID);
            }
        }

        /// <summary>
        /// Comparing needs a change DTO with at least one non-empty before, last-merge or after
        /// state id; any other handle, null included, gives false.
        /// </summary>
        public bool ShouldEnableCompareMenuItem
        {
            get
            {
                if (this.handle is com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO)
                {
                    com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO currentChange = this.handle as com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO;
                    return !String.IsNullOrEmpty(currentChange.BeforeStateId) || !String.IsNullOrEmpty(currentChange.LastMergeState) || !String.IsNullOrEmpty(currentChange.AfterStateId);
                }
                return false;
            }
        }

        /// <summary>
        /// Every constructor except the copy constructor sets this to false; the copy constructor
        /// copies it.
        /// </summary>
        public bool IsIncoming { get; set; }

        public bool Expanded
        {
            get { return expanded; }

            set
            {
                expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        public string ChangeSetID
        {
            get { return changesetID; }
        }

        public string ComponentID
        {
            get { return componentID; }
        }

        public bool IsInaccessible
        {
            get { return isInaccessible; }
        }

        public string BaselineItemId
        {
            get { return baselineItemId; }
        }

        public String ContextID { get; set; }
        
        public String ContextIDType { get; set; }

        /// <summary>
        /// Overrides the base class event; only handlers added through this class's own type land
        /// here.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Subscribers that attach through INotifyPropertyChanged, such as WPF data bindings, are
        /// redirected to the base class event rather than the override above.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises the override event for its handlers, then passes the same name to the base
        /// class's OnPropertyChanged. Both steps are needed because the two events hold different
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns a new list copied from the current children. Callers can loop over it while the
        /// node's children change, and changes to the returned list do not touch the node.
        /// </summary>
        public IList<ChangesetTreeItem> SubItems {
            get {
                IList<ChangesetTreeItem> subItems = new List<ChangesetTreeItem>();
                foreach (ChangesetTreeItem item in this.Items) {
                    subItems.Add(item);
                }

                return subItems;
            }
        }

        public override String ToString()
        {
            return name;
        }

        /// <summary>
        /// Walks from this node up through its parents and returns the first handle that is a T.
        /// Null handles never match, because IsInstanceOfType is false for null, and null comes
        /// back when nothing up to the root matches. Example: on a file node under a change set
        /// whose handle is a ChangeSetSyncDTO, asking for that type returns the change set's
        /// handle.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            Type type = typeof(T);
            ChangesetTreeItem current = this;
            while (current != null && !type.IsInstanceOfType(current.Handle))
            {
                current = current.Parent;
            }

            if (current == null)
            {
                return null;
            }
            
            return (T)current.Handle;
        }

        /// <summary>
        /// Returns this node when its own kind matches, otherwise the nearest ancestor of that
        /// kind, or null once the root is passed.
        /// </summary>
        public ChangesetTreeItem FindItemOfType(ChangesetTreeItemType type)
        {
            ChangesetTreeItem current = this;
            while (current != null && current.Type != type)
            {
                current = current.Parent;
            }
            return current;
        }
    }

    public class UnresolvedChildrenPlaceholderItem : ChangesetTreeItem
    {
        /// <summary>
        /// Per-node child providers. They run after the computer's own providers when this
        /// placeholder is replaced on expansion.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground ChildrenProviders;

        public UnresolvedChildrenPlaceholderItem(ChangesetTreeItem parent) : base( FilesystemUILibraryResources.Pending, null, ChangesetTreeItemType.UNRESOLVED, parent)
        {

        }

        public UnresolvedChildrenPlaceholderItem(ChangesetTreeItem parent, string name) : base(name, null, ChangesetTreeItemType.UNRESOLVED, parent)
        {

        }

        /// <summary>
        /// Appends every subscribed provider delegate, in subscription order, to the given list;
        /// with no subscribers the list is left unchanged.
        /// </summary>
        internal void AddChildrenProviderDelegates(List<Delegate> result)
        {
            if (ChildrenProviders != null)
            {
                result.AddRange(ChildrenProviders.GetInvocationList());
            }
        }
    }
    /// <summary>
    /// A GROUP node with no parent or handle; the folder icon is set here because GetDefaultIcon
    /// has no entry for GROUP.
    /// </summary>
    public class OnlyInGroupItem : ChangesetTreeItem
    {
        public OnlyInGroupItem(string name) : base(name, null, ChangesetTreeItemType.GROUP, null)
        {
            Icon = "images\\folder_obj.gif";
        }
    }

    /// <summary>
    /// Related-change-set group keyed by change set and component id; with no parent passed, it
    /// inherits no workspace id.
    /// </summary>
    public class RelatedChangeSetsGroupItem : ChangesetTreeItem
    {
        public RelatedChangeSetsGroupItem(string name, string changesetId, string componentId) : base(name, null, ChangesetTreeItemType.RELATED_GROUP, null, changesetId, componentId)
        {
            Icon = "images\\portsfolder_obj.gif";
        }
    }

    /// <summary>
    /// Port source ids and the link direction are fixed at construction; the two change details can
    /// be filled in afterwards.
    /// </summary>
    class PortDetails
    {
        public String PortSourceId { get; private set; }

        public String OriginalPortSourceId { get; private set; }

        public Boolean IsLinkedInReverseDirection { get; private set; }

        public com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO PortSourceChangeDetail { get; set; }

        public com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO OriginalPortSourceChangeDetail { get; set; }

        public PortDetails(String portSourceId, String originalPortSourceId, Boolean isLinkedInReverseDirection)
        {
            PortSourceId = portSourceId;
            OriginalPortSourceId = originalPortSourceId;
            IsLinkedInReverseDirection = isLinkedInReverseDirection;
        }
    }
}
