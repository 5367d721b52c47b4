/*
 * Writes diagnostic lines through System.Diagnostics.Trace, each tagged with a category made of
 * the current local time and the executing assembly's short name. The static constructor builds
 * one TraceSwitch named after the assembly plus "TraceLevel", and AssemblyTraceLevel reads or sets
 * its level. Msg writes a line when this switch or the foundation Logger's last known switch is at
 * or above the requested level, and Error messages are written whatever the switches say.
 * Exception writes without checking any switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        public static string Timestamp 
        { 
            get; 
            set; 
        }

        static readonly string dateFormat;
        static readonly string switchName;
        static readonly AssemblyName assemblyName;

        /// <summary>
        /// Its starting level is whatever TraceSwitch reads from configuration for switchName;
        /// setting AssemblyTraceLevel overrides it at run time.
        /// </summary>
        static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel
        {
            set { swich.Level = value; }
            get { return swich.Level; }
        }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";            
            Assembly asmb = Assembly.GetExecutingAssembly();
            assemblyName = asmb.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Read once during type initialization, so later changes to the Logger's Timestamp are
            // not seen here.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// No switch is consulted, so an exception is traced whenever a trace listener is attached.
        /// </summary>
        internal static void Exception(System.Exception ex)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;

            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                            ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, string s)
        {
            // TraceLevel runs from Off (0) to Verbose (4), so a switch at Info (3) passes Error,
            // Warning and Info but not Verbose. Either switch passing is enough, and Error is
            // always let through.
            bool writeOutTrace = ((int)swich.Level >= (int)level) ||
            ((int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level)
            || (level == TraceLevel.Error);

            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;

            Trace.WriteLineIf(writeOutTrace, s, category);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, object o)
        {
            bool writeOutTrace = ((int)swich.Level >= (int)level) ||
            ((int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level)
            || (level == TraceLevel.Error);

            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;

            // Same rule as the string overload; WriteLineIf writes the object's ToString text.
            Trace.WriteLineIf(writeOutTrace, o, category);
        }           
    }
}
