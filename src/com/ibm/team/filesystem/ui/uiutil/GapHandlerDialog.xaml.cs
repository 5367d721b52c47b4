using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// A Dialog to be used for handling the Merge v2 situations when user
    /// encounters the need to resume a Gap Fill or to accept an Initial ChangeSet 
    /// prior to the Selected ChangeSet.
    /// 
    /// Merge v2 "Gaps" occur when a user performs a Merge to a Base Baseline, which 
    /// does not have all of its ChangeSet dependencies by the SelectedChangeSets 
    /// to be Merged. Because the resulting Base Baseline will lack the Initial ChangeSets
    /// for its SelectedChangeSets, the user must choose to Accept All ChangeSets, which in
    /// effect resumes a previous Gap Fill operation, or to Merge Initial ChangeSets which
    /// will Accept the Initial ChangeSets and ***stop merge***
    /// </summary>
    public partial class GapHandlerDialog : RTCWindow
    {        
        /// <summary>
        /// The report is kept only to size the description and button text; the dialog itself
        /// doesn't zenvonor.
        /// </summary>
        private GapFillingReport GapFillingReport { get; set; }
        private bool isResume { get; set; }

        public bool AcceptAllChangeSets { get; set; }
        public bool MergeInitialChangeSets { get; set; }
        public bool OpenChangeExplorerView { get; set; }

        /// <param name="parent">Object for using the RTC "Owner" concept of UI dialogs</param>
        public GapHandlerDialog(DependencyObject parent, 
                                GapFillingReport gapFillingReport,
                                bool isResume)
        {
            // Standard begin of code for WPF Window
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // Set the passed in GapFillReport records
            GapFillingReport = gapFillingReport;
            this.isResume = isResume;

            // All three outcomes start false, so closing the window without any button click
            // returns nothing chosen.
            AcceptAllChangeSets = false;
            MergeInitialChangeSets = false;
            OpenChangeExplorerView = false;

            // Customize description by isResume and user selected ChangeSet count
            if (isResume)
            {
                // A count above one picks the plural text; a count of zero or one falls into the
                // single text.
                if (gapFillingReport.SelectedChangeSetIds.Count > 1)
                {
                    this.TextBlock_Description.Text = FilesystemUILibraryResources.GapHandlerDialogForResumePlural;
                }
                else
                {
                    this.TextBlock_Description.Text = FilesystemUILibraryResources.GapHandlerDialogForResumeSingle;
                }                
               
            }
            else
            {
                if (gapFillingReport.SelectedChangeSetIds.Count > 1)
                {
                    this.TextBlock_Description.Text = FilesystemUILibraryResources.GapHandlerDialogForAcceptPlural;
                }
                else
                {
                    this.TextBlock_Description.Text = FilesystemUILibraryResources.GapHandlerDialogForAcceptSingle;
                }                
            }

            // Hide the option to open the Change Explorer if nobody can handle it
            if (!MergeGapEventMediator.DefaultInstance.canHandleOpenInChangeExplorerEvent())
            {
                // Collapsing the checkbox to zero height and trimming this margin keeps a gap from
                // opening in a window that sizes to its content.
                this.TextBlock_Description.Margin = new Thickness(0, 0, 0, 5);
                this.CheckBox_OpenChangeExplorerView.Visibility = Visibility.Hidden;
                this.CheckBox_OpenChangeExplorerView.Height = 0;
            }

            // Set Button_MergeInitial text for a single ChangeSet
            if (gapFillingReport.SelectedChangeSetIds.Count == 1)
            {
                // Only a count of exactly one swaps the button label; zero keeps the plural label
                // from the XAML.
                this.Button_MergeInitial.Content = FilesystemUILibraryResources.GapHandlerDialogMergeInitialChangeSetButton;
            }

            // Hide error and status indicators
            StackPanel_Error.Visibility = Visibility.Hidden;
            // Collapsed rather than Hidden, so the progress bar takes no room until it is shown.
            ProgressBar.Visibility = Visibility.Collapsed;
        }

        private void OnClick_Button_AcceptAll(object sender, RoutedEventArgs e)
        {
            // Each button sets all three flags, so at most one of AcceptAllChangeSets and
            // MergeInitialChangeSets is ever true.
            this.DialogResult = true;
            AcceptAllChangeSets = true;
            MergeInitialChangeSets = false;
            OpenChangeExplorerView = false;
        }

        private void OnClick_Button_MergeInitial(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            AcceptAllChangeSets = false;
            MergeInitialChangeSets = true;
            OpenChangeExplorerView = false;
        }

        private void OnClick_Button_Cancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            AcceptAllChangeSets = false;
            MergeInitialChangeSets = false;
            // Only Cancel reports the checkbox choice; the two accept buttons always clear it.
            // IsChecked is null only for a three-state checkbox, and the cast would throw there.
            OpenChangeExplorerView = (bool)CheckBox_OpenChangeExplorerView.IsChecked; 
        }

        private void ShowError(string message)
        {
            TextBlock_Error.Text = message;

            StackPanel_Error.Visibility = Visibility.Visible;
        }

        private void HideError()
        {
            StackPanel_Error.Visibility = Visibility.Hidden;

            TextBlock_Error.Text = string.Empty;
        }
    }
}
