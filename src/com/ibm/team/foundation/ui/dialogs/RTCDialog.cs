using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs {
	/// <summary>
	/// Dialog whose actions end a modal session with true or false.
	/// </summary>
	public class RTCDialog : RTCWindow, IDialogAction {

		public RTCDialog() {
		}

		public RTCDialog( DependencyObject parent ) : base( parent ) {
		}

		/// <summary>
		/// This is called internally for the close button commanding from IRTCPage
		/// </summary>
		public virtual void PerformAction() {
			// Setting DialogResult closes the window, and it throws unless the window was shown
			// with ShowDialog.
			DialogResult = true;
		}

		/// <summary>
		/// This is called internally for the close button commanding from IRTCPage
		/// </summary>
		public virtual void CancelAction() {
			DialogResult = false;
		}
	}
}
