/*
 * Shows an inline message with a refresh link. ShowHint makes the message visible and stores the
 * callback, and HideHint clears both. Clicking the link hides the message and then runs the stored
 * callback, if there is one.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.build.ui.editors.buildresult {
    /// <summary>
    /// Interaction logic for BuildEditorUpdateHintControl.xaml
    /// </summary>
    internal partial class BuildEditorUpdateHintControl : UserControl {
        private RefreshHandler Handler;
        public BuildEditorUpdateHintControl() {
            InitializeComponent();
            // Starts hidden, so nothing appears until ShowHint is called.
            MessageBlock.Visibility = Visibility.Collapsed;
        }

        public void ShowHint(string message, RefreshHandler _handler) {
            Message.Text = message;
            MessageBlock.Visibility = Visibility.Visible;
            Handler = _handler;
        }

        public void HideHint() {
            Message.Text = "";
            MessageBlock.Visibility = Visibility.Collapsed;
            Handler = null;
        }

        private void RefreshLink_Click(object sender, RoutedEventArgs e) {
            MessageBlock.Visibility = Visibility.Collapsed;
            if (Handler != null) {
                Handler.Invoke();
            }

        }

    }
}
