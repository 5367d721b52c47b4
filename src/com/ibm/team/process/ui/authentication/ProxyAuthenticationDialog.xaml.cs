/*
 * A modal dialog that asks the user for proxy credentials for one repository. The constructor
 * parents the window to the caller's Win32 window, keeps it topmost, and shows the repository's
 * proxy host in the top text. It also registers the dialog as the button panel's action handler,
 * so the action button leads to PerformAction. That method copies the entered user ID and password
 * into the repository's connection info, then lets the base dialog finish.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.ui.authentication.resources;

namespace com.ibm.team.process.ui.authentication
{
    public partial class ProxyAuthenticationDialog : RTCDialog
    {
        private ITeamRepository repository;

        public ProxyAuthenticationDialog(DependencyObject parent, ITeamRepository repository)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            TextBlock_bottom.Text = string.Empty;
            Topmost = true;

            this.repository = repository;

            TextBlock_top.Text = string.Format(AuthenticationUIResources.PROXY_NEEDS_AUTH, repository.ConnectionInfo.ProxyHost);
            ButtonPanel.SetActionHandler(this);
        }

        /***************************************************************************
         * IDialogAction Methods
         **************************************************************************/
        #region IDialogAction Methods
        public override void PerformAction()
        {

            string userid = TextBox_UserID.Text;
            string password = TextBox_Password.Password;
            // When the proxy is disabled, the typed credentials are dropped, but the dialog still
            // completes through the base call.
            if (this.repository.ConnectionInfo.IsProxyEnabled)
            {
                this.repository.ConnectionInfo.SetProxyCredentials(userid, password);
            }
            base.PerformAction();
        }

        #endregion

        /// <summary>
        /// Only the user ID is checked here, so a blank password never disables the button.
        /// </summary>
        private void OnUserIDChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            //Enabling Ok button only if the userid text box is populated
            if (String.IsNullOrEmpty(TextBox_UserID.Text))
            {
                ButtonPanel.EnableActionButton = false;
            }
            else
            {
                ButtonPanel.EnableActionButton = true;
            }
        }
    }
}
