using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to change a component&apos;s configuration hierarchy
  ///  This service is add-only at this point, with the removal functionality
  ///  not yet implemented.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsComponentHierarchyChange")]
  public class ParmsComponentHierarchyChange : IValidatingParameterWrapper 
  {
    
    /// <summary>the changeset item id where the change is found</summary>
    public string changeSetUuid;
    
    /// <summary>the item id of the component for which to alter the hierarchy</summary>
    public string parentComponentUuid;
    
    /// <summary>The components to add to this node (item ids)</summary>
    public string[] subcomponentsToAddUuids;
    
    /// <summary>The components to 'remove' from this node (item ids).
    ///  The container component must have legal ownership of the
    ///  specified configurations defined by setComponents</summary>
    public string[] subcomponentsToRemoveUuids;
  }
}
