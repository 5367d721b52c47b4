/*
 * Shows a warning window listing link problem messages, with their count and the system warning
 * icon. A toggle button shows or hides the list, resizing the window by the list's height. The OK
 * button can turn off further link prompts through the shared preferences before closing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;
using Image=System.Windows.Controls.Image;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs{

    public partial class SymlinkWarning : Window{

        public SymlinkWarning(IList<string> warningMessages){
            InitializeComponent();
            listbox_warningMessages.ItemsSource = warningMessages;
            // The message count is inserted into the summary text; for example, three messages
            // give the format argument 3.
            textblock_SymlinkBasicWarningMessage.Text = string.Format(SCMUILibraryResources.SymlinkWarningBasicMessage, warningMessages.Count);

            System.Windows.Media.Imaging.BitmapSource winIcon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            warningIcon.Width = winIcon.Width;
            warningIcon.Height = winIcon.Height;
            warningIcon.Source = winIcon;
        }

        private void DetailsButtonClick(object sender, RoutedEventArgs e){
            // IsChecked is nullable, and only an explicit true shows the list. The window grows
            // and shrinks by the list box's fixed Height, so each show is matched by an equal
            // shrink.
            if (ShowDetailsButton.IsChecked != null && (bool) ShowDetailsButton.IsChecked){
                ShowDetailsButton.Content = SCMUILibraryResources.HideDetailsButtonLabel;
                warningSection.Visibility = Visibility.Visible;
                Height += listbox_warningMessages.Height;
            } else{
                ShowDetailsButton.Content = SCMUILibraryResources.ShowDetailsButtonLabel;
                warningSection.Visibility = Visibility.Hidden;
                Height -= listbox_warningMessages.Height;
            }
        }

        private void OkButtonClick(object sender, RoutedEventArgs e){
            // When ticked, this stops prompting for broken links and turns off both link warning
            // preferences; when unticked, the preferences are left unchanged.
            if (checkbox_DoNotShowAgain.IsChecked != null && (bool) checkbox_DoNotShowAgain.IsChecked){
                ScmPreferences.Instance.NeverPromptForBrokenLinks = true;
                ScmPreferences.Instance.ShowWarningForBrokenSymbolicLinks = false;
                ScmPreferences.Instance.ShowWarningForNonInteroperableLinks = false;
            }
            Close();
        }
    }
}
