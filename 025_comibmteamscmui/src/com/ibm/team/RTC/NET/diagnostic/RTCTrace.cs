/*
 * Writes timestamped trace lines, each prefixed with the executing assembly's name, through
 * System.Diagnostics.Trace; defining TRACE here keeps those calls compiled in, since the Trace
 * methods are conditional on that symbol. The static constructor builds a TraceSwitch named after
 * the assembly and copies the default Logger's Timestamp. Msg writes only when the assembly switch
 * or the Logger's last known switch reaches the requested level, and Error messages are always
 * written. Exception always writes.
 */
#define TRACE
using com.ibm.team.foundation.core.tracing;
using System;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        /// <summary>
        /// Format that gives each line a prefix such as "2000-01-31 13:05:09.042 MyAssembly".
        /// </summary>
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// Switch whose level decides, together with the Logger's switch, which Msg calls are
        /// written.
        /// </summary>
        private static readonly TraceSwitch swich;
        public static String Timestamp { get; set; }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // For an assembly named "Foo" this gives "FooTraceLevel", the name TraceSwitch looks
            // up in the application configuration to set its initial level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        // Use this value to check if the assembly switch is on
        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;
            }

            // Use this value to set the level of your switch
            set
            {
                swich.Level = value;
            }
        }

        /// <summary>
        /// No level check is made, so every exception is written with its type, message and stack
        /// trace whatever the switches say.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String curDate = DateTime.Now.ToString(dateFormat);
            String prefix = curDate + " " + assemblyName.Name;
            String message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, prefix);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String curDate = DateTime.Now.ToString(dateFormat);
            String prefix = curDate + " " + assemblyName.Name;
            // Because the three conditions are joined by OR, a Verbose switch on either side lets
            // a Verbose message through, and an Error message passes even when both switches are
            // Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, prefix);
        }

        /// <summary>
        /// Same test as the string overload, but the object is passed to Trace, which writes its
        /// ToString text.
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
            String curDate = DateTime.Now.ToString(dateFormat);
            String prefix = curDate + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, prefix);
        }
    }
}
