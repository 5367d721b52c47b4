using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;
namespace com.ibm.team.filesystem.client.workitems.rest.parameters {
  /// <summary>Param object containing the target source and changeset ids</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsChangeSetsToSource")]
  public class ParmsChangeSetsToSource : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the array of changesets</summary>
    public string[] changeSetIds;
    
    /// <summary>the target source to verify</summary>
    public ParmsWorkspace source;
  }
}
