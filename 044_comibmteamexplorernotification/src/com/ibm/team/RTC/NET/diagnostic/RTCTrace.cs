/*
 * Writes timestamped trace lines for the executing assembly through System.Diagnostics.Trace,
 * filtered by a per-assembly TraceSwitch that the static constructor creates once. Each line's
 * category is the current time plus the assembly's short name. The Msg overloads write only when
 * that switch or the shared logger's last known switch allows the requested level, or when the
 * level is Error. Exception writes regardless of any switch.
 */
using System;
using System.Diagnostics;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        /// <summary>
        /// Sortable 24-hour pattern with milliseconds; it forms the start of the category string
        /// passed to Trace.
        /// </summary>
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string switchName;
        static readonly System.Reflection.AssemblyName assemblyName;
        /// <summary>
        /// Its level is read from the switch of the same name in the application configuration, and
        /// AssemblyTraceLevel can change it at run time.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            assemblyName = executingAssembly.GetName();
            // For example, an assembly named Foo gets the switch FooTraceLevel, which is the key a
            // config file uses to set its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // The value is read once at type initialisation, so later changes to the logger's
            // Timestamp do not show up here.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes regardless of any switch level; ex must not be null, because its type, message
        /// and stack trace are read directly.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string ts = DateTime.Now.ToString(dateFormat);
            string source = ts + " " + assemblyName.Name;

            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace);

            Trace.WriteLine(message, source);
        }

        /// <summary>
        /// Levels compare by enum order (Off &lt; Error &lt; Warning &lt; Info &lt; Verbose). With
        /// the switch at Warning, an Info message is written only if the logger's switch is Info or
        /// higher. Passing Off always writes, because every switch level is at least Off.
        /// </summary>
        internal static void Msg(TraceLevel level, string s)
        {
            string ts = DateTime.Now.ToString(dateFormat);
            string source = ts + " " + assemblyName.Name;

            //Final if statement that displays or suppresses messages written at all trace levels
            Trace.WriteLineIf((swich.Level >= level
                                || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                                || level == TraceLevel.Error), s, source);
        }

        /// <summary>
        /// Filters the same way as the string overload; Trace writes the object's ToString text.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string ts = DateTime.Now.ToString(dateFormat);
            string source = ts + " " + assemblyName.Name;

            //Final if statement that displays or suppresses messages written at all trace levels
            Trace.WriteLineIf((swich.Level >= level
                                || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                                || level == TraceLevel.Error), o, source);
        }
    }
}
