/*
 * Represents one node of a search-result tree whose children are nodes of the same type, because
 * the class is itself an observable collection of ResultViewTreeItem. Each node holds a name, a
 * type, a parent link, an opaque handle and a set of display strings and brushes, and setting any
 * of these through its property raises PropertyChanged so a bound view can redraw. The constructor
 * and Update assign the fields directly and raise no notifications, so a node can be filled or
 * reused before it is shown. The Wrapper property turns the handle into a workspace, change set or
 * work item wrapper tagged with the SearchWorkItemScmList view hint, which the change set menu
 * contribution reads to choose its menu items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.ui.wrappers;
using ChangeSetDisplayItem = com.ibm.team.scm.workitem.ChangeSetDisplayItem;
using System.Windows.Media;
using ColorTranslator = System.Drawing.ColorTranslator;
using SystemColors = System.Drawing.SystemColors;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    public class ResultViewTreeItem : WorkerThreadObservableCollection<ResultViewTreeItem>, IComparable, INotifyPropertyChanged, ISearchResultObject
    {
        /// <summary>
        /// Colors are hex strings in #AARRGGBB form; LockColor picks between the first two, and
        /// MergeColor always returns the third.
        /// </summary>
        private const string COLOR_USERLOCK = "#FF0661F0";
        private const string COLOR_TEAMLOCK = "#FFCB6000";
        private const string COLOR_MERGE = "#FF808000";

        private string name;
        private ResultTreeItemType type;
        private ResultViewTreeItem parent;
        /// <summary>
        /// Opaque object behind the node; its runtime type, together with Type, decides which
        /// wrapper, if any, Wrapper can build.
        /// </summary>
        private object handle;
        private string cfa;
        private bool expanded;
        private bool selected;
        private Uri icon;
        private string decorator1;
        private string decorator2;
        private string decorator3;
        private string decorator4;
        private string decorator5;
        private string decorator6;
        private string underlay;
        private string leftFlow;
        private string rightFlow;
        private string overlay1;
        private string overlay2;
        private string overlay3;
        private string overlay4;
        private string strike;
        /// <summary>
        /// Starts as DEFAULT (transparent) and is reset to it by Update; HIGHLIGHTED, declared at
        /// the end of the class, is the other shared brush.
        /// </summary>
        private Brush background;
        private string displayNameColor;
        private string repoUrl;

        public int BuildErrorCount { get; set; }
        /// <summary>
        /// Converted to an HTML-style color string from the system window text color on every read,
        /// not captured once.
        /// </summary>
        public string DefaultDisplayNameColor { get { return ColorTranslator.ToHtml(SystemColors.WindowText); } }
        /// <summary>
        /// Team locks take precedence: with any entry in TeamLocks the team color is returned,
        /// otherwise the user color, even when UserLocks is empty too.
        /// </summary>
        public string LockColor { get { return (TeamLocks.Count > 0) ? COLOR_TEAMLOCK : COLOR_USERLOCK; } }
        public string MergeColor { get { return COLOR_MERGE; } }
        /// <summary>
        /// Public mutable sets that Update replaces with new empty sets, so a caller still holding
        /// an old set keeps its old contents.
        /// </summary>
        public HashSet<string> UserLocks = new HashSet<string>();
        public HashSet<string> TeamLocks = new HashSet<string>();

        /// <summary>
        /// Sets the default icon for the type, the transparent background and the default name
        /// color; CFA stays null until Update or the CFA setter supplies it. Fields are assigned
        /// directly, so no PropertyChanged is raised. DEFAULT is a static readonly field,
        /// initialised before any instance is built, so it is already set here even though it is
        /// declared below.
        /// </summary>
        public ResultViewTreeItem(String name, ResultTreeItemType type, ResultViewTreeItem parent, object handle, string repoUrl)
        {
            this.name = name;
            this.type = type;
            this.parent = parent;
            this.handle = handle;
            this.repoUrl = repoUrl;

            this.icon = GetDefaultIcon(this.type);
            this.background = DEFAULT;
            this.displayNameColor = DefaultDisplayNameColor;
            this.BuildErrorCount = 0;
        }

        /// <summary>
        /// Reuses an existing node for new content: overwrites the identity fields, recomputes the
        /// icon from the new type and clears every underlay, flow, overlay and decorator string,
        /// both lock sets, the background, the name color and the build error count. StrikeName,
        /// Expanded, Selected and the repository URL keep their values. Because the fields are
        /// assigned directly, this method sends no change notifications to bound views.
        /// </summary>
        public void Update(string name, ResultTreeItemType type, ResultViewTreeItem parent, object handle, string cfa)
        {
            this.name = name;
            this.type = type;
            this.parent = parent;
            this.handle = handle;
            this.cfa = cfa;

            this.icon = GetDefaultIcon(this.type);
            this.underlay = null;
            this.leftFlow = null;
            this.rightFlow = null;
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
            this.UserLocks = new HashSet<string>();
            this.TeamLocks = new HashSet<string>();
            this.background = DEFAULT;
            this.displayNameColor = DefaultDisplayNameColor;
            this.BuildErrorCount = 0;
        }

        /// <summary>
        /// Toggles the strike-through: when StrikeName is null it is set to the given name and true
        /// is returned; otherwise it is cleared to null, whatever name is passed, and false is
        /// returned. Example: StrikeItem("a") then StrikeItem("b") returns true then false and
        /// leaves StrikeName null.
        /// </summary>
        public bool StrikeItem(string name)
        {
            bool a = (this.StrikeName == null);
            this.StrikeName = a ? name : null;
            return a;
        }

        /// <summary>
        /// Maps the item type to an image URI from FilesystemImageCollection; included and excluded
        /// folders share the folder image, and any type not listed gets a null icon.
        /// </summary>
        private Uri GetDefaultIcon(ResultTreeItemType type)
        {
            switch (type)
            {
            case ResultTreeItemType.STREAM:
                return FilesystemImageCollection.GetImageUri("images\\stream_obj.gif");
            case ResultTreeItemType.WORKSPACE:
                return FilesystemImageCollection.GetImageUri("images\\workspace_obj.gif");
            case ResultTreeItemType.COMPONENT:
                return FilesystemImageCollection.GetImageUri("images\\compont_obj.gif");
            case ResultTreeItemType.BASELINE_SET:
                return FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
            case ResultTreeItemType.BASELINE:
                return FilesystemImageCollection.GetImageUri("images\\baseline_obj.gif");
            case ResultTreeItemType.CHANGESET:
                return FilesystemImageCollection.GetImageUri("images\\change_obj.gif");
            case ResultTreeItemType.INCLUDED_FOLDER:
            case ResultTreeItemType.EXCLUDED_FOLDER:
                return FilesystemImageCollection.GetImageUri("images\\folder_obj.gif");
            case ResultTreeItemType.WORKITEM:
                return FilesystemImageCollection.GetImageUri ("images\\wi_general.gif");
            default:
                return null;
            }
        }

        /// <summary>
        /// Orders items by the length of Name only, so "abc" and "xyz" compare as equal (0) and
        /// "ab" sorts before "abc". The argument is cast directly, so an object that is not a
        /// ResultViewTreeItem raises InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            ResultViewTreeItem otherItem = (ResultViewTreeItem)obj;
            if (this.Name.Length < otherItem.Name.Length)
            {
                return -1;
            }
            else if (this.Name.Length == otherItem.Name.Length)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Each setter from here on stores the value and raises PropertyChanged with a property
        /// name string, even when the new value equals the old one.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        public ResultTreeItemType Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                OnPropertyChanged("Type");
            }
        }

        public ResultViewTreeItem Parent
        {
            get { return this.parent; }
            set
            {
                this.parent = value;
                OnPropertyChanged("Parent");
            }
        }

        public object Handle
        {
            get { return this.handle; }
            set
            {
                this.handle = value;
                OnPropertyChanged("Handle");
            }
        }

        public string CFA
        {
            get { return this.cfa; }
            set
            {
                this.cfa = value;
                OnPropertyChanged("Cfa");
            }
        }

        public Uri Icon
        {
            get { return this.icon; }
            set
            {
                this.icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string Decorator1
        {
            get { return this.decorator1; }
            set
            {
                this.decorator1 = value;
                OnPropertyChanged("Decorator1");
            }
        }

        public string Decorator2
        {
            get { return this.decorator2; }
            set
            {
                this.decorator2 = value;
                OnPropertyChanged("Decorator2");
            }
        }

        public string Decorator3
        {
            get { return this.decorator3; }
            set
            {
                this.decorator3 = value;
                OnPropertyChanged("Decorator3");
            }
        }

        public string Decorator4
        {
            get { return this.decorator4; }
            set
            {
                this.decorator4 = value;
                OnPropertyChanged("Decorator4");
            }
        }

        public string Decorator5
        {
            get { return this.decorator5; }
            set
            {
                this.decorator5 = value;
                OnPropertyChanged("Decorator5");
            }
        }

        public string Decorator6
        {
            get { return this.decorator6; }
            set
            {
                this.decorator6 = value;
                OnPropertyChanged("Decorator6");
            }
        }

        public string Underlay
        {
            get { return this.underlay; }
            set
            {
                this.underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        public string LeftFlow
        {
          get { return this.leftFlow; }
          set
          {
              this.leftFlow = value;
              OnPropertyChanged("LeftFlow");
          }
        }

        public string RightFlow
        {
            get { return this.rightFlow; }
            set
            {
                this.rightFlow = value;
                OnPropertyChanged("RightFlow");
            }
        }

        public string Overlay1
        {
            get { return this.overlay1; }
            set
            {
                this.overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        public string Overlay2
        {
            get { return this.overlay2; }
            set
            {
                this.overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }

        public string Overlay3
        {
            get { return this.overlay3; }
            set
            {
                this.overlay3 = value;
                OnPropertyChanged("Overlay3");
            }
        }

        public string Overlay4
        {
            get { return this.overlay4; }
            set
            {
                this.overlay4 = value;
                OnPropertyChanged("Overlay4");
            }
        }

        /// <summary>
        /// Written by StrikeItem, which sets a name or clears it to null to remove the strike.
        /// </summary>
        public string StrikeName
        {
            get { return this.strike; }
            set
            {
                this.strike = value;
                OnPropertyChanged("StrikeName");
            }
        }

        public bool Expanded
        {
            get { return this.expanded; }
            set
            {
                this.expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        public bool Selected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public Brush Background
        {
            get { return this.background; }
            set
            {
                this.background = value;
                OnPropertyChanged("Background");
            }
        }

        public string DisplayNameColor
        {
            get { return this.displayNameColor; }
            set
            {
                this.displayNameColor = value;
                OnPropertyChanged("DisplayNameColor");
            }
        }

        /// <summary>
        /// Overrides the protected event inherited from the base collection; the explicit interface
        /// implementation below forwards subscriptions made through INotifyPropertyChanged to this
        /// event, so OnPropertyChanged reaches those subscribers.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove { this.PropertyChanged -= value; }
        }

        /// <summary>
        /// The null check skips raising the event when nobody has subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Builds a new wrapper on every read, chosen by Type: streams and workspaces go to
        /// GetWorkspaceWrapper, baseline sets to GetSnapshotWrapper, change sets to
        /// GetChangeSetWrapper with the default context hint, and work items to GetWorkItemWrapper.
        /// Components, baselines, folders and any other type give null, and each helper also
        /// returns null when the handle has the wrong runtime type.
        /// </summary>
        public Wrapper Wrapper
        {
            get
            {
                switch (Type)
                {
                    case ResultTreeItemType.STREAM:
                    case ResultTreeItemType.WORKSPACE:
                        return GetWorkspaceWrapper();
                    case ResultTreeItemType.BASELINE_SET:
                        return GetSnapshotWrapper();
                    case ResultTreeItemType.CHANGESET:
                        return GetChangeSetWrapper(WrapperContext.Default);
                    case ResultTreeItemType.WORKITEM:
                        return GetWorkItemWrapper();
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Needs the handle to be a TargetListViewItem; the wrapper's last argument is true only
        /// when the workspace object's input type is STREAM, so that flag comes from the target
        /// object rather than from this node's Type.
        /// </summary>
        private WorkspaceWrapper GetWorkspaceWrapper()
        {
            TargetListViewItem theItem = handle as TargetListViewItem;
            if (theItem != null)
            {
                WorkspaceWrapper wrapper = new WorkspaceWrapper(repoUrl, theItem.WorkspaceObject.ItemId, theItem.WorkspaceObject.Label, null, null, (theItem.WorkspaceObject.TargetInputType == ResultTreeItemType.STREAM));
                wrapper.ViewHint = WrapperViewContext.SearchWorkItemScmList;
                return wrapper;
            }
            return null;
        }

        private SnapshotWrapper GetSnapshotWrapper()
        {
            return null;
        }


        /// <summary>
        /// Accepts two handle shapes. A ChangeSetDTO yields a wrapper carrying only the repository
        /// URL and the change set item id, with empty strings and nulls elsewhere; a
        /// ChangeSetDisplayItem yields a wrapper with component, comment, contributor and date. Any
        /// other handle returns null. Both shapes get the passed context hint and the
        /// SearchWorkItemScmList view hint.
        /// </summary>
        private ChangeSetWrapper GetChangeSetWrapper(com.ibm.team.foundation.core.wrappers.WrapperContext contextHint)
        {
            if (this.handle is filesystem.rest.client.core.ChangeSetDTO)
            {
                filesystem.rest.client.core.ChangeSetDTO csDTO = handle as filesystem.rest.client.core.ChangeSetDTO;
                ChangeSetWrapper wrapper = new ChangeSetWrapper(
                    repoUrl, 
                    null, 
                    null, 
                    "", 
                    csDTO.ItemId, 
                    "", 
                    null, 
                    "", 
                    "", 
                    null, 
                    WrapperContext.SearchWorkItemScm, 
                    new List<WorkItemDataInChangeset>());
                wrapper.ContextHint = contextHint;
                wrapper.ViewHint = WrapperViewContext.SearchWorkItemScmList;
                return wrapper;
            }
            else if (this.handle is ChangeSetDisplayItem)
            {
                ChangeSetDisplayItem itItem = this.handle as ChangeSetDisplayItem;

                ComponentWrapper component = null;

                // The component is tied to the item's workspace when one is known, otherwise only
                // to the repository URL.
                if (itItem.Workspace != null)
                {
                    component = new ComponentWrapper(itItem.Workspace, itItem.ComponentItemId, itItem.ComponentName, null);
                }
                else
                {
                    component = new ComponentWrapper(repoUrl, itItem.ComponentItemId, itItem.ComponentName, null);
                }

                ChangeSetWrapper wrapper = new ChangeSetWrapper(
                    component, 
                    itItem.ItemId, 
                    itItem.Comment, 
                    itItem.ContributorItemId, 
                    itItem.ContributorName, 
                    itItem.LastChangeDate.ToString(), 
                    null, 
                    WrapperContext.SearchWorkItemScm, 
                    new List<WorkItemDataInChangeset>());

                wrapper.ContextHint = contextHint;
                wrapper.ViewHint = WrapperViewContext.SearchWorkItemScmList;
                return wrapper;
            }

            return null;
        }

        private WorkItemDisplayWrapper GetWorkItemWrapper()
        {
            filesystem.workitems.rest.WorkItemDTO wi = handle as filesystem.workitems.rest.WorkItemDTO;
            if (wi != null)
            {
                WorkItemDisplayWrapper wrapper = new WorkItemDisplayWrapper(repoUrl, wi.ItemId, wi.Summary, wi.Id);
                wrapper.ViewHint = WrapperViewContext.SearchWorkItemScmList;
                return wrapper;
            }
            return null;
        }

        /// <summary>
        /// Enum name as text, for example "CHANGESET" for a change set node.
        /// </summary>
        public string ObjectType
        {
            get { return this.type.ToString(); }
        }

        public com.ibm.team.repository.dtos.Value DTO { get; set; }

        public string RepositoryURL
        {
            get { return this.repoUrl; }
        }

        /// <summary>
        /// Brushes shared by every item: DEFAULT is transparent and is what the constructor and
        /// Update assign; HIGHLIGHTED is a solid brush in the color returned by
        /// SyncViewSameOccurrences.GetSameOccurrencesColor when the class is initialised.
        /// </summary>
        public static readonly Brush DEFAULT = Brushes.Transparent;
        public static readonly Brush HIGHLIGHTED = new SolidColorBrush(SyncViewSameOccurrences.GetSameOccurrencesColor());
    }
}
