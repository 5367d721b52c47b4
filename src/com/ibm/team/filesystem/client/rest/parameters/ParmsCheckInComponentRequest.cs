using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>This service accepts an isolated check-in request for one component, and the workspace to operate on</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest")]
  public class ParmsCheckInComponentRequest : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the workspace to operate on, this workspace should be set for the connection</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the item id of the component to check in</summary>
    public string componentItemId;
    
    /// <summary>the item id of the change set to group these changes with</summary>
    public string changeSetItemId;
    
    /// <summary>if creating a change set, this comment can specify its description</summary>
    public string newChangeSetComment;
  }
}
