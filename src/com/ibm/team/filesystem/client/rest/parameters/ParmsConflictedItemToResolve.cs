using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Identifies a conflict to resolve in the context of an auto-merge operation</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsConflictedItemToResolve")]
  public class ParmsConflictedItemToResolve : IParameterWrapper 
  {
    
    /// <summary>Player item id identifying the component (as loaded in the target workspace) containing the item to be merged</summary>
    public string componentItemId;
    
    /// <summary>Player item id identifying the pathed resource to merge</summary>
    public string versionableItemId;
  }
}
