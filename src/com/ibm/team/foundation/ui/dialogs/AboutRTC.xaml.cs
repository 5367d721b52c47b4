/*
 * Code-behind for a dialog that shows the product build details and copies them to the clipboard.
 * Both the display and the copy format the build number and ID into the same resource template. A
 * failure in either is traced, not shown to the user.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.dialogs {
	/// <summary>
	/// Interaction logic for AboutRTC.xaml
	/// </summary>
	public partial class AboutRTC : RTCDialog {

		public AboutRTC(DependencyObject parent) {
			// Must run first, because FillInfo writes to the rtcInfo control that the markup
			// creates.
			InitializeComponent();
			// Parents the dialog to the given parent after the base constructor's default
			// parenting.
			WPFUtil.ParentToWin32Window(parent, this);
			FillInfo();
		}

		private void FillInfo() {
			try {
				string buildNumber, buildId;
				ProductHelpUtil.GetProductBuildID(out buildNumber, out buildId);

				// Fills the template's placeholders with the build number and build ID, in that
				// order.
				string product = String.Format(UiUtilsResources.ProductDetails, buildNumber, buildId);

				FlowDocument document = new FlowDocument();

				Paragraph p = new Paragraph();
				p.Inlines.Add(new Run(product));
				p.Inlines.Add(new LineBreak());
				document.Blocks.Add(p);

				rtcInfo.Document = document;
			} catch(Exception e) {
				// Shows an empty document instead of leaving the dialog half-built.
				rtcInfo.Document = new FlowDocument();
				RTCTrace.Exception(e);
			}
		}
		
		private void CopyInfo_Click( object sender, RoutedEventArgs e ) {
			DataObject data = new DataObject();
			try {
				// Clears the old clipboard contents before the new data is set.
				Clipboard.Clear();
				string buildNumber, buildId;
				ProductHelpUtil.GetProductBuildID(out buildNumber, out buildId);

				string product = String.Format(UiUtilsResources.ProductDetails, buildNumber, buildId);
				
				// Copy as text
				data.SetData(DataFormats.Text, product);

				// Passing true keeps the text on the clipboard after the application exits.
				Clipboard.SetDataObject(data, true);
			} catch (Exception ex) {
				// Passes the exception object, so the object overload writes it.
				RTCTrace.Msg(TraceLevel.Warning, ex);
			}
		}
	}
}
