/*
 * Four modes, REMOTE 0, LOCAL_REMOTE 1, LOCAL 2 and AUTOMATIC 3; every later name is an alias, so
 * for example None equals AUTOMATIC.
 */
namespace com.ibm.team.filesystem.ui
{
    public enum ComputeChanges
    {
        REMOTE,
        LOCAL_REMOTE,
        LOCAL,
        AUTOMATIC,
        None = AUTOMATIC,
        RemoteOnly = REMOTE,
        Remote = REMOTE,
        LocalAndRemote = LOCAL_REMOTE,
        Both = LOCAL_REMOTE,
        LocalOnly = LOCAL,
        Local = LOCAL
    }
}
