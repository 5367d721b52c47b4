using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

using Microsoft.VisualStudio.Shell;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.options
{
	/// <summary>
	/// Implements SCC connection setting dialog page.
	/// </summary>
	[Guid("A208336B-54E0-4d10-9287-79A0C469C44A")]
	public class SccProviderOptions : DialogPage, ISccProviderOptions
	{
		/// <summary>
		/// Default used until a stored value is loaded. The setter does no range check, so OnApply
		/// passes whatever value is stored to every sandbox.
		/// </summary>
		private int maximumThreads = 10;
		private ElementHost host;
		private bool shareProjects;

		#region public Property Methods that are Stored
		#region shareProjects
		/// <summary>
		/// DialogPage saves and loads public properties that are visible to serialization. This is
		/// how both settings persist.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShareProjects
		{
			get { return this.shareProjects; }
			set { this.shareProjects = value; }
		}
		#endregion shareProjects

		#region maximumThreads
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int MaximumThreads
		{
			get { return this.maximumThreads; }
			set { 
				this.maximumThreads = value;

			}
		}
		#endregion maximumThreads

		#endregion

		#region DialogPage Overrides
		/// <summary>
		/// Handle to window created by the page (passed to Visual Studio).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override System.Windows.Forms.IWin32Window Window
		{
			get
			{
				// Each call builds a new host and control. The field keeps only the latest one,
				// which OnActivate and OnApply read.
				this.host = new ElementHost();
                SccProviderOptionsControl options = new SccProviderOptionsControl();
				options.SccProviderOptionsPage = this;
				this.host.Child = options;
				return this.host;
			}
		}

		/// <summary>
		/// When this page is activated (selected in the Options Dialog), updates
		/// it with the latest settings.
		/// </summary>
		/// <param name="e">Event object.</param>
		protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "In OnActivate");
			base.OnActivate(e);
			// The host is null until the page window has been requested. The control is refreshed
			// only after that.
			if (this.host != null)
			{
                SccProviderOptionsControl content = this.host.Child as SccProviderOptionsControl;
				if (content != null)
				{
					content.InitializeOptions();
				}
			}
		}

		/// <summary>
		/// When this page is closed, close event.
		/// </summary>
		/// <param name="e">Event object.</param>
		protected override void OnClosed(EventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "In OnClosed");
			base.OnClosed(e);
		}

		/// <summary>
		/// When this page is deactivated, event happens.
		/// </summary>
		/// <param name="e">Event object.</param>
		protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "In OnDeactivate");
			base.OnDeactivate(e);
		}

		/// <summary>
		/// When user clicks apply button, updates the vs settings with 
		/// values on this page.
		/// </summary>
		/// <param name="e">Event object.</param>
		protected override void OnApply(PageApplyEventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "In OnApply");
			if (this.host != null)
			{
                SccProviderOptionsControl control = this.host.Child as SccProviderOptionsControl;
				if (control != null)
				{
					// cannot allow the Apply to complete if there are any errors on the page due to invalid
					// entries or file existences that weren't met
					bool ok = control.UpdateSource();
					if (!ok)
					{
						// Keeps the dialog on this page and returns before base.OnApply, so
						// invalid entries are neither saved nor pushed to the sandboxes.
						e.ApplyBehavior = ApplyKind.CancelNoNavigate;
						return;
					}
				}
			}
			// Settings are saved first. The thread limit is then pushed even when the page was
			// never shown.
			base.OnApply(e);

			try
			{
				FilesystemClient fsClient = FilesystemClient.DefaultInstance;
				VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.SET_OPTIONS);
				OperationRunner<Object, Object> runner = new OperationRunner<object, object>(viewer);
				Object obj = runner.Run(delegate(Object nullObj, IProgressMonitor monitor)
				{
					// All 10 work units are handed to the SubProgressMonitor below.
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SETTING_OPTIONS, 10);
					try
					{
						/* preferences */
						fsClient.SetMaximumThreadsOnAllSandboxes(this.maximumThreads, new SubProgressMonitor(monitor, 10));
						return null;
					}
					finally
					{
						// Runs in finally so the status bar progress ends even when setting the
						// thread limit throws.
						monitor.Done();
					}

				}, null,
                   null);
			}
			catch (Exception ex)
			{
				// Exceptions that reach here are only logged as warnings. The saved settings stay,
				// and Apply still completes.
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
			}
		}

		#endregion DialogPage Overrides
	}
}
