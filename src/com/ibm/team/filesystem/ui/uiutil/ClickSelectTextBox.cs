/*
 * Makes a text box select all of its text when it gains keyboard focus or is double-clicked, and
 * makes the first click on an unfocused box only give it focus. The click handler focuses the box
 * and marks the click handled, so the caret placement that the click would cause does not undo the
 * SelectAll run by the focus handler.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace com.ibm.team.filesystem.ui.uiutil
{
    public class ClickSelectTextBox : TextBox
    {
        public ClickSelectTextBox()
        {
            // The final true makes each handler run even for events that inner parts of the
            // TextBox have already marked handled.
            AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton), true);
            AddHandler(GotKeyboardFocusEvent, new RoutedEventHandler(SelectTextBoxContents), true);
            AddHandler(MouseDoubleClickEvent, new RoutedEventHandler(SelectTextBoxContents), true);
        }

        static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Find the TextBox
            DependencyObject parent = e.OriginalSource as UIElement;
            while (parent != null && !(parent is TextBox))
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                
            if (parent is TextBox)
            {
                var textBox = (TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // If the text box is not yet focused, give it the focus and
                    // stop further processing of this click event.
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        static void SelectTextBoxContents(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null)
                textBox.SelectAll();
        }
    }
}
