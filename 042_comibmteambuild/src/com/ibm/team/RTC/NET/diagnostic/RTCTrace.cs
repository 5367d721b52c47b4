namespace com.ibm.team.RTC.NET.diagnostic {
    using System;
    using System.Reflection;
    using System.Diagnostics;
    using com.ibm.team.foundation.core.tracing;
    
    /// <summary>
    /// A "simple" class to wrap around the Trace (namespace System.Diagnostics)
    /// to better control and utilize the traces (e.g. show timestamps etc).
    /// <para>Use to shorten to tracing code </para>
    /// <para>and enable turning of and off  in side the product source.</para>
    /// <para>Use by insert <code>using RTC.NET.diagnostic;</code> top program file</para>
    /// <para>and invoke <c>RTCTrace.Msg()</c>.</para>
    /// </summary>
    internal class RTCTrace {
        /// <summary>
        /// Millisecond precision lets entries written within the same second still be ordered by
        /// their subject.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        public static string Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the trace level of Assembly Task
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel {
            get {
                return RTCTrace.swich.Level;
            }
            set {
                RTCTrace.swich.Level = value;
            }
        }

        /// <summary>
        /// The switch is named after the executing assembly plus "TraceLevel", so an assembly named
        /// "Foo" reads its level from a configured switch named "FooTraceLevel".
        /// </summary>
        static RTCTrace() {
            Assembly assembly = Assembly.GetExecutingAssembly();
            RTCTrace.assemblyName = assembly.GetName();
            RTCTrace.switchName = RTCTrace.assemblyName.Name + "TraceLevel";
            RTCTrace.swich = new TraceSwitch(RTCTrace.switchName, "The Switch for assemly" + RTCTrace.assemblyName.FullName);
            // Read once when the type is first used; later changes to the logger's timestamp are
            // not picked up here.
            RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
        }


        /// <summary>
        /// Generate an Exception
        /// </summary>
        /// <param name="ex">the exception that needs be shown</param>
        internal static void Exception( Exception ex ){
            string date = System.DateTime.Now.ToString(RTCTrace.dateFormat);
            // L10N (foll concatenation) Note: retaining in place, as we really want the exception message displayed in English
            string subject = date + " " + RTCTrace.assemblyName.Name;

            // Exceptions are written regardless of either switch level.
            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",ex.GetType().ToString(),ex.Message,ex.StackTrace);
            Trace.WriteLine(message, subject);
        }

        /// <summary>
        /// The default method used to  generate an Trace
        /// </summary>
        /// <param name="level">TraceLevel, such as Error,Verbose etc</param>
        /// <param name="s">string to print in Trace</param>
        internal static void Msg(System.Diagnostics.TraceLevel level, string s) {
            string date =System.DateTime.Now.ToString(RTCTrace.dateFormat);
            // L10N (foll concatenation) Note: retaining in place, as we really want the message in RTC logs
            string subject = date +" " + RTCTrace.assemblyName.Name;
            // Written when this assembly's switch or the logger's last known switch allows the
            // level, and errors are written even with both switches Off. TraceLevel runs Off=0,
            // Error=1, Warning=2, Info=3, Verbose=4, so a switch at Info passes Error, Warning and
            // Info.
            Trace.WriteLineIf(
                RTCTrace.swich.Level >= level
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level 
                || level == TraceLevel.Error, s, subject);
        }
        
        /// <summary>
        /// The default method used to  generate an Trace
        /// </summary>
        /// <param name="level">TraceLevel, such as Error,Verbose etc</param>
        /// <param name="o">object to print in Trace</param>
        internal static void Msg(System.Diagnostics.TraceLevel level, object o ) {
            string date = System.DateTime.Now.ToString(RTCTrace.dateFormat);
            // L10N (foll concatenation) Note: retaining in place, as we really want the message in RTC logs
            string subject = date + " " + RTCTrace.assemblyName.Name;
            // Same rule as the string overload; the object is written through its ToString.
            Trace.WriteLineIf(
                RTCTrace.swich.Level >= level
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level 
                || level == TraceLevel.Error, o, subject);
        }
    }
}
