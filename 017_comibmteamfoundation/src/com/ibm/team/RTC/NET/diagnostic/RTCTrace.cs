/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace, each labelled with the
 * local time and the executing assembly's simple name. The static constructor builds a TraceSwitch
 * named after the assembly plus "TraceLevel", so its level can come from configuration or be
 * changed through AssemblyTraceLevel. Msg filters on that switch together with the shared Logger's
 * last known switch, while Exception writes whatever either switch says.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{

    internal class RTCTrace
    {
        public static String Timestamp { get; set; }
        private static readonly String dateFormat;

        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();

            switchName = assemblyName.Name + "TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);


            Timestamp = Logger.DefaultInstance.Timestamp;
        }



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
        internal static void Exception(Exception ex)
        {

            String dateString = DateTime.Now.ToString(dateFormat);
            // Passed as the Trace category, so listeners print the time and assembly name ahead of
            // the message.
            String stampString = dateString + " " + assemblyName.Name;

            String exceptionString = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionString, stampString);
        }

        internal static void Msg(TraceLevel level, String s)
        {

            String dateString = DateTime.Now.ToString(dateFormat);
            String stampString = dateString + " " + assemblyName.Name;

            // The message is written when either switch is at or above the given level, or when
            // the level is Error; for example Info (3) on a Warning (2) switch is dropped unless
            // the Logger's last known switch is Info or Verbose.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, stampString);
        }

        internal static void Msg(TraceLevel level, Object o)
        {

            String dateString = DateTime.Now.ToString(dateFormat);
            String stampString = dateString + " " + assemblyName.Name;

            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, stampString);
        }

    }

}
