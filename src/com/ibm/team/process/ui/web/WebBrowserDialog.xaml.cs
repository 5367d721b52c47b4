namespace com.ibm.team.process.ui.web
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using com.ibm.team.foundation.ui.wpf;

    /// <summary>
    /// Interaction logic for WebBrowserDialog.xaml
    /// </summary>
    public partial class WebBrowserDialog : Window
    {

        private String tempCookie;

        private String localUrl;

        /// <summary>
        /// Holds the resulting cookie of the cookie navigation
        /// </summary>
        public String ResultCookie
        {
            get;
            private set;
        }

        /// <summary>
        /// Standard constructor
        /// </summary>
        public WebBrowserDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="initialWidth">dialogs initial width</param>
        /// <param name="initialHeight">dialogs initial height</param>
        public WebBrowserDialog(int initialWidth, int initialHeight)
        {
            InitializeComponent();
            this.Width = initialWidth;
            this.Height = initialHeight;
        }

        /// <summary>
        /// Show the contextual web browser dialog
        /// </summary>
        /// <param name="url">the url to show</param>
        public void show(String url) 
        {
            browser.Navigating += new WebBrowserNavigatingEventHandler(browser_Navigating);
            browser.Navigated += new WebBrowserNavigatedEventHandler(browser_Navigated);
            browser.FileDownload += new EventHandler(browser_FileDownload);
            localUrl = url;
            // About:blank loads first, and the Navigated handler then opens the real address.
            browser.Navigate("about:blank");
            // Blocks until a cookie is captured or the user closes the dialog; ResultCookie stays
            // null in the latter case.
            WPFUtil.ShowModalDialog(this);
        }

        /// <summary>
        /// Triggered when file downloaded
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>  
        void browser_FileDownload(object sender, EventArgs e)
        {
            handleCookie(sender, e); 
        }

        /// <summary>
        /// Handle cookie navigation
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void handleCookie(object sender, EventArgs e)
        {
            HtmlDocument doc = (sender as WebBrowser).Document;
            if (doc != null && !this.Title.Equals(doc.Title))
                this.Title = doc.Title;
            // The first non-empty document cookie is only remembered as the baseline; the dialog
            // keeps running.
            if (tempCookie == null || tempCookie == string.Empty)
            {
                if (doc != null && doc.Cookie != null && doc.Cookie != string.Empty)
                {
                    tempCookie = doc.Cookie;
                    return;
                }
            }

            // The dialog finishes once the document cookie differs from the baseline, and the new
            // cookie becomes the result.
            if (tempCookie != null && tempCookie != string.Empty && doc != null && doc.Cookie != null && doc.Cookie != string.Empty && tempCookie != doc.Cookie)
            {
                ResultCookie = doc.Cookie;

                browser.Stop();
                browser.Dispose();
                Close();
            }
            else if (tempCookie != null && doc != null && doc.Cookie == null)
            {
                ResultCookie = tempCookie;

                browser.Stop();
                browser.Dispose();
                Close();
            }

        }

        /// <summary>
        /// Set the host window to the URL
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Only the initial about:blank load chains to the target address. Every later
            // navigation checks the cookies.
            if (e != null && e.Url != null && e.Url.AbsolutePath == "blank")
            {
                browser.Navigate(localUrl);
            }
            else
            {
                handleCookie(sender, e);
            }
        }

        /// <summary>
        /// Check the title of the browser window
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            handleCookie(sender, e);
        }
    }
}
