/*
 * Writes timestamped diagnostic lines to System.Diagnostics.Trace for the executing assembly. The
 * static constructor builds a TraceSwitch named after the assembly and copies the timestamp from
 * the shared Logger. Msg writes a line when this switch or the Logger's last known switch allows
 * the level, and error messages always pass. Exception writes without consulting either switch.
 * Each line's category is the current time to the millisecond followed by the assembly's short
 * name.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        #region Public properties
        /// <summary>
        /// Set once from Logger.DefaultInstance in the static constructor; nothing in this class
        /// reads it afterwards.
        /// </summary>
        public static string Timestamp { get; set; }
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

        #endregion

        #region Private member vars
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        #endregion

        #region Constructor
        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();

            // For an assembly named Foo the switch is FooTraceLevel, so its level can be set per
            // assembly in the application's configuration.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        #endregion
        #region Public methods
        internal static void Exception(Exception ex)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string category = time + " " + assemblyName.Name;

            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);

            Trace.WriteLine(message, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string category = time + " " + assemblyName.Name;
            // TraceLevel rises from Off to Verbose, so a message passes when either switch is at
            // or above its level. With this switch at Warning and the Logger at Info, an Info
            // message is written but a Verbose one is not.
            Trace.WriteLineIf((swich.Level >= level || (int) (Logger.DefaultInstance.LastKnownTraceSwitch.Level) >= (int) level || level == TraceLevel.Error), s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string category = time + " " + assemblyName.Name;

            Trace.WriteLineIf((swich.Level >= level || (int) (Logger.DefaultInstance.LastKnownTraceSwitch.Level) >= (int) level || level == TraceLevel.Error), o, category);
        }
        #endregion
    }
}
