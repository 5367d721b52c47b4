/*
 * Shows a modal login dialog that collects credentials for a team repository, using one of three
 * authentication types: user name and password, a certificate file with its password, or a smart
 * card alias picked from the personal certificate store. ChallengeUser assigns the Repository
 * property, which fills the controls from the stored connection info, sets the focus and shows
 * only the grid for the current type. It then shows the dialog and returns whether it closed with
 * DialogResult true. OnOK builds a new connection info, applies it through the repository client
 * only when it differs from the stored one, and closes the dialog. Both OnOK and OnCancel restore
 * the mouse cursor that was saved when the dialog was built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using com.ibm.team.process.ui.authentication.resources;
using System.Windows.Forms;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.encryption;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;


namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Interaction logic for AcceptUserCredentialsDialog.xaml
    /// </summary>
    public partial class AcceptUserCredentialsDialog : Window
    {
        /* certificate file formats that we happily accept*/
        private const string CertificateLocationFileAcceptTypes = "Certificate files (*.p12)|*.p12";

        /// <summary>
        /// Null until the Repository setter runs, so that setter (usually through ChallengeUser)
        /// must run before OnOK, OnCancel, ChangeControlFocus or ChangeGridVisibility, all of which
        /// dereference it.
        /// </summary>
        private ITeamRepository repository = null;
        /// <summary>
        /// Holds the override cursor that was active when the dialog was built; OnOK and OnCancel
        /// put it back before closing.
        /// </summary>
        private System.Windows.Input.Cursor oldCursor;

        // the collection in which we keep smart card aliases read from the certificate store
        WorkerThreadObservableCollection<CertificateWrapper> smartCardAliases = new WorkerThreadObservableCollection<CertificateWrapper>();

        /// <summary>
        /// Sets up the window with Button_1 disabled and both text blocks empty, clears any
        /// override cursor so the normal pointer shows over the dialog, and loads the smart card
        /// aliases once up front.
        /// </summary>
        public AcceptUserCredentialsDialog(System.Windows.DependencyObject parent)
        {
            InitializeComponent();
            // Button_1 stays disabled until a user ID, certificate location or smart card
            // selection exists; the handlers below and the Repository setter turn it back on.
            Button_1.IsEnabled = false;
            oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            TextBlock_top.Text = "";
            TextBlock_bottom.Text = "";

            WPFUtil.ParentToWin32Window(parent, this);
            Topmost = true;

            TextBlock_Warning.Text = AuthenticationUIResources.SAVED_PASSWORD_WARNING;

            // read the smard card aliases always. Smart card aliases are read from the certificate store and the grids are 
            // displayed depending on the auth type, so there's no need to read them off the store at an later stage.
            ReadSmartCardAliases();
        }

        private void OnCancel(object obj, RoutedEventArgs args)
        {
            this.DialogResult = false;
            // Tells the repository that the login was abandoned, so the dialog must have a
            // repository assigned before it can be cancelled.
            repository.CancelLogin();
            Mouse.OverrideCursor = oldCursor;
            Close();
        }

        private void OnOK(object obj, RoutedEventArgs args)
        {
            // Starts from the repository's current connection info, so fields that belong to the
            // other authentication types keep their stored values.
            TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo(repository.ConnectionInfo);

            switch (repository.ConnectionInfo.AuthType)
            {
                case TeamRepositoryConnectionInfo.AuthenticationType.USERNAME_PASSWORD:
                    info.UserName = TextBox_UserID.Text;
                    info.Password = TextBox_Password.Password;
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SSL_CERTIFICATE:
                    info.CertificateLocation = TexBox_CertificateLocation.Text;
                    info.CertificatePassword = TextBox_CertificatePassword.Password;
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SMART_CARD:
                    // SelectedItem must be a CertificateWrapper here, because the alias is read
                    // from it without a null check; the selection handler enables Button_1 only
                    // while a wrapper is selected.
                    CertificateWrapper certWrapper = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                    info.SmartCardAlias = certWrapper.Certificate.FriendlyName;
                    break;
            }

            // IsChecked is a nullable bool, and Value needs it to be non-null; the Repository
            // setter always assigns true or false to both check boxes.
            info.SavePassword = CheckBox_Rememberpwd.IsChecked.Value;
            info.AutoLogin = CheckBox_Autologin.IsChecked.Value;

            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            // The repository properties are changed only when the edited info differs from the
            // stored info, so pressing OK without edits writes nothing.
            if (!info.Equals(repository.ConnectionInfo))
            {
                client.ChangeTeamRepositoryProperties(repository, info);
            }

            DialogResult = true;
            Mouse.OverrideCursor = oldCursor;
            Close();
        }

        /// <summary>
        /// Write-only property that fills the controls for the repository's authentication type; it
        /// must run before the dialog is shown.
        /// </summary>
        public ITeamRepository Repository
        {
            set
            {
                this.repository = value;
                this.Title = AuthenticationUIResources.AuthenticationRequired;

                switch (repository.ConnectionInfo.AuthType)
                {
                    case TeamRepositoryConnectionInfo.AuthenticationType.SSL_CERTIFICATE:
                        // A stored certificate location counts as enough input, so Button_1 is
                        // enabled without the user typing anything.
                        if (repository.ConnectionInfo.CertificateLocation != null)
                        {
                            TexBox_CertificateLocation.Text = repository.ConnectionInfo.CertificateLocation;
                            Button_1.IsEnabled = true;
                        }
                        // Stored passwords are put back only when SavePassword is set, so a stored
                        // password is never shown unless the user chose to remember it.
                        if (repository.ConnectionInfo.SavePassword && repository.ConnectionInfo.CertificatePassword != null)
                        {
                            TextBox_CertificatePassword.Password = repository.ConnectionInfo.CertificatePassword;
                        }
                        break;
                    case TeamRepositoryConnectionInfo.AuthenticationType.SMART_CARD:
                        // read smart card aliases from certificate store
                        ReadSmartCardAliases();
                        // ReadSmartCardAliases does nothing here if the constructor already loaded
                        // aliases; the list box binds to the same collection either way.
                        ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
                        // Auto-select the smart card alias used, if we have it
                        if (!String.IsNullOrEmpty(repository.ConnectionInfo.SmartCardAlias))
                        {
                            int foundIndex = -1;
                            for (int i = 0; i < smartCardAliases.Count; i++)
                            {
                                // Matches on DisplayName and keeps the first hit. For example,
                                // with three aliases and a match at position 1, SelectedIndex
                                // becomes 1; with no match, nothing is selected and Button_1 keeps
                                // its state.
                                if (repository.ConnectionInfo.SmartCardAlias == smartCardAliases[i].DisplayName)
                                {
                                    foundIndex = i;
                                    break;
                                }
                            }
                            // select that alias
                            if (foundIndex >= 0)
                            {
                                ListBox_SmartCardAliases.SelectedIndex = foundIndex;
                                Button_1.IsEnabled = true;
                            }
                        }
                        break;
                    case TeamRepositoryConnectionInfo.AuthenticationType.USERNAME_PASSWORD:
                        if (repository.ConnectionInfo.UserName != null)
                        {
                            TextBox_UserID.Text = repository.ConnectionInfo.UserName;
                            Button_1.IsEnabled = true;
                        }
                        if (repository.ConnectionInfo.SavePassword && repository.ConnectionInfo.Password != null)
                        {
                            TextBox_Password.Password = repository.ConnectionInfo.Password;
                        }
                        break;
                }

                // The check boxes mirror the stored flags; OnOK reads them back into the new
                // connection info.
                if (repository.ConnectionInfo.SavePassword == true)
                {
                    CheckBox_Rememberpwd.IsChecked = true;
                }
                else
                {
                    CheckBox_Rememberpwd.IsChecked = false;
                }

                if (repository.ConnectionInfo.AutoLogin == true)
                {
                    CheckBox_Autologin.IsChecked = true;
                }
                else
                {
                    CheckBox_Autologin.IsChecked = false;
                }

                // The top line names the server URI, and the bottom text is cleared; ChallengeUser
                // sets the bottom text after this setter runs.
                TextBlock_top.Text = string.Format(AuthenticationUIResources.ServerName, value.ConnectionInfo.RepositoryURI);
                TextBlock_bottom.Text = "";

                // Focus and visibility are set last because both depend on the fields and
                // authentication type filled in above.
                ChangeControlFocus();
                ChangeGridVisibility();
            }
        }

        /// <summary>
        /// Set the control with the input focus of the AcceptUserCredentialsDialog in an intelligent way
        /// Set focus on the first control ... if the first control already has it's property filled out, 
        /// focus on the next control on the form.
        /// </summary>
        private void ChangeControlFocus()
        {
            // Focus goes to the first empty field. With a stored user name it goes to the password
            // box; without one it goes to the user ID box. The certificate case works the same
            // way, using the certificate location.
            switch (this.repository.ConnectionInfo.AuthType)
            {
                case TeamRepositoryConnectionInfo.AuthenticationType.USERNAME_PASSWORD:
                    if (!String.IsNullOrEmpty(this.repository.ConnectionInfo.UserName))
                    {
                        TextBox_Password.Focus();
                    }
                    else
                    {
                        TextBox_UserID.Focus();
                    }
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SSL_CERTIFICATE:
                    if (!string.IsNullOrEmpty(this.repository.ConnectionInfo.CertificateLocation))
                    {
                        TextBox_CertificatePassword.Focus();
                    }
                    else
                    {
                        TexBox_CertificateLocation.Focus();
                    }
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SMART_CARD:
                    ListBox_SmartCardAliases.Focus();
                    break;

            }


        }
        /**
         * Challenges user - throws up a dialog to collect credentials and then continue.
         * @param repository : the repository whose user needs challenging.
         * @return true if successfully logged in, false if not.
         */
        public Boolean ChallengeUser(ITeamRepository repository, String message)
        {
            // Assigning the property fills every control before the message is applied, since the
            // setter clears the bottom text.
            this.Repository = repository;
            TextBlock_bottom.Text = null;
            // The message must not be null, because Equals is called on it; an empty message
            // leaves the bottom text null.
            if (!message.Equals(String.Empty))
            {
                TextBlock_bottom.Text = message;
            }

            // Saves and clears the caller's override cursor for the time the modal dialog is
            // shown, then restores it on both return paths.
            System.Windows.Input.Cursor c = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            WPFUtil.ShowModalDialog(this);
            // DialogResult is a nullable bool, so any close other than through OnOK (including a
            // false or null result) returns false.
            if (DialogResult == true)
            {
                Mouse.OverrideCursor = c;
                return true;
            }
            else
            {
                // Ok is false
                Mouse.OverrideCursor = c;
                return false;
            }
        }


        //
        // TextBox_UserID - TextChanged
        //
        private void OnUserIDChanged(object sender, TextChangedEventArgs e)
        {
            // Only the user ID decides whether Button_1 is enabled; an empty password is still
            // accepted.
            if (String.IsNullOrEmpty(TextBox_UserID.Text))
            {
                Button_1.IsEnabled = false;
                return;
            }

            Button_1.IsEnabled = true;
        }

        //
        // TextBox_CertificateLocation - TextChanged
        //
        private void TexBox_CertificateLocation_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // if not empty, enable the OK button
            Button_1.IsEnabled = !string.IsNullOrEmpty(TexBox_CertificateLocation.Text);
        }

        //
        // ListBox_SmartCardAliases - SelectionChanged
        private void ListBox_SmartCardAliases_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The as cast yields null when nothing is selected, which disables Button_1.
                CertificateWrapper certWrapper = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                //if someone selected something, peg the ok button
                Button_1.IsEnabled = (certWrapper != null);
            }
            catch (Exception)
            {
                Button_1.IsEnabled = false;
            }
        }

        //
        // Button_Browse - Click
        //

        private void Button_Browse_OnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Title = AuthenticationUIResources.BROWSE_CERTIFICATE_STORE_TITLE;
            fileDlg.Filter = CertificateLocationFileAcceptTypes;
            // The picker only returns files that exist and, through the filter, offers only .p12
            // files.
            fileDlg.CheckFileExists = true;
            string certFile;

            if (fileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path is passed through ResilientPath before it is shown and stored.
                certFile = ResilientPath.GetResilientPath(fileDlg.FileName);
                TexBox_CertificateLocation.Text = certFile;
                Button_1.IsEnabled = true;
            }
            else
            {
                // Any result other than OK leaves the location text unchanged but disables
                // Button_1 until that text changes again.
                Button_1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Changes the visbility of the grids depending on the current AuthenticationType.
        /// </summary>
        private void ChangeGridVisibility()
        {
           
            // Exactly one credential grid is Visible for each of the three types; the others use
            // Hidden rather than Collapsed, so they keep their layout space.
            switch (this.repository.ConnectionInfo.AuthType)
            {
                case TeamRepositoryConnectionInfo.AuthenticationType.USERNAME_PASSWORD:
                    Grid_UserName_Password.Visibility = Visibility.Visible;
                    Grid_Certificate.Visibility = Visibility.Hidden;
                    Grid_SmartCard.Visibility = Visibility.Hidden;
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SSL_CERTIFICATE:
                    Grid_UserName_Password.Visibility = Visibility.Hidden;
                    Grid_Certificate.Visibility = Visibility.Visible;
                    Grid_SmartCard.Visibility = Visibility.Hidden;
                    break;
                case TeamRepositoryConnectionInfo.AuthenticationType.SMART_CARD:
                    Grid_UserName_Password.Visibility = Visibility.Hidden;
                    Grid_Certificate.Visibility = Visibility.Hidden;
                    Grid_SmartCard.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void ReadSmartCardAliases()
        {
            // Loads only while the collection is empty, so repeated calls from the constructor and
            // the Repository setter don't add duplicates; an empty store result leaves it empty,
            // and the store is read again on the next call.
            if (smartCardAliases.Count == 0)
            {
                IList<CertificateWrapper> personalCerts = CertificateUtil.GetPersonalAliasesFromStore();
                foreach (CertificateWrapper certWrapper in personalCerts)
                {
                    smartCardAliases.Add(certWrapper);
                }
            }
        }
    }
}
