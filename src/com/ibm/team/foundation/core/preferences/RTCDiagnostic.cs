using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.preferences;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.foundation.core.preferences
{
	/// <summary>
	/// Holds one process-wide trace switch, read by name from the application configuration, that
	/// gates how much diagnostic output is written.
	/// </summary>
	public class RTCDiagnostic
	{
		/// <summary>
		/// Management object to control the diagnostic utils. This tracelevel object should be declared at the deepest level possible within the package object is being declared.
		/// </summary>
		public static readonly TraceSwitch GlobalTraceLevel = new TraceSwitch("RTCTraceLevel", "Controls global trace level");
	}
}
