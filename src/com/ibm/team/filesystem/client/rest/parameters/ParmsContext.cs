using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>This structure defines a notion of context used to find desired workspaces and streams while accepting changes.
  ///  There must always be a repositoryUrl and itemId, but type and state can be used to give more information.
  ///  The repositoryUrl is required to find the repository containing this context.
  ///  The itemId is required to find the root context item, which could potentially be a workspace, stream or project area.
  ///  The type and state are used in checking the type of item at the root of the context, and to find
  ///  the proper state of the itemId provided.
  ///  SubContext is used to specify a sub context related to the workspace, such as PatchContext.
  ///  PatchContext is used to specifiy the optional link between a the baseline being created as part of the patch create
  ///  request.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsContext")]
  public class ParmsContext : IParameterWrapper 
  {
    
    /// <summary>The repository URL that the context is in.</summary>
    public string repositoryUrl;
    
    /// <summary>The root item id of the context, will be an item in a repository.</summary>
    public string itemId;
    
    /// <summary>An optional string specifying the exact type of the root context item, e.g. com.ibm.team.scm.Workspace or com.ibm.team.scm.Stream</summary>
    public string type;
    
    /// <summary>An optional state id that will be used to find the exact state of the root context item.
    ///  For example, specifying the type com.ibm.team.scm.Workspace in conjuction with a state id from a specific transaction of the workspace will allow
    ///  the operation to check if there is any catchup actions available for accepting.</summary>
    public long state;
    
    /// <summary>An optional sub-context that specifies more information to the current context, such as what baseline an operation is happening in context.</summary>
    public ParmsContext subContext;
  }
}
