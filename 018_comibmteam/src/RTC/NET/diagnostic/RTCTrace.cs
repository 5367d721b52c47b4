/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using the executing assembly's
 * name in the category. The static constructor builds a TraceSwitch named after that assembly and
 * copies the Logger's timestamp. Msg writes only when the level passes this switch or the Logger's
 * last known switch, or is Error. Exception writes without checking any switch.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {
	class RTCTrace {
		private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
		private static readonly string switchName;
		private static readonly AssemblyName assemblyName;
		/// <summary>
		/// Level is read and set through AssemblyTraceLevel and is one of the two switches Msg
		/// consults.
		/// </summary>
		private static readonly TraceSwitch swich;
		internal static TraceLevel AssemblyTraceLevel {
			get {
				return swich.Level;
			}
			set {
				swich.Level = value;
			}
		}
		public static string Timestamp {
			get;
			set;
		}

		static RTCTrace() {
			var assembly = Assembly.GetExecutingAssembly();
			assemblyName = assembly.GetName();
			// For an assembly named Foo the switch is named FooTraceLevel, so it can be configured
			// under that name.
			switchName = assemblyName.Name + "TraceLevel";
			swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = Logger.DefaultInstance.Timestamp;
		}

		internal static void Exception(Exception ex) {
			string timeStr = DateTime.Now.ToString(dateFormat);
			// Trace.WriteLine puts this category before the message, so each line starts with the
			// time and the assembly name.
			string category = timeStr + " " + assemblyName.Name;
			string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                          ex.GetType().ToString(), ex.Message, ex.StackTrace);
			Trace.WriteLine(s, category);
		}

		internal static void Msg(TraceLevel level, string s) {
			string timeStr = DateTime.Now.ToString(dateFormat);
			string category = timeStr + " " + assemblyName.Name;
			// TraceLevel runs from Off up to Verbose, so a Warning switch passes Error and Warning
			// but not Info; Error is written even when both switches are Off.
			Trace.WriteLineIf(
				(swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), s,
				category);
		}

		internal static void Msg(TraceLevel level, object o) {
			string timeStr = DateTime.Now.ToString(dateFormat);
			string category = timeStr + " " + assemblyName.Name;
			Trace.WriteLineIf(
				(swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), o,
				category);
		}
	}
}
