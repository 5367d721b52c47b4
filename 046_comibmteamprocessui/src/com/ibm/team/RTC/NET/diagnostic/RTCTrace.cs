using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {
  /// <summary>
  /// Static tracing helper for this assembly: each line is prefixed with a local timestamp and the
  /// assembly's short name, and is sent to the Trace listeners.
  /// </summary>
  internal class RTCTrace {

    private static readonly String dateFormat;
    private static readonly String switchName;
    private static readonly AssemblyName assemblyName;

    /// <summary>
    /// The level read from this assembly's own switch, which a running process can change; Msg
    /// compares every message against it.
    /// </summary>
    internal static TraceLevel AssemblyTraceLevel {
      get {
        return ( swich.Level );
      }
      set {
        swich.Level = value;
      }
    }
    private static readonly TraceSwitch swich;

    /// <summary>
    /// Runs once before first use. The switch name is built from the executing assembly, so each
    /// assembly that compiles this class gets its own switch.
    /// </summary>
    static RTCTrace() {
       dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

      // Avoid using GetCallingAssembly, as the JIT may inline the code which inlines the caller leading to incorrect values.
      // Also GetCallingAssembly will not be in the codebase.
      Assembly executingAssembly = Assembly.GetExecutingAssembly();
      assemblyName = executingAssembly.GetName();
      // switch name is Assemblyname+TraceLevel, with default level Off, can be set in the location
      // "[Domain.Setup.ApplicationBase]\[ApplicationName].exe.conf"
      switchName = assemblyName.Name+"TraceLevel";
      // For an assembly named "Foo" the configuration key is "FooTraceLevel".
      swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

      // Copied once at type initialization, so later changes to the logger's Timestamp are not
      // picked up unless this property is set again.
      Timestamp = Logger.DefaultInstance.Timestamp;
    }

    public static string Timestamp {
      get;
      set;
    }

    /// <summary>
    /// Always written, whatever the switch levels, and with no category check. Passing a null
    /// exception throws here.
    /// </summary>
    internal static void Exception( Exception ex ) {
      // write exception
      String logTime = DateTime.Now.ToString(RTCTrace.dateFormat);
      
      // get assembly name and time
      String preface = logTime + " " + assemblyName.Name ;
      // get message
      String message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",ex.GetType().ToString(), ex.Message, ex.StackTrace);

      Trace.WriteLine(message,preface);
      
    }

    /// <summary>
    /// Error messages always go out, and so does any level the assembly switch or the shared logger
    /// switch allows. For example, with the local switch Off and the logger at Verbose, a Verbose
    /// message is still written.
    /// </summary>
    internal static void Msg(TraceLevel level, String s) {
      // write message to listeners
 
      String logTime = DateTime.Now.ToString(RTCTrace.dateFormat);
      // work out source
      String preface = logTime + " " + assemblyName.Name;
      // write the message with the preface, when:
      // 1) the AssemblyTraceLevel is equal or greater than the Messages Tracelevel
      //    (local application TraceLevel). This falcilitates debugging of a single dll for a RTC release
      // 2) the RTC configuration file has switched on the messages level. In this we case also add any trace statements from
      //    other layers into the trace. Since the other layers level are slightly higher than ours our messages should always be
      //    printed
      // 3) error messages are always printed

      Trace.WriteLineIf((RTCTrace.AssemblyTraceLevel >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), s, preface);
    }

    /// <summary>
    /// Same filter as the string overload; the object's text form is what gets written.
    /// </summary>
    internal static void Msg(TraceLevel level, Object o) {
      // write message to listeners
      String logTime = DateTime.Now.ToString(RTCTrace.dateFormat);
      // work out source
      String preface = logTime + " " + assemblyName.Name;
      // write the message with the preface, when:
      // 1) the AssemblyTraceLevel is equal or greater than the Messages Tracelevel
      //    (local application TraceLevel). This falcilitates debugging of a single dll for a RTC release
      // 2) the RTC configuration file has switched on the messages level. In this we case also add any trace statements from
      //    other layers into the trace. Since the other layers level are slightly higher than ours our messages should always be
      //    printed
      // 3) error messages are always printed
      Trace.WriteLineIf((RTCTrace.AssemblyTraceLevel >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), o, preface);
    }


  }

}
