using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Parameters for service to manipulate custom attributes of a baseline</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineCustomAttributes")]
  public class ParmsBaselineCustomAttributes : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the point to manipulate custom attributes</summary>
    public ParmsBaseline baseline;
    
    /// <summary>custom attributes to set (i.e. create or modify)</summary>
    public ParmsProperty[] setCustomAttrs;
    
    /// <summary>custom attributes to unset (i.e. delete)</summary>
    public string[] unsetCustomAttrs;
  }
}
