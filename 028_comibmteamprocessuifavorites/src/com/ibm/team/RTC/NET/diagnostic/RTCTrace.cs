using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// RTC tracing , Can be used to turn on , trace and get detailed reports from the RTC
    /// </summary>
    class RTCTrace
    {


        /// <summary>
        /// Constant for timestamp
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// The switch name
        /// </summary>
        static readonly string switchName;

        /// <summary>
        /// The assemlby name
        /// </summary>
        static readonly AssemblyName assemblyName;

        /// <summary>
        /// Trace SWITCH used
        /// </summary>
        private static readonly TraceSwitch swich;

        #region PROPERTIES
        /// <summary>
        /// STARTDATE/TIMESTAMP LOGGED with the LOGS
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// Current Tracing Level
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;
            }
            set
            {
                swich.Level = value;
            }
        }
        #endregion


        #region METHODS

        /// <summary>
        /// STATIC CONSTRUCTOR USED TO RESIGSTER THEE TraceSwitch Levels
        /// </summary>
        static RTCTrace()
        {
            //GET THE INFORMATION ABOUT THE ASSEMBLY BEING USED
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The switch name is the assembly name plus "TraceLevel"; for an assembly named
            // "Favorites" this gives "FavoritesTraceLevel", which is the name a configuration file
            // must use to set its level.
            assemblyName = myAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";

            //INITIALIZE A SISWTCH BASED ON THE ASSMLBY NAME IN WHICH THE TRACE IS BEING COLLECTED
            swich = new System.Diagnostics.TraceSwitch(switchName,
            "The Switch for assemly" + assemblyName.FullName);

            // use the timestamp of the default logger
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Handle to Exceptions
        /// </summary>
        /// <param name="ex">Exception Thrown by C#</param>
        internal static void Exception(Exception ex)
        {
            // Each line is prefixed with a millisecond-precision local timestamp and the assembly
            // name, used as the trace category.
            string dtm = DateTime.Now.ToString(dateFormat);
            string identifier = dtm + " " + assemblyName.Name;
            string message = String.Format("Exception {0} occurred; " +
                                            "Message: {1}; " +
                                            "Stack Trace: {2}",
            ex.GetType().ToString(), ex.Message, ex.StackTrace);
            // Exceptions are written whatever level either switch is set to.
            Trace.WriteLine(message, identifier);
        }





        /// <summary>
        /// Handle REgular Messages
        /// </summary>
        /// <param name="level">Level of Tracing , helps you filter the logs based on configurable levels</param>
        /// <param name="s">LOG Message</param>
        internal static void Msg(TraceLevel level, string s)
        {
            string dtm = DateTime.Now.ToString(dateFormat);
            string identifier = dtm + " " + assemblyName.Name;
            // A message is written if this assembly's switch or the default logger's last known
            // switch allows the level, so raising either one is enough; Error messages are always
            // written.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, identifier);
        }

        /// <summary>
        /// Handle Regular Messages that take Objects as Parameters
        /// </summary>
        /// <param name="level">Level of Tracing , helps you filter the logs based on configurable levels</param>
        /// <param name="o">LOG message</param>
        /// <remarks>
        /// This has been created to  fix the AMBIGUOUS CALLS ErrorCode
        /// </remarks>
        internal static void Msg(TraceLevel level, object o)
        {
            string dtm = DateTime.Now.ToString(dateFormat);
            string identifier = dtm + " " + assemblyName.Name;
            // Same filter as the string overload; this overload exists so calls passing an object
            // do not resolve ambiguously.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error,
                            o, identifier);
        }

 
        #endregion

    }
}
