using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// A TextBox for WPF content hosted in a Windows Forms dialog, such as an options page. The
    /// dialog would otherwise take the arrow keys, the characters and Backspace for its own
    /// navigation; this box tells Windows that it wants them.
    /// </summary>
    public class HostedTextBox : TextBox
    {
        private const int WM_GETDLGCODE = 0x0087;
        private const int DLGC_WANTARROWS = 0x0001;
        private const int DLGC_HASSETSEL = 0x0008;
        private const int DLGC_WANTCHARS = 0x0080;

        private HwndSource hookedSource;

        public HostedTextBox()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null && source != hookedSource)
            {
                RemoveHook();
                source.AddHook(WndProc);
                hookedSource = source;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            RemoveHook();
        }

        private void RemoveHook()
        {
            if (hookedSource != null)
            {
                hookedSource.RemoveHook(WndProc);
                hookedSource = null;
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only while this box has the keyboard focus: other controls of the page keep the
            // dialog's usual key handling.
            if (msg == WM_GETDLGCODE && IsKeyboardFocusWithin)
            {
                handled = true;
                return new IntPtr(DLGC_WANTARROWS | DLGC_HASSETSEL | DLGC_WANTCHARS);
            }
            return IntPtr.Zero;
        }
    }
}
