/*
 * Shows the work item summaries from a query in a list box and hands back the user's selection.
 * SetDataContext replaces the bound collection and records its size, which
 * GetWorkItemsCountInQuery returns until the next call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols.querypicker
{
	/// <summary>
	/// Interaction logic for QueryResult.xaml
	/// </summary>
	public partial class QueryResult : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Stays 0 until SetDataContext runs, even though the constructor already binds an empty
		/// collection.
		/// </summary>
		private int workItemsInQueryResults;
		public QueryResult()
		{
			InitializeComponent();
			_ListBox_QueryResults.DataContext = new WorkerThreadObservableCollection<WorkItemSummary>();
		}

		public void SetDataContext(List<WorkItemSummary> summaries)
		{
			WorkerThreadObservableCollection<WorkItemSummary> collection = new WorkerThreadObservableCollection<WorkItemSummary>();
			// The caller's list is copied item by item into a new collection, so later changes to
			// that list do not reach the list box; a null list throws in the foreach.
			foreach (WorkItemSummary wis in summaries)
			{
				collection.Add(wis);
			}
			workItemsInQueryResults = collection.Count;
			_ListBox_QueryResults.DataContext = collection;
		}

		
		private void _ListBox_QueryResults_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key.Equals(Keys.Up))
			{
				int selectedIndex = _ListBox_QueryResults.SelectedIndex;
				if (_ListBox_QueryResults.HasItems && selectedIndex != 0)
				{					
					_ListBox_QueryResults.SelectedIndex = selectedIndex - 1;
				}
			}
			else if (e.Key.Equals(Keys.Down))
			{
				int selectedIndex = _ListBox_QueryResults.SelectedIndex;
				if (_ListBox_QueryResults.HasItems && selectedIndex != _ListBox_QueryResults.Items.Count)
				{
					_ListBox_QueryResults.SelectedIndex = selectedIndex + 1;
				}
			}
		}

		public int GetWorkItemsCountInQuery()
		{
			return workItemsInQueryResults;
		}

		public List<WorkItemSummary> GetSelectedWorkItems()
		{
			List<WorkItemSummary> workItems = new List<WorkItemSummary>();
			// Returns an empty list, never null, when nothing is selected; each selected item is
			// cast, so every item must be a WorkItemSummary.
			if (_ListBox_QueryResults.HasItems && _ListBox_QueryResults.SelectedItems != null && _ListBox_QueryResults.SelectedItems.Count > 0)
			{
				foreach (object item in _ListBox_QueryResults.SelectedItems)
				{
					workItems.Add((WorkItemSummary)item);
				}
			}
			return workItems;
		}
	}
}
