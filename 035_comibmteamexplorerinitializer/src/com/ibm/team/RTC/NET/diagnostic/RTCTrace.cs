using System;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Trace helper for this assembly. Each message is prefixed with a local timestamp and the
    /// assembly's simple name.
    /// </summary>
    class RTCTrace
    {
        #region constants used for formatting the output.
        static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        #endregion

        /// <summary>
        /// Switch name is the assembly name plus "TraceLevel", so each assembly can be configured
        /// on its own.
        /// </summary>
        static readonly String switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            assemblyName = assembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Copied once when the type is first used. Later changes to the logger's timestamp are
            // not picked up.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }


        /// Writes the exception (class type and message) to the trace object
        ///The exception object that needs to be logged in the trace file.
        internal static void Exception(Exception ex)
        {
            // Uses the local time with millisecond precision, e.g. "2000-01-31 13:05:09.042".
            String nowAsString = DateTime.Now.ToString(dateFormat);
            String prefix = nowAsString + " " + assemblyName.Name;

            // Assumes a non-null exception. The exception is always written, whatever the switch
            // level.
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                     ex.GetType().ToString(), ex.Message, ex.StackTrace);

            Trace.WriteLine(s, prefix);
        }

        /// Checks the trace level and writes if it is permitted to do so.
        ///The trace level
        ///The string that needs to be logged in the trace file.
        internal static void Msg(TraceLevel level, String s)
        {
            String nowAsString = DateTime.Now.ToString(dateFormat);
            String prefix = nowAsString + " " + assemblyName.Name;

            // Writes if either this assembly's switch or the logger's last known switch admits the
            // level. Errors always pass, even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level ||
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error,
                              s,
                              prefix);
        }

        /// Checks the trace level and writes if it is permitted to do so.
        ///The trace level
        internal static void Msg(TraceLevel level, object o)
        {
            String nowAsString = DateTime.Now.ToString(dateFormat);
            String prefix = nowAsString + " " + assemblyName.Name;

            Trace.WriteLineIf(swich.Level >= level ||
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error,
                              o,
                              prefix);
        }

        /// <summary>
        /// Changes only this assembly's switch. The logger's switch can still let messages through.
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

    }
}
