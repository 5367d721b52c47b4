/*
 * Checks and records where a change log is saved. The constructor wires the file and clipboard
 * radio buttons and the location combo box so that checking, selecting or typing re-runs
 * checkValidityOfSaveLocation, which enables or disables the action button and shows an error or
 * warning. Typed text goes to ChangeLogOptions.UpdateNewLocation only while the button stays
 * enabled. PerformAction commits the location, trims the remembered list, saves the parameters and
 * closes with a true result.
 */
namespace com.ibm.team.filesystem.changeset.ui
{
    using System;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.core.io;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Dialog for choosing where a change log is saved
    /// </summary>
    public partial class SaveChangeLogOptionsView : RTCDialog
    {
        /// <summary>
        /// Cap on remembered locations; with 12 saved entries, PerformAction keeps items 0 through
        /// 9.
        /// </summary>
        private const int maxSavedAreaLocations = 10;

        /// <summary>
        /// Create new save change log options view
        /// </summary>
        public SaveChangeLogOptionsView()
        {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.ChangeLogOptions._RadioButton_File.Checked += new RoutedEventHandler(_File_Checked);
            this.ChangeLogOptions._RadioButton_Clipboard.Checked += new RoutedEventHandler(this._RadioButton_Clipboard_Checked);
            // The file check handler is reused here, which works because SelectionChangedEventArgs
            // derives from RoutedEventArgs.
            ChangeLogOptions._Area_Location_Combo.SelectionChanged += new SelectionChangedEventHandler(this._File_Checked);
            ChangeLogOptions._Area_Location_Combo.Loaded += new RoutedEventHandler(this._Area_Location_Combo_Loaded);
            // When the stored parameters say file, the stored area location is preselected.
            if (ChangeLogOptions.Parms.SaveToFile)
            {
                ChangeLogOptions._Area_Location_Combo.SelectedItem = this.ChangeLogOptions.Parms.AreaLocation;
            }   
        }

        private void _Area_Location_Combo_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox aComboBox = sender as ComboBox;
            if (aComboBox as ComboBox != null)
            {
                // Typing in the editable combo raises the bubbling TextChanged event of its inner
                // text box, caught here on the combo so each edit is validated.
                aComboBox.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.Controls.TextChangedEventHandler(TargetTextBox_TextChanged));
            }
        }

        private void TargetTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ComboBox aComboBox = sender as ComboBox;

            // Text is used instead of SelectedItem so typed paths that are not in the list are
            // also checked.
            string selectedLocation = aComboBox.Text;
            checkValidityOfSaveLocation(selectedLocation);
            if (ButtonPanel.EnableActionButton) {
                ChangeLogOptions.UpdateNewLocation(selectedLocation);
            }
        }

        private void _RadioButton_Clipboard_Checked(object sender, RoutedEventArgs e)
        {
            this.TopStackPanel.ClearError();
            this.ButtonPanel.EnableActionButton = true;
        }

        private void _File_Checked(object sender, RoutedEventArgs e)
        {
            string selectedLocation = ChangeLogOptions._Area_Location_Combo.SelectedItem as string;
            checkValidityOfSaveLocation(selectedLocation);
        }

        /// <summary>
        /// The first rule that fails disables the action, shows its message and returns. A null
        /// result from IsPathRooted lets the path pass the rooted check.
        /// </summary>
        private void checkValidityOfSaveLocation(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                ButtonPanel.EnableActionButton = false;
                TopStackPanel.OnError("Please enter a filename");
                return;
            }
            if (ResilientPath.IsPathRooted(path) != null && !ResilientPath.IsPathRooted(path).Value)
            {
                ButtonPanel.EnableActionButton = false;
                TopStackPanel.OnError("Please enter an absolute pathname. It should start with a '/'.");
                return;
            }
            if (ResilientPath.IsDirectory(path))
            {
                ButtonPanel.EnableActionButton = false;
                string message = string.Format("{0} is a folder. Please enter the path to a file.", path);
                TopStackPanel.OnError(message);
                return;
            }
            // An existing file is only a warning, raised only while the file option is checked,
            // and saving stays enabled.
            if (ResilientPath.IsFile(path) && this.ChangeLogOptions._RadioButton_File.IsChecked != null && ChangeLogOptions._RadioButton_File.IsChecked.Value)
            {
                String warning = string.Format("The file {0} already exists", path);
                TopStackPanel.OnWarning(warning);
                ButtonPanel.EnableActionButton = true;
                return;
            }
            ButtonPanel.EnableActionButton = true;
            TopStackPanel.ClearError();
        }

        #region RTCDialog members

        public override void PerformAction()
        {
            // The new location is committed before trimming and saving, so it is counted against
            // the cap.
            ChangeLogOptions.UpdateWithNewLocation();
            if (this.ChangeLogOptions.Parms.SavedAreaLocations.Count > maxSavedAreaLocations)
            {
                this.ChangeLogOptions.Parms.SavedAreaLocations = this.ChangeLogOptions.Parms.SavedAreaLocations.GetRange(0, maxSavedAreaLocations);
            }
            this.ChangeLogOptions.Parms.Save();
            this.DialogResult = true;
        }
        #endregion
    }
}
