using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Container for check-in versionables requests.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest")]
  public class ParmsCheckInVersionablesRequest : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the workspace to operate on, this workspace should be set for the connection</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the item id of the component to check in under</summary>
    public string componentItemId;
    
    /// <summary>the item id of the change set to group these changes with</summary>
    public string changeSetItemId;
    
    /// <summary>if creating a change set, this comment can specify its description</summary>
    public string newChangeSetComment;
    
    /// <summary>an array of item ids of resources to check in</summary>
    public string[] versionablesToCheckIn;
  }
}
