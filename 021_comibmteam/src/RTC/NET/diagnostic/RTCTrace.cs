/*
 * Writes timestamped lines through System.Diagnostics.Trace, each prefixed with the local time and
 * the executing assembly's simple name. The static constructor builds a TraceSwitch named after
 * that assembly, which then gates each Msg call together with the Logger's last known switch.
 * Exception writes unconditionally, and Msg writes any Error-level message even if both switches
 * are off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        private static string _timestamp;
        public static string Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return RTCTrace.swich.Level; }
            set { RTCTrace.swich.Level = value; }
        }

        static RTCTrace()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            assemblyName = executingAssembly.GetName();
            // An assembly named "Foo" gets the switch name "FooTraceLevel", which configuration
            // can use to set this switch's level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once when the type initializes; later changes to the Logger's Timestamp are
            // not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string timestamp = DateTime.Now.ToString(dateFormat);
            string prefix = timestamp + " " + assemblyName.Name;
            // Not gated by any switch, and a null ex throws at ex.GetType().
            string message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, prefix);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestamp = DateTime.Now.ToString(dateFormat);
            string prefix = timestamp + " " + assemblyName.Name;
            // TraceLevel runs Off < Error < Warning < Info < Verbose, so with this switch at
            // Warning and the Logger switch at Off, an Info message is skipped while a Warning
            // message is written.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, s, prefix);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string timestamp = DateTime.Now.ToString(dateFormat);
            string prefix = timestamp + " " + assemblyName.Name;
            // Same gate as the string overload; the object's ToString() text is written.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, o, prefix);
        }
    }
}
