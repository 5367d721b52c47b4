/*
 * Answers preference queries for the Visual Studio client. The external-browser choice and
 * JazzHubLocation come from the option pages handed in through the two setters, and the inherited
 * DefaultPreferenceProvider values are used while a page is unset. The notification and
 * auto-subscribe flags are held in memory fields.
 */
using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.data
{
    public class VisualStudioPreferenceProvider : DefaultPreferenceProvider, IPreferenceProvider
    {
        private WebBrowserOptionPage webBrowserOptionPage;
        private JazzHubOptionPage jazzHubOptionPage;
        /// <summary>
        /// Both flags start true and live only in this instance; nothing here loads them from
        /// storage or saves them.
        /// </summary>
        private bool enableNotification = true;
        private bool autoSubscribeOnComment = true;

        public void SetWebBrowserOptionPage(WebBrowserOptionPage page)
        {
            this.webBrowserOptionPage = page;
        }

        public void SetJazzHubOptionPage(JazzHubOptionPage page)
        {
            this.jazzHubOptionPage = page;
        }

        public override bool UseExternalBrowser
        {
            get
            {
                // A null page means the setter has not been called yet, or was passed null, so the
                // inherited value is returned.
                if (this.webBrowserOptionPage != null)
                {
                    return this.webBrowserOptionPage.UseExternalBrowser;
                }
                else
                {
                    return base.UseExternalBrowser;
                }
            }
        }

        public override String JazzHubLocation
        {
            get
            {
                if (this.jazzHubOptionPage != null)
                {
                    return this.jazzHubOptionPage.JazzHubLocation;
                }
                else
                {
                    return base.JazzHubLocation;
                }
            }
        }

        public override bool EnableNotification
        {
            get
            {
                return this.enableNotification;
            }
            set
            {
                this.enableNotification = value;
            }
        }

        public bool AutoSubscribeOnComment
        {
            get
            {
                return this.autoSubscribeOnComment;
            }
            set
            {
                this.autoSubscribeOnComment = value;
            }
        }
    }
}
