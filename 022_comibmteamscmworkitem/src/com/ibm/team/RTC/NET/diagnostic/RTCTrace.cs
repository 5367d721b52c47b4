using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Writes timestamped trace messages for this assembly, filtered by a switch named after the assembly.
    /// </summary>
    class RTCTrace
    {
        /// <summary>
        /// the timestamp for this trace output
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// Sortable local timestamp with milliseconds, used as the start of every trace category.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Static set-up runs once per AppDomain; the switch name is the assembly name plus
        /// "TraceLevel", so a config switch with that name controls this assembly's output.
        /// </summary>
        static RTCTrace()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            assemblyName = executingAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Changing this level affects every later Msg call in this assembly.
        /// </summary>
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
        /// Always written, whatever the switch levels are.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // format to yyyy-MM-dd HH:mm:ss.fff;
            string dateText = DateTime.Now.ToString(dateFormat);

            // {date} {AssemblyName}
            string category = dateText + " " + assemblyName.Name;

            // Exception {0} occurred; Message: {1}; Stack Trace: {2}
            string message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);

            Trace.WriteLine(message, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            // format to yyyy-MM-dd HH:mm:ss.fff;
            string dateText = DateTime.Now.ToString(dateFormat);

            // {date} {AssemblyName}
            string category = dateText + " " + assemblyName.Name;

            // Errors are always written; other levels are written if either this assembly's switch
            // or the shared logger's switch allows them.
            Trace.WriteLineIf(       //message is displayed if any one of the following conditions are satisfied..
                swich.Level >= level || //1. Assembly config verbosity is greater than message config verbosity
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || //2. core.tracing assembly config verbosity is greater than message config verbosity 
                level == TraceLevel.Error, //3. its an error                  
                s,
                category
                );
        }

        /// <summary>
        /// Same filter as the string overload, for trace output of any object.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            // format to yyyy-MM-dd HH:mm:ss.fff;
            string dateText = DateTime.Now.ToString(dateFormat);

            // {date} {AssemblyName}
            string category = dateText + " " + assemblyName.Name;

            Trace.WriteLineIf(       //message is displayed if any one of the following conditions are satisfied..
                swich.Level >= level || //1. Assembly config verbosity is greater than message config verbosity
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || //2. core.tracing assembly config verbosity is greater than message config verbosity 
                level == TraceLevel.Error, //3. its an error                  
                o,
                category
                );
        }
    }
}
