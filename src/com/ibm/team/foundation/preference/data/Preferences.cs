using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.data
{

    /// <summary>
    /// This singleton manages the preferences found under Tools/Options.
    /// </summary>
    public class Preferences
    {
        /// <summary>
        /// the singleton instance
        /// </summary>
        private static readonly Preferences instance = new Preferences();

        private WebBrowserOptionPage webBrowserOptionPage;
        private JazzHubOptionPage jazzHubOptionPage;

        /// <summary>
        /// These fields are not read by the getters below, which ask the option pages directly.
        /// </summary>
        internal bool useExternalBrowser;
        internal string jazzHubLocation;
        /// <summary>
        /// Notifications start enabled and this value lives only in memory, not on an options page.
        /// </summary>
        private bool enableNotification = true;

        /// <summary>
        /// Class constructor.
        /// </summary>
        private Preferences()
        {
        }

        /// <summary>
        /// Registers the page the browser setting is read from; passing null restores the
        /// internal-browser default.
        /// </summary>
        public void SetWebBrowserOptionPage(WebBrowserOptionPage page)
        {
            this.webBrowserOptionPage = page;
        }

        /// <summary>
        /// Registers the page the service address is read from; passing null restores the default
        /// address.
        /// </summary>
        public void SetJazzHubOptionPage(JazzHubOptionPage page)
        {
            this.jazzHubOptionPage = page;
        }


        /// <summary>
        /// Gets the singleton <code>Preferences</code>.
        /// <para>
        /// NOTE: No need to implement Dispose for this singleton, since only one instance of the singleton exists
        /// and SharedInstance.Dispose() will not get called (which is good).  SharedInstance.Dispose()
        /// needs to not get called because the SharedInstance may be referenced when preferences pages are created. 
        /// However if SharedInstance.Dispose() were called, then when visiting the preferences page, 
        /// there could either be invalid references or that SharedInstance.Dispose() would need to called each time visiting the preferences page.
        /// </para>
        /// </summary>
        public static Preferences Instance
        {
            get
            {
                return instance;
            }
        }

        public bool UseExternalBrowser
        {
            get
            {
                // Until the browser options page has been registered, links open internally.
                if (this.webBrowserOptionPage != null)
                {
                    return this.webBrowserOptionPage.UseExternalBrowser;
                }

                return false;
            }
        }


        public string JazzHubLocation
        {
            get
            {
                // Until the project service page is registered, the built-in default address is
                // returned instead.
                if (this.jazzHubOptionPage != null)
                {
                    return jazzHubOptionPage.JazzHubLocation;
                }

                return "https://hub.jazz.net/";
            }
        }


        public bool EnableNotification
        {
            get
            {
                return enableNotification;
            }
            set
            {
                enableNotification = value;
            }
        }
    }

}
