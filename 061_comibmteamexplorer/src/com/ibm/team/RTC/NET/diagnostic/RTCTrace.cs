using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
#if TRACE
    /// <summary>
    /// Class for all TRACE handling. This requires the use of debug version of the dll.
    /// Namely, MyAssembly.dll.<br></br>
    /// See <see cref="System.Diagnostics.TraceSwitch"/> for enabling the debug build.
    /// </summary>
    internal class RTCTrace
    {
        #region Trace infrastructure

        private static readonly string switchName;
        private static readonly System.Reflection.AssemblyName assemblyName;
        private static readonly System.Diagnostics.TraceSwitch swich;


        /// <summary>
        /// The format for outputting date time in this class.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Gets the preformatted timestamp string shared with the logger.
        /// </summary>
        /// <value>The timestamp.</value>
        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            assemblyName = currentAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            
            // the timestamp needs to be the same in every assembly
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        #endregion


        #region Traces

        /// <summary>
        /// Record exception.  Since exceptions should always be recorded,
        /// no level is given.
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            // the message format might get formatted twice in the singleton with synch stuff on it
            string realMsgFormat = DateTime.Now.ToString(dateFormat);

            // the message to be printed
            string displayMsg = realMsgFormat + " " + assemblyName.Name;

            // the message to trace
            string messageToTrace = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                    ex.GetType().ToString(), ex.Message, ex.StackTrace);

            // It goes to the unified log no matter what, since an exception should always be sent
            Trace.WriteLine(messageToTrace, displayMsg);
        }

        /// <summary>
        /// Record the user's Trace message if the given level is enabled or is an error.
        /// </summary>
        /// <param name="s"></param>
        internal static void Msg(TraceLevel level, string s)
        {
            // the message format might get formatted twice in the singleton with synch stuff on it
            string realMsgFormat = DateTime.Now.ToString(dateFormat);

            // the message to be printed
            string displayMsg = realMsgFormat + " " + assemblyName.Name;
            Trace.WriteLineIf(false
                            || RTCTrace.swich.Level >= level
                            || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                            || level == TraceLevel.Error
                            , s, displayMsg);
        }

        /// <summary>
        /// Record the user's Trace message if the given level is enabled or is an error.
        /// </summary>
        /// <param name="o"></param>
        internal static void Msg(TraceLevel level, object o)
        {
            // the message format might get formatted twice in the singleton with synch stuff on it
            string realMsgFormat = DateTime.Now.ToString(dateFormat);
           
            // the message to be printed
            string displayMsg = realMsgFormat + " " + assemblyName.Name;
            Trace.WriteLineIf(false
                            || RTCTrace.swich.Level >= level
                            || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                            || level == TraceLevel.Error
                            , o, displayMsg);
        }

        #endregion Traces
    }
#endif
}
