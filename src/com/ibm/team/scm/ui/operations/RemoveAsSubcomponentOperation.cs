/*
 * Operation that detaches one subcomponent from its parent component in a workspace through a
 * single filesystem client call, keeping the hierarchy the client returns.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;

namespace com.ibm.team.scm.ui.operations
{
    public class RemoveAsSubcomponentOperation: AbstractOperation
	{
        private readonly ITeamRepository repository;
		private readonly Workspace workspace;
		private readonly IHierarchicalComponentWorkingCopy parentComponent;
		private readonly IHierarchicalComponentWorkingCopy subcomponent;
		
        /// <summary>
        /// Null until Run completes; then it holds what FilesystemClient.RemoveAsSubcomponent
        /// returned.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> Result { get; private set; }
		
		public RemoveAsSubcomponentOperation(ITeamRepository repository, Workspace workspace, IHierarchicalComponentWorkingCopy parentComponent, IHierarchicalComponentWorkingCopy subcomponent)
        {
			this.repository = repository;
			this.workspace = workspace;
		    this.parentComponent = parentComponent;
		    this.subcomponent = subcomponent;
        }
		
		public override bool Run(IProgressMonitor monitor) 
        {
            // The client takes an array of components to disconnect, and this operation always
            // sends exactly one.
            var componentsToDisconnect = new string[] { subcomponent.ItemId };
            var fsClient = FilesystemClient.DefaultInstance;
            Result = fsClient.RemoveAsSubcomponent(repository, workspace, parentComponent.ItemId, componentsToDisconnect, monitor);
            // Returns true whenever the call returns; failures surface only as exceptions thrown
            // out of Run.
            return true;
		}
	}
}
