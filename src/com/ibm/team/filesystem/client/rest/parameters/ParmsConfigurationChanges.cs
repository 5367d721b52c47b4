using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handeling component configuration changes</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges")]
  public class ParmsConfigurationChanges : IParameterWrapper 
  {
    
    /// <summary>A parameter representing the workspace dilemma handler for responding to
    ///  the case where the operation encounters a workspace that does not have a process configuration.</summary>
    public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler;
    
    /// <summary>ParmsProperty to specify operation dilemma handler having to do with
    /// handling pending (uncommitted) changes.</summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary>ParmsProperty to specify operation dilemma handler
    /// handling the out-of-sync check</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>ParmsProperty to specify operation dilemma handler
    /// having to do with target workspace non atomic updates (a.k.a. refresh).</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary>ParmsProperty to specify operation dilemma handler having to do with accept/update
    /// conflicts, unversioned local changes, etc</summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary>parameters for specifying pre-operation refresh of peer workspaces.</summary>
    public ParmsPreOperationRefresh preoperationRefresh;
    
    /// <summary>Components to change in various ways</summary>
    public ParmsComponentChange[] components;
    
    /// <summary>Specify whether this operation should proceed only if the
    /// consequences are limited to the current component hierarchy,
    /// i.e. only act upon hierarchical operations.</summary>
    public bool hierarchicalOperation;
  }
}
