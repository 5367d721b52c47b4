/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using the current time plus the
 * executing assembly's short name as the category. The static constructor builds a TraceSwitch
 * named after the assembly and copies the Timestamp from the shared Logger default instance. Msg
 * writes only when the requested level is within this switch's level or the Logger's last known
 * switch level, or when the level is Error. Exception writes without any switch check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// A utility class that introduces different tracing modes.
    /// </summary>
    class RTCTrace
    {
        // Date format
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        // A static TraceSwitch for the assemebly
        private readonly static string switchName;
        private readonly static AssemblyName assemblyName;
        /// <summary>
        /// Read and written through AssemblyTraceLevel and compared in both Msg overloads, so
        /// changing AssemblyTraceLevel changes which messages pass at once.
        /// </summary>
        private static readonly TraceSwitch swich;

	 public static String Timestamp { get; set; }

	// Set our assembly trace level
	internal static TraceLevel AssemblyTraceLevel
	{
		get { return swich.Level; }
		set { swich.Level = value; }
	}
		
        // RTCTrace static constructor
        static RTCTrace()
        {
	    Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // The switch name comes from the assembly name, so an assembly named Foo gets a switch
            // named FooTraceLevel, and a configured switch entry under that name sets its level.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
	     
		  Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /**

         * Traces exception event

         */

        internal static void Exception(Exception ex)
        {

            string dateStr = System.DateTime.Now.ToString(dateFormat);
            // Passed as the category argument of Trace.WriteLine, so listeners that print
            // categories show it before the message.
            string timestamp = dateStr + " " + assemblyName.Name;


            // No level check applies here, so every exception passed in is written; a null ex
            // throws NullReferenceException at GetType.
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace);
            Trace.WriteLine(s, timestamp);
        }
          /**
         * Traces a message. Called in the code

         */
        internal static void Msg(TraceLevel level, String s)
        {
            string dateStr = System.DateTime.Now.ToString(dateFormat);
            string timestamp = dateStr + " " + assemblyName.Name;
            // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4. With this switch at
            // Warning and an Info message, 2>=3 fails, but a Logger switch at Verbose gives 4>=3
            // and the line is written. Error messages are written even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, timestamp);
           
        }

		  internal static void Msg(TraceLevel level, object o)
		  {
            string dateStr = System.DateTime.Now.ToString(dateFormat);
            string timestamp = dateStr + " " + assemblyName.Name;
            // Same gate as the string overload; the object is handed to the listeners unformatted.
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, timestamp);
          
        }
}
}
