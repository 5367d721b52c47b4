/*
 * A WPF dialog that hosts an invite page and drives its buttons from the page's status events. The
 * constructor initializes the page, parents the window to the given owner and subscribes to status
 * changes. Finish disables the window and starts acceptance with a progress viewer. Status events
 * then enable Finish, close the dialog on completion, or show the error and re-enable input.
 */
namespace com.ibm.team.process.ui.dialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using com.ibm.team.process.ui.events;
	using com.ibm.team.foundation.ui.wpf;
	using com.ibm.team.foundation.ui.operationrunner;
	using System.Windows.Interop;

	/// <summary>
	/// Interaction logic for AcceptTeamInviteDialog.xaml
	/// </summary>
	public partial class AcceptTeamInviteDialog : Window
	{
		#region Public properties

		/// <summary>
		/// Delegates to the page and keeps no state of its own.
		/// </summary>
		public bool JoinSuccessful
		{
			get
			{
				return InvitePage.JoinSuccessful;
			}
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public AcceptTeamInviteDialog(DependencyObject parent)
		{
			InitializeComponent();

			// initialize invite page
			InvitePage.InitializePage(parent, true);

			// set parent window
			WPFUtil.ParentToWin32Window(parent, this);

			// set visibility of the buttons
			_Button_Finish.IsEnabled = false;
			// Finish stays disabled until the page reports ERROR_NONE.
			_Button_Cancel.IsEnabled = true;

			// hook up to events
			InvitePage.AcceptTeamInviteStatusChangeEvent += new EventHandler<AcceptTeamInvitePageEventArgs>(OnAcceptTeamInviteStatusChangeEvent);

		}

		#region Event handlers

		private void OnAcceptTeamInviteStatusChangeEvent(object sender, AcceptTeamInvitePageEventArgs e)
		{
			// ERROR_NONE enables Finish, the two completion IDs close the dialog, and any other ID
			// is handled as an error.
			if (e.id.Equals(AcceptTeamInvitePageErrorID.ERROR_NONE))
			{
				this._Text_Block_Error.Visibility = Visibility.Collapsed;
				this._Text_Block_Message.Visibility = Visibility.Visible;
				this._Button_Finish.IsEnabled = true;
			}
			else if (e.id.Equals(AcceptTeamInvitePageErrorID.ACCEPT_COMPLETED) ||
					 e.id.Equals(AcceptTeamInvitePageErrorID.CONNECT_PROJECT_AREA_COMPLETED))
			{
				// close the dialog
				this.Close();
			}
			else
			{
				// Undoes the disabling done in OnFinish so the user can retry or cancel.
				this.IsEnabled = true;

				this._Text_Block_Message.Visibility = Visibility.Collapsed;
				this._Text_Block_Error.Visibility = Visibility.Visible;
				this._Text_Block_Error.Text = e.message;
				this._Button_Finish.IsEnabled = false;
				this._Button_Cancel.IsEnabled = true;
			}
		}

		private void OnCancel(object obj, RoutedEventArgs args)
		{
			this.Close();
		}

		private void OnFinish(object obj, RoutedEventArgs args)
		{
			// disable the top part
			this.IsEnabled = false;

			// Progress is shown inside Block_Progress while the page runs the acceptance.
			EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(Block_Progress, true, null);
			this.InvitePage.AcceptTeamInvite(viewer);
		}
		#endregion
	}
}
