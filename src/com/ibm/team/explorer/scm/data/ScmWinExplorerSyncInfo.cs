using com.ibm.team.filesystem.ui.sandboxexplorer;

namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// The source-control state of one file or folder selected in the explorer: whether it is
    /// shared or ignored, its local (unresolved) change, and what the sandbox's sync information
    /// says about it (incoming, outgoing, conflicts, structural changes below it).
    /// </summary>
    public class ScmWinExplorerSyncInfo
    {
        public bool Shared;
        public bool Ignored;
        public bool Locked;

        /// <summary>
        /// The item has a local change that is not checked in.
        /// </summary>
        public bool Unresolved;

        /// <summary>
        /// The item is in a share but not yet in the repository.
        /// </summary>
        public bool New;

        public bool Incoming;
        public bool Outgoing;
        public bool Conflict;
        public bool LocalConflict;

        /// <summary>
        /// A child of the folder was added, deleted or moved (StructuralChanges), or a deeper
        /// descendant was (DeepStructuralChanges).
        /// </summary>
        public bool StructuralChanges;
        public bool DeepStructuralChanges;

        /// <summary>
        /// The same state in the form the sandbox explorer's information cache works with.
        /// </summary>
        public static SandboxItemSyncInfo GetSandboxItemSyncInfo(ScmWinExplorerSyncInfo info)
        {
            SandboxItemSyncInfo result = new SandboxItemSyncInfo();
            if (info == null)
            {
                return result;
            }
            result.Shared = info.Shared;
            result.Ignored = info.Ignored;
            result.Locked = info.Locked;
            result.Outgoing = info.Outgoing;
            result.Incoming = info.Incoming;
            result.StructuralChanges = info.StructuralChanges;
            result.DeepStructuralChanges = info.DeepStructuralChanges;
            result.Added = info.New;
            // Conflict and LocalConflict set Unresolved (and a conflict clears Incoming/Outgoing),
            // so the plain unresolved state goes first.
            result.Unresolved = info.Unresolved;
            result.LocalConflict = info.LocalConflict;
            result.Conflict = info.Conflict;
            return result;
        }
    }
}
