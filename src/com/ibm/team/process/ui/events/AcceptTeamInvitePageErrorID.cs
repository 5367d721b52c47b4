/*
 * Status codes for an accept-team-invite page: no error, four INVALID_ codes and two completion
 * codes.
 */
namespace com.ibm.team.process.ui.events
{
    public enum AcceptTeamInvitePageErrorID
    {
        ERROR_NONE, INVALID_URI, INVALID_USER, INVALID_HOST_PART, INVALID_PROJECTAREA, ACCEPT_COMPLETED, CONNECT_PROJECT_AREA_COMPLETED    
    }
}
