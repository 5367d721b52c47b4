using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Input data structure for create baseline service</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineRequest")]
  public class ParmsCreateBaselineRequest : IParameterWrapper 
  {
    
    /// <summary>the workspace to operate on, this workspace should be set for the connection</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the item id of the component to create the baseline for</summary>
    public string componentItemId;
    
    /// <summary>the optional name of the new baseline, if not set, a new name will be generated.  If the baseline name
    ///  ends with &apos;(Server would increment)&apos;, the server appends an integer that makes the name unique. 
    ///  Use &apos;(Server would increment)&apos; to create multiple baselines by calling createBaselines with a name
    ///  such as &apos;foodBaseline (Server would increment)&apos;. In that case, the baselines will be named sequentially, e.g.:
    ///  &apos;fooBaseline 33&apos;, &apos;fooBaseline 34&apos;, etc.</summary>
    public string name;
    
    /// <summary>the optional comment to set on the new baseline, if not set, a default comment will be generated</summary>
    public string comment;
  }
}
