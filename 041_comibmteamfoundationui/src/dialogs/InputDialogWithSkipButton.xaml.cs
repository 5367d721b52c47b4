/*
 * Adds a Skip button to the input dialog's button grid. Pressing it closes the dialog with a null
 * Result and sets IsSkipped, which is how callers can tell a skip from a cancel, since Cancel also
 * leaves Result null.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An <see cref="InputDialog"/> with an additional Skip button
    /// </summary>
    public partial class InputDialogWithSkipButton : InputDialog
    {
        /// <summary>
        /// Stays false for OK and Cancel; only SkipButtonClick sets it.
        /// </summary>
        public bool IsSkipped = false;

        public InputDialogWithSkipButton(DependencyObject parent, string title, string message, string initialInput, string skipButtonlabel)
            : base(parent, title, message, initialInput)
        {
            AddSkipButton(skipButtonlabel);

        }

        private void AddSkipButton(string buttonText)
        {

            Button button = CreateButton(buttonText, SkipButtonClick);
            _buttonGrid.Children.Add(button);
        }

        private Button CreateButton(string buttonText, RoutedEventHandler clickHandler)
        {

            Button button = new Button();
            button.Content = buttonText;
            button.Margin = new Thickness(5, 0, 0, 0);
            button.MinWidth = 68.0;
            // HookUp Event Handler
            button.Click += clickHandler;

            return button;
        }


        private void SkipButtonClick(object sender, RoutedEventArgs e)
        {
            // This clears any text so that Result reads null after a skip, the same as after a
            // cancel.
            _dialogResult = null;
            IsSkipped = true;
            Close();
        }
    }
}
