using System;

using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.client {
	/// <summary>
	/// Used by clients to set up their <c>IClientUIProvider</c>. This must be done at
	/// application startup time.
	/// </summary>
	public class ClientUIEnvironment {
		/// <summary>
		/// Created lazily, so a provider must be set before first use to keep the default from
		/// being used.
		/// </summary>
		static IClientUIProvider provider;

		/// <summary>
		/// The client's instance of IClientUIProvider. If this is not set by
		/// the client, a default provider will be used.
		/// </summary>
		public static IClientUIProvider CurrentClientUIProvider {
			get {
				if (provider == null) { provider = new DefaultClientUIProvider(); }
				return provider;
			}

			set {
				provider = value;
			}
		}

	}

	/// <summary>
	/// All the "client" UI (i.e. UI that only depends on what is in <tt>com.ibm.team.client.ui</tt> should use
	/// this provider to get any Win32-specific actions, like Parenting a Window to the parent handle.
	/// </summary>
	class DefaultClientUIProvider : IClientUIProvider {

		/// <summary>
		/// The default provider shows no progress UI.
		/// </summary>
		public IProgressViewer GetStatusViewer( Dispatcher parent, string title ) {
			return new HiddenProgressViewer();
		}

		public IProgressViewer GetStatusViewer( DependencyObject parent, string title ) {
			return new HiddenProgressViewer();
		}

		public IProgressViewer GetNonModalStatusViewer( DependencyObject parent, string title, System.Windows.Controls.TextBlock statusMessageBar ) {
			return new HiddenProgressViewer();
		}

		public bool OpenGraphicalBaselineInternally {
			get { return false; }
		}

		public IntPtr GetDialogOwnerHwnd() {
			return IntPtr.Zero;
		}

		public void GetParentHandle( DependencyObject parent, ref System.IntPtr parentHandle ) {
		}

		/// <summary>
		/// A WPF parent window wins. Without one, the current provider may supply a Win32 handle,
		/// and otherwise the owner is IntPtr.Zero.
		/// </summary>
		public void ParentToWin32Window(DependencyObject parent, Window target) {
			IntPtr dialogOwnerHwnd = GetDialogOwnerHwnd();
			if (parent != null) {
				Window window = Window.GetWindow(parent);
				if (window != null) {
					target.Owner = window;
					return;
				}
				else {
					// Goes through the current provider rather than this instance, so a client's
					// provider can supply the handle.
					ClientUIEnvironment.CurrentClientUIProvider.GetParentHandle(parent, ref dialogOwnerHwnd);
				}
			}

			WindowInteropHelper helper = new WindowInteropHelper(target);
			helper.Owner = dialogOwnerHwnd;
		}

		public bool? ShowModalDialog(Window window) {
			return window.ShowDialog();
		} 

		public void ShowWindow(Window window) {
			window.Show();
		}

		public bool SupportsMultiThreadedUI() {
			return true;
		}

		public bool? ShowModalDialogOverridableByChildren(Window window) {
			return ShowModalDialog(window);
		}
	}
}
