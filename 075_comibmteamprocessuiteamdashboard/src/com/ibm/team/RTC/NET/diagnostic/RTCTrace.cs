using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
  /// <summary>
  /// Static helper that owns one TraceSwitch per assembly. The formatting methods build a timestamp
  /// prefix in "MM/dd/yyyy HH:mm:ss" form plus the assembly name.
  /// </summary>
  internal class RTCTrace
  {
    // these are read only because they should be set in static constructor
    static readonly string switchName;
    /// <summary>
    /// Assigned only in the static constructor, so every member can rely on it being set before
    /// first use.
    /// </summary>
    static readonly AssemblyName assemblyName;
    static readonly TraceSwitch swich;
    static String timestamp;
    public static string Timestamp { get => timestamp; set => timestamp = value; }

    /// <summary>
    /// Changes the level of the shared switch at run time, affecting every caller in this assembly
    /// from then on.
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
    ///  Static ctor creates the trace switch for the assembly and takes over the logger's timestamp
    /// </summary>
    static RTCTrace()
    {

      Assembly assem = Assembly.GetExecutingAssembly();
      assemblyName = assem.GetName();

      // The switch name is derived from the assembly's simple name. For an assembly named "Foo" it
      // is "FooTraceLevel", the key a config file must use to set its level.
      switchName = assemblyName.Name + "TraceLevel";
      swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

      // Copied once when the type is initialised. A later change to the logger's timestamp is not
      // seen here unless the Timestamp property is set again.
      Timestamp = Logger.DefaultInstance.Timestamp;
    }

    /// <summary>
    /// This method formats the message for any exception that is caught
    /// </summary>
    /// <param name="ex"></param>
    internal static void Exception(Exception ex)
    {
      string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = now + " " + assemblyName.Name;

      string msg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
    }

    /// <summary>
    /// This overload takes in a string message
    /// </summary>
    /// <param name="level"></param>
    /// <param name="s"></param>
    internal static void Msg(TraceLevel level, string s)
    {
      string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = now + " " + assemblyName.Name;
    }

    /// <summary>
    /// This overload takes in an object as the message
    /// </summary>
    /// <param name="level"></param>
    /// <param name="o"></param>
    internal static void Msg(TraceLevel level, object o)
    {
      string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = now + " " + assemblyName.Name;
    }
  }
}
