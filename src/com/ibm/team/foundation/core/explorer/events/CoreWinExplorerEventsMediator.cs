using System;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.events
{
	/// <summary>
	/// Arguments for compare editor set event
	/// </summary>
	public sealed class CompareEditorSetEventArgs : EventArgs
	{
	   public readonly IExternalCompareTool externalCompareTool;
	   public readonly IExternalCompareConfiguration externalCompareConfiguration;
	   public CompareEditorSetEventArgs( IExternalCompareTool externalCompareTool,
		  IExternalCompareConfiguration externalCompareConfiguration)
	   {
		  this.externalCompareTool = externalCompareTool;
		  this.externalCompareConfiguration = externalCompareConfiguration;
	   }
	}

    /// <summary>
    /// CoreWinExplorerEventsMediator
    /// </summary>
	public sealed class CoreWinExplorerEventsMediator
	{
		private static CoreWinExplorerEventsMediator _instance; 
		private static readonly object LockInstance = new object();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CoreWinExplorerEventsMediator"/> class.
		/// </summary>
		private CoreWinExplorerEventsMediator()
		{
		}

		/// <summary>
		/// Gets the default instance.
		/// </summary>
		/// <value>The default instance.</value>
		public static CoreWinExplorerEventsMediator DefaultInstance
		{
			get
			{
				// The lock makes sure concurrent first callers all get the same single instance.
				try
				{
					System.Threading.Monitor.Enter(LockInstance);
					if (_instance == null)
					{
						_instance = new CoreWinExplorerEventsMediator();
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(LockInstance);
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Occurs when [compare editor set].
		/// </summary>
		public event EventHandler<CompareEditorSetEventArgs> CompareEditorSet;

		/// <summary>
		/// Called when [compare editor set].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="compareTool">The compare tool.</param>
		/// <param name="configuration">The configuration.</param>
		public void OnCompareEditorSet(object sender, IExternalCompareTool compareTool, IExternalCompareConfiguration configuration)
		{
			// With no subscribers nothing is raised. A handler that throws stops the handlers
			// after it and passes the exception to the caller.
			if (CompareEditorSet != null)
			{
				CompareEditorSet(sender, new CompareEditorSetEventArgs(compareTool, configuration));
			}
		}
		
		/// <summary>
		/// Occurs when changing the display language.
		/// </summary>
		public event EventHandler<EventArgs> DisplayLanguageChanged;

		/// <summary>
		/// Called when [display language changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		public void OnDisplayLanguageChanged(object sender)
		{
			// Carries no data; subscribers read the new language from preferences themselves.
			if (DisplayLanguageChanged != null)
			{
				DisplayLanguageChanged(sender, new EventArgs());
			}
		}
	}
}
