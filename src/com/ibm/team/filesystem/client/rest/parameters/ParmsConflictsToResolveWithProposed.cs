using com.ibm.team.foundation.dtos;
namespace com.ibm.team.filesystem.client.rest.parameters {
  /// <summary>Parameters for auto merging a specific item, optionally permitting the workspace to
  ///  specify a specific location in the target workspace to use to place the result</summary>	
  [RestServiceName( "com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed")]
  public class ParmsConflictsToResolveWithProposed : IParameterWrapper 
  {
    
    /// <summary></summary>
    public string componentItemId;
    
    /// <summary></summary>
    public string versionableItemId;
    
    /// <summary>&apos;file&apos; or &apos;folder&apos; or &apos;symlink&apos;</summary>
    public string kind;
    
    /// <summary>&apos;delete&apos; or &apos;move&apos; or &apos;file_content&apos; or &apos;text_property&apos; or &apos;binary_property&apos; or &apos;file_text_property&apos;</summary>
    public string conflictType;
    
    /// <summary>the item id for the folder used to hold the location of this conflict,
    ///  if the location of the conflict was changed prior to this parameter wrapper&apos;s
    ///  inception</summary>
    public string newParentFolderItemId;
    
    /// <summary>the location of this conflict used to name this conflict in the target sandbox,
    ///  if specified, this name will be used, otherwise the default name will be used</summary>
    public string newName;
  }
}
