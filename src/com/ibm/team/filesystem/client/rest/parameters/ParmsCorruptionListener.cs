using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Parameters for service to a corruption listener</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCorruptionListener")]
  public class ParmsCorruptionListener : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the listener key</summary>
    public string listenerKey;
    
    /// <summary>flag to determine whether to add or remove the corruption listener</summary>
    public bool addListener;
  }
}
