using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// The filters tab of the event section dialog: one check box per registered filter, grouped
    /// as show, hide and scope filters, checked when the section has the filter enabled.
    /// </summary>
    public class FeedFilterOptionsControl : UserControl
    {
        private readonly StackPanel filterPanel;
        private FeedListViewDataModel dataModel;

        public bool IsModified { get; private set; }

        public FeedFilterOptionsControl()
        {
            this.IsModified = false;
            filterPanel = new StackPanel();
            filterPanel.Margin = new Thickness(4);
            ScrollViewer viewer = new ScrollViewer();
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.Content = filterPanel;
            this.Content = viewer;
        }

        public void SetDataModel(FeedListViewDataModel data)
        {
            this.dataModel = data;
        }

        /// <summary>
        /// Rebuilds the check boxes from the data model. SetDataModel must be called first.
        /// </summary>
        public void InitializeFilters()
        {
            filterPanel.Children.Clear();
            AddGroup("Show", dataModel.ShowFilters);
            AddGroup("Hide", dataModel.HideFilters);
            AddGroup("Scope", dataModel.ScopeFilters);
        }

        private void AddGroup(string header, List<ItemViewerFilter> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return;
            }
            GroupBox group = new GroupBox();
            group.Header = header;
            group.Margin = new Thickness(0, 0, 0, 4);
            StackPanel boxes = new StackPanel();
            List<ItemViewerFilter> sorted = new List<ItemViewerFilter>(filters);
            sorted.Sort();
            foreach (ItemViewerFilter filter in sorted)
            {
                CheckBox box = new CheckBox();
                box.Content = filter.Name;
                box.Tag = filter;
                box.Margin = new Thickness(2);
                box.IsChecked = dataModel.IsFilterEnabled(filter);
                box.Checked += CheckBox_Changed;
                box.Unchecked += CheckBox_Changed;
                boxes.Children.Add(box);
            }
            group.Content = boxes;
            filterPanel.Children.Add(group);
        }

        /// <summary>
        /// Writes the choice straight to the data model, so the section changes before the dialog
        /// is saved, and marks the tab modified.
        /// </summary>
        private void CheckBox_Changed(object sender, RoutedEventArgs e)
        {
            CheckBox box = (CheckBox)sender;
            ItemViewerFilter filter = box.Tag as ItemViewerFilter;
            if (filter != null)
            {
                this.IsModified = true;
                dataModel.AddFilterStatus(filter, box.IsChecked == true);
            }
        }
    }
}
