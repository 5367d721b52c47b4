namespace com.ibm.team.foundation.core.tracing
{
    /// <summary>
    /// Constants for rational load testing logs
    /// </summary>
    public static class RTCLogConstants
    {
        /// <summary>
        /// This constant indicates the trace event is an incoming
        /// request. This can also be used for reporting timings
        /// (such as query execution time) on the server side before sending
        /// the response back to the client
        /// </summary>
        public const int TYPE1 = 1;
        /// <summary>
        /// This constant indicates the trace event is an outgoing
        /// request. This can also be used for reporting timings
        /// (such as on-wire situation) on the client side before sending
        /// the receiving response from the server
        /// </summary>
        public const int TYPE2 = 2;
    }
}
