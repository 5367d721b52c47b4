using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    //
    // Implements a simple wrapper around the System.Diagnostic trace capability
    //
    internal class RTCTrace
    {

        // Format string used to print the current data and time, but omit the TimeZone offset.
        // This is useful for printFlags we will be sorting by timestamp.
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Built from the executing assembly's name plus "TraceLevel", so each assembly that
        /// compiles this file gets its own switch in the config.
        /// </summary>
        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        /// <summary>
        /// Set once in the static constructor; every Msg call reads its Level, so it must exist
        /// before any trace is written.
        /// </summary>
        static readonly TraceSwitch swich;

        public static string Timestamp { get; 
            set; }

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

        /// <summary>
        /// Runs before the first member access, so assemblyName and swich are never null inside
        /// Exception or Msg.
        /// </summary>
        static RTCTrace()
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            assemblyName = execAssembly.GetName();

            //
            // The switchName is based on the assembly name. E.g. RepositoryConnection.dll becomes  RepositoryConnectionTraceLevel
            //
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // Copies the logger's timestamp once at type load; later changes to the logger's value
            // are not picked up.
            Timestamp = Logger.DefaultInstance.Timestamp;            
        }

        //
        //  Print an exception
        //
        internal static void Exception(Exception ex)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string formattedTime = time + " " + assemblyName.Name;
            // Writes unconditionally, ignoring both switches, so exceptions always reach the trace
            // listeners.
            string formattedMessage = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                           ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(formattedMessage, formattedTime);
        }

        // 
        //  Write a string
        // 
        internal static void Msg(TraceLevel level, string s)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string formattedTime = time + " " + assemblyName.Name;

            // A message is written if either this assembly's switch or the logger's shared switch
            // allows the level; errors are written even when both are Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error,
                              s,
                              formattedTime);
        }

        //
        // Write an object
        //
        internal static void Msg(TraceLevel level, object o)
        {
            string time = DateTime.Now.ToString(dateFormat);
            string formattedTime = time + " " + assemblyName.Name;
            // Same rule as the string overload; the object is rendered by the trace listeners.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error,
                              o,
                              formattedTime);
        }
    }
}
