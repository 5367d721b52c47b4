/*
 * Input dialog with an extra button, placed in column 1 of contentGrid, that opens the Windows
 * Forms folder browser. When the user confirms, the chosen path replaces the text box's contents.
 */
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An <see cref="InputDialog"/> with an additional button to browse for a folder
    /// </summary>
    public partial class InputDialogWithBrowseButton : InputDialog
    {

        public InputDialogWithBrowseButton(DependencyObject parent, string title, string message, string initialInput, string browseButtonText)
            : base(parent, title, message, initialInput)
        {
            // A null or empty label falls back to the resource text.
            string buttonText = !string.IsNullOrEmpty(browseButtonText) ? browseButtonText : UiUtilsResources.BrowseButtonText;
            AddBrowseButton(buttonText);

        }

        private void AddBrowseButton(string buttonText)
        {

            Button button = CreateButton(buttonText, BrowseButtonClick);
            // The button goes into column 1 of contentGrid; its row is left at the default of 0.
            Grid.SetColumn(button, 1);
            contentGrid.Children.Add(button);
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

        private void BrowseButtonClick(object sender, RoutedEventArgs e)
        {
            Forms.FolderBrowserDialog folderBrowserDialog = new Forms.FolderBrowserDialog();
            Forms.DialogResult result = folderBrowserDialog.ShowDialog();
            // Any other result, such as Cancel, leaves the current text unchanged.
            if (result == Forms.DialogResult.OK)
            {
                _inputBox.Text = folderBrowserDialog.SelectedPath;
            }
        }
    }
}
