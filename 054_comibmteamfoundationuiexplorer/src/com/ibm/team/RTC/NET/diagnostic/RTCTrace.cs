using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
	using System;

	/// <summary>
	/// Static helper that writes timestamped trace lines; the category is the time plus this
	/// assembly's short name.
	/// </summary>
	internal class RTCTrace
	{
		public static string Timestamp {get;set;}
		private static readonly string dateFormat;
		private static readonly string switchName;
		private static readonly AssemblyName assemblyName;
		private static readonly TraceSwitch swich;

	    internal static TraceLevel AssemblyTraceLevel
	    {
	        get
	        {
                 return swich.Level; ;
	        }
            set {
                swich.Level = value;
            }
	    }

		/// <summary>
		/// The switch name is the assembly name plus "TraceLevel", so the level can be set in the
		/// app config under that name.
		/// </summary>
		static RTCTrace()
		{
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
			Assembly assembly = Assembly.GetExecutingAssembly();
			assemblyName = assembly.GetName();
			switchName = assemblyName.Name + "TraceLevel";
			swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
		    // Copied once when the type initializes; later changes to the logger's Timestamp are
		    // not picked up here.
		    Timestamp = Logger.DefaultInstance.Timestamp;
		}

		internal static void Exception(Exception ex)
		{
		    // Always written, whatever the switch level says.
		    String stringDate = DateTime.Now.ToString(dateFormat);
            String categoryName = stringDate + " " + assemblyName.Name;
		    string exceptionInformation =
		        String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(),
		                      ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionInformation, categoryName);
        }
		/// <summary>
		/// Written when either this assembly's switch or the logger's last known switch is at least
		/// as verbose as the level, and Error is always written even with both switches Off.
		/// </summary>
		internal static void Msg(TraceLevel level, string s)
		{
            String stringDate = DateTime.Now.ToString(dateFormat);
            String categoryName = stringDate + " " + assemblyName.Name;
            // only write IF this if the swich is > the desired level OR the RTC.NET diag.level is greater than or the level is an error
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, categoryName);
		}

        /// <summary>
        /// Same filter as the string overload; the object is written with its ToString.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            String stringDate = DateTime.Now.ToString(dateFormat);
            String categoryName = stringDate + " " + assemblyName.Name;
            // only write IF this if the swich is > the desired level OR the RTC.NET diag.level is greater than or the level is an error
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, categoryName);
        } 
	}
}
