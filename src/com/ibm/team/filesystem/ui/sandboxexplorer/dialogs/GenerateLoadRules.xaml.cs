/*
 * Shows a dialog that lists load rule files from a LoadRuleGenerationData, lets the user pick a
 * destination folder, and renames one selected file at a time. The data object is both the binding
 * context and the result. The folder browser writes DestinationFolder into it, and
 * RenameFileDialog edits the selected LoadRuleFile in place, after which the list is redrawn.
 * Selection changes track SelectedFile and turn the rename button on or off. The action button
 * starts disabled when there are no files.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System.Windows.Forms;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.dialogs
{
    /// <summary>
    /// Interaction logic for GenerateLoadRules.xaml
    /// </summary>
    public partial class GenerateLoadRules : RTCDialog
    {
        public LoadRuleGenerationData Data { get; private set; }
        private LoadRuleFile SelectedFile { get; set; }
        public GenerateLoadRules(LoadRuleGenerationData data)
        {
            Data = data;
            this.DataContext = data;

            InitializeComponent();
            this.textblock_loadruleMessage.Text = string.Format(SCMUIConstants.LOAD_RULE_FILE_NAME_MESSAGE, data.SandboxPath);

            ButtonPanel.SetActionHandler(this);

            // Count is never negative, so this disables the action button only when the file list
            // is empty.
            if (data.LoadRuleFiles.Count <= 0)
            {
                ButtonPanel.EnableActionButton = false;
            }
        }

        private void BrowseDestination(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The browser opens at the current destination, and a cancel leaves both the data and
            // the text box unchanged.
            folderBrowserDialog.SelectedPath = Data.DestinationFolder;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Data.DestinationFolder = folderBrowserDialog.SelectedPath;
                this.textbox_destination.Text = Data.DestinationFolder;
            }
        }

        private void OnRename(object sender, RoutedEventArgs e)
        {
            if (SelectedFile != null)
            {
                RenameFileDialog renameDialog = new RenameFileDialog(this, SelectedFile);
                renameDialog.ShowDialog();
                // Only a confirmed rename redraws the list, so the edited Filename shows; a
                // cancelled rename changes nothing.
                if (renameDialog.DialogResult == true)
                {
                    this.listbox_filenames.Items.Refresh();
                }
            }

        }

        private void OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection clears SelectedFile and disables rename. When more than one
            // item is added, or the added item is not a LoadRuleFile, the previous selection and
            // button state stay as they were.
            if ((e.AddedItems == null) || (e.AddedItems.Count < 1))
            {
                SelectedFile = null;
                EnableRenameButton(false);
                return;
            }

            if (e.AddedItems.Count == 1)
            {
                Object selectedItem = e.AddedItems[0];
                if (selectedItem is LoadRuleFile)
                {
                    SelectedFile = selectedItem as LoadRuleFile;
                    EnableRenameButton(true);
                }
            }
        }

        private void EnableRenameButton(bool enable)
        {
            this.renameButton.IsEnabled = enable;
        }
    }
}
