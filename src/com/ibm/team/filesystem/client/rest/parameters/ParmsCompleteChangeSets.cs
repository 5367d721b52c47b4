using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to complete change sets in a workspaces</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteChangeSets")]
  public class ParmsCompleteChangeSets : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public ParmsWorkspace workspace;
    
    /// <summary></summary>
    public string[] changeSetItemIds;
    
    /// <summary></summary>
    public ParmsCloseChangeSetsDilemmaHandler closeChangeSetsDilemmaHandler;
  }
}
