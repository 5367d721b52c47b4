/*
 * Writes timestamped trace lines tagged with the executing assembly's name through
 * System.Diagnostics.Trace. A per-assembly TraceSwitch and the shared logger's switch decide what
 * is written. The static constructor builds the switch once, and every writer method reads it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        public static string Timestamp { get; set; }
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// The switch name is the assembly's simple name followed by "TraceLevel", so each assembly
        /// gets its own configurable switch.
        /// </summary>
        private static readonly string switchName;
        private static readonly System.Reflection.AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        static RTCTrace()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Reading or setting this touches only this assembly's switch, not the logger's.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
        /// <summary>
        /// Exceptions are written without checking either switch level.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String time_stamp = DateTime.Now.ToString(dateFormat); ;
            String time_stamp_prefix = time_stamp + " " + assemblyName.Name;
            String message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, time_stamp_prefix);
        }

        /// <summary>
        /// A line is written when this assembly's switch or the logger's last known switch is at
        /// least as verbose as level, and Error always passes; with both switches at Warning, Info
        /// is dropped but Warning is written. The timestamp and assembly name go in as the trace
        /// category.
        /// </summary>
        internal static void Msg(TraceLevel level, string s)
        {
            String time_stamp = DateTime.Now.ToString(dateFormat); ;
            String time_stamp_prefix = time_stamp + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, time_stamp_prefix);
        }

        /// <summary>
        /// Gated exactly like the string overload; the object's ToString text is what gets written.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            String time_stamp = DateTime.Now.ToString(dateFormat); ;
            String time_stamp_prefix = time_stamp + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, time_stamp_prefix);

        }
    }



}
