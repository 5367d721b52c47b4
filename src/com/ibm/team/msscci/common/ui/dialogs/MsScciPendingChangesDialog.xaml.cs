using com.ibm.team.filesystem.ui;
using System.Windows;
using msscci = com.ibm.team.msscci.common.clientenv;

namespace com.ibm.team.msscci.common.ui.dialogs
{
	public partial class MsScciPendingChangesDialog : Window
	{
		/// <summary>
		/// Never set true by the shown code, since closing is cancelled and the window only hides.
		/// </summary>
		public bool IsClosed { get; private set; }

		public MsScciPendingChangesDialog(string title, bool showMinimized)
		{            
			InitializeComponent();

            PendingChangesBandControl pcControl = new PendingChangesBandControl(true);
            pcControl.SetHelpProvider(msscci.MsscciPendingChangesHelpProvider.Instance);
			pcGrid.Children.Add(pcControl);

			if (showMinimized)
			{
				// Only applied when requested; the window can still be shown later from the
				// minimized state.
				WindowState = System.Windows.WindowState.Minimized;
			}
			this.Title = title;

			this.IsClosed = false;

			// Closing is intercepted so the same instance can be shown again instead of being
			// recreated after it is closed.
			this.Closing += this.MsScciPendingChangesDialog_Closing;
		}


        // Here's the hooky part for handling the window closing.
        // WPF windows can't be destroyed more than once.  We were seeing this error on some machines:
        // This type of CriticalHandle can't be recreated.  After it is closed, it stays closed.
        // To fix this, I added the MsScciPendingChangesDialog_Closing handler here, which keeps us from spontaneously destroying the form,
        // which means we can recreate it when we need to.

        private void MsScciPendingChangesDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
          // Cancelling keeps the window alive; Hide makes it look closed to the user.
          e.Cancel = true;
          Hide();
        }
	}
}
