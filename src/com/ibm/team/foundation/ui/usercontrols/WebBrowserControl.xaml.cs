/*
 * Wraps a browser in a user control and exposes its HTML as the bindable HtmlContent dependency
 * property. Each change of HtmlContent runs OnHtmlContentChanged, which writes the new string into
 * the browser's DocumentText.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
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
        /// The String.Empty default never reaches the browser, because the callback only fires on
        /// an actual value change.
        /// </summary>
        public static readonly DependencyProperty HtmlContentProperty =
            DependencyProperty.Register("HtmlContent", typeof(string), typeof(WebBrowserControl), new PropertyMetadata(String.Empty, OnHtmlContentChanged));

        //Callback from the DependencyProperty. When HtmlContent changes, the browser shows the new content
        private static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {   
            // The cast cannot yield null here because the property is registered with this class
            // as its owner.
            WebBrowserControl userControl = d as WebBrowserControl;
            userControl.Browser.DocumentText = e.NewValue as string;
        }
    }
}
