#define TRACE

#region

using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

#endregion

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Static tracing helper. Every line is written through System.Diagnostics.Trace with a header
    /// made of the local time and the executing assembly's name.
    /// </summary>
    internal class RTCTrace
    {
        /// <summary>
        /// Timestamps use a 24-hour clock with milliseconds, e.g. 2024-01-31 13:05:09.042 style.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        /// <summary>
        /// The switch is named after the executing assembly, so an assembly named X is configured
        /// through a switch called XTraceLevel.
        /// </summary>
        static RTCTrace()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            assemblyName = executingAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        ///   This Methods traces the exception, user should s throw the exception.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // Exceptions are always written, whatever either switch's level is. The caller stays
            // responsible for rethrowing.
            var timestamp = DateTime.Now.ToString(dateFormat);
            var header = timestamp + " " + assemblyName.Name;
            var eMsg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                     ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(eMsg, header);
        }

        /// <summary>
        ///   message from the calling interface
        /// </summary>
        /// <param name="level"> At which level we need to see </param>
        /// <param name="s"> STRING </param>
        internal static void Msg(TraceLevel level, string s)
        {
            var timestamp = DateTime.Now.ToString(dateFormat);

            var header = timestamp + " " + assemblyName.Name;
            // A message is written if either this assembly's switch or the logger's last known
            // switch is at or above the level. Errors are always written. TraceLevel runs from
            // Off=0 to Verbose=4.
            Trace.WriteLineIf((int)swich.Level >= (int)level ||
                              (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level ||
                              level == TraceLevel.Error, s, header);
        }

        /// <summary>
        ///   This is an over load function.
        /// </summary>
        /// <param name="level"> At which level we need to see." </param>
        /// <param name="o"> OBJECT</param>
        internal static void Msg(TraceLevel level, object o)
        {
            var timestamp = DateTime.Now.ToString(dateFormat);
            var header = timestamp + " " + assemblyName.Name;
            // Same rule as the string overload; the object is written through its ToString.
            Trace.WriteLineIf((int)swich.Level >= (int)level ||
                              (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level ||
                              level == TraceLevel.Error, o, header);
        }

        /// <summary>
        /// Changing this level affects only this assembly's switch, not the logger's switch, which
        /// can still let messages through.
        /// </summary>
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
    }
}
