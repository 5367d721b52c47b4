using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.authentication
{
    public partial class RepositoryConnectionPage
    {
        /// <summary>
        /// Raised with a message and an error id when input is invalid, such as a bad URI, host
        /// part, timeout, user ID or Kerberos setting. It is also used to tell the host that a
        /// Kerberos change needs a restart, so the id must be checked before the page is treated as
        /// invalid.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageErrorEvent;
        /// <summary>
        /// Raised when every required field for the chosen authentication type is filled and valid.
        /// The event args can still carry REPSITORY_EXISTS when the URI matches another known
        /// repository.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageSetEvent;
        /// <summary>
        /// Raised when a required field is blank or the timeout text is not a number. The args may
        /// carry REPSITORY_EXISTS so the host can explain why the page is incomplete.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageUnsetEvent;

        /// <summary>
        /// Holds the remembered URIs, user IDs, host names, certificate stores and Kerberos values.
        /// InitializeControlValues reads from it and the NewConnectionInfo getter writes to it.
        /// </summary>
        RepositoryConnectionPagePreferencesManager prefsManager = new RepositoryConnectionPagePreferencesManager();
        /// <summary>
        /// Filter string in the OpenFileDialog "description|pattern" format. It limits the
        /// certificate browse dialog to .p12 files.
        /// </summary>
        private const String CertificateLocationFileAcceptTypes = "Certificate files (*.p12)|*.p12";
        /// <summary>
        /// Filled once by ReadSmartCardAliases and bound to ListBox_SmartCardAliases. A stored
        /// smart card is found by its index in this collection, so the list order and the list box
        /// order must stay the same.
        /// </summary>
        private WorkerThreadObservableCollection<CertificateWrapper> smartCardAliases = new WorkerThreadObservableCollection<CertificateWrapper>();
        private const String KerberosConfigFileAcceptTypes = "Kerberos Configuration Files (*.ini)|*.ini";

        /// <summary>
        /// Set to true by the realm, KDC and config file handlers when their text differs from the
        /// client's current Kerberos configuration. The NewConnectionInfo getter reads it and
        /// clears it when the texts turn out to equal the current values.
        /// </summary>
        public bool KerberosConfigurationChanged { get; private set; }

        /// <summary>
        /// Set only through the TeamRepository setter. It is dereferenced only in the branch of
        /// InitializeControlValues that runs when this value is non-null.
        /// </summary>
        private ITeamRepository repository;
        /// <summary>
        /// A single instance created in the constructor. Every read of NewConnectionInfo updates
        /// and returns this same object, so callers that keep a reference will see later reads
        /// change it.
        /// </summary>
        private readonly TeamRepositoryConnectionInfo connectionInfo;
        /// <summary>
        /// This list and the three below are loaded from preferences and bound as combo box items.
        /// They are then changed in place by Insert and AddIfNotThere.
        /// </summary>
        private List<string> knownRepositoryURIs;
        private List<string> knownRepositoryUserIDs;
        private List<string> knownCertificateLocations;
        private List<string> knownHostNames;

        /// <summary>
        /// Set when the URI field loses focus or when a non-empty URI is copied in. Until then
        /// OnURITextChanged fills the name field but reports no errors.
        /// </summary>
        private Boolean isUriEntered = false;
        /// <summary>
        /// Gates OnUserTextChanged: the USER_ID_REQUIRED error is raised only after this is true.
        /// </summary>
        private Boolean isUserEntered = false;
        /// <summary>
        /// Starts true, unlike the URI and user flags, so OnConnectionTimeoutChanged reports a bad
        /// timeout from the very first keystroke.
        /// </summary>
        private Boolean isConnectionTimeoutEntered = true;
        /// <summary>
        /// True only while a smart card alias is selected in the list box. ValidateUserInputs
        /// treats the smart card page as incomplete while this is false.
        /// </summary>
        private Boolean isAliasSelected = false;
        /// <summary>
        /// Tracks whether a non-blank certificate path is present. ValidateUserInputs also rechecks
        /// the text itself.
        /// </summary>
        private Boolean isCerticateStoreSelected = false;

        /// <summary>
        /// The editable text box inside ComboBox_Uri, found once the combo box has loaded.
        /// </summary>
        private TextBox uriTextBox;
        /// <summary>
        /// Set to true by OnHostNameEntered when the name no longer follows the URI host. Nothing
        /// in this class sets it back to false, so after that the name is only filled in while the
        /// name field is blank.
        /// </summary>
        private Boolean isHostNameChanged = false;

        private String HTTPS = AuthenticationUIResources.HTTPS;
        /// <summary>
        /// Records which branch InitializeControlValues last took.
        /// </summary>
        private bool propertiesExist = false;

        /// <summary>
        /// Null for a new connection. It holds the URI of the repository being edited, and Set and
        /// Unset compare it with the exact URI text so that the repository's own URI is not
        /// reported as REPSITORY_EXISTS.
        /// </summary>
        private string oldRepositoryURI = null;

        /// <summary>
        /// These three Kerberos lists are loaded only when a repository is supplied, so they stay
        /// null for a new connection. ReadKerberosConfigurations checks each one for null before
        /// use.
        /// </summary>
        private List<string> knownKerberosRealms;
        private List<string> knownKerberosKDCs;
        private List<string> knownKerberosConfigFiles;

        /// <summary>
        /// Builds the controls, loads the smart card aliases and the authentication type list,
        /// hooks per-keystroke handlers once each inner text box exists, and then applies the
        /// new-connection defaults.
        /// </summary>
        public RepositoryConnectionPage()
        {
            // Created before InitializeComponent, so connectionInfo is never null when a handler
            // runs.
            connectionInfo = new TeamRepositoryConnectionInfo();
            // Creates the XAML-named controls. Every later line of the constructor depends on
            // them.
            InitializeComponent();
            // Loads the smart card aliases here, so later calls to ReadSmartCardAliases reuse this
            // list unless it came back empty.
            ReadSmartCardAliases();
            KerberosConfigurationChanged = false;
            // InitializeControlValues(false) later replaces these items with a new list of the
            // same five entries in the same order.
            ComboBox_AuthType.ItemsSource = GetAuthenticationTypes();
            ComboBox_Uri.Focus();

            ComboBox_Uri.Loaded += delegate
            {
                // The inner text box of an editable ComboBox exists only after its template is
                // applied. Its TextChanged event is therefore hooked on Loaded to get
                // per-keystroke updates that the ComboBox itself does not raise.
                uriTextBox = ComboBox_Uri.Template.FindName("PART_EditableTextBox", ComboBox_Uri) as TextBox;
                // FindName returns null when the template has no part with that name. In that case
                // no per-keystroke URI handling is hooked, and only the focus-based handlers run.
                if (uriTextBox != null)
                {
                    uriTextBox.TextChanged += OnURITextChanged;
                }
            };

            // Same pattern for the user ID combo box. Its text handler reports a missing user ID
            // only after isUserEntered is set.
            ComboBox_UserID.Loaded += delegate
            {
                TextBox UserTextBox = ComboBox_UserID.Template.FindName("PART_EditableTextBox", ComboBox_UserID) as TextBox;
                if (UserTextBox != null)
                {
                    UserTextBox.TextChanged += OnUserTextChanged;
                }
            };

            // Each keystroke in the certificate location recomputes isCerticateStoreSelected and
            // revalidates.
            ComboBox_CertificateLocation.Loaded += delegate
            {
                TextBox certificateLocationTextBox = ComboBox_CertificateLocation.Template.FindName("PART_EditableTextBox", ComboBox_CertificateLocation) as TextBox;
                if (certificateLocationTextBox != null)
                {
                    certificateLocationTextBox.TextChanged += ComboBox_CertificateLocation_OnTextInput;
                }
            };

            // The local named kdcTextBox here holds the realm combo box's inner text box. It is
            // hooked to OnRealmChanged.
            ComboBox_Realm.Loaded += delegate
            {
                TextBox kdcTextBox = ComboBox_Realm.Template.FindName("PART_EditableTextBox", ComboBox_Realm) as TextBox;
                if (kdcTextBox != null)
                { 
                    kdcTextBox.TextChanged += OnRealmChanged;
                }
            };

            // Hooks OnKDCChanged so that every edit of the KDC text can set
            // KerberosConfigurationChanged.
            ComboBox_KDC.Loaded += delegate
            {
                TextBox kdcTextBox = ComboBox_KDC.Template.FindName("PART_EditableTextBox", ComboBox_KDC) as TextBox;
                if (kdcTextBox != null)
                { 
                    kdcTextBox.TextChanged += OnKDCChanged;
                }
            };

            // Hooks OnConfigFileNameChanged for per-keystroke Kerberos config file edits.
            ComboBox_ConfigFile.Loaded += delegate
            {
                TextBox configFileTextBox = ComboBox_ConfigFile.Template.FindName("PART_EditableTextBox", ComboBox_ConfigFile) as TextBox;
                if (configFileTextBox != null)
                {
                    configFileTextBox.TextChanged += OnConfigFileNameChanged;
                }
            };

            // This runs in the constructor with no repository, so the blank new-connection
            // defaults apply until TeamRepository or InitialURI is set.
            InitializeControlValues(false);
        }

        /// <summary>
        /// With true, it fills every control from the repository field and the stored preferences.
        /// With false, it resets the page to blank new-connection values. The true branch requires
        /// repository to be non-null, which the TeamRepository setter ensures.
        /// </summary>
        private void InitializeControlValues(bool repositoryPropertiesExist)
        {         
            propertiesExist = repositoryPropertiesExist;
            if (propertiesExist)
            {
                // The stored URI list, with both default URIs added when neither they nor their
                // slash-ended forms are already present.
                knownRepositoryURIs = prefsManager.GetURIs();
                var defaultURI = AuthenticationUIResources.DEFAULT_URI1;
                // Both the bare default and the default with a trailing slash are checked. Then a
                // stored "x/" is not duplicated by adding "x".
                var defaultUriSlash = defaultURI;
                if (!defaultURI.EndsWith(TeamRepositoryConnectionInfo.SLASH_SEPARATOR))
                    defaultUriSlash = defaultURI + TeamRepositoryConnectionInfo.SLASH_SEPARATOR;

                var defaultURI2 = AuthenticationUIResources.DEFAULT_URI2;
                var defaultUriSlash2 = defaultURI2;
                if (!defaultURI2.EndsWith(TeamRepositoryConnectionInfo.SLASH_SEPARATOR))
                    defaultUriSlash2 = defaultURI2 + TeamRepositoryConnectionInfo.SLASH_SEPARATOR;

                if (!knownRepositoryURIs.Contains(defaultURI) && !knownRepositoryURIs.Contains(defaultUriSlash))
                    knownRepositoryURIs.Add(defaultURI);

                if (!knownRepositoryURIs.Contains(defaultURI2) && !knownRepositoryURIs.Contains(defaultUriSlash2))
                    knownRepositoryURIs.Add(defaultURI2);
                
                // The list is bound before AddIfNotThere changes it. The current URI is then
                // selected by value, not by index.
                ComboBox_Uri.ItemsSource = knownRepositoryURIs;
                // The current URI is added after ItemsSource is bound. AddIfNotThere moves it to
                // the end of the list, so the SelectedItem on the next line can match it.
                AddIfNotThere(knownRepositoryURIs, repository.ConnectionInfo.RepositoryURI);
                ComboBox_Uri.SelectedItem = repository.ConnectionInfo.RepositoryURI;
                // oldRepositoryURI marks the URI as the repository's own. Set and Unset then do
                // not report it as already existing.
                oldRepositoryURI = repository.ConnectionInfo.RepositoryURI;
                ComboBox_Uri.Focus();

                // AddIfNotThere moves the repository's name to the end of the host list, or
                // appends an empty entry when the name is null or empty.
                knownHostNames = prefsManager.GetHostNames();
                AddIfNotThere(knownHostNames, repository.ConnectionInfo.Name);
                ComboBox_uriAlias.ItemsSource = knownHostNames;
                // An empty name selects an empty string, which matches the empty entry that
                // AddIfNotThere appended.
                if (!String.IsNullOrEmpty(repository.ConnectionInfo.Name))
                {
                    ComboBox_uriAlias.SelectedItem = repository.ConnectionInfo.Name;
                }
                else
                {
                    ComboBox_uriAlias.SelectedItem = string.Empty;
                }

                // Maps the stored authentication type to its display string. Any value not listed
                // falls back to the user name and password entry.
                if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SSLCertificate)
                {
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SmartCard)
                {
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.Kerberos)
                {
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.KERBEROS_AUTH_TYPE;
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.WindowsIntegrated)
                {
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE;
                }
                else
                {
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
                }

                // Both check boxes start from the stored connection values. The Kerberos and
                // Windows branches below force remember-password on.
                CheckBox_Autologin.IsChecked = repository.ConnectionInfo.AutoLogin;
                CheckBox_RememberPwd.IsChecked = repository.ConnectionInfo.SavePassword;

                // When the preferences return null, the combo box keeps whatever items it had
                // before.
                knownCertificateLocations = prefsManager.GetCertificateStores();
                if (knownCertificateLocations != null)
                    ComboBox_CertificateLocation.ItemsSource = knownCertificateLocations;

                // The stored user IDs are bound before the user name branch below moves the
                // current ID to the end.
                knownRepositoryUserIDs = prefsManager.GetUserIds();
                if (knownRepositoryUserIDs != null)
                    ComboBox_UserID.ItemsSource = knownRepositoryUserIDs;

                // For example, with stored realms ["A","B"] and current realm "A", the list
                // becomes ["B","A",""].
                knownKerberosRealms = prefsManager.GetKerberosRealms();
                if (knownKerberosRealms != null)
                {
                    //check if there is a default realm stored
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm))
                        AddIfNotThere(knownKerberosRealms, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm);
                    // An empty entry lets the user pick "no realm". It is added after the stored
                    // default, so that default stays ahead of the blank.
                    knownKerberosRealms.Add(string.Empty);
                    ComboBox_Realm.ItemsSource = knownKerberosRealms;
                }

                // Same steps as for realms: the current KDC moves to the end, then an empty choice
                // is appended.
                knownKerberosKDCs = prefsManager.GetKerberosKDCs();
                if (knownKerberosKDCs != null)
                {
                    //check if there is a default KDC stored
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC))
                        AddIfNotThere(knownKerberosKDCs, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC);
                    knownKerberosKDCs.Add(string.Empty);
                    ComboBox_KDC.ItemsSource = knownKerberosKDCs;
                }

                // Same steps for the Kerberos config file list.
                knownKerberosConfigFiles = prefsManager.GetKerberosConfigFiles();
                if (knownKerberosConfigFiles != null)
                {
                    //check if there is a default config file stored
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile))
                        AddIfNotThere(knownKerberosConfigFiles, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile);
                    knownKerberosConfigFiles.Add(string.Empty);
                    ComboBox_ConfigFile.ItemsSource = knownKerberosConfigFiles;
                }

                // This second pass fills the fields of the selected authentication type only after
                // all the lists above are bound, so SelectedItem can find its value.
                if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SSLCertificate)
                {
                    AddIfNotThere(knownCertificateLocations, repository.ConnectionInfo.CertificateLocation);
                    ComboBox_CertificateLocation.SelectedItem = repository.ConnectionInfo.CertificateLocation;
                    isCerticateStoreSelected = true;
                    // The certificate password is shown only when saving passwords was chosen and
                    // a password exists.
                    if (repository.ConnectionInfo.SavePassword && repository.ConnectionInfo.CertificatePassword != null)
                    {
                        TextBox_CertificatePassword.Password = repository.ConnectionInfo.CertificatePassword;
                    }
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SmartCard)
                {
                    // Reads the aliases if the constructor found none, then binds them so that
                    // SelectedIndex below refers to this same collection.
                    ReadSmartCardAliases();
                    ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
                    if (repository.ConnectionInfo.IsSmartCardInfoProvided())
                    {
                        // The stored smart card is matched by comparing SmartCardInfo built from
                        // each alias. If none matches, the user is warned and the page stays
                        // incomplete.
                        int index = -1;
                        for (int i = 0; i < smartCardAliases.Count; i++)
                        {
                            if (repository.ConnectionInfo.ConnectionSmartCardInfo.Equals(SmartCardInfo.Create(smartCardAliases[i])))
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            ListBox_SmartCardAliases.SelectedIndex = index;
                            isAliasSelected = true;
                        }
                        else
                        {
                            // Warns with the stored card's display name. isAliasSelected stays
                            // false, so validation keeps the page unset until the user picks a
                            // card.
                            MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, String.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, repository.ConnectionInfo.ConnectionSmartCardInfo.DisplayName));
                            isAliasSelected = false;
                        }
                    }
                    else
                    {
                        isAliasSelected = false;
                    }
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.Kerberos)
                {
                    // Kerberos and Windows sign-in hold no password, so the remember option is
                    // hidden and forced on.
                    CheckBox_RememberPwd.Visibility = Visibility.Hidden;
                    CheckBox_RememberPwd.IsChecked = true;
                    // Selects, in each Kerberos combo box, the entry equal to the client's current
                    // realm, KDC and config file.
                    ReadKerberosConfigurations();
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.WindowsIntegrated)
                {
                    CheckBox_RememberPwd.Visibility = Visibility.Hidden;
                    CheckBox_RememberPwd.IsChecked = true;
                }
                else
                {
                    // LoginDisplayName serves as the user ID. Moving it to the end of the list
                    // lets SelectedItem find it, and isUserEntered makes later edits report errors
                    // at once.
                    AddIfNotThere(knownRepositoryUserIDs, repository.ConnectionInfo.LoginDisplayName);
                    ComboBox_UserID.SelectedItem = repository.ConnectionInfo.LoginDisplayName;
                    isUserEntered = true;

                    // As with the certificate, the password is filled only when SavePassword is
                    // set and a password is stored.
                    if (repository.ConnectionInfo.SavePassword && repository.ConnectionInfo.Password != null)
                    {
                        TextBox_Password.Password = repository.ConnectionInfo.Password;
                    }
                }

                // Shown as plain integer text so that the timeout handlers can parse it back with
                // Int32.Parse.
                TextBox_connTimeout.Text = repository.ConnectionInfo.ConnectionTimeout.ToString();
            }
            else
            {
                // New-connection branch. repository is not used here, so this branch also runs
                // when repository is null.
                TextBox_connTimeout.Text = TeamRepositoryConnectionInfo.DEFAULT_TIMEOUT.ToString();

                knownRepositoryURIs = prefsManager.GetURIs();
                var defaultURI = AuthenticationUIResources.DEFAULT_URI1;
                var defaultUriSlash = defaultURI;
                if (!defaultURI.EndsWith(TeamRepositoryConnectionInfo.SLASH_SEPARATOR))
                    defaultUriSlash = defaultURI + TeamRepositoryConnectionInfo.SLASH_SEPARATOR;

                var defaultURI2 = AuthenticationUIResources.DEFAULT_URI2;
                var defaultUriSlash2 = defaultURI2;
                if (!defaultURI2.EndsWith(TeamRepositoryConnectionInfo.SLASH_SEPARATOR))
                    defaultUriSlash2 = defaultURI2 + TeamRepositoryConnectionInfo.SLASH_SEPARATOR;

                if (!knownRepositoryURIs.Contains(defaultURI) && !knownRepositoryURIs.Contains(defaultUriSlash))
                    knownRepositoryURIs.Add(defaultURI);

                if (!knownRepositoryURIs.Contains(defaultURI2) && !knownRepositoryURIs.Contains(defaultUriSlash2))
                    knownRepositoryURIs.Add(defaultURI2);

                // User IDs, host names and certificate stores are read fresh, and each gets a
                // leading empty entry below.
                knownRepositoryUserIDs = prefsManager.GetUserIds();
                knownHostNames = prefsManager.GetHostNames();
                knownCertificateLocations = prefsManager.GetCertificateStores();

                //insert empty string values
                knownRepositoryURIs.Insert(0, "");
                // A leading empty entry keeps the combo boxes blank for a new connection instead
                // of preselecting a stored value. These lists are used without a null check,
                // unlike the other branch.
                knownRepositoryUserIDs.Insert(0, "");
                knownHostNames.Insert(0, "");
                knownCertificateLocations.Insert(0, "");
                ComboBox_Uri.ItemsSource = knownRepositoryURIs;
                ComboBox_UserID.ItemsSource = knownRepositoryUserIDs;
                ComboBox_uriAlias.ItemsSource = knownHostNames;
                ComboBox_CertificateLocation.ItemsSource = knownCertificateLocations;
                // Same five entries in the same order as GetAuthenticationTypes, bound as a new
                // list instance.
                var authenticationTypes = new List<string>
                {
                    AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE,
                    AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE,
                    AuthenticationUIResources.SMART_CARD_AUTH_TYPE,
                    AuthenticationUIResources.KERBEROS_AUTH_TYPE,
                    AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE
                };

                ComboBox_AuthType.ItemsSource = authenticationTypes;
                // A new connection starts on user name and password.
                ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
            }
        }

        /// <summary>
        /// Builds the result from the current control values on every read. It also writes the
        /// typed values to preferences and can change the client-wide Kerberos configuration, so it
        /// should be read only when the connection is meant to be saved.
        /// </summary>
        public TeamRepositoryConnectionInfo NewConnectionInfo
        {
            get
            {
                // This getter writes into the single connectionInfo field and saves preferences on
                // every read. Each access stores the URI, user ID and other values again.
                connectionInfo.RepositoryURI = ComboBox_Uri.Text.Trim();
                // A blank or whitespace-only URI is left as is and is not written to preferences.
                if (!string.IsNullOrEmpty(connectionInfo.RepositoryURI) && connectionInfo.RepositoryURI.Trim().Length != 0)
                {
                    // The URI is normalised to end with a slash before it is stored and returned.
                    // For example, "host:9443/ccm" becomes "host:9443/ccm/".
                    if (!connectionInfo.RepositoryURI.EndsWith(TeamRepositoryConnectionInfo.SLASH_SEPARATOR))
                        connectionInfo.RepositoryURI = connectionInfo.RepositoryURI + TeamRepositoryConnectionInfo.SLASH_SEPARATOR;
                    try
                    {
                        // Only TeamFoundationException is caught here and traced. The other
                        // preference writes below catch any Exception.
                        prefsManager.StoreURI(connectionInfo.RepositoryURI);
                    }
                    catch (TeamFoundationException e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                                    string.Format(
                                        "Exception writing URI to preferences file: {0}", e.ToString()));
                    }
                }

                // Reads the combo box's Text rather than SelectedValue. Text that matches no known
                // type maps to UserNamePassword.
                String authType = ComboBox_AuthType.Text;
                if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(authType))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.SSLCertificate;
                }
                else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(authType))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.SmartCard;
                }
                else if (AuthenticationUIResources.KERBEROS_AUTH_TYPE.Equals(authType))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.Kerberos;
                } 
                else if (AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE.Equals(authType))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.WindowsIntegrated;
                }
                else
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.UserNamePassword;
                }

                // Only the fields of the chosen type are written. Fields for other types keep
                // whatever values this shared object held from earlier reads.
                switch (connectionInfo.AuthType)
                {
                    case ConnectionInformation.AuthenticationType.UserNamePassword:
                        // The raw text is stored without trimming. Only the check for saving to
                        // preferences ignores whitespace.
                        connectionInfo.LoginDisplayName = ComboBox_UserID.Text;

                        if (!string.IsNullOrEmpty(connectionInfo.LoginDisplayName) && connectionInfo.LoginDisplayName.Trim().Length != 0)
                        {
                            try
                            {
                                prefsManager.StoreUserId(connectionInfo.LoginDisplayName);
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, string.Format(
                                                "Exception writing user ID to preferences file: {0}", e.ToString()));
                            }
                        }

                        // The password is copied whatever the remember-password box says.
                        // SavePassword is set separately below.
                        connectionInfo.Password = TextBox_Password.Password;
                        break;
                    case ConnectionInformation.AuthenticationType.SSLCertificate:
                        // The certificate path is stored untrimmed. A whitespace-only path is not
                        // written to preferences.
                        connectionInfo.CertificateLocation = ComboBox_CertificateLocation.Text;


                        try
                        {
                            if (!string.IsNullOrEmpty(connectionInfo.CertificateLocation) && connectionInfo.CertificateLocation.Trim().Length != 0)
                            {
                                prefsManager.StoreCertificateStore(connectionInfo.CertificateLocation);
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, string.Format(
                                            "Exception writing certificate to preferences file: {0}", e.ToString()));
                        }

                        // The certificate password is always taken from its box, even when it is
                        // empty.
                        connectionInfo.CertificatePassword = TextBox_CertificatePassword.Password;
                        break;
                    case ConnectionInformation.AuthenticationType.SmartCard:
                        // SelectedItem is null when no alias is selected. The cast then yields
                        // null, and that null is passed to SmartCardInfo.Create.
                        CertificateWrapper certificateSelected = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                        connectionInfo.ConnectionSmartCardInfo = SmartCardInfo.Create(certificateSelected);
                        break;
                    case ConnectionInformation.AuthenticationType.Kerberos:
                        // Starts from the client's current Kerberos configuration, so an unchanged
                        // page keeps the settings already in use.
                        connectionInfo.KerberosConfiguration = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration;
                        // A changed Kerberos setting is applied only if the combo texts still
                        // differ from the client's current configuration. Otherwise the flag is
                        // cleared, because the edits turned out to equal the current values.
                        if (KerberosConfigurationChanged)
                        {
                            if (!string.Equals(ComboBox_KDC.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC) ||
                                !string.Equals(ComboBox_ConfigFile.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile) ||
                                !string.Equals(ComboBox_Realm.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm))
                            {
                                // A new configuration object is filled from the three combo boxes,
                                // field by field.
                                var currentKerberosConfig = new SharedKerberosConfiguration();

                                //store the new kerberos realm for future connections
                                currentKerberosConfig.KerberosRealm = ComboBox_Realm.Text;
                                try
                                {
                                    // An empty realm is applied to the configuration but is not
                                    // remembered.
                                    if (!string.IsNullOrEmpty(currentKerberosConfig.KerberosRealm))
                                    {
                                        prefsManager.StoreKerberosRealms(currentKerberosConfig.KerberosRealm);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos realm to preferences file: {0}", e.ToString()));
                                }

                                //store the new kerberos kdc for future connections
                                currentKerberosConfig.KerberosKDC = ComboBox_KDC.Text;
                                try
                                {
                                    // An empty KDC is likewise applied but not remembered.
                                    if (!string.IsNullOrEmpty(currentKerberosConfig.KerberosKDC))
                                    {
                                        prefsManager.StoreKerberosKDCs(currentKerberosConfig.KerberosKDC);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos KDC to preferences file: {0}", e.ToString()));
                                }

                                //store the new kerberos config file for future connections
                                currentKerberosConfig.KerberosConfigFile = ComboBox_ConfigFile.Text;

                                // Null config text becomes an empty string before the File.Exists
                                // check and before the value is stored in the configuration.
                                if (currentKerberosConfig.KerberosConfigFile == null)
                                {
                                    currentKerberosConfig.KerberosConfigFile = string.Empty;
                                }

                                try
                                {
                                    // A config path is remembered only when the file exists. The
                                    // setting itself is applied even when the file is missing.
                                    if (File.Exists(currentKerberosConfig.KerberosConfigFile))
                                    {
                                        prefsManager.StoreKerberosConfigFiles(currentKerberosConfig.KerberosConfigFile);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos config file to preferences file: {0}", e.ToString()));
                                }
    
                                // The connection gets the new configuration object, not the one
                                // read from the client.
                                connectionInfo.KerberosConfiguration = currentKerberosConfig;
                                // This changes the client-wide Kerberos configuration, not just
                                // this connection. The Expanded handler warns that a restart is
                                // needed.
                                com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().ChangeKerberosConfiguration(currentKerberosConfig);
                            }
                            else
                            {
                                // Clearing the flag here means a later read of this property will
                                // not apply the configuration again until an edit sets the flag.
                                KerberosConfigurationChanged = false;
                            }
                        }
                        break;                    
                }

                // The name is stored as typed. It is remembered only when it is not blank.
                connectionInfo.Name = ComboBox_uriAlias.Text;
                if (!string.IsNullOrEmpty(connectionInfo.Name) && connectionInfo.Name.Trim().Length != 0)
                {
                    try
                    {
                        prefsManager.StoreHostName(connectionInfo.Name);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                                    String.Format(
                                        "Exception writing host name to preferences file: {0}", e.ToString()));
                    }
                }

                // The casts assume the check boxes are two-state, because IsChecked is a nullable
                // bool and a null value would throw.
                connectionInfo.SavePassword = (bool)CheckBox_RememberPwd.IsChecked;
                // Auto-login is copied directly from the check box.
                connectionInfo.AutoLogin = (bool)CheckBox_Autologin.IsChecked;
                
                // For example, "30" gives 30, while "abc" or "99999999999" gives 0 through the
                // catch blocks below.
                try
                {
                    // A timeout that cannot be parsed becomes 0 instead of failing. Validation is
                    // expected to have blocked such input before this point.
                    connectionInfo.ConnectionTimeout = Int32.Parse(TextBox_connTimeout.Text);
                }
                catch (FormatException)
                {
                    connectionInfo.ConnectionTimeout = 0;
                }
                catch (OverflowException)
                {
                    connectionInfo.ConnectionTimeout = 0;
                }

                // Returns the shared instance, not a copy.
                return connectionInfo;
            }
        }

        /// <summary>
        /// Write-only. A non-null repository fills the page from its connection info, and null
        /// resets the page to new-connection defaults.
        /// </summary>
        public ITeamRepository TeamRepository
        {
            set
            {
                repository = value;
                if (repository != null)
                {
                    InitializeControlValues(true);
                }
                else
                {
                    InitializeControlValues(false);
                }
            }
        }

        /// <summary>
        /// Write-only. It starts a new connection page with a given URI.
        /// </summary>
        public string InitialURI
        {
            set
            {
                // The controls are reset before the URI text is set, so the reset does not clear
                // the given URI.
                InitializeControlValues(false);
                // Setting the text can run OnURITextChanged, which fills the name field from the
                // URI host when that URI parses.
                ComboBox_Uri.Text = value;
            }
        }

        // Handler for Repository URL text field
        private void OnURIEntered(object sender, RoutedEventArgs e)
        {
            // Once set, later URI keystrokes report errors right away through OnURITextChanged.
            isUriEntered = true;
            string tempURI = ComboBox_Uri.Text;

            if (!String.IsNullOrEmpty(tempURI))
            {
                string repositoryAlias;
                int repositoryPort;
                // Only the host name and port are needed to classify the URI. Parse results not
                // listed in the switch raise no event here.
                var parseResult = RepositoryUtils.ParseRepositoryURI(tempURI, out repositoryAlias, out repositoryPort);
                switch (parseResult)
                {
                    case RepositoryParseResult.successful:
                        ValidateUserInputs();
                        break;
                    case RepositoryParseResult.successfulWithoutHostname:
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                        break;
                    case RepositoryParseResult.successfulWithoutPort:
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                        break;                    
                }
            }
            else
            {
                // An empty URI still runs validation, which raises the unset event.
                ValidateUserInputs();
            }
        }

        /// <summary>
        /// Handler for User ID text field
        /// </summary>        
        private void OnUserEntered(object sender, RoutedEventArgs e)
        {
            // After this, clearing the user ID raises USER_ID_REQUIRED from OnUserTextChanged.
            isUserEntered = true;
            ValidateUserInputs();
        }

        /// <summary>
        /// Handler for Connection Timeout field
        /// </summary>        
        private void OnConnectionTimeoutEntered(object sender, RoutedEventArgs e)
        {
            // The flag already starts true. Setting it again also covers a page whose fields were
            // copied in.
            isConnectionTimeoutEntered = true;
            try
            {
                // The parsed value is thrown away. Only whether the text parses matters here.
                Int32.Parse(TextBox_connTimeout.Text);
                // The parse only guards against text that is not a number. A range error,
                // including a negative value, is left to ValidateUserInputs.
                ValidateUserInputs();
            }
            catch (FormatException)
            {
                // Text that is not a number raises unset rather than an error here.
                // OnConnectionTimeoutChanged raises the matching INVALID_TIMEOUT error.
                RepositoryConnectionPageUnset();
            }
            catch (OverflowException)
            {
                RepositoryConnectionPageUnset();
            }
        }

        /// <summary>
        /// Handler for Repository URL textbox, needed to update hostname field
        /// </summary>        
        private void OnURITextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke. The name is filled only from a URI that parses as
            // successful.
            if (!String.IsNullOrEmpty(ComboBox_Uri.Text))
            {
                string hostName;
                int port;
                RepositoryParseResult parseResult = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out hostName, out port);
                if (parseResult == RepositoryParseResult.successful)
                {
                    // The name field follows the URI host until the user has edited the name to
                    // differ from it (isHostNameChanged), or whenever the name field is blank. For
                    // example, typing a URI with host "srv" fills Name with "srv".
                    if ((String.IsNullOrEmpty(ComboBox_uriAlias.Text)) || (!isHostNameChanged))
                    {
                        ComboBox_uriAlias.Text = hostName;
                    }
                }              
            }

            // Error reporting on each keystroke starts only after the field has once lost focus.
            // This keeps an error from firing on the first character typed.
            if (isUriEntered)
            {
                // The URI is parsed a second time to pick the event. Results other than the two
                // errors, including successful, fall to full validation.
                string historyName;
                int historyPort;
                var parseResult = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out historyName, out historyPort);
                switch (parseResult)
                {
                    case RepositoryParseResult.successfulWithoutHostname:
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                        break;
                    case RepositoryParseResult.successfulWithoutPort:
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                        break; 
                    default:
                        ValidateUserInputs();
                        break;
                }
            }         
        }

        /// <summary>
        /// Handler for Username textbox
        /// </summary>        
        private void OnUserTextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing is reported before the field has once lost focus or been filled from stored
            // values.
            if (isUserEntered)
            {
                if (String.IsNullOrEmpty(ComboBox_UserID.Text))
                {
                    var hostname = ComboBox_uriAlias.Text;
                    // For example, with name "srv" the message is USER_ID_REQUIRED formatted with
                    // "srv".
                    RepositoryConnectionPageError(String.Format(AuthenticationUIResources.USER_ID_REQUIRED, hostname), RepositoryConnectionPageErrorID.INVALID_USER);
                }
                else
                {
                    ValidateUserInputs();
                }
            }
        }

        /// <summary>
        /// Uses the same test as the per-keystroke handler: any non-whitespace text counts as a
        /// selected certificate store.
        /// </summary>
        private void OnCertificateLocationEntered(object sender, RoutedEventArgs e)
        {
            // For example, "   " sets the flag to false, while "c:\\a.p12" sets it to true.
            if (!String.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && ComboBox_CertificateLocation.Text.Trim().Length > 0)
            {
                isCerticateStoreSelected = true;
            }
            else
            {
                isCerticateStoreSelected = false;
            }

            ValidateUserInputs();
        }

        /// <summary>
        /// Compares the text with the client's current configuration, not with the value loaded on
        /// this page. The flag is only ever set here, never cleared.
        /// </summary>
        private void OnConfigFileNameChanged(object sender, RoutedEventArgs e)
        {
            // Validation runs before the change flag is updated. The flag does not affect
            // validation.
            ValidateUserInputs();

            String newConfigFileName = ComboBox_ConfigFile.Text;
            if (newConfigFileName == null)
            {
                newConfigFileName = string.Empty;
            }

            // The client's current config file is the baseline for deciding whether anything
            // changed.
            String previousConfigFileName = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile;
            if (previousConfigFileName == null)
            {
                previousConfigFileName = string.Empty;
            }

            // Null on either side is treated as an empty string, so clearing an unset value does
            // not count as a change.
            if (!string.Equals(newConfigFileName, previousConfigFileName))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Handler for Timeout textbox
        /// </summary>        
        private void OnConnectionTimeoutChanged(object sender, TextChangedEventArgs e)
        {
            // Because isConnectionTimeoutEntered starts true, this checks from the first
            // keystroke. For example, "abc" and "99999999999" both raise INVALID_TIMEOUT through
            // the catch blocks.
            if (isConnectionTimeoutEntered)
            {
                try
                {
                    // A negative number parses, so it is reported here and again by
                    // ValidateUserInputs.
                    var timeout = Int32.Parse(TextBox_connTimeout.Text);
                    // Validation still runs after a negative timeout. It reports INVALID_TIMEOUT
                    // again through the range check.
                    if (timeout < 0)
                    {
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                    }

                    ValidateUserInputs();
                }
                catch (FormatException)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                }
                catch (OverflowException)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                }
            }
        }

        /// <summary>
        /// Called when any of the validating events has occurred
        /// </summary>              
        private void ValidateUserInputs()
        {
            // Only a null or empty URI counts as missing here. A whitespace-only URI passes this
            // test and reaches the parse below.
            Boolean repositoryURIEntered = !String.IsNullOrEmpty(ComboBox_Uri.Text);
            // A blank URI or a blank timeout makes the page incomplete whatever the sign-in
            // method. Kerberos and Windows-integrated need nothing beyond these two fields at this
            // stage.
            Boolean empty = !repositoryURIEntered || String.IsNullOrEmpty(TextBox_connTimeout.Text);
            // SelectedValue is cast to string, so authType is null until an item is selected.
            // Callers reach this method only after the constructor has set ItemsSource and a
            // selection.
            String authType = ComboBox_AuthType.SelectedValue as String;
            // The per-type checks run only when the URI and timeout are present.
            if (!empty)
            {
                // A smart card page is complete only when an alias is selected.
                if (authType.Equals(AuthenticationUIResources.SMART_CARD_AUTH_TYPE))
                {
                    if (!isAliasSelected)
                    {
                        empty = true;
                    }
                }
                else if (authType.Equals(AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE))
                {
                    // The flag alone is not trusted. The text is rechecked so that a
                    // whitespace-only path, such as "   ", still counts as missing.
                    if (!isCerticateStoreSelected || String.IsNullOrEmpty(ComboBox_CertificateLocation.Text) || (!String.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && ComboBox_CertificateLocation.Text.Trim().Length == 0))
                    {
                        empty = true;
                    }
                }
                else if (authType.Equals(AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE))
                {
                    // A user ID made only of spaces counts as missing. The password is not
                    // required.
                    if (String.IsNullOrEmpty(ComboBox_UserID.Text) || ComboBox_UserID.Text.Trim().Length == 0)
                    {
                        empty = true;
                    }
                }
            }

            // Missing input leads to unset, which can still carry REPSITORY_EXISTS for a known
            // URI.
            if (empty)
            {
                RepositoryConnectionPageUnset();
            }
            else
            {
                // Starting from successful means a hidden URI box skips the format check.
                RepositoryParseResult parseResult = RepositoryParseResult.successful;

                // The URI is parsed only while its combo box is visible. Otherwise parseResult
                // keeps its initial value of successful and the URI format is not checked.
                if (ComboBox_Uri.Visibility == Visibility.Visible)
                {
                    string hostName;
                    int port;
                    parseResult = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out hostName, out port);
                }

                // The two URI parse errors take priority over the Kerberos and timeout checks.
                if (parseResult == RepositoryParseResult.successfulWithoutHostname)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                }
                else if (parseResult == RepositoryParseResult.successfulWithoutPort)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                }
                else
                {
                    // Kerberos gets its own checks, and it raises set without parsing the timeout.
                    if (authType.Equals(AuthenticationUIResources.KERBEROS_AUTH_TYPE))
                    {
                        bool realmEntered = false;
                        bool kdcEntered = false;
                        String realmStringEntered = ComboBox_Realm.Text;
                        String kdcStringEntered = ComboBox_KDC.Text;
                        // Whitespace-only realm or KDC text counts as not entered.
                        if (!string.IsNullOrEmpty(realmStringEntered) && realmStringEntered.Trim().Length != 0)
                        {
                            realmEntered = true;
                        }
                        if (!string.IsNullOrEmpty(kdcStringEntered) && kdcStringEntered.Trim().Length != 0)
                        {
                            kdcEntered = true;
                        }

                        // For example, realm "R" with a blank KDC raises NO_REALM_OR_KDC, and so
                        // does a KDC with a blank realm.
                        if ((realmEntered && !kdcEntered) || (!realmEntered && kdcEntered))
                        {
                            RepositoryConnectionPageError(AuthenticationUIResources.NO_REALM_OR_KDC, RepositoryConnectionPageErrorID.NO_REALM_OR_KDC);
                        }

                        //config file does not need to be entered
                        String configFileEntered = ComboBox_ConfigFile.Text;
                        // pass3 is false only when a non-blank config path does not exist on disk.
                        // The path is trimmed before File.Exists.
                        bool pass3 = true;
                        if (!string.IsNullOrEmpty(configFileEntered) && (configFileEntered.Trim().Length != 0) && (!File.Exists(configFileEntered.Trim())))
                        {
                            pass3 = false;
                            RepositoryConnectionPageError(AuthenticationUIResources.INVALID_KERBEROS_CONFIG_PATH, RepositoryConnectionPageErrorID.INVALID_KERBEROS_FILE_PATH);
                        }

                        // Set is raised only when realm and KDC are both given or both blank, and
                        // a non-empty config path exists on disk. Any of the error branches above
                        // leaves the page without a set event. The Kerberos path never checks the
                        // timeout range that the other methods check.
                        if (((kdcEntered && realmEntered)|| (!kdcEntered && !realmEntered)) && pass3)
                        {
                            RepositoryConnectionPageSet();
                        }
                    }
                    else
                    {
                        try
                        {
                            // Other authentication types reach this point only after their own
                            // required fields passed above.
                            var timeout = Int32.Parse(TextBox_connTimeout.Text);
                            // The timeout is accepted from 0 to 9999 inclusive. For example, "30"
                            // passes, while "-1" and "10000" raise INVALID_TIMEOUT.
                            if (timeout >= 0 && timeout <= 9999)
                            {
                                RepositoryConnectionPageSet();
                            }
                            else
                            {
                                RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                            }
                        }
                        catch (FormatException)
                        {
                            RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                        }
                        catch (OverflowException)
                        {
                            RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        private void RepositoryConnectionPageError(string error, RepositoryConnectionPageErrorID errorID)
        {
            if (RepositoryConnectionPageErrorEvent != null)
                RepositoryConnectionPageErrorEvent(this, new RepositoryConnectionPageEventArgs(error, errorID));
        }

        /// <summary>
        /// Called when everything is okay on the page
        /// </summary>        
        private void RepositoryConnectionPageSet()
        {
            // The page counts as set even when the URI already belongs to a known repository. In
            // that case the set event carries REPSITORY_EXISTS and its message, unless the text
            // equals oldRepositoryURI, which is the URI being edited itself. Listeners must check
            // the event id, not only which event fired.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
            // Carries no id or message unless the URI clash check below sets them.
            RepositoryConnectionPageEventArgs eventArgs = new RepositoryConnectionPageEventArgs();
            if (repo != null)
            {
                // The text is compared exactly, so a URI that differs only by a trailing slash or
                // by case from oldRepositoryURI is reported as existing.
                if ((!String.IsNullOrEmpty(ComboBox_Uri.Text)) && (!ComboBox_Uri.Text.Equals(oldRepositoryURI)))
                {
                    eventArgs.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
                    eventArgs.message = AuthenticationUIResources.REPOSITORY_EXISTS;
                }
            }

            // Raises nothing when no handler is attached.
            if (RepositoryConnectionPageSetEvent != null)
                RepositoryConnectionPageSetEvent(this, eventArgs);
        }

        /// <summary>
        /// Called when required inputs on the page are missing
        /// </summary>        
        private void RepositoryConnectionPageUnset()
        {
            // A fresh args object is built on each call, so no id from an earlier event carries
            // over.
            RepositoryConnectionPageEventArgs eventArgs = new RepositoryConnectionPageEventArgs();

            // Unset also reports a clash with an existing repository, so the user sees why the
            // page stays incomplete. The lookup runs only when the text is non-empty and differs
            // from the URI of the repository being edited.
            if ((!String.IsNullOrEmpty(ComboBox_Uri.Text)) && (!ComboBox_Uri.Text.Equals(oldRepositoryURI)))
            {
                // The lookup uses the raw combo box text, without the trailing slash that
                // NewConnectionInfo adds.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
                if (repo != null)
                {
                    eventArgs.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
                    eventArgs.message = AuthenticationUIResources.REPOSITORY_EXISTS;
                }
            }

            // Raises nothing when no handler is attached.
            if (RepositoryConnectionPageUnsetEvent != null)
                RepositoryConnectionPageUnsetEvent(this, eventArgs);
        }

        /// <summary>
        /// Remembers whether the hostname differs from the one in the uri
        /// </summary>        
        private void OnHostNameEntered(object sender, RoutedEventArgs e)
        {
            // The URI is checked only while its box is visible. Otherwise the flag is left
            // unchanged.
            if (ComboBox_Uri.Visibility == Visibility.Visible)
            {
                string tempHostname;
                int tempPort;
                RepositoryParseResult parseResult = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out tempHostname, out tempPort);
                if (parseResult == RepositoryParseResult.successfulWithoutHostname)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                    // A malformed URI also marks the name as user-changed. This stops
                    // OnURITextChanged from overwriting the name while the user corrects the URI.
                    isHostNameChanged = true;
                }
                else if (parseResult == RepositoryParseResult.successfulWithoutPort)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                    isHostNameChanged = true;
                }
                else if (!tempHostname.Equals(ComboBox_uriAlias.Text))
                {
                    isHostNameChanged = true;
                }
            }
        }

        /// <summary>
        /// Copies a given connection info into the controls without reloading preferences or
        /// resetting other fields, then revalidates so the host gets a set or unset event.
        /// </summary>
        public void InitializeFromExistingConnectionInfo(TeamRepositoryConnectionInfo teamRepositoryConnectionInfo)
        {
            // Setting the URI can make OnURITextChanged fill the name from the host. The name is
            // assigned afterward, so the given name replaces it.
            ComboBox_Uri.Text = teamRepositoryConnectionInfo.RepositoryURI;
            // Marking the fields as entered lets later text edits report errors at once, as if the
            // user had left these fields.
            if (!String.IsNullOrEmpty(ComboBox_Uri.Text))
            {
                isUriEntered = true;
            }
            ComboBox_uriAlias.Text = teamRepositoryConnectionInfo.Name;
            // Kerberos and Windows integrated only select the type here. Their other fields keep
            // what the page already shows.
            switch (teamRepositoryConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.UserNamePassword:
                    // Selecting the type first shows the right grid before its fields are filled.
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
                    ComboBox_UserID.Text = teamRepositoryConnectionInfo.LoginDisplayName;
                    if (!string.IsNullOrEmpty(ComboBox_UserID.Text))
                    {
                        // The user ID counts as entered only when it is non-empty, so clearing it
                        // later reports USER_ID_REQUIRED at once.
                        isUserEntered = true;
                    }
                    else
                    {
                        isUserEntered = false;
                    }
                    // Unlike InitializeControlValues, the password is copied whatever SavePassword
                    // says.
                    TextBox_Password.Password = teamRepositoryConnectionInfo.Password;
                    break;
                case ConnectionInformation.AuthenticationType.SSLCertificate:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
                    // A non-empty path marks the store as selected. Unlike the keystroke handler,
                    // this test does not trim, so "   " counts as selected.
                    ComboBox_CertificateLocation.Text = teamRepositoryConnectionInfo.CertificateLocation;
                    if (!string.IsNullOrEmpty(ComboBox_CertificateLocation.Text))
                    {
                        isCerticateStoreSelected = true;
                    }
                    else
                    {
                        isCerticateStoreSelected = false;
                    }
                    TextBox_CertificatePassword.Password = teamRepositoryConnectionInfo.CertificatePassword;
                    break;
                case ConnectionInformation.AuthenticationType.SmartCard:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
                    // Same lookup as in InitializeControlValues: the stored card is matched
                    // against each alias by index.
                    ReadSmartCardAliases();
                    ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
                    if (teamRepositoryConnectionInfo.IsSmartCardInfoProvided())
                    {
                        int index = -1;
                        for (int i = 0; i < smartCardAliases.Count; i++)
                        {
                            if (teamRepositoryConnectionInfo.ConnectionSmartCardInfo.Equals(SmartCardInfo.Create(smartCardAliases[i])))
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            ListBox_SmartCardAliases.SelectedIndex = index;
                            isAliasSelected = true;
                        }
                        else
                        {
                            MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, String.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, teamRepositoryConnectionInfo.ConnectionSmartCardInfo.DisplayName));
                            isAliasSelected = false;
                        }
                    }
                    break;
                case ConnectionInformation.AuthenticationType.Kerberos:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.KERBEROS_AUTH_TYPE;
                    break;
                case ConnectionInformation.AuthenticationType.WindowsIntegrated:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE;
                    break;
            }

            // The check boxes are written after the type selection, so this SavePassword value is
            // what the page shows afterward.
            CheckBox_Autologin.IsChecked = teamRepositoryConnectionInfo.AutoLogin;
            CheckBox_RememberPwd.IsChecked = teamRepositoryConnectionInfo.SavePassword;

            // The timeout is shown as integer text so the timeout handlers can parse it.
            TextBox_connTimeout.Text = teamRepositoryConnectionInfo.ConnectionTimeout.ToString();

            // Runs validation once with all fields in place, so the host learns whether the copied
            // values are complete.
            ValidateUserInputs();
        }

        private void OnPasswordBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // This handler is shared by both password boxes but always selects text in
            // TextBox_Password.
            TextBox_Password.SelectAll();
        }

        /// <summary>
        /// Moves str to the end of the list, or adds it if absent, so each value appears once. A
        /// null or empty str always appends another empty entry, even if one is already present.
        /// </summary>
        private void AddIfNotThere(List<string> list, string str)
        {
            // For example, list ["a","b","c"] with str "b" becomes ["a","c","b"], and with str "d"
            // becomes ["a","b","c","d"].
            bool found = false;
            string dup = null;
            if(string.IsNullOrEmpty(str))
            {
                list.Add(string.Empty);
                return;
            }
            // The match is an exact, case-sensitive string comparison, so "Srv" and "srv" are kept
            // as separate entries.
            foreach (string inList in list)
            {
                if (str.Equals(inList))
                {
                    found = true;
                    dup = inList;
                    break;
                }
            }

            if (!found)
                list.Add(str);
            else
            {
                // Removing and re-adding puts the current value last instead of leaving a
                // duplicate.
                list.Remove(dup);
                list.Add(str);
            }
        }

        private void Button_Browse_OnClick(object sender, RoutedEventArgs e)
        {
            // A Windows Forms dialog is used from this WPF page. CheckFileExists means only an
            // existing file can be chosen.
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Title = AuthenticationUIResources.BROWSE_CERTIFICATE_STORE_TITLE;
            openFileDialog1.Filter = CertificateLocationFileAcceptTypes;
            openFileDialog1.CheckFileExists = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path goes through ResilientPath.GetResilientPath before it is shown.
                String fileName = com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(openFileDialog1.FileName);
                ComboBox_CertificateLocation.Text = fileName;
                isCerticateStoreSelected = true;
            }

            // Validation runs even when the dialog is cancelled, so the page state is refreshed
            // either way.
            ValidateUserInputs();
        }

        /// <summary>
        /// Same steps as the certificate browse, with the Kerberos .ini filter. No selection flag
        /// is set here.
        /// </summary>
        private void Button_BrowseConfig_OnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Title = AuthenticationUIResources.BROWSE_CONFIG_FILE_TITLE;
            openFileDialog1.Filter = KerberosConfigFileAcceptTypes;
            openFileDialog1.CheckFileExists = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String fileName = com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(openFileDialog1.FileName);
                // Setting the text can run OnConfigFileNameChanged, which can set
                // KerberosConfigurationChanged.
                ComboBox_ConfigFile.Text = fileName;
            }

            ValidateUserInputs();
        }

        private void ComboBox_CertificateLocation_OnTextInput(object sender, TextChangedEventArgs e)
        {
            // Any non-whitespace text counts as a selected store. The flag is recomputed on every
            // keystroke.
            if (!String.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && ComboBox_CertificateLocation.Text.Trim().Length > 0)
            {
                isCerticateStoreSelected = true;
            }
            else
            {
                isCerticateStoreSelected = false;
            }

            ValidateUserInputs();
        }

        /// <summary>
        /// Keeps isAliasSelected in step with the list box selection, then revalidates in both
        /// cases.
        /// </summary>
        private void ListBox_SmartCardAliases_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            CertificateWrapper entrySelected = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
            if (entrySelected != null)
            {
                isAliasSelected = true;
                ValidateUserInputs();
            }
            else
            {
                isAliasSelected = false;
                ValidateUserInputs();
            }
            
        }

        /// <summary>
        /// Shows only the grid or panel that belongs to the chosen type, then revalidates for it.
        /// SelectedValue is null when nothing is selected, and that case falls to the user name and
        /// password layout.
        /// </summary>
        private void ChangedAuthenticationType(Object sender, SelectionChangedEventArgs e)
        {
            String value = ComboBox_AuthType.SelectedValue as String;
            // Made visible first so that the Kerberos and Windows branches can hide it again.
            CheckBox_RememberPwd.Visibility = Visibility.Visible;
            if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(value))
            {
                Grid_UserName_Password.Visibility = Visibility.Hidden;
                Grid_Certificate.Visibility = Visibility.Visible;
                Grid_SmartCard.Visibility = Visibility.Hidden;
                Panel_Kerberos.Visibility = Visibility.Hidden;
                Grid_WindowsIntegrated.Visibility = Visibility.Hidden;
            }
            else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(value))
            {
                Grid_UserName_Password.Visibility = Visibility.Hidden;
                Grid_Certificate.Visibility = Visibility.Hidden;
                Grid_SmartCard.Visibility = Visibility.Visible;
                Panel_Kerberos.Visibility = Visibility.Hidden;
                Grid_WindowsIntegrated.Visibility = Visibility.Hidden;
                // Loads aliases only if none were read before, then binds them to the list box.
                ReadSmartCardAliases();
                ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
            }
            else if (AuthenticationUIResources.KERBEROS_AUTH_TYPE.Equals(value))
            {
                Grid_UserName_Password.Visibility = Visibility.Hidden;
                Grid_Certificate.Visibility = Visibility.Hidden;
                Grid_SmartCard.Visibility = Visibility.Hidden;
                Panel_Kerberos.Visibility = Visibility.Visible;
                CheckBox_RememberPwd.Visibility = Visibility.Hidden;
                Grid_WindowsIntegrated.Visibility = Visibility.Hidden;
                // Remember-password is forced on here, and switching back to another type does not
                // turn it off again.
                CheckBox_RememberPwd.IsChecked = true;
                // Selects the client's current Kerberos values in the three combo boxes. The lists
                // are null for a new connection, and then nothing is selected.
                ReadKerberosConfigurations();
            }
            else if (AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE.Equals(value))
            {
                Grid_UserName_Password.Visibility = Visibility.Hidden;
                Grid_Certificate.Visibility = Visibility.Hidden;
                Grid_SmartCard.Visibility = Visibility.Hidden;
                Panel_Kerberos.Visibility = Visibility.Hidden;
                Grid_WindowsIntegrated.Visibility = Visibility.Visible;
                CheckBox_RememberPwd.Visibility = Visibility.Hidden;
                CheckBox_RememberPwd.IsChecked = true;
            }
            else
            {
                Grid_UserName_Password.Visibility = Visibility.Visible;
                Grid_Certificate.Visibility = Visibility.Hidden;
                Grid_SmartCard.Visibility = Visibility.Hidden;
                Panel_Kerberos.Visibility = Visibility.Hidden;
                Grid_WindowsIntegrated.Visibility = Visibility.Hidden;
            }
            
            // Validates against the newly chosen type's required fields.
            ValidateUserInputs();
        }

        /// <summary>
        /// Selects, in each Kerberos combo box, the stored entry that equals the client's current
        /// value, treating null and empty as the same. Each list that is null is skipped.
        /// </summary>
        private void ReadKerberosConfigurations()
        {
            if (knownKerberosRealms != null)
            {
                foreach (string realm in knownKerberosRealms)
                {
                    // The loop has no break, so the last match wins. An empty entry matches a null
                    // or empty current value.
                    if (string.Equals(realm, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm) ||
                        (string.IsNullOrEmpty(realm) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm)))                        
                    {
                        ComboBox_Realm.SelectedItem = realm;
                    }
                }
            }
            // Same matching for the KDC list.
            if (knownKerberosKDCs != null)
            {
                foreach (string kdc in knownKerberosKDCs)
                {
                    if (string.Equals(kdc, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC) ||
                        (string.IsNullOrEmpty(kdc) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC)))
                    {
                        ComboBox_KDC.SelectedItem = kdc;
                    }
                }
            }
           
            // Same matching for the config file list.
            if (knownKerberosConfigFiles != null)
            {
                foreach (string config in knownKerberosConfigFiles)
                {
                    if (string.Equals(config, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile) ||
                        (string.IsNullOrEmpty(config) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile)))
                    {
                        ComboBox_ConfigFile.SelectedItem = config;
                    }
                }
            }        
        }      
        /// <summary>
        /// Copies the personal-store aliases into the bound collection. If the store returns none,
        /// the count stays zero and the next call queries the store again.
        /// </summary>
        private void ReadSmartCardAliases()
        {
            // Aliases are read from the personal store only once. Later calls keep the first list
            // even if cards are added or removed.
            if (smartCardAliases.Count == 0)
            {
                IList<CertificateWrapper> availablePersonalAliases = CertificateUtil.GetPersonalAliasesFromStore();
                foreach (CertificateWrapper eachAlias in availablePersonalAliases)
                {
                    smartCardAliases.Add(eachAlias);
                }
            }
        }

        /// <summary>
        /// Order matches the list built in InitializeControlValues: user name and password, SSL
        /// certificate, smart card, Kerberos, then Windows integrated.
        /// </summary>
        private IList<string> GetAuthenticationTypes()
        {
            return new List<string>
                {
                    AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE,
                    AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE,
                    AuthenticationUIResources.SMART_CARD_AUTH_TYPE, 
                    AuthenticationUIResources.KERBEROS_AUTH_TYPE,
                    AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE
                };
        }
        /// <summary>
        /// Validates first, then compares the KDC text with the client's current KDC, treating null
        /// as empty.
        /// </summary>
        private void OnKDCChanged(object sender, RoutedEventArgs e)
        {
            ValidateUserInputs();

            String newKDC = ComboBox_KDC.Text;
            if (newKDC == null)
            {
                newKDC = string.Empty;
            }

            String previousKDC = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC;
            if (previousKDC == null)
            {
                previousKDC = string.Empty;
            }

            // For example, a current KDC of null and an empty text count as equal, so the flag is
            // left unchanged.
            if (!string.Equals(newKDC, previousKDC))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Same steps as OnKDCChanged, applied to the realm.
        /// </summary>
        private void OnRealmChanged(object sender, RoutedEventArgs e)
        {
            ValidateUserInputs();

            String newRealm = ComboBox_Realm.Text;
            if (newRealm == null)
            {
                newRealm = string.Empty;
            }

            String previousRealm = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm;
            if (previousRealm == null)
            {
                previousRealm = string.Empty;
            }
            
            // Any real difference, including a change of case, sets the flag, which is never
            // cleared here.
            if (!string.Equals(newRealm, previousRealm))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Raised every time the Kerberos panel is expanded, whether or not any value has changed.
        /// </summary>
        private void Panel_Kerberos_OnExpanded(Object sender, RoutedEventArgs e)
        {
            // Opening the Kerberos panel is reported through the error event so the host can show
            // that a restart is required. It does not mean the input is invalid.
            RepositoryConnectionPageError(AuthenticationUIResources.RESTART_NEEDED_MESSAGE, RepositoryConnectionPageErrorID.KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED);
        }
    }
}
