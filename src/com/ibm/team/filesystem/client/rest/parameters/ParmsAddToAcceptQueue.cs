using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to add changes to the accept queue</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAddToAcceptQueue")]
  public class ParmsAddToAcceptQueue : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public ParmsWorkspace workspace;
    
    /// <summary></summary>
    public string componentItemId;
    
    /// <summary></summary>
    public string[] ids;
    
    /// <summary></summary>
    public string afterId;
  }
}
