/*
 * A tree item that records whether it is a project area, team area or user, and gets its icon from
 * that type and the object it wraps.
 */
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
  public class UserTeamAreaTreeItem : TreeItem
  {
    private UserTeamAreaTreeItemType type;

    public UserTeamAreaTreeItem(String name, UserTeamAreaTreeItemType type, object ohandle) :
        this(name, type, null, ohandle) { }

    /// <summary>
    /// The icon URI is computed once, at construction, from the type and the handle.
    /// </summary>
    public UserTeamAreaTreeItem(string strname, UserTeamAreaTreeItemType treeItemType, TreeItem parent, object ohandle) :
        base(strname, new UserTeamAreaTreeItemUtil().GetIconUri(treeItemType, ohandle), parent, ohandle)
    {
      this.type = treeItemType;
    }

    public UserTeamAreaTreeItemType Type
    {
      get
      {
        return type;
      }
    }
  }
}
