/*
 * Error codes for a connection page; NONE is an alias with the same value as ERROR_NONE.
 */
namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    public enum JazzHubConnectionPageErrorID
    {
        ERROR_NONE, REPSITORY_EXISTS, INVALID_URI, INVALID_USER, INVALID_HOST_PART, INVALID_TIMEOUT, USER_READONLY,
        NONE = ERROR_NONE
    }
}
