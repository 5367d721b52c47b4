#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// This is the entry point of our diagnostics mechanism, a custom made safety wrapper
    /// around the framework's funcionality. All tracing messages from the plugin assembly
    /// should pass this class.
    /// </summary>
    // Log all messages that pass the level specified by the framework's switch assigned to this 
    // assembly.
    internal class RTCTrace
    {
        /// <summary>
        /// Round-trip sortable local time with milliseconds, e.g. "2024-01-05 13:07:42.118" style;
        /// it is put before the assembly name so entries from different runs stay apart in one
        /// shared log.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// This is the timestamp that indicates when the RTCTrace class was initialized. Used to
        /// identify logs of different instances.
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// This assembly's trace level, which should be set from the RTC preferences.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            // The switch level is the sole local gate; raising it here affects every later Msg
            // call in the process, since the switch is static.
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Initializes all of the class's members on startup.
        /// </summary>
        static RTCTrace()
        {
            // Get the assemly context
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();

            // Create and register our trace switch with the framework
            switchName = assemblyName.Name + "TraceLevel";

            // The switch name is the assembly's simple name plus "TraceLevel", so a config file
            // entry must use that exact name to set the starting level.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Initialize the static timestamp member.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Convenience function for logging exceptions
        /// </summary>
        /// <param name="ex">The Exception to log as error</param>
        internal static void Exception(Exception ex)
        {
            // Prepend the timestamp to the provided log category to keep
            // different runs of Visual Studio separated in the same log.
            string time = DateTime.Now.ToString(dateFormat);
            // The category is built fresh per call so every entry carries its own time, not the
            // time the class was loaded.
            string logCategory = time + " " + assemblyName.Name;

            // Pass the trace call along to the framework, which in turn will pass it to
            // RTC core diagnostics for logging.
            string msg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace);
            // Exceptions are written unconditionally, whatever either switch level is; a null ex
            // throws here before anything is logged.
            Trace.WriteLine(msg, logCategory);
        }

        /// <summary>
        /// Logs a generic trace message
        /// </summary>
        /// <param name="level">The message's log level</param>
        /// <param name="s">The message string to be logged</param>
        internal static void Msg(TraceLevel level, string s)
        {
            // Prepend the timestamp to the provided log category to keep
            // different runs of Visual Studio separated in the same log.
            string time = DateTime.Now.ToString(dateFormat);
            // Category has the form "<time> <assembly simple name>", for example "2024-01-05
            // 13:07:42.118 SIPopupMenu".
            string logCategory = time + " " + assemblyName.Name;

            // The trace message goes through the assembly-specific switch. If this switch
            // is not more verbose than the log4net logger, then the log4net switch will let
            // the message through. The same is true vice-versa, the log4net switch can let
            // the message through when the assembly-specific switch doesn't. Note that whether
            // each switch will let a certain message through also depends on the logging level
            // set in Eclipse for the com.ibm.team.* logger.
            
            // The framework automatically assigns the result of the trace message to all trace
            // listeners, including the custom RTCTraceListener, which will pass the messages
            // on to RTC core diagnostics for logging.
            Trace.WriteLineIf(
                swich.Level >= level ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, s, logCategory);
        }

        /// <summary>
        /// Works like its string-based counterpart
        /// </summary>
        /// <param name="level">The object's log level</param>
        /// <param name="o">The object's ToString will be logged</param>
        internal static void Msg(TraceLevel level, object o)
        {
            // Same timestamped category as the string overload; the object's ToString is only
            // called by listeners once the condition passes.
            string time = DateTime.Now.ToString(dateFormat);
            string logCategory = time + " " + assemblyName.Name;

            // A message passes if either switch is at least as verbose as its level; Error always
            // passes, so errors are logged even with both switches Off.
            Trace.WriteLineIf(
                swich.Level >= level ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, o, logCategory);
        }
    }
}
