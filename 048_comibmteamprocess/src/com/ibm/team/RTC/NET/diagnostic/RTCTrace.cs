using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Writes timestamped trace lines through System.Diagnostics.Trace, each tagged with the date
    /// and this assembly's short name as its category.
    /// </summary>
    internal class RTCTrace
    {
        #region Constant
        private static readonly string dateFormat;
        #endregion

        #region Member
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        #endregion

        #region Timestamp property
        public static string Timestamp
        { get; set; }
        #endregion

        #region AssemblyTraceLevel property
        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return RTCTrace.swich.Level;
            }
            set
            {
                RTCTrace.swich.Level = value;
            }
        }
        #endregion

        #region Methods
        #region Ctor
        /// <summary>
        /// Runs once per AppDomain, so the switch name and assembly name are fixed for the life of
        /// the process.
        /// </summary>
        static RTCTrace()
        {
            // HH gives a 24-hour clock, so 2024-05-01 13:05:09.042 sorts correctly; hh would
            // repeat times across noon.
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";      // hh-12h format; HH-24h format

            AssemblyName assemblyName;
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            RTCTrace.assemblyName = assemblyName;
            // The switch is read from configuration under the assembly name plus "TraceLevel", so
            // renaming the assembly changes which config entry applies.
            switchName = assemblyName.Name + "TraceLevel";
            RTCTrace.swich = new TraceSwitch(RTCTrace.switchName, "The Switch for assemly" + assemblyName.FullName);
            RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
        }
        #endregion

        #region Exception
        /// <summary>
        /// Always writes, whatever the switch level; a null exception would throw here.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // Retrieve current system date/time 
            String dt = System.DateTime.Now.ToString(RTCTrace.dateFormat);
            string category = dt + " " + assemblyName.Name;

            // Below is the string we want to write to our file
            string s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType(), ex.Message, ex.StackTrace);

            // Write it out to the log.
            Trace.WriteLine(s, category);
        }
        #endregion

        #region Msg
        internal static void Msg(TraceLevel level, String s)
        {
            // Retrieve current system date/time 
            String dt = System.DateTime.Now.ToString(RTCTrace.dateFormat);
            string category = dt + " " + assemblyName.Name;

            // Write it out to the log.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || // For java based IDE
                               Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error,       // Window based trace level
                              s, category);
        }

        // Trace object is for object ToString method to save time
        // during string concatenation.
        internal static void Msg(TraceLevel level, Object o)
        {
            String dt = System.DateTime.Now.ToString(RTCTrace.dateFormat);
            string category = dt + " " + assemblyName.Name;

            // Write it out to the log.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || // For java based IDE
                               Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error,       // Window based trace level
                              o, category);
        }
        #endregion
        #endregion
    }
}
