/*
 * Shows a caller-supplied list of SelectionListItem objects in a list box and reads back what the
 * user picked. The list is bound as the list box's DataContext, so GetItemsSource returns that
 * same list instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SelectionListBoxControl.xaml
    /// </summary>
    public partial class SelectionListBoxControl : UserControl
    {
        public SelectionListBoxControl(List<SelectionListItem> itemsToDisplay, bool multiSelection)
        {
            InitializeComponent();

            listBox.DataContext = itemsToDisplay;
            listBox.SelectionMode = multiSelection ? SelectionMode.Multiple : SelectionMode.Single;
        }

        public List<SelectionListItem> GetItemsSource()
        {
            return (List<SelectionListItem>)listBox.DataContext;
        }

        public List<SelectionListItem> GetSelectedItems()
        {
            // Always returns a new list, empty when nothing is selected, in the list box's
            // selection order.
            List<SelectionListItem> items = new List<SelectionListItem>();
            if (listBox.SelectedItems != null)
            {
                foreach (object item in listBox.SelectedItems)
                {
                    items.Add((SelectionListItem)item);
                }
            }
            return items;
        }

        public SelectionListItem GetSelectedItem()
        {
            // Returns null when nothing is selected; in multiple mode this is only the first
            // selected item.
            return (SelectionListItem)listBox.SelectedItem;
        }


    }
}
