/*
 * A message dialog that adds a longer details text to the content area of BasicMessageDialog; the
 * two constructors differ only in whether custom button labels are passed on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

namespace com.ibm.team.foundation.ui.dialogs
{
    public class DetailedMessageDialog : BasicMessageDialog
    {
        public DetailedMessageDialog(DependencyObject parent, String dialogTitle, String message, String details, Icon icon,
                       MessageBoxResult[] buttons, MessageBoxResult defaultButton)
            : base(parent, dialogTitle, message, icon, buttons, defaultButton)
        {
            SetDialogContent(CreateDialogContent(details));
        }

        public DetailedMessageDialog(DependencyObject parent, String dialogTitle, String message, String details, Icon icon,
                       MessageBoxResult[] buttons, MessageBoxResult defaultButton, String[] buttonLabels)
            : base(parent, dialogTitle, message, icon, buttons, defaultButton, buttonLabels)
        {
            SetDialogContent(CreateDialogContent(details));
        }

        /// <summary>
        /// Wraps the text and caps its height at 200 device-independent units; the vertical scroll
        /// bar appears only once the text is taller than that.
        /// </summary>
        private FrameworkElement CreateDialogContent(String details)
        {
            ScrollViewer sv = new ScrollViewer();
            sv.MaxHeight = 200;
            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextBlock tb = new TextBlock();
            tb.TextWrapping = TextWrapping.Wrap;
            tb.Text = details;
            sv.Content = tb;
            return sv;
        }
    }
}
