namespace com.ibm.team.explorer.extensions.propertysheet
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.scm.ui.jazzproperties;

	/// <summary>
	/// The window of the source-control tab of a file's properties. While the properties are read
	/// it shows the progress of that operation; then it shows the file's source-control properties
	/// in a property grid, where the editable ones can be changed and applied.
	/// </summary>
	public class PropertiesContainer : UserControl, IProgressViewer
	{
		private readonly Label m_status;
		private readonly ProgressBar m_progress;
		private readonly PropertyGrid m_grid;
		private BasicResourceExtenderProvider m_provider;
		private AbstractResourceExtender m_extender;

		public PropertiesContainer()
		{
			m_grid = new PropertyGrid();
			m_grid.Dock = DockStyle.Fill;
			m_grid.ToolbarVisible = false;
			m_grid.HelpVisible = true;
			m_grid.Visible = false;
			m_grid.PropertyValueChanged += OnPropertyValueChanged;

			m_progress = new ProgressBar();
			m_progress.Dock = DockStyle.Top;
			m_progress.Minimum = 0;
			m_progress.Maximum = 100;
			m_progress.Visible = false;

			m_status = new Label();
			m_status.Dock = DockStyle.Top;
			m_status.AutoSize = false;
			m_status.Height = 40;

			Controls.Add(m_grid);
			Controls.Add(m_progress);
			Controls.Add(m_status);
		}

		/// <summary>
		/// The properties shown; null while they are read.
		/// </summary>
		public AbstractResourceExtender Extender
		{
			get { return m_extender; }
		}

		/// <summary>
		/// Shows the properties the extender holds; the provider is kept until the container is
		/// disposed.
		/// </summary>
		public void SetChildContent(BasicResourceExtenderProvider provider, AbstractResourceExtender extender)
		{
			if (IsDisposed)
			{
				return;
			}
			m_provider = provider;
			m_extender = extender;
			m_grid.SelectedObject = extender;
			m_grid.Visible = extender != null;
			m_progress.Visible = false;
			m_status.Visible = extender == null;
		}

		/// <summary>
		/// Saves the changed properties.
		/// </summary>
		public void ApplyChanges()
		{
			if (m_extender != null)
			{
				m_extender.Apply();
				m_grid.Refresh();
			}
		}

		/// <summary>
		/// Drops the changes not yet applied and shows the saved values again.
		/// </summary>
		public void ClearChanges()
		{
			if (m_extender != null)
			{
				m_extender.Clear();
				m_grid.Refresh();
			}
		}

		private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (m_extender != null)
			{
				m_extender.MarkDirty();
			}
		}

		#region IProgressViewer Members

		public void Show(bool blocking, EventHandler cancelHandler)
		{
			RunOnControl(() =>
			{
				m_status.Visible = true;
				m_progress.Visible = true;
				m_progress.Value = 0;
			});
		}

		public void Start()
		{
		}

		public void ProgressChanged(double progressPercentage, string task, string subTask)
		{
			RunOnControl(() =>
			{
				m_progress.Value = Math.Max(0, Math.Min(100, (int)progressPercentage));
				m_status.Text = string.IsNullOrEmpty(subTask) ? task : task + Environment.NewLine + subTask;
			});
		}

		public void Finish(bool cancelled)
		{
			RunOnControl(() => m_progress.Visible = false);
		}

		public void ShowUnhandledException(string exceptionMessage, Exception e)
		{
			RTCTrace.Msg(TraceLevel.Error, "PropertiesContainer: " + exceptionMessage + " " + e);
			RunOnControl(() =>
			{
				m_progress.Visible = false;
				m_grid.Visible = false;
				m_status.Visible = true;
				m_status.Text = exceptionMessage;
			});
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_provider != null)
			{
				m_provider.Dispose();
				m_provider = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The operation reports from its worker thread; the controls are changed on their own.
		/// </summary>
		private void RunOnControl(MethodInvoker action)
		{
			if (IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				BeginInvoke(action);
			}
			else
			{
				action();
			}
		}
	}
}
