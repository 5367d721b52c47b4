using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service that deletes the specified folders (possibly with their content) in
  ///  the workspace (only components that were loaded as folders get deleted).</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteFoldersInWorkspace")]
  public class ParmsDeleteFoldersInWorkspace : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>the sandbox path for the workspace</summary>
    public string sandboxPath;
    
    /// <summary>the list of projects to delete</summary>
    public string[] projectsToDelete;
    
    /// <summary>A flag to remove the content from the sandbox altogether</summary>
    public bool? deleteContent;
    
    /// <summary>A parameter for specifying the behavior if the workspace is not in sync with the server</summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary>A parameter representing the sandbox dilemma handler for responding to the case 
    ///  where preserved modifications in the workspace attempt to overwrite unversioned paths</summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
  }
}
