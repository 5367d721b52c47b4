namespace com.ibm.team.process.ui.web
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.process.ui.richhover;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.common.exception;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RichHoverWindow.xaml
    /// </summary>
    public partial class RichHoverWindow : Window
    {
        private RichHoverData hoverData;

        private Boolean closed;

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
        /// Initialize the component
        /// </summary>
        public RichHoverWindow()
        {
            InitializeComponent();
            hoverControl.AllowWebBrowserDrop = false;
            hoverControl.AllowNavigation = true;
            hoverControl.IsWebBrowserContextMenuEnabled = false;
            closed = false;
            closeButton.ToolTip = CoreResourcesUtil.RichHoverCloseStr;
            Close.ToolTip = CoreResourcesUtil.RichHoverCloseStr;
            ShowMore.ToolTip = CoreResourcesUtil.RichHoverShowMoreStr;
            // This replaces the process-wide certificate callback in the same way as the picker,
            // and the last window constructed decides it.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            RepositoryUtils.SetSecurityProtocol();
        }

        /// <summary>
        /// Catches the mouseclick down event on the rich hover window
        /// to just allow to move it arount
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">mouse event args</param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Shows the url and matches width and height of the control
        /// provided in the RichHoverData objects to the size of the opened
        /// browser control
        /// </summary>
        /// <param name="hData">hover data object</param>
        /// <param name="startUpLoc">startup location</param>
        public void OpenURL(RichHoverData hData, Point startUpLoc)
        {
            if (hData != null)
            {
                // Nothing is shown when neither preview address is set. The small preview is
                // preferred, and Show More stays enabled only when a large preview exists.
                if (!string.IsNullOrEmpty(hData.SmallPreview) || !string.IsNullOrEmpty(hData.LargePreview))
                {
                    this.hoverData = hData;
                    if (!string.IsNullOrEmpty(this.hoverData.SmallPreview))
                    {
                        OpenURL(hoverData.SmallPreview, hoverData.SmallSize, startUpLoc);
                    }
                    else if (!string.IsNullOrEmpty(this.hoverData.LargePreview))
                    {
                        OpenURL(hoverData.LargePreview, hoverData.LargeSize, startUpLoc);
                    }
                    if (string.IsNullOrEmpty(hData.LargePreview))
                    {
                        ShowMore.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the url and matches width and height of the control to the size
        /// of the opened browser control
        /// </summary>
        /// <param name="previewUrl">url to open</param>
        /// <param name="size">size</param>
        /// <param name="startUpLoc">startup location</param>
        private void OpenURL(String previewUrl, System.Windows.Size size, System.Windows.Point startUpLoc)
        {
            // Cookies must be in the WinInet store before navigating, so the preview loads with
            // the signed-in session.
            SetSessionCookies(previewUrl);
            System.Windows.Rect workingArea = SystemParameters.WorkArea;
            this.Left = startUpLoc.X;
            // hoverControl initialized to tiny size
            if (startUpLoc.Y + size.Height >= workingArea.Height)
            {
                // closer towards bottom of screen
                this.Top = Math.Abs(startUpLoc.Y - size.Height);
            }
            else
            {
                this.Top = startUpLoc.Y;
            }

            // The sizes are truncated to whole pixels because the hosted browser control takes
            // integer sizes.
            this.Width = hoverControl.Width = (int)size.Width;
            this.Height = hoverControl.Height = (int)size.Height;

            Visibility = Visibility.Visible;

            hoverTitle.Text = HtmlToStringConverter.Convert(hoverData.Title);
            if(!string.IsNullOrEmpty(hoverData.IconUrl))
            {
                try
                {
                    // A bad or unreachable icon address is ignored, and the hover is shown without
                    // an icon.
                    icon.Source = new BitmapImage(new Uri(hoverData.IconUrl));
                }
                catch (Exception)
                {
                }
            }

            // This handler is attached on every OpenURL call, so repeated calls on one window
            // stack handlers.
            hoverControl.Navigated += new WebBrowserNavigatedEventHandler(hoverControl_Navigated);
            hoverControl.Navigate(previewUrl);
        }

        /// <summary>
        /// Set the deactivation listener after navigation completed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void hoverControl_Navigated(Object sender, WebBrowserNavigatedEventArgs e)
        {
            if (e != null && e.Url != null && !e.Url.AbsolutePath.Equals("blank"))
            {
                // The deactivation listener is attached only after a real page loads, so focus
                // changes during loading do not close the hover. It is added on every such
                // navigation.
                Deactivated += new EventHandler(RichHoverWindow_Deactivated);
            }
        }
        
        /// <summary>
        /// On deactivation event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param> 
        private void RichHoverWindow_Deactivated(object sender, EventArgs e)
        {
            // A hover still loading, for example after Show More, is not closed on deactivation.
            if (!hoverControl.IsDisposed && !hoverControl.IsBusy)
            {
                CloseHover();
            }
        }

        /// <summary>
        /// Open the large preview url provided in the RichHoverData object
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">routed event args</param>
        private void OnShowMore(Object sender, RoutedEventArgs e)
        {
            if (this.hoverData != null)
            {
                // Switching to the large preview waits for the current page to finish loading.
                if (!string.IsNullOrEmpty(this.hoverData.LargePreview) && hoverControl.ReadyState == WebBrowserReadyState.Complete)
                {
                    hoverControl.Navigate(this.hoverData.LargePreview);
                }
            }
        }

        /// <summary>
        /// Closes the RichHover
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">routed event args</param>
        private void OnCloseClicked(Object sender, RoutedEventArgs e)
        {
            CloseHover();
        }

        /// <summary>
        /// On closing event
        /// </summary>
        /// <param name="e">cancel event</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Marks the window closed on any close path, so CloseHover never disposes the control
            // or closes the window twice.
            closed = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Close the Rich Hover
        /// </summary>
        public void CloseHover()
        {
            if (!closed)
            {
                // The browser is stopped and disposed before the window closes, so it does not
                // keep running after the hover is gone.
                hoverControl.Stop();
                hoverControl.Dispose();
                base.Close();
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseHover();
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
                    return;
                }
                CookieCollection session = GetRepositorySessionCookies(repository);
                if(session != null)
                {
                    for(int i = 0; i < session.Count; i ++)
                    {
                        Cookie cookie = session[i];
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
                // Failures are only traced, and the hover still opens without a session.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception during evaluating and setting session cookies: " + e);
            }
        }

    }
    
}
