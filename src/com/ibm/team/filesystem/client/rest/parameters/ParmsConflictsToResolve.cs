using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Parameters for auto merge to describe and classify a merge</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve")]
  public class ParmsConflictsToResolve : IParameterWrapper 
  {
    
    /// <summary></summary>
    public string componentItemId;
    
    /// <summary></summary>
    public string versionableItemId;
    
    /// <summary>&apos;file&apos; or &apos;folder&apos; or &apos;symlink&apos;</summary>
    public string kind;
    
    /// <summary>&apos;delete&apos; or &apos;move&apos; or &apos;file_content&apos; or &apos;text_property&apos; or &apos;binary_property&apos; or &apos;file_text_property&apos;</summary>
    public string conflictType;
  }
}
