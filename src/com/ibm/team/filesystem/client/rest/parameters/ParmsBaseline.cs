using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>The container for baseline operation parameters</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline")]
  public class ParmsBaseline : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the url of the repository that contains this baseline.</summary>
    public string repositoryUrl;
    
    /// <summary>the item id of the baseline that is being operated on. the item id should be a UUID.
    ///  Note: this cannot be a baseline alias.</summary>
    public string baselineItemId;
  }
}
