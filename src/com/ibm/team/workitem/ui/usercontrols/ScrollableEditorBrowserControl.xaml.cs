using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.workitem.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for ScrollableEditorBrowserControl.xaml
	/// </summary>
	public partial class ScrollableEditorBrowserControl : UserControl
	{

		/// <summary>
		/// Defaults to an empty string; every change is pushed into the hosted browser.
		/// </summary>
		public static readonly DependencyProperty HtmlContentProperty =
		DependencyProperty.Register("HtmlContent", typeof(string),
		typeof(ScrollableEditorBrowserControl), new PropertyMetadata(string.Empty, OnHtmlContentChanged));

		/// <summary>
		/// Contains the HTML content to render in the browser
		/// </summary>
		public string HtmlContent
		{
			get { return (string)GetValue(HtmlContentProperty); }
			set { SetValue(HtmlContentProperty, value); }
		}

		private static void OnHtmlContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ScrollableEditorBrowserControl info = d as ScrollableEditorBrowserControl;
			// Skips the update once Cleanup has disposed the browser, or when the sender is not
			// this control.
			if (info != null && info.webBrowser != null && !info.webBrowser.IsDisposed)
			{
				info.webBrowser.DocumentText = e.NewValue as string;
			}
		}

		public ScrollableEditorBrowserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Cleans up all resources when this object has finished using the WebBrowser
		/// This way, memory is freed up and the parent window can be closed properly.
		/// </summary>
		public void Cleanup()
		{
			// The browser is disposed before the host that contains it.
			webBrowser.Dispose();
			formHost.Dispose();
		}
	}
}
