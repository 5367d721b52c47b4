/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, tagged with the executing
 * assembly's name. The static constructor runs once before first use. It builds the date format,
 * the assembly name and a TraceSwitch named after the assembly, and copies Timestamp from the
 * shared Logger default instance. Msg writes only when this switch or the Logger's last known
 * switch is at or above the requested level, or when the level is Error. Exception writes every
 * time. AssemblyTraceLevel reads and changes the same switch, so changing it at run time changes
 * what Msg emits.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Static Class to be simple to use in C#.
    /// </summary>
    internal class RTCTrace
    {
        public static String Timestamp { get; set; }
        /// <summary>
        /// Reads and sets the level of the per-assembly switch that Msg consults. At Verbose every
        /// Msg call passes; at Off only Error calls pass, plus those the Logger switch admits.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return RTCTrace.swich.Level; }
            set { RTCTrace.swich.Level = value; }
        }

        static RTCTrace()
        {
            // Millisecond precision keeps lines written within the same second apart in the
            // header.
            RTCTrace.dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly a = Assembly.GetExecutingAssembly();
            RTCTrace.assemblyName = a.GetName();
            RTCTrace.switchName = RTCTrace.assemblyName.Name + "TraceLevel";
            RTCTrace.swich = new TraceSwitch(RTCTrace.switchName, "The Switch for assemly" + assemblyName.FullName);

            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes whatever the switch levels are, putting the exception type, message and stack
        /// trace on one line under the timestamp-plus-assembly-name category.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String header = DateTime.Now.ToString(RTCTrace.dateFormat);
            String headerWithTraceSwitch = header + " " + RTCTrace.assemblyName.Name;
            String message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, headerWithTraceSwitch);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String header = DateTime.Now.ToString(RTCTrace.dateFormat);
            String headerWithTraceSwitch = header + " " + RTCTrace.assemblyName.Name;
            // TraceLevel orders Off < Error < Warning < Info < Verbose. With this switch at
            // Warning, an Info call is dropped unless the Logger switch is at Info or Verbose,
            // while an Error call always passes the third test.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level   ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level  ||
                level == TraceLevel.Error, s, headerWithTraceSwitch);
        }

        /// <summary>
        /// Uses the same filter as the string overload; Trace writes the object's ToString under
        /// the category.
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
            String header = DateTime.Now.ToString(RTCTrace.dateFormat);
            String headerWithTraceSwitch = header + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf(RTCTrace.swich.Level >= level ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, o, headerWithTraceSwitch);
        }

        private static readonly String dateFormat;
        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// This TraceSwitch allows for dynamic tracing assembly levels. Rigth now we create the name of the
        /// TraceSwitch following a convention; [AssemblyName]TraceLevel. Example: for an assembly named
        /// FilesystemClient the name of the TraceSwitch will be FilesystemClientTraceLevel.
        /// </summary>
        private static readonly TraceSwitch swich;
    }
}
