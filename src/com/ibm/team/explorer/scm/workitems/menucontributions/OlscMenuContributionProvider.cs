namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using com.ibm.team.explorer.scm.data;
    using com.ibm.team.explorer.scm.workitems.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.scm.workitem.util;
    
    /// <summary>
    /// Contributes the OLSC submenu contribution to the SCM contextual menu.
    /// </summary>
    internal sealed class OlscMenuContributionProvider
    {
        /// <summary>
        /// Memoizer object; check-in member for details.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// OLSC submenu contribution
        /// </summary>
        private List<ExplorerMenuItem> _submenuItems;

        /// <summary>
        /// Extension point  entry method.
        /// </summary>
        /// <param name="m">Memoizer object.</param>
        /// <returns>List that contains OLSC submenu contribution.</returns>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            // The memoizer must be set before any enablement handler runs, since all three submenu
            // checks read it.
            this._m = m;

            var menuitems = new List<ExplorerMenuItem>();
            var relatedArtifacts = new ExplorerMenuItem(
                                        ScmWinExplorerWorkItemResources.RELATED_ARTIFACTS,
                                        MenuItemType.Submenu,
                                        CanShowRelatedArtifacts,
                                        DoShowRelatedArtifacts,
                                        string.Empty,
                                        70,
                                        string.Empty);
            // The submenu list is kept in a field because CanShowRelatedArtifacts asks its items
            // whether to enable the parent.
            this._submenuItems = GetSubMenuItems();
            relatedArtifacts.ChildMenuItems = this._submenuItems;
            menuitems.Add(relatedArtifacts);

            // The submenu is the only top-level item contributed by this provider.
            return menuitems;     // return the submenu in a list
        }

        /// <summary>
        /// Returns a list of OLSC submenu items.
        /// </summary>
        /// <returns>List of OLSC submenu items.</returns>
        private List<ExplorerMenuItem> GetSubMenuItems()
        {
            // All three items share order 1, and each runs the same selection test.
            return new List<ExplorerMenuItem>()
            {
                new ExplorerMenuItem(
                                    ScmWinExplorerWorkItemResources.OPEN_CR,
                                    MenuItemType.Action,
                                    this.CanShowOpenCr,
                                    DoOpenCr,
                                    ScmWinExplorerWorkItemResources.OPEN_CR_HELP,
                                    1,
                                    string.Empty),
                new ExplorerMenuItem(
                                    ScmWinExplorerWorkItemResources.ASSOCIATE_CR,
                                    MenuItemType.Action,
                                    this.CanShowAssociateCr,
                                    DoAssociateCr,
                                    ScmWinExplorerWorkItemResources.ASSOCIATE_CR_HELP,
                                    1,
                                    string.Empty),
                 new ExplorerMenuItem(
                                    ScmWinExplorerWorkItemResources.REMOVE_CR,
                                    MenuItemType.Action,
                                    this.CanShowRemoveCr,
                                    DoRemoveCR,
                                    ScmWinExplorerWorkItemResources.REMOVE_CR_HELP,
                                    1,
                                    string.Empty)
            };
        }

        /// <summary>
        /// If any of the sub menu item should be enabled, shows the submenu.
        /// </summary>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        /// <returns>True, if any of the submenu item should be enabled; else false.</returns>
        private bool CanShowRelatedArtifacts(IList<FileItem> items)
        {
            // A null list means GetContributions has not run yet, so the submenu stays disabled
            // instead of throwing.
            if (this._submenuItems == null)
            {
                return false;
            }

            // The parent is enabled as soon as one child would be enabled. Since every child runs
            // the same test, that test decides the parent too.
            foreach (ExplorerMenuItem item in this._submenuItems)
            {
                if (item.ShouldEnable(items))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the OLSC menu item can be shown.
        /// </summary>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        /// <returns>True, if the OLSC menu item should be enabled; else false.</returns>
        private bool CanShowOpenCr(IList<FileItem> items)
        {
            // A failed prerequisite disables all three change-request actions, because the other
            // two delegate here.
            if (this._m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Unlike Deliver, there is no check of dirty state, symlinks or deliver targets;
            // shared, outgoing files under one share root are enough.
            bool preReqMet = this._m.AllAreShared()
                       && this._m.AllHaveSameShareRoot()
                       && this._m.AllAreOutgoing();

            if (preReqMet)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the Associate CR menu item can be shown.
        /// </summary>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        /// <returns>True, if the Associate CR menu item should be enabled; else false.</returns>
        private bool CanShowAssociateCr(IList<FileItem> items)
        {
            // Associating uses the same rule as opening, so the two items are always enabled
            // together.
            return this.CanShowOpenCr(items);
        }

        /// <summary>
        /// Determines if the Remove CR menu item can be shown.
        /// </summary>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        /// <returns>True, if the Remove CR menu item should be enabled; else false.</returns>
        private bool CanShowRemoveCr(IList<FileItem> items)
        {
            // Removing also uses the opening rule, so all three submenu items are always enabled
            // or disabled together.
            return this.CanShowOpenCr(items);
        }

        /// <summary>
        /// Submenu clicked handler.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        private static void DoShowRelatedArtifacts(IntPtr hwnd, IList<FileItem> items)
        {
            // Just showing the submenu. The actual submenu click handlers takes care of performing the operation.
        }

        /// <summary>
        /// OLSC subcommand clicked handler.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        private static void DoOpenCr(IntPtr hwnd, IList<FileItem> items)
        {
            // The dialog has no owner window, and its dispatcher carries both the follow-up action
            // and any error dialog.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.OPEN_CR);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                new OperationRunner<SCMDelegateInParms,SCMDelegateOutParms>(dlg)
                {
                      IsBlocking = true,
                      CanCancel = true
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
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted((SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex) =>
                   {
                       // A cancelled lookup leaves the change request untouched and shows nothing.
                       if (isCancelled)
                       {
                           return;
                       }

                       if (ex != null)
                       {
                           // The dispatcher comes from the input parameters, which are read here
                           // before the null check below.
                           ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, ex);
                           return;
                       }

                       if (inparms == null || outparms == null)
                       {
                           return;                         // should never happen
                       }

                       ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                           inparms.Dispatcher,
                           new ThreadStart(() =>
                       {
                           // The change request opens through a non-blocking delegate, so the
                           // progress dialog does not wait on it.
                           ChangeRequestUtility.OpenCR(outparms.Sandbox, outparms.Sharedir, inparms.Paths);
                       }));
                   }));
        }

        /// <summary>
        /// OLSC subcommand clicked handler.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        private static void DoAssociateCr(IntPtr hwnd, IList<FileItem> items)
        {
            // The dialog title is the Associate CR resource string, with the same owner-less
            // dialog and dispatcher setup as the other actions.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.ASSOCIATE_CR);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dlg)
                {
                    IsBlocking = true,
                    CanCancel = true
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
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted((SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex) =>
                    {
                        // Cancelling during path lookup skips the association entirely.
                        if (isCancelled)
                        {
                            return;
                        }

                        if (ex != null)
                        {
                            ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, ex);
                            return;
                        }

                        if (inparms == null || outparms == null)
                        {
                            return;                         // should never happen
                        }

                        ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                            inparms.Dispatcher,
                            new ThreadStart(() =>
                            {
                                // The sandbox and share directory come from the path lookup, and
                                // the paths come from the input parameters.
                                ChangeRequestUtility.AssociateCR(outparms.Sandbox, outparms.Sharedir, inparms.Paths);
                            }));
                    }));
        }

        /// <summary>
        /// OLSC subcommand clicked handler.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="items">List of selected items in the workspace/repository tree.</param>
        private void DoRemoveCR(IntPtr hwnd, IList<FileItem> items)
        {
            // Unlike the other two handlers this one is an instance method, although its body uses
            // no instance state.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.REMOVE_CR);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dlg)
                {
                    IsBlocking = true,
                    CanCancel = true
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
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted((SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex) =>
                    {
                        // Cancelling during path lookup skips the removal entirely.
                        if (isCancelled)
                        {
                            return;
                        }

                        if (ex != null)
                        {
                            ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, ex);
                            return;
                        }

                        if (inparms == null || outparms == null)
                        {
                            return;                         // should never happen
                        }

                        ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                            inparms.Dispatcher,
                            new ThreadStart(() =>
                        {
                            // The removal runs through a non-blocking delegate on the dialog's
                            // dispatcher, with the selected paths and the sandbox found for them.
                            ChangeRequestUtility.RemoveCR(outparms.Sandbox, outparms.Sharedir, inparms.Paths);
                        }));
                    }));
        }
    }
}
