using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to handle dilemmas during complete change set operation.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCloseChangeSetsDilemmaHandler")]
  public class ParmsCloseChangeSetsDilemmaHandler : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>handler of the in-progress-ports dilemma</summary>
    public string portsInProgressInstruction;
  }
}
