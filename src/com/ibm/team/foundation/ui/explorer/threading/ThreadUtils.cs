namespace com.ibm.team.foundation.ui.explorer.threading
{
	using System.Threading;
	using com.ibm.team.foundation.core;
	using com.ibm.team.foundation.core.explorer;
	using com.ibm.team.foundation.core.explorer.language;
	using com.ibm.team.foundation.core.explorer.preferences;

	/// <summary>
	/// Utility class for use with threading operations.
	/// </summary>
	public static class ThreadUtils
	{
		/// <summary>
		/// Sets the user interface language for the current thread based on the preference.
		/// </summary>
		public static void SetUILanguageFromPreferences() 
		{
			SetUILanguageFromPreferences(Thread.CurrentThread);
		}

		/// <summary>
		/// Sets the user interface language for the specified thread based on the
		/// preference.
		/// </summary>
		/// <param name="t">The thread to set the ui language.</param>
		public static void SetUILanguageFromPreferences(Thread t) 
		{
			// Only the UI culture is set, which governs resource lookup. Formatting uses
			// CurrentCulture, which is left unchanged.
			t.CurrentUICulture = RTCShellLanguageUtils.GetUICultureFromPreferences();
		}
	}
}
