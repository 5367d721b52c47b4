/*
 * Declares REST parameter records for history references and for workspace operations built on
 * them. The records nest: ParmsHistoryReference is embedded as the seed of two others, and several
 * hold ParmsWorkspace or other parameter types.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsHistoryReference")]
    public class ParmsHistoryReference : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String workspaceId;
        public String componentId;
        public String snapshotId;
        /// <summary>
        /// Starts at -1 rather than the long default of 0, so a record whose state is never
        /// assigned carries -1.
        /// </summary>
        public long state = -1L;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPostWorkspaceFromHistoryReference")]
    public class ParmsPostWorkspaceFromHistoryReference : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String name;
        public String description;
        /// <summary>
        /// Nested reference record, so one call sends both the new workspace details and the
        /// history point it starts from.
        /// </summary>
        public ParmsHistoryReference seed;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoMerges")]
    public class ParmsUndoMerges : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsUndoChanges[] changesToUndo;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithHistory")]
    public class ParmsWorkspaceReplaceWithHistory : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsHistoryReference seed;
        public String[] componentItemIds;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceSandboxSubfolder")]
    public class ParmsWorkspaceSandboxSubfolder : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String subfolder;
    }
}
