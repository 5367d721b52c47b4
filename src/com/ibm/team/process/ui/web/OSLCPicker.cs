namespace com.ibm.team.process.ui.web
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.json;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.common.exception;

    using ChildResult = System.Collections.Generic.List<OSLCPicker.PickerResult>;

    /// <summary>
    /// Interaction logic for OSLCPicker.xaml
    /// </summary>
    public partial class OSLCPicker : Window
    {
        /// <summary>
        /// Required for result notification
        /// </summary>
        private const String WINDOW_NAME_RETURN_URL = "http://dojo.org/blank.html";

        /// <summary>
        /// Use to trigger the window open handling on OSLC Server
        /// </summary>
        private const String PICKER_URL_SUFFIX = "#oslc-windowName-1.0";

        /// <summary>
        /// JSON key for CM picker results
        /// </summary>
        private const String CM_RESULT_KEY = "oslc_cm:results";

        /// <summary>
        /// JSON key for the URL
        /// </summary>
        private const String URL_KEY = "rdf:resource";

        /// <summary>
        /// JSON key for the CM label
        /// </summary>
        private const String CM_LABEL_KEY = "oslc_cm:label";

        /// <summary>
        /// JSON key for QM picker results
        /// </summary>
        private const String QM_RESULT_KEY = "oslc_qm:results";

        /// <summary>
        /// JSON key for the QM label
        /// </summary>
        private const String QM_LABEL_KEY = "oslc_qm:label";

        /// <summary>
        /// JSON key for RM picker results
        /// </summary>
        private const String RM_RESULT_KEY = "oslc_rm:results";

        /// <summary>
        /// JSON key for the RM label
        /// </summary>
        private const String RM_LABEL_KEY = "oslc_rm:label";

        /// <summary>
        /// JSON key for the standard oslc picker results
        /// </summary>
        private const String OSLC_RESULT_KEY = "oslc:results";

        /// <summary>
        /// JSON key for the standard oslc label
        /// </summary>
        private const String OSLC_LABEL_KEY = "oslc:label";

        /// <summary>
        /// Parameter for global configuration context
        /// </summary>
        private const String OSLC_CONFIG_CONTEXT = "&oslc_config.context=";

        /// <summary>
        /// Starting URL for the picker
        /// </summary>
        private String startUrl;

        /// <summary>
        /// Starting URL for the picker for reauth
        /// </summary>
        private String concatedStartUrl;

        /// <summary>
        /// Holds the configuration context
        /// </summary>
        private String gc;
        

        /// <summary>
        /// Set personal session cookies for the browser control
        /// </summary>
        /// <param name="lpszUrlName">the repo url</param>
        /// <param name="lbszCookieName">the cookie name</param>
        /// <param name="lpszCookieData">the cookie data</param>
        /// <returns>return true</returns>
        [DllImport("wininet.dll", EntryPoint = "InternetSetCookie", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// The selected element of the picker or null if nothing was selected
        /// </summary>
        public List<PickerResult> SelectedElements
        {
            // Stays null after Escape, and when the server reports an empty result array.
            get;
            private set;
        }

        /// <summary>
        /// Default constructor for <see cref="OSLCPicker"/>
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="title">Picker title</param>
        /// <param name="width">Browser width</param>
        /// <param name="height">Browser height</param>
        public OSLCPicker(DependencyObject parent, String title, int width, int height)
            : this(parent, title, width, height, null)
        { /* Nothing Todo */ }

        /// <summary>
        /// Default constructor for <see cref="OSLCPicker"/>
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="title">Picker title</param>
        /// <param name="width">Browser width</param>
        /// <param name="height">Browser height</param>
        /// <param name="globalConfiguration">Picker global configuration (can be null)</param>
        public OSLCPicker(DependencyObject parent, String title, int width, int height, String globalConfiguration)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            Title = title;
            Width = MinWidth = width;
            Height = MinHeight = height;
            gc = globalConfiguration;
            // Cleared up front, so a picker closed without a selection reports null.
            SelectedElements = null;
            pickerControl.AllowWebBrowserDrop = false;
            pickerControl.AllowNavigation = true;
            pickerControl.IsWebBrowserContextMenuEnabled = false;
            KeyDown += OSLCPicker_KeyDown;
        }

        private void OSLCPicker_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the picker as cancelled and discards any selection.
                DialogResult = false;
                SelectedElements = null;
                this.Close();
            }
        }

        /// <summary>
        /// Show the picker
        /// </summary>
        /// <param name="url">the url of the picker</param>
        public void ShowPicker(String url)
        {
            // This replaces the process-wide certificate callback, so it affects every request
            // made through ServicePointManager, not only this picker. It accepts a certificate
            // only when there are no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            RepositoryUtils.SetSecurityProtocol();
            // The session cookies must be in the WinInet store before the first navigation, so the
            // embedded browser reuses the signed-in session instead of showing a login page.
            SetSessionCookies(url + PICKER_URL_SUFFIX);
            startUrl = url;
            concatedStartUrl = url;
            // The configuration context is inserted before the suffix because everything after '#'
            // is a fragment. Example: "u" with gc "g" gives
            // "u&oslc_config.context=g#oslc-windowName-1.0".
            if (!string.IsNullOrEmpty(gc))
            {
                concatedStartUrl += OSLC_CONFIG_CONTEXT;
                concatedStartUrl += gc;
            }
            concatedStartUrl += PICKER_URL_SUFFIX;
            // The handlers are attached before the first navigation so that the about:blank load
            // is seen and chained to the real picker address.
            pickerControl.Navigating += new WebBrowserNavigatingEventHandler(pickerControl_Navigating);
            pickerControl.Navigated += new WebBrowserNavigatedEventHandler(pickerControl_Navigated);
            // About:blank loads first, so the picker address is opened from the Navigated handler
            // once the control has a document.
            pickerControl.Navigate("about:blank");
            // Blocks until the picker closes; DialogResult and SelectedElements are final after
            // this returns.
            WPFUtil.ShowModalDialog(this);
        }

        /// <summary>
        /// Set the window name
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>  
        void pickerControl_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // For about:blank, AbsolutePath is "blank", which marks the initial load; the real
            // picker address is loaded only then.
            if (e != null && e.Url != null && e.Url.AbsolutePath == "blank")
            {
                pickerControl.Navigate(concatedStartUrl);
            }
            if (pickerControl.Document != null && pickerControl.Document.Window != null)
            {
                // The window name is set on every navigation so the picker page finds the return
                // address. The server then navigates to that address and passes the result in the
                // frame name.
                pickerControl.Document.Window.Name = WINDOW_NAME_RETURN_URL;
            }
        }

        /// <summary>
        /// If a url is available and it equals the return url (which was set as window.name) we're done with the selection
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">navigating event args</param>
        private void pickerControl_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Navigation to the return address alone does not close the dialog; the target frame
            // name must also contain a recognised result array.
            if (!String.IsNullOrEmpty(e.Url.AbsoluteUri) && e.Url.AbsoluteUri.Equals(WINDOW_NAME_RETURN_URL) && IsValueSelected(e.TargetFrameName))
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Handle result of selection 
        /// </summary>
        /// <param name="target">target (the selected item)</param>
        /// <returns>true if an item was selected</returns>
        private Boolean IsValueSelected(String target)
        {
            // The target frame name holds the result as JSON text. Anything that does not parse to
            // an object counts as no selection.
            if (!String.IsNullOrEmpty(target))
            {
                JSONObject resultObj = JSONObject.ParseAny(new System.IO.StringReader(target)) as JSONObject;
                if (resultObj != null)
                {
                    // The result keys are tried in a fixed order: CM, QM, RM, then standard OSLC.
                    // The first key that holds an array decides which label key is read.
                    Object result = resultObj.Get(CM_RESULT_KEY);
                    if (result is JSONArray)
                    {
                        return SetSelectedElement(result as JSONArray, CM_LABEL_KEY);
                    }

                    result = resultObj.Get(QM_RESULT_KEY);
                    if (result is JSONArray)
                    {
                        return SetSelectedElement(result as JSONArray, QM_LABEL_KEY);
                    }

                    result = resultObj.Get(RM_RESULT_KEY);
                    if (result is JSONArray)
                    {
                        return SetSelectedElement(result as JSONArray, RM_LABEL_KEY);
                    }

                    result = resultObj.Get(OSLC_RESULT_KEY);
                    if (result is JSONArray)
                    {
                        return SetSelectedElement(result as JSONArray, OSLC_LABEL_KEY);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set the selected element
        /// </summary>
        /// <param name="results">the results of the server result array</param>
        /// <param name="labelKey">the picker result label key</param>
        /// <returns>false if nothing could be computed otherwise true</returns>
        private Boolean SetSelectedElement(JSONArray results, String labelKey)
        {
            if (results != null)
            {
                ChildResult result = null;
                JSONArray links = results;
                // An empty array still returns true, but SelectedElements becomes null rather than
                // an empty list.
                if (links.Count > 0)
                {
                    result = new ChildResult(links.Count);
                    // Each entry is cast to JSONObject. A missing or non-string URL or label
                    // becomes null in the PickerResult.
                    foreach (JSONObject link in links)
                    {
                        result.Add(new PickerResult(link.Get(URL_KEY) as String, link.Get(labelKey) as String));
                    }
                }
                SelectedElements = result;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the server certificate
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="certificate">ssl certificate</param>
        /// <param name="chain">certificate chain</param>
        /// <param name="sslPolicyErrors">ssl errors</param>
        /// <returns>true if the certificate is valid</returns>
        private static Boolean ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Any SSL policy error, including a name mismatch or an untrusted chain, rejects the
            // connection.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Retrieve the repository session cookies of specified repository
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <returns>the filled construct</returns>
        private CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                CookieCollection session = WebUIUtils.GetRepositorySessionCookies(repository); 
                return session;
            }
            catch (AuthenticationRequiredException)
            {
                /* Invalid authentication */
            }

            // This runs only after an AuthenticationRequiredException. It prefers a silent
            // re-authentication and falls back to the interactive login dialog; the second fetch
            // is not guarded, and its exception propagates.
            if (repository.CanReauthenticate())
            {
                ((ITeamRepository)repository).ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Find the repository of an uri
        /// </summary>
        /// <param name="url">the url</param>
        /// <returns>the repository or null</returns>
        private static ITeamRepository FindRepository(String url)
        {
            ITeamRepository repository;
            // Only addresses of a repository the client already manages receive cookies; any other
            // address returns null.
            if(TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
            {
                return repository;
            }
            return null;
        }

        /// <summary>
        /// Get the cookies and set them for WPF control
        /// </summary>
        /// <param name="url">the url</param> 
        private void SetSessionCookies(String url)
        {
            try
            {
                ITeamRepository repository = FindRepository(url);
                if(repository == null)
                {
                    // For an unmanaged address no cookies are set, and the browser shows whatever
                    // login the server requires.
                    return;
                }
                CookieCollection session = GetRepositorySessionCookies(repository);
                if(session != null)
                {
                    for(int i = 0; i < session.Count; i ++)
                    {
                        Cookie cookie = session[i];
                        // Expired cookies are skipped. Cookies are set for the repository root
                        // address, not the picker address, so they cover every page under it.
                        if(!cookie.Expired)
                        {
                            InternetSetCookie(repository.ConnectionInfo.RepositoryURI,
                                cookie.Name, cookie.Value);
                        }                       
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only traced, never rethrown, so the picker still opens without a
                // session.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Selection item of picker
        /// </summary>
        public class PickerResult
        {
           
            /// <summary>
            /// The URL of the selection item
            /// </summary>
            public String URL
            {
                get;
                private set;
            }

            /// <summary>
            /// The label of the selection item
            /// </summary>
            public String Label
            {
                get;
                private set;
            }

            /// <summary>
            /// Create a result
            /// </summary>
            /// <param name="url">the link</param>
            /// <param name="label">the label</param>
            public PickerResult(String url, String label)
            {
                URL = url;
                Label = label;
            }
        }
    }
}
