using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to abort the current patch that accepts an array of component item Ids</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAbortCurrentPatch")]
  public class ParmsAbortCurrentPatch : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public ParmsWorkspace workspace;
    
    /// <summary></summary>
    public string[] componentItemIds;
    
    /// <summary></summary>
    public string action;
    
    /// <summary></summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary></summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary></summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary></summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary></summary>
    public ParmsPreOperationRefresh preoperationRefresh;
  }
}
