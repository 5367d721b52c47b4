namespace com.ibm.team.process.common
{
    /// <summary>
    /// STATE_INITIAL comes before any login. Logging out moves to STATE_LOGGED_OUT rather than back
    /// to STATE_INITIAL. Callers name the logged-in state (the area read from a logged-in
    /// repository) and the logged-out state in several ways; those names are aliases.
    /// </summary>
    public enum ProjectAreaState { 
        STATE_INITIAL, 
        STATE_LOGGED_IN, 
        STATE_LOGGED_OUT,
        LOGGED_IN = STATE_LOGGED_IN,
        CONNECTED = STATE_LOGGED_IN,
        ACTIVE = STATE_LOGGED_IN,
        ACCESS_GRANTED = STATE_LOGGED_IN,
        INITIALIZED = STATE_LOGGED_IN,
        STARTED = STATE_LOGGED_IN,
        LOGGED_OUT = STATE_LOGGED_OUT
    }
}
