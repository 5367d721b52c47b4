namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using com.ibm.team.explorer.scm.data;
    using com.ibm.team.explorer.scm.workitems.resources;
    using com.ibm.team.explorer.scm.workitems.util;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.explorer.utils;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.workitem.data;
    using com.ibm.team.scm.workitem.util;

    /// <summary>
    /// Contributes the Checkin and Deliver menu item to the Source Control context menu.
    /// </summary>
    internal sealed class CheckInDeliverMenuProvider
    {
        /// <summary>
        /// Memoizer object; check-in member for details.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Extension point entry method.
        /// </summary>
        /// <param name="m">Memoizer object.</param>
        /// <returns>List of menu item contributions.</returns>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            // The memoizer is stored here because the enablement handler reads it later; calling
            // that handler before this method would dereference a null field.
            this._m = m;

            return new List<ExplorerMenuItem>()
            {
                new ExplorerMenuItem(
                    ScmWinExplorerWorkItemResources.DELIVER,
                    MenuItemType.Action,
                    this.CanShowCheckInDeliver,
                    DoCheckInDeliver,
                    ScmWinExplorerWorkItemResources.DELIVER_HELP,
                    45,
                    ExplorerImageCollection.GetImagePath("deliver-menu.ico"))
            };
        }

        /// <summary>
        /// Enablement handler for Check In and Deliver menu item.
        /// </summary>
        /// <param name="items">List of selected items.</param>
        /// <returns>True if all selected items are SCM and not containing any ignored items.</returns>
        public bool CanShowCheckInDeliver(IList<FileItem> items)
        {
            // A failed prerequisite check disables the item before any selection test runs, so the
            // later checks may assume the prerequisites hold.
            if (this._m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Files and folders
            if (this._m.AllAreFolders())
            {
                // items all shared, at same root, none are symlinks
                bool preReqsMet = this._m.AllAreShared()
                                && this._m.AllHaveSameShareRoot()
                                && this._m.NoneAreSymlinks();

                // and all are either structurally unresolved or dirty
                if (preReqsMet && (this._m.AllAreStructurallyUnresolved() || this._m.AllAreDirty()) && this._m.SandboxHasDeliverTargets())
                {
                    // A folder selection qualifies when it is either all structurally unresolved
                    // or all dirty, not a mix, and only when the sandbox has somewhere to deliver.
                    return true;
                }

                // Folder selections never reach the file checks below, so a folder that fails here
                // stays disabled even if the file rules would pass.
                return false;
            }

            // Files only
            bool allIter1 = this._m.AllAreShared()
                && this._m.AllHaveSameShareRoot()
                && this._m.AllAreDirty();

            // Unlike the folder branch, files are not checked for symlinks and must all be dirty,
            // since only dirty files have something to check in.
            if (allIter1 && this._m.SandboxHasDeliverTargets())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handler for the Check In and Deliver menu.
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="items">List of selected items.</param>
        public void DoCheckInDeliver(IntPtr hwnd, IList<FileItem> items)
        {
            // The dialog has no owner window, and its dispatcher is passed into the parameters so
            // later UI work can run on the dialog's thread.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.DELIVER);
            OperationRunner <SCMDelegateInParms, SCMDelegateOutParms> runner =
                new OperationRunner <SCMDelegateInParms, SCMDelegateOutParms>(dlg)
                {
                    IsBlocking = true,
                    CanCancel = true,
                };

            runner.Run(
                (SCMDelegateInParms inparms, IProgressMonitor monitor) =>
                {
                    try
                    {
                        // The monitor is replaced by the one BeginWork returns, so the Done call
                        // in the finally block closes that one.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 10);

                        // Get the paths
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, dlg.Dispatcher),
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted(
                    (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex) =>
                    {
                        // A cancelled run shows nothing and does not check in or deliver.
                        if (isCancelled)
                        {
                            return;
                        }

                        if (ex != null)
                        {
                            // Errors are reported through the dispatcher of the input parameters,
                            // which is read before the null check below.
                            ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, ex);
                            return;
                        }

                        if (inparms == null || outparms == null)
                        {
                            return;                         // should never happen
                        }

                        // The check-in and delivery preferences are read once, after the paths are
                        // resolved, so a cancel or failure never reads them.
                        ChangeSetCheckinParms checkInOptions;
                        DeliverScmPreferences deliverScmOptions;
                        DeliverWorkItemPreferences deliverWorkItemOptions;

                        // Capture and set up the preferences whether wi should be prompted, etc.
                        ScmWinExplorerWorkItemUtil.SetCheckinDeliverPrefs(out checkInOptions, out deliverScmOptions, out deliverWorkItemOptions);

                        ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                            inparms.Dispatcher,
                            new ThreadStart(() =>
                            {
                                // The check-in and delivery run through a non-blocking delegate on
                                // the dispatcher, so the blocking progress dialog is not held open
                                // while it runs.
                                CheckInDeliverUtility.CheckInAndDeliver(outparms.Sandbox, outparms.Sharedir, inparms.Paths, checkInOptions, deliverScmOptions, deliverWorkItemOptions);
                            }));
                    }));
        }
    }
}
