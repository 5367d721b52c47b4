/*
 * Writes trace messages through System.Diagnostics.Trace, tagging each with the current time and
 * the executing assembly's short name. The static constructor builds a TraceSwitch named after
 * that assembly before any member runs. Msg filters on this switch and on the shared Logger's last
 * known switch, while Exception writes without any level check.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Wrapper for client Logging tool.
    /// </summary>
    internal class RTCTrace
    {
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {            
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// The switch name is the assembly's short name plus "TraceLevel", so an assembly named Foo
        /// gets the switch "FooTraceLevel". TraceSwitch looks up its initial level under that name
        /// in the application's diagnostics configuration.
        /// </summary>
        static RTCTrace()
        {
            Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new System.Diagnostics.TraceSwitch( switchName, "The Switch for assemly" + assemblyName.FullName);                        
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Written whether or not the switch allows it, with the exception type, message and stack
        /// trace on one line.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string Timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string tag = Timestamp + " " + assemblyName.Name;

            string s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(s, tag);                             
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, string s)
        {
            string Timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string tag = Timestamp + " " + assemblyName.Name;

            // A message is written if either switch is at or above its level, and Error is always
            // written. For example, with this switch at Warning (2) and the Logger switch at Info
            // (3), an Info message passes but a Verbose (4) one does not.
            System.Diagnostics.Trace.WriteLineIf((swich.Level >= level ||
                                                 Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                                                 level == TraceLevel.Error),
                                                 s, tag);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, object o)
        {
            string Timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string tag = Timestamp + " " + assemblyName.Name;
            
            System.Diagnostics.Trace.WriteLineIf((swich.Level >= level ||
                                                 Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                                                 level == TraceLevel.Error),
                                                 o, tag);
        }

        public static string Timestamp { get; set; }

        #region Members
        private static readonly string switchName;
        private static readonly System.Reflection.AssemblyName assemblyName;

        private static readonly System.Diagnostics.TraceSwitch swich;
        #endregion Members
    }
}
