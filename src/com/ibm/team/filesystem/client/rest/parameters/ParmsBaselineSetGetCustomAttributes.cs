using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Parameters for service to retrieve custom attributes of a baseline set</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSetGetCustomAttributes")]
  public class ParmsBaselineSetGetCustomAttributes : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the point to retrieve custom attributes</summary>
    public ParmsBaselineSet baselineSet;
  }
}
