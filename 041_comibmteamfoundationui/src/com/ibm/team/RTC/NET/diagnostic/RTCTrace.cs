/*
 * Writes timestamped trace lines tagged with the executing assembly's name, gated by a
 * per-assembly trace switch and the logger's last known switch. The static constructor builds that
 * switch once, and both Msg overloads and Exception use the same prefix of the current local time
 * plus the assembly name.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {
	internal class RTCTrace {
		static readonly string switchName;
		static readonly AssemblyName assemblyName;
		/// <summary>
		/// Named after the assembly plus "TraceLevel"; an assembly named Foo reads the switch
		/// "FooTraceLevel" from configuration.
		/// </summary>
		static readonly TraceSwitch swich;
		public static string Timestamp { get; set; }
		internal static TraceLevel AssemblyTraceLevel {
			get {
				return swich.Level;
			}
			set {
				swich.Level = value;
			}
		}
		
		static RTCTrace() {
			// find the executing assembly
			Assembly assembly = Assembly.GetExecutingAssembly();
			// get the assembly name object
			assemblyName = assembly.GetName();
			// make trace switch name by appending "TraceLevel" to the assembly name
			switchName = assemblyName.Name + "TraceLevel";
			swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = Logger.DefaultInstance.Timestamp;
		}

		internal static void Exception(Exception ex) {
			string tstamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string prefix = tstamp + " " + assemblyName.Name;
			string msg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
			// Written unconditionally, whatever either switch level is.
			System.Diagnostics.Trace.WriteLine(msg, prefix);
		}

		// writes a trace message
		internal static void Msg(TraceLevel level, string s) {
			string tstamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string prefix = tstamp + " " + assemblyName.Name;
			// TraceLevel rises from Off through Error, Warning and Info to Verbose. With this
			// switch at Warning, Msg(Info, ...) is written only if the logger's switch is Info or
			// Verbose. Error messages are always written.
			System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, prefix);
		}

		// writes a trace message for an object o
		internal static void Msg(TraceLevel level, object o) {
			string tstamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string prefix = tstamp + " " + assemblyName.Name;
			System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, prefix);
		}
	}
}
