/*
 * Writes timestamped trace lines for the executing assembly through System.Diagnostics.Trace, and
 * the TRACE symbol keeps those calls compiled in. The static constructor creates a TraceSwitch for
 * the assembly once. Messages pass when either that switch or the logger's last known switch
 * allows their level, and errors always pass. Exceptions are written without any level check.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Trace helper for this assembly, driven by an assembly specific trace switch.
    /// </summary>
    internal class RTCTrace
    {
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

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

        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, which is the name a
            // configuration file uses to set its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Read once, when the type is initialized.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes even when both switches are Off, because no level is checked here.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // The category is the local time followed by the assembly name, so trace listeners
            // print it in front of the message.
            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time + " " + assemblyName.Name;
            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time + " " + assemblyName.Name;
            Trace.WriteLineIf(ShouldTrace(level), s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time + " " + assemblyName.Name;
            Trace.WriteLineIf(ShouldTrace(level), o, category);
        }

        private static bool ShouldTrace(TraceLevel level)
        {
            // Example: with both switches at Warning, an Info message is dropped while an Error
            // message still passes.
            return swich.Level >= level
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error;
        }
    }
}
