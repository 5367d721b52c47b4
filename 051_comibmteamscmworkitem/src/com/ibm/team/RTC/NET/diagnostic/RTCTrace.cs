/*
 * Writes trace lines to the System.Diagnostics.Trace listeners, each tagged with a millisecond
 * timestamp and the executing assembly's short name as the category. The static constructor builds
 * one TraceSwitch per assembly and copies the logger's timestamp once. Msg filters each line
 * against that switch and the logger's last known switch. Exception writes with no level check.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {

    internal class RTCTrace {

        /// <summary>
        /// Runs once before first use. The TraceSwitch takes its level from the configuration entry
        /// named after the assembly plus "TraceLevel", so an assembly "Foo" reads "FooTraceLevel".
        /// </summary>
        static RTCTrace() {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            assemblyName = execAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(Exception ex) {
            String dateTime = System.DateTime.Now.ToString(dateFormat);
            string traceSource = dateTime + " " + assemblyName.Name;
            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, traceSource);
        }

        internal static void Msg(TraceLevel level, string s) {
            String dateTime = System.DateTime.Now.ToString(dateFormat);
            string traceSource = dateTime + " " + assemblyName.Name;
            // With swich at Warning and the logger's switch Off, an Info line is dropped and a
            // Warning line is written; Error is written even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, traceSource);
        }

        internal static void Msg(TraceLevel level, object o) {
            String dateTime = System.DateTime.Now.ToString(dateFormat);
            string traceSource = dateTime + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), o, traceSource);
        }

        private static string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static string switchName;
        private static AssemblyName assemblyName;
        private static TraceSwitch swich;

    }

}
