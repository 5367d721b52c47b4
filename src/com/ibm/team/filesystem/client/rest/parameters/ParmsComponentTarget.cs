using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to add or remove a single contributor to a given workspace and component</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsComponentTarget")]
  public class ParmsComponentTarget : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the active workspace (set during POST in REST SPI)</summary>
    public ParmsWorkspace activeWorkspace;
    
    /// <summary>the components to load or unload</summary>
    public string[] activeComponentItemIds;
    
    /// <summary>the target workspace (set in POST parameters in REST SPI)</summary>
    public ParmsWorkspace targetWorkspace;
  }
}
