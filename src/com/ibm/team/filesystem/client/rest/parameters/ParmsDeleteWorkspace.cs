using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to determine if a&apos;peerWorkspace&apos; should be refreshed before &apos;workspace&apos; can be deleted</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteWorkspace")]
  public class ParmsDeleteWorkspace : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The workspace in which to perform this operation (required)</summary>
    public ParmsWorkspace workspace;
    
    /// <summary></summary>
    public ParmsWorkspace peerWorkspace;
  }
}
