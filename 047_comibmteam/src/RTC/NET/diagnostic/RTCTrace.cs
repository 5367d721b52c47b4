using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Traceing class to log Visual Studio Add-In Diagnostics.
    /// By default the tracing will be off, unless the traceswitch 
    /// &lt;AssemblyName&gt;TraceLevel is set for the assemly.
    /// usually the traceswitch AssemblyName is the name of the assembly appended by "TraceLevel" string.
    /// If required the trace level for the switch can be configured in the config file. where in the switch value has to be one of
    /// Off,Error,Warning,Info,Verbose.
    /// </summary>
    internal class RTCTrace
    {
        //The name of the swwitch attribute to be set in the App.Config
        private static readonly string switchName;
        //their respective private fields
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Gets the string which is to be used as the time stamp for Tracing.
        /// Setting to Empty string stops the generation of time stamps while tracing.
        /// </summary>
        public static string Timestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Level of trace for the respective asssembly.
        /// </summary>
        static internal TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }


        /// <summary>
        /// Initializes the Traceing. Setting the switch and the time stamp is done here.
        /// </summary>
        static RTCTrace() 
        {
            // Everything below is computed once per process, so the switch name is fixed to the
            // name of the assembly this class is compiled into, for example
            // "ScmUIHistoryView_VSTraceLevel".
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            assemblyName = executingAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // The TraceSwitch reads its level from the config file under switchName, so an
            // unconfigured assembly starts at Off and traces only what the shared switch or the
            // Error rule lets through.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            // The value is read here and never used by the methods below, which build their own
            // timestamp from the current local time.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Traces out and exception message for the assembly. 
        /// </summary>
        /// <param name="ex">The Exception whose Message is to be Traced</param>
        static internal void Exception(Exception ex)
        {
            // The format is fixed, so every category looks like "12/31/2024 23:59:59
            // AssemblyName", whatever the current culture is.
            string timeS = DateTime.Now.ToString( "MM/dd/yyyy HH:mm:ss");
            string category = timeS + " " +assemblyName.Name;

            string msg =  String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message,ex.StackTrace);

            // Exceptions are written without checking any switch, so they reach every trace
            // listener even when tracing is Off.
            Trace.WriteLine(msg, category);
        }
        /// <summary>
        ///  Traces out a string message for the particular assembly.
        /// </summary>
        /// <param name="level">The trace level for the switch.</param>
        /// <param name="s">The string to be traced out.</param>
        static internal void Msg(TraceLevel level, string s)
        {
            string timeS = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = timeS + " " + assemblyName.Name;

            // AssemblyTraceLevel can be used to trace out only for the Respective Assmebly.
            // Logger.DefaultInstance.LastKnownTraceSwitch.Level traces according to common RTC traceSwitches.
            // Error are always traced by Our App.
            Trace.WriteLineIf(AssemblyTraceLevel >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, category);
        }

        /// <summary>
        ///  Traces out an object for the particular assembly.
        /// </summary>
        /// <param name="level">The trace level for the switch.</param>
        /// <param name="o">The object to be traced out.</param>
        static internal void Msg(TraceLevel level, object o)
        {
            string timeS = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = timeS + " " + assemblyName.Name;

            // Same rule as the string overload; the object is turned into text by the trace
            // listeners, not here.
            Trace.WriteLineIf(AssemblyTraceLevel >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, category);
        }
    }
}
