using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to create a new changeset of an outgoing, idle changeset in the provided workspace</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCreateChangeSet")]
  public class ParmsCreateChangeSet : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The workspace in which to perform this operation</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>the item id of the component where the changeset should be created in the specified workspace</summary>
    public string componentItemId;
    
    /// <summary>currently a changeset can be prepared both as durable or cache
    ///  if true this is a cache changeset</summary>
    public bool? current;
    
    /// <summary>The comment to apply to the new changeset</summary>
    public string comment;
  }
}
