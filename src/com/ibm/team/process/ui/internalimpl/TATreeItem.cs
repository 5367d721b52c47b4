/*
 * Builds the nodes of a WPF team-artifacts tree and decides how each one looks and sorts.
 * TATreeItemUtil maps a node kind to an image file name, which ProcessImageCollection resolves to
 * a URI. For project areas, the handle's archived flag also affects the image. TATreeItemUtil also
 * builds a sort key that puts a one-digit group order in front of the name for root kinds.
 * TATreeItem calls both helpers from its constructors and recomputes the sort key in its
 * NameChanged override. It also exposes repository login flags, an overlay image and font settings
 * that raise property-change notifications. TATWItemTemplateSelector picks a
 * HierarchicalDataTemplate resource key from the item's runtime type and, for TATreeItem, its node
 * kind.
 */
using System;

using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.repository.service;

namespace com.ibm.team.process.ui.internalimpl
{
    using System.Windows;
    using System.Windows.Controls;

    using com.ibm.team.process.ui.feeds;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.common.service;

    using Task = System.Threading.Tasks.Task;
    using System.Threading.Tasks;

    public class TATreeItemUtil 
    {
		/// <summary>
		/// Chooses one image name per node kind and resolves it through
		/// ProcessImageCollection.GetImageUri. Any kind not listed falls to the folder image. Only
		/// PROJECT_AREA reads the handle, so the other kinds can be given a null handle.
		/// </summary>
		public static Uri GetIconUri(TATreeItemType type, object handle) 
        {
            Uri imageUri;
            string imageName = string.Empty;
            switch (type) 
            {
                case TATreeItemType.REPOSITORY_CONNECTIONS_ROOT:
                    imageName = "external_repos_obj.gif";
                    break;
                case TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT:
                    imageName = "repository_rep.gif";
                    break;
                case TATreeItemType.PROJECT_AREA_ROOT:
                    imageName = ProcessImageCollection.PROJECT_AREA_ROOT_ICON;
                    break;
                case TATreeItemType.PROJECT_AREA:
                    // Archived becomes true only when the handle is a ProjectAreaWorkingCopy with
                    // a non-null DTO that reports Archived. Any other handle, including null, gets
                    // the normal project-area image. The DTO must be a ProcessAreaDTO, because the
                    // explicit cast throws InvalidCastException otherwise.
                    bool archived = false;
                    if (handle is ProjectAreaWorkingCopy)
                    {
                        ProjectAreaWorkingCopy pawc = handle as ProjectAreaWorkingCopy;
                        if (pawc.DTO != null && ((com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO)pawc.DTO).Archived)
                        {
                            archived = true;
                        }
                    }
                    if (!archived)
                    {
                        imageName = "projectarea_obj.gif";
                    } 
                    else
                    {
                        imageName = "projectarea_archived_obj.gif";
                    }
                    break;
                case TATreeItemType.FAVOURITES_ROOT:
                    imageName = "favorites_domain.gif";
                    break;
                case TATreeItemType.FAVOURITES_FOLDER:
                    imageName = "favorite_folder.gif";
                    break;
                case TATreeItemType.FAVOURITES_OBJECT:
                    imageName = "favorite_dflt.gif";
                    break;
                case TATreeItemType.FEEDS_ROOT:
                    imageName = "Feeds.gif";
                    break;
                case TATreeItemType.FEEDS_OBJECT:
                    imageName = "feeds_evnt_etern_obj.gif";
                    break;
                case TATreeItemType.MYWORKSPACES_ROOT:
                    imageName = "workspaces_obj.gif";
                    break;
                case TATreeItemType.MY_TEAM_AREA_ROOT:
                    imageName = "myteamareas_obj.gif";
                    break;
                case TATreeItemType.SANDBOX_ROOT:
                    imageName = "sandbox-history_obj.gif";
                    break;
                case TATreeItemType.TEAM_AREA_OBJECT:
                    imageName = "teamarea_obj.gif";
                    break;
                case TATreeItemType.WORKITEM_HISTORY_ROOT:
                    imageName = "historycollectn_obj.gif";
                    break;
                case TATreeItemType.CONTRIBUTOR_OBJECT:
                    imageName = "presence_offline.gif";
                    break;
                default:
                    imageName = "folder_obj.gif";
                    break;
            }
            imageUri = ProcessImageCollection.GetImageUri(imageName);
            return imageUri;
        }

