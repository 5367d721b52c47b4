/*
 * Collects a repository URI, a user ID, a password and two login options on one wizard page, and
 * reports whether that input is usable through four events: error, warning, set and unset. Typing
 * in the URI or user box triggers checks only once the matching "entered" flag is raised, either
 * when the user finishes an entry or by InitializeFromExistingConnectionInfo. ValidateUserInputs
 * then parses the URI and raises at most one of unset, error or set. The constructor fills the
 * drop-downs from the preferred hub location and the stored user IDs. Each read of
 * NewConnectionInfo copies the controls into one shared JazzHubConnectionInfo and also writes the
 * URI and user ID to preferences.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

using System.Diagnostics;

using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.client;
using com.ibm.team.repository.client.internalimpl.jazzhub;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{

    using Resources = com.ibm.team.process.ui.resources.ProcessUIResources;
    using RepositoryParseResult = com.ibm.team.repository.common.RepositoryParseResult;
    using RepositoryUtils = com.ibm.team.repository.common.RepositoryUtils;
    using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;
    using ConnectionInformation = com.ibm.team.repository.common.ConnectionInformation;
    using TeamRepositoryState = com.ibm.team.repository.common.TeamRepositoryState;
    using JazzHubConnectionInfo = com.ibm.team.repository.common.jazzhub.JazzHubConnectionInfo;
    using JazzHubConnectionClient = com.ibm.team.repository.client.internalimpl.jazzhub.JazzHubConnectionClient;
    using BrowserUtil = com.ibm.team.foundation.core.utils.BrowserUtil;

    /// <summary>
    /// Interaction logic for JazzHubConnectionPage.xaml
    /// </summary>
    public partial class JazzHubConnectionPage : UserControl
    {
        /// <summary>
        /// Editable text part inside ComboBox_Uri, looked up after the control loads. It stays null
        /// if the template has no such part, and then no TextChanged hook is attached for the URI.
        /// </summary>
        TextBox uriTextBox;

        /// <summary>
        /// Item sources for the two drop-downs; the user ID list comes straight from preferences.
        /// </summary>
        List<string> knownRepositoryURIs;
        List<string> knownRepositoryUserIDs;

        /// <summary>
        /// Gate the text-changed handlers: while a flag is false, keystrokes in that box trigger no
        /// validation and raise no event.
        /// </summary>
        bool isUriEntered = false;
        bool isUserEntered = false;

        /// <summary>
        /// Error and Warning carry a message and an id, while Set and Unset are raised with an
        /// empty message and ERROR_NONE.
        /// </summary>
        public event EventHandler<JazzHubConnectionPageEventArgs> JazzHubConnectionPageErrorEvent;
        public event EventHandler<JazzHubConnectionPageEventArgs> JazzHubConnectionPageWarningEvent;
        public event EventHandler<JazzHubConnectionPageEventArgs> JazzHubConnectionPageSetEvent;
        public event EventHandler<JazzHubConnectionPageEventArgs> JazzHubConnectionPageUnsetEvent;


        private string registerAtJazzHubUrl = "https://hub.devhost.example/register";
        private string learnMoreUrl = "https://hub.devhost.example/learn";
        /// <summary>
        /// Created once and returned by every read of NewConnectionInfo, so a caller holding an
        /// earlier result sees it overwritten by later reads.
        /// </summary>
        readonly JazzHubConnectionInfo connectionInfo;
        /// <summary>
        /// Source and store for the remembered user IDs and URIs read in the constructor and
        /// written by NewConnectionInfo.
        /// </summary>
        private JazzHubConnectionPagePreferencesManager prefsManager = new JazzHubConnectionPagePreferencesManager();

        public JazzHubConnectionPage()
        {
            connectionInfo = new JazzHubConnectionInfo();

            InitializeComponent();

            CreateRegisterToJazzHubLink();
            CreateLearnMoreAboutJazzHubLink();

            knownRepositoryURIs = new List<string>();

            // The preferred hub location becomes the URI suggestion; the slash-terminated variant
            // is computed only to test the list for either spelling, and the location is added as
            // it was read.
            string jazzhubUrl = ClientEnvironment.CurrentPreferenceProvider.JazzHubLocation;

            // server url ends with "/" if used
            string jazzhubUrlClean = jazzhubUrl;
            if (!jazzhubUrl.EndsWith(ConnectionInformation.SLASH_SEPARATOR))
            {
                jazzhubUrlClean = jazzhubUrl + ConnectionInformation.SLASH_SEPARATOR;
            }

            // make sure list doesn't contain both
            if (!knownRepositoryURIs.Contains(jazzhubUrl) && !knownRepositoryURIs.Contains(jazzhubUrlClean))
            {
                knownRepositoryURIs.Add(jazzhubUrl);
            }

            // Stored user IDs may come back null, and in that case the user drop-down is left
            // without an item source.
            knownRepositoryUserIDs = prefsManager.GetUserIds();

            if (knownRepositoryUserIDs != null)
            {
                ComboBox_UserID.ItemsSource = knownRepositoryUserIDs;
            }

            ComboBox_Uri.ItemsSource = knownRepositoryURIs;

            ComboBox_Uri.Focus();

            // The editable text box is a template part that exists only after the template is
            // applied, so the TextChanged hook is attached on Loaded; ComboBox itself exposes no
            // TextChanged event.
            ComboBox_Uri.Loaded += delegate
                {
                    uriTextBox = ComboBox_Uri.Template.FindName("PART_EditableTextBox", ComboBox_Uri) as TextBox;
                    if (null != uriTextBox)
                    {
                        uriTextBox.TextChanged += new TextChangedEventHandler(OnURITextChanged);
                    }
                };

            ComboBox_UserID.Loaded += delegate
            {
                TextBox textBoxUserid = ComboBox_UserID.Template.FindName("PART_EditableTextBox", ComboBox_UserID) as TextBox;
                if (null != textBoxUserid)
                {
                    textBoxUserid.TextChanged += new TextChangedEventHandler(OnUserTextChanged);
                }
            };

            // Both options default to on; NewConnectionInfo casts these nullable values to bool,
            // and that cast throws if either is null.
            CheckBox_RememberPwd.IsChecked = true;
            CheckBox_Autologin.IsChecked = true;

            // Validates at construction only when both boxes already hold text; otherwise no event
            // is raised until input arrives.
            if (!string.IsNullOrEmpty(ComboBox_Uri.Text) && !string.IsNullOrEmpty(ComboBox_UserID.Text))
            {
                ValidateUserInputs();
            }
        }

        private void CreateRegisterToJazzHubLink()
        {
            // The trailing newline ends the line after the link text.
            string text = com.ibm.team.process.ui.resources.ProcessUIResources.REGISTER_AT_JAZZHUB_LINK + "\n";

            Run createAccountRun = new Run(text);
            Hyperlink registerAtJazzHubLink = new Hyperlink(createAccountRun);
            registerAtJazzHubLink.Name = "RegisterAtJazzHubLink";
            registerAtJazzHubLink.Click += new RoutedEventHandler(this.RegisterAtJazzHub);

            // Text is cleared before the hyperlink is added, so the link becomes the block's only
            // content.
            this._TextBlock_RegisterAtJazzHub.Text = string.Empty;
            this._TextBlock_RegisterAtJazzHub.Inlines.Add(registerAtJazzHubLink);
        }

        private void CreateLearnMoreAboutJazzHubLink()
        {
            string text = com.ibm.team.process.ui.resources.ProcessUIResources.LEARN_MORE_ABOUT_JAZZHUB_LINK + "\n";

            Run createAccountRun = new Run(text);
            Hyperlink learnMoreAboutJazzHubLink = new Hyperlink(createAccountRun);
            learnMoreAboutJazzHubLink.Name = "LearnMoreAboutJazzHubLink";
            learnMoreAboutJazzHubLink.Click += new RoutedEventHandler(this.LearnMoreAboutJazzHub);

            this._TextBlock_LearnMoreAboutJazzHub.Text = string.Empty;
            this._TextBlock_LearnMoreAboutJazzHub.Inlines.Add(learnMoreAboutJazzHubLink);
        }

        /// <summary>
        /// Both link handlers open their fixed address in the system's default browser.
        /// </summary>
        private void LearnMoreAboutJazzHub(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenInDefaultBrowser(learnMoreUrl);
        }

        private void RegisterAtJazzHub(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenInDefaultBrowser(registerAtJazzHubUrl);
        }

        /// <summary>
        /// Runs on every URI keystroke once isUriEntered is set. Format and host errors are
        /// reported at once and stop there; any other parse result goes to ValidateUserInputs,
        /// which parses again and also checks the user ID. While the flag is still false, typing
        /// raises no event at all.
        /// </summary>
        private void OnURITextChanged(Object sender, TextChangedEventArgs e)
        {
            if (isUriEntered)
            {
                String host;
                Int32 port;
                RepositoryParseResult res = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out host, out port);
                
                if (res == RepositoryParseResult.INVALID)
                {
                    JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_URL_FORMAT, JazzHubConnectionPageErrorID.INVALID_URI);
                    return;
                }
                else if (res == RepositoryParseResult.HOST_INVALID)
                {
                    JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_HOST_PART, JazzHubConnectionPageErrorID.INVALID_HOST_PART);
                    return;
                }

                ValidateUserInputs();
            }
        }

        /// <summary>
        /// After a user ID edit, an existing connection for the current URI is logged out when it
        /// is connected with no error state, which drops the session opened under the earlier user
        /// ID; the inputs are then revalidated.
        /// </summary>
        private void OnUserTextChanged(Object sender, TextChangedEventArgs e)
        {
            if (isUserEntered)
            {
                ITeamRepository tr = JazzHubConnectionClient.DefaultInstance.GetJazzHubConnnection(ComboBox_Uri.Text);
                if ((tr != null) &&
                    (tr.State == TeamRepositoryState.CONNECTED) &&
                    (tr.ErrorState == com.ibm.team.repository.common.TeamRepositoryErrorState.NONE))
                {
                    tr.Logout();
                }

                ValidateUserInputs();
            }
        }

        /// <summary>
        /// Marks the URI as entered, which turns on the live checks in OnURITextChanged. A
        /// non-empty URI is parsed: VALID goes on to full validation, and INVALID or HOST_INVALID
        /// raise the matching error. An empty URI goes to ValidateUserInputs, which raises unset.
        /// </summary>
        private void OnURIEntered(object sender, RoutedEventArgs e)
        {
            String uriString;
            String host;
            Int32 port;

            isUriEntered = true;

            uriString = ComboBox_Uri.Text;

            if (!string.IsNullOrEmpty(uriString) )
            {
                RepositoryParseResult res = RepositoryUtils.ParseRepositoryURI(uriString, out host, out port);
                if (res == RepositoryParseResult.VALID)
                {
                    ValidateUserInputs();
                    return;
                }
                else if (res == RepositoryParseResult.INVALID)
                {
                    JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_URL_FORMAT, JazzHubConnectionPageErrorID.INVALID_URI);
                    return;
                }
                else if (res == RepositoryParseResult.HOST_INVALID)
                {
                    JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_HOST_PART, JazzHubConnectionPageErrorID.INVALID_HOST_PART);
                    return;
                }
            }
            else
            {
                ValidateUserInputs();
            }
        }

        /// <summary>
        /// Helper to fire "on error" event.
        /// </summary>
        /// <param name="error"></param>
        private void JazzHubConnectionPageError(string error, JazzHubConnectionPageErrorID errorID)
        {
            // With no subscribers the error is dropped without a trace.
            if (JazzHubConnectionPageErrorEvent != null)
            {
                JazzHubConnectionPageErrorEvent(this, new JazzHubConnectionPageEventArgs(error, errorID));
            }
        }

        /// <summary>
        /// Helper to fire "on warning" event.
        /// </summary>
        /// <param name="error"></param>
        private void JazzHubConnectionPageWarning(string error, JazzHubConnectionPageErrorID errorID)
        {
            // Same pattern for warnings, used by SetUserReadOnly.
            if (JazzHubConnectionPageWarningEvent != null)
            {
                JazzHubConnectionPageWarningEvent(this, new JazzHubConnectionPageEventArgs(error, errorID));
            }
        }

        private void OnPasswordBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole password on focus lets a retyped password replace the old one
            // instead of being appended to it.
            TextBox_Password.SelectAll();
        }

        /// <summary>
        /// Turns on the live checks in OnUserTextChanged for the rest of the page's life.
        /// </summary>
        private void OnUserEntered(object sender, RoutedEventArgs e)
        {
            isUserEntered = true;
            ValidateUserInputs();
        }

        /// <summary>
        /// Validate inputs are compatible with one another
        /// </summary>
        public void ValidateUserInputs()
        {
            // Missing input is checked before URI errors. For example, a URI of "bad" with a user
            // ID of "   ", which trims to length 0, raises unset and not a format error.
            bool haveUri = !(string.IsNullOrEmpty(ComboBox_Uri.Text));
            bool missingInput = !haveUri;
            if (!missingInput)
            {
                if (string.IsNullOrEmpty(ComboBox_UserID.Text) ||
                    (ComboBox_UserID.Text.Trim().Length == 0))
                {
                    missingInput = true;
                }
            }

            if (missingInput)
            {
                JazzHubConnectionPageUnset();
                return;
            }

            RepositoryParseResult res = RepositoryParseResult.VALID;
            // The URI is parsed only while its box is visible; a hidden box leaves res at VALID,
            // so the two presence checks alone decide and set is raised.
            if (ComboBox_Uri.Visibility == Visibility.Visible)
            {
                String host;
                Int32 port;
                res = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out host, out port);
            }

            // Each outcome raises exactly one event and returns, so listeners see error, unset or
            // set but never two of them from one call.
            if (res == RepositoryParseResult.INVALID)
            {
                JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_URL_FORMAT, JazzHubConnectionPageErrorID.INVALID_URI);
                return;
            }
            else if (res == RepositoryParseResult.HOST_INVALID)
            {
                JazzHubConnectionPageError(com.ibm.team.process.ui.resources.ProcessUIResources.INVALID_HOST_PART, JazzHubConnectionPageErrorID.INVALID_HOST_PART);
                return;
            }
            else
            {
                JazzHubConnectionPageSet();
            }
        }

        /// <summary>
        /// Send out an "unset" event in case we have had a "set" and are now switching into an unusable state
        /// </summary>
        private void JazzHubConnectionPageUnset()
        {
            JazzHubConnectionPageEventArgs args = new JazzHubConnectionPageEventArgs();
            if (JazzHubConnectionPageUnsetEvent != null)
            {
                JazzHubConnectionPageUnsetEvent(this, args);
            }
        }

        /// <summary>
        /// Fire an event signalling that the page holds usable connection input,
        /// which the higher level user interface can react to
        /// </summary>
        private void JazzHubConnectionPageSet()
        {

            JazzHubConnectionClient.DefaultInstance.GetJazzHubConnnection(ComboBox_Uri.Text);

            // Set is raised with the default arguments: an empty message and ERROR_NONE.
            JazzHubConnectionPageEventArgs args = new JazzHubConnectionPageEventArgs();

            if (JazzHubConnectionPageSetEvent != null)
            {
                JazzHubConnectionPageSetEvent(this, args);
            }
        }

        /// <summary>
        /// Keeps str once, at the end of list. For example, ["a","b"] with "a" becomes ["b","a"],
        /// and "c" is appended. A null or empty str appends an empty entry on every call without a
        /// search.
        /// </summary>
        private void AddIfNotThere(List<string> list, string str)
        {
            bool present = false;
            string existingRepositoryURI = null;

            if (string.IsNullOrEmpty(str))
            {
                list.Add(string.Empty);
                return;
            }

            foreach (string s in list)
            {
                if (str.Equals(s))
                {
                    present = true;
                    existingRepositoryURI = s;
                    break;
                }
            }

            if (!present)
            {
                list.Add(str);
            }
            else
            {
                // have to do this because the existing one may not
                // have the same case as the new one
                list.Remove(existingRepositoryURI);
                list.Add(str);
            }
        }

        /// <summary>
        /// Form the newJazzHubConnectionInfo from this connection page and return it as is.
        /// Store the user name and server URI in the preference file.
        /// </summary>
        public JazzHubConnectionInfo NewConnectionInfo
        {
            get
            {
                // The trimmed URI is slash-terminated before it is stored; for example " srv "
                // becomes "srv" followed by SLASH_SEPARATOR. A blank box leaves an empty URI and
                // nothing is written.
                connectionInfo.RepositoryURI = ComboBox_Uri.Text.Trim();

                if (!string.IsNullOrEmpty(connectionInfo.RepositoryURI) && (connectionInfo.RepositoryURI.Trim().Length != 0))
                {
                    if (!connectionInfo.RepositoryURI.EndsWith(ConnectionInformation.SLASH_SEPARATOR))
                    {
                        connectionInfo.RepositoryURI = connectionInfo.RepositoryURI + ConnectionInformation.SLASH_SEPARATOR;
                    }
                    // A failed URI write is traced as a warning and the getter carries on. Only
                    // TeamFoundationException is caught here, while the user ID write below
                    // catches any Exception.
                    try
                    {
                        prefsManager.StoreURI(connectionInfo.RepositoryURI);
                    }
                    catch (TeamFoundationException ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception writing URI to preferences file: {0}", ex.ToString()));
                    }
                }

                // The authentication type is always set to BASIC, whatever the inputs.
                connectionInfo.AuthType = ConnectionInformation.AuthenticationType.BASIC;

                // Unlike the URI, the user ID is kept untrimmed, and a blank one is not written to
                // preferences.
                connectionInfo.LoginDisplayName = ComboBox_UserID.Text;

                if (!string.IsNullOrEmpty(connectionInfo.LoginDisplayName) && (connectionInfo.LoginDisplayName.Trim().Length != 0))
                {
                    try
                    {
                        prefsManager.StoreUserId(connectionInfo.LoginDisplayName);
                    }
                    catch (Exception e1)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception writing user ID to preferences file: {0}", e1.ToString()));
                    }
                }

                // The password and both options are copied again on every read, so the result
                // reflects the controls at the time of the call.
                connectionInfo.Password = TextBox_Password.Password;
                connectionInfo.SavePassword = (bool)CheckBox_RememberPwd.IsChecked;
                connectionInfo.AutoLogin = (bool)CheckBox_Autologin.IsChecked;

                return connectionInfo;
            }
        }

        /// <summary>
        /// Initialize this connection page from an existing connection info from previous
        /// page.
        /// </summary>
        /// <param name="newJazzHubConnectionInfo"></param>
        public void InitializeFromExistingConnectionInfo(JazzHubConnectionInfo newJazzHubConnectionInfo)
        {
            // A non-empty incoming URI is treated as already entered and locked against edits. An
            // empty one leaves the flag and the box's editability as they were.
            ComboBox_Uri.Text = newJazzHubConnectionInfo.RepositoryURI;

            if (!string.IsNullOrEmpty(ComboBox_Uri.Text))
            {
                this.isUriEntered = true;
                this.SetURIReadOnly();
            }

            ComboBox_UserID.Text = newJazzHubConnectionInfo.LoginDisplayName;

            // The user flag is set in both directions here, unlike the URI flag, so an empty
            // incoming user ID turns the live user checks off.
            if (!string.IsNullOrEmpty(ComboBox_UserID.Text))
            {
                this.isUserEntered = true;
            }
            else
            {
                this.isUserEntered = false;
            }

            TextBox_Password.Password = newJazzHubConnectionInfo.Password;
            CheckBox_Autologin.IsChecked = newJazzHubConnectionInfo.AutoLogin;
            CheckBox_RememberPwd.IsChecked = newJazzHubConnectionInfo.SavePassword;
            // Ends with validation so listeners receive set, unset or an error for the restored
            // values.
            this.ValidateUserInputs();
        }

        /// <summary>
        /// Set URI control readonly, with both graying out and stop from gaining focus
        /// </summary>
        private void SetURIReadOnly()
        {
            // IsEditable false drops the editable text part, IsHitTestVisible false blocks mouse
            // input and IsTabStop false keeps Tab focus off, so the box shows its value but cannot
            // be changed.
            ComboBox_Uri.IsEditable = false;
            ComboBox_Uri.IsReadOnly = true;
            ComboBox_Uri.IsHitTestVisible = false;
            ComboBox_Uri.IsTabStop = false;
        }

        /// <summary>
        /// Set User control readonly, issue a warning, and continue.
        /// </summary>
        public void SetUserReadOnly()
        {
            // Locks the user box the same way as the URI box and then raises a USER_READONLY
            // warning; the page stays usable.
            ComboBox_UserID.IsEditable = false;
            ComboBox_UserID.IsReadOnly = true;
            ComboBox_UserID.IsHitTestVisible = false;
            ComboBox_UserID.IsTabStop = false;
            JazzHubConnectionPageWarning(com.ibm.team.process.ui.resources.ProcessUIResources.JAZZHUB_USER_READONLY_WARNING, JazzHubConnectionPageErrorID.USER_READONLY);
        }

    }

    /// <summary>
    /// Event arguments for the Team Server Connection Page. Used for the "valid" event
    /// and for the "invalid" event.
    /// </summary>
    public class JazzHubConnectionPageEventArgs : System.EventArgs
    {
        /// <summary>
        /// Message for the event. Should not be empty for invalid events.
        /// </summary>
        public string message;

        /// <summary>
        /// Identifies which error or warning occurred; ERROR_NONE for set and unset.
        /// </summary>
        public JazzHubConnectionPageErrorID id;


        /// <summary>
        /// Constructor for an event. Set message to empty string for valid events.
        /// </summary>
        public JazzHubConnectionPageEventArgs(string message, JazzHubConnectionPageErrorID id)
        {
            // Both fields are public and can be changed by any listener that receives the
            // arguments.
            this.message = message;
            this.id = id;
        }

        /// <summary>
        /// Constructor for a "valid" event.
        /// </summary>
        public JazzHubConnectionPageEventArgs()
            : this(string.Empty, JazzHubConnectionPageErrorID.ERROR_NONE)
        {
        }
    }
}
