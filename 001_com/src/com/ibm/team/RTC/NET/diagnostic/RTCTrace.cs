/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace for the executing assembly.
 * The static constructor builds a TraceSwitch named after the assembly and copies the timestamp
 * setting from the shared Logger. Exception always writes. Msg writes only when the requested
 * level passes this switch or the Logger's last known switch, or when the level is Error. The
 * category of each line is the local time followed by the assembly name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        #region static members
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// Its Level comes from the application's configured switches under switchName when first
        /// read, and AssemblyTraceLevel can replace it at run time.
        /// </summary>
        private static readonly TraceSwitch swich;
        public static string Timestamp
        {
            get;
            set;
        }
        #endregion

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
            // For an assembly named Foo, the configured switch is looked up as FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(RTCTrace.switchName, "The Switch for assemly" + assemblyName.FullName);
            RTCTrace.Timestamp =
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }
        #region other static methods
        internal static void Exception(Exception ex)
        {
            string dt = DateTime.Now.ToString(dateFormat);
            string category = dt + " " + assemblyName.Name;
            //NOTE: by default we allow exceptions to be traced
            string outMsg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace);
            // WriteLine rather than WriteLineIf, so no switch level is consulted.
            Trace.WriteLine(outMsg, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string dt = DateTime.Now.ToString(dateFormat);
            string category = dt + " " + assemblyName.Name;
            // TraceLevel rises from Off (0) to Verbose (4), so a higher switch lets more through.
            // With this switch at Warning (2), an Info (3) message is written only if the Logger
            // switch is Info or Verbose. Error messages pass even with both switches Off.
            Trace.WriteLineIf((int)RTCTrace.swich.Level >= (int)level
                              || (int)com.ibm.team.foundation.core.tracing.Logger
                                                           .DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                              || level == TraceLevel.Error, s, category);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string dt = DateTime.Now.ToString(dateFormat);
            string category = dt + " " + assemblyName.Name;
            // Same test as the string overload; Trace writes the object's ToString text.
            Trace.WriteLineIf((int)RTCTrace.swich.Level >= (int)level
                              || (int)com.ibm.team.foundation.core.tracing.Logger
                                                           .DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                              || level == TraceLevel.Error, o, category);
        }
        #endregion
    }

}
