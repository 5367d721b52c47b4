using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.workitem.util;


namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
	/// <summary>
	/// Contributes the work item's specific 'Work Items' subtree context menu items.
	/// </summary>
    internal sealed class WorkItemsMenuContributionProvider
	{
    	/// <summary>
    	/// Set on every GetContributions call; the CanShow checks below read it, so they must not
    	/// run before contributions are requested.
    	/// </summary>
    	private Memoizer _m = null;
        private List<ExplorerMenuItem> _submenuItems;

        #region Work Item Parent Menu Item

        /// <summary>
        /// Gets this provider's contributed 'Work Item' part context menu.
        /// </summary>
        /// <returns>This provider's contributed 'Work Items' context menu items.</returns>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            // Replaces the memoizer of the previous call, so the checks always use the selection
            // currently being evaluated.
            _m = m;

            List<ExplorerMenuItem> menuItems = new List<ExplorerMenuItem>();
            // The top level 'Work Items' context menu
            ExplorerMenuItem workItemParentMenuItem = new ExplorerMenuItem(ScmWinExplorerWorkItemResources.RELATED_WORKITEMS,
                MenuItemType.CASCADING,
                CanShowRelatedWorkItems,
                DoShowRelatedWorkItems,
                string.Empty,
                69,
                ExplorerImageCollection.GetImagePath("related-workitem-menu.ico"));
            
			// Kept in a field because CanShowRelatedWorkItems inspects these same items to decide
			// whether the parent menu is visible.
			_submenuItems = GetSubMenuItems();
            workItemParentMenuItem.ChildMenuItems = _submenuItems;

            menuItems.Add(workItemParentMenuItem);
            return menuItems;
        }

    	private List<ExplorerMenuItem> GetSubMenuItems()
    	{
    		// Single selection writable scc context menu commands: 'Associate a work item' etc.
    		List<ExplorerMenuItem> submenuItems = new List<ExplorerMenuItem>
				{
					new ExplorerMenuItem(ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM,
						MenuItemType.ACTION,
						CanShowAssociateWorkItem,
                                              DoAssociateWorkItem,
						ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM_HELP,
						1,
						string.Empty),

					new ExplorerMenuItem(ScmWinExplorerWorkItemResources.REMOVE_WORKITEM,
						MenuItemType.ACTION,
						CanShowRemoveWorkItem,
						DoRemoveWorkItem,
						ScmWinExplorerWorkItemResources.REMOVE_WORKITEM_HELP,
						1,
						string.Empty),

					new ExplorerMenuItem(ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS,
						MenuItemType.ACTION,
						CanShowShowWorkItems,
						DoShowWorkItems,
						ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS_HELP,
						1,
						string.Empty)
				};
    		return submenuItems;
    	}

    	#endregion

        #region Related Work Items Menu Item

        /// <summary>
        /// Determines whether or not the 'Related Work Items' context menu item can be shown.
        /// </summary>
        /// <param name="fileItems">The currently selected files system items.</param>
        /// <returns>true if the 'Related Work Items' menu item can be shown; else, false.</returns>
        private bool CanShowRelatedWorkItems(IList<FileItem> fileItems)
        {
            // False until GetContributions has built the submenu.
            if (_submenuItems == null)
            {
                return false;
            }

            // The cascading parent shows if at least one child would be enabled; all three use the
            // same conditions today.
            foreach (ExplorerMenuItem menuItem in _submenuItems)
            {
                if (menuItem.ShouldEnable(fileItems))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the behavior associated with the 'Related Work Items' context menu item.
        /// </summary>
        /// <param name="hwnd">The window associated with the selected files system items' origin.</param>
        /// <param name="fileItems">The currently selected files system items.</param>
        private void DoShowRelatedWorkItems(System.IntPtr hwnd, IList<FileItem> fileItems)
        {
        }

		#endregion

		#region 'Associate a Work Item' Menu Item
		/// <summary>
		/// Determines whether or not the 'Associate a Work Item' context menu item can be shown.
		/// </summary>
		/// <param name="items">The currently selected file system items.</param>
		/// <returns>true if the 'Associate a Work Item' menu item can be shown; else, false.</returns>
		internal bool CanShowAssociateWorkItem(IList<FileItem> items)
		{
			// The memoizer holds precomputed facts about the selection; the items argument itself
			// is not inspected.
			if (_m.PreRequisiteChecksFailed())
			{
				return false;
			}

			// Every selected item must be shared, under one share root and outgoing, so that a
			// single sandbox applies to the whole selection.
			if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreOutgoing())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether or not the 'Remove a Work Item' context menu item can be shown.
		/// </summary>
		/// <param name="items">The currently selected file system items.</param>
		/// <returns>true if the 'Remove a Work Item' menu item can be shown; else, false.</returns>
		internal bool CanShowRemoveWorkItem(IList<FileItem> items)
		{
			if (_m.PreRequisiteChecksFailed())
			{
				return false;
			}
			// Same conditions as associating; removal applies only to outgoing changes under one
			// share root.
			if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreOutgoing())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the behavior associated with the Associate w/Work Item context menu item.
		/// </summary>
		/// <param name="hwnd">The window associated with the selected file system items' origin.</param>
		/// <param name="items">The currently selected file system items.</param>
        internal static void DoAssociateWorkItem(System.IntPtr hwnd, IList<FileItem> items)
		{
			// A null owner window; the dialog's dispatcher is passed in the parameters so the
			// completion code can reach the UI thread.
			ProgressMonitorDialog dialog =
				new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.ASSOCIATEWIINPROGRESS);
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> opRunner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog) { IsBlocking = true, CanCancel = true };

            // The first delegate runs the pre-operation in the background; the second runs when it
            // finishes, is cancelled or fails.
            opRunner.Run(
              delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
              {
                  try
                  {
                      monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 10);
                      // The sub monitor asks for 100 units of a task begun with only 10; the
                      // pre-operation resolves the paths and sandbox.
                      return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                  }
                  finally
                  {
                      monitor.Done();
                  }
              },

              new SCMDelegateInParms(items, dialog.Dispatcher),

              delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
              {
                  // Cancelling the pre-operation quietly abandons the association.
                  if (isCancelled)
                  {
                      return;
                  }

                  if (e != null)
                  {
                      ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                      return;
                  }

                  // No result from the pre-operation means there is no sandbox to use, so nothing
                  // is done.
                  if (outparms == null)
                  {
                      return;
                  }

                  // Hands the actual association to the UI dispatcher without blocking, so the
                  // progress dialog can close first.
                  ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,new System.Threading.ThreadStart(() => AssociateRemoveWorkItemUtility.AssociateWorkItemsWithProgress(inparms.Paths, outparms.Sandbox)));
              }
              ); // end execution of the associate w/workitems operation
		}

		/// <summary>
		/// Runs the behavior associated with the Remove w/Work Item context menu item.
		/// </summary>
		/// <param name="hwnd">The window associated with the selected file system items' origin.</param>
		/// <param name="items">The currently selected file system items.</param>
        internal static void DoRemoveWorkItem(System.IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog dialog =
				new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.REMOVINGWIINPROGRESS);
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> opRunner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog)
				{
					IsBlocking = true,
					CanCancel = true
				};

			opRunner.Run(
                delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 10);
                        return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },

				new SCMDelegateInParms(items,dialog.Dispatcher),

              delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
              {
                  if (isCancelled)
                  {
                      return;
                  }
                  if (e != null)
                  {
                      ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                      return;
                  }
                  // Unlike associate, a null input is checked here too before Paths is read.
                  if (inparms == null || outparms == null)
                  {
                      return;
                  }
                  // The paths are copied into a local before the lambda captures them.
                  IList<string> paths = inparms.Paths;
                  ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, new System.Threading.ThreadStart(() => AssociateRemoveWorkItemUtility.RemoveWorkItems(paths, outparms.Sandbox, ScmWinExplorerWorkItemResources.REMOVE_WORKITEM)));
              }); // end execution of the remove w/workitems operation
		}

		/// <summary>
		/// Determines whether or not the 'Show Associated Work Items' context menu item can be shown.
		/// </summary>
		/// <param name="items">The currently selected file system items.</param>
		/// <returns>true if the 'Show Associated Work Items' menu item can be shown; else, false.</returns>
		private bool CanShowShowWorkItems(System.Collections.Generic.IList<FileItem> items)
		{
			// Same selection conditions as associate and remove, so all three items are enabled or
			// disabled together.
			if (this._m.PreRequisiteChecksFailed())
			{
				return false;
			}
			if (this._m.AllAreShared() && this._m.AllHaveSameShareRoot() && this._m.AllAreOutgoing())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the behavior associated with the Show Associated Work Items context menu item.
		/// </summary>
		/// <param name="hwnd">The window associated with the selected file system items' origin.</param>
		/// <param name="items">The currently selected file system items.</param>
		private static void DoShowWorkItems(System.IntPtr hwnd,
			System.Collections.Generic.IList<FileItem> items)
		{
			// The dialog title reuses the menu text resource.
			ProgressMonitorDialog dialog =
				new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS);
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> opRunner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog)
				{
					IsBlocking = true,
					CanCancel = true
				};

			opRunner.Run(
                delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 10);
                        return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },

                new SCMDelegateInParms(items,dialog.Dispatcher),

                 delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
              {
                  if (isCancelled)
                  {
                      return;
                  }
                  if (e != null)
                  {
                      ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                      return;
                  }
                  if (inparms == null || outparms == null)
                  {
                      return;
                  }
                  IList<string> paths = inparms.Paths;
                  ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, new System.Threading.ThreadStart(() => AssociateRemoveWorkItemUtility.ShowWorkItems(paths, outparms.Sandbox, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS)));
              }); // end execution of the show w/workitems operation
		}
		#endregion
	}
}