        /// <summary>
        /// Root kinds get a GroupOrder digit from "1" to "9" in front of the name, so the group
        /// decides the order before the name does. For example, a project-area root named "Zeta"
        /// yields "2Zeta", which sorts ahead of a favourites root named "Alpha" ("4Alpha"). Other
        /// kinds use the bare name and leave GroupOrder untouched. Because the key is a string, a
        /// tenth group written as "10" would sort right after "1" rather than after "9".
        /// </summary>
        public static void SetSortAttribute(TATreeItem taTreeItem)
        {
            switch (taTreeItem.Type)
            {
                // root nodes
                case TATreeItemType.REPOSITORY_CONNECTIONS_ROOT:
                    taTreeItem.GroupOrder = "1";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.PROJECT_AREA_ROOT:
                    taTreeItem.GroupOrder = "2";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                // PROJECT_AREA nodes get group "3" even though they are not roots. Project areas
                // therefore order among themselves by name, after every node in groups 1 and 2.
                case TATreeItemType.PROJECT_AREA:
                    taTreeItem.GroupOrder = "3";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.FAVOURITES_ROOT:
                    taTreeItem.GroupOrder = "4";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.FEEDS_ROOT:
                    taTreeItem.GroupOrder = "5";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.MYWORKSPACES_ROOT:
                    taTreeItem.GroupOrder = "6";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.MY_TEAM_AREA_ROOT:
                    taTreeItem.GroupOrder = "7";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                case TATreeItemType.WORKITEM_HISTORY_ROOT:
                    taTreeItem.GroupOrder = "8";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;

                case TATreeItemType.SANDBOX_ROOT:
                    taTreeItem.GroupOrder = "9";
                    taTreeItem.SortAttribute = taTreeItem.GroupOrder + taTreeItem.Name;
                    break;
                
                // normal nodes
                case TATreeItemType.CONTRIBUTOR_OBJECT:
                case TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT:
                case TATreeItemType.FEEDS_OBJECT:
                case TATreeItemType.TEAM_AREA_OBJECT:
                    taTreeItem.SortAttribute = taTreeItem.Name;
                    break;

                default:
                    taTreeItem.SortAttribute = taTreeItem.Name;
                    break;
            }
        }
	}

    /// <summary>
    /// Has no fields or behaviour beyond a public parameterless constructor. Any code holding one
    /// can rely only on its type and reference identity.
    /// </summary>
    public class DummyHandle
    {
        public DummyHandle() { }
    }

    /// <summary>
    /// Like DummyHandle, it is empty; only its type and instance identity can tell it apart.
    /// </summary>
    public class MyTeamAreaRootDummyHandle
    {
        public MyTeamAreaRootDummyHandle() { }
    }

    /// <summary>
    /// Tree node that adds a node kind, repository login flags, an overlay image and font settings
    /// to the base TreeItem. Every constructor sets Type before calling SetSortAttribute, because
    /// that method switches on Type. Without that order, the key would be computed for the enum's
    /// default value.
    /// </summary>
    public class TATreeItem : com.ibm.team.foundation.ui.TreeItem, IRecalculableChildrenTATreeItem
    {
        /// <summary>
        /// Backing field for Type; it is set once per constructor.
        /// </summary>
        private TATreeItemType type;
        private Uri overlay1;
        private bool repoLoggingIn;
        private bool repoLoggedIn;
        private bool repoLoginError;
        private bool repoLoggedOut;
        private bool repoLoginCancel;

        private FontWeight fontWeight;
        private FontStyle fontStyle;
        /// <summary>
        /// Passes a null handle, so a PROJECT_AREA node built this way always starts with the
        /// non-archived image.
        /// </summary>
        public TATreeItem(String name, TATreeItemType type, com.ibm.team.foundation.ui.TreeItem parent)
            : this(name, type, parent, null)
        {
        }

