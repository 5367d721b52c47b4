/*
 * Code-behind for a snapshot list view that re-raises selection changes and item double-clicks as
 * its own events, with this control as sender and null arguments. It also widens the second grid
 * column so that each text block in it fits as it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.scm.ui.searchui {
    public partial class SnapshotListControl : UserControl {
        #region events

        public event EventHandler<EventArgs> OnSelectionChanged_SnapshotList;
        public event EventHandler<EventArgs> OnMouseDoubleClick_SnapshotList;

        #endregion
        public SnapshotListControl() {
            InitializeComponent();
        }

        private void TextBlock_Loaded(object sender, RoutedEventArgs e) {
            GridView gridView = ListView_Snapshots.View as GridView;
            // Acts only when the view is a GridView with at least two columns; the second column
            // is the one resized.
            if (gridView != null && gridView.Columns.Count >= 2) {
                TextBlock textBlock = (TextBlock)sender;
                // Measuring with unbounded space gives the text's natural width.
                textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                double width = textBlock.DesiredSize.Width;
                GridViewColumnCollection columns = gridView.Columns;
                // The column only grows, and an auto-width (NaN) column gets a fixed width.
                // Example: at 80 wide, a 120-wide text sets it to 120, and a later 60-wide text
                // leaves it at 120.
                if (width > columns[1].Width || Double.IsNaN(columns[1].Width)) {
                    columns[1].Width = width;
                }
                ContentPresenter container = VisualTreeHelper.GetParent(textBlock) as ContentPresenter;
                if (container != null) {
                    // The margin is removed from the presenter that directly holds the text block,
                    // when there is one.
                    container.Margin = new Thickness(0);
                }
            }
        }

        private void ListView_Snapshots_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (OnMouseDoubleClick_SnapshotList != null) {
                ListBoxItem sender_ = EventUtil.getSourceListViewItem<ListBoxItem>(e) as ListBoxItem;

                // A double-click that resolves to no list item does not raise the event.
                if (sender_ == null) {
                    return;
                }

                // Listeners get null EventArgs and must read the selection from the control
                // itself.
                OnMouseDoubleClick_SnapshotList(this, null);
            }
        }

        private void ListView_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (OnSelectionChanged_SnapshotList != null) {
                OnSelectionChanged_SnapshotList(this, null);
            }
        }

    }
}
