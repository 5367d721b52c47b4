/*
 * Writes timestamped diagnostic lines for the executing assembly through System.Diagnostics.Trace,
 * giving each line a category made of the current local time and the assembly name. A static
 * constructor builds a TraceSwitch named after the assembly and copies the default logger's
 * timestamp setting. Msg filters by that switch or by the logger's last known switch, and always
 * lets Error through. Exception writes with no level check.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
	/// <summary>
	/// A utility class that emits debugging information via the debugging
	/// functions of the <see cref="Trace"/> class.
	/// </summary>
    internal class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// The display timestamp format, taken from the default logger.
        /// </summary>
        public static String Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace() {
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            assemblyName = myAssembly.GetName();

            // For an assembly named "Foo" the switch name becomes "FooTraceLevel", the key the
            // switch reads its level from in the diagnostics configuration.
            switchName = assemblyName.Name + "TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Track an exception.
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            string msg = DateTime.Now.ToString(dateFormat);
            String category = msg + " " + assemblyName.Name;

            // There is no level check here, so exceptions are written whenever a trace listener is
            // attached.
            Trace.WriteLine(String.Format(
             "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
             ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        }

        /// <summary>
        /// Add trace line.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="s"></param>
        internal static void Msg(TraceLevel level, String s)
        {
            String msg = DateTime.Now.ToString(dateFormat);
            String category = msg + " " + assemblyName.Name;

            // TraceLevel runs Off 0, Error 1, Warning 2, Info 3, Verbose 4. With this switch at
            // Warning (2), an Info (3) call is written only if the logger's switch is Info or
            // Verbose. Error calls are always written.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error,s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            String msg = DateTime.Now.ToString(dateFormat);
            String category = msg + " " + assemblyName.Name;

            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, category);
        }
    }
}
