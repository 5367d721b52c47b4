/*
 * Pairs a ChangeSyncDTO with a settable string recording where the moved file came from.
 */
using System;

using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.data
{
  public class MovedFileInfo
  {
    public ChangeSyncDTO DTO { get; private set; }

    public String MovedFrom { get; set; }

    public MovedFileInfo(ChangeSyncDTO dto)
    {
      DTO = dto;
    }

  }
}
