/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, each prefixed with the current
 * time and the executing assembly's simple name. A static constructor builds one TraceSwitch named
 * after the assembly before any member runs. Msg checks that switch and a shared logger's switch
 * before writing, while Exception writes with no level check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public static string Timestamp { get; set; }

        private static readonly string switchName;

        private static readonly AssemblyName assemblyName;

        private static readonly TraceSwitch swich;
        /// <summary>
        /// Runs once, before the first use of the class. A TraceSwitch takes its level from
        /// configuration under its name, so for an assembly named Foo the entry looked up is
        /// FooTraceLevel.
        /// </summary>
        static RTCTrace()
        {
            // Create the name of the switch that determines the trace language
            // for this assembly. The name is the assembly's name + "TraceLevel"
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();
            switchName = assemblyName.Name + "TraceLevel";

            // create the actual switch
            swich = new TraceSwitch(switchName,
                "The Switch for assemly" + assemblyName.FullName);

            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Msg reads swich.Level on every call, so setting this at runtime changes what gets
        /// written from the next message on.
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Writes whatever either switch says. Only the outer exception's type, message and stack
        /// trace go into the single line.
        /// </summary>
        internal static void Exception(Exception ex)
        {
						string timestamp = DateTime.Now.ToString( dateFormat );
						string prefix = timestamp + " " + assemblyName.Name;
            String lineToBeWritten = String.Format(
            "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
            ex.GetType().ToString(), ex.Message, ex.StackTrace);

            System.Diagnostics.Trace.WriteLine(lineToBeWritten, prefix);
        }

        internal static void Msg(TraceLevel level, String s)
        {
						string timestamp = DateTime.Now.ToString( dateFormat );
						string prefix = timestamp + " " + assemblyName.Name;
            // A line is written when this assembly's switch or the logger's last known switch is
            // at least as verbose as the requested level, and Error is always written. Example:
            // with this switch at Warning and the logger's at Warning, an Info message is dropped
            // and a Warning message is written.
            Trace.WriteLineIf(
                swich.Level >= level
                || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error,
                s, prefix);
        }

        /// <summary>
        /// Uses the same rule as the string overload. Trace writes the object's ToString text.
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
						string timestamp = DateTime.Now.ToString( dateFormat );
						string prefix = timestamp + " " + assemblyName.Name;
            Trace.WriteLineIf(
                swich.Level >= level
                || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error,
                o, prefix);
        }

    }
}
