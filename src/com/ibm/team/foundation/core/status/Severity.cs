namespace com.ibm.team.foundation.core.status
{
    /// <summary>
    /// Severity of the state of the system. Severity can me used by a monitoring component
    /// to determine course of an action in monitoring the system. For example, if a component
    /// reports a state is in ERROR, a monitoring system can take an email notification action
    /// to the controller. Instead, if the component's state is INFO, the monitoring device
    /// can take no action. There are various other reasons, this enumeration has been put to use.
    /// Please refer to the project net.jazz.web.foundation.core for its utilization.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Values start at 1 and go up with severity, so ordering comparisons work.
        /// </summary>
        OK = 1,
        INFO = 2,
        WARNING = 3,
        ERROR = 4,

        /// <summary>
        /// The work was cancelled, as the filesystem service reports it for a file it did not
        /// load.
        /// </summary>
        CANCEL = 5,

        // Other spellings the callers use for the same severities.
        INFORMATION = INFO,
        information = INFO,
        WARN = WARNING,
        Warning = WARNING,
        warning = WARNING,
        Error = ERROR,
        error = ERROR,
        cancel = CANCEL
    }
}
