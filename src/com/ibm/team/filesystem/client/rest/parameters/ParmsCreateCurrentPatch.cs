using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to create a new current patch (i.e. accept a changeset with intentions of resolving conflicts) </summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch")]
  public class ParmsCreateCurrentPatch : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the workspace to create the current patch in</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the component to create the current patch in</summary>
    public string componentItemId;
    
    /// <summary>Used to resolve conflicted bounds that setBounds contains,
    ///  is not useful outside of that context</summary>
    public ParmsWorkspace sourceWorkspace;
    
    /// <summary>the specifications of the conflicts to resolve within the context
    ///  of this current patch</summary>
    public ParmsConflictsToResolve[] conflicts;
    
    /// <summary>specify how the operation should proceed when its inputs are out of sync with the server</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>specify how to handle pending changes</summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary>Specify how to handle sandbox non-atomic updates to the
    ///  sandboxPath in the case where a sandboxPath is specified and the
    ///  sandboxPath sandbox is not the same size as the workspace.</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary>specify how to handle an update which contains accept/update conflicts</summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary></summary>
    public ParmsPreOperationRefresh preoperationRefresh;
    
    /// <summary></summary>
    public ParmsExternalTool externalTool;
  }
}
