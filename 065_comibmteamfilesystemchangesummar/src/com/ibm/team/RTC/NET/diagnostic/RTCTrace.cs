/*
 * Writes timestamped trace lines, each tagged with the executing assembly's short name, to
 * System.Diagnostics.Trace. The static constructor builds a TraceSwitch named after the assembly.
 * Msg checks that switch, together with the shared Logger's last known switch, before it writes.
 * Exception writes without checking either switch.
 */
using System;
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

        /// <summary>
        /// Configured under the name '&lt;assembly short name&gt;TraceLevel', which is how
        /// TraceSwitch looks itself up; AssemblyTraceLevel reads and changes its level at run time.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static string Timestamp
        {
           get;
           set;
        }

        static RTCTrace()
        {
            var executingAsm = Assembly.GetExecutingAssembly();
            assemblyName = executingAsm.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once from the shared Logger when the type is first used, so later changes to
            // either value are not carried over to the other.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(Exception ex)
        {
            string timestamp = DateTime.Now.ToString(dateFormat);
            // The category puts the local time, with milliseconds, in front of the assembly's
            // short name.
            string category = timestamp + " " + assemblyName.Name;
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                      ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            var timestamp = DateTime.Now.ToString(dateFormat);
            var category = timestamp + " " + assemblyName.Name;

            // TraceLevel rises from Off to Verbose, so the message passes when either switch is at
            // or above its level. For example, with this switch at Warning, Msg(Info, ...) is
            // written only if the Logger's switch is Info or Verbose. Error messages are written
            // even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || 
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >=level ||
                level == TraceLevel.Error , s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            var timestamp = DateTime.Now.ToString(dateFormat);
            var category = timestamp + " " + assemblyName.Name;

            // Uses the same test as the string overload; Trace writes the object's ToString text.
            Trace.WriteLineIf(swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, o, category);
        }
    }
}
