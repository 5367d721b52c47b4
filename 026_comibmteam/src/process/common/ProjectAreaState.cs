namespace com.ibm.team.process.common
{
    /// <summary>
    /// STATE_INITIAL comes before any login. Logging out moves to STATE_LOGGED_OUT rather than back
    /// to STATE_INITIAL.
    /// </summary>
    public enum ProjectAreaState { 
        STATE_INITIAL, 
        STATE_LOGGED_IN, 
        STATE_LOGGED_OUT 
    }
}
