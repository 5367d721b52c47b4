/*
 * Writes timestamped diagnostic lines to System.Diagnostics.Trace, each tagged with the executing
 * assembly's name. The static constructor resolves that name once and builds a per-assembly
 * TraceSwitch from it. Msg checks that switch together with the Logger's last known switch to
 * decide whether a message at a given level is written, while Exception writes unconditionally.
 * Timestamp is copied from the Logger during static initialization and is not read by the tracing
 * methods here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        #region Totally adopted from the RTC java code
        /// <summary>
        /// Format for the header timestamp; it is rendered with the current culture because no
        /// format provider is passed.
        /// </summary>
        private static readonly String dateFormat =   "yyyy-MM-dd HH:mm:ss.fff"; //$NON-NLS-1$   
        //Timestamp is used in other assemblies
        public static string Timestamp
        {
            get;
            set;
        }

        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set {
                swich.Level = value;
            }
        }

        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            String time = DateTime.Now.ToString(dateFormat);
            String header = time + " " + assemblyName.Name; //$NON-NLS-1$
            String message =
              string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",  //$NON-NLS-1$
                  ex.GetType().ToString(),
                  ex.Message,
                  ex.StackTrace);
            // The header becomes Trace's category, so listeners print it ahead of the message; no
            // switch is checked, so exceptions are always written.
            Trace.WriteLine(message, header);

        }

        /// <param name="level"></param>
        /// <param name="s"></param>
        internal static void Msg(TraceLevel level, String s)
        {
            String time = DateTime.Now.ToString(dateFormat);
            String header = time + " " + assemblyName.Name; //$NON-NLS-1$

            // An Error message is written whatever the switches say, and otherwise either switch
            // is enough. With TraceLevel running from Off=0 to Verbose=4, a Warning switch plus a
            // Verbose logger switch lets an Info message through because 4 >= 3.
            Trace.WriteLineIf((swich.Level >= level ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error), s, header);
        }

        /// <param name="level"></param>
        /// <param name="o"></param>
        internal static void Msg(TraceLevel level, object o)
        {
            String time = DateTime.Now.ToString(dateFormat);
            String header = time + " " + assemblyName.Name; //$NON-NLS-1$

            Trace.WriteLineIf((swich.Level >= level ||
                com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error), o, header);
        }

        static RTCTrace()
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            assemblyName = asm.GetName();

            // An assembly named Foo gets a switch called FooTraceLevel, and its level can be set
            // under that name in the application's trace switch configuration.
            switchName = assemblyName.Name + "TraceLevel"; //$NON-NLS-1$
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName); //$NON-NLS-1$

            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
            
          
        }

        #endregion Totally adopted from the RTC java code
    }


}
