using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>parameters needed to identify previous valid parent contents used in case current was deleted before delivery/accept as a patch</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsChangesToRelocate")]
  public class ParmsChangesToRelocate : IParameterWrapper 
  {
    
    /// <summary>item id of the versionable changeset.  this future is not implemented.
    ///  @not-implemented</summary>
    public string changeSetItemId;
    
    /// <summary>item id of the versionable to be relocated.  this feature is not implemented
    ///  @not-implemented</summary>
    public string versionableItemId;
  }
}
