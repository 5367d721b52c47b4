using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to combine a delete/add as a rename of each item tied to the corresponding versionable item id</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCombineDeleteAdd")]
  public class ParmsCombineDeleteAdd : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the sandbox to operate on</summary>
    public string sandboxPath;
    
    /// <summary>the versionable item id of the deleted item to combine with an add</summary>
    public string deletion;
    
    /// <summary>the versionable item id of the added item to combine with a delete</summary>
    public string addition;
  }
}
