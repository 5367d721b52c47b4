/*
 * Wraps a ChangeSyncDTO so a compare call can read the file's before and after state IDs, item ID,
 * name and change kind through read-only properties, while the caller fills in the repository,
 * workspace, component and change set fields directly.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.ui.data
{
  /// <summary>
  /// Container to pass arguments to compare method.
  /// </summary>
  public class Arguments
  {

    public string repositoryURL;
    public string workspaceID;
    public string componentID;
    public string changesetID;

    public string BeforeStateID
    {
      get
      {
        return Dto.BeforeStateId;
      }
    }
    public string AfterStateID
    {
      get
      {
        return Dto.AfterStateId; 
      }
    }
    public string FileItemID
    {
      get
      {
        return Dto.VersionableItemId;
      }
    }
    public string FileName
    {
      get
      {
        return Dto.VersionableName;
      }
    }
    public bool IsAddType
    {
      get
      {
        return Dto.AddType;
      }
    }
    public bool IsDeleteType
    {
      get
      {
        return Dto.DeleteType;
      }
    }
    public bool IsMove
    {
      get
      {
        return Dto.MoveType;
      }
    }

    public ChangeSyncDTO Dto { get; private set; }

    public Arguments(ChangeSyncDTO dto)
    {
      this.Dto = dto;
    }

    /// <summary>
    /// Dto is tested first so the short-circuit keeps the FileItemID and FileName getters, which
    /// read through Dto, from running on a null Dto; workspaceID and changesetID may still be null
    /// here.
    /// </summary>
    public bool areArgsValidForCompare()
    {

      //Everything the compare command needs to work must be defined otherwise it will fail
      //Include Components
      if (Dto == null || repositoryURL == null || componentID == null || FileItemID == null || FileName == null)
      {
        return false;
      }

      return true;

    }

  }
}
