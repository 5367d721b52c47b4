using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Service to perform automatic merge resolution for a set of items.
  /// Note that this service will prefer as stream/project delivery instead of
  /// accepting as a patch.</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsAutoMerge")]
  public class ParmsAutoMerge : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper 
  {
    
    /// <summary>The workspace in which to perform this operation</summary>
    public ParmsWorkspace workspace;
    
    /// <summary>The conflicted items to be resolve.
    ///  This is ignored if resolveAllConflicts is set to true.
    ///  Folder-type entries in this list refer to folders in the target repository.
    ///  Non-folder entries refer to files or symbolic links in the target repository.</summary>
    public ParmsConflictsToResolve[] conflictsToResolve;
    
    /// <summary>If resolving conflicts from a patch, the specific files and folders to resolve
    ///  from the patch</summary>
    public ParmsConflictedItemToResolve[] itemsToResolve;
    
    /// <summary></summary>
    public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    
    /// <summary></summary>
    public ParmsOutOfSyncInstructions outOfSyncInstructions;
    
    /// <summary></summary>
    public ParmsUpdateDilemmaHandler updateDilemmaHandler;
    
    /// <summary></summary>
    public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
    
    /// <summary></summary>
    public string missingRequiredChangesDilemmaHandler;
    
    /// <summary>Pass-in unavailable storage mergers for 'content' file/text resolution instruction.
    /// This will only come into play when choosing file/text resolution, and
    /// if content merge capability is unavailable for this file/text's content type
    /// (and this file/text doesn't have a custom merge provider either).</summary>
    public ParmsMissingStorageMergerDilemmaHandler missingStorageMergerDilemmaHandler;
    
    /// <summary>The external tool to use to perform the merges, optional (null will prevent launching)</summary>
    public ParmsExternalTool externalTool;
  }
}
