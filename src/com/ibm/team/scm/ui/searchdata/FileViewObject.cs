/*
 * Represents one search hit, a file or symbolic link, as a bindable row that carries the item, its
 * component, location and version, and exposes icons, a version label and lock decorations. Lock
 * state is not held here but read from the shared LockedRepositoryItemsCache. updateForLock reads
 * it at once, while RefreshLockStatus asks the cache to refresh this item through an
 * OperationRunner and re-reads it when the run completes. Setting the lock-related properties
 * raises PropertyChanged so bound views update. FileItem or SymLinkItem, whichever matches the
 * type, must be set before ItemId, Wrapper or the lock methods are used, since all of them read
 * it.
 */
using System;
using System.ComponentModel;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.scm.ui.searchdata
{
    public class FileViewObject : ISearchResultObject, INotifyPropertyChanged
    {
        /// <summary>
        /// LockColor is set to the first value when lockInfo.IsUserLock is true and to the second
        /// otherwise.
        /// </summary>
        public const string COLOR_USERLOCK = "#FF0661F0";
        public const string COLOR_TEAMLOCK = "#FFCB6000";

        /// <summary>
        /// The type picks the icon, the source of ItemId and Wrapper, and the type name sent to the
        /// lock cache. UNKNOWN makes those switches return null or an empty string.
        /// </summary>
        public enum ItemType
        {
            FILE,
            SYM_LINK,
            UNKNOWN,
        }

        //Fields
        Value dto;
        readonly string repoURL;
        readonly string icon;
        bool locationIsStream;
        readonly string locationIcon;
        ItemType type;

        /// <summary>
        /// Created lazily by Wrapper and reused afterwards; only the field matching the item type
        /// is ever set.
        /// </summary>
        FileItemWrapper _fileItemWrapper;
        SymbolicLinkItemWrapper _symlinkWrapper;

        public LockedRepositoryItemsCache LockedItemsCache { get; private set; }
        public ITeamRepository repository;

        public ComponentWrapper compWrapper { get; set; }

        /// <summary>
        /// Set by UpdateLockDetailsForFile to the cache's entry when the item is locked and to null
        /// otherwise. Assigning it raises no change notification.
        /// </summary>
        public LockedResourcesCache.LockedResourcesInfo lockInfo;

        private string lockDecorator;
        private string overlay3;
        private string lockColor;

        //constructor
        public FileViewObject(ITeamRepository repository, Value dto, ComponentWrapper wrapper,
            ItemType type, bool isStream, LockedRepositoryItemsCache LockedItemsCache)
        {
            this.dto = dto;
            this.repoURL = repository.ConnectionInfo.RepositoryURI;
            this.compWrapper = wrapper;
            this.repository = repository;
            this.locationIsStream = isStream;
            this.type = type;
            this.LockedItemsCache = LockedItemsCache;

            // Both icons are fixed at construction, so setting LocationIsStream later changes
            // neither of them.
            this.icon = GetIcon();

            this.locationIcon = this.locationIsStream ? "stream_obj.gif" :
                                                       "workspace_obj.gif";
        }

        private string GetIcon()
        {
            return this.type.Equals(ItemType.FILE) ?
                "file_obj.gif" :
                SCMImageCollection.SYM_LINK_ICON;
        }

        public Value DTO
        {
            get
            { return this.dto; }
            set
            { dto = value; }
        }

        public bool LocationIsStream
        {
            get { return this.locationIsStream; }
            set { this.locationIsStream = value; }
        }

        public string ObjectType
        {
            get { return type.ToString(); }
        }

        public string RepositoryURL
        {
            get { return repoURL; }
        }

        public string FontStyle
        {
            get { return "Normal"; }
        }

        public string VersionId
        {
            get
            {
                if (VersionDto != null)
                {
                    // A client-wide option chooses the long or short form each time the property
                    // is read.
                    bool showFullId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId;
                    return showFullId ? VersionDto.LongVersionId : VersionDto.ShortVersionId;
                }
                return String.Empty;
            }
        }

        // TYPE specific state
        public FileItem FileItem { get; set; }
        public SymbolicLink SymLinkItem { get; set; }
        public string FileName { get; set; }
        public string LocationName { get; set; }   //EITHER workspace name OR Stream name depending on if ws/stream
        public string Component { get; set; }
        public string Path { get; set; }
        public string workspaceId { get; set; }
        public ScmVersionableIdentifier VersionDto { get; set; }

        public string LockDecorator
        {
            get { return lockDecorator; }
            set
            {
                lockDecorator = value;
                OnPropertyChanged("LockDecorator");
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

        public string Icon
        {
            get { return this.icon; }
        }

        public string LocationIcon
        {
            get { return this.locationIcon; }
        }

        /// <summary>
        /// Reads the ID from FileItem or SymLinkItem according to the type, so the matching
        /// property must already be set.
        /// </summary>
        public string ItemId
        {
            get
            {
                switch (type)
                {
                    case ItemType.FILE:
                        return FileItem.ItemId;
                    case ItemType.SYM_LINK:
                        return SymLinkItem.ItemId;
                    default:
                        return null;
                }
            }
        }

        public string LockColor
        {
            get { return this.lockColor; }
            set
            {
                this.lockColor = value;
                OnPropertyChanged("LockColor");
            }
        }

        public string ComponentId
        {
            get { return compWrapper.ComponentId; }
        }

        /// <summary>
        /// Each wrapper is built on first read and then cached, so later changes to FileItem,
        /// SymLinkItem or compWrapper are not reflected. The file wrapper receives the entry DTO,
        /// while the symlink wrapper receives the SymbolicLink itself with a null last argument.
        /// </summary>
        public Wrapper Wrapper
        {
            get
            {
                switch (type)
                {
                    case ItemType.FILE:
                        if (_fileItemWrapper != null)
                        {
                            return _fileItemWrapper;
                        }
                        _fileItemWrapper = new FileItemWrapper(compWrapper, FileItem.ItemId, FileItem.Name, FileItem.StateId, dto);
                        _fileItemWrapper.ViewHint = WrapperViewContext.TASK;
                        return _fileItemWrapper;
                    case ItemType.SYM_LINK:
                        if (_symlinkWrapper != null)
                        {
                            return _symlinkWrapper;
                        }
                        _symlinkWrapper = new SymbolicLinkItemWrapper(compWrapper, SymLinkItem.ItemId, SymLinkItem.Name, SymLinkItem, null);
                        _symlinkWrapper.ViewHint = WrapperViewContext.TASK;
                        return _symlinkWrapper;
                    default:
                        return null;
                }
            }
        }

        //INotifyPropertyChanged
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This explicit interface event forwards to the protected PropertyChanged, so outside
        /// subscribers reach it only through INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshLockStatus()
        {
            RefreshLockStatusOfVersionableInBackground();
        }

        public string GetVersionableItemType()
        {
            switch (type)
            {
                case ItemType.FILE:
                    return "FileItem";
                case ItemType.SYM_LINK:
                    return "SymbolicLink";
                default:
                    return String.Empty;
            }
        }

        public string GetVersionableItemTypeNamespace()
        {
            return "com.ibm.team.filesystem";
        }

        /// <summary>
        /// The first delegate asks the cache to refresh this item's lock, passing the type name and
        /// namespace from the two helpers. The second delegate ignores the cancelled and error
        /// arguments and re-reads the cache, so the display shows whatever lock state the cache
        /// holds afterwards.
        /// </summary>
        private void RefreshLockStatusOfVersionableInBackground()
        {
            OperationRunner<object, object> runner =
                new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object opInput, IProgressMonitor monitor)
            {
                LockedItemsCache.RefreshLockStatusForVersionable(ComponentId, ItemId, GetVersionableItemType(), GetVersionableItemTypeNamespace(), monitor);
                return null;
            },
            null
            ,
            delegate(object opInput, object result, bool cancelled, Exception error)
            {
                UpdateLockDetailsForFile(this, ComponentId, ItemId);
            }
           );
        }

        /// <summary>
        /// FileSearchData calls this right after construction, once the cache has been filled for
        /// the component.
        /// </summary>
        public void updateForLock()
        {
            UpdateLockDetailsForFile(this, ComponentId, ItemId);
        }

        // Refreshes the fields of the FileViewObject which go into
        // the display portion of the GUI.
        private void UpdateLockDetailsForFile(FileViewObject node, String componentId, String versionableId)
        {
            LockedResourcesCache.LockedResourcesInfo lockInfo;
            // Reads from this object's cache but writes to node; both callers pass this. Each
            // property setter raises PropertyChanged, so the assignments produce three
            // notifications.
            if (this.LockedItemsCache.IsResourceLocked(componentId, versionableId, out lockInfo))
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
        /// Builds the lock text from the resource format, using either the fixed user label or the
        /// cached contributor name, plus the lock's stream name. Null input gives null.
        /// </summary>
        private String GetFileLockDecorator(LockedResourcesCache.LockedResourcesInfo lockInfo)
        {
            if (lockInfo != null)
            {
                if (lockInfo.IsUserLock)
                {
                    return String.Format(ScmUILibraryCommonMessages.ResourceLockedDecorator, ScmUILibraryCommonMessages.LockInfoContributorName_User, lockInfo.StreamName);
                }
                else
                {
                    // The contributor name is looked up from the cache by contributor id.
                    String contributorName = LockedItemsCache.GetContributorName(lockInfo.ContributorId);
                    return String.Format(ScmUILibraryCommonMessages.ResourceLockedDecorator, contributorName, lockInfo.StreamName);
                }
            }

            return null;
        }
    }
}
