using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One unresolved local change of a loaded component, as the sync view lists it.
    /// </summary>
    public class UnresolvedFileSyncInfo
    {
        /// <summary>
        /// The kinds of change; more than one may be set.
        /// </summary>
        public bool added;
        public bool deleted;
        public bool moved;

        /// <summary>
        /// Paths relative to the sandbox: current, before a move, and after it.
        /// </summary>
        public String path;
        public String originalPath;
        public String resultingPath;

        /// <summary>
        /// The sandbox root the paths are relative to.
        /// </summary>
        public String sandboxPath;

        /// <summary>
        /// The versionable the change is for, and its item type.
        /// </summary>
        public String versionId;
        public String versionableItemType;

        public String repositoryUrl;
        public String workspaceItemId;
        public String componentItemId;

        public UnresolvedFileSyncInfo() { }
    }
}
