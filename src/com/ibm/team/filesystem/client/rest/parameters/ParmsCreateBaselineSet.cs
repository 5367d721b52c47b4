using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to create a baseline for each component configuration to which a peer
  ///  has subscribed (or will subscribe based on the git map URL received from the server</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineSet")]
  public class ParmsCreateBaselineSet : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>whether to refresh all peer workspaces before fetching the mapping info</summary>
    public ParmsPreOperationRefresh preoperationRefresh;
    
    /// <summary>ParmsProperty to specify operation dilemma handler
    /// handling pending changes</summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary>The workspace that the baseline set must available in</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>ParmsProperty of items to exclude from baseline set creation.</summary>
    public string[] excludedComponentItemIds;
    
    /// <summary>ParmsProperty of the baseline set name.  Setting this overrides setting
    ///  the individual baseline names via componentBaselineName</summary>
    public string name;
    
    /// <summary>ParmsProperty of the baseline set comment.  Clients can set this comment
    ///  or the specific baseline comment componentBaselineComment.</summary>
    public string comment;
    
    /// <summary>Determine whether the operation should create new baselines if there are pending changes</summary>
    public bool? createNewBaselines;
    
    /// <summary>should a new baseline always be created in every request</summary>
    public bool? forceBaselineCreation;
    
    /// <summary>the out of sync instruction this operation should use when it makes a call
    ///  to update its sandbox before performing the simple mapping.</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>the ParmsProperty setting the sandboxUpdateDilemmaHandler for this operation.</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary>the ParmsProperty setting the updateDilemmaHandler for this operation.</summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary>the ParmsProperty setting the createBaselineSetDilemmaHandler for this operation.</summary>
    public ParmsCreateBaselineSetDilemmaHandler createBaselineSetDilemmaHandler;
  }
}
