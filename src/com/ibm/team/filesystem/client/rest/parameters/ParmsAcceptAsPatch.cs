using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to accept a set of changesets as a patch in the current sandbox</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAcceptAsPatch")]
  public class ParmsAcceptAsPatch : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The repository</summary>
    public string repositoryUrl;
    
    /// <summary>The changesets to accept</summary>
    public string[] changeSetItemIds;
    
    /// <summary>Reverse the changes (undo)</summary>
    public bool? reverse;
    
    /// <summary>Allow merge-type undos (reverse==true)</summary>
    public bool? merge;
    
    /// <summary>This is the context that identifies the physical location where the changes are to be made</summary>
    public ParmsContext context;
  }
}
