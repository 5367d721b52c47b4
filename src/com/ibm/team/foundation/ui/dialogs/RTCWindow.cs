/*
 * Base window with shared sizing, icon, system background and owner parenting for the product's
 * dialogs. The parent-taking constructor first runs the default setup, then re-parents to the
 * given object.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs {
	public class RTCWindow : Window {

		public RTCWindow() {
			this.Height = 400;
			this.Width = 500;
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.ResizeMode = ResizeMode.CanResizeWithGrip;
			this.ShowInTaskbar = false;
			// Height follows the content, so the 400 set above is only an initial value, while
			// Width stays at 500.
			this.SizeToContent = SizeToContent.Height;
			this.SnapsToDevicePixels = true;
			
			// Pack URI naming an image compiled into the UiUtils assembly.
			string iconUri = "pack://application:,,,/" + "UiUtils" + ";component/" + "images/" + "RTC_16.png";
			this.Icon = BitmapFrame.Create(new Uri(iconUri));

            // A resource reference, so the background follows changes to the system control color.
            this.SetResourceReference( Window.BackgroundProperty, SystemColors.ControlBrushKey );

			WPFUtil.ParentToWin32Window( this );
		}



		public RTCWindow( DependencyObject parent ) : this() {
			WPFUtil.ParentToWin32Window( parent, this );
		}
	}
}
