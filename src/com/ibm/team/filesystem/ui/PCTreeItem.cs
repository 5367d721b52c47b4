/*
 * Represents one node in the pending-changes tree. Each item holds a name, a PCTreeItemType, a
 * parent link and a handle object, which is usually a sync DTO or a wrapper. It also holds string
 * slots for the icon, decorators, overlays, flow markers and colors that a view binds to. Every
 * notifying setter goes through OnPropertyChanged, which raises the change on both the base
 * collection's event and this class's own event. Much of the logic walks up the Parent chain:
 * FindParent and FindHandleOfType return the nearest item, starting with the item itself, that has
 * a given type or handle class. The Wrapper property and ToArtifact build their results from data
 * found this way, and Update lets an existing item be reused by resetting its visual state to
 * defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using System.ComponentModel;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Children live in the base collection of PCTreeItem, while Parent is a separate
    /// back-reference set by the constructor, Update or the Parent setter. Nothing in this class
    /// links the two, so whoever adds a child must also set its Parent for the upward lookups to
    /// work.
    /// </summary>
    public class PCTreeItem : WorkerThreadObservableCollection<PCTreeItem>, IComparable, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged, unlike the other bindable
        /// members. The constructors and Update reset it to 0.
        /// </summary>
        public int BuildErrorCount { get; set; }
        /// <summary>
        /// Static, so it can be read without an instance; it returns the same constant as the
        /// grayed-out text color.
        /// </summary>
        public static string GrayOutColor
        {
            get { return COLOR_GRAYED; }
        }
        /// <summary>
        /// Resolved lazily from the theme manager on first read and cached per instance in
        /// windowTextKeyBrush. If the theme manager returns null or an empty string, nothing is
        /// kept and the next read asks again. Once a non-empty value is cached, later theme changes
        /// are not seen by this item.
        /// </summary>
        public string DefaultDisplayNameColor {
            get {
                if (string.IsNullOrEmpty(windowTextKeyBrush)) {
                    windowTextKeyBrush = ClientEnvironment.ThemeManager.GetWindowTextString();
                }
                return windowTextKeyBrush;
            }
        }
        /// <summary>
        /// Same lazy per-instance caching as DefaultDisplayNameColor, backed by
        /// contributorNameBrush and filled from the theme manager's contributor color.
        /// </summary>
        public string DefaultContributorNameColor {
            get {
                if (string.IsNullOrEmpty(contributorNameBrush)) {
                    contributorNameBrush = ClientEnvironment.ThemeManager.GetColorStringForConributor();
                }
                return contributorNameBrush;
            }
        }

        /// <summary>
        /// Colors are kept as #AARRGGBB strings rather than brushes, so bindings convert them. The
        /// two lock colors are public, while the others are reached through the properties below.
        /// </summary>
        public const string COLOR_USERLOCK = "#FF0661F0";
        public const string COLOR_TEAMLOCK = "#FFCB6000";
        private const string COLOR_MERGE = "#FF808000";
        private const string COLOR_PORT = "#FF808000";
        private const string COLOR_GRAYED = "#FFA9A9A9";
        /// <summary>
        /// Optional display text; while it is null, GroupAndName falls back to the current name.
        /// </summary>
        private string groupAndName;

        /// <summary>
        /// Public mutable sets of lock entries. Update replaces both with new empty sets, so a
        /// reference kept to an old set no longer reflects this item's locks.
        /// </summary>
        public HashSet<string> UserLocks = new HashSet<string>();
        public HashSet<string> TeamLocks = new HashSet<string>();
        /// <summary>
        /// Per-instance caches for the two default-color getters above.
        /// </summary>
        private string windowTextKeyBrush;
        private string contributorNameBrush;
       
        /// <summary>
        /// Leaves name, parent, handle, cfa and icon null. Type is UNKNOWN, so Wrapper returns null
        /// for such an item until its type is changed.
        /// </summary>
        public PCTreeItem()
        {
            type = PCTreeItemType.UNKNOWN;
            background = DEFAULT;
            // Reading the Default getters here fills their caches, so the theme manager is
            // normally consulted once per new item.
            displayNameColor = DefaultDisplayNameColor;
            contributorNameColor = DefaultContributorNameColor;
            BuildErrorCount = 0;
        }

        public string MergeColor
        {
            get {
                return COLOR_MERGE;
            }
        }
        public string PortColor
        {
            get
            {
                return COLOR_PORT;
            }
        }
        /// <summary>
        /// Returns the stored value when one was set, otherwise the current name; setting null
        /// restores the fallback. Only GroupAndName is announced here, so a later change to Name
        /// raises no GroupAndName event even while the fallback is in use.
        /// </summary>
        public string GroupAndName
        {
            get
            {
                return groupAndName ?? name;
            }
            set
            {
                groupAndName = value;
                OnPropertyChanged("GroupAndName");
            }
        }

        public PCTreeItem(string name, PCTreeItemType type, 
                          PCTreeItem parent, object handle, string cfa)
        {
            // Fields are written directly, so no PropertyChanged events are raised during
            // construction.
            this.name = name;
            this.type = type;
            this.parent = parent;
            this.handle = handle;
            this.cfa = cfa;
            // Runs after handle is stored because, for WORKSPACE, GetDefaultIcon reads the handle
            // field. For example, a WorkspaceSyncDTO with IsStream true yields stream_obj.gif
            // instead of workspace_obj.gif.
            this.icon = GetDefaultIcon(this.type);
            this.background = DEFAULT;
            this.displayNameColor = DefaultDisplayNameColor;
            this.contributorNameColor = DefaultContributorNameColor;
            BuildErrorCount = 0;
        }

        /// <summary>
        /// Convenience overload that computes the icon from the new type with GetDefaultIcon, then
        /// delegates to the six-argument Update.
        /// </summary>
        public void Update(string name, PCTreeItemType type, 
                           PCTreeItem parent, object handle, string cfa)
        {
            Update(name, type, parent, handle, GetDefaultIcon(type), cfa);
        }

        /// <summary>
        /// Reinitializes a reused item. Identity fields take the given values, every decoration
        /// slot is cleared to null, the lock sets are replaced, and background and colors return to
        /// their defaults. Fields are assigned directly, so none of these changes raise
        /// PropertyChanged. Expanded, Selected, StrikeName, LockColor, GroupAndName, IsChecked,
        /// ShowCheck and the child collection are left as they were.
        /// </summary>
        public void Update(string name, PCTreeItemType type, 
                           PCTreeItem parent, object handle, string icon, string cfa)
        {
            this.name = name;
            this.type = type;
            this.parent = parent;
            this.handle = handle;
            this.icon = icon;
            this.cfa = cfa;
            this.underlay = null;
            this.leftFlow2 = null;
            this.leftFlow = null;
            this.rightFlow = null;
            this.rightFlow2 = null;
            this.overlay1 = null;
            this.overlay2 = null;
            this.overlay3 = null;
            this.overlay4 = null;
            this.decorator1 = null;
            this.decorator2 = null;
            this.decorator3 = null;
            this.decorator4 = null;
            this.decorator5 = null;
            this.decorator6 = null;
            this.decorator7 = null;
            this.decorator8 = null;
            this.decorator9 = null;
            this.decorator10 = null;
            // New instances rather than Clear(), so sets handed out earlier keep their previous
            // contents.
            this.UserLocks = new HashSet<string>();
            this.TeamLocks = new HashSet<string>();
            background = DEFAULT;
            this.displayNameColor = DefaultDisplayNameColor;
            this.contributorNameColor = DefaultContributorNameColor;
            BuildErrorCount = 0;
        }

        /// <summary>
        /// Toggles the strike-through name. When StrikeName is null, it stores name and returns
        /// true; otherwise it clears StrikeName, ignores the argument and returns false. For
        /// example, StrikeItem("a") on a fresh item returns true and sets StrikeName to "a"; a
        /// second call StrikeItem("b") returns false and leaves StrikeName null.
        /// </summary>
        public bool StrikeItem(string name)
        {   bool toStrike = (StrikeName == null);
            StrikeName = toStrike ? name : null;
            return toStrike;
        }

        /// <summary>
        /// Maps a node type to a relative image path under images, using backslash separators.
        /// Types without a case, including UNKNOWN, break out of the switch and get null. The
        /// result depends only on the type, except for WORKSPACE, which inspects the handle field,
        /// and PORT_CHANGE_ITEM, which inspects Handle through GetIconForPortZenvoNorem.
        /// </summary>
        private string GetDefaultIcon(PCTreeItemType type)
        {
            switch (type)
            {
                case PCTreeItemType.PENDING_PATCHES:
                    return "images\\pending_patch.gif";
                case PCTreeItemType.PATCH:
                    return "images\\patch_obj.gif";
                case PCTreeItemType.WORKSPACE:
                    // The is test already rejects null; a handle of any other class gets the plain
                    // workspace icon.
                    if (handle != null && handle is WorkspaceSyncDTO) {
                        return (handle as WorkspaceSyncDTO).IsStream ? "images\\stream_obj.gif": "images\\workspace_obj.gif";
                    } else {
                        return "images\\workspace_obj.gif";
                    }
                case PCTreeItemType.COMPONENT:
                    return "images\\compont_obj.gif";
                case PCTreeItemType.INCOMING_SUB_COMPONENT:
                case PCTreeItemType.OUTGOING_SUB_COMPONENT:
                    return "images\\compont_unld_obj.gif";
                case PCTreeItemType.UNRESOLVED:
                    return "images\\pendfold_obj.gif";
                case PCTreeItemType.OUTGOING:
                    return "images\\out_folder_obj.gif";
                case PCTreeItemType.INCOMING:
                    return "images\\in_folder_obj.gif";
                case PCTreeItemType.SUSPENDED:
                    return "images\\suspend_folder.gif";
                case PCTreeItemType.OUTGOING_BASELINE:
                case PCTreeItemType.INCOMING_BASELINE:
                    return "images\\baseline_obj.gif";
                case PCTreeItemType.OUTGOING_CHANGESET:
                case PCTreeItemType.SUSPENDED_CHANGESET:
                case PCTreeItemType.RELATED_CHANGESET:
                    return "images\\change_obj.gif";
                case PCTreeItemType.INCOMING_CHANGESET:
                    return "images\\compchange.gif";
                case PCTreeItemType.PATCH_FOLDER:
                case PCTreeItemType.UNRESOLVED_FOLDER:
                case PCTreeItemType.OUTGOING_FOLDER:
                case PCTreeItemType.INCOMING_FOLDER:
                case PCTreeItemType.SUSPENDED_FOLDER:
                    return "images\\folder_obj.gif";
                case PCTreeItemType.CHANGE_PATCH:
                case PCTreeItemType.LOCALCHANGE:
                case PCTreeItemType.CONFLICT:
                case PCTreeItemType.LOCAL_CONFLICT:
                case PCTreeItemType.CHANGE_OUTGOING:
                case PCTreeItemType.CHANGE_INCOMING:
                case PCTreeItemType.CHANGE_SUSPENDED:
                    return "images\\file_obj.gif";
                case PCTreeItemType.WORKITEM:
                case PCTreeItemType.CHANGE_REQUEST:
                    return "images\\wi_general.gif";
                case PCTreeItemType.OUTGOING_GROUP_DIS:
                    return "images\\outchggroupdis_obj.gif";
                case PCTreeItemType.PORT_FOLDER:
                    return "images\\ports_folder.gif";
                case PCTreeItemType.CURRENT_PORT_FOLDER:
                case PCTreeItemType.PENDING_PORT_FOLDER:
                case PCTreeItemType.PORTED_CHANGES_FOLDER:
                case PCTreeItemType.UNPORTED_CHANGES_FOLDER:
                case PCTreeItemType.ALL_PORT_CHANGES_FOLDER:
                    return "images\\folder_obj.gif";
                case PCTreeItemType.CURRENT_PORT:
                    return "images\\change_obj.gif";
                case PCTreeItemType.PENDING_PORT:
                    return "images\\compchange.gif";
                case PCTreeItemType.PORT_CHANGE_PARENT:
                    return "images\\folder_obj.gif";
                case PCTreeItemType.PORT_CHANGE_ITEM:
                    // File and folder port changes share one node type, so the icon is taken from
                    // the handle.
                    return GetIconForPortZenvoNorem();
                case PCTreeItemType.PORT_CHANGE_DETAIL:
                    return "images\\file_obj.gif";
                default:
                    break;
            }

            return null;
        }
        /// <summary>
        /// Get the icon for a port change item. Since we don't have a proper type for the item
        /// we must examine the target and determine the icon from there.
        /// </summary>
        private string GetIconForPortZenvoNorem()
        {
            // Used whenever Handle is not a PortChangeWrapper.
            var result = "images\\file_obj.gif";

            if (Handle is PortChangeWrapper)
            {
                var wrapper = Handle as PortChangeWrapper;
                // Exact, case-sensitive comparison: only the string "folder" selects the folder
                // icon. Any other value, including null, yields the file icon.
                result = wrapper.VersionableType == "folder" ? "images\\folder_obj.gif" : "images\\file_obj.gif";
            }

            return result;
        }

        /// <summary>
        /// Orders items only by the length of Name: shorter names sort first, and names of equal
        /// length compare as 0 whatever their characters. For example, "abc" and "xyz" compare
        /// equal, while "ab" precedes "abc". The argument is cast directly, so both items need a
        /// non-null Name and the argument must be a PCTreeItem.
        /// </summary>
        public int CompareTo(Object obj)
        {
            PCTreeItem pti = (PCTreeItem)obj;
            if (this.Name.Length < pti.Name.Length)
            {
                return -1;
            }
            else if (this.Name.Length > pti.Name.Length)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The setters from here on store the value and then raise a change through
        /// OnPropertyChanged with a property-name key.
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

        public PCTreeItemType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        public PCTreeItem Parent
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

        public string CFA
        {
            get
            {
                return cfa;
            }
            set
            {
                cfa = value;
                OnPropertyChanged("Cfa");
            }
        }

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
        /// The ten decorator slots hold strings or null. Update clears each one, and each raises
        /// its own change event when set through its property.
        /// </summary>
        public string Decorator1
        {
            get
            {
                return decorator1;
            }
            set
            {
                decorator1 = value;
                OnPropertyChanged("Decorator1");
            }
        }

        public string Decorator2
        {
            get
            {
                return decorator2;
            }
            set
            {
                decorator2 = value;
                OnPropertyChanged("Decorator2");
            }
        }

        public string Decorator3
        {
            get
            {
                return decorator3;
            }
            set
            {
                decorator3 = value;
                OnPropertyChanged("Decorator3");
            }
        }

        public string Decorator4
        {
            get
            {
                return decorator4;
            }
            set
            {
                decorator4 = value;
                OnPropertyChanged("Decorator4");
            }
        }

        public string Decorator5
        {
            get
            {
                return decorator5;
            }
            set
            {
                decorator5 = value;
                OnPropertyChanged("Decorator5");
            }
        }

        public string Decorator6
        {
            get
            {
                return decorator6;
            }
            set
            {
                decorator6 = value;
                OnPropertyChanged("Decorator6");
            }
        }

        public string Decorator7
        {
            get
            {
                return decorator7;
            }
            set
            {
                decorator7 = value;
                OnPropertyChanged("Decorator7");
            }
        }

        public string Decorator8
        {
            get
            {
                return decorator8;
            }
            set
            {
                decorator8 = value;
                OnPropertyChanged("Decorator8");
            }
        }

        public string Decorator9
        {
            get
            {
                return decorator9;
            }
            set
            {
                decorator9 = value;
                OnPropertyChanged("Decorator9");
            }
        }

        public string Decorator10
        {
            get
            {
                return decorator10;
            }
            set
            {
                decorator10 = value;
                OnPropertyChanged("Decorator10");
            }
        }

        /// <summary>
        /// The underlay, flow and overlay slots follow the same pattern and are also cleared by
        /// Update.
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

        public string LeftFlow2
        {
            get
            {
                return leftFlow2;
            }
            set
            {
                leftFlow2 = value;
                OnPropertyChanged("LeftFlow2");
            }
        }

        public string LeftFlow
        {
            get
            {
                return leftFlow;
            }
            set
            {
                leftFlow = value;
                OnPropertyChanged("LeftFlow");
            }
        }

        public string RightFlow
        {
            get
            {
                return rightFlow;
            }
            set
            {
                rightFlow = value;
                OnPropertyChanged("RightFlow");
            }
        }
        public string RightFlow2
        {
            get
            {
                return rightFlow2;
            }
            set
            {
                rightFlow2 = value;
                OnPropertyChanged("RightFlow2");
            }
        }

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

        public string Overlay4
        {
            get
            {
                return overlay4;
            }
            set
            {
                overlay4 = value;
                OnPropertyChanged("Overlay4");
            }
        }

        /// <summary>
        /// Backed by strike; StrikeItem toggles it and returns whether a name was set.
        /// </summary>
        public string StrikeName {
            get
            {
                return strike;
            }
            set
            {
                strike = value;
                OnPropertyChanged("StrikeName");
            }
        }

        /// <summary>
        /// Expanded and Selected are view state that Update leaves untouched.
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

        public bool Selected {
            get {
                return selected;
            }
            set {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }
        /// <summary>
        /// Set to DEFAULT by the constructors and Update; HIGHLIGHTED, declared below, is the other
        /// shared brush.
        /// </summary>
        public Brush Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
                OnPropertyChanged("Background");
            }
        }

        public string DisplayNameColor
        {
            get
            {
                return displayNameColor;
            }
            set
            {
                displayNameColor = value;
                OnPropertyChanged("DisplayNameColor");
            }
        }

        public string ContributorNameColor
        {
            get
            {
                return contributorNameColor;
            }
            set
            {
                contributorNameColor = value;
                OnPropertyChanged("ContributorNameColor");
            }
        }

        /// <summary>
        /// Starts null and is not reset by Update.
        /// </summary>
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
                                        
        /// <summary>
        /// Both brushes are shared by every item. Brushes.Transparent comes already frozen from
        /// WPF, while HIGHLIGHTED is built once, from the SyncViewSameOccurrences color, when the
        /// type is initialized.
        /// </summary>
        public static readonly Brush DEFAULT = System.Windows.Media.Brushes.Transparent;
        public static readonly Brush HIGHLIGHTED = new System.Windows.Media.SolidColorBrush(SyncViewSameOccurrences.GetSameOccurrencesColor());

        /// <summary>
        /// Freezing makes the brush immutable and readable from any thread. The CanFreeze check
        /// matters because Freeze throws for a brush that cannot be frozen.
        /// </summary>
        static PCTreeItem()
        {
            // This type is shared - grumpy performance guidance from Microsoft about sharing a Brush
            if (HIGHLIGHTED.CanFreeze) HIGHLIGHTED.Freeze();
        }

        /// <summary>
        /// Backing fields for the notifying properties above; each starts null, false or default
        /// until a constructor or Update assigns it.
        /// </summary>
        string name;
        PCTreeItemType type;
        PCTreeItem parent;
        object handle;
        string cfa;
        bool expanded = false;
        bool selected = false;
        string icon;
        string decorator1;
        string decorator2;
        string decorator3;
        string decorator4;
        string decorator5;
        string decorator6;
        string decorator7;
        string decorator8;
        string decorator9;
        string decorator10;
        string underlay;
        string leftFlow2;
        string leftFlow;
        string rightFlow;
        string rightFlow2;
        string overlay1;
        string overlay2;
        string overlay3;
        string overlay4;
        string strike;
        Brush background;
        string displayNameColor;
        string contributorNameColor;
        string lockColor;

        #region ---------------------------- INotifyPropertyChanged ---------------------------- 
        
        /// <summary>
        /// Overrides the base event; only this class's OnPropertyChanged raises it. Subscriptions
        /// made through the INotifyPropertyChanged interface are routed to the base event by the
        /// explicit implementation below.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged 
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises the change on the base PropertyChanged, where interface subscribers are attached,
        /// and on this class's PropertyChanged when it has handlers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // One args object is shared by both raises.
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
            // The base event is raised first, so interface subscribers see the change before
            // handlers on the overriding event.
            base.OnPropertyChanged(args);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        #endregion ------------------------- INotifyPropertyChanged -------------------------

        /// <summary>
        /// Builds a new wrapper on every read, chosen by Type; nothing is cached, so each access
        /// repeats the ancestor walks. INCOMING, SUSPENDED, UNKNOWN and types without a case give
        /// null. Most builders need a workspace ancestor, and the component-based ones also need a
        /// component ancestor, both found by FindHandleOfType; if either is missing, the result is
        /// null.
        /// </summary>
        public Wrapper Wrapper {
            get {
                switch (Type) {
                    case PCTreeItemType.WORKSPACE:
                        return GetWorkspaceWrapper();
                    case PCTreeItemType.COMPONENT:
                        return GetComponentWrapper();
                    case PCTreeItemType.INCOMING_SUB_COMPONENT:
                    case  PCTreeItemType.OUTGOING_SUB_COMPONENT:
                        return GetSubComponentAdditionOrRemovalWrapper();
                    case PCTreeItemType.UNRESOLVED:
                        return GetUnresolvedNodeWrapper();
                    case PCTreeItemType.OUTGOING:
                        return GetOutgoingNodeWrapper();
                    case PCTreeItemType.INCOMING:
                        return null;
                    case PCTreeItemType.SUSPENDED:
                        // SUSPENDED breaks out of the switch and reaches the final return null.
                        break;
                    case PCTreeItemType.OUTGOING_CHANGESET:
                        return GetChangeSetWrapper(WrapperContext.OUTGOING_CHANGESET);
                    case PCTreeItemType.INCOMING_CHANGESET:
                        return GetChangeSetWrapper(WrapperContext.INCOMING_CHANGESET);
                    case PCTreeItemType.SUSPENDED_CHANGESET:
                        return GetChangeSetWrapper(WrapperContext.SUSPENDED_CHANGESET);
                    case PCTreeItemType.RELATED_CHANGESET:
                        return GetChangeSetWrapper(WrapperContext.RELATED_CHANGES);
                    case PCTreeItemType.OUTGOING_BASELINE:
                    case PCTreeItemType.INCOMING_BASELINE:
                        return GetBaselineWrapper();
                    case PCTreeItemType.UNRESOLVED_FOLDER:
                        return GetUnresolvedFolderNodeWrapper();
                    case PCTreeItemType.OUTGOING_FOLDER:
                        return GetChangeFolderNodeWrapper(WrapperContext.OUTGOING);
                    case PCTreeItemType.INCOMING_FOLDER:
                        return GetChangeFolderNodeWrapper(WrapperContext.INCOMING);
                    case PCTreeItemType.SUSPENDED_FOLDER:
                        return GetChangeFolderNodeWrapper(WrapperContext.SUSPENDED);
                    case PCTreeItemType.LOCALCHANGE:
                        return GetChangeWrapper(WrapperContext.UNRESOLVED);
                    case PCTreeItemType.CONFLICT:
                        return GetChangeWrapper(WrapperContext.CONFLICT);
                    case PCTreeItemType.LOCAL_CONFLICT:
                        return GetChangeWrapper(WrapperContext.LOCAL_CONFLICT);
                    case PCTreeItemType.CHANGE_OUTGOING:
                        return GetChangeWrapper(WrapperContext.OUTGOING);
                    case PCTreeItemType.CHANGE_INCOMING:
                        return GetChangeWrapper(WrapperContext.INCOMING);
                    case PCTreeItemType.CHANGE_SUSPENDED:
                        return GetChangeWrapper(WrapperContext.SUSPENDED);
                    case PCTreeItemType.WORKITEM:
                        return GetWorkItemWrapper();
                    case PCTreeItemType.CHANGE_REQUEST:
                        return GetChangeRequestWrapper();
                    case PCTreeItemType.PENDING_PORT:
                    case PCTreeItemType.CURRENT_PORT:
                        return GetPortWrapper();
                    case PCTreeItemType.UNKNOWN:
                        return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the nearest WorkspaceSyncDTO on this item or an ancestor and marks the wrapper with
        /// the COMPACT view hint.
        /// </summary>
        private WorkspaceWrapper GetWorkspaceWrapper()
        {
            WorkspaceSyncDTO ws = FindHandleOfType<WorkspaceSyncDTO>();
            if (ws != null) {
                return new WorkspaceWrapper(ws.RepositoryUrl, ws.WorkspaceItemId, ws.WorkspaceName, null, ws, ws.IsStream) {ViewHint = WrapperViewContext.COMPACT};
            } else {
                return null;
            }
        }

        /// <summary>
        /// Needs both a workspace DTO and a component DTO on the path upward; the workspace wrapper
        /// is passed into the component wrapper's constructor.
        /// </summary>
        private ComponentWrapper GetComponentWrapper()
        {
            WorkspaceWrapper wsw = GetWorkspaceWrapper();
            ComponentSyncDTO cs = FindHandleOfType<ComponentSyncDTO>();
            if (cs != null && wsw != null) {
                return new ComponentWrapper(wsw, cs.ComponentItemId, cs.ComponentName, cs) {ViewHint = WrapperViewContext.COMPACT};
            } else {
                return null;
            }
        }

        /// <summary>
        /// Returns null for an inaccessible sub-component even when both DTOs are found. Otherwise
        /// it builds a ComponentWrapper from the SubComponentSyncDTO together with its
        /// not-in-workspace-or-stream flag.
        /// </summary>
        private ComponentWrapper GetSubComponentAdditionOrRemovalWrapper()
        {
            WorkspaceWrapper wsw = GetWorkspaceWrapper();
            SubComponentSyncDTO cs = FindHandleOfType<SubComponentSyncDTO>();
            if (cs != null && wsw != null) {
                bool inaccessible = cs.IsInaccessible;
                bool notInWorkspaceOrStream = cs.IsNotInWorkspaceOrStream;

                if (!inaccessible) {
                    return new ComponentWrapper(wsw, cs.ItemId, cs.Name, cs, inaccessible, true, notInWorkspaceOrStream) {ViewHint = WrapperViewContext.COMPACT};
                }
            }
            return null;
        }

        /// <summary>
        /// Both node wrappers depend only on the component chain and this item's CFA.
        /// </summary>
        private PcUnresolvedNodeWrapper GetUnresolvedNodeWrapper()
        {
            ComponentWrapper cw = GetComponentWrapper();
            if (cw != null) {
                return new PcUnresolvedNodeWrapper(cw, CFA);
            }

            return null;
        }

        private PcOutgoingNodeWrapper GetOutgoingNodeWrapper()
        {
            ComponentWrapper cw = GetComponentWrapper();
            if (cw != null) {
                return new PcOutgoingNodeWrapper(cw, this.CFA);
            }

            return null;
        }

        /// <summary>
        /// Copies each work item reference from the DTO into a WorkItemDataInChangeset, with the
        /// label becoming Summary. A null or empty WorkItems array gives an empty list, never null.
        /// </summary>
        private ChangeSetWrapper GetChangeSetWrapper(WrapperContext contextHint)
        {
            ComponentWrapper cw = GetComponentWrapper();
            ChangeSetSyncDTO cs = FindHandleOfType<ChangeSetSyncDTO>();
            if (cs != null && cw != null) {
                List<WorkItemDataInChangeset> workItems = new List<WorkItemDataInChangeset>();
                if (cs.WorkItems != null && cs.WorkItems.Length > 0) {
                    foreach (var wid in cs.WorkItems) {
                        WorkItemDataInChangeset wi = new WorkItemDataInChangeset();
                        wi.Summary = wid.Label;
                        wi.Id = wid.Id;
                        wi.WorkItemItemId = wid.WorkItemItemId;
                        workItems.Add(wi);
                    }
                }
                // The constructor receives RELATED_CHANGES as its context argument; the
                // initializer then sets ContextHint to the caller's contextHint.
                ChangeSetWrapper csw = new ChangeSetWrapper(cw, cs.ChangeSetItemId, cs.ChangeSetComment, cs.AuthorContributorItemId, cs.AuthorContributorName, cs.LastChangeFormattedDate, null, WrapperContext.RELATED_CHANGES, workItems) {ContextHint = contextHint, ViewHint = WrapperViewContext.COMPACT};
                return csw;
            } else {
                return null;
            }
        }

        private BaselineWrapper GetBaselineWrapper()
        {
            ComponentWrapper cw = GetComponentWrapper();
            BaselineSyncDTO bs = FindHandleOfType<BaselineSyncDTO>();

            if (bs != null && cw != null) {
                return new BaselineWrapper(cw, bs.BaselineId, bs.BaselineItemId, bs.BaselineName, null, bs);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Unlike the other builders, reads Handle on this item only, not on its ancestors. It
        /// returns null unless this node itself holds an UnresolvedFolderSyncDTO.
        /// </summary>
        private PcUnresolvedFolderNodeWrapper GetUnresolvedFolderNodeWrapper()
        {
            ComponentWrapper cw = GetComponentWrapper();
            UnresolvedFolderSyncDTO ufs = this.Handle as UnresolvedFolderSyncDTO;
            if (cw != null && ufs != null) {
                PcUnresolvedFolderNodeWrapper ufnw = new PcUnresolvedFolderNodeWrapper(cw, ufs, this.CFA) {ContextHint = WrapperContext.UNRESOLVED};
                return ufnw;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Reuses the change-set builder with the same context, so a folder gets a wrapper only
        /// when a ChangeSetSyncDTO and a component are found above it. The folder DTO comes from
        /// this item's own Handle through an as-cast.
        /// </summary>
        private PcChangeFolderNodeWrapper GetChangeFolderNodeWrapper(WrapperContext contextHint)
        {
            ChangeSetWrapper csw = GetChangeSetWrapper(contextHint);
            if (csw != null) {
                ChangeFolderSyncDTO cfs = this.Handle as ChangeFolderSyncDTO;
                PcChangeFolderNodeWrapper cfnw = new PcChangeFolderNodeWrapper(csw, cfs) {ContextHint = contextHint};
                return cfnw;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Picks the wrapper class from the handle's DTO class and, within that class, from
        /// FilesystemClient's file and symbolic-link tests, with folder as the fallback. The state
        /// id passed for files differs per DTO: the target state for local changes, the original
        /// selected contributor state for conflicts, the proposed contributor state for local
        /// conflicts, and the before state for changes.
        /// </summary>
        private Wrapper GetChangeWrapper(WrapperContext contextHint)
        {
            ComponentWrapper cw = GetComponentWrapper();
            if (cw != null && Handle != null) {
                Wrapper w = null;
                if (Handle is LocalChangeSyncDTO) {
                    LocalChangeSyncDTO lc = Handle as LocalChangeSyncDTO;
                    if (FilesystemClient.IsFile(lc)) {
                        w = new FileItemWrapper(cw, lc.TargetVersionableItemId, lc.Name, lc.TargetVersionableStateId, lc);
                    } else if (FilesystemClient.IsSymLink(lc)) {
                        w = new SymbolicLinkItemWrapper(cw, lc.TargetVersionableItemId, lc.Name, null, lc);
                    } else {
                        w = new FolderWrapper(cw, lc.TargetVersionableItemId, null, lc);
                    }

                } else if (Handle is ConflictSyncDTO) {
                    ConflictSyncDTO cs = Handle as ConflictSyncDTO;
                    if (FilesystemClient.IsFile(cs)) {
                        w = new FileItemWrapper(cw, cs.VersionableItemId, cs.Name, cs.OriginalSelectedContributorVersionableStateId, cs);
                    } else if (FilesystemClient.IsSymLink(cs)) {
                        w = new SymbolicLinkItemWrapper(cw, cs.VersionableItemId, cs.Name, null, cs);
                    } else {
                        w = new FolderWrapper(cw, cs.VersionableItemId, null, cs);
                    }

                } else if (Handle is LocalConflictSyncDTO) {
                    LocalConflictSyncDTO cs = Handle as LocalConflictSyncDTO;
                    if (FilesystemClient.IsFile(cs)) {
                        w = new FileItemWrapper(cw, cs.VersionableItemId, cs.Name, cs.ProposedContributorVersionableStateId, cs);
                    } else if (FilesystemClient.IsSymLink(cs)) {
                        w = new SymbolicLinkItemWrapper(cw, cs.VersionableItemId, cs.Name, null, cs);
                    } else {
                        w = new FolderWrapper(cw, cs.VersionableItemId, null, cs);
                    }

                } else if (Handle is ChangeSyncDTO) {
                    ChangeSyncDTO cs = Handle as ChangeSyncDTO;
                    if (FilesystemClient.IsFile(cs)) {
                        w = new FileItemWrapper(cw, cs.VersionableItemId, cs.VersionableName, cs.BeforeStateId, cs);
                    } else if (FilesystemClient.IsSymLink(cs)) {
                        w = new SymbolicLinkItemWrapper(cw, cs.VersionableItemId, cs.VersionableName, null, cs);
                    } else {
                        w = new FolderWrapper(cw, cs.VersionableItemId, null, cs);
                    }
                }
                // The context and view hints are applied once, after whichever branch produced the
                // wrapper.
                w.ContextHint = contextHint;
                w.ViewHint = WrapperViewContext.COMPACT;
                return w;

            } else {
                return null;
            }
        }

        /// <summary>
        /// Requires a WorkItemSyncDTO and a component. The change-set wrapper is passed even when
        /// it is null, for example for a work item with no change set above it.
        /// </summary>
        private PcWorkItemWrapper GetWorkItemWrapper()
        {
            ComponentWrapper cw = GetComponentWrapper();
            ChangeSetWrapper csw = GetChangeSetWrapper(WrapperContext.WORKITEM);
            WorkItemSyncDTO wis = FindHandleOfType<WorkItemSyncDTO>();
            if (wis != null && cw != null) {
                PcWorkItemWrapper wiw = new PcWorkItemWrapper(cw, csw, wis, this.CFA);
                return wiw;
            } else {
                return null;
            }

        }

        /// <summary>
        /// Only the OslcLinkDTO is required; the change-set wrapper may be null here.
        /// </summary>
        private PcChangeRequestWrapper GetChangeRequestWrapper()
        {
            ChangeSetWrapper csw = GetChangeSetWrapper(WrapperContext.WORKITEM);
            OslcLinkDTO ocs = FindHandleOfType<OslcLinkDTO>();
            if (ocs != null) {
                PcChangeRequestWrapper crw = new PcChangeRequestWrapper(csw, ocs);
                return crw;
            } else {
                return null;
            }
        }
        /// <summary>
        /// For port nodes the handle already is the wrapper, so it is returned as is. A handle of
        /// another class yields null through the as-cast.
        /// </summary>
        private PortWrapper GetPortWrapper()
        {
            PortWrapper pw =null;
            if (type == PCTreeItemType.CURRENT_PORT)
            {
                pw = this.Handle as CurrentPortWrapper;
            }
            else if (type == PCTreeItemType.PENDING_PORT)
            {
                pw = this.Handle as PortWrapper;
            }
            return pw;
        }
        /// <summary>
        /// Joins the handle's repository-relative path with the copy file area from SyncCache to
        /// form an operating-system path. It returns null when there is no copy file area or when
        /// ResilientPath rejects the relative path.
        /// </summary>
        private string GetFileAbsolutePath(object handle)
        {
            string path = GetFileRelativePath(handle);
            var cfaFileArea = SyncCache.Instance.GetCopyFileArea();
            if (string.IsNullOrEmpty(cfaFileArea)) { return null; }
            if (!ResilientPath.ValidateRepositoryPath(path))
            {
                return null;
            }
            return FilesystemClient.DefaultInstance.GetOSPath(cfaFileArea, path, null);
        }

        /// <summary>
        /// Each DTO kind exposes its path under a different member: Path for local changes and
        /// PathHint for the others. Any other handle, or null, gives null.
        /// </summary>
        private string GetFileRelativePath(object handle)
        {
            if (handle == null) {
                return null;
            }
            if (handle is LocalChangeSyncDTO) {
                return (handle as LocalChangeSyncDTO).Path;
            } else if (handle is ConflictSyncDTO) {
                return (handle as ConflictSyncDTO).PathHint;
            } else if (handle is LocalConflictSyncDTO) {
                return (handle as LocalConflictSyncDTO).PathHint;
            } else if (handle is ChangeSyncDTO) {
                return (handle as ChangeSyncDTO).PathHint;
            }
            return null;
        }

        /// <summary>
        /// Starts with this item itself, so a node whose type is targetType returns itself;
        /// otherwise it climbs Parent links and returns null past the root. For example, a
        /// CHANGE_OUTGOING node under OUTGOING_CHANGESET under COMPONENT, asked for COMPONENT,
        /// returns its grandparent.
        /// </summary>
        public PCTreeItem FindParent(PCTreeItemType targetType)
        {
            PCTreeItem item = this;
            while (item != null && item.Type != targetType) {
                item = item.Parent;
            }
            return item;
        }

        /// <summary>
        /// Same upward walk, but it matches on the runtime class of Handle, so a subclass of T also
        /// matches. A null handle never matches, because IsInstanceOfType(null) is false.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            Type targetType = typeof(T);
            PCTreeItem item = this;
            while (item != null && !targetType.IsInstanceOfType(item.Handle)) {
                item = item.Parent;
            }
            // The cast cannot fail, since the loop stops only on a handle that is an instance of T
            // or when it runs out of items.
            return (item == null ? (T)null : (T)item.Handle);
        }

        /// <summary>
        /// Collects the nearest T handle for each item and drops duplicates by T's own equality
        /// through a HashSet. For example, several items under one workspace contribute that
        /// workspace's DTO once. The list order follows the set's enumeration, not the input order.
        /// </summary>
        public static List<T> FindHandleOfType<T>(ICollection<PCTreeItem> treeItems) where T : class
        {
            HashSet<T> result = new HashSet<T>();
            foreach (PCTreeItem item in treeItems) {
                T handle = item.FindHandleOfType<T>();
                if (handle != null) {
                    result.Add(handle);
                }
            }
            return new List<T>(result);
        }

        /// <summary>
        /// Converts the node into an artifact by recursion: most branches find a typed ancestor
        /// with FindParent and call ToArtifact on it. The chain ends at a WORKSPACE or PATCH node,
        /// which needs only its own handle and cfa. For example, CHANGE_INCOMING builds on the
        /// INCOMING_CHANGESET artifact, which builds on the COMPONENT artifact, which builds on the
        /// WORKSPACE artifact. Types without a branch, and a WORKITEM with no change-set ancestor,
        /// return null.
        /// </summary>
        public PendingChangesArtifact ToArtifact()
        {
            if (Type == PCTreeItemType.PENDING_PATCHES) {
                PendingPatchesDTO dto = Handle as PendingPatchesDTO;
                return new PendingPatchesArtifact(cfa, new List<ChangeSetSyncDTO>(dto.Patches));
            } else if (Type == PCTreeItemType.PATCH) {
                ChangeSetSyncDTO ch = Handle as ChangeSetSyncDTO;
                return new PatchArtifact(cfa, ch);
            } else if (Type == PCTreeItemType.PATCH_FOLDER) {
                ChangeFolderSyncDTO item = Handle as ChangeFolderSyncDTO;
                // FindParent begins at this item, but a PATCH_FOLDER is never itself PATCH, so the
                // nearest PATCH ancestor supplies the parent artifact.
                return new PatchFolderArtifact(FindParent(PCTreeItemType.PATCH).ToArtifact() as PatchArtifact, new List<ChangeSyncDTO>(item.Changes));
            } else if (Type == PCTreeItemType.CHANGE_PATCH) {
                ChangeSyncDTO item = Handle as ChangeSyncDTO;
                return new PatchChangeArtifact(FindParent(PCTreeItemType.PATCH).ToArtifact() as PatchArtifact, item);
            } else if (Type == PCTreeItemType.WORKSPACE) {
                WorkspaceSyncDTO ws = Handle as WorkspaceSyncDTO;
                return new WorkspaceArtifact(cfa, ws);
            } else if (Type == PCTreeItemType.COMPONENT || Type == PCTreeItemType.UNRESOLVED || Type == PCTreeItemType.OUTGOING || Type == PCTreeItemType.OUTGOING_GROUP_DIS || Type == PCTreeItemType.INCOMING || Type == PCTreeItemType.SUSPENDED) {
                // The component DTO is taken from the nearest item upward that holds one, so these
                // grouping nodes produce an artifact for their enclosing component.
                ComponentSyncDTO comp = FindHandleOfType<ComponentSyncDTO>();
                return new ComponentArtifact(FindParent(PCTreeItemType.WORKSPACE).ToArtifact() as WorkspaceArtifact, comp);
            } else if (Type == PCTreeItemType.OUTGOING_BASELINE) {
                BaselineSyncDTO baseline = Handle as BaselineSyncDTO;
                return new BaselineArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, baseline, ArtifactStatus.OUTGOING);
            } else if (Type == PCTreeItemType.INCOMING_BASELINE) {
                BaselineSyncDTO baseline = Handle as BaselineSyncDTO;
                return new BaselineArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, baseline, ArtifactStatus.INCOMING);
            } else if (Type == PCTreeItemType.OUTGOING_CHANGESET) {
                ChangeSetSyncDTO changeset = Handle as ChangeSetSyncDTO;
                return new ChangeSetArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, changeset, ArtifactStatus.OUTGOING);
            } else if (Type == PCTreeItemType.INCOMING_CHANGESET) {
                ChangeSetSyncDTO changeset = Handle as ChangeSetSyncDTO;
                return new ChangeSetArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, changeset, ArtifactStatus.INCOMING);
            } else if (Type == PCTreeItemType.SUSPENDED_CHANGESET) {
                ChangeSetSyncDTO changeset = Handle as ChangeSetSyncDTO;
                return new ChangeSetArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, changeset, ArtifactStatus.SUSPENDED);
            } else if (Type == PCTreeItemType.RELATED_CHANGESET) {
                ChangeSetSyncDTO changeset = Handle as ChangeSetSyncDTO;
                // Related change sets are reported with OUTGOING status.
                return new ChangeSetArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, changeset, ArtifactStatus.OUTGOING);
            } else if (Type == PCTreeItemType.UNRESOLVED_FOLDER) {
                UnresolvedFolderSyncDTO item = Handle as UnresolvedFolderSyncDTO;
                PCTreeItem component = FindParent(PCTreeItemType.COMPONENT);
                // Each of the three arrays is copied only when present; a missing array stays null
                // rather than becoming an empty list.
                List<LocalChangeSyncDTO> localChanges = null;
                if (item.LocalChanges != null) {
                    localChanges = new List<LocalChangeSyncDTO>(item.LocalChanges);
                }
                List<ConflictSyncDTO> conflicts = null;
                if (item.Conflicts != null) {
                    conflicts = new List<ConflictSyncDTO>(item.Conflicts);
                }
                List<LocalConflictSyncDTO> localConflicts = null;
                if (item.LocalConflicts != null) {
                    localConflicts = new List<LocalConflictSyncDTO>(item.LocalConflicts);
                }
                return new UnresolvedFolderArtifact(component.ToArtifact() as ComponentArtifact, localChanges, conflicts, localConflicts);
            } else if (Type == PCTreeItemType.OUTGOING_FOLDER) {
                ChangeFolderSyncDTO item = Handle as ChangeFolderSyncDTO;
                return new ChangeFolderArtifact(FindParent(PCTreeItemType.OUTGOING_CHANGESET).ToArtifact() as ChangeSetArtifact, new List<ChangeSyncDTO>(item.Changes));
            } else if (Type == PCTreeItemType.INCOMING_FOLDER) {
                ChangeFolderSyncDTO item = Handle as ChangeFolderSyncDTO;
                return new ChangeFolderArtifact(FindParent(PCTreeItemType.INCOMING_CHANGESET).ToArtifact() as ChangeSetArtifact, new List<ChangeSyncDTO>(item.Changes));
            } else if (Type == PCTreeItemType.SUSPENDED_FOLDER) {
                ChangeFolderSyncDTO item = Handle as ChangeFolderSyncDTO;
                return new ChangeFolderArtifact(FindParent(PCTreeItemType.SUSPENDED_CHANGESET).ToArtifact() as ChangeSetArtifact, new List<ChangeSyncDTO>(item.Changes));
            } else if (Type == PCTreeItemType.LOCALCHANGE) {
                LocalChangeSyncDTO item = Handle as LocalChangeSyncDTO;
                return new LocalChangeArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, item);
            } else if (Type == PCTreeItemType.CONFLICT) {
                ConflictSyncDTO item = Handle as ConflictSyncDTO;
                return new ConflictArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, item);
            } else if (Type == PCTreeItemType.LOCAL_CONFLICT) {
                LocalConflictSyncDTO item = Handle as LocalConflictSyncDTO;
                return new LocalConflictArtifact(FindParent(PCTreeItemType.COMPONENT).ToArtifact() as ComponentArtifact, item);
            } else if (Type == PCTreeItemType.CHANGE_OUTGOING) {
                ChangeSyncDTO item = Handle as ChangeSyncDTO;
                return new ChangeArtifact(FindParent(PCTreeItemType.OUTGOING_CHANGESET).ToArtifact() as ChangeSetArtifact, item);
            } else if (Type == PCTreeItemType.CHANGE_INCOMING) {
                ChangeSyncDTO item = Handle as ChangeSyncDTO;
                return new ChangeArtifact(FindParent(PCTreeItemType.INCOMING_CHANGESET).ToArtifact() as ChangeSetArtifact, item);
            } else if (Type == PCTreeItemType.OUTGOING_SUB_COMPONENT) {
                SubComponentSyncDTO item = Handle as SubComponentSyncDTO;
                return new ChangeSubComponentArtifact(FindParent(PCTreeItemType.OUTGOING_CHANGESET).ToArtifact() as ChangeSetArtifact, item);
            } else if (Type == PCTreeItemType.INCOMING_SUB_COMPONENT) {
                SubComponentSyncDTO item = Handle as SubComponentSyncDTO;
                return new ChangeSubComponentArtifact(FindParent(PCTreeItemType.INCOMING_CHANGESET).ToArtifact() as ChangeSetArtifact, item);
            } else if (Type == PCTreeItemType.CHANGE_SUSPENDED) {
                ChangeSyncDTO item = Handle as ChangeSyncDTO;
                return new ChangeArtifact(FindParent(PCTreeItemType.SUSPENDED_CHANGESET).ToArtifact() as ChangeSetArtifact, item);
            } else if (Type == PCTreeItemType.WORKITEM) {
                WorkItemSyncDTO item = Handle as WorkItemSyncDTO;
                // A work item may sit under an outgoing, incoming or suspended change set; they
                // are tried in that order, and the first one found is used.
                PCTreeItem parent = FindParent(PCTreeItemType.OUTGOING_CHANGESET);
                if (parent == null) {
                    parent = FindParent(PCTreeItemType.INCOMING_CHANGESET);
                }
                if (parent == null) {
                    parent = FindParent(PCTreeItemType.SUSPENDED_CHANGESET);
                }
                if (parent != null) {
                    return new WorkItemArtifact(parent.ToArtifact() as ChangeSetArtifact, item);
                }
            } else if (Type == PCTreeItemType.PORT_CHANGE_ITEM && Handle is PortChangeWrapper) {
                var portChangeWrapper = Handle as PortChangeWrapper;
                return new PortVersionableChangeArtifact(CFA, portChangeWrapper);
            } else if (Type == PCTreeItemType.PORT_CHANGE_DETAIL && Handle is ChangeDetailWrapper) {
                var changeDetailWrapper = Handle as ChangeDetailWrapper;
                return new PortChangeDetailArtifact(CFA, changeDetailWrapper);
            }
            return null;
        }

        /// <summary>
        /// Returns a new list copied from the current children on each read; adding to or removing
        /// from it does not change the tree.
        /// </summary>
        public IList<PCTreeItem> SubItems {
            get {
                IList<PCTreeItem> subItems = new List<PCTreeItem>();
                foreach (PCTreeItem item in this.Items) {
                    subItems.Add(item);
                }

                return subItems;
            }
        }
        /// <summary>
        /// Check state for a checkbox view, announced as IsChecked when set.
        /// </summary>
        private bool isChecked;
        public bool IsChecked {
            get {
                return this.isChecked;
            }
            set {
                this.isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Auto-property without change notification, unlike IsChecked.
        /// </summary>
        public bool ShowCheck {
            get;
            set;
        }   
    }
}
