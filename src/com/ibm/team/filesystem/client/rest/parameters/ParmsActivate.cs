using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to activate a set of workspaces</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsActivate")]
  public class ParmsActivate : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public ParmsWorkspace[] workspaces;
  }
}
