/*
 * Stands in for a tree node's children before they are known, as an UNRESOLVED item under the
 * given parent. Callers can subscribe background child providers, and their delegates are later
 * gathered into a caller's list.
 */
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.data
{
    public class UnresolvedChildrenPlaceholderItem: ChangesetTreeItem
    {
        
        /// <summary>
        /// With no name given, the label comes from ChangeSetExplorerResources.Pending.
        /// </summary>
        public UnresolvedChildrenPlaceholderItem(ChangesetTreeItem parent)
            : base(ChangeSetExplorerResources.Pending, null, ChangesetTreeItemType.UNRESOLVED, parent)
        {
        }

        public UnresolvedChildrenPlaceholderItem(ChangesetTreeItem parent, string name)
            : base(name, null, ChangesetTreeItemType.UNRESOLVED, parent)
        {
        }

        public event PendingChildrenComputer.GetChildrenInBackground ChildrenProviders;

        internal void AddChildrenProviderDelegates(System.Collections.Generic.List<System.Delegate> result)
        {
            // Copying the event to a local means the null check and the read see the same
            // delegate; with no subscribers, nothing is added to result.
            PendingChildrenComputer.GetChildrenInBackground providers = this.ChildrenProviders;
            if (providers != null)
            {
                result.AddRange(providers.GetInvocationList());
            }
        }
    }
}
