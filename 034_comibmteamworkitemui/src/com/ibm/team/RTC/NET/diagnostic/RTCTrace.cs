/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using the local time plus the
 * executing assembly's simple name as the category. A TraceSwitch named after the assembly is
 * built once in the static constructor. Msg writes only when that switch or the Logger's last
 * known switch is at or above the requested level, and it always writes Error messages. Exception
 * writes its line whatever the switch levels are.
 */
using com.ibm.team.foundation.core.tracing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly System.Reflection.AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        public static string Timestamp
        {
            get;
            set;
        }
        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            assemblyName = myAssembly.GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, and that name is the
            // key a configuration switches section uses to set its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once at type load, so later changes to the Logger's Timestamp are not seen
            // here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        internal static void Exception(Exception ex)
        {
            // With the format above, a line gets a category such as "2000-01-31 13:05:09.042 Foo",
            // with milliseconds and a 24-hour clock.
            string localTS = String.Format("{0}", DateTime.Now.ToString(dateFormat));
            string ts = localTS + " " + assemblyName.Name;
            String exceptionMessage = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(exceptionMessage, ts);
        }
        internal static void Msg(TraceLevel level, String s)
        {
            string localTS = String.Format("{0}", DateTime.Now.ToString(dateFormat));
            string ts = localTS + " " + assemblyName.Name;

            // TraceLevel runs from Off (0) to Verbose (4). With this switch at Warning (2) and the
            // Logger switch at Off, an Info (3) message is dropped, while Error passes because of
            // the last test.
            System.Diagnostics.Trace.WriteLineIf(((int)swich.Level >= ((int)level)
                || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level)
                || (level == TraceLevel.Error)), s, ts);
        }
        internal static void Msg(TraceLevel level, Object o)
        {
            string localTS = String.Format("{0}", DateTime.Now.ToString(dateFormat));
            string ts = localTS + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLineIf(((int)swich.Level >= ((int)level)
                || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level)
                || (level == TraceLevel.Error)), o, ts);
        }
        /// <summary>
        /// Changing this level takes effect on the next Msg call, because Msg reads swich.Level
        /// each time.
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
    }
}
