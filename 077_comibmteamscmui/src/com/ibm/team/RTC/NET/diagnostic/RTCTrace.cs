/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, each tagged with the executing
 * assembly's name as its category. The static constructor builds an assembly-specific TraceSwitch
 * before any member runs. Msg writes a line only when that switch, or the shared Logger's last
 * known switch, is at or above the requested level, and always writes Error messages. Exception
 * writes unconditionally.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {

        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static String Timestamp { get; set; }

        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // The switch is named after the assembly plus "TraceLevel", so an assembly named Foo
            // reads its level from a switch called FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Timestamp is copied once from the shared Logger here; later changes to the Logger
            // are not picked up.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(Exception ex)
        {
            
            // Unlike Msg, no switch is checked here, so exceptions are traced at every level,
            // including Off.
            String currentDateTime = DateTime.Now.ToString(dateFormat);
            String name = currentDateTime + " " + assemblyName.Name;
            String message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", 
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, name);
            
        }

        internal static void Msg(TraceLevel level, String s)
        {
            string currentDateTime = DateTime.Now.ToString(dateFormat);
            string name = currentDateTime + " " + assemblyName.Name;
            // Example: a call with Warning is written when either switch is Warning or Verbose,
            // while an Error call is written even if both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >=
                level || level == TraceLevel.Error, s, name);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string currentDateTime = DateTime.Now.ToString(dateFormat);
            string name = currentDateTime + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >=
                level || level == TraceLevel.Error, o, name);
        }
    }
}
