using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Content Transfer options.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsContentTransfer")]
  public class ParmsContentTransfer : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The maximum number of threads to allocate for content transfer</summary>
    public int maxThreads;
  }
}
