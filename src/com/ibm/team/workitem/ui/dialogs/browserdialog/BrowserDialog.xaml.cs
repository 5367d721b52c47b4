/*
 * Hosts two browsers, a Windows Forms one inside a host control and a WPF one, and shows only the
 * one chosen in the constructor. show navigates the Forms browser while the window is modal. When
 * navigation reaches the requested URL, it opens the browser's Save As dialog and then closes the
 * window. ShowWebBrowser instead shows the window without blocking and navigates the WPF browser,
 * which GetBrowserControl exposes.
 */
namespace com.ibm.team.workitem.ui.dialogs.browserdialog
{
    using System;
    using System.Windows.Controls;

    using com.ibm.team.foundation.ui.wpf;

    using Forms = System.Windows.Forms;
    using System.Windows;

    /// <summary>
    /// Interaction logic for BrowserDialog.xaml
    /// </summary>
    public partial class BrowserDialog : Window
    {
        private string localstring;
        private bool isCloseOnNavigateTrue;
        public BrowserDialog(bool useFormBrowser)
        {
            InitializeComponent();
            if (useFormBrowser)
            {
                FormBrowserControlHost.Visibility = System.Windows.Visibility.Visible;
                BrowserControl.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            { 
                BrowserControl.Visibility = System.Windows.Visibility.Visible;
                FormBrowserControlHost.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void show(String url)
        {
            // Each call to show adds this handler to the Forms browser's Navigated event.
            FormBrowserControl.Navigated += new Forms.WebBrowserNavigatedEventHandler(browser_Navigated);
            localstring = url;
            // Set before the modal dialog opens, so the navigation that completes during the modal
            // loop meets this condition.
            isCloseOnNavigateTrue = true;
            FormBrowserControl.Navigate(url);
            // Blocks until the window closes, which browser_Navigated does once the target URL
            // loads.
            WPFUtil.ShowModalDialog(this);
        }

        private void browser_Navigated(object sender, Forms.WebBrowserNavigatedEventArgs e)
        {
            // The check is an exact string comparison against AbsoluteUri, so the window closes
            // only if the url passed to show is already in that form.
            if (e != null && e.Url != null && e.Url.AbsoluteUri.Equals(localstring) && isCloseOnNavigateTrue)
            {
                FormBrowserControl.ShowSaveAsDialog();
                this.Close();
            }
        }

        public void ShowWebBrowser(string url, string scriptId)
        {
            this.Show();
            // The url must be absolute, because the Uri constructor is called without a relative
            // kind.
            BrowserControl.Navigate(new Uri(url));
        }

        public WebBrowser GetBrowserControl()
        {
            return BrowserControl;
        }
    }
}
