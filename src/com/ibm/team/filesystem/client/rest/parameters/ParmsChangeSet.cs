using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>The container for change set operation parameters</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSet")]
  public class ParmsChangeSet : IParameterWrapper 
  {
    
    /// <summary></summary>
    public string repositoryUrl;
    
    /// <summary>the item id of the change set that is being operated on. the item id should be a UUID. 
    ///  Note: this cannot be a change set alias.</summary>
    public string changeSetItemId;
  }
}
