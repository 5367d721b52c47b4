/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, each tagged with the executing
 * assembly's name. The static constructor creates a TraceSwitch named after that assembly, so its
 * level can come from the application's configuration or be changed later through
 * AssemblyTraceLevel. Msg writes a line when either that switch or the Logger's last known switch
 * reaches the requested level, while Exception writes without any level check.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// #RTCTrace
    /// </summary>
    class RTCTrace
    {
        public static string Timestamp { get; set; }
        private static string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static string switchName;
        static System.Reflection.AssemblyName assemblyName;

         /// <summary>
         /// The static constructor runs before any member is used, so Msg and Exception can rely on
         /// assemblyName and swich being set.
         /// </summary>
         static RTCTrace()
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            assemblyName = myAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";  // e.g. RepositoryClientTraceLevel

            // Initialize a TraceSwitch for Asembly RepositoryClient.dll
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Timestamp is copied from the Logger once, when the type is first used; later changes
            // in the Logger are not seen here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        private static TraceSwitch swich;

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

        // Simple exception traces
        internal static void Exception(Exception ex)
        {
            String datetime = DateTime.Now.ToString(dateFormat);
            // The prefix is passed as the Trace category, so listeners print the time and assembly
            // name ahead of the message text.
            String prefix = datetime + " " + assemblyName.Name;

            string exceptionMessage = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionMessage, prefix);
        }

        // Simple message debug
        internal static void Msg(System.Diagnostics.TraceLevel level, String s)
        {
            String datetime = DateTime.Now.ToString(dateFormat);
            String prefix = datetime + " " + assemblyName.Name;

            // Write if first argument is true.
            Trace.WriteLineIf(
                (swich.Level >= level)  // hardcoded tracing switch value
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || level == TraceLevel.Error, s, prefix);  // dynamic Store switch values
        }

        // Objects e.g. exceptions
        internal static void Msg(System.Diagnostics.TraceLevel level, Object o)
        {
            String datetime = DateTime.Now.ToString(dateFormat);
            String prefix = datetime + " " + assemblyName.Name;

            // Write if first argument is true.
            Trace.WriteLineIf(
                (swich.Level >= level)  // hardcoded tracing switch value
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || level == TraceLevel.Error, o, prefix);  // dynamic Store switch values
        }
    }
}
