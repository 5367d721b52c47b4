/*
 * Writes timestamped lines to System.Diagnostics.Trace. Each line's category is the current local
 * time plus the executing assembly's short name. The static constructor sets up the date format,
 * the assembly name and a TraceSwitch named after that assembly before any method runs, and it
 * copies Timestamp from the Logger default instance. Exceptions are always written; Msg calls pass
 * through a level check first.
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

        private static readonly string dateFormat   ;
        public static string Timestamp { get; set; }

        // get the asssembly name.
        private static readonly AssemblyName assemblyName;
        private static readonly string switchName;
        private static readonly TraceSwitch swich;
        /// <summary>
        /// Reading or setting this changes the assembly's switch at run time, so it filters Msg
        /// output but never affects Exception.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            // Get the asssembly.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // Get the asssembly name.
            assemblyName = myAssembly.GetName();
            // An assembly named Foo gets a switch named FooTraceLevel, and configuration uses that
            // name to find it.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        /// <summary>
        ///  Writes a defined Exception in the trace mechanism
        /// </summary>
        internal static void Exception( Exception ex)
        {
            string dateString = DateTime.Now.ToString(dateFormat);
            string category = dateString + " " + assemblyName.Name;

            string msg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);

            Trace.WriteLine(msg, category);
        }



        internal static void Msg(TraceLevel level, string s)
        {
            string dateString = DateTime.Now.ToString(dateFormat);
            string category = dateString + " " + assemblyName.Name;

            // Writes when either switch reaches the level, or when the level is Error. For
            // example, switches at Info (3) skip Verbose (4), yet Error (1) still passes with both
            // switches Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s,category );
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string dateString = DateTime.Now.ToString(dateFormat);
            string category = dateString + " " + assemblyName.Name;

            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, category);
        }
    }
}
