using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handling dilemmas in create baseline set operation</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineSetDilemmaHandler")]
  public class ParmsCreateBaselineSetDilemmaHandler : IParameterWrapper 
  {
    
    /// <summary>parent resolution instruction for the conflicted configurations dilemma</summary>
    public string conflictedConfigurationsDirection;
    
    /// <summary>parent resolution instruction for the conflicted configurations in subcomponents dilemma</summary>
    public string conflictedConfigurationsInSubcomponentsDirection;
    
    /// <summary>parent resolution instruction for the active change sets in subcomponents dilemma</summary>
    public string activeChangeSetsInSubcomponentsDirection;
    
    /// <summary>parent resolution instruction for the active change sets in directly contained configurations dilemma</summary>
    public string activeChangeSetsInConfigurationsDirection;
    
    /// <summary>parent resolution instruction for the inaccessible configurations in subcomponents dilemma</summary>
    public string inaccessibleConfigurationsInSubcomponentsDirection;
    
    /// <summary>parent resolution instruction for the not found configurations in subcomponents dilemma</summary>
    public string notFoundConfigurationsInSubcomponentsDirection;
    
    /// <summary></summary>
    public string entireHierarchyNotInSnapshotDirection;
  }
}
