using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service that think creates new baselines for a set of components set up in a server side map</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselines")]
  public class ParmsCreateBaselines : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>set how the operation should treat peer workspaces</summary>
    public ParmsPreOperationRefresh preoperationRefresh;
    
    /// <summary>ParmsProperty to specify operation dilemma handler handling pending changes</summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary>ParmsProperty to specify operation dilemma handler handling the out-of-sync check</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>ParmsProperty to specify operation dilemma handler having to do with target workspace
    ///  non atomic updates (a.k.a. refresh).</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary>ParmsProperty to specify operation dilemma handler
    ///  having to do with accept/update conflicts</summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary>ParmsProperty to set if snapshot contains conflicted or inaccessible configurations</summary>
    public ParmsCreateBaselineDilemmaHandler createBaselineDilemmaHandler;
    
    /// <summary>a list of baselinesCreateRequests</summary>
    public ParmsCreateBaselineRequest[] requests;
  }
}
