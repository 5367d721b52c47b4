/*
 * Dialog code-behind that exports preferences to a file the user picks. Browsing with a save-file
 * dialog fills the location box and enables the action button for a non-empty path; PerformAction
 * then trims the path, asks RTCShellPreferencesManager.DefaultInstance to export, and reports
 * success or failure in a message dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.ui.explorer.resources;


namespace com.ibm.team.foundation.ui.explorer.preferences
{
    public partial class ExportPreferences : com.ibm.team.foundation.ui.dialogs.RTCDialog
	{
        #region Phlex properties
        private string exportFile;
        public string ExportFile
        {
            get { return exportFile; }
            set { exportFile = value; }
        }

		/// <summary>
		/// Parent is the owner used for the failure message, while the success message is owned by
		/// this dialog itself.
		/// </summary>
		public DependencyObject Parent
		{
			get ;
			set ;
		}
	    #endregion

        #region Constructor
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="parent">the parent for this dialog</param>
        public ExportPreferences(DependencyObject parent)
        {
            InitializeComponent ();
            this.Parent = parent;
            ButtonPanel.SetActionHandler(this);
        }
        #endregion

        /// <summary>
        /// Determine where to save the preferences
        /// </summary>
        private void OnBrowseLocation(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = UiUtils_WinExplorerResources.ExportDialog_Title;
            dialog.CreatePrompt = true;
            // When the overwrite box is checked the dialog does not ask before replacing an
            // existing file; CreatePrompt asks before creating a new one.
            dialog.OverwritePrompt = !_CheckBox_Overwrite.IsChecked.Value;
            // Two filter entries: .prefs files first, shown by default, then all files.
            dialog.Filter = "Preferences files (*.prefs)|*.prefs|All files (*.*)|*.*";
            dialog.FileName = string.Empty;

            // Cancelling leaves the location box and the button state unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _File_Location.Text = dialog.FileName;
                if (!string.IsNullOrEmpty(_File_Location.Text))
                    ButtonPanel.EnableActionButton = true;
                else
                    ButtonPanel.EnableActionButton = false;
            }
        }

        /// <summary>
        /// Invoke RTCShellPreferenceManager to export the preferences
        /// </summary>
        public override void PerformAction()
        {
            ExportFile = _File_Location.Text;
            // Trimming means leading or trailing spaces in the box are never passed to the export
            // or shown in the success message.
            ExportFile = ExportFile.Trim();
            try
            {
                RTCShellPreferencesManager.DefaultInstance.ExportPreferences(ExportFile);
                MessageDialog.Info(this, UiUtils_WinExplorerResources.Export_Successful_Title, string.Format(UiUtils_WinExplorerResources.Export_Successful_Message, ExportFile));
                // Reached only after a successful export; on failure the catch block reports the
                // error and base.PerformAction is not called.
                base.PerformAction();
            }
            catch (Exception ex)
            {
                // Logged at Error level, which RTCTrace.Msg writes regardless of switch settings;
                // the full exception text goes to the trace while the user sees only its message.
                RTCTrace.Msg(TraceLevel.Error, "Error exporting preferences " + ex);
                MessageDetails messageDetails = new MessageDetails(string.Format(UiUtils_WinExplorerResources.Export_Failed_Message, ex.Message));
                MessageDialog.Error(Parent, UiUtils_WinExplorerResources.Export_Failed_Title, messageDetails);
            }           
        }
    }
}
