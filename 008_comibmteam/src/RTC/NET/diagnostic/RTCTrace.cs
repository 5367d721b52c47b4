/*
 * Writes timestamped diagnostic lines to System.Diagnostics.Trace, with the executing assembly's
 * name as the category. The static constructor sets up a TraceSwitch named after that assembly
 * before any member runs. Msg writes only when this switch, or the Logger default instance's last
 * known switch, is at or above the requested level. Error messages and exceptions are written
 * regardless.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
			Assembly callingAssembly = Assembly.GetExecutingAssembly();
            assemblyName = callingAssembly.GetName();
            // For an assembly named Foo the switch name is FooTraceLevel, which is the name its
            // level is read under from the application configuration.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Read once at type initialization.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string timestr = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string catname = timestr + " " + assemblyName.Name;
            // Exceptions bypass both switches and are always written.
            string logmsg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(logmsg, catname);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestr = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string catname = timestr + " " + assemblyName.Name;
            // With levels Off 0, Error 1, Warning 2, Info 3 and Verbose 4, an Info message under a
            // Warning switch is dropped unless the Logger switch is Info or Verbose.
            System.Diagnostics.Trace.WriteLineIf(
                (int)swich.Level >= (int)level 
                || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                || level == TraceLevel.Error,
                s, catname);
        }

        /// <summary>
        /// Same filtering as the string overload; the object's ToString text is written.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string timestr = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string catname = timestr + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLineIf(
                (int)swich.Level >= (int)level 
                || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                || level == TraceLevel.Error,
                o, catname);
        }
    }
}
