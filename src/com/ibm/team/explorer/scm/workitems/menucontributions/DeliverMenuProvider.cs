/*
 * Adds a single Deliver action to the source control context menu. GetContributions stores the
 * memoizer that CanShowDeliver later queries for cached facts about the selection, so
 * GetContributions must run before any enablement check. Clicking the item opens a blocking,
 * cancellable progress dialog whose worker resolves the selection through PreOp. The completion
 * callback then reads the delivery preferences and starts the delivery on the dialog's dispatcher.
 * Failures are shown in an error dialog, and a cancel ends the operation silently.
 */
namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using com.ibm.team.explorer.scm.data;
    using com.ibm.team.explorer.scm.workitems.resources;
    using com.ibm.team.foundation.core.explorer.preferences;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.explorer.utils;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.workitem.data;
    using com.ibm.team.scm.workitem.util;

    /// <summary>
    /// Contributes the Deliver menu item to the Source Control context menu.
    /// </summary>
    internal sealed class DeliverMenuProvider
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
            // CanShowDeliver dereferences _m without a null check, so it depends on this
            // assignment having happened first.
            this._m = m;

            return new List<ExplorerMenuItem>()
            {
                new
                    ExplorerMenuItem(
                        ScmWinExplorerWorkItemResources.DELIVER,
                        MenuItemType.Action,
                        this.CanShowDeliver,
                        DoDeliver,
                        ScmWinExplorerWorkItemResources.DELIVER_HELP,
                        45,
                        ExplorerImageCollection.GetImagePath("deliver-menu.ico"))
            };
        }

        /// <summary>
        /// Enablement handler for the Deliver menu item.
        /// </summary>
        /// <param name="items">List of selected items.</param>
        /// <returns>True if the selected items have outgoing changes that can be delivered and none are dirty.</returns>
        internal bool CanShowDeliver(IList<FileItem> items)
        {
            // A failed prerequisite disables the item before any per-item condition is evaluated.
            if (this._m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Files and folders
            if (this._m.AllAreFolders() && this._m.NoneAreSymlinks())
            {
                // are all the resources ignored, outgoing and not dirty
                bool allDirtyAndOutgoing = this._m.AllResourcesIgnored()
                                        && this._m.AllAreOutgoing()
                                        && this._m.NoneAreDirty();

                // This path enables the item for ignored resources that are outgoing and have no
                // dirty items, without checking shares or deliver targets. Despite the variable
                // name, the condition requires that none are dirty.
                if (allDirtyAndOutgoing)
                {
                    return true;
                }

                // For folders, outgoing state is not checked. Instead the folders must be shared
                // under one root, none may be structurally unresolved or dirty, and the sandbox
                // must have deliver targets. For example, clean shared folders with one unresolved
                // folder give false.
                bool allIter1 = this._m.AllAreShared()
                    && this._m.AllHaveSameShareRoot()
                    && this._m.NoneAreStructurallyUnresolved()
                    && this._m.NoneAreDirty()
                    && this._m.SandboxHasDeliverTargets();

                if (allIter1)
                {
                    return true;
                }

                return false;
            }

            // Files only
            bool allDirtyAndOutgoingFiles = this._m.AllResourcesIgnored()
                                         && this._m.AllAreOutgoing()
                                         && this._m.NoneAreDirty();
            // The file path is reached when not every item is a folder, or when any selected
            // folder is a symlink.
            if (allDirtyAndOutgoingFiles)
            {
                return true;
            }

            // Unlike the folder branch, files must all be outgoing, and structural resolution is
            // not checked.
            bool allIter1File = this._m.AllAreShared()
                && this._m.AllHaveSameShareRoot()
                && this._m.AllAreOutgoing()
                && this._m.NoneAreDirty()
                && this._m.SandboxHasDeliverTargets();

            if (allIter1File)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handler for the Deliver menu.
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="items">List of selected items.</param>
        internal static void DoDeliver(IntPtr hwnd, IList<FileItem> items)
        {
            // The dialog gets a null owner, and its dispatcher is later handed to the parameters
            // so that callbacks can reach the UI thread.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.DELIVERING_CHANGES);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dlg)
                {
                    IsBlocking = true,
                    CanCancel = true
                };

            // The worker lambda only gathers paths through PreOp. Its result arrives in the
            // completion callback as outparms.
            runner.Run(
                (SCMDelegateInParms inparms, IProgressMonitor monitor) =>
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 10);

                        // Get the paths
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        // Because this runs in finally, the monitor is closed even when BeginWork
                        // or PreOp throws.
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, dlg.Dispatcher),
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted((SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex) =>
                    {
                        // A cancelled run returns without any message or delivery.
                        if (isCancelled)
                        {
                            return;
                        }

                        if (ex != null)
                        {
                            // The error dialog is created through the dispatcher carried in
                            // inparms.
                            ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, ex);
                            return;
                        }

                        if (inparms == null || outparms == null)
                        {
                            return;                         // should never happen
                        }

                        // Preferences are read at completion time, so each delivery uses whatever
                        // settings are current when PreOp finishes.
                        DeliverScmPreferences deliverScmOptions;
                        DeliverWorkItemPreferences deliverWorkItemOptions;

                        // Capture and set up the preferences whether wi should be prompted, etc.
                        GetDeliverScmPrefs(out deliverScmOptions, out deliverWorkItemOptions);

                        // The delivery runs through RunNonBlockingUiDelegate on the dialog's
                        // dispatcher after the blocking PreOp phase has ended. It receives the
                        // sandbox from PreOp and the paths collected in inparms.
                        ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                            inparms.Dispatcher,
                            new ThreadStart(() =>
                        {
                            DeliverAndAssociateWorkItem.DeliverWithProgress(
                                outparms.Sandbox,
                                inparms.Paths,
                                null,
                                deliverScmOptions,
                                deliverWorkItemOptions);
                        }));
                    }));
        }

        /// <summary>
        /// Builds both option objects from the default preferences manager. The SCM options take
        /// the warning flag from the source control preferences and a fixed pending-changes option.
        /// The work item options take the prompt setting from the general preferences.
        /// </summary>
        private static void GetDeliverScmPrefs(out DeliverScmPreferences deliverScmOptions, out DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // Get the preferences
            RTCShellPreferencesManager manager = RTCShellPreferencesManager.DefaultInstance;
            GeneralPreferences generalPrefs = manager.GetGeneralPreferences();
            SourceControlPreferences scPrefs = manager.GetSourceControlPreferences();

            deliverScmOptions = new DeliverScmPreferences(
                        scPrefs.WarnForMoreDeliverOrAccept,
                        DeliverScmPreferences.PendingChangesOption.PERFORM_OUTOFSYNC_OPERATION_NO_DELIVERED_CHANGES);
            deliverWorkItemOptions = new DeliverWorkItemPreferences(generalPrefs.PromptWorkItem);
        }
    }
}
