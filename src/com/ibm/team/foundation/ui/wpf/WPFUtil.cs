using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.font;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// Helpers for showing and parenting WPF windows. Showing and parenting go through the
    /// current client UI provider, so each host decides how its dialogs are owned and shown.
    /// </summary>
    public static class WPFUtil
    {
        private const int SC_CLOSE = 0xF060;
        private const int MF_BYCOMMAND = 0x0000;
        private const int MF_GRAYED = 0x0001;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Shows the window modally through the current client UI provider.
        /// </summary>
        public static bool? ShowModalDialog(this Window window)
        {
            return ClientUIEnvironment.CurrentClientUIProvider.ShowModalDialog(window);
        }

        /// <summary>
        /// Shows the window modally so that dialogs it opens may come above it.
        /// </summary>
        public static bool? ShowModalDialogOverridableByChildren(this Window window)
        {
            return ClientUIEnvironment.CurrentClientUIProvider.ShowModalDialogOverridableByChildren(window);
        }

        /// <summary>
        /// Shows the window without blocking.
        /// </summary>
        public static void ShowWindow(Window window)
        {
            ClientUIEnvironment.CurrentClientUIProvider.ShowWindow(window);
        }

        /// <summary>
        /// Gives the window the host's dialog owner.
        /// </summary>
        public static void ParentToWin32Window(Window target)
        {
            ClientUIEnvironment.CurrentClientUIProvider.ParentToWin32Window(null, target);
        }

        /// <summary>
        /// Makes target an owned window of the window that contains parent; without one, of the
        /// host window.
        /// </summary>
        public static void ParentToWin32Window(DependencyObject parent, Window target)
        {
            ClientUIEnvironment.CurrentClientUIProvider.ParentToWin32Window(parent, target);
        }

        /// <summary>
        /// Makes target an owned window of the given Win32 window.
        /// </summary>
        public static void ParentToWin32Window(IntPtr parentHwnd, Window target)
        {
            SetOwnerToWin32Window(parentHwnd, target);
        }

        /// <summary>
        /// Sets a Win32 window as the owner of target. IntPtr.Zero leaves it without owner.
        /// </summary>
        public static void SetOwnerToWin32Window(IntPtr ownerHandle, Window target)
        {
            WindowInteropHelper helper = new WindowInteropHelper(target);
            helper.Owner = ownerHandle;
        }

        /// <summary>
        /// Greys out the close box of the window's system menu. Has no effect before the window
        /// has a handle.
        /// </summary>
        public static void DisableWindowCloseBox(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }
            IntPtr menu = GetSystemMenu(handle, false);
            if (menu != IntPtr.Zero)
            {
                EnableMenuItem(menu, SC_CLOSE, MF_BYCOMMAND | MF_GRAYED);
            }
        }

        /// <summary>
        /// Gives the element the host's dialog font, when the host has one.
        /// </summary>
        public static void ApplyEnvironmentFont(FrameworkElement element)
        {
            System.Drawing.Font font = EnvironmentFontService.GetDialogFont();
            if (font == null)
            {
                return;
            }
            // A point is 1/72 inch and a WPF unit 1/96 inch.
            double size = font.SizeInPoints * 96.0 / 72.0;
            // Both properties are inherited, so the children of the element take them too.
            element.SetValue(TextElement.FontFamilyProperty, new FontFamily(font.Name));
            element.SetValue(TextElement.FontSizeProperty, size);
        }
    }
}
