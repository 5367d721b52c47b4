/*
 * Collects the settings for one repository connection (URI, display alias, authentication type
 * with user and password, certificate file or smart-card alias, auto-login, saved password and
 * timeout) and tells listeners whether they form a usable entry. The constructor, TeamRepository
 * and InitialURI all fill the drop-downs from remembered preference lists through
 * InitializeControlValues, and InitializeFromExistingConnectionInfo fills the controls from a
 * given info object. Input handlers set "entered" or "selected" flags and then call
 * ValidateUserInputs, which raises one of three events: Error with a message and ID, Set when
 * every required input is present and valid, or Unset when something required is missing. Reading
 * NewConnectionInfo copies the control values into one shared connection-info object and writes
 * the non-blank URI, user ID, certificate location and alias back to the preferences.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.io ;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.process.ui.authentication
{
	public partial class RepositoryConnectionPage:UserControl
	{
	
		/// <summary>
		/// Raised with a message and an ID when the URI, its host part or the timeout is invalid,
		/// or when a user ID is erased after it was entered.
		/// </summary>
		public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageErrorEvent;
		/// <summary>
		/// Raised when ValidateUserInputs finds every required input present and valid; its args
		/// carry REPSITORY_EXISTS when the URI names a repository the client already knows and
		/// differs from the one loaded.
		/// </summary>
		public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageSetEvent;
		/// <summary>
		/// Raised when a required input is missing, and also by the timeout handler when the
		/// timeout does not parse as an integer.
		/// </summary>
		public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageUnsetEvent;

		/// <summary>
		/// Assigned only through TeamRepository; InitializeControlValues(true) reads its
		/// ConnectionInfo throughout, so that path relies on it being set.
		/// </summary>
		private ITeamRepository repository;
        /// <summary>
        /// Source of the remembered URIs, user IDs, host names and certificate stores shown in the
        /// drop-downs, and the place NewConnectionInfo writes new ones to.
        /// </summary>
        private RepositoryConnectionPagePreferencesManager prefsManager = new RepositoryConnectionPagePreferencesManager();
		/// <summary>
		/// A single instance reused by every read of NewConnectionInfo, so each read overwrites the
		/// fields of the object handed out by earlier reads.
		/// </summary>
		private readonly TeamRepositoryConnectionInfo connectionInfo;
		/// <summary>
		/// These lists are bound as ItemsSource of their combo boxes; InitializeControlValues
		/// fetches fresh ones each time it runs.
		/// </summary>
		private List<string> knownRepositoryURIs;
		private List<string> knownRepositoryUserIDs;
		private List<string> knownCertificateLocations;
		private List<string> knownHostNames;
        /// <summary>
        /// Filled by ReadSmartCardAliases only while empty, so the certificate store is read at
        /// most once per page once it has yielded any item.
        /// </summary>
        private WorkerThreadObservableCollection<CertificateWrapper> smartCardAliases = new WorkerThreadObservableCollection<CertificateWrapper>();

        /// <summary>
        /// The text-changed handlers validate only after the field was entered once or loaded data
        /// set the flag, so typing into an untouched field raises no events.
        /// </summary>
        private bool isUriEntered = false;
        private bool isUserEntered = false;
        private const string CertificateLocationFileAcceptTypes = "Certificate files (*.p12)|*.p12";
		/// <summary>
		/// ValidateUserInputs reads these two flags to decide whether smart-card or certificate
		/// authentication is complete.
		/// </summary>
		private bool isAliasSelected = false;
		private bool isCerticateStoreSelected = false;
		/// <summary>
		/// URIs get this trailing separator before they are stored, and defaults are compared both
		/// with and without it.
		/// </summary>
		private string SLASH_SEPARATOR = "/";
		private string HTTPS=AuthenticationUIResources.HTTPS;
		/// <summary>
		/// Once true, edits to the URI no longer overwrite the alias box with the parsed host name.
		/// </summary>
		private bool isHostNameChanged = false;
		/// <summary>
		/// The editable text box inside ComboBox_Uri, available only after the combo box template
		/// has loaded.
		/// </summary>
		private TextBox uriTextBox;
		/// <summary>
		/// Starts true, unlike the other input flags, so timeout edits are checked from the first
		/// keystroke.
		/// </summary>
		private bool isConnectionTimeoutEntered = true;
		private bool propertiesExist;
		/// <summary>
		/// The URI loaded from the repository; the "already exists" checks skip a URI equal to it,
		/// so reopening an existing entry is not reported as a duplicate.
		/// </summary>
		private string oldRepositoryURI;

		/// <summary>
		/// Builds the connection-info object before InitializeComponent, reads smart-card aliases,
		/// hooks text-change handlers once the templates load, and ends by showing blank defaults
		/// with username/password selected.
		/// </summary>
		public RepositoryConnectionPage()
		{
			this.connectionInfo = new TeamRepositoryConnectionInfo();
			InitializeComponent();
			this.ReadSmartCardAliases();
			// InitializeControlValues(false) at the end replaces this list with a new one holding
			// the same three entries.
			this.ComboBox_AuthType.ItemsSource = this.GetAuthenticationTypes();
			this.ComboBox_Uri.Focus();
			// An editable ComboBox offers no text-changed event of its own, so the handler goes on
			// its template's PART_EditableTextBox, which exists only after Loaded; if the part is
			// not found no handler is hooked.
			this.ComboBox_Uri.Loaded += (e,o)=>{ uriTextBox = ComboBox_Uri.Template.FindName("PART_EditableTextBox", ComboBox_Uri) as TextBox;
			if(uriTextBox != null){uriTextBox.TextChanged += new TextChangedEventHandler(OnURITextChanged);}};
			this.ComboBox_UserID.Loaded += (e,o)=>{TextBox uidTextBox = ComboBox_UserID.Template.FindName("PART_EditableTextBox", ComboBox_UserID) as TextBox;
			if(uidTextBox != null){uidTextBox.TextChanged += new TextChangedEventHandler(OnUserTextChanged);}};
			// Same hook for the certificate location box, so each keystroke updates
			// isCerticateStoreSelected and revalidates.
			this.ComboBox_CertificateLocation.Loaded += (e,o)=>{TextBox uidTextBox = ComboBox_CertificateLocation.Template.FindName("PART_EditableTextBox", ComboBox_CertificateLocation) as TextBox;
			if(uidTextBox != null){uidTextBox.TextChanged += new TextChangedEventHandler(ComboBox_CertificateLocation_OnTextInput);}};

			this.InitializeControlValues(false);
		}

		/// <summary>
		/// With true, shows the stored repository's values and selects them in the lists; with
		/// false, shows lists that start with a blank entry, a 480 timeout and username/password.
		/// Both paths append the two default URIs when absent.
		/// </summary>
		private void InitializeControlValues(bool repositoryPropertiesExist)
		{
            this.propertiesExist = repositoryPropertiesExist;

			if (this.propertiesExist)
			{
				// A default URI is appended only when neither it nor its slash-terminated form is
				// listed; for a default "abc", a list already holding "abc/" gets nothing added.
				this.knownRepositoryURIs = this.prefsManager.GetURIs();
				string default1 = AuthenticationUIResources.DEFAULT_URI1;
				string default1LastCharEdit = default1;
				
				if(!default1.EndsWith(SLASH_SEPARATOR))
				{
					default1LastCharEdit = default1 + SLASH_SEPARATOR;
				}
				
				string default2 = AuthenticationUIResources.DEFAULT_URI2;
				string default2LastCharEdit = default2;
				
				if(!default2.EndsWith(SLASH_SEPARATOR))
				{
					default2LastCharEdit = default2 + SLASH_SEPARATOR;
				}

				if (!this.knownRepositoryURIs.Contains(default1) && !this.knownRepositoryURIs.Contains(default1LastCharEdit))
				{
					this.knownRepositoryURIs.Add(default1);
				}

				if (!this.knownRepositoryURIs.Contains(default2) && !this.knownRepositoryURIs.Contains(default2LastCharEdit))
				{
					this.knownRepositoryURIs.Add(default2);
				}

				this.ComboBox_Uri.ItemsSource = this.knownRepositoryURIs;
				// AddIfNotThere appends the current URI or moves it to the end, so SelectedItem
				// can find a matching item; an empty URI appends an empty string.
				this.AddIfNotThere(this.knownRepositoryURIs, this.repository.ConnectionInfo.RepositoryURI);
				this.ComboBox_Uri.SelectedItem = this.repository.ConnectionInfo.RepositoryURI;
				// Remembered so RepositoryConnectionPageSet and Unset do not flag the repository's
				// own URI as already existing.
				this.oldRepositoryURI = this.repository.ConnectionInfo.RepositoryURI;
                this.ComboBox_Uri.Focus();
				
				this.knownHostNames = this.prefsManager.GetHostNames();
				this.AddIfNotThere(this.knownHostNames, this.repository.ConnectionInfo.Name);
				this.ComboBox_uriAlias.ItemsSource = this.knownHostNames;

				// An empty or missing alias selects the empty string that AddIfNotThere appended
				// above.
				if (!string.IsNullOrEmpty(this.repository.ConnectionInfo.Name))
				{
					this.ComboBox_uriAlias.SelectedItem = this.repository.ConnectionInfo.Name;
				}
				else
				{
					this.ComboBox_uriAlias.SelectedItem = string.Empty;
				}

				// Any auth type other than CERTIFICATE or SMARTCARD is shown as username/password.
				if (this.repository.ConnectionInfo.AuthType == TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE)
				{
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
				}
				else if (this.repository.ConnectionInfo.AuthType == TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD)
				{
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
				}
				else
				{
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
				}

				this.CheckBox_Autologin.IsChecked = this.repository.ConnectionInfo.AutoLogin;
				this.CheckBox_RememberPwd.IsChecked = this.repository.ConnectionInfo.SavePassword;

				// A null store or user-ID list leaves that combo box's previous ItemsSource in
				// place.
				this.knownCertificateLocations = this.prefsManager.GetCertificateStores();

				if (this.knownCertificateLocations != null)
				{
					this.ComboBox_CertificateLocation.ItemsSource = this.knownCertificateLocations;
				}

				this.knownRepositoryUserIDs = this.prefsManager.GetUserIds();

				if (this.knownRepositoryUserIDs != null)
				{
					this.ComboBox_UserID.ItemsSource = this.knownRepositoryUserIDs;
				}

				// Only the fields of the repository's own auth type are loaded, and that type's
				// flag is set so ValidateUserInputs treats it as complete.
				if (this.repository.ConnectionInfo.AuthType == TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE)
				{
					this.AddIfNotThere(this.knownCertificateLocations, this.repository.ConnectionInfo.CertificateLocation);
					this.ComboBox_CertificateLocation.SelectedItem = this.repository.ConnectionInfo.CertificateLocation;
					this.isCerticateStoreSelected = true;

					// Passwords are copied into the boxes only when SavePassword is on and a value
					// is stored.
					if (this.repository.ConnectionInfo.SavePassword)
					{
						if (this.repository.ConnectionInfo.CertificatePassword != null)
						{
							this.TextBox_CertificatePassword.Password = this.repository.ConnectionInfo.CertificatePassword;
						}
					}
				}
				else if (this.repository.ConnectionInfo.AuthType == TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD)
				{
					// The saved alias is matched against DisplayName and the first match is
					// selected; with no match a warning is shown and the alias counts as not
					// selected.
					ReadSmartCardAliases();
					this.ListBox_SmartCardAliases.ItemsSource = this.smartCardAliases;
					if (!string.IsNullOrEmpty(this.repository.ConnectionInfo.SmartCardAlias))
					{
						int index = -1;

						for (int i = 0; i < this.smartCardAliases.Count; i++)
						{
							if (this.repository.ConnectionInfo.SmartCardAlias == this.smartCardAliases[i].DisplayName)
							{
								index = i;
								break;
							}
						}

						if (index >= 0)
						{
							this.ListBox_SmartCardAliases.SelectedIndex = index;
							this.isAliasSelected = true;
						}
						else
						{
							MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, string.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, this.repository.ConnectionInfo.SmartCardAlias));
							this.isAliasSelected = false;
						}
					}
					else
					{
						this.isAliasSelected = false;
					}
				}
				else
				{
					this.AddIfNotThere(this.knownRepositoryUserIDs, this.repository.ConnectionInfo.UserName);
					this.ComboBox_UserID.SelectedItem = this.repository.ConnectionInfo.UserName;
					this.isUserEntered = true;

					if (this.repository.ConnectionInfo.SavePassword)
					{
						if (this.repository.ConnectionInfo.Password != null)
						{
							this.TextBox_Password.Password = this.repository.ConnectionInfo.Password;
						}
					}
				}
				this.TextBox_connTimeout.Text=this.repository.ConnectionInfo.ConnectionTimeout.ToString();
			}
			else
			{
				// Default timeout for a new entry, inside the 0 to 9999 range ValidateUserInputs
				// accepts.
				this.TextBox_connTimeout.Text="480";
				this.knownRepositoryURIs = this.prefsManager.GetURIs();
				string default1 = AuthenticationUIResources.DEFAULT_URI1;
				string default1LastCharEdit = default1;
				
				if(!default1.EndsWith(SLASH_SEPARATOR))
				{
					default1LastCharEdit = default1 + SLASH_SEPARATOR;
				}
				
				string default2 = AuthenticationUIResources.DEFAULT_URI2;
				string default2LastCharEdit = default2;
				
				if(!default2.EndsWith(SLASH_SEPARATOR))
				{
					default2LastCharEdit = default2 + SLASH_SEPARATOR;
				}

				if (!this.knownRepositoryURIs.Contains(default1) && !this.knownRepositoryURIs.Contains(default1LastCharEdit))
				{
					this.knownRepositoryURIs.Add(default1);
				}

				if (!this.knownRepositoryURIs.Contains(default2) && !this.knownRepositoryURIs.Contains(default2LastCharEdit))
				{
					this.knownRepositoryURIs.Add(default2);
				}

				this.knownRepositoryUserIDs = this.prefsManager.GetUserIds();
				this.knownHostNames = this.prefsManager.GetHostNames();
				this.knownCertificateLocations = this.prefsManager.GetCertificateStores();

				// Each list gets an empty first item, giving a blank choice in every drop-down.
				this.knownRepositoryURIs.Insert(0, "");
				this.knownRepositoryUserIDs.Insert(0, "");
				this.knownHostNames.Insert(0, "");
				this.knownCertificateLocations.Insert(0, "");

				this.ComboBox_Uri.ItemsSource = this.knownRepositoryURIs;
				this.ComboBox_UserID.ItemsSource = this.knownRepositoryUserIDs;
				this.ComboBox_uriAlias.ItemsSource = this.knownHostNames;
				this.ComboBox_CertificateLocation.ItemsSource = this.knownCertificateLocations;

				// Rebuilt with the same order as GetAuthenticationTypes, so the username/password
				// item selected below is found.
				this.ComboBox_AuthType.ItemsSource = new List<string>()
				{
					AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE,
					AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE,
					AuthenticationUIResources.SMART_CARD_AUTH_TYPE
				};

				this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
			}
		}

		/// <summary>
		/// Reading this property has side effects: it copies all control values into the shared
		/// connectionInfo and writes the non-blank URI, user ID, certificate location and alias to
		/// the preferences.
		/// </summary>
		public TeamRepositoryConnectionInfo NewConnectionInfo
		{
			get
			{
				// Get from controls and set connection info
				this.connectionInfo.RepositoryURI = this.ComboBox_Uri.Text.Trim();
				// A URI typed as " abc " is trimmed to "abc", stored as "abc/" and remembered; a
				// failed preferences write is only traced as a warning, so the read still returns.
				if(!string.IsNullOrEmpty(connectionInfo.RepositoryURI)&&(connectionInfo.RepositoryURI.Trim().Length!=0))
				{
					if(!connectionInfo.RepositoryURI.EndsWith(SLASH_SEPARATOR))
					{
						connectionInfo.RepositoryURI=connectionInfo.RepositoryURI+SLASH_SEPARATOR;
					}
					try
					{
						this.prefsManager.StoreURI(connectionInfo.RepositoryURI);
					}
					catch (TeamFoundationException e)
					{
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception writing URI to preferences file: {0}", e.ToString()));
					}
				}

				// Maps the displayed text back to an enum; any text that is neither certificate
				// nor smart card becomes STANDARD.
				string authType = this.ComboBox_AuthType.Text;

				if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(authType))
				{
					this.connectionInfo.AuthType = TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE;
				}
				else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(authType))
				{
					this.connectionInfo.AuthType = TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD;
				}
				else
				{
					this.connectionInfo.AuthType = TeamRepositoryConnectionInfo.AuthenticationType.STANDARD;
				}

				// Only the active type's fields are written; fields of other types keep whatever
				// this shared object held before.
				switch (this.connectionInfo.AuthType)
				{
					case TeamRepositoryConnectionInfo.AuthenticationType.STANDARD:
						this.connectionInfo.UserName = this.ComboBox_UserID.Text;
						if(!string.IsNullOrEmpty(connectionInfo.UserName)&&(connectionInfo.UserName.Trim().Length!=0))
						{
							try
							{
								this.prefsManager.StoreUserId(connectionInfo.UserName);
							}
							catch (Exception e)
							{
								RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception writing user ID to preferences file: {0}", e.ToString()));
							}
						}
						this.connectionInfo.Password = this.TextBox_Password.Password;
						break;

					case TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE:
						this.connectionInfo.CertificateLocation = this.ComboBox_CertificateLocation.Text;
						try
						{
							if (!string.IsNullOrEmpty(connectionInfo.CertificateLocation)&&(connectionInfo.CertificateLocation.Trim().Length!=0))
							{
								this.prefsManager.StoreCertificateStore(connectionInfo.CertificateLocation);
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception writing certificate to preferences file: {0}", e.ToString()));
						}
						this.connectionInfo.CertificatePassword = this.TextBox_CertificatePassword.Password;
						break;

					case TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD:
                        // Stores the FriendlyName of the selected certificate as the alias; Set is
                        // raised only while isAliasSelected is true.
                        CertificateWrapper item = this.ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                        this.connectionInfo.SmartCardAlias = item.Certificate.FriendlyName;
						break;
				}
				

				this.connectionInfo.Name = this.ComboBox_uriAlias.Text;
				if(!string.IsNullOrEmpty(connectionInfo.Name)&&(connectionInfo.Name.Trim().Length!=0))
				{
					try
					{
						this.prefsManager.StoreHostName(connectionInfo.Name);
					}
					catch (Exception e)
					{
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception writing host name to preferences file: {0}", e.ToString()));
					}
				}
				// IsChecked is a nullable bool; the cast expects both checkboxes to hold true or
				// false.
				this.connectionInfo.SavePassword = (bool)this.CheckBox_RememberPwd.IsChecked;
				this.connectionInfo.AutoLogin = (bool)this.CheckBox_Autologin.IsChecked;
				// Text that doesn't parse gives 0: "abc" raises FormatException and "99999999999"
				// raises OverflowException, both yielding 0, while "-5" parses and is kept as -5.
				try
				{
					this.connectionInfo.ConnectionTimeout=int.Parse(TextBox_connTimeout.Text);
				}
				catch(FormatException)
				{
					this.connectionInfo.ConnectionTimeout = 0;
				}
				catch(OverflowException)
				{
					this.connectionInfo.ConnectionTimeout = 0;
				}
				return this.connectionInfo;
			}
		}

		/// <summary>
		/// A non-null repository fills the controls from its settings; null resets them to blank
		/// defaults.
		/// </summary>
		public ITeamRepository TeamRepository
		{
			set
			{
				this.repository = value;
				if (this.repository != null)
				{
					this.InitializeControlValues(true);
				}
				else
				{
					this.InitializeControlValues(false);
				}
			}
		}

		/// <summary>
		/// Resets to blank defaults first, then sets the URI text, which fires OnURITextChanged and
		/// can fill the alias with the parsed host.
		/// </summary>
		public string InitialURI
		{
			set
			{
				this.InitializeControlValues(false);
				this.ComboBox_Uri.Text = value;
			}
		}

		/// <summary>
		/// Marks the URI as entered so later edits revalidate, then reports a parse error or runs
		/// the full validation; an empty URI goes to ValidateUserInputs, which raises Unset.
		/// </summary>
		private void OnURIEntered(object sender, RoutedEventArgs e)
		{
			isUriEntered = true;
			string repositoryURIString = this.ComboBox_Uri.Text;
			if (!string.IsNullOrEmpty(repositoryURIString))
			{
				string hostName = "";
				int port = 0;
				// The parser returns the host and port through out parameters; results other than
				// the three checked here raise no event.
				RepositoryParseResult parseResult = RepositoryUtils.ParseRepositoryURI(repositoryURIString, out hostName, out port);
				if (parseResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_SUCCESS)
				{
					this.ValidateUserInputs();
				}
				else if (parseResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_URI)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
				}
				else if (parseResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_HOST_PART)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
				}
			}
			else
			{
				this.ValidateUserInputs();
			}
		}

		private void OnUserEntered(object sender, RoutedEventArgs e)
		{
			isUserEntered = true;
			this.ValidateUserInputs();
		}

		/// <summary>
		/// Checks only that the timeout parses; a parse failure raises Unset rather than Error, and
		/// the range check is left to ValidateUserInputs.
		/// </summary>
		private void OnConnectionTimeoutEntered(object sender, RoutedEventArgs e)
		{
			isConnectionTimeoutEntered=true;
			try{
				int.Parse(TextBox_connTimeout.Text);
				this.ValidateUserInputs();}
			catch(FormatException)
			{this.RepositoryConnectionPageUnset();}
			catch(OverflowException)
			{this.RepositoryConnectionPageUnset();}
		}

		/// <summary>
		/// First fills the alias from the URI's host, then validates only once the URI has been
		/// entered.
		/// </summary>
		private void OnURITextChanged(object sender, TextChangedEventArgs e)
		{
			string repositoryURIString = this.ComboBox_Uri.Text;
			if (!string.IsNullOrEmpty(repositoryURIString))
			{
				string hostName;
				int port;
				RepositoryParseResult parseURIResult = RepositoryUtils.ParseRepositoryURI(repositoryURIString, out hostName, out port);

				// Automatically populate alias unless the user has changed it
				if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_SUCCESS)
				{
					// The alias follows the URI's host while it is empty or the user has not
					// changed it.
					if(string.IsNullOrEmpty(this.ComboBox_uriAlias.Text) || !this.isHostNameChanged)
					{
						this.ComboBox_uriAlias.Text = hostName;
					}
				}
			}

			// The URI is parsed a second time here, even when empty, so the error checks cover
			// every change after the first entry.
			if (isUriEntered)
			{
				string hostName;
				int port;
				RepositoryParseResult parseURIResult = RepositoryUtils.ParseRepositoryURI(this.ComboBox_Uri.Text, out hostName, out port);
				if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_URI)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
				}
				else if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_HOST_PART)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
				}
				else
				{
					this.ValidateUserInputs();
				}
			}
		}

		/// <summary>
		/// Erasing the user ID after it was entered raises INVALID_USER, with the alias text placed
		/// in the message.
		/// </summary>
		private void OnUserTextChanged(object sender, TextChangedEventArgs e)
		{
			if (isUserEntered)
			{
				if (string.IsNullOrEmpty(this.ComboBox_UserID.Text))
				{
                    string hostName = this.ComboBox_uriAlias.Text;
					this.RepositoryConnectionPageError(string.Format(AuthenticationUIResources.USER_ID_REQUIRED, hostName), RepositoryConnectionPageErrorID.INVALID_USER);
				}
				else
				{
					this.ValidateUserInputs();
				}
			}
		}

		/// <summary>
		/// Whitespace-only text counts as no certificate location.
		/// </summary>
		private void OnCertificateLocationEntered(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(this.ComboBox_CertificateLocation.Text) && this.ComboBox_CertificateLocation.Text.Trim().Length > 0)
			{
				isCerticateStoreSelected = true;
			}
			else
			{
				isCerticateStoreSelected = false;
			}
			this.ValidateUserInputs();
		}
		/// <summary>
		/// Validates every timeout change; a negative value raises INVALID_TIMEOUT, and
		/// ValidateUserInputs then raises it again for -1 unless a missing input makes it raise
		/// Unset instead.
		/// </summary>
		private void OnConnectionTimeoutChanged(object sender, TextChangedEventArgs e)
		{
			if(isConnectionTimeoutEntered)
			{
				try
				{
					int connTimeout = int.Parse(TextBox_connTimeout.Text);
					if(connTimeout<0)
					{
						this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
					}
					this.ValidateUserInputs();
				}
				catch(FormatException)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
				}
				catch(OverflowException)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
				}
			}
		}
		/// <summary>
		/// Checks inputs in order (URI present, timeout present, auth-specific input, URI parse,
		/// timeout range) and ends by raising exactly one of Unset, Error or Set. For example,
		/// timeout "10000" raises INVALID_TIMEOUT while "0" raises Set.
		/// </summary>
		private void ValidateUserInputs()
		{
			bool aUriEntered = !string.IsNullOrEmpty(this.ComboBox_Uri.Text);
			// Whenever the URI is empty this is false, so an empty URI always ends in Unset.
			bool aConnTimeoutEntered = aUriEntered && !string.IsNullOrEmpty(this.TextBox_connTimeout.Text);

			bool aAuthInfoEntered = aConnTimeoutEntered;
			if (aConnTimeoutEntered)
			{
				string authType = this.ComboBox_AuthType.SelectedValue as string;
				if (authType.Equals(AuthenticationUIResources.SMART_CARD_AUTH_TYPE))
				{
					if (!this.isAliasSelected)
					{
						aAuthInfoEntered = false;
					}
				}
				else if (authType.Equals(AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE))
				{
					
                    // Certificate authentication needs both the selected flag and a location that
                    // is not blank.
                    if (!this.isCerticateStoreSelected || string.IsNullOrEmpty(this.ComboBox_CertificateLocation.Text) || (!string.IsNullOrEmpty(this.ComboBox_CertificateLocation.Text) && this.ComboBox_CertificateLocation.Text.Trim().Length == 0))
					{
						aAuthInfoEntered = false;
					}
				}
				else
				{
					// Username/password authentication needs a user ID that is not blank; the
					// password may be empty.
					if (string.IsNullOrEmpty(this.ComboBox_UserID.Text) || (this.ComboBox_UserID.Text.Trim().Length == 0))
					{
						aAuthInfoEntered = false;
					}
				}
			}

			if (!aAuthInfoEntered)
			{
				this.RepositoryConnectionPageUnset();
			}
			else
			{
				RepositoryParseResult parseURIResult = RepositoryParseResult.REPOSITORY_PARSE_RESULT_SUCCESS;

				// A hidden URI box counts as a successful parse.
				if (this.ComboBox_Uri.Visibility == Visibility.Visible)
				{
					// We only parse the URI if we know it may have been changed by the user
					string hostName;
					int port;
					parseURIResult = RepositoryUtils.ParseRepositoryURI(this.ComboBox_Uri.Text, out hostName, out port);
				}

				if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_URI)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
				}
				else if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_HOST_PART)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
				}
				else if (aConnTimeoutEntered)
				{
					try
					{
						int connTimeout = int.Parse(TextBox_connTimeout.Text);
						// Accepts 0 through 9999 inclusive.
						if(connTimeout>=0 && connTimeout <= 9999)
						{
						this.RepositoryConnectionPageSet();
						}
						else
						{
							this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
						}
					}
					catch(FormatException)
					{
						this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
					}
					catch(OverflowException)
					{
						this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT,RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
					}
				}
			}
		}

		/// <summary>
		/// Raised only when someone has subscribed.
		/// </summary>
		private void RepositoryConnectionPageError(string error, RepositoryConnectionPageErrorID errorID)
		{
			if (this.RepositoryConnectionPageErrorEvent != null)
			{
				this.RepositoryConnectionPageErrorEvent(this, new RepositoryConnectionPageEventArgs(error, errorID));
			}
		}

		/// <summary>
		/// Looks up the typed URI in the default client; when it is found and differs from
		/// oldRepositoryURI by an exact string comparison, the event carries REPSITORY_EXISTS, and
		/// otherwise it carries empty default args.
		/// </summary>
		private void RepositoryConnectionPageSet()
		{
			ITeamRepository tempRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
			RepositoryConnectionPageEventArgs repositoryConnectionPageEventArgs = new RepositoryConnectionPageEventArgs();
			if(tempRepository!=null && !string.IsNullOrEmpty(ComboBox_Uri.Text) && !ComboBox_Uri.Text.Equals(this.oldRepositoryURI))
			{
				repositoryConnectionPageEventArgs.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
				repositoryConnectionPageEventArgs.message = AuthenticationUIResources.REPOSITORY_EXISTS;
			}
			if (this.RepositoryConnectionPageSetEvent != null)
			{
				this.RepositoryConnectionPageSetEvent(this, repositoryConnectionPageEventArgs);
			}

		}

		/// <summary>
		/// Carries the same exists marker as Set, but the lookup runs only for a non-empty URI
		/// different from oldRepositoryURI.
		/// </summary>
		private void RepositoryConnectionPageUnset()
		{
			RepositoryConnectionPageEventArgs repositoryConnectionPageEventArgs = new RepositoryConnectionPageEventArgs();
			if(!string.IsNullOrEmpty(ComboBox_Uri.Text)&&!ComboBox_Uri.Text.Equals(this.oldRepositoryURI))
			{
				ITeamRepository tempRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
				if (tempRepository != null)
				{
					repositoryConnectionPageEventArgs.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
					repositoryConnectionPageEventArgs.message = AuthenticationUIResources.REPOSITORY_EXISTS;
				}
			}
			if (this.RepositoryConnectionPageUnsetEvent != null)
			{
				this.RepositoryConnectionPageUnsetEvent(this, repositoryConnectionPageEventArgs);
			}
		}

		/// <summary>
		/// Marks the alias as user-chosen when the URI is invalid or its host differs from the
		/// alias text; nothing here sets the flag back to false.
		/// </summary>
		private void OnHostNameEntered(object sender, RoutedEventArgs e)
		{
            // We only parse the URI if there is user input
			if (this.ComboBox_Uri.Visibility == Visibility.Visible)
			{
				string hostName;
				int port;
				RepositoryParseResult parseURIResult = RepositoryUtils.ParseRepositoryURI(this.ComboBox_Uri.Text, out hostName, out port);
			
				if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_URI)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                    this.isHostNameChanged = true;
				}
				else if (parseURIResult == RepositoryParseResult.REPOSITORY_PARSE_RESULT_INVALID_HOST_PART)
				{
					this.RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                    this.isHostNameChanged = true;
				}
				else
				{
					if (!hostName.Equals(this.ComboBox_uriAlias.Text))
					{
						this.isHostNameChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// Fills the controls from the given info, sets the input flags from what was filled, and
		/// validates once at the end so listeners get a single result.
		/// </summary>
		public void InitializeFromExistingConnectionInfo(TeamRepositoryConnectionInfo teamRepositoryConnectionInfo)
		{
			this.ComboBox_Uri.Text = teamRepositoryConnectionInfo.RepositoryURI;
			if (!string.IsNullOrEmpty(this.ComboBox_Uri.Text))
			{
				isUriEntered = true;
			}

			// Set after the URI, so the stored name replaces any host name the URI text change put
			// into the alias box.
			this.ComboBox_uriAlias.Text = teamRepositoryConnectionInfo.Name;

			switch (teamRepositoryConnectionInfo.AuthType)
			{
				case TeamRepositoryConnectionInfo.AuthenticationType.STANDARD:
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
					this.ComboBox_UserID.Text = teamRepositoryConnectionInfo.UserName;
					if (!string.IsNullOrEmpty(this.ComboBox_UserID.Text))
					{
						isUserEntered = true;
					}
					else
					{
						isUserEntered = false;
					}
					this.TextBox_Password.Password = teamRepositoryConnectionInfo.Password;
					break;

				case TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE:
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
					this.ComboBox_CertificateLocation.Text = teamRepositoryConnectionInfo.CertificateLocation;
					if (!string.IsNullOrEmpty(this.ComboBox_CertificateLocation.Text))
					{
						isCerticateStoreSelected = true;
					}
					else
					{
						isCerticateStoreSelected = false;
					}
					this.TextBox_CertificatePassword.Password = teamRepositoryConnectionInfo.CertificatePassword;
					break;

				case TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD:
					this.ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
					ReadSmartCardAliases();
					this.ListBox_SmartCardAliases.ItemsSource = this.smartCardAliases;
					// With an empty saved alias, isAliasSelected keeps its previous value.
					if (!string.IsNullOrEmpty(teamRepositoryConnectionInfo.SmartCardAlias))
					{
						int index = -1;

						for (int i = 0; i < this.smartCardAliases.Count; i++)
						{
							if (teamRepositoryConnectionInfo.SmartCardAlias == this.smartCardAliases[i].DisplayName)
							{
								index = i;
								break;
							}
						}

						if (index >= 0)
						{
							this.ListBox_SmartCardAliases.SelectedIndex = index;
							this.isAliasSelected = true;
						}
						else
						{
							MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, string.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, teamRepositoryConnectionInfo.SmartCardAlias));
							this.isAliasSelected = false;
						}
					}
					break;
			}

			this.CheckBox_Autologin.IsChecked = teamRepositoryConnectionInfo.AutoLogin;
			this.CheckBox_RememberPwd.IsChecked = teamRepositoryConnectionInfo.SavePassword;
			// Setting the timeout text also fires OnConnectionTimeoutChanged, since its flag
			// starts true.
			this.TextBox_connTimeout.Text=teamRepositoryConnectionInfo.ConnectionTimeout.ToString();

			this.ValidateUserInputs();
		}

		/// <summary>
		/// Selecting the whole password on focus lets typing replace it.
		/// </summary>
		private void OnPasswordBoxGotFocus(object sender, RoutedEventArgs e)
		{
			this.TextBox_Password.SelectAll();
		}

		/// <summary>
		/// Appends str or moves it to the end by ordinal equality: [a,b,c] with "a" becomes
		/// [b,c,a], and with "d" becomes [a,b,c,d]; null or empty appends an empty string even if
		/// one is already listed.
		/// </summary>
		private void AddIfNotThere(List<string> list, string str)
		{
			bool isStrInList = false;
			string s = null;

			if (string.IsNullOrEmpty(str))
			{
				list.Add(string.Empty);
				return;
			}

			foreach (string temp in list)
			{
				if (str.Equals(temp))
				{
					isStrInList = true;
					s = temp;
					break;
				}
			}

			if (!isStrInList)
			{
				list.Add(str);
			}
			else
			{// If the entry already exists, then move it to the end of list
				// Remove drops only the first equal entry, so any later duplicates stay.
				list.Remove(s);
				list.Add(str);
			}
		}

		/// <summary>
		/// Offers .p12 files only and requires that the file exist; the chosen path goes through
		/// ResilientPath before it is shown. Validation runs even when the dialog is cancelled.
		/// </summary>
		private void Button_Browse_OnClick(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog browse = new System.Windows.Forms.OpenFileDialog();
			browse.Title = AuthenticationUIResources.BROWSE_CERTIFICATE_STORE_TITLE;
			browse.Filter = CertificateLocationFileAcceptTypes;
			browse.CheckFileExists = true;

            if (browse.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
				string filePath = ResilientPath.GetResilientPath(browse.FileName);
				this.ComboBox_CertificateLocation.Text = filePath;
				isCerticateStoreSelected = true;
            }
			this.ValidateUserInputs();
		}

		/// <summary>
		/// Runs on every keystroke with the same blank rule as OnCertificateLocationEntered.
		/// </summary>
		private void ComboBox_CertificateLocation_OnTextInput(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (!string.IsNullOrEmpty(this.ComboBox_CertificateLocation.Text) && this.ComboBox_CertificateLocation.Text.Trim().Length > 0)
			{
				this.isCerticateStoreSelected = true;
			}
			else
			{
				this.isCerticateStoreSelected = false;
			}

			this.ValidateUserInputs();
		}

		/// <summary>
		/// Any selection marks the alias as chosen; clearing the selection unmarks it, and both
		/// cases revalidate.
		/// </summary>
		private void ListBox_SmartCardAliases_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			CertificateWrapper selectedItem = this.ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;

			if (selectedItem != null)
			{
				this.isAliasSelected = true;
				this.ValidateUserInputs();
			}
			else
			{
				this.isAliasSelected = false;
				this.ValidateUserInputs();
			}
		}

		/// <summary>
		/// Shows only the panel for the selected type; Hidden keeps each panel's layout space.
		/// Smart-card aliases are read when that type is first chosen.
		/// </summary>
		private void ChangedAuthenticationType(object sender, SelectionChangedEventArgs e)
		{
			string selectedValue = (string)this.ComboBox_AuthType.SelectedValue;
			if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(selectedValue))
			{
				this.Grid_UserName_Password.Visibility = Visibility.Hidden;
				this.Grid_Certificate.Visibility = Visibility.Visible;
				this.Grid_SmartCard.Visibility = Visibility.Hidden;
			}
			else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(selectedValue))
			{
				this.Grid_UserName_Password.Visibility = Visibility.Hidden;
				this.Grid_Certificate.Visibility = Visibility.Hidden;
				this.Grid_SmartCard.Visibility = Visibility.Visible;
				ReadSmartCardAliases();
				this.ListBox_SmartCardAliases.ItemsSource = this.smartCardAliases;
			}
			else
			{
				this.Grid_UserName_Password.Visibility = Visibility.Visible;
				this.Grid_Certificate.Visibility = Visibility.Hidden;
				this.Grid_SmartCard.Visibility = Visibility.Hidden;
			}
			this.ValidateUserInputs();
		}

		/// <summary>
		/// Reads personal certificates only while the collection is empty, so a store that returned
		/// none is read again on the next call.
		/// </summary>
		private void ReadSmartCardAliases()
		{
			if (this.smartCardAliases.Count == 0)
			{
                IList<CertificateWrapper> personalAliasesFromStore = CertificateUtil.GetPersonalAliasesFromStore();

				foreach (CertificateWrapper certWrapper in personalAliasesFromStore)
                {
                    this.smartCardAliases.Add(certWrapper);
                }
			}
		}

		/// <summary>
		/// Order of the entries in the auth type drop-down.
		/// </summary>
		private IList<string> GetAuthenticationTypes()
        {
            List<string> types = new List<string>()
				{
					AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE,
					AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE,
					AuthenticationUIResources.SMART_CARD_AUTH_TYPE
				};

            return types;
        }
    }
}
