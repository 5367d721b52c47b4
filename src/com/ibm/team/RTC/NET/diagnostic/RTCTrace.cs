/*
 * Writes diagnostic lines through System.Diagnostics.Trace, each tagged with a local millisecond
 * timestamp and this assembly's name as the category. The static constructor builds one
 * TraceSwitch for the assembly and copies the logger's timestamp once. Msg writes only when the
 * level passes this switch or the logger's last-known switch, or when the level is Error, while
 * Exception writes whatever the switches say.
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
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;

        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // The switch name is the assembly's simple name plus "TraceLevel", so a config switch
            // entry with that name sets the starting level, and AssemblyTraceLevel can change it
            // at run time.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once at type initialization, so later changes to the logger's Timestamp are
            // not seen here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }


        internal static void Exception(Exception ex)
        {
            String sDateTime = DateTime.Now.ToString(dateFormat);
            String name = sDateTime + " " + assemblyName.Name;
            String message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, name);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String sDateTime = DateTime.Now.ToString(dateFormat);
            String name = sDateTime + " " + assemblyName.Name;
            // A line is written if either switch is at or above the requested level, and always
            // for Error; e.g. with this switch at Warning and the logger switch at Off, Info is
            // dropped while Warning and Error are written.
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), s, name);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            String sDateTime = DateTime.Now.ToString(dateFormat);
            String name = sDateTime + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), o, name);
        }

    }
}
