/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace, using "<timestamp>
 * <assembly name>" as the category. The static constructor runs once, before any member is used,
 * and builds a TraceSwitch named after the executing assembly. Msg writes only when this switch or
 * the Logger's last known switch allows the level, and errors always pass. Exception writes no
 * matter what either switch is set to.
 */
#pragma warning disable 1591

namespace com.ibm.team.RTC.NET.diagnostic {

    using System;
    using System.Diagnostics;
    using System.Reflection;
    using com.ibm.team.foundation.core.tracing;

    internal class RTCTrace {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp { set; get; }

        static RTCTrace() {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            RTCTrace.assemblyName = executingAssembly.GetName();
            // For an assembly named "Foo", the switch name is "FooTraceLevel".
            switchName = RTCTrace.assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + RTCTrace.assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(Exception ex) {
            string dateTimeString = DateTime.Now.ToString(dateFormat);
            string traceString = dateTimeString + " " + RTCTrace.assemblyName.Name;

            // No switch is checked here, so every exception passed in is written; ex must not be
            // null, because GetType is called on it.
            string exceptionMessage = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionMessage, traceString);
        }

        internal static void Msg(TraceLevel level, String s) {
            string dateTimeString = DateTime.Now.ToString(dateFormat);
            string traceString = dateTimeString + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf(traceSwitchesOverrideStaleLogger(level), s, traceString);
        }

        internal static void Msg(TraceLevel level, Object o) {
            string dateTimeString = DateTime.Now.ToString(dateFormat);
            string traceString = dateTimeString + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf(traceSwitchesOverrideStaleLogger(level), o, traceString);
        }

        // combine our trace source switch with the one coming from the trace Logger
        private static bool traceSwitchesOverrideStaleLogger(TraceLevel level) {
            // Either switch can enable a message, and Error always passes. For example, with this
            // switch at Warning, the Logger switch at Off and a level of Info, both comparisons
            // fail and nothing is written; at level Error the last test is true and the line is
            // written.
            return swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error;
        }
    }
}
#pragma warning restore 1591
