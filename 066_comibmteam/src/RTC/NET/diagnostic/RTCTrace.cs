namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using com.ibm.team.foundation.core.tracing;

    class RTCTrace
    {
        static readonly string  dateFormat;
        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;
        /// <summary>
        /// The switch name is taken from the executing assembly's name, so an assembly named Foo
        /// reads a switch called "FooTraceLevel" from the standard diagnostics configuration.
        /// </summary>
        static RTCTrace()
        {
           dateFormat  = "yyyy-MM-dd HH:mm:ss.fff";
           Assembly assemblyObj = Assembly.GetExecutingAssembly();
           assemblyName = assemblyObj.GetName();
           switchName = assemblyName.Name +"TraceLevel";
           swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
           // Timestamp is copied once, when the type is first used, so later changes to the
           // logger's timestamp are not seen here.
           Timestamp = Logger.DefaultInstance.Timestamp;
        }
        
        public static string Timestamp
        {
            get; set;
        }
        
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
        /// Writes through Trace.WriteLine and never checks either switch, so exceptions are logged
        /// even when tracing is Off.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string dateTime = DateTime.Now.ToString(dateFormat);
            string name = dateTime + " " + assemblyName.Name;
            string exceptionFormat = "Exception {0} occurred; Message: {1}; Stack Trace: {2}";
            string exceptionString = String.Format(exceptionFormat, ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionString, name);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string dateTime = DateTime.Now.ToString(dateFormat);
            string name = dateTime + " " + assemblyName.Name;
            // A line is written if either this assembly's switch or the logger's last known switch
            // is at or above the level, and Error is always written; with this switch at Warning
            // and the logger at Error, an Info message is dropped and a Warning message is
            // written.
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), s, name);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string dateTime = DateTime.Now.ToString(dateFormat);
            string name = dateTime + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), o, name);
        }
    }
}
