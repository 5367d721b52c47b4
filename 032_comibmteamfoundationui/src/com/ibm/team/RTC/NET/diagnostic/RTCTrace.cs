using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Static trace helper that prefixes every line with a millisecond timestamp and the executing
    /// assembly's simple name.
    /// </summary>
    class RTCTrace
    {
        // Debug format which displays TimeStamp and Assembly Name
        static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        // Field to hold the assembly name
        static readonly String switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        //Get the time stamp enabled setting from the core logging framework
        public static String Timestamp { get; set; }

        static RTCTrace()
        {
            Assembly assemblyInfo = Assembly.GetExecutingAssembly();
            assemblyName = assemblyInfo.GetName();
            // The config switch name is the assembly's simple name plus "TraceLevel", so an
            // assembly named Foo reads the switch FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Read once when the type is first used, so later changes to the logger's setting are
            // not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        /// <summary>
        /// The switch is static, so setting this changes the level for every caller in the process.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { RTCTrace.swich.Level = value; }
        }

        // Method to write an exception and stack trace
        internal static void Exception(Exception ex)
        {
            // Exceptions are written whatever the switch levels are. ex must not be null, or
            // building the message throws.
            String ts = DateTime.Now.ToString(dateFormat);
            // WriteLine uses this as the category, so lines read "timestamp AssemblyName:
            // message".
            String fix = ts + " " + assemblyName.Name; // Construct the name
            String message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                ex.GetType().ToString(), ex.Message, ex.StackTrace); // Create our message
            System.Diagnostics.Trace.WriteLine(message, fix); // Write to the trace log
        }

        // Methods to write strings and objects to the trace log.
        // Common function for string version
        internal static void Msg(TraceLevel level, String s)
        {
            String ts = DateTime.Now.ToString(dateFormat);
            String fix = ts + " " + assemblyName.Name; // Construct the prepender name
            // A line is written if either this assembly's switch or the logger's last known switch
            // allows the level. Error is always written.
            System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || 
                                                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                                                level == TraceLevel.Error, s, fix);
        }

        // Common function for object form
        internal static void Msg(TraceLevel level, Object o)
        {
            String ts = DateTime.Now.ToString(dateFormat);
            String fix = ts + " " + assemblyName.Name; // Construct the prepender name

            System.Diagnostics.Trace.WriteLineIf(swich.Level >= level ||
                                                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                                                level == TraceLevel.Error, o, fix);
        }
    }
}
