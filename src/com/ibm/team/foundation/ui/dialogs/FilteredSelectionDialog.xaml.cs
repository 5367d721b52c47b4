/*
 * Selection dialog that hosts a FilteredSelectionUserControl in filteredSelectionGrid and wires
 * that control's list box back to itself. Selecting an item enables the action button, and
 * double-clicking an item runs PerformAction as if that button were pressed. The dialog registers
 * itself as the button panel's action handler, and GetResult reads the current selection from the
 * hosted control.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.usercontrols;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.dialogs {
    /// <summary>
    /// Interaction logic for FilteredSelectionDialog.xaml
    /// </summary>
    public partial class FilteredSelectionDialog : RTCDialog {

        /// <summary>
        /// Created in InitializeUserControl during construction; GetResult and the selection
        /// handler both read through it.
        /// </summary>
        FilteredSelectionUserControl filteredSelectionUsersControl;

        #region Constructor

        public FilteredSelectionDialog(DependencyObject parent, string dialogTitle, string filterLabel, List<SelectionListItem> itemsToDisplay) {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            InitializeDialogControls(dialogTitle, filterLabel, itemsToDisplay);

        }


        #endregion

        #region Handlers

        /// <summary>
        /// Handler for mouse double click event on the selection list box
        /// </summary>
        private void selectionListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // OriginalSource is the innermost element that was hit, such as text inside an item,
            // so the loop climbs the visual tree from there.
            DependencyObject rep = (DependencyObject)e.OriginalSource;

            // iteratively traverse the visual tree up to find a ListBoxItem
            while (rep != null && !(rep is ListBoxItem)) {
                rep = VisualTreeHelper.GetParent(rep);
            }

            // Null means the walk reached the top without meeting a ListBoxItem, for example after
            // a double-click on empty space in the list, which is ignored.
            if (rep == null)
                return;

            // a ListBoxItem was found, indicating that the user double-clicked on an ListBoxItem in the list box, equivalent to clicking OK
            this.PerformAction();
        }

        /// <summary>
        /// handler for selection changed event on the selection list box 
        /// </summary>
        private void selectionListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // This is recomputed on every selection change, so a cleared selection disables the
            // action button again.
            ButtonPanel.EnableActionButton = (filteredSelectionUsersControl.GetSelectedItem() == null) ? false : true;
        }

        public SelectionListItem GetResult() {
            return filteredSelectionUsersControl.GetSelectedItem();
        }


        #endregion

        #region Helpers

        private void InitializeDialogControls(string dialogTitle, string filterLabel, List<SelectionListItem> itemsToDisplay) {
            Title = dialogTitle;
            InitializeButtonPanel();

            InitializeUserControl(filterLabel, itemsToDisplay);

        }

        private void InitializeButtonPanel() {
            ButtonPanel.SetActionHandler(this);
            // The action button starts disabled because nothing is selected until the user picks
            // an item.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;

        }

        private void InitializeUserControl(string filterLabel, List<SelectionListItem> itemsToDisplay) {
            filteredSelectionUsersControl = new FilteredSelectionUserControl(filterLabel, itemsToDisplay);
            // Both handlers attach to the inner ListBox, not to the wrapper control, because the
            // double-click and selection events come from that list.
            filteredSelectionUsersControl.GetListBox().MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(selectionListBox_MouseDoubleClick);
            filteredSelectionUsersControl.GetListBox().SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(selectionListBox_SelectionChanged);
            filteredSelectionGrid.Children.Add(filteredSelectionUsersControl);
            // Focus is requested only after the control has been added to the grid.
            filteredSelectionUsersControl.SetInitialFocus();
        }

        #endregion

    }
}
