using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for AccessGroupSelectionDialog.xaml
    /// </summary>
    public partial class AccessGroupSelectionDialog : RTCDialog
    {
        public AccessGroupSelectionDialog(DependencyObject parent, AccessGroupPickerDataContext context)
        {
            this.InitializeComponent();
            // Parents the dialog to the window of the given WPF element so that it opens owned by
            // that window.
            WPFUtil.ParentToWin32Window(parent, this);

            this.Picker.InitPicker(context);

            // Double-clicking a group closes the dialog with a true result, like pressing OK.
            Picker.AccessGroupDoubleClicked += OnFinish;
            Picker.AccessGroupSelected += PerformAccessGroupSelected;
            Picker.AccessGroupUnselected += PerformAccessGroupUnselected;

            // OK stays disabled until the picker reports a selection, so a true result from OK
            // always comes with a non-null SelectedAccessGroup.
            this.Button_OK.IsEnabled = false;
            this.Button_Cancel.IsEnabled = true;
        }

        /// <summary>
        /// Get the selected access group
        /// </summary>
        public BasicAccessGroupDetails SelectedAccessGroup { get; private set; }

        /// <summary>
        /// Method for retrieving the selecete access group
        /// </summary>
        /// <returns>the selected group</returns>
        public BasicAccessGroupDetails GetSelectedAccessGroup()
        {
            return SelectedAccessGroup;
        }

        /// <summary>
        ///  Callback for access group selection
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void PerformAccessGroupSelected(object sender, EventArgs e)
        {
            this.SelectedAccessGroup = this.Picker.GetSelectedAccessGroup();
            this.Button_OK.IsEnabled = true;
        }

        /// <summary>
        ///  Callback for access group unselection
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void PerformAccessGroupUnselected(object sender, EventArgs e)
        {
            this.SelectedAccessGroup = null;
            this.Button_OK.IsEnabled = false;
        }

        /// <summary>
        /// Callback for button clicks
        /// </summary>
        /// <param name="obj">event sender</param>
        /// <param name="args">event arguments</param>
        private void OnFinish(Object obj, EventArgs args)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Callback for the cancel button
        /// </summary>
        /// <param name="obj">event sender</param>
        /// <param name="args">event arguments</param>
        private void OnCancel(Object obj, EventArgs args)
        {
            // The picker search is cancelled before the dialog closes on cancel. The OK path does
            // not call this.
            Picker.CancelSearch();
            this.DialogResult = false;
        }
    }
}
