using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Checked list box control.
    /// </summary>
    /// <remarks>
    /// 
    /// Usage: 
    /// <code>
    /// /* Define some custom data class */
    /// public class CustomObject
    /// {
    ///     public string Name;
    /// }
    /// 
    /// /* Create a list of custom objects  */
    /// List<object> objects = new List<object>();
    /// CustomObject cObject = new CustomObject();
    /// cObject.Name = "Mock Object";
    /// objects.Add(cObject);
    /// 
    /// /* Create checked list box control and populate it with custom data*/
    /// CheckedListBoxControl checkedListBoxControl = new CheckedListBoxControl();
    /// checkedListBoxControl.CheckedListBox.ItemsSource = objects;
    /// checkedListBoxControl.CheckedListBox.DisplayMemberPath = "Name";
    /// 
    /// </code>
    /// </remarks>
    public partial class CheckedListBoxControl : UserControl
    {
        /// <summary>
        /// Current item changed event
        /// </summary>
        public event EventHandler<EventArgs> OnSelectionChanged_CheckedListBox;

        /// <summary>
        /// Mouse double click event
        /// </summary>
        public event EventHandler<EventArgs> OnMouseDoubleClick_CheckedListBox;
        
        /// <summary>
        /// Select all event
        /// </summary>
        public event EventHandler<EventArgs> OnSelectAll_CheckedListBox;

        /// <summary>
        /// Deselect all event
        /// </summary>
        public event EventHandler<EventArgs> OnDeselectAll_CheckedListBox;
        
        /// <summary>
        /// Checked list box constructor.
        /// </summary>
        public CheckedListBoxControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get the selected items from the check box.
        /// </summary>
        /// <returns>Selected items.</returns>
        public List<object> GetSelectedItems()
        {
            // The selected items are copied into a new list, so later ticking or unticking does
            // not change the list already returned. The count is read once and used to size the
            // list.
            int count = CheckedListBox.SelectedItems.Count;
            List<object> retList = new List<object>( count );
            for (int i = 0; i < count; i++)
                retList.Add(CheckedListBox.SelectedItems[i]);
            return retList;
        }

        /// <summary>
        /// Get the number of selected items in the check box.
        /// </summary>
        /// <returns>Number of selected items in the check box.</returns>
        public int GetSelectedItemsCount()
        {
            return CheckedListBox.SelectedItems.Count;
        }


        /// <summary>
        /// Get the non-selected items in the check box.
        /// </summary>
        /// <returns>Non-selected items.</returns>
        public List<object> GetDeselectedItems()
        {
            // Every item is either selected or not, so this count is the exact size of the result.
            // For example, 10 items with 3 ticked gives a capacity of 7.
            int total = CheckedListBox.Items.Count;
            int count = total - CheckedListBox.SelectedItems.Count;
            List<object> retList = new List<object>( count );
            for (int i = 0; i < total; i++)
            {
                // Contains compares by equality and scans all selected items for each entry, so
                // the cost grows with items times selected items.
                if (!CheckedListBox.SelectedItems.Contains(CheckedListBox.Items[i]))
                {
                    retList.Add(CheckedListBox.Items[i]);
                }
            }
        
            return retList;
        }

        /// <summary>
        /// Return the number of deselected items.
        /// </summary>
        /// <returns>Number of deselected items</returns>
        public int GetDeselectedItemsCount()
        {
            // Same arithmetic as GetDeselectedItems: 10 items with 3 ticked returns 7, and an
            // empty list returns 0.
            return (CheckedListBox.Items.Count - CheckedListBox.SelectedItems.Count);
        }

        /// <summary>
        /// Callback function for the Select All button.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event that triggered</param>
        void OnSelectAll(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Selects all the items in the list
        /// </summary>
        public void SelectAll()
        {
            // ListBox.SelectAll raises SelectionChanged synchronously if anything changes.
            // Subscribers therefore get OnSelectionChanged_CheckedListBox before
            // OnSelectAll_CheckedListBox. If everything is already ticked, only the select-all
            // event fires.
            CheckedListBox.SelectAll();

            //Raise the event
            if (OnSelectAll_CheckedListBox != null)
            {
                // The event args are null, so handlers must not dereference them.
                OnSelectAll_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// Callback function for the Deselect All button.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event that triggered</param>
        void OnDeselectAll(object sender, RoutedEventArgs e)
        {
            DeselectAll();
        }

        /// <summary>
        /// Unselects all the items in the list
        /// </summary>
        public void DeselectAll()
        {
            // As in SelectAll, any selection-changed notification comes before the deselect-all
            // event, and the args passed are null.
            CheckedListBox.UnselectAll();
        
            //Raise the event
            if (OnDeselectAll_CheckedListBox != null)
            {
                OnDeselectAll_CheckedListBox(this, null);
            }
        }
        #region Event Handlers
        /// <summary>
        /// Callback function for the CheckedListBox double click event.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event that triggered</param>
        void CheckedListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Raise the event
            if (OnMouseDoubleClick_CheckedListBox != null)
            {
                OnMouseDoubleClick_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// Callback function for the CheckedListBox selection event.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event that triggered</param>
        void CheckedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Raise the event
            if (OnSelectionChanged_CheckedListBox != null)
            {
                // The args are null. This fires for each change, including every single tick or
                // untick made through the check box binding in the XAML.
                OnSelectionChanged_CheckedListBox(this, null);
            }
        }
        #endregion
    }
}
