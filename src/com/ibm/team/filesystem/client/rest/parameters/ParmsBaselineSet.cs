using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>The container for baseline set operation parameters</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSet")]
  public class ParmsBaselineSet : IParameterWrapper 
  {
    
    /// <summary></summary>
    public string repositoryUrl;
    
    /// <summary>the item id of the baseline set that is being operated on. the item id should be a UUID.
    ///  Note: this cannot be a baseline set alias.</summary>
    public string baselineSetItemId;
  }
}
