using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Static tracing helper for this assembly; every record is prefixed with a millisecond
    /// timestamp and the assembly name as the category.
    /// </summary>
    class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff"; //the current date format that the trace log uses.

        public static string Timestamp { get; set; }

        /// <summary>
        /// Metadata about the assembly/dll that contains this class
        /// </summary>
        private static readonly AssemblyName assemblyName;

        /// <summary>
        /// for trace switches that are case sensitive to the assemblies/dlls 
        /// </summary>
        private static readonly string switchName;

        /// <summary>
        /// Our TraceSwitch for this assembly. The switch name is case sensitive.
        /// </summary>
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Allow the trace level of this assembly to be read and set.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
          get { return RTCTrace.swich.Level; }
          set { RTCTrace.swich.Level = value; }
        }
 
        /// <summary>
        /// Initialize our class members.
        /// </summary>
        static RTCTrace()
        {
            // Metadata about our this assembly/dll.
            Assembly me = Assembly.GetExecutingAssembly();
            assemblyName = me.GetName();
            
            // The switch name is the assembly's simple name plus "TraceLevel", so a config entry
            // must match that casing exactly to take effect.
            switchName = assemblyName.Name + "TraceLevel";

            // The TraceSwitch instance determines if trace messages should be provided to Trace.
            // It is governed by the TraceLevel assigned to it. Its constructor
            // takes an instance name and a description.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Captured once at type initialization; later changes to the logger's timestamp are
            // not picked up unless this property is set again.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Reflect the exception information in the Trace log or console -> Visual Studio output.
        /// Trace's space delimited members of a TraceMessage record:
        /// 1. date//time
        /// 2. Assembly that is tracing.
        /// 3. Trace message
        /// </summary>
        /// <param name="ex">The Exception class instance we catch.</param>
        internal static void Exception(Exception ex)
        {
            // format the date time to our canonical date format.
            string timestamp = DateTime.Now.ToString(dateFormat);
            // Add the assembly name as the second field.
            string message = timestamp + " " + assemblyName.Name;

            // Exceptions are written unconditionally, regardless of the switch level, unlike Msg.
            String exceptionTrace = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);    

            Trace.WriteLine(exceptionTrace, message);

        }

        /// <summary>
        /// Write a message to the trace.
        /// </summary>
        /// <param name="level">The level to write</param>
        /// <param name="s">The message to write.</param>
        internal static void Msg(TraceLevel level, String s)
        {
            // Format our trace message to include a date\timestamp and the assembly name.
            String dt = DateTime.Now.ToString(dateFormat);
            String message = dt + " " + assemblyName.Name;

            // A message is written if either this assembly's switch or the logger's last known
            // switch allows the level; errors are always written even when both switches are off.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, s, message);
        }

        /// <summary>
        /// This overloaded version takes an object as a message parameter and will output it's value
        /// conditionally. The WriteIf overloads in Trace drives RTCTrace's traces.
        /// See: http://msdn.microsoft.com/en-us/library/system.diagnostics.trace.writelineif.aspx.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="o"></param>
        internal static void Msg(TraceLevel level, object o)
        {
            // Format our trace message to include a date\timestamp and the assembly name.
            String dt = DateTime.Now.ToString(dateFormat);
            String message = dt + " " + assemblyName.Name;

            // Same rule as the string overload: either switch may enable the level, and errors
            // always pass.
            Trace.WriteLineIf(RTCTrace.swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, o, message);
        }

    }
}
