using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Param object containing changesets to accept and workspace</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAcceptChangeSets")]
  public class ParmsAcceptChangeSets : IParameterWrapper 
  {
    
    /// <summary>the workspace in which to perform the operation</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the array of changesets</summary>
    public ParmsChangeSet[] changeSets;
  }
}
