/*
 * Maps a tree item type and its wrapped object to an icon URI. Project and team areas use an
 * archived icon when the wrapped object reports itself archived; users always get the same icon.
 */
using System;
using com.ibm.team.process.common;
namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
  class UserTeamAreaTreeItemUtil
  {
    public Uri GetIconUri(UserTeamAreaTreeItemType type, object handle)
    {
      string objGif = string.Empty;
      switch (type)
      {
        case UserTeamAreaTreeItemType.PROJECTAREA: {
              bool val = false;
              if (handle is ProjectAreaWorkingCopy)
              {
                ProjectAreaWorkingCopy paWC =
                    handle as ProjectAreaWorkingCopy;
                // The archived icon needs a ProjectAreaWorkingCopy with a non-null DTO whose
                // Archived flag is set. Any other handle gets the normal project area icon.
                if (paWC.DTO != null && paWC.DTO.Archived)
                {
                  val = true;
                }
              }
              if (!val)
              {
                objGif = "projectarea_obj.gif";
              }
              else
              {
                objGif = "projectarea_archived_obj.gif";
              }
              break;
            }
        case UserTeamAreaTreeItemType.TEAMAREA: {
              bool val = false;
              if (handle is TeamAreaWorkingCopy)
              {
                TeamAreaWorkingCopy taWC = handle as TeamAreaWorkingCopy;
                // A team area reads Archived directly from the working copy, with no DTO step.
                if (taWC.Archived)
                {
                  val = true;
                }
              }
              if (!val)
              {
                objGif = "teamarea_obj.gif";
              }
              else
              {
                objGif = "teamarea_archived_obj.gif";
              }
              break;
            }
        case UserTeamAreaTreeItemType.USER:
          objGif = "user_obj.gif";
          break;
      }
      // A type not matched above reaches this call with the empty name it started with.
      Uri imageUri = ProcessImageCollection.GetImageUri(objGif);
      return imageUri;
    }
  }
}
