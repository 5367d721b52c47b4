using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Container for check-in shareables requests.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest")]
  public class ParmsCheckInShareablesRequest : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the target changeset, if it&apos;s new then newChangeSetComment should be set</summary>
    public ParmsChangeSet changeSet;
    
    /// <summary>if creating a changeset, this comment will be used</summary>
    public string newChangeSetComment;
    
    /// <summary>path to the sandbox</summary>
    public string sandboxPath;
    
    /// <summary>ids of the files to check in, use empty to check in all necessary artifacts</summary>
    public string[] resourcesToCheckIn;
  }
}
