/*
 * Contributes one menu entry that shows the work items associated with a single selected file.
 * GetContributions keeps the shared Memoizer for the enable check, so it must be called before
 * that check runs. The action runs the sandbox preparation step behind a cancellable progress
 * dialog. Once that step succeeds, it passes the path and the sandbox to the work-item utility's
 * ShowWorkItems through the dialog's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    class ShowWorkItemsMenuProvider
    {
        /// <summary>
        /// Set by GetContributions and read by CanShowShowWorkItems; null until GetContributions is
        /// called.
        /// </summary>
        private Memoizer M;
        /// <summary>
        /// Same grouping value as in AssociateRemoveWorkItemMenuProvider.
        /// </summary>
        private static int grouping = 59;
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;

            return new List<ExplorerMenuItem>() 
            {
                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS, MenuItemType.PopupMenu, 
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowShowWorkItems),
                    new ExplorerMenuItem.DoActionHandler(DoShowWorkItems),
                    ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS_HELP, grouping)
            };
        }

        /// <summary>
        /// Unlike associate and remove, this requires exactly one selected item: selecting two
        /// files returns false at the first check, before the sandbox or the Memoizer is consulted.
        /// </summary>
        bool CanShowShowWorkItems(IList<FileItem> items)
        {
            if (items.Count != 1) return false;
            if (String.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox())) return false;
            if (M.AllAreOutgoing() && M.AllAreShared())
                return true;
            return false;
        }

        private static void DoShowWorkItems(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> operationRunner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
            {
                IsBlocking = true,
                CanCancel = true,
            };

            operationRunner.Run((parms, monitor) => ScmWinExplorerUtils.PreOp(monitor, parms),
                new SCMDelegateInParms(FileItem.GetPaths(items)),
                (inparms, outparms, isCancelled, e) =>
                {
                    // Cancel and error both end the action here; only an error shows a dialog.
                    if (isCancelled) return;
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null) return;
                    // SHOW_ASSOCIATED_WORKITEMS is passed both to the progress dialog and to
                    // ShowWorkItems.
                    ScmWinExplorerUtils.RunUIDelegete(viewer.Dispatcher, new ThreadStart(() =>
                        AssociateRemoveWorkItemUtility.ShowWorkItems(inparms.Paths.ToArray(), outparms.Sandbox, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS)));
                });
        }
    }
}
