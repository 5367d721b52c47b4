using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>This service takes the the ID returned by &apos;allocateCE&apos;, and removes all temporary files associated
  ///  with it (e.g., the CE database will be shut down and those database files removed).</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeallocateCE")]
  public class ParmsDeallocateCE : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The value returned by the &apos;allocateCE&apos; service (required)</summary>
    public string inputID;
  }
}
