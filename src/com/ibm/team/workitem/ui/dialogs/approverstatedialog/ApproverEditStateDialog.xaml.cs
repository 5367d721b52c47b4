/*
 * Shows a dialog where an approver's approval state is picked from a combo box, and hands back a
 * new state only after the user has picked a different one. The constructor fills the combo and
 * preselects the current state, or the first list entry when there is none. It attaches the
 * selection handler only after that, so the preselection is not counted as a user change. The
 * handler turns the action button on or off and sets the changed flag. GetResults returns the
 * selection only when that flag is set, and null otherwise.
 */
namespace com.ibm.team.workitem.ui.dialogs.approverstatedialog
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.workitem.ui.editors.data;

    /// <summary>
    /// Interaction logic for ApproverEditStateDialog.xaml
    /// </summary>
    public partial class ApproverEditStateDialog : RTCDialog
    {
        bool isStateChanged = false;
        private ApprovalState selectedState;
        private readonly ApprovalState currentState;

        public ApproverEditStateDialog(string userName, IList<ApprovalState> stateList, ApprovalState currentState)
        {
            InitializeComponent();
            ButtonPanel.SetActionHandler(this);

            approvalUsername_Text.Text = userName;
            // With no current state the first entry is preselected, so the list must then hold at
            // least one item.
            selectedState = (currentState == null) ? stateList[0] : currentState;
            this.currentState = currentState;
            approvalStateSelection_Combo.ItemsSource = stateList;
            approvalStateSelection_Combo.SelectedItem = selectedState;
            isStateChanged = false;
            // The handler is attached after SelectedItem is set, so the preselection above raises
            // no change and isStateChanged stays false.
            approvalStateSelection_Combo.SelectionChanged += ApprovalStateSelectionComboSelectionChanged;
        }

        private void EnableActionButton()
        {
            ButtonPanel.EnableActionButton = true;
        }

        private void DisableActionButton()
        {
            ButtonPanel.EnableActionButton = false;
        }

        private void ApprovalStateSelectionComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectedState = approvalStateSelection_Combo.SelectedItem as ApprovalState;

            if (selectedState == null)
            {
                DisableActionButton();
                return;
            }
            // With no prior state, any non-null pick counts as a change.
            if (currentState == null)
            {
                isStateChanged = true;
                EnableActionButton();
                return;
            }
            // States are compared by StateId, not by reference, so a different object with the
            // same id counts as unchanged and disables the action button.
            if (!selectedState.StateId.Equals(currentState.StateId))
            {
                isStateChanged = true;
                EnableActionButton();
                return;
            }
            DisableActionButton();
            return;
        }

        /// <summary> Returns the approval state selected. </summary>
        /// <returns> The approval state selected. </returns>
        internal ApprovalState GetResults()
        {
            // Null tells the caller that no change was made.
            return this.isStateChanged ? this.selectedState : null;
        }
    }
}
