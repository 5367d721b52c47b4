/*
 * WPF content of the web-browser options page, with internal and external choices. On open it
 * reads UseExternalBrowser from the linked page into a field and sets the two choices to opposite
 * states. The checked handler refreshes the field from the external choice, and OnSave writes the
 * field back to the page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.preference.pages;
using System.Windows.Controls;

namespace com.ibm.team.foundation.preference.ui
{
    public partial class WebBrowserOptionUI : OptionPageUserControl
    {

        private WebBrowserOptionPage webBrowserOptionPage;
        private bool useExternalBrowser;

        public WebBrowserOptionUI()
        {
            InitializeComponent();

            // Each choice also sets its own state from the page when it raises Initialized, with
            // the internal one as the inverse of the stored flag.
            internalWebBrowser.Initialized += new EventHandler(browserOptionInternalWebBrowser_Initialized);
            externalWebBrowser.Initialized += new EventHandler(browserOptionExternalWebBrowser_Initialized);
        }

        private void browserOptionExternalWebBrowser_Initialized(object sender, EventArgs e)
        {
            externalWebBrowser.IsChecked = webBrowserOptionPage.UseExternalBrowser;
        }

        private void browserOptionInternalWebBrowser_Initialized(object sender, EventArgs e)
        {
            internalWebBrowser.IsChecked = !webBrowserOptionPage.UseExternalBrowser;
        }

        public override void InitializeUIOnOpen()
        {
            useExternalBrowser = webBrowserOptionPage.UseExternalBrowser;

            internalWebBrowser.IsChecked = !useExternalBrowser;
            externalWebBrowser.IsChecked = useExternalBrowser;
        }

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
            this.webBrowserOptionPage = optionPage as WebBrowserOptionPage;
        }
        public override bool OnSave()
        {
            this.webBrowserOptionPage.UseExternalBrowser = this.useExternalBrowser;
            return true;
        }

        private void WebBrowserOption_Checked(object sender, RoutedEventArgs e)
        {
            // Reads the external choice whichever one was clicked; a null check state counts as
            // false, so selecting internal stores false.
            this.useExternalBrowser = externalWebBrowser.IsChecked.GetValueOrDefault();
        }
    }
}
