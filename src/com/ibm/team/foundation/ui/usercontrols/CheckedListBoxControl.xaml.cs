/*
 * Wraps a list box whose selection stands for the checked state. It gives callers lists and counts
 * of selected and unselected items, plus select-all and deselect-all actions. Selection changes,
 * double-clicks and the two bulk actions are each passed on as this control's own event, with the
 * control as sender and null arguments. The private click handlers only call the public SelectAll
 * and DeselectAll, so a button click and a call from code raise the same events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for CheckedListBoxControl.xaml
    /// </summary>
    public partial class CheckedListBoxControl : UserControl
    {
        public CheckedListBoxControl()
        {
            this.InitializeComponent();
        }

        public event EventHandler<EventArgs> OnSelectionChanged_CheckedListBox;

        public event EventHandler<EventArgs> OnMouseDoubleClick_CheckedListBox;

        public event EventHandler<EventArgs> OnSelectAll_CheckedListBox;

        public event EventHandler<EventArgs> OnDeselectAll_CheckedListBox;

        /// <summary>
        /// Return list of selected items in checkedlistbox
        /// </summary>
        public List<object> GetSelectedItems()
        {
            // The capacity is set to the selection count. Items are copied by index in the order
            // of the selection collection, not necessarily the order of the list.
            int selectedItemsCount = GetSelectedItemsCount();
            List<object> selectedItems = new List<object>(selectedItemsCount);
            for (int i = 0; i < selectedItemsCount; i++)
            {
                object item = this.CheckedListBox.SelectedItems[i];
                selectedItems.Add(item);
            }
            return selectedItems;
        }

        /// <summary>
        /// Return count of selected items in checkedlistbox
        /// </summary>
        public int GetSelectedItemsCount()
        {
            return this.CheckedListBox.SelectedItems.Count;
        }

        /// <summary>
        /// Return list of deselected items in checkedlistbox
        /// </summary>
        public List<object> GetDeselectedItems()
        {
            // Walks every item in list order and keeps those not found in the selection, so the
            // result follows display order. For example, items A, B, C with B selected give a
            // capacity of 3 - 1 = 2 and the result A, C. Each check searches the selection, so an
            // item equal to a selected item is also left out.
            int totalItemsCount = this.CheckedListBox.Items.Count;
            int selectedItemsCount = this.CheckedListBox.SelectedItems.Count;
            int deselectedItemsCount = totalItemsCount - selectedItemsCount;
            List<object> deselectedItems = new List<object>(deselectedItemsCount);
            for (int i = 0; i < totalItemsCount; i++)
            {
                if (!this.CheckedListBox.SelectedItems.Contains(this.CheckedListBox.Items[i]))
                {
                    deselectedItems.Add(this.CheckedListBox.Items[i]);
                }
            }
            return deselectedItems;
        }

        /// <summary>
        /// Return count of deselected items in checkedlistbox
        /// </summary>
        public int GetDeselectedItemsCount()
        {
            // The same difference used for the capacity in GetDeselectedItems, without building
            // the list.
            return this.CheckedListBox.Items.Count - this.CheckedListBox.SelectedItems.Count;
        }

        private void OnSelectAll(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }

        public void SelectAll()
        {
            // The list box changes the selection before the event below is raised, so listeners
            // that read the selection see every item selected.
            this.CheckedListBox.SelectAll();
            if (OnSelectAll_CheckedListBox != null)
            {
                OnSelectAll_CheckedListBox(this, null);
            }
        }

        private void OnDeselectAll(object sender, RoutedEventArgs e)
        {
            DeselectAll();
        }

        public void DeselectAll()
        {
            // The selection is already empty when the event below is raised.
            this.CheckedListBox.UnselectAll();
            if (OnDeselectAll_CheckedListBox != null)
            {
                OnDeselectAll_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// The mouse arguments are not passed on, so listeners cannot tell which item or button was
        /// involved.
        /// </summary>
        private void CheckedListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.OnMouseDoubleClick_CheckedListBox != null)
            {
                this.OnMouseDoubleClick_CheckedListBox(this, null);
            }
        }

        private void CheckedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.OnSelectionChanged_CheckedListBox != null)
            {
                this.OnSelectionChanged_CheckedListBox(this, null);
            }
        }
    }
}
