using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Trace utility class.
    /// Traces are written through the Standard Trace.WriteLine mechanism.
    /// Each assembly has its switch which can be controlled by the variable AssemblyTraceLevel.
    /// If the trace switch is configurable (through web service), and has been specified with a higher value
    /// then other traces are outputed regardless of the AssemblyTraceLevel.
    /// The other traces respect the AssemblyTraceLevel (if LastKnownTraceSwitch is not specified).
    /// </summary>
    class RTCTrace
    {
        #region Fields

        /// <summary>
        /// Timestamps carry milliseconds, e.g. "2012-03-05 14:07:09.123", so entries written within
        /// the same second can still be ordered.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// One switch per assembly, named after the assembly; Msg filters against its level, while
        /// Exception never consults it.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static string Timestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Changing this level affects every later Msg call from this assembly for the rest of the
        /// process, because the switch is static.
        /// </summary>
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


        //preload all the parameters at the init stage
        static RTCTrace()
        {

            {
                // The executing assembly is the one that contains this class, so the switch name
                // follows whichever assembly compiles this file.
                Assembly asm = Assembly.GetExecutingAssembly();
                assemblyName = asm.GetName();
                // For an assembly named "Foo" the switch is "FooTraceLevel", the key under which a
                // config file can set its level.
                switchName = assemblyName.Name + "TraceLevel";

                swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            }

            // Copied once at type initialization, so a later change to the logger's timestamp is
            // not seen here unless this property is set again.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }


        #endregion Fields

        #region Trace utilities

        /// <summary>
        /// Written unconditionally: no level check applies, so exceptions are traced even when the
        /// switch is Off.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;
            string msg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(msg, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;
            // A message passes if either the assembly switch or the logger's last known switch is
            // at least as verbose as its level; errors always pass, whatever either switch says.
            bool isFiltered = level <= swich.Level || level <= com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level || level == TraceLevel.Error;
            System.Diagnostics.Trace.WriteLineIf(isFiltered, s, category);
        }

        /// <summary>
        /// Same filtering as the string overload; the object is turned into text by
        /// Trace.WriteLine.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat);
            string category = timestamp + " " + assemblyName.Name;
            bool isFiltered = level <= swich.Level || level <= com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level || level == TraceLevel.Error;
            System.Diagnostics.Trace.WriteLineIf(isFiltered, o, category);
        }
        #endregion

    }

}
