/*
 * Operation that attaches existing components as subcomponents of a parent component in a
 * workspace. It makes one filesystem client call with all subcomponent item ids and keeps the
 * hierarchy the client returns.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;




namespace com.ibm.team.scm.ui.operations
{
    public class AddSubcomponentOperation : AbstractOperation
    {
        private readonly ITeamRepository repository;
        private readonly Workspace workspace;
        private readonly ComponentWorkingCopy parentComponent;
        /// <summary>
        /// The caller's list is kept by reference, so items added or removed before Run change
        /// which ids are sent.
        /// </summary>
        private List<ComponentWorkingCopy> subcomponents;

        /// <summary>
        /// Null until Run completes; then it holds what FilesystemClient.AddSubcomponents returned.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> Result { get; private set; }
		
	    public AddSubcomponentOperation(ITeamRepository repository, Workspace workspace, ComponentWorkingCopy parent, List<ComponentWorkingCopy> subcomponents) 
        {
		    this.repository = repository;
		    this.workspace = workspace;
		    this.parentComponent = parent;
		    this.subcomponents = subcomponents;
	    }
		
	    public override bool Run(IProgressMonitor monitor) 
        {
            // Item ids go out in list order; an empty list still makes the call, with an empty
            // array.
            string[] subcomponentsIDsString = new string[this.subcomponents.Count];
            for (int i = 0; i < this.subcomponents.Count; i++) { subcomponentsIDsString[i] = this.subcomponents[i].ItemId; }
            var fsClient = FilesystemClient.DefaultInstance;
		    Result = fsClient.AddSubcomponents(repository, workspace, this.parentComponent.ItemId, subcomponentsIDsString, monitor);
            // Reports success unconditionally; any exception from the client call propagates out
            // of Run instead of giving a false result.
            return true;
	    }
    }
}
