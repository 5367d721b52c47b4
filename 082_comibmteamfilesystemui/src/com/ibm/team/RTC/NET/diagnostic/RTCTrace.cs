/*
 * Writes timestamped trace lines for the executing assembly through System.Diagnostics.Trace, with
 * a per-assembly TraceSwitch deciding what gets written. The static constructor builds that switch
 * from the assembly name and copies Logger.DefaultInstance's Timestamp. Msg writes when its level
 * passes this switch or the logger's last known switch, and it always writes Error. Exception
 * writes unconditionally. Each line's Trace category is the local time followed by the assembly
 * name.
 */
using com.ibm.team.foundation.core.tracing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
	internal class RTCTrace
	{
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, and that is the name a
            // switch entry in the application config must use to set its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel 
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        public static String Timestamp { get; set; }

        /// <summary>Tracing for exeptions</summary>
        /// <param name="ex">the exception </param>
        internal static void Exception(Exception ex)
        {
            // Neither switch is consulted here, so exceptions are written even when both switches
            // are Off.
            String timeSt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(
                     String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace),
                       timeSt);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String timeSt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel runs Off 0, Error 1, Warning 2, Info 3, Verbose 4; with both switches at
            // Info a Verbose message (4 >= 3 fails twice) is dropped, while Error passes even when
            // both are Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s,
                timeSt);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            String timeSt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error,
                   o, timeSt);
        }
	}
}
