using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>The checkin policy specifies how to handle getModificationPolicy and
  ///  what to do when asynchronous implicit checkpoints are found.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCheckinPolicy")]
  public class ParmsCheckinPolicy : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary></summary>
    public bool autoCheckin;
  }
}
