/*
 * Hosts an embedded web browser whose page comes from the HtmlContent dependency property, so
 * bindings or code can hand it raw HTML. Each change to the property runs OnHtmlContentChanged,
 * which writes the new string into the browser's DocumentText. Errors while loading are traced and
 * passed to ExceptionHandler rather than thrown to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for WebBrowserControl.xaml
    /// </summary>
    public partial class WebBrowserControl : UserControl
    {
        public WebBrowserControl()
        {
            InitializeComponent();
        }

        public string HtmlContent
        {
            get { return (string)GetValue(HtmlContentProperty); }
            set { SetValue(HtmlContentProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, and registering OnHtmlContentChanged here is what ties
        /// the property to the browser.
        /// </summary>
        public static readonly DependencyProperty HtmlContentProperty =
                                                   DependencyProperty.Register("HtmlContent",
                                                   typeof(string),
                                                   typeof(WebBrowserControl),
                                           new PropertyMetadata(string.Empty, OnHtmlContentChanged));

        static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var browserControl = d as WebBrowserControl;
                // A value that is not a string reaches DocumentText as null because of the as
                // cast.
                browserControl.webBrowser.DocumentText = e.NewValue as string;
            }
            catch (Exception Ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WebBrowserControl:OnHtmlContentChanged: Error occurred in loading HtmlDocument" + Ex);
                ExceptionHandler.Handle(d, CommonMessages.ERROR_TITLE, CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE, Ex);
            }
        }
    }
}
