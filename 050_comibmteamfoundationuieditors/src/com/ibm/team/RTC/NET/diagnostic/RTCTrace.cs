#define TRACE
using System.Reflection;
using System.Windows;

using com.ibm.team.foundation.core.tracing;
using Microsoft.Win32;

namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// RTCTrace holds a static trace switch for this assembly
    /// and static methods that wrap the Trace.WriteLine methods.
    /// </summary>
    internal class RTCTrace
    {
        #region Static Properties
        /// <summary>
        /// Pattern passed to DateTime.ToString for every trace prefix, e.g. "2024-01-05
        /// 09:03:07.042"; fff adds milliseconds so close lines can still be ordered.
        /// </summary>
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;

        /// <summary>
        /// Its level is one of three gates in Msg; Exception ignores it and always writes.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }
        #endregion

        #region Static Properties
        internal static TraceLevel AssemblyTraceLevel {
            get {
                return swich.Level;
            }
            set {
                swich.Level = (TraceLevel)value;
            }
        }
        #endregion
        #region Class construction
        /// <summary>
        /// Runs once before first use, so every field here is set before any trace call reads it.
        /// </summary>
        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            assemblyName = thisAssembly.GetName();
            // Switch name is the assembly name plus "TraceLevel", e.g. "MyAssemblyTraceLevel", so
            // the level can be set per assembly in the config file.
            switchName = assemblyName.Name+"TraceLevel";

            // using following method the name of the trace switch is configurable!

            swich = new TraceSwitch(switchName,"The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        #endregion

        #region Public methods for output tracing
        /// <summary>
        /// Writes unconditionally, with no level check, so exceptions reach the listeners whatever
        /// level the switches hold.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string now = DateTime.Now.ToString(dateFormat);
            string preStr = now +' '+ assemblyName.Name;
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",ex.GetType().ToString(),ex.Message,ex.StackTrace);
            Trace.WriteLine(s,preStr);
        }
        /// <summary>
        /// Msg is a static wrapper around the Trace.WriteLineIf() method
        /// </summary>
        /// <param name="s">the string to have prepended the standard Message object suffixed by the assemby name</param>
        internal static void Msg(TraceLevel level, string s) {
            string now = DateTime.Now.ToString(dateFormat);
            string preStr = now + ' '+ assemblyName.Name;
            // using following method the name of the trace switch is configurable!
            Trace.WriteLineIf ((RTCTrace.swich.Level>=level      // level of the trace switch
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level // the last known json traceLevel
                || level==TraceLevel.Error),  // always trace errors                                 
                s, 
                preStr
                );
        }
        /// <summary>
        /// Msg is a static wrapper around the Trace.WriteLineIf() method
        /// </summary>
        /// <param name="o">the object to have prepended the message object to output</param>
        internal static void Msg(TraceLevel level, object o) {
            string now = DateTime.Now.ToString(dateFormat);
            string preStr = now+' ' + assemblyName.Name;
            // using following method the name of the trace switch is configurable!
            Trace.WriteLineIf ((RTCTrace.swich.Level>=level          // level of the trace switch
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level // the last known json traceLevel
                || level==TraceLevel.Error),  // always trace errors                                 
                o, 
                preStr
                );
        }
        #endregion // static method wrappers for standard Trace methods
    }

}
