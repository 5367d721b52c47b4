/*
 * Shared base for operations on a component's port queue in one workspace. It fixes the repository
 * URL, workspace id and component id at construction and creates a new instance of each of four
 * dilemma handlers. The handlers have public setters, so a caller can swap any of them after
 * construction and before Run. Subclasses then read each handler's Instruction into their request
 * parameters.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations.port
{
    public abstract class AbstractPortOperation : AbstractOperation
    {
        /// <summary>
        /// Private setters keep these values fixed after the constructor; subclasses can only read
        /// them.
        /// </summary>
        protected string RepositoryUrl { get; private set; }
        protected string WorkspaceId { get; private set; }
        protected string ComponentId { get; private set; }

        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public UpdateDilemma UpdateDilemma { get; set; }

        public AbstractPortOperation(string repositoryUrl, string workspaceId, string componentId)
            : base()
        {
            this.RepositoryUrl = repositoryUrl;
            this.WorkspaceId = workspaceId;
            this.ComponentId = componentId;
            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
            this.UpdateDilemma = new UpdateDilemma();
        }
    }
}
