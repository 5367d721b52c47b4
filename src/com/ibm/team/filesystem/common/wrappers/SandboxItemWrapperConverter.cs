/*
 * Turns a shared sandbox item into a FileItemWrapper. It builds a workspace wrapper from the
 * item's context id and name, wraps that in a component wrapper, and uses the local file name as
 * the item name.
 */
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class  SandboxItemWrapperConverter
    {
        /// <summary>
        /// Returns null when the item is not shared, or when any of these is null: repository URL,
        /// context id or name, component id or name, or file id. StateId alone may be null.
        /// </summary>
        public static FileItemWrapper GetFileItemWraper(SandboxItemWrapper fileResource)
        {
            FileItemWrapper fiw = null;
            if (fileResource.IsShared)
            {
                string repoURL = fileResource.RepositoryURL;
                string workspaceItemId = fileResource.ContextItemId;
                string workspaceName = fileResource.ContextName;
                string componentItemId = fileResource.ComponentItemId;
                string componentName = fileResource.ComponentName;
                string fileItemId = fileResource.FileId;
                string stateId = fileResource.StateId;

                if (repoURL == null || workspaceItemId == null || workspaceName == null || componentItemId == null || componentName == null || fileItemId == null)
                {
                    return null;
                }

                // The context is always wrapped as a workspace, whatever IsWorkspaceContext says.
                WorkspaceWrapper wsWrapper = new WorkspaceWrapper(repoURL, workspaceItemId, workspaceName, null, null, false);
                ComponentWrapper compWrapper = new ComponentWrapper(wsWrapper, componentItemId, componentName, null);
                // The file item's name is the handle's Name, the last path segment, not a
                // repository path.
                fiw = new FileItemWrapper(compWrapper, fileItemId, fileResource.Handle.Name, stateId, null);
            }
             
            return fiw;
        }
    }
}
