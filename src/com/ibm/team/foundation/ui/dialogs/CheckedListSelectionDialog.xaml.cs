using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// This is a dialog with a CheckList.
    /// Every data provided has the interface ICheckedSelectionDialogData.
    /// </summary>
    public partial class CheckedListSelectionDialog : RTCDialog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the UI element which is the parent of the dialog.</param>
        /// <param name="dialogTitle">the dialog title</param>
        /// <param name="headLine">the message for the user</param>
        /// <param name="itemsToDisplay">the checklist items</param>
        public CheckedListSelectionDialog(DependencyObject parent, string dialogTitle,
                                          string headLine, ICheckedSelectionDialogData[] itemsToDisplay)
        {
            InitializeComponent();
            Title = dialogTitle;
            textHeadline.Text = headLine;
            // A null array leaves the list empty. The action button then changes only through the
            // select buttons and check changes.
            if (itemsToDisplay != null)
                for (int i = 0; i < itemsToDisplay.Length; i++)
                    checkedListBox.Items.Add(itemsToDisplay[i]);
            ButtonPanel.SetActionHandler(this);
        }

        private void OnSelectAll(object sender, RoutedEventArgs e)
        {
            checkedListBox.SelectAll();
            ButtonPanel.EnableActionButton = true;
            // Marked handled so the click does not bubble further up the element tree.
            e.Handled = true;
        }

        private void OnDeselectAll(object sender, RoutedEventArgs e)
        {
            checkedListBox.UnselectAll();
            // With nothing selected there is nothing to act on, so the action button is disabled
            // to match.
            ButtonPanel.EnableActionButton = false;
            e.Handled = true;
        }

        /// <summary>
        /// returns the checked items.
        /// </summary>
        public ICheckedSelectionDialogData[] GetSelectedItems()
        {
            // Follows the order of SelectedItems. An empty selection yields an empty array, never
            // null. Items that do not implement ICheckedSelectionDialogData become null entries.
            int itemCount = checkedListBox.SelectedItems.Count;
            ICheckedSelectionDialogData[] SelectedItems = new ICheckedSelectionDialogData[itemCount];
            for (int i = 0; i < itemCount; i++)
                SelectedItems[i] = checkedListBox.SelectedItems[i] as ICheckedSelectionDialogData;
            return SelectedItems;
        }

        /// <summary>
        /// Each checkbox is bound to its ListBoxItem.IsSelected, so checking an item selects it.
        /// The action button is enabled only while at least one item is selected.
        /// </summary>
        private void CheckBox_Changed(object sender, RoutedEventArgs e)
        {
            if (checkedListBox.SelectedItems.Count > 0)
                ButtonPanel.EnableActionButton = true;
            else
                ButtonPanel.EnableActionButton = false;
        }
    }
}
