/*
 * Builds the parameter objects that open the repository file browser, either on a component or on
 * a whole workspace, and packs a selected browser node into a FileBrowserArguments record. The
 * component overloads chain down to the four-argument version, filling in the component's
 * workspace as context, a null context type and lock display on. That version can point the
 * browser at the incoming target's repository and workspace instead of the local one, depending on
 * the component's sync DTO. It then resolves the ITeamRepository and reads the shared
 * version-display option before building the parameters.
 */
using System;
using com.ibm.team.repository.common;
using System.Diagnostics;
using com.ibm.team.repository.client;
using Process = com.ibm.team.process.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.client;


namespace com.ibm.team.scm.ui.handlers
{
    public class FileBrowserHandlerUtil
    {
        /// <summary>
        /// Takes the repository URI and context id from the browser input and the component, state,
        /// item id and name from the selected node, so input.repository must not be null; stateID
        /// may still be null, because areArgsValid does not check it.
        /// </summary>
        public static FileBrowserArguments CreateArgument(ParmsRepositoryFileBrowser input, RepositoryItemViewModel selectedItem)
        {
            FileBrowserArguments fileBrowserArgs = new FileBrowserArguments
            {
                repositoryURL = input.repository.ConnectionInfo.RepositoryURI,
                contextID = input.contextId,
                componentID = selectedItem.ComponentId,
                stateID = selectedItem.StateId,
                fileItemID = selectedItem.ItemId,
                fileName = selectedItem.Name
            };
            return fileBrowserArgs;
        }

        /// <summary>
        /// Uses the component's own workspace as the context and passes a null context type, which
        /// the four-argument overload turns into "Workspace".
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper)
        {
            string contextId = componentWrapper.WorkspaceId;
            return ShowFileInputFromComponent(componentWrapper, contextId, null);
        }
        /// <summary>
        /// Locks are shown by default.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper, string contextItemId, String contextTypeId)
        {
            return ShowFileInputFromComponent(componentWrapper, contextItemId, contextTypeId, true);
        }

        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper, string contextItemId, String contextTypeId, bool showLocks)
        {
            string repositoryUri = componentWrapper.RepositoryURL;
            string id = contextItemId;
            // Only a ComponentSyncDTO carries incoming-target data; with a null or other DTO the
            // given context id and the component's repository URL are used unchanged.
            if (componentWrapper.DescribingDTO != null && (componentWrapper.DescribingDTO is ComponentSyncDTO))
            {
               ComponentSyncDTO componentSyncDTO = (ComponentSyncDTO) componentWrapper.DescribingDTO;
               // For example, a component flagged as added in the target or removed locally is
               // opened on TargetIncomingWorkspaceItemId in TargetIncomingRepositoryUrl rather
               // than on contextItemId.
               if(componentSyncDTO.TargetAddedType || componentSyncDTO.LocalRemovedType){
                  id = componentSyncDTO.TargetIncomingWorkspaceItemId;
                  repositoryUri = componentSyncDTO.TargetIncomingRepositoryUrl;                
               }
            }
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUri);

            // Read from the shared client's options; passed on as includeVersionIdentifiers.
            bool versionId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
            //we should provide a default context type id
            if (contextTypeId == null)
            {
                contextTypeId = "Workspace";
            }
            // The monitor is null; the constructor builds the locked-items cache from repository
            // and id before showLocks is assigned by the initializer.
            ParmsRepositoryFileBrowser input = new ParmsRepositoryFileBrowser(repository, id, componentWrapper.ComponentId,
                RepositoryItemType.COMPONENT, versionId, null, contextTypeId) { showLocks = showLocks };
            input.Component = componentWrapper;
            input.describingDTO = componentWrapper.DescribingDTO;
            return input;
        }

        /// <summary>
        /// Browses a whole workspace, so there is no component id and the source type is WORKSPACE;
        /// the context type is fixed to "Workspace", locks are always shown and the wrapper's view
        /// hint is passed on as ContextHint.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromWorkspace(WorkspaceWrapper workspaceWrapper)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);
            bool versionId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
            ParmsRepositoryFileBrowser input = new ParmsRepositoryFileBrowser(repository, workspaceWrapper.ItemId, null,
                RepositoryItemType.WORKSPACE, versionId, null, "Workspace") { showLocks = true };
            input.Workspace = workspaceWrapper;
            input.describingDTO = workspaceWrapper.DescribingDTO;
            input.ContextHint = workspaceWrapper.ViewHint;
            return input;
        }


    }




    public class FileBrowserArguments
    {

        public string repositoryURL;
        public string contextID;
        public string componentID;
        public string stateID;

        public string fileItemID;
        public string fileName;

        /// <summary>
        /// Every field except stateID must be non-null; empty strings still pass.
        /// </summary>
        public bool areArgsValid()
        {
            if (repositoryURL == null || contextID == null || componentID == null || fileItemID == null || fileName == null)
            {
                return false;
            }
            return true;
        }
    }
}
