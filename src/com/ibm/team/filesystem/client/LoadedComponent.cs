using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// A component loaded in the current sandbox, named by repository, workspace and component.
    /// Two instances are equal when all three ids are equal, so it can be looked up in sets.
    /// </summary>
    public class LoadedComponent
    {
        public readonly String repositoryUrl;
        public readonly String workspaceItemId;
        public readonly String componentItemId;

        public LoadedComponent(String repositoryUrl, String workspaceItemId, String componentItemId)
        {
            this.repositoryUrl = repositoryUrl;
            this.workspaceItemId = workspaceItemId;
            this.componentItemId = componentItemId;
        }

        public override bool Equals(object obj)
        {
            LoadedComponent other = obj as LoadedComponent;
            if (other == null)
            {
                return false;
            }
            return String.Equals(repositoryUrl, other.repositoryUrl) &&
                   String.Equals(workspaceItemId, other.workspaceItemId) &&
                   String.Equals(componentItemId, other.componentItemId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = repositoryUrl == null ? 0 : repositoryUrl.GetHashCode();
                hash = hash * 397 ^ (workspaceItemId == null ? 0 : workspaceItemId.GetHashCode());
                hash = hash * 397 ^ (componentItemId == null ? 0 : componentItemId.GetHashCode());
                return hash;
            }
        }

        public override String ToString()
        {
            return repositoryUrl + " " + workspaceItemId + " " + componentItemId;
        }
    }
}
