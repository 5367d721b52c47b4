using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to compare workspaces and/or snapshots.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCompareCE")]
  public class ParmsCompareCE : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The context to compare from (context 1).</summary>
    public ParmsContext context1;
    
    /// <summary>The context to compare against (context 2).</summary>
    public ParmsContext context2;
    
    /// <summary>The context to get comparisons for.  This component must be active in both contexts.</summary>
    public string component;
    
    /// <summary>The components to include</summary>
    public string[] includedComponents;
  }
}
