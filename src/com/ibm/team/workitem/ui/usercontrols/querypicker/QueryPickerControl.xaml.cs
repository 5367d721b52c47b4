/*
 * Shows a tree of queries with one root per project area and tracks which item is selected.
 * SetProjectAreasForQueries replaces the project-area list and rebuilds the roots through
 * SetQueries, which asks the overridable GetWorkitemDataProvider for each area's provider; the
 * constructor builds an empty tree first. Selection changes store the current item, and the
 * double-click and Enter handlers raise their events only while an item is stored. Node expansion
 * is forwarded to a PendingChildrenComputer tied to this control's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.navigator;

namespace com.ibm.team.workitem.ui.usercontrols.querypicker
{
    /// <summary>
    /// Interaction logic for QueryPickerControl.xaml
    /// </summary>
    public partial class QueryPickerControl : UserControl
    {
        private readonly PendingChildrenComputer pendingChildrenComputer;

        /// <summary>
        /// Last item stored by OnSelectionChanged; it is null until a selection happens and gates
        /// both QueryDoubleClicked and EnterPressedOnQuery.
        /// </summary>
        private TreeItem selectedItem;

        public event EventHandler QueryDoubleClicked;

        /// <summary>Event that is fired if a User presses enter on a query in the QueryPickerControl</summary>
        public event EventHandler EnterPressedOnQuery;

        /// <summary>
        /// Areas whose root queries the tree shows; SetProjectAreasForQueries replaces its whole
        /// content.
        /// </summary>
        List<ProjectAreaWorkingCopy> projectAreasForQuerySelection = new List<ProjectAreaWorkingCopy>();

        /// <summary>
        /// The same collection instance stays the tree's data context; SetQueries clears and
        /// refills it instead of replacing it.
        /// </summary>
        TreeItems queryItems = new TreeItems();

        public QueryPickerControl()
        {
            InitializeComponent();
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            // No project areas exist yet, so this only empties the items and sets the data
            // context, leaving the tree blank.
            SetQueries();
            
            // Registered on the tree itself so that expansion of any nested TreeViewItem reaches
            // the computer as a bubbling routed event.
            TreeView_Queries.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
        }

        public virtual TreeItem GetSelectedItem()
        {
            return selectedItem;
        }

        public virtual List<object> GetSelectedTreeItems()
        {
            return TreeView_Queries.GetSelectedItems();
        }

		protected virtual WorkItemTreeViewDataProvider GetWorkitemDataProvider(ProjectAreaWorkingCopy projectArea)
		{
			return new StaticQueryTreeViewDataProvider(projectArea);
		}

        protected void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            TreeView selectedTreeview = e.Source as TreeView;
            if (selectedTreeview != null)
            {
                // The cast throws if the tree holds items that are not TreeItem; a cleared
                // selection stores null.
                TreeItem item = (TreeItem) selectedTreeview.SelectedItem;

                selectedItem = item;
            }
        }

		protected void SetQueries ()
		{
			queryItems.Clear ();
            if (projectAreasForQuerySelection.Count > 0)
            {
                foreach (ProjectAreaWorkingCopy projectArea in projectAreasForQuerySelection)
                {
                    WorkItemTreeViewDataProvider workItemTreeViewDataProvider = GetWorkitemDataProvider(projectArea);
                    TreeItem rootProjectAreaQuery = (TreeItem)workItemTreeViewDataProvider.GetRootItem(RootNodeType.ProjectArea);
                    queryItems.Add(rootProjectAreaQuery);
                }
            }
			TreeView_Queries.DataContext = queryItems;
		}

        //If the user double clicks while an item is selected, fire the QueryDoubleClicked event
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (selectedItem != null && QueryDoubleClicked != null)
            {
                QueryDoubleClicked(sender, e);
            }
        }

        //If the user presses enter on the selected item and it's a query, fire the EnterPressedOnQuery event
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && selectedItem != null &&
                EnterPressedOnQuery != null)
            {
                EnterPressedOnQuery(sender, e);
            }
        }

        internal void SetProjectAreasForQueries(ProjectAreaWorkingCopy[] projectAreaWorkingCopy)
        {
            // The areas are copied into the list, so later changes to the passed array have no
            // effect until this is called again; a null array makes AddRange throw after the list
            // is already cleared.
            projectAreasForQuerySelection.Clear();
            projectAreasForQuerySelection.AddRange(projectAreaWorkingCopy);
            SetQueries();
        }
    }
}
