using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to associate Collab App workitems with single sandbox</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAssociateChangeRequestInfo")]
  public class ParmsAssociateChangeRequestInfo : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The repository url</summary>
    public string repositoryUrl;
    
    /// <summary>item ids of the project area for which the sandbox is being made</summary>
    public string[] projectAreaItemIds;
  }
}
