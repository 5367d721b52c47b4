using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handeling complete current port dilemmas</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPortDilemmaHandler")]
  public class ParmsCompleteCurrentPortDilemmaHandler : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>handler if the target workspace has local conflicts that are currently preventing check-ins or deliver/accepts.</summary>
    public string unresolvedChangesInstruction;
  }
}
