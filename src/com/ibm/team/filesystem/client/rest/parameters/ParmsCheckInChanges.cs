using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>This service will take an array of parameter wrappers for checking in components, shareables, and versionables</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges")]
  public class ParmsCheckInChanges : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>An array of parameter wrappers for checking in versionables</summary>
    public ParmsCheckInVersionablesRequest[] versionables;
    
    /// <summary>An array of parameter wrappers for checking in shareables</summary>
    public ParmsCheckInShareablesRequest[] paths;
    
    /// <summary>An array of parameter wrappers for checking in components</summary>
    public ParmsCheckInComponentRequest[] components;
    
    /// <summary>parameters to specify outOfSync options</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>parameter to specify operation dilemma handler</summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary>parameter to specify operation dilemma handler</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary>parameter to specify operation dilemma handler</summary>
    public ParmsCommitDilemmaHandler commitDilemmaHandler;
    
    /// <summary>parameters to specify what to do with peer workspaces</summary>
    public ParmsPreOperationRefresh preoperationRefresh;
    
    /// <summary>Optional operation flags</summary>
    public ParmsCheckInOptions checkInOptions;
  }
}
