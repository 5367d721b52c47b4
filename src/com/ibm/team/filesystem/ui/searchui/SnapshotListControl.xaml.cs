using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.filesystem.ui.searchui {
    /// <summary>
    /// Interaction logic for SnapshotListControl.xaml
    /// </summary>
    public partial class SnapshotListControl : UserControl {
        
        /// <summary>
        /// Event that occurs when a different item is selected
        /// </summary>
        public event EventHandler<EventArgs> OnSelectionChanged_SnapshotList;

        /// <summary>
        /// Event that occurs when an item in the list is double-clicked
        /// </summary>
        public event EventHandler<EventArgs> OnMouseDoubleClick_SnapshotList;

        /// <summary>
        /// Constructor
        /// </summary>
        public SnapshotListControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Method for responding to the Text block's Loaded Event, that sets the grid column size if the 
        /// text block's width extends past it.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the RoutedEventArgs</param>
        private void TextBlock_Loaded(object sender, RoutedEventArgs e) {
            GridView gridView = this.ListView_Snapshots.View as GridView;
            // Only the second column's cells load this TextBlock, so the handler does nothing
            // until at least two columns exist.
            if (gridView != null && gridView.Columns.Count >= 2) {
                TextBlock sourceElement = ((TextBlock)sender);
                // In case the TextBlock has wrapping enabled set the available space to infinity.
                sourceElement.Measure(new Size(double.MaxValue, double.MaxValue));
                double width = sourceElement.DesiredSize.Width;

                //reset the column widths if any are too narrow...
                GridViewColumnCollection columns = gridView.Columns;
                // A NaN width means the column is still auto-sized; an explicit width is set then
                // too, and otherwise the column only ever grows, never shrinks.
                if (width > columns[1].Width || Double.IsNaN(columns[1].Width)) {
                    columns[1].Width = width;
                }
                //once the TextBlock widths have been increased to avoid ellipses, we no longer
                //require the extra padding for proper offset
                ContentPresenter p = VisualTreeHelper.GetParent(sourceElement) as ContentPresenter;
                if (p != null) {
                    p.Margin = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Double-clicks on the header or on empty space find no list item and are ignored, so the
        /// page never finishes without a clicked row.
        /// </summary>
        private void ListView_Snapshots_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (OnMouseDoubleClick_SnapshotList != null) {
                Control listViewItemWrapper = EventUtil.getSourceListViewItem<ListBoxItem>(e);
                if (listViewItemWrapper == null) {
                    return;
                }
                // Null is passed as the event args, so subscribers must not read them.
                OnMouseDoubleClick_SnapshotList(this, null);
            }
        }

        /// <summary>
        /// Raised for every selection change, including the list being cleared and refilled, so a
        /// handler must accept there being no selection.
        /// </summary>
        private void ListView_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (OnSelectionChanged_SnapshotList != null) {
                OnSelectionChanged_SnapshotList(this, null);
            }
        }
    }
}
