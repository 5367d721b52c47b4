using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to delete remote content</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteContent")]
  public class ParmsDeleteContent : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the url of the repository containing the content</summary>
    public string repositoryUrl;
    
    /// <summary>The item id of the content to delete</summary>
    public string itemId;
    
    /// <summary>The state id of the content to delete</summary>
    public string stateId;
    
    /// <summary>force the delete even if we don&apos;t know it is an orphan</summary>
    public bool force;
  }
}
