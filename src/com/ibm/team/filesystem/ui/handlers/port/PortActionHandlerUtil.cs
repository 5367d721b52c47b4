/*
 * Completes several current ports in a row. A single shared instance exposes
 * CompleteMultipleCurrentPorts. For each port artifact, it reads the component id and the context
 * workspace's repository URL and workspace id. It then runs a CompleteCurrentPortHandler
 * explicitly, using the current pending changes provider's complete command.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.operations;

    public class PortActionHandlerUtil
    {
        /// <summary>
        /// Created eagerly, and the constructor is private, so Instance is the only instance.
        /// </summary>
        private static PortActionHandlerUtil instance = new PortActionHandlerUtil();
        public static PortActionHandlerUtil Instance
        {
            get
            {
                return instance;
            }

        }

        private PortActionHandlerUtil()
        {
        }

        public void CompleteMultipleCurrentPorts(AbstractPendingChangesControl pcControl, List<ChangeSetArtifact> portsToComplete)
        {
            // A null or empty list does nothing.
            if (portsToComplete != null && portsToComplete.Count > 0)
            {
                // complete all the ports
                com.ibm.team.filesystem.ui.commands.IPendingChangesCommandsProvider commandsProvider = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider;
                foreach (ChangeSetArtifact portArtifact in portsToComplete)
                {
                    string componentItemId = portArtifact.componentArtifact.component.ComponentItemId;
                    com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO baseContext = portArtifact.componentArtifact.workspaceArtifact.contextWorkspace;
                    string wsItemId = baseContext.WorkspaceItemId;
                    string repoUrl = baseContext.RepositoryUrl;
                    // Handlers run one after another in list order, each created fresh for its own
                    // port's repository, workspace and component.
                    new CompleteCurrentPortHandler(pcControl, commandsProvider.CompleteCurrentPort, repoUrl, wsItemId, componentItemId, true, null).ExecuteCommandExplicitly(this);
                }
            }
        }
    }
}
