/*
 * Node kinds of a user team area tree: project area, team area and user.
 */
namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    public enum UserTeamAreaTreeItemType
    {
        PROJECTAREA, TEAMAREA, USER
    }
}
