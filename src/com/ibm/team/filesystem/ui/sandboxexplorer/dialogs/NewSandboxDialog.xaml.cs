/*
 * Asks for a location for a new sandbox, typed or chosen with a folder browser, and validates it.
 * UpdateStatus runs SandboxUtil.ValidateAreaLocation on the text. An error shows its message and
 * disables the action button; otherwise the error is cleared and SelectedPath takes the resilient
 * form of the text.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.dialogs
{
    /// <summary>
    /// Interaction logic for NewSandboxDialog.xaml
    /// </summary>
    public partial class NewSandboxDialog : RTCDialog
    {
        public string SelectedPath { get; set; }

        /// <summary>
        /// Opens with an empty field; SelectedPath stays null until a path is set or valid text is
        /// entered.
        /// </summary>
        public NewSandboxDialog(DependencyObject parent)
            :this(parent,null)
        {}

        public NewSandboxDialog(DependencyObject parent, string sandboxPath)
        {
            InitializeComponent();
            this._Button_Panel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);
            // A null or empty path leaves both SelectedPath and the field blank.
            if (!string.IsNullOrEmpty(sandboxPath))
            {
                SelectedPath = sandboxPath;
                _Area_Location.Text = sandboxPath;
            }
        }

        private void OnBrowseLocation(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog browseDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The browser opens with no preselected folder, unlike the location already in the
            // field.
            browseDialog.SelectedPath = string.Empty;
            if (browseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = browseDialog.SelectedPath;
                string aPath = ResilientPath.GetResilientPath(path);
                _Area_Location.Text = aPath;
                // Validation is run directly after the text is set, and a cancelled browse leaves
                // the field and status alone.
                UpdateStatus();
            }
        }

        private void OnSetLocation(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {

            Status status = SandboxUtil.ValidateAreaLocation(_Area_Location.Text, null);

            _Button_Panel.EnableActionButton = !(status.Severity == Severity.ERROR);

            // On error SelectedPath is not cleared; it keeps the last valid value.
            if (status.Severity == Severity.ERROR)
            {
                _Top_StackPanel.OnError(status.Message);
            }
            else
            {
                _Top_StackPanel.ClearError();
                SelectedPath = ResilientPath.GetResilientPath(_Area_Location.Text);
            }
        }



    }
}
