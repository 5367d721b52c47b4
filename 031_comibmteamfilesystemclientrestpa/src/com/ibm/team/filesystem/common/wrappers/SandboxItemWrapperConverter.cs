/*
 * Turns a shared sandbox item into a FileItemWrapper by building workspace and component wrappers
 * from the ids and names stored on the item. An item that is not shared, or that lacks any
 * required id or name, gives null.
 */
namespace com.ibm.team.filesystem.common.wrappers {
  using com.ibm.team.scm.common.wrappers;

  public class SandboxItemWrapperConverter {
    public static FileItemWrapper GetFileItemWraper(SandboxItemWrapper fileResource) {
      FileItemWrapper fileItemWraper = null;

      if (fileResource.IsShared) {

        string repoURL = fileResource.RepositoryURL;
        string workspaceItemId = fileResource.ContextItemId;
        string workspaceName = fileResource.ContextName;
        string componentItemId = fileResource.ComponentItemId;
        string componentName = fileResource.ComponentName;
        string fileId = fileResource.FileId;
        string stateId = fileResource.StateId;

        // The state id is not required here; a null state id leaves the wrapper's state id null.
        if (repoURL == null || workspaceItemId == null || workspaceName == null || componentItemId == null || componentName == null || fileId == null) {
          return null;
        }

        WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(repoURL, workspaceItemId, workspaceName);
        ComponentWrapper componentWrapper = new ComponentWrapper(workspaceWrapper, componentItemId, componentName, null);

        // The local file name serves as the item name, and no FileItem or DTO is passed.
        fileItemWraper = new FileItemWrapper(componentWrapper, fileId, fileResource.Handle.Name, null, null);
        // Because no FileItem is held, FileItemStateId returns exactly this stored value.
        fileItemWraper.FileItemStateId = stateId;
      }

      return fileItemWraper;
    }
  }
}
