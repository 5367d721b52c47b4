using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service that returns change summary (a detailed description including size) for change set or versionable</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSummary")]
  public class ParmsChangeSummary : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The workspace in which to perform this operation</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>item id for the change set whose summary is being requested</summary>
    public string changeSetItemId;
    
    /// <summary>item id for the versionable whose summary is being requested</summary>
    public string versionableItemId;
  }
}
