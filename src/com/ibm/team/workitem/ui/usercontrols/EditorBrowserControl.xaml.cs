/*
 * Hosts a Windows Forms WebBrowser in WPF and shows the HTML held in the HtmlContent dependency
 * property, so setting or binding that property pushes new markup into the browser. Cleanup
 * disposes webBrowser and FormHost; after that, changes to HtmlContent are ignored because the
 * change callback skips a disposed browser.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using RichTextBox = System.Windows.Controls.RichTextBox;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for EditorBrowserControl.xaml
    /// </summary>
    public partial class EditorBrowserControl
    {
        public static readonly DependencyProperty HtmlContentProperty =
            DependencyProperty.Register("HtmlContent", 
                                        typeof(string),
                                        typeof(EditorBrowserControl),
                                        new PropertyMetadata(string.Empty, OnHtmlContentChanged)
                                        );

        public string HtmlContent
        {
            get
            {
                return (string) GetValue(HtmlContentProperty);
            }
            set
            {
                SetValue(HtmlContentProperty, value);
            }
        }

        static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditorBrowserControl ebc = d as EditorBrowserControl;
            // A value set while webBrowser is null or disposed is skipped, and nothing in this
            // class pushes it to the browser later.
            if (ebc != null && ebc.webBrowser != null && !ebc.webBrowser.IsDisposed)
                ebc.webBrowser.DocumentText = e.NewValue as string;

        }

        public EditorBrowserControl()
        {
            InitializeComponent();
        }

        public void Cleanup()
        {
            webBrowser.Dispose();
            FormHost.Dispose();
        }
    }
}