        /// <summary>
        /// The base constructor receives the icon computed from the kind and handle, before this
        /// body assigns Type.
        /// </summary>
        public TATreeItem(String strname, TATreeItemType taTreeItemType, com.ibm.team.foundation.ui.TreeItem parent, object ohandle)
            : base(strname, TATreeItemUtil.GetIconUri(taTreeItemType, ohandle), parent, ohandle)
        {
            this.Type = taTreeItemType;
            TATreeItemUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// The sort key embeds the name, so it must be rebuilt whenever the name changes. Otherwise
        /// the node keeps sorting under its old name.
        /// </summary>
        protected override void NameChanged()
        {
            TATreeItemUtil.SetSortAttribute(this);            
        }

        /// <summary>
        /// Uses the caller's icon as given and skips GetIconUri, so the handle does not affect the
        /// image.
        /// </summary>
        public TATreeItem(string strname, TATreeItemType taTreeItemType, Uri icon, com.ibm.team.foundation.ui.TreeItem parent, object ohandle)
            : base(strname, icon, parent, ohandle)
        {
            this.Type = taTreeItemType;
            TATreeItemUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// Also seeds RepoLoggedIn from the extra flag, which raises its property-change
        /// notification during construction.
        /// </summary>
        public TATreeItem(string strname, TATreeItemType taTreeItemType, Uri icon, com.ibm.team.foundation.ui.TreeItem parent, object ohandle, bool b)
            : base(strname, icon, parent, ohandle)
        {
            this.Type = taTreeItemType;
            this.RepoLoggedIn = b;
            TATreeItemUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// The setter raises no notification and recomputes neither the sort key nor the icon.
        /// Changing Type after construction therefore leaves both as they were built.
        /// </summary>
        public TATreeItemType Type
        {
            get
            {
                return type;
            }
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Second image drawn over the icon. UpdateRepositoryState sets it to the error image or
        /// clears it to null.
        /// </summary>
        public Uri Overlay1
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
        public bool RepoLoggingIn
        {
            get
            {
                return this.repoLoggingIn;
            }
            set
            {
                this.repoLoggingIn = value;
                OnPropertyChanged("RepoLoggingIn");
            }
        }

        public bool RepoLoggedIn
        {
            get
            {
                return this.repoLoggedIn;
            }
            set
            {
                this.repoLoggedIn = value;
                OnPropertyChanged("RepoLoggedIn");
            }
        }
        public bool RepoLoginError
        {
            get
            {
                return this.repoLoginError;
            }
            set
            {
                this.repoLoginError = value;
                OnPropertyChanged("RepoLoginError");
            }
        }
        public bool RepoLoggedOut
        {
            get
            {
                return this.repoLoggedOut;
            }
            set
            {
                this.repoLoggedOut = value;
                OnPropertyChanged("RepoLoggedOut");
            }
        }

        public bool RepoLoginCancel
        {
            get
            {
                return this.repoLoginCancel;
            }
            set
            {
                this.repoLoginCancel = value;
                OnPropertyChanged("RepoLoginCancel");
            }
        }

        /// <summary>
        /// Applies the five flags exactly as given and does not check that only one is set. The
        /// cancel flag is written straight to its field, so unlike the other four it raises no
        /// property-change notification. The tooltip is replaced only by a non-empty string; null
        /// or "" keeps the previous one.
        /// </summary>
        public void UpdateRepositoryState(bool loggingIn,bool loggedIn, bool loginError, bool loggedOut, bool loginCancel, string toolTip)
        {
            this.RepoLoggingIn = loggingIn;
            this.RepoLoggedIn = loggedIn;
            this.RepoLoginError = loginError;
            this.RepoLoggedOut = loggedOut;
            this.repoLoginCancel = loginCancel;
            if (!String.IsNullOrEmpty(toolTip))
            {
                this.Tooltip = toolTip;
            }

            // Icon updates are sequential. If loggedIn and loggedOut are both true, the logged-out
            // image set second wins. If neither is true, the icon stays unchanged.
            if (loggedIn)
            {
                this.Icon = ProcessImageCollection.GetImageUri("repository_logged_in.gif");
            }
            if (loggedOut)
            {
                this.Icon = ProcessImageCollection.GetImageUri("repository_rep.gif");
            }
            // The overlay is always rewritten: the error image when loginError is true, and null
            // otherwise, which clears an earlier error.
            if (loginError)
            {
                this.Overlay1 = ProcessImageCollection.GetImageUri("error_co.gif");
            }
            else
            {
                this.Overlay1 = null;
            }
        }

        /// <summary>
        /// Refreshes the name, handle and icon from a working copy; projectArea must not be null,
        /// since its members are read directly. Type is left as it was. Setting Name goes through
        /// the base property, so any sort-key refresh depends on the base calling NameChanged.
        /// </summary>
        public void UpdateProjectAreaInformation(ProjectAreaWorkingCopy projectArea)
        {
            this.Name = projectArea.DisplayName;
            this.Handle = projectArea;

            bool archived = false;
            if (projectArea.DTO != null && ((com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO)projectArea.DTO).Archived)
            {
                archived = true;
            }
            // Only an INITIALIZED project area shows the archived or normal image, matching
            // GetIconUri. Any other state shows the uninitialized image whether or not the area is
            // archived.
            if (projectArea.State == ProjectAreaState.INITIALIZED)
            {
                if (!archived)
                {
                    this.Icon = ProcessImageCollection.GetImageUri("projectarea_obj.gif");
                } 
                else
                {
                    this.Icon = ProcessImageCollection.GetImageUri("projectarea_archived_obj.gif");
                }
                
            }
            else
            {
                this.Icon = ProcessImageCollection.GetImageUri("uninitialized_pa_obj.gif");
            }
        }

        /// <summary>
        /// Font properties hold the struct's default value until set. The setters notify bindings
        /// so the tree text can restyle, for example to mark a node in bold.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return this.fontWeight;
            }
            set
            {
                this.fontWeight = value;
                this.OnPropertyChanged("FontWeight");
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return this.fontStyle;
            }
            set
            {
                this.fontStyle = value;
                this.OnPropertyChanged("FontStyle");
            }
        }
    }

    /// <summary>
    /// Resolves templates by resource key from the container, so the container must be a
    /// FrameworkElement or the cast throws. If a key is missing, or its resource is not a
    /// HierarchicalDataTemplate, TryFindResource with the as-cast returns null.
    /// </summary>
    public class TATWItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TATreeItem is tested first. A TATreeItem that also implements one of the interfaces
            // below therefore gets its template by node kind. Unlisted kinds, such as
            // PROJECT_AREA_ROOT or TEAM_AREA_OBJECT, fall to CommonDataTemplate.
            if (item != null && item is TATreeItem)
            {
                TATreeItem taItem = item as TATreeItem;

                if (taItem.Type.Equals(TATreeItemType.REPOSITORY_CONNECTIONS_ROOT))
                {
                    return ((FrameworkElement)container).TryFindResource("ConnectionDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT))
                {
                    return ((FrameworkElement)container).TryFindResource("ConnectionObjectDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.PROJECT_AREA))
                {
                    return ((FrameworkElement)container).TryFindResource("ProjectAreaDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.MY_TEAM_AREA_ROOT))
                {
                    return ((FrameworkElement)container).TryFindResource("TeamAreaDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.FAVOURITES_ROOT))
                {
                    return ((FrameworkElement)container).TryFindResource("FavouritesDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.FEEDS_ROOT))
                {
                    return ((FrameworkElement)container).TryFindResource("FeedsDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Type.Equals(TATreeItemType.FEEDS_OBJECT))
                {
                    return ((FrameworkElement)container).TryFindResource("FeedsObjectDataTemplate") as HierarchicalDataTemplate;
                }
                else
                {
                    return ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
                }
            }
            else if (item!=null && item is IScmTreeItem)
            {
                return ((FrameworkElement)container).TryFindResource("ScmNodeDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IFeedTreeItem)
            {
                return ((FrameworkElement)container).TryFindResource("FeedsObjectDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IWorkItemHistoryTreeItem)
            {
                return ((FrameworkElement)container).TryFindResource("WorkItemHistoryObjectDataTemplate") as HierarchicalDataTemplate;
            }
            // Reached for null items and for any type none of the checks above matched.
            return ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
        }
    }
}
