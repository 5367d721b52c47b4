/*
 * Writes diagnostic lines to System.Diagnostics.Trace, using the current local time plus the
 * executing assembly's name as each line's category. The static constructor builds one TraceSwitch
 * for the assembly before any member runs. Msg filters against that switch and the Logger's last
 * known switch, while Exception writes with no level check.
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Diagnostics;
    
    using com.ibm.team.foundation.core.tracing;

    internal class RTCTrace
    {
        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        private static String timestamp;
        /// <summary>
        /// Its name is the assembly name plus "TraceLevel", which is the key TraceSwitch uses to
        /// read its level from configuration.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static String Timestamp
        {
            get
            {
                return RTCTrace.timestamp;
            }
            set
            {
                RTCTrace.timestamp = value;
            }
        }
        
        internal  static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return RTCTrace.swich.Level;
            }
            set
            {
                  RTCTrace.swich.Level = value;
            }
        }

        static RTCTrace()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once here, so later changes on the Logger do not reach this field.
            timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            String dtString = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String tsString = dtString + " " + assemblyName.Name;
            String aMsg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(aMsg, tsString);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String dtString = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String tsString = dtString + " " + assemblyName.Name;
            // A line is written if either switch is at or above the level, or if the level is
            // Error, which passes even with both switches Off. For example, with this switch at
            // Warning (2), the Logger switch at Info (3) and the level at Info (3), the second
            // test passes, so the line is written.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, tsString);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            String dtString = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String tsString = dtString + " " + assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, tsString);
        }
    }
}
