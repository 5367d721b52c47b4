/*
 * Extends the open-change-sets handler by first asking the repository whether the given change
 * sets have related change sets. The query runs through a blocking OperationRunner behind a
 * progress dialog. If the query reports none, a warning is shown and nothing opens. Otherwise, the
 * change sets are shown in LinkedGroup mode with context type "workspace", using the repository
 * and workspace from the first wrapper.
 */
using System;
using com.ibm.team.scm.common;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changeset.handler
{
    internal class OpenRelatedChangeSetsHandler : OpenChangeSetItemHandler
    {
        public OpenRelatedChangeSetsHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage, ChangeSetWrapper[] changeSetWrappers)
            : base(changeSetExplorerPackage, changeSetWrappers)
        {
        }

        /// <summary>
        /// Overrides the original method that handles this command
        /// </summary>
        public override void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            try
            {
                if (args.Parameter is string[])
                {
                    string[] changeSetIds = args.Parameter as string[];
                    String repoURI = GetRepositoryURL();
                    if (!HasRelatedChangeSets(repoURI, changeSetIds))
                    {
                        NotifyUserForNoResult();
                        return;
                    }
                    ChangeSetExplorerView viewer = changeSetExplorerPackage.GetChangeSetExplorerView();
                    // Uses the ShowChangeSets overload with an explicit LinkedGroup open mode,
                    // unlike the base handler's call.
                    BaseHandler.ShowChangeSets(GetRepositoryURL(), GetWorkspaceID(), changeSetIds, ChangeSetConfigInput.OpenMode.LinkedGroup, viewer, "workspace");
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ChangeSetExplorerResources.ShowChangeSetChanges, ChangeSetExplorerResources.ErrorOpenChangesets, e);
            }

            args.Handled = true;
        }

        private bool HasRelatedChangeSets(string repositoryUrl, string[] changeSetIds)
        {
            // Made nullable so that a cancelled or failed query, which leaves it null, can be told
            // apart from a real false result.
            bool? foundRelatedChanges = null;
            //Query the repo to check if any related changesets found
            IProgressViewer progress = new ProgressMonitorDialog(null, ChangeSetExplorerResources.LoadingChangeSets);
            OperationRunner<string[], bool> runner = new OperationRunner<string[], bool>(progress);
            // The result is read right after Run returns, which relies on IsBlocking making Run
            // wait until the callback has set foundRelatedChanges.
            runner.IsBlocking = true;
            runner.Run(delegate (string[] changeSets, IProgressMonitor monitor) { return ChangeSetExplorerUtil.HasRelatedChangeSets(repositoryUrl, changeSets, monitor); }, changeSetIds,
                          delegate (string[] changeSets, bool result, bool isCancelled, Exception error) { if (isCancelled || error != null) return; foundRelatedChanges = result; });

            // Both null and true count as found, so a cancelled or failed query still opens the
            // change sets; only an explicit false leads to the warning.
            return foundRelatedChanges == true || foundRelatedChanges == null;
        }

        private void NotifyUserForNoResult()
        {
            // The warning has no owner window, the same as the progress dialog above.
            MessageDialog.Warn(null, ChangeSetExplorerResources.NoRelatedChanges_Title, ChangeSetExplorerResources.NoRelatedChanges_Message);
        }
    }
}
