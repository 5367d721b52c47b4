/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, each tagged with the executing
 * assembly's simple name. The static constructor builds a TraceSwitch named after the assembly and
 * copies the logger's timestamp once. Exceptions are always written, while messages are written
 * only if this switch, the logger's last known switch, or the Error level allows them.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
  internal class RTCTrace
  {
    private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

    private static readonly string switchName;
    private static readonly AssemblyName assemblyName;
    private static readonly TraceSwitch swich;
    public static string Timestamp { get; set; }

    internal static TraceLevel AssemblyTraceLevel
    {
      get { return swich.Level; }
      set { swich.Level = value; }
    }

    static RTCTrace()
    {
      Assembly a = Assembly.GetExecutingAssembly();
      assemblyName = a.GetName();
      // Because the switch name is the assembly's simple name plus "TraceLevel", a trace switch
      // entry in configuration must use exactly that name.
      switchName = assemblyName.Name + "TraceLevel";
      swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
      Timestamp = Logger.DefaultInstance.Timestamp;
    }

    internal static void Exception(Exception ex)
    {
      String s1 = DateTime.Now.ToString(dateFormat);
      String s2 = s1 + " " + assemblyName.Name;
      String s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), 
        ex.Message, ex.StackTrace);
      Trace.WriteLine(s, s2);
    }

    internal static void Msg(TraceLevel level, String s)
    {
      String s1 = DateTime.Now.ToString(dateFormat);
      String s2 = s1 + " " + assemblyName.Name;
      // Lower enum values are more severe: with this switch at Warning (2) a Verbose (4) message
      // fails here, so it is written only if the logger's switch is Verbose. An Error message is
      // always written.
      Trace.WriteLineIf((((int)swich.Level >= (int)level) || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || level == TraceLevel.Error), s, s2);
    }

    internal static void Msg(TraceLevel level, Object o)
    {
      String s1 = DateTime.Now.ToString(dateFormat);
      String s2 = s1 + " " + assemblyName.Name;
      Trace.WriteLineIf((((int)swich.Level >= (int)level) || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || level == TraceLevel.Error), o, s2);
    }
  }
}
