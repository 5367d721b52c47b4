using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Information required to identify a seed for a component.  The seed is the configuration in the parent component
  ///  that represents the desired state for the component that is just now being loaded.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed")]
  public class ParmsComponentSeed : IParameterWrapper 
  {
    
    /// <summary>the repository to search</summary>
    public string repositoryUrl;
    
    /// <summary>the itemTypeId of the seedItemId, i.e. baseline, changeset, workspace</summary>
    public string itemTypeId;
    
    /// <summary>the item id of the desired state, a seed</summary>
    public string itemId;
  }
}
