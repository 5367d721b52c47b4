/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace, each prefixed with the
 * local time and the executing assembly's short name. The static constructor builds a TraceSwitch
 * named after that assembly and copies the timestamp from the shared Logger default instance. Msg
 * filters by level against this switch and the Logger's last known switch, while Exception writes
 * unconditionally.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        /// <summary>
        /// Millisecond precision, e.g. 2-digit month and day, 24-hour clock, three fractional
        /// digits.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public static string Timestamp { get; set; }
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        static RTCTrace()
        {
             Assembly a = Assembly.GetExecutingAssembly();
             assemblyName = a.GetName();
             // For an assembly named Foo the switch is named FooTraceLevel, so each assembly gets
             // its own configurable level.
             switchName = assemblyName.Name + "TraceLevel";
             swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
             Timestamp = foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel { get{ return swich.Level;} set { swich.Level = value; } }

        /// <summary>
        /// Not gated by any switch: every exception is written with its type, message and stack
        /// trace.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String formatted_time = System.DateTime.Now.ToString(dateFormat);
            string prefix = formatted_time + " " + assemblyName.Name ;
            string s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                     ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, prefix);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            String formatted_time = System.DateTime.Now.ToString(dateFormat);
            string prefix = formatted_time + " " + assemblyName.Name;
            // A message passes if either switch is at or above its level, and Error always passes;
            // e.g. a Warning is written when either switch is Warning or Verbose, but dropped when
            // both are Error or Off.
            Trace.WriteLineIf(swich.Level >= level
                             || foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                             || level == TraceLevel.Error, s, prefix);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            String formatted_time = System.DateTime.Now.ToString(dateFormat);
            string prefix = formatted_time + " " + assemblyName.Name;
            // Same filter as the string overload; Trace formats the object when it writes it.
            Trace.WriteLineIf(swich.Level >= level
                             || foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                             || level == TraceLevel.Error, o,prefix);
        }

    }
}
