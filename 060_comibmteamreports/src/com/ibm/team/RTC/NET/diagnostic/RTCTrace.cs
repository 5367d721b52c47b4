using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Class to help tracing RTC code.
    /// Trace level is stored in file /RTCDaemon.exe.config or RTCClient.exe.config
    /// Config file should include following parts :
    /// <switches>
    /// <add name="RTCDaemonTraceLevel" value="3" />
    /// </switches>
    /// </summary>
    internal class RTCTrace
    {
        /// <summary>
        /// Millisecond precision so entries written within the same second still sort in order.
        /// </summary>
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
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

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // The switch name is the assembly's simple name plus "TraceLevel", so an assembly
            // named RTCDaemon reads the "RTCDaemonTraceLevel" entry from the config file.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Captured once when the class is first used; later changes to the logger's timestamp
            // are not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// This function traces exeption.
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            // Exceptions are written unconditionally, without consulting either trace switch.
            string time = DateTime.Now.ToString(dateFormat);
            string msg = time + " " + assemblyName.Name;
            string str = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(str, msg);
        }

        /// <summary>
        /// This function traces the message.
        /// </summary>
        /// <param name="level">trace level</param>
        /// <param name="s">message string</param>
        internal static void Msg(TraceLevel level, string s)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string msg = time + " " + assemblyName.Name;
            // A message is written if either this assembly's switch or the logger's last known
            // switch allows the level; errors are always written, whatever both switches say.
            Trace.WriteLineIf(swich.Level>=level || Logger.DefaultInstance.LastKnownTraceSwitch.Level>=level || level == TraceLevel.Error, s, msg);
        }

        /// <summary>
        /// This function traces the object 
        /// </summary>
        /// <param name="level">trace level</param>
        /// <param name="o">the object that is to be written</param>
        internal static void Msg(TraceLevel level, object o)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string msg = time + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, msg);
        }
    }
}
