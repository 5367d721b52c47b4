using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Data structure for handeling check-in commit dilemmas</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler")]
  public class ParmsCommitDilemmaHandler : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>handler for if resource text format doesn&apos;t match the target&apos;s text format</summary>
    public ParmsLineDelimiterDilemmaHandler lineDelimiterDilemmaHandler;
    
    /// <summary>handler for if resource doesn&apos;t have a charset that&apos;s reflected in content type</summary>
    public ParmsEncodingDilemmaHandler encodingDilemmaHandler;
    
    /// <summary>handler for if outgoing predecessor version contains content that will cease to exist.</summary>
    public string predecessorContentDeletedInstruction;
    
    /// <summary>handler for if resources attempted to be committed with patch content into a stream/project.  Could be an accident.</summary>
    public string nonPatchShareablesInstruction;
    
    /// <summary>handler if the target workspace has local conflicts that are currently preventing check-ins or deliver/accepts.</summary>
    public string localConflictsInstruction;
  }
}
