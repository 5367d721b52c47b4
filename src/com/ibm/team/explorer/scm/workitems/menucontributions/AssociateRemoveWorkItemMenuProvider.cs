/*
 * Builds the two right-click entries for linking selected files to a work item and for removing
 * such links, each pairing an enable check with an action. GetContributions stores the shared
 * Memoizer that both enable checks later query, so it has to run before either check is called.
 * Each action first runs the sandbox preparation step behind a cancellable, blocking progress
 * dialog. If that step ends without cancel or error, the action hands the paths and the resolved
 * sandbox to the work-item utility through the dialog's dispatcher.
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
    class AssociateRemoveWorkItemMenuProvider
    {
        /// <summary>
        /// Selection state set by GetContributions; the enable checks read it instead of their own
        /// item list, so it stays null until that call.
        /// </summary>
        private Memoizer M;
        /// <summary>
        /// Grouping value given to both entries; ShowWorkItemsMenuProvider uses the same number, so
        /// all three entries share one grouping value.
        /// </summary>
        private static int grouping = 59;
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;

            return new List<ExplorerMenuItem>() 
            {
                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM, MenuItemType.PopupMenu, 
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowAssociateWorkItem),
                    new ExplorerMenuItem.DoActionHandler(DoAssociateWorkItem),
                    ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM_HELP, grouping),
                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.REMOVE_WORKITEM, MenuItemType.PopupMenu, 
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowRemoveWorkItem),
                    new ExplorerMenuItem.DoActionHandler(DoRemoveWorkItem),
                    ScmWinExplorerWorkItemResources.REMOVE_WORKITEM_HELP, grouping)
            };
        }

        /// <summary>
        /// Enabled only when something is selected, a current sandbox exists, and the Memoizer
        /// reports every selected item as both outgoing and shared. An empty selection returns
        /// false before the sandbox lookup.
        /// </summary>
        internal bool CanShowAssociateWorkItem(IList<FileItem> items)
        {
            if (items.Count == 0) return false;
            if (String.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox())) return false;            
            if (M.AllAreOutgoing() && M.AllAreShared()) return true;
            return false;
        }

        /// <summary>
        /// Uses the same three conditions as CanShowAssociateWorkItem, so both entries are enabled
        /// or disabled together.
        /// </summary>
        internal bool CanShowRemoveWorkItem(IList<FileItem> items)
        {
            if (items.Count == 0) return false;
            if (String.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox())) return false;
            if (M.AllAreOutgoing() && M.AllAreShared()) return true;
            return false;
        }

        internal static void DoAssociateWorkItem(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.ASSOCIATEWIINPROGRESS);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> operationRunner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
            {
                IsBlocking = true,
                CanCancel = true,
            };

            // PreOp is the operation's work step, run on the selected paths; the callback then
            // gets those in-parms, the out-parms carrying the sandbox, the cancel flag and any
            // exception.
            operationRunner.Run((parms, monitor) => ScmWinExplorerUtils.PreOp(monitor, parms),
                new SCMDelegateInParms(FileItem.GetPaths(items)),
                (inparms, outparms, isCancelled, e) =>
                {
                    // A cancelled or failed run stops here, so the association step never starts
                    // on partial results; a failure is shown in an error dialog through the
                    // progress dialog's dispatcher.
                    if (isCancelled) return;
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                        return;
                    }
                    // Both parameter objects are needed below, one for the paths and one for the
                    // sandbox.
                    if (inparms == null || outparms == null) return;
                    // The association is handed to RunUIDelegete with the dialog's dispatcher
                    // rather than called directly inside this callback.
                    ScmWinExplorerUtils.RunUIDelegete(viewer.Dispatcher, new ThreadStart(() =>
                        AssociateRemoveWorkItemUtility.AssociateWorkItemsWithProgress(inparms.Paths.ToArray(), outparms.Sandbox)));
                });
        }

        /// <summary>
        /// Same flow as DoAssociateWorkItem, with the removal message as the dialog text and
        /// REMOVE_WORKITEM passed on to RemoveWorkItems.
        /// </summary>
        internal static void DoRemoveWorkItem(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.REMOVINGWIINPROGRESS);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> operationRunner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
            {
                IsBlocking = true,
                CanCancel = true,
            };

            operationRunner.Run((parms, monitor) => ScmWinExplorerUtils.PreOp(monitor, parms),
                new SCMDelegateInParms(FileItem.GetPaths(items)),
                (inparms, outparms, isCancelled, e) =>
                {
                    if (isCancelled) return;
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null) return;
                    ScmWinExplorerUtils.RunUIDelegete(viewer.Dispatcher, new ThreadStart(() =>
                        AssociateRemoveWorkItemUtility.RemoveWorkItems(inparms.Paths.ToArray(), outparms.Sandbox, ScmWinExplorerWorkItemResources.REMOVE_WORKITEM)));
                });
        }

    }
}
