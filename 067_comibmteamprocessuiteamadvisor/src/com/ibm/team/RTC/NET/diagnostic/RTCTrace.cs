/*
 * A static trace helper writes messages to System.Diagnostics.Trace, each tagged with the local
 * time and the executing assembly's name as its category. The static constructor builds a
 * TraceSwitch named after the assembly and copies the timestamp of the shared Logger default
 * instance, so the first use of any member runs that setup. Msg writes only when this switch or
 * the logger's last known switch allows the level, while Exception always writes.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    ///  RTC NET Diagnostict packages
    /// </summary>
    class RTCTrace
    {
        /// <summary>
        /// Built as the assembly's simple name plus "TraceLevel"; an assembly named Foo gives the
        /// switch name "FooTraceLevel".
        /// </summary>
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich = null;
        public static string Timestamp { get; set; }

        /// <summary>
        /// Reading or setting the level acts on the shared switch, so a change applies to every
        /// later Msg call in the process.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// CCM tracing.
        /// </summary>
        static RTCTrace()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            assemblyName = assem.GetName();
            switchName = assemblyName.Name + "TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // sync up this trace switch timestamp with Pulse-side trace switch timestamp
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            // Writes whatever the switch levels are; the category is the local time as
            // month/day/year with a 24-hour clock, then the assembly name.
            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timestamp = dateTime + " " + assemblyName.Name;

            string message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);

            System.Diagnostics.Trace.WriteLine(message, timestamp);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timestamp = dateTime + " " + assemblyName.Name;

            // TraceLevel runs Off, Error, Warning, Info, Verbose, so "at least level" means at
            // least as verbose; with this switch at Warning, the logger's at Off and level Info,
            // nothing is written, but Error always passes.
            System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, timestamp);

        }

        /// <summary>
        /// Same filter as the string overload; Trace writes the object's ToString text.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {

            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timestamp = dateTime + " " + assemblyName.Name;

            System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, timestamp);
        }
    }
}
