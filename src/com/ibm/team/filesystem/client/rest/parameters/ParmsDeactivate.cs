using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to deactivate a set of workspaces</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeactivate")]
  public class ParmsDeactivate : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public ParmsWorkspace[] workspaces;
  }
}
