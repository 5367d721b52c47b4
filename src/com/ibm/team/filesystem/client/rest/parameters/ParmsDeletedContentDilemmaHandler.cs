using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handeling commit dilemmas</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeletedContentDilemmaHandler")]
  public class ParmsDeletedContentDilemmaHandler : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>handler for if resource text format doesn&apos;t match the target&apos;s text format</summary>
    public string deletedContentDirection;
  }
}
