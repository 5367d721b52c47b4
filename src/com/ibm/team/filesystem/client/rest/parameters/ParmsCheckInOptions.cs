using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Checkin options</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInOptions")]
  public class ParmsCheckInOptions : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>Set to true to allow non-atomic commits, default is false</summary>
    public bool? allowNonAtomicCommit;
    
    /// <summary>The maximum number of files to upload concurrently</summary>
    public int numberOfUploads;
  }
}
