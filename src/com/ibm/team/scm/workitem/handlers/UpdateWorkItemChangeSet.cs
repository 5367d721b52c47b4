/*
 * Keeps the pending changes cache in step with work item edits. The constructor subscribes to the
 * shared work item modified event. The handler collects the IDs of the modified work items and
 * raises one sync-cache event if any of them has outgoing or incoming change sets in the current
 * pending changes view. It then refreshes all of those work items in the sync cache.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.scm.workitem.handlers {
    public class UpdateWorkItemChangeSet {

        public UpdateWorkItemChangeSet() {
            WorkItemEventMediator.DefaultInstance.OnWorkItemModified += new System.EventHandler(DefaultInstance_OnWorkItemModified);

        }

        public void DefaultInstance_OnWorkItemModified(object sender, System.EventArgs e) {
            // Nothing happens without a sender or a pending changes view. The sender is read as an
            // array of WorkItemHistoryWrapper.
            if (sender == null || PendingChangesView == null) {
                   return;
               }
            WorkItemHistoryWrapper[] workItemsResults = sender as WorkItemHistoryWrapper[];
            List<string> workItemItemIds = new List<string>();
            bool syncCacheEventRaised = false;
            foreach (WorkItemHistoryWrapper wiw in workItemsResults) {
                workItemItemIds.Add(wiw.WorkItemItemID);
                // One sync-cache event is enough for every item, so after the first match the
                // remaining items are only added to workItemItemIds.
                if (syncCacheEventRaised) {
                    continue;
                }
                // Outgoing change sets are checked first; incoming ones are checked only when no
                // outgoing match is found for that item.
                List<PCTreeItem> treeItems = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(wiw.WorkItemItemID, PCTreeItemType.OUTGOING_CHANGESET);
                if (treeItems != null && treeItems.Count > 0) {
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                    syncCacheEventRaised = true;
                    continue;
                }
                treeItems = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(wiw.WorkItemItemID, PCTreeItemType.INCOMING_CHANGESET);
                if (treeItems != null && treeItems.Count > 0) {
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                    syncCacheEventRaised = true;
                }
            }
            if (workItemItemIds.Count > 0)
            {
                // The refresh uses the first result's repository URL for every collected ID.
                string repoURI = workItemsResults[0].RepositoryURL;
                FilesystemWorkItemClient.DefaultInstance.RefreshWorkitemInSyncCache(repoURI, workItemItemIds.ToArray(), new NullProgressMonitor());
            }
        }

        /// <summary>
        /// Read from the environment on each access, so the check at the top of the handler sees
        /// the current view.
        /// </summary>
        private AbstractPendingChangesControl PendingChangesView {
            get { return FilesystemClientUIEnvironment.CurrentPendingChangesView; }
        }

    }

}
