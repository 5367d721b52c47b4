namespace com.ibm.team.filesystem.service.rest
{

    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.foundation.dtos;

    /// <summary>
    /// This class is used to communicate with the daemon's idle-shutdown feature.
    /// 
    /// If the parameter is passed with a value of 0, then there will be no timeout.  (This is the default.)
    /// Passing a value which is not 0 will enable startup and idle timeout in the daemon.
    /// 
    /// Passing a value of -1 will cause the client to ping the server.  If no timeout is configured in the
    /// daemon, then the value will be unaffected.  If a timeout is configured, the
    /// new value will replace the old value, this has the effect of resetting the timeout.
    /// 
    /// Otherwise, the value should be a positive integer which indicates the number of milliseconds of idle
    /// time the daemon should tolerate before shutting itself down.
    /// 
    /// The value is persistent.  Once configured, it does not need to be re-specified until you want 
    /// a new value.
    /// 
    /// If the CLI crashes, it will not be able to send the shutdown signal to the daemon before exiting.  This is
    /// one of the reasons the ping facility is provided.  You can use the ping facility and not specify a timeout
    /// at the time the CLI exits.  As long as there is a timeout value which has been previously configured, it will
    /// continue to ping the daemon periodically and thus prevent it from terminating due to a long idle.
    /// </summary>
    public class TimeoutParam : IParameterWrapper, IValidatingParameterWrapper
    {
        /// <seealso cref="TimeoutParam"/>
        public long millisOfInactivityBeforeShutdown = 0;
    }
}
