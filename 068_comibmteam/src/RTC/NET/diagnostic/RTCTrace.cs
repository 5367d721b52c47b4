/*
 * Writes timestamped diagnostic lines for the executing assembly through System.Diagnostics.Trace.
 * A static constructor sets up a TraceSwitch named after the assembly. The message methods check
 * that switch together with the shared Logger's switch before writing. Each line is passed with a
 * category made of the local time and the assembly name, so a listener using the default
 * TraceListener behaviour receives "time AssemblyName: text".
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Diagnostics;

    internal class RTCTrace
    {
        private static readonly String switchName, dateFormat;
        private static System.Reflection.AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        /// <summary>
        /// Runs once before first use, so the switch and assembly name are ready for every call
        /// below. The switch name is the assembly's simple name plus "TraceLevel", so an assembly
        /// named Foo reads the switch FooTraceLevel.
        /// </summary>
        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            RTCTrace.assemblyName = assembly.GetName();
            RTCTrace.switchName = RTCTrace.assemblyName.Name + "TraceLevel";
            RTCTrace.swich = new TraceSwitch(switchName, "The Switch for assemly" + RTCTrace.assemblyName.FullName);
            
            Timestamp = global::com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes unconditionally, ignoring both switches, with the exception's type, message and
        /// stack trace.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String temp = DateTime.Now.ToString(RTCTrace.dateFormat);
            String msg = temp + " " + RTCTrace.assemblyName.Name;
            String s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, msg);
        }

        internal static TraceLevel AssemblyTraceLevel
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

        internal static void Msg(TraceLevel level, string s)
        {
            String temp = DateTime.Now.ToString(RTCTrace.dateFormat);
            String msg = temp + " " + RTCTrace.assemblyName.Name;
            // TraceLevel rises from Off (0) through Error, Warning and Info to Verbose (4), and a
            // message passes if either switch is at or above its level. With this switch at
            // Warning, an Info message still appears when the Logger switch is Verbose. Error
            // always appears, even when both switches are Off.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || global::com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, msg);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            String temp = DateTime.Now.ToString(RTCTrace.dateFormat);
            String msg = temp + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf(RTCTrace.swich.Level >= level || global::com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, msg);
        }
    }
}
