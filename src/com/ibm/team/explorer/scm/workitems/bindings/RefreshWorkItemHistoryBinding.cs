/*
 * Refreshes a work item history tree node when the refresh command runs. GetTreeItem and
 * GetDispatcher resolve the sender with the same rules: a TreeView itself, or a MenuItem whose
 * command parameter is a TreeView. Only a selected TATreeItem of type MAIL is passed to the
 * history node updater together with that tree's dispatcher. Any other selection is ignored before
 * the event is marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.explorer.scm.workitems.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.workitemhistory.data;

namespace com.ibm.team.explorer.scm.workitems.bindings
{
	/// <summary>
	/// Represents a command binding for Refreshing the Work Item History Tree Item
	/// </summary>
	public class RefreshWorkItemHistoryBinding : CommandBinding
	{
		
		/// <summary>
		/// Default constructor, initializes the instance using static values.
		/// </summary>
		public RefreshWorkItemHistoryBinding()
			: base(WorkItemCommands.RefreshWorkItemTreeItem)
		{			
			this.Executed += new ExecutedRoutedEventHandler(CmdExecuted_RefreshWorkItemTreeItem);

            
		}

		/// <summary>
		/// Executed event handler.  Launches the Work Item Refresh command.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CmdExecuted_RefreshWorkItemTreeItem(object sender, ExecutedRoutedEventArgs e)
		{
		    
                    // Null when the sender shape is not recognised or nothing is selected; the is
                    // check below then fails.
                    TreeItem parent = GetTreeItem(sender);
		    
		    // Resolved by the same rules as the tree item, so whenever parent is non-null this
		    // dispatcher is the tree's and not null.
		    Dispatcher dispatcher = GetDispatcher(sender);   

                    if (parent is TATreeItem)
                    {
                        TATreeItem item = (TATreeItem)parent;
                        TATreeItemType type = item.Type;

                        // Other item types are skipped without any message.
                        if (type == TATreeItemType.MAIL)
                        {
                            WinExplorerWorkItemHistoryNodeUpdater.DefaultInstance.RefreshWIHistoryTree(item, dispatcher);
                        }
                    }
               

			e.Handled = true;
		}
        		
        /// <summary>
        /// Senders of any other type, and menu items whose command parameter is not a TreeView,
        /// give null.
        /// </summary>
        public static TreeItem GetTreeItem(object sender)
        {
		if (sender is TreeView)
            		return GetTreeItemFromTeamArtifacts(sender as TreeView);
		else if (sender is MenuItem)
		{
	                MenuItem mi = sender as MenuItem;
                	if (mi == null) return null;

                	TreeView tv = mi.CommandParameter as TreeView;
			if (tv == null) return null;
		
			return GetTreeItemFromTeamArtifacts(tv);
		}
                return null;
        }


        private static TreeItem GetTreeItemFromTeamArtifacts(TreeView tree)
        {
            // The direct cast returns null for an empty selection but throws InvalidCastException
            // when the selected item is not a TreeItem.
            TreeItem item = (TreeItem)tree.SelectedItem;

            return item;
        }



        /// <summary>
        /// Mirrors GetTreeItem so both values come from the same TreeView.
        /// </summary>
        public static Dispatcher GetDispatcher(object sender)
        {
		if (sender is TreeView)
            		return ((TreeView)sender).Dispatcher;
		else if (sender is MenuItem)
		{
	                MenuItem mi = sender as MenuItem;
                	if (mi == null) return null;

                	TreeView tv = mi.CommandParameter as TreeView;
			if (tv != null) 
				return tv.Dispatcher;
		}
			
	
				// Reached for unrecognised senders and for menu items without a TreeView
				// parameter.
				return null;
         }
        

    }
}
