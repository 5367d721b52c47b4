/*
 * Identifies a flow target by repository URL and workspace item id, with value equality so that
 * instances can be compared or used as hash keys.
 */
using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// A workspace or stream that a loaded workspace or component flows with. Two instances are
    /// equal when repository and workspace id are equal.
    /// </summary>
    public class TargetWorkspace
    {
        public String RepositoryUrl { get; private set; }
        public String WorkspaceItemId { get; private set; }

        public TargetWorkspace(String repositoryUrl, String workspaceItemId)
        {
            this.RepositoryUrl = repositoryUrl;
            this.WorkspaceItemId = workspaceItemId;
        }

        public override bool Equals(object obj)
        {
            TargetWorkspace other = obj as TargetWorkspace;
            if (other == null)
            {
                return false;
            }
            // Case-sensitive comparison; two null fields count as equal.
            return String.Equals(RepositoryUrl, other.RepositoryUrl) &&
                   String.Equals(WorkspaceItemId, other.WorkspaceItemId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null field hashes as 0; unchecked lets the multiply by 397 wrap instead of
                // throwing, and it keeps swapped field values from always colliding.
                int hash = RepositoryUrl == null ? 0 : RepositoryUrl.GetHashCode();
                return hash * 397 ^ (WorkspaceItemId == null ? 0 : WorkspaceItemId.GetHashCode());
            }
        }

        public override String ToString()
        {
            // A null field shows as empty, leaving only the space.
            return RepositoryUrl + " " + WorkspaceItemId;
        }
    }
}
