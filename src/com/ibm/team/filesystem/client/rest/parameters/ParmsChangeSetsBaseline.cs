using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to dynamically retrieve the changes since a baseline.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSetsBaseline")]
  public class ParmsChangeSetsBaseline : IValidatingParameterWrapper 
  {
    
    /// <summary>the active workspace, this workspace should be set for the connection</summary>
    public ParmsWorkspace activeWorkspace;
    
    /// <summary>the target workspace</summary>
    public ParmsWorkspace targetWorkspace;
    
    /// <summary>the target baseline</summary>
    public ParmsBaseline baseline;
    
    /// <summary>the item id of the component context</summary>
    public string componentItemId;
  }
}
