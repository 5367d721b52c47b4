using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to complete the current patch (all open change sets for a workspace)</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPatch")]
  public class ParmsCompleteCurrentPatch : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the workspace to complete the current patch in (change sets)</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>Parameter to indicate optional link between the new baseline and the current patch,
    ///  may be used for some live workspaces and will be required in the future</summary>
    public string componentItemId;
    
    /// <summary>Parameter specifying default confirmation to current patch completing</summary>
    public bool createLink;
    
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
    
    /// <summary></summary>
    public ParmsCompleteCurrentPortDilemmaHandler completeCurrentPortDilemmaHandler;
  }
}
