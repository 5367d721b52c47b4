/*
 * Builds one node of a lazily loaded repository browser tree, which stands for a workspace,
 * component, folder, file or symlink depending on its item type. Expanding a workspace node
 * fetches its components, either from the workspace description in the sync cache or from the
 * server. Expanding any other node asks the server for the versionables under its Path within its
 * component. Both loads run through an OperationRunner: a worker builds the child view models, and
 * WorkerLoadCompleted swaps the pending placeholder for the results or an error node and raises
 * ChildLoaded. Lock overlays and decorators come from the LockedResourcesCache shared through
 * input, and Wrapper turns a node into the wrapper its item type needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    /// <summary>
    /// A TreeItemViewModel for all types of repository items.
    /// Based on the ItemType, this node represents a workspace, component, file, folder or a symlink.
    /// </summary>
    public class RepositoryItemViewModel : TreeItemViewModel
    {
        // Versionable Item names
        private const string FILE_TYPE = "com.ibm.team.filesystem.FileItem";
        /// <summary>
        /// These full type names are compared with each child's TypeName in LoadChildItems to
        /// choose FOLDER, FILE or SYM_LINK; any other name becomes UNKNOWN.
        /// </summary>
        private const string FOLDER_TYPE = "com.ibm.team.scm.Folder";
        private const string SYMLINK_TYPE = "com.ibm.team.filesystem.SymbolicLink";
        /// <summary>
        /// Type name and namespace sent for every child in the batched permission request.
        /// GetVersionableItemType and GetVersionableItemTypeNamespace also return them for files,
        /// and return the namespace for symlinks.
        /// </summary>
        private const string VERSIONABLE_FILE_ITEM_TYPE = "FileItem";
        private const string VERSIONABLE_FILE_ITEM_NAMESPACE = "com.ibm.team.filesystem";

        // ScopeItem Types
        private const string PROJECTAREA_SCOPE_ITEM_TYPE = "ProjectArea";
        /// <summary>
        /// Compared with ReadContext.ItemType in SetReadAccessPermission to choose which read
        /// access label a child gets.
        /// </summary>
        private const string ACCESS_GROUP_ITEM_TYPE = "AccessGroup";
        private const string PRIVATE_SCOPE_ITEM_TYPE = "Contributor";

        /// <summary>
        /// Name given to the WorkspaceWrapper that GetWorkspaceWrapper builds when input carries no
        /// workspace wrapper.
        /// </summary>
        public const string DUMMY = "dummy";

        // Icon indicators for the item type "FOLDER" and "FILE". This will indicate which group will these items fall in.
        // "1" for FOLDER and "2" for FILE. It will show the folders first and then the files

        private string folderIndicator = "1";
        private string fileIndicator = "2";

        /// <summary>
        /// Repository path of this node inside its component; component nodes use "/" and children
        /// extend their parent's path in LoadChildItems.
        /// </summary>
        private string _path;

        private RepositoryItemType _itemType;

        /// <summary>
        /// Browse parameters shared by every node of one tree: repository, context, component or
        /// workspace, lock cache and options. Nodes built by both loaders get the same instance;
        /// only the pending and error placeholders hold null.
        /// </summary>
        private ParmsRepositoryFileBrowser input;

        private string _componentId;

        /// <summary>
        /// Raised at the end of WorkerLoadCompleted, on success and on error, after Children has
        /// been updated.
        /// </summary>
        public EventHandler ChildLoaded;

        private Versionable _versionableItem;
        private string _displayName;
        /// <summary>
        /// Wrappers built on first use by the Wrapper property and kept; the symlink one is
        /// replaced on each access.
        /// </summary>
        private FileItemWrapper _fileItemWrapper;
        private FolderWrapper _folderWrapper;
        private ComponentWrapper _componentWrapper;
        private SymbolicLinkItemWrapper _symlinkWrapper;
        private string icon;
        private string groupAndName;
        private string readAccessPermission;
        private bool isLoaded;
        /// <summary>
        /// Lock record of this file as last read from the lock cache by UpdateLockDetailsForFile;
        /// null when the file was not locked.
        /// </summary>
        public LockedResourcesCache.LockedResourcesInfo lockInfo;
        private string lockDecorator;

        /// <summary>
        /// Used for component nodes; always adds a dummy child so the node can be expanded, and
        /// leaves ItemType, Name and Path to the caller.
        /// </summary>
        public RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent)
            : base(parent, true)
        {
            this.input = input;
        }

        /// <summary>
        /// Used for versionable children; folders pass addDummyItem true so they can be expanded,
        /// files and symlinks pass false.
        /// </summary>
        public RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent, RepositoryItemType itemType,
            bool addDummyItem)
            : base(parent, addDummyItem)
        {
            this.input = input;
            ItemType = itemType;
        }

        /// <summary>
        /// Builds the shared pending node and error nodes, which have a fixed display name and may
        /// have null input and parent.
        /// </summary>
        private RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent, string displayName,
            RepositoryItemType itemType, bool addDummyItem)
            : base(parent, addDummyItem)
        {
            this.input = input;
            Name = displayName;
            ItemType = itemType;
        }

        /// <summary>
        /// Name of the repository item
        /// </summary>
        public string Name
        {
            get { return _displayName; }
            // Setting the name recomputes the sort key from the current ItemType. A folder named
            // "src" sorts as "1src" and a file "a.txt" as "2a.txt", which places folders ahead of
            // files.
            private set
            {
                _displayName = value;
                // Folder indicator will be the prefix of the group item because the folders needs
                // to be displayed first and then the files.
                if (ItemType == RepositoryItemType.FOLDER)
                    GroupAndName = folderIndicator + _displayName;
                else
                    GroupAndName = fileIndicator + _displayName;
            }
        }


        /// <summary>
        /// Sort key exposed to the view; raises PropertyChanged so bindings see the new value.
        /// </summary>
        public string GroupAndName
        {
            get { return groupAndName; }
            set
            {
                groupAndName = value;
                OnPropertyChanged("GroupAndName");
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;

            }
        }

        public string ReadAccessPermission
        {
            get { return readAccessPermission; }
            set
            {
                readAccessPermission = value;
            }
        }

        public RepositoryItemType ItemType
        {
            get { return _itemType; }
            // Setting the type recomputes the sort key the same way Name does. When the type is
            // set before Name, the key is just the indicator until Name is assigned.
            set
            {
                _itemType = value;
                if (_itemType == RepositoryItemType.FOLDER)
                    GroupAndName = folderIndicator + this.Name;
                else
                    GroupAndName = fileIndicator + this.Name;
            }
        }

        public string ComponentId
        {
            get { return _componentId; }
            set { _componentId = value; }
        }

        /// <summary>
        /// Read live from input on every call rather than stored on the node.
        /// </summary>
        public string RepositoryUrl
        {
            get { return input.repository.ConnectionInfo.RepositoryURI; }
        }

        public string WorkspaceId
        {
            get { return input.WorkspaceId; }
        }

        /// <summary>
        /// StateId and ItemId come from ResourceHandle and fall back to an empty string until a
        /// handle is assigned. Component nodes get a handle that carries only a name.
        /// </summary>
        public string StateId
        {
            get { return (ResourceHandle != null) ? ResourceHandle.StateId : ""; }
        }

        public string ItemId
        {
            get { return (ResourceHandle != null) ? ResourceHandle.ItemId : ""; }
        }

        public Versionable ResourceHandle
        {
            get { return _versionableItem; }
            private set { _versionableItem = value; }
        }

        public ParmsRepositoryFileBrowser Input
        {
            get { return input; }
        }

        /// <summary>
        /// Load state of a repository item. For workspace, a loaded item has a filled component
        /// For a  Component, a loaded item is the fixed component 
        /// </summary>
        public Boolean IsLoaded
        {
            get { return isLoaded; }
            // Changing the load state redraws the icon through RefreshIcon, but only component
            // nodes change icon; other item types keep theirs.
            set
            {
                this.isLoaded = value;
                RefreshIcon();
            }
        }

        private void RefreshIcon()
        {
            if (ItemType == RepositoryItemType.COMPONENT)
            {
                Icon = IsLoaded ? "compont_obj.gif" : "compont_unld_obj.gif";
            }
        }

        public string Icon
        {
            get { return icon; }
            // Raises PropertyChanged so a bound view updates the icon. The loaders write the field
            // directly while a new node is not yet in Children.
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public ScmVersionableIdentifier VersionDto { get; set; }

        /// <summary>
        /// Gets the version id.
        /// </summary>
        /// <value>The version id.</value>
        public string VersionId
        {
            // Chooses the short or long form from the client-wide ShowFullVersionId option on
            // every read, so changing that option affects nodes already built. Without a
            // VersionDto the result is empty.
            get
            {
                if (VersionDto != null)
                {
                    bool fullId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId;

                    if (!fullId)
                    {
                        return VersionDto.ShortVersionId;
                    }
                    else
                    {
                        return VersionDto.LongVersionId;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Raises PropertyChanged so the lock text is redrawn; a null value clears it.
        /// </summary>
        public string LockDecorator
        {
            get { return lockDecorator; }
            set
            {
                lockDecorator = value;
                OnPropertyChanged("LockDecorator");
            }
        }

        // Generic method which returns an appropriate wrapper based on the item type
        // of the node.
        public Wrapper Wrapper
        {
            // Every wrapper carries the TeamConsole view hint and hangs off the component wrapper
            // from GetComponentWrapper. Component, folder and file wrappers are built once and
            // reused; the symlink wrapper is rebuilt on each read. WORKSPACE and UNKNOWN nodes get
            // null.
            get
            {
                switch (ItemType)
                {
                    case RepositoryItemType.COMPONENT:
                        return _componentWrapper = (_componentWrapper == null) ? GetComponentWrapper() : _componentWrapper;
                    case RepositoryItemType.FOLDER:
                        return _folderWrapper = (_folderWrapper == null) ? GetFolderWrapper() : _folderWrapper;
                    case RepositoryItemType.FILE:

                        // A cached file wrapper is returned at once. A new one receives a state id
                        // only when ResourceHandle really is a FileItem; otherwise it gets null.
                        if (_fileItemWrapper != null)
                            return _fileItemWrapper;
                        
                        // Get StateId of the item,
                        // if the item is resolved as a file, otherwise, StateId is null.
			            string fileStateId = (ResourceHandle is FileItem) ? ResourceHandle.StateId : null;
                        _fileItemWrapper = new FileItemWrapper(GetComponentWrapper(), ItemId, Name, fileStateId);
                        _fileItemWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
                        
                        return _fileItemWrapper;
                        
                    case RepositoryItemType.SYM_LINK:
                        _symlinkWrapper = new SymbolicLinkItemWrapper(GetComponentWrapper(), ItemId, Name, ResourceHandle as SymbolicLink);
                        _symlinkWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
                        return _symlinkWrapper;
                }
                return null;
            }
        }

        /// <summary>
        /// The folder handle is passed only when ResourceHandle is a Folder; the as cast gives null
        /// otherwise.
        /// </summary>
        private FolderWrapper GetFolderWrapper()
        {
            FolderWrapper folderWrapper = new FolderWrapper(GetComponentWrapper(), ItemId, ResourceHandle as Folder);
            folderWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
            return folderWrapper;
        }

        /// <summary>
        /// These two methods give the type name and namespace used when refreshing lock status. Any
        /// type other than file, folder or symlink gives empty strings.
        /// </summary>
        public string GetVersionableItemType() {
            switch (ItemType)
            {
                case RepositoryItemType.FILE:
                    return VERSIONABLE_FILE_ITEM_TYPE;
                case RepositoryItemType.FOLDER:
                    return "Folder";
                case RepositoryItemType.SYM_LINK:
                    return "SymbolicLink";
            }
            return string.Empty;
        }

        public string GetVersionableItemTypeNamespace()
        {
            switch (ItemType)
            {
                case RepositoryItemType.FILE:
                    return VERSIONABLE_FILE_ITEM_NAMESPACE;
                case RepositoryItemType.FOLDER:
                    return "com.ibm.team.scm";
                case RepositoryItemType.SYM_LINK:
                    return VERSIONABLE_FILE_ITEM_NAMESPACE;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Picks the component wrapper in this order: the one given in input, else one built for
        /// the mapped context type. Workspace contexts attach it to the workspace wrapper and its
        /// matching ComponentSyncDTO. Baseline uses input.BaselineId, and ChangeHistory uses
        /// input.contextId. Any other context type throws CoreException, which reaches callers of
        /// Wrapper.
        /// </summary>
        private ComponentWrapper GetComponentWrapper()
        {
            if (input.Component != null)
            {
                return input.Component;
            }

            if (ScmCommonConstants.MapContextTypeId(input.contextTypeId) == "Workspace")
            {
                WorkspaceWrapper workspaceWrapper = GetWorkspaceWrapper();

                WorkspaceSyncDTO workspaceDto = workspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
                ComponentSyncDTO componentDto = null;
                // find the component dto
                if (workspaceDto != null && workspaceDto.Components != null)
                {
                    // Takes the first component whose item id equals ComponentId; if none matches,
                    // componentDto stays null and the wrapper is built without it.
                    foreach (ComponentSyncDTO aComponentDto in workspaceDto.Components)
                    {
                        if (ComponentId.Equals(aComponentDto.ComponentItemId))
                        {
                            componentDto = aComponentDto;
                            break;
                        }
                    }
                }
                ComponentWrapper componentWrapper = new ComponentWrapper(workspaceWrapper, ComponentId, Name, componentDto, input.contextTypeId);
                componentWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
                
                return componentWrapper;
            }
            else if (ScmCommonConstants.MapContextTypeId(input.contextTypeId) == "Baseline") 
            {
                ComponentWrapper componentWrapper = new ComponentWrapper(input.repository.ConnectionInfo.RepositoryURI, ComponentId, Name, null,input.BaselineId, input.contextTypeId);
                componentWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
                return componentWrapper;
            }
            else if (ScmCommonConstants.MapContextTypeId(input.contextTypeId) == "ChangeHistory")
            {
                ComponentWrapper componentWrapper = new ComponentWrapper(input.repository.ConnectionInfo.RepositoryURI, ComponentId, Name, null,input.contextId, input.contextTypeId);
                componentWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
                return componentWrapper;
            }
            throw new CoreException(new com.ibm.team.foundation.core.status.Status(
                com.ibm.team.foundation.core.status.Severity.Error, "Invalid context type."), null);

        }

        /// <summary>
        /// Prefers the workspace wrapper from input; otherwise builds a fresh one from the
        /// repository URI and WorkspaceId, with the DUMMY name and no describing DTO.
        /// </summary>
        private WorkspaceWrapper GetWorkspaceWrapper()
        {
            WorkspaceWrapper workspaceWrapper = input.Workspace;

            if (workspaceWrapper == null)
            {
                workspaceWrapper = new WorkspaceWrapper(input.repository.ConnectionInfo.RepositoryURI, input.WorkspaceId, DUMMY, null, null, false);
                workspaceWrapper.ViewHint = WrapperViewContext.TeamConsole_Wrapper;
            }
            return workspaceWrapper;

        }

        //  Load child items for all the child nodes.
        public void PopulateChildren()
        {
            // Workspace nodes list components; every other node type lists the versionables under
            // its Path.
            if (ItemType.Equals(RepositoryItemType.WORKSPACE))
            {
                LoadComponentAsChildItem();
            }
            else
            {
                LoadChildItems();
            }
        }

        /// <summary>
        /// Load the child item and show the progress viewer. Message is generic, since we are not cancellating the operation
        /// </summary>
        protected override void LoadChildItems()
        {
            // The pending placeholder replaces any children first so the user sees progress;
            // WorkerLoadCompleted removes it once results or an error arrive.
            AddPendingItem();

            // The worker builds the child list, and WorkerLoadCompleted receives it as result.
            OperationRunner<ParmsRepositoryFileBrowser, Object> operator_ = new OperationRunner<ParmsRepositoryFileBrowser, object>(
                new HiddenProgressViewer());
            operator_.Run(
                WorkerLoadChildItems,
                input, WorkerLoadCompleted);
        }

        private void LoadComponentAsChildItem()
        {
            // Unlike LoadChildItems this adds no pending node; RemovePendingItem then finds none
            // at index 0 and leaves Children alone.
            OperationRunner<ParmsRepositoryFileBrowser, Object> operator_ = new OperationRunner<ParmsRepositoryFileBrowser, object>(
                new HiddenProgressViewer());
            operator_.Run(
                WorkerLoadComponentAsChild,
                input, WorkerLoadCompleted);
        }

        /// <summary>
        /// Refresh lock status for this item.
        /// </summary>
        public void RefreshLockStatus()
        {
            RefreshLockStatusOfVersionableInBackground();
        }

        /// <summary>
        /// Refresh lock status for this item. 
        /// This reloads the item's properties to get lock information.
        /// Also, validates cache thru a server call.
        /// </summary>
        private void RefreshLockStatusOfVersionableInBackground()
        {
            // The worker asks the lock cache to recheck this one item. The completion redraws this
            // node's lock state whether the refresh succeeded, failed or was cancelled.
            OperationRunner<object, Object> operator_ = new OperationRunner<object, Object>(
                new HiddenProgressViewer());
            operator_.Run(delegate(object opInput, IProgressMonitor monitor)
            {
                input.LockedItemsCache.RefreshLockStatusForVersionable(ComponentId, ItemId, GetVersionableItemType(), GetVersionableItemTypeNamespace(), monitor);
                return null;
            },
                null,
                delegate(object opInput, Object result, bool cancelled, Exception error)
                {
                    // We need to refresh the tree view to show updated states
                    this.UpdateLockDetailsForFile(this, ComponentId, ItemId);
                });
        }

        /// <summary>
        /// Unload all the child nodes
        /// </summary>
        protected override void UnloadChildItems()
        {
            // The count is read before clearing so a dummy child is restored only for a node that
            // had children, keeping it expandable for a later load.
            int childrenCount = Children.Count;
            Children.Clear();
            if (childrenCount > 0)
            {
                AddDummyChild();
            }
            isOpComplete = true;
        }

        /// <summary>
        /// Lists the versionables under Path in the given component and turns each into a child
        /// node with type, icon, version id, lock state and read permission. The workspaceId
        /// argument receives input.contextId from WorkerLoadChildItems. Server errors propagate to
        /// the runner after monitor.Done runs.
        /// </summary>
        private List<TreeItemViewModel> LoadChildItems(com.ibm.team.repository.common.ITeamRepository repository,
            ScmClient scmclient,
            String workspaceId, String contextTypeId, 
            String componentId, IProgressMonitor monitor)
        {
            List<TreeItemViewModel> items = new List<TreeItemViewModel>();

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadingChildren, 100);

                ScmVersionablePermissionsResult permissionsResult = null;
                ParmsGetVersionablePermissions getPermissionsParms = null;

                string repoPath = Path;

                // Non-root paths are percent-encoded and the slashes restored. For example, "/my
                // dir/a#b" becomes "%2Fmy%20dir%2Fa%23b", and restoring %2F gives
                // "/my%20dir/a%23b". The root "/" is sent unchanged.
                if (Path.StartsWith("/") && Path.Length > 1)
                {
                    repoPath = Uri.EscapeDataString(Path);
                    repoPath = repoPath.Replace("%2F", "/");
                }

                // Filling the lock cache for the component before the children are built lets
                // UpdateLockDetailsForFile find their locks below.
                if ((ItemType == RepositoryItemType.COMPONENT) && input.showLocks)
                {
                    input.LockedItemsCache.CacheLocksForComponent(componentId, new SubProgressMonitor(monitor, 2));
                }

                // Maps the context type id to the name the server call expects;
                // GetComponentWrapper tests against the same mapping.
                contextTypeId = ScmCommonConstants.MapContextTypeId(contextTypeId);
                ScmVersionable response = scmclient.GetVersionableForPath(
                    repository, contextTypeId, workspaceId, componentId, repoPath, 
                    input.includeVersionIdentifiers, new SubProgressMonitor(monitor, 1));

                List<string> childItemIds = new List<string>();
                Dictionary<string, ScmVersionablePermissionsReport> permissions = new Dictionary<string, ScmVersionablePermissionsReport>();

                Versionable[] children = response.Children;
                // When there are no children the empty list is returned; the finally block still
                // calls monitor.Done.
                if (children == null)
                    return items;


                // Fetch the permissions for all the children in one server call
                for (int i = 0; i < children.Length; i++)
                {
                    childItemIds.Add(children[i].ItemId);
                }

                // All child ids go in one permissions request instead of one call per child. Each
                // slot uses the file item type and namespace whatever the child's real type, and a
                // null id leaves its three slots null.
                if (childItemIds.Count > 0)
                {

                    getPermissionsParms = new ParmsGetVersionablePermissions();
                    getPermissionsParms.versionableItemId = new string[childItemIds.Count];
                    getPermissionsParms.versionableItemType = new string[childItemIds.Count];
                    getPermissionsParms.versionableItemTypeNamespace = new string[childItemIds.Count];

                    for (int i = 0; i < childItemIds.Count; i++)
                    {
                        getPermissionsParms.componentId = componentId;
                        if (childItemIds[i] != null)
                        {
                            getPermissionsParms.versionableItemId[i] = childItemIds[i];
                            getPermissionsParms.versionableItemType[i] = VERSIONABLE_FILE_ITEM_TYPE;
                            getPermissionsParms.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                    }

                    permissionsResult = ScmClient.DefaultInstance.GetVersionablePermissions(repository, getPermissionsParms, new SubProgressMonitor(monitor, 2));

                    if (permissionsResult.Reports != null)
                    {
                        // Each report lists the ids it covers, and the map lets the loop below
                        // find a child's report by id. Dictionary.Add throws ArgumentException if
                        // an id appears in two reports.
                        foreach (ScmVersionablePermissionsReport report in permissionsResult.Reports)
                        {
                            if (report.Items != null)
                            {
                                foreach (string id in report.Items)
                                {
                                    permissions.Add(id, report);
                                }
                            }
                        }
                    }
                }

                // Version identifiers are used only when there is exactly one per child, so index
                // i in both arrays names the same item.
                bool haveVersionIdentifiers = ((response.ChildrenVersionIdentifiers != null) && (response.Children.Length == response.ChildrenVersionIdentifiers.Length));

                if (children != null)
                {
                    RepositoryItemViewModel item;

                    for (int i = 0; i < children.Length; i++)
                    {
                        Versionable item1 = children[i];

                        // The server type name decides the node type and icon; unknown types get
                        // no icon and no expander.
                        if (FOLDER_TYPE.Equals(item1.TypeName))
                        {
                            item = new RepositoryItemViewModel(input, this, RepositoryItemType.FOLDER, true);
                            // Icons are written to the field directly and raise no
                            // PropertyChanged, since the node is not yet in any view.
                            item.icon = "folder_obj.gif";
                        }
                        else if (FILE_TYPE.Equals(item1.TypeName))
                        {
                            item = new RepositoryItemViewModel(input, this, RepositoryItemType.FILE, false);
                            item.icon = "file_obj.gif";
                        }
                        else if (SYMLINK_TYPE.Equals(item1.TypeName))
                        {
                            item = new RepositoryItemViewModel(input, this, RepositoryItemType.SYM_LINK, false);
                            item.icon = SCMImageCollection.SYM_LINK_ICON;
                        }
                        else
                        {
                            item = new RepositoryItemViewModel(input, this, RepositoryItemType.UNKNOWN, false);
                        }

                        if (haveVersionIdentifiers)
                        {
                            item.VersionDto = response.ChildrenVersionIdentifiers[i];
                        }

                        // Lock Information
                        UpdateLockDetailsForFile(item, componentId, item1.ItemId);

                        item.ComponentId = componentId;

                       

                        // Children without a permissions report keep a null ReadAccessPermission.
                        if (permissions.ContainsKey(item1.ItemId))
                        {
                            ScmVersionablePermissionsReport permissionReport = permissions[item1.ItemId];
                            SetReadAccessPermission(permissionReport, item);
                        }

                        // Paths join with a single slash: under "/" a child "src" gets "/src", and
                        // under "/src" a child "a.c" gets "/src/a.c".
                        if (Path.Equals("/"))
                            item.Path = Path + item1.Name;
                        else
                            item.Path = Path + "/" + item1.Name;

                        // Name is set after the constructor has set ItemType, so the sort key is
                        // built with the right indicator.
                        item.Name = item1.Name;

                        // The handle supplies ItemId and StateId for this node later, including
                        // for wrappers and lock refreshes.
                        item.ResourceHandle = item1;
                        items.Add(item);
                    }
                    permissions.Clear();
                }
            }
            finally
            {
                monitor.Done();
            }

            return items;
        }

        /// <summary>
        /// Formats the read context label by scope kind: access group, project area or contributor.
        /// Any other kind leaves the node's permission text unchanged.
        /// </summary>
        private void SetReadAccessPermission(ScmVersionablePermissionsReport report, RepositoryItemViewModel node)
        {
            if (report.ReadContext.ItemType == ACCESS_GROUP_ITEM_TYPE)
            {
                node.ReadAccessPermission = string.Format(SCMUILibraryResources.REPO_VIEW_ACCESS_GROUP_AND_NAME, report.ReadContextLabel);
            }
            else if (report.ReadContext.ItemType == PROJECTAREA_SCOPE_ITEM_TYPE)
            {
                node.ReadAccessPermission = string.Format(SCMUILibraryResources.REPO_VIEW_PROJECT_AREA_AND_NAME, report.ReadContextLabel);
            }
            else if (report.ReadContext.ItemType == PRIVATE_SCOPE_ITEM_TYPE)
            {
                node.ReadAccessPermission = string.Format(SCMUILibraryResources.REPO_VIEW_CONTRIBUTOR_AND_NAME, report.ReadContextLabel);
            }
        }

        /// <summary>
        /// Both branches write all four lock fields, so a file whose lock was released loses its
        /// overlay, colour and decorator instead of keeping the old ones. The blue overlay marks a
        /// lock the cache reports as the user's own, and orange marks any other.
        /// </summary>
        private void UpdateLockDetailsForFile(RepositoryItemViewModel node, string componentId, string versionableId)
        {
            LockedResourcesCache.LockedResourcesInfo lockInfo;
            if (this.input.LockedItemsCache.IsResourceLocked(componentId, versionableId, out lockInfo))
            {
                node.lockInfo = lockInfo;
                node.LockDecorator = GetFileLockDecorator(lockInfo);
                node.Overlay3 = lockInfo.IsUserLock ? "lock_blue_ovr.gif" : "lock_orange_ovr.gif";
                node.LockColor = lockInfo.IsUserLock ? COLOR_USERLOCK : COLOR_TEAMLOCK;
            }
            else
            {
                node.lockInfo = null;
                node.LockDecorator = null;
                node.Overlay3 = null;
                node.LockColor = null;
            }
        }

        /// <summary>
        /// Sets a component's lock decorator from the target stream's properties. A null component
        /// id or stream leaves the node untouched. A non-null decorator always comes with
        /// isLockedByCurrentUser set, which chooses blue for the current user and orange otherwise.
        /// </summary>
        private void UpdateLockDetailsForComponent(RepositoryItemViewModel node, 
            com.ibm.team.repository.common.ITeamRepository repository, 
            String componentId, WorkspaceDTO targetStreamDto)
        {
            if (componentId == null || targetStreamDto == null)
                return;

            String targetStreamName = targetStreamDto.Workspace.Name;

            bool? isLockedByCurrentUser;
            // Find out if component is locked.
            node.LockDecorator = GetComponentLockDecorator(repository, 
                targetStreamDto, componentId, targetStreamName, out isLockedByCurrentUser);

            if (node.LockDecorator != null)
            {
                if (isLockedByCurrentUser.HasValue && (isLockedByCurrentUser == true))
                {
                    node.Overlay3 = "lock_blue_ovr.gif";
                    node.LockColor = COLOR_USERLOCK;
                }
                else if (isLockedByCurrentUser.HasValue && (isLockedByCurrentUser == false))
                {
                    node.Overlay3 = "lock_orange_ovr.gif";
                    node.LockColor = COLOR_TEAMLOCK;
                }
            }
            else
            {
                node.Overlay3 = null;
                node.LockColor = null;
            }
        }

        /// <summary>
        /// Builds component nodes for a workspace. When input carries a WorkspaceSyncDTO with
        /// components, it uses that DTO, refreshed from the sync cache, and makes no server call.
        /// Otherwise it fetches the workspace and, when locks are shown, its lock target stream,
        /// and marks components as loaded from the sync view.
        /// </summary>
        private List<TreeItemViewModel> LoadComponentAsChildItem(com.ibm.team.repository.common.ITeamRepository repository,
            ScmClient scmclient, String workspaceId, bool showLocks, IProgressMonitor monitor)
        {
            List<TreeItemViewModel> items = new List<TreeItemViewModel>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadingChildren, 100);

            try
            {
                monitor.Worked(20);

                if (input.describingDTO != null && input.describingDTO is WorkspaceSyncDTO)
                {
                    // check if SyncCache has a latest describing dto
                    WorkspaceSyncDTO workspaceSyncDto = LookupForUpdatedSyncDto(input.describingDTO as WorkspaceSyncDTO);
                    // A null component list here falls through to the server path below rather
                    // than returning an empty list.
                    if (workspaceSyncDto.Components != null)
                    {
                        // componentList is the list of loaded component
                        // iterate through the list and add them to the items
                        // if it is in the list, set isLoaded
                        foreach (ComponentSyncDTO componentDto in workspaceSyncDto.Components)
                        {
                            Versionable component = new Versionable();
                            component.Name = componentDto.ComponentName;

                            // The two-argument constructor gives each component a dummy child so
                            // it can be expanded; the Versionable handle carries only the name.
                            RepositoryItemViewModel item = new RepositoryItemViewModel(input, this);
                            item.Path = "/";
                            item.ItemType = RepositoryItemType.COMPONENT;
                            item.ComponentId = componentDto.ComponentItemId;
                            item.Name = componentDto.ComponentName;
                            item.ResourceHandle = component;

                            // The icon follows the sync DTO's Loaded flag; the isLoaded field is
                            // not set here.
                            if (componentDto.Loaded)
                            {
                                item.icon = "compont_obj.gif";
                            }
                            else {
                                item.icon = "compont_unld_obj.gif";
                            }

                            if (input.showLocks)
                            {
                                // A component with an outgoing lock in its target shows either the
                                // current user label or the locker's name. When the name is null,
                                // the contributor item id is shown instead.
                                if (componentDto.TargetOutgoingLockedBy != null)
                                {
                                    String streamName = componentDto.TargetOutgoingWorkspaceName;
                                    if (componentDto.TargetOutgoingLockedBy.CurrentUser) {
                                        item.Overlay3 = "lock_blue_ovr.gif";
                                        item.LockColor = COLOR_USERLOCK;
                                        item.LockDecorator = string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                                            SCMUILibraryResources.LockInfoContributorName_User, streamName);
                                    }
                                    else { 
                                        item.Overlay3 = "lock_orange_ovr.gif";
                                        item.LockColor = COLOR_TEAMLOCK;
                                        String contributorName = componentDto.TargetOutgoingLockedBy.Name ?? (componentDto.TargetOutgoingLockedBy.ContributorItemId);
                                        item.LockDecorator = string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                                            contributorName, streamName);
                                    }
                                }
                                else
                                {
                                    item.Overlay3 = null;
                                    item.LockColor = null;
                                    item.LockDecorator = null;
                                }
                            }

                            items.Add(item);
                        }
                        return items;
                    }
                }
                                
                // Server path: a workspace without components yields an empty array from
                // GetComponents, so no nodes are built.
                WorkspaceDTO wrapper = scmclient.GetWorkspace(repository, workspaceId, new SubProgressMonitor(monitor, 50));
                Component[] components = GetComponents(wrapper);

                WorkspaceDTO targetStreamDto = null;
                if (input.showLocks)
                {
                    // When the lock target stream is this workspace, the DTO already fetched is
                    // reused and the second GetWorkspace call is skipped.
                    String targetStreamId = input.LockedItemsCache.FindTargetStreamId(new SubProgressMonitor(monitor, 5));

                    // In case that the target stream aka outgoing stream is actually the same as the
                    // flow target, we need to remove one server call.
                    if (targetStreamId != null)
                    {
                        if (targetStreamId.Equals(wrapper.Workspace.ItemId))
                        {
                            targetStreamDto = wrapper;
                            String targetStreamName = wrapper.Workspace.Name;
                        }
                        else
                        {
                            targetStreamDto = scmclient.GetWorkspace(repository, targetStreamId, new SubProgressMonitor(monitor, 50));
                            String targetStreamName = targetStreamDto.Workspace.Name;
                        }
                    }
                }

                WorkspaceSyncDTO loadedWorkspaceDto;
                // The workspace is looked up once in the sync view, and each component is then
                // checked against that same DTO.
                bool isLoaded = IsWorkspaceLoaded(workspaceId, out loadedWorkspaceDto);

                foreach (Component component in components)
                {
                    Versionable item = new Versionable();
                    item.Name = component.Name;

                    RepositoryItemViewModel repositoryItem = new RepositoryItemViewModel(input, this);
                    repositoryItem.Path = "/";
                    repositoryItem.ItemType = RepositoryItemType.COMPONENT;
                    repositoryItem.ComponentId = component.ItemId;
                    repositoryItem.Name = component.Name;

                    if (input.showLocks)
                    {
                        UpdateLockDetailsForComponent(repositoryItem, repository, component.ItemId, targetStreamDto);
                    }

                    repositoryItem.ResourceHandle = item;

                    // A component shows as loaded only if the workspace is in the sync view and
                    // that entry lists this component id.
                    bool isComponentLoaded = isLoaded && IsComponentLoaded(loadedWorkspaceDto, repositoryItem.ComponentId);
                    repositoryItem.icon = isComponentLoaded? "compont_obj.gif" : "compont_unld_obj.gif"; 

                    items.Add(repositoryItem);
                }
            }
            finally
            {
                monitor.Done();
            }

            return items;
        }

        /// <summary>
        /// Worker method to load the children of this item.
        /// </summary>
        private object WorkerLoadChildItems(ParmsRepositoryFileBrowser input, IProgressMonitor monitor)
        {
            // Both workers pass the tree's shared parameters to the loaders; the returned
            // List<TreeItemViewModel> becomes result in WorkerLoadCompleted.
            ScmClient scmclient = ScmClient.DefaultInstance;
            return LoadChildItems(input.repository, scmclient, input.contextId,input.contextTypeId, ComponentId, monitor);
        }

        private object WorkerLoadComponentAsChild(ParmsRepositoryFileBrowser input, IProgressMonitor monitor)
        {
            ScmClient scmclient = ScmClient.DefaultInstance;
            return LoadComponentAsChildItem(input.repository, scmclient, input.contextId, input.showLocks, monitor);
        }

        /// <summary>
        /// callback method to update the view
        /// </summary>
        private void WorkerLoadCompleted(ParmsRepositoryFileBrowser input, Object result, bool isCancelled, Exception error)
        {
            // Removes the pending node, then either replaces all children with one UNKNOWN error
            // node or appends the loaded nodes. ChildLoaded is raised and isOpComplete set in both
            // cases. Exceptions thrown in this block are traced as warnings instead of
            // propagating.
            try
            {
                RemovePendingItem();
                if (error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                        "Failed to retrieve child items: " + error);
                    // Add unknown type child with error message as display name.
                    RepositoryItemViewModel errorItem = new RepositoryItemViewModel(null, this, SCMUILibraryResources.ProblemFetchingChildren,
                        RepositoryItemType.UNKNOWN, false);
                    AddErrorItem(errorItem);
                }
                else if (result != null)
                {
                    // The cast matches the list type both LoadChildItems and
                    // LoadComponentAsChildItem return.
                    foreach (TreeItemViewModel tvm in (List<TreeItemViewModel>)result)
                    {
                        Children.Add(tvm);
                    }
                }
                
                if (ChildLoaded != null )
                {
                    ChildLoaded(this, new EventArgs());
                }

                isOpComplete = true;

            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "RepositoryItemViewModel::WorkerLoadCompleted: error " + e);
            }
        }

        /// <summary>
        /// Returns the first sync view workspace with the given id through workspaceDto. With no
        /// match or no sync view, workspaceDto is null and the result is false.
        /// </summary>
        private bool IsWorkspaceLoaded(String workspaceId, out WorkspaceSyncDTO workspaceDto)
        {
            workspaceDto = null;
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO aWorkspaceDto in syncView.Workspaces)
                {
                    if (aWorkspaceDto.WorkspaceItemId.Equals(workspaceId))
                    {
                        // this workspace is in the load sync view
                        workspaceDto = aWorkspaceDto;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan of the sync DTO's components; a null DTO or component list counts as not
        /// loaded.
        /// </summary>
        private bool IsComponentLoaded(WorkspaceSyncDTO workspaceSyncDto, string componentId)
        {
            if (workspaceSyncDto != null && workspaceSyncDto.Components != null)
            {
                foreach (ComponentSyncDTO component in workspaceSyncDto.Components)
                {
                    if (component.ComponentItemId.Equals(componentId))
                    {
                        // component is in the load sync view
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers the sync cache's copy of the same workspace, matched on both repository id and
        /// workspace item id. Without both ids or a match, the given DTO is returned.
        /// </summary>
        private WorkspaceSyncDTO LookupForUpdatedSyncDto(WorkspaceSyncDTO existingDescribingDto)
        {
            // check if SyncCache has an new up to date dto
            if (existingDescribingDto.RepositoryId != null
                && existingDescribingDto.WorkspaceItemId != null)
            {
                SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
                if (syncView != null && syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDto in syncView.Workspaces)
                    {
                        if (existingDescribingDto.RepositoryId.Equals(workspaceDto.RepositoryId)
                            && existingDescribingDto.WorkspaceItemId.Equals(workspaceDto.WorkspaceItemId))
                        {
                            return workspaceDto;
                        }
                    }
                }
            }
            return existingDescribingDto;
        }

        /// <summary>
        /// A null component list becomes an empty array so the caller's loop runs zero times.
        /// </summary>
        private Component[] GetComponents(WorkspaceDTO workspaceDto)
        {
            if (workspaceDto.Components != null)
            {
                return workspaceDto.Components;
            }
            return new Component[0];
        }

        /// <summary>
        /// Update the lock status on the UI
        /// </summary>
        public void UpdateLockStatus()
        {
            // Fetches the lock target stream in the background and, if one exists, redraws this
            // node's component lock from its properties. A missing target stream or a null result
            // leaves the node unchanged.
            OperationRunner<Object, WorkspaceDTO> operator_ = new OperationRunner<object, WorkspaceDTO>(new HiddenProgressViewer());

            operator_.Run(delegate(object parms, IProgressMonitor monitor)
            {
                monitor.BeginWork(SCMUILibraryResources.FetchingLockTarget, 10);
                try
                {
                    String targetStreamId = input.LockedItemsCache.FindTargetStreamId(new SubProgressMonitor(monitor, 3));
                    if (targetStreamId != null)
                    {
                        return ScmClient.DefaultInstance.GetWorkspace(input.repository, targetStreamId, new SubProgressMonitor(monitor, 5));
                    }
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            },
            null, delegate(object parms, WorkspaceDTO result, bool cancelled, Exception error)
            {
                if (result != null)
                {
                    UpdateLockDetailsForComponent(this, input.repository, ComponentId, result);
                }
            });
        }

        /// <summary>
        /// Builds the text for a file lock: the current user label for the user's own lock, else
        /// the contributor name from the lock cache. A null lockInfo gives null.
        /// </summary>
        private string GetFileLockDecorator(LockedResourcesCache.LockedResourcesInfo lockInfo)
        {
            if (lockInfo != null)
            {
                if (lockInfo.IsUserLock)
                {
                    return string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                        SCMUILibraryResources.LockInfoContributorName_User, lockInfo.StreamName);
                }
                else
                {
                    // The contributor name is looked up from the cache by contributor id.
                    String contributorName = input.LockedItemsCache.GetContributorName(lockInfo.ContributorId);
                    return string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                        contributorName, lockInfo.StreamName);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the lock decorator for the component.
        /// </summary>
        private String GetComponentLockDecorator(com.ibm.team.repository.common.ITeamRepository repository,
            WorkspaceDTO workspaceDto, 
            String componentId, String targetStreamName, 
            out bool? isLockedByCurrentUser)
        {
            // Starts as null so callers can tell that no lock was found. A missing DTO, workspace
            // or stream name returns null before the properties are read.
            isLockedByCurrentUser = null;
            if (workspaceDto == null || workspaceDto.Workspace == null)
                return null;

            if (String.IsNullOrEmpty(targetStreamName))
                return null;

            Property[] properties = workspaceDto.Workspace.Properties;
            if (properties != null && properties.Length > 0)
            {
                // Get COMPONENT_LOCKED_BY_NAME and COMPONENT_LOCKED_BY_USER properties
                // as a key value pair
                String lockedByUserName = ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserName(properties, componentId);
                // A component counts as locked only when the properties name a locking user for
                // it; whether that user is the current one decides the flag and the label.
                if (lockedByUserName != null)
                {
                    if (IsComponentLockedByCurrentUser(repository, properties, componentId))
                    {
                        isLockedByCurrentUser = true;
                        return string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                            SCMUILibraryResources.LockInfoContributorName_User, targetStreamName);
                    }
                    else
                    {
                        isLockedByCurrentUser = false;
                        return string.Format(SCMUILibraryResources.ResourceLockedDecorator,
                            lockedByUserName, targetStreamName);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the locking user id from the properties with the connection's login display
        /// name; any null along the way yields false.
        /// </summary>
        private bool IsComponentLockedByCurrentUser(com.ibm.team.repository.common.ITeamRepository repository, Property[] properties, string componentId)
        {
            string userId = ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserId(properties, componentId);
            if (userId != null && repository != null)
                if (repository.ConnectionInfo != null)
                    if (repository.ConnectionInfo.LoginDisplayName != null)
                    {
                        if (repository.ConnectionInfo.LoginDisplayName.Equals(userId))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
            return false;
        }

        /// <summary>
        /// Synchronized takes a lock on this instance, so these three edits to the same node's
        /// child list do not interleave with each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddPendingItem()
        {
            Children.Clear();
            Children.Add(PendingNode);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RemovePendingItem()
        {
            // A null or empty child list has nothing to remove.
            if (Children == null)
            {
                return;
            }
            if (Children.Count < 1)
            {
                return;
            }
            // Only a pending node at index 0 is removed, compared by reference with the shared
            // instance.
            if (Children[0] == PendingNode)
            {
                Children.RemoveAt(0);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddErrorItem(RepositoryItemViewModel errorItem)
        {
            // The error node replaces everything, including any dummy child.
            Children.Clear();
            Children.Add(errorItem);
        }

        /// <summary>
        /// One pending node is shared by every tree node. It has null input and parent, and
        /// RemovePendingItem relies on reference equality with it.
        /// </summary>
        private static RepositoryItemViewModel _pendingItemNode = new RepositoryItemViewModel(null, null, SCMUILibraryResources.PendingMsg, RepositoryItemType.UNKNOWN, false);

        public static RepositoryItemViewModel PendingNode
        {
            get { return _pendingItemNode; }
        }
    }
}
