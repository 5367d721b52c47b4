using System;

using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;


namespace com.ibm.team.RTC.NET.diagnostic 

{
	/// <summary>
	/// This class is an adapter for clients to make use of tracing in a free version of the
	/// Rational Team COncert.  In this version, the Microsoft trace classes are used but
	/// would not normally be the case in a plugin to the RTC
	/// </summary>
	internal class RTCTrace
	{
		/// <summary>
		/// Copied once from the logger's timestamp in the static constructor, and nothing in this
		/// class reads it afterwards.
		/// </summary>
		public static string Timestamp {get;set;}
	
		private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>
		/// Default categorization is in the caller's assembly
		/// </summary>
		private static readonly string switchName;
		private static readonly AssemblyName assemblyName;
		
		/// <summary>
		/// Default switch for msg/trace/exception is a trace switch for caller's assembly
		/// </summary>
		private static readonly TraceSwitch swich;
		
		/// <summary>
		/// Gets or sets the trace switch for the assembly.
		/// Should alrready be set form calls to "Msg".
		/// Otherwise just set it to have messages hit the output.
		/// </summary>
		/// <value>
		/// The trace level for the assembly.
		/// </value>
		internal static TraceLevel AssemblyTraceLevel
		{
			get
			{
				return RTCTrace.swich.Level;
			}
			set
			{
				RTCTrace.swich.Level = value;
			}
		}

		static RTCTrace()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			assemblyName = assembly.GetName();
			// The switch name is the assembly name followed by "TraceLevel", so a config switch
			// with that exact name sets the level for this assembly.
			switchName = assemblyName.Name + @"TraceLevel";
			swich = new TraceSwitch(switchName, @"The Switch for assemly" + assemblyName.FullName);
			RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
		}

		/// <summary>
		/// Exceptions are written with no level check, so they are always traced whatever the
		/// switch level.
		/// </summary>
		internal static void Exception(Exception ex)
		{
			String dt = DateTime.Now.ToString(dateFormat);
			string category = dt + " " + assemblyName.Name;
		
			string msg = String.Format(
				@"Exception {0} occurred; Message: {1}; Stack Trace: {2}",
				ex.GetType().ToString(), ex.Message, ex.StackTrace);
			Trace.WriteLine(msg, category);
		}

		internal static void Msg(TraceLevel level, string s)
		{
			String dt = DateTime.Now.ToString(dateFormat);
			string category = dt+ " " + assemblyName.Name;
			
			// errors always get through, others may be filtered by trace swtch
			Trace.WriteLineIf(RTCTrace.swich.Level >= level|| Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
			                  level == TraceLevel.Error, s, category);
		}

		internal static void Msg(TraceLevel level, Object o)
		{
			String dt = DateTime.Now.ToString(dateFormat);
			string category = dt+ " " + RTCTrace.assemblyName.Name;
			// errors always get through, others may be filtered by trace switch
			Trace.WriteLineIf(RTCTrace.swich.Level >= level  || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || 
			                  level == TraceLevel.Error, o, category);		
		}
	}
}
