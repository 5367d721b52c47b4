/*
 * Shows a labelled text box above a selection list and narrows the list as the user types. Only
 * items whose label starts with the typed text stay, and case is ignored under the current
 * culture. The list is a SelectionListBoxControl that the constructor creates and adds to the
 * grid. Filtering works on the default collection view of the list's item source, so the source
 * items themselves are not removed. Pressing Down in the text box moves focus into the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for FilteredSelectionUserControl.xaml
    /// </summary>
    public partial class FilteredSelectionUserControl : UserControl
    {
        public SelectionListBoxControl selectionListBoxControl;
        public FilteredSelectionUserControl(string filterLabel, List<SelectionListItem> itemsToDisplay)
        {
            InitializeComponent();
            InitializeControls(filterLabel, itemsToDisplay);
        }

        private void InitializeControls(string label, List<SelectionListItem> itemsToDisplay)
        {
            this.filterLabel.Content = label;
            selectionListBoxControl = new SelectionListBoxControl(itemsToDisplay, false);
            this.selectionListBoxGrid.Children.Add(selectionListBoxControl);
        }

        private void OnFilterText_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Down))
            {
                this.selectionListBoxControl.Focus();
            }
        }

        private void OnFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(selectionListBoxControl.GetItemsSource());
            if (view != null)
            {
                // Assigning the predicate again makes the view check every item against the
                // current text. An empty box keeps every item, since any label starts with the
                // empty string.
                view.Filter = new Predicate<object>(FilterItem);
            }
        }

        private bool FilterItem(object item)
        {
            // This direct cast throws on an item that is not a SelectionListItem. A null item is
            // filtered out.
            SelectionListItem selectionListItem = (SelectionListItem)item;
            return selectionListItem != null && selectionListItem.Label.StartsWith(filterTextBox.Text, true, CultureInfo.CurrentCulture);
        }

        public SelectionListItem GetSelectedItem()
        {
            return selectionListBoxControl.GetSelectedItem();
        }

        public void SetInitialFocus()
        {
            filterTextBox.Focus();
        }

        public ListBox  GetListBox()
        {
            return selectionListBoxControl.listBox;
        }
    }
}
