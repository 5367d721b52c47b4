/*
 * Keeps a sandbox history tree in step with sandbox connect, disconnect and reconnect
 * notifications, and builds the initial tree from the history manager's day map. The constructor
 * attaches handlers to two process-wide mediators; Cleanup or the finalizer detaches them.
 * Handlers only touch the tree after SetSandboxRoot has supplied a root. From then on,
 * RepaintHistory marks the current sandbox and moves it to position 0 of the root.
 * PopulateSandboxHistoryTree returns top-level items, with today's sandboxes as plain items and
 * older ones grouped into day folders, without adding them to the root.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    public class SandboxDataProvider
    {
        /// <summary>
        /// Null until SetSandboxRoot runs. Every handler checks it, so events that arrive before
        /// then do not change any tree.
        /// </summary>
        TreeItem rootItem;
        public SandboxDataProvider()
        {
            // While these handlers stay attached, the singleton mediators hold a reference to this
            // provider, so Cleanup has to be called to detach them.
            FilesystemEventMediator.DefaultInstance.SandboxConnected += SandboxConnected;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += SandboxDisconnected;
            FilesystemEventMediator.DefaultInstance.SandboxReconnected += SandboxReconnected;
            SandboxHistoryManager.DefaultInstance.AllSandboxHistoryNodesRemovedForAGroup += AllSandboxHistoryNodesRemovedForAGroup;
        }

        /// <summary>
        /// Removes day folders that have no children left after the history manager empties a
        /// group. Plain sandbox items at the root are kept even though they have no children.
        /// </summary>
        private void AllSandboxHistoryNodesRemovedForAGroup(object sender, EventArgs e)
        {
            if (rootItem != null)
            {
                foreach (SandboxHistoryTreeItem item in rootItem.SubItems)
                {
                    if (item.Type == SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER && item.SubItems.Count == 0)
                    {
                        rootItem.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Must run before the handlers can change the tree. PopulateSandboxHistoryTree also passes
        /// this value as the parent of today's items and of each folder.
        /// </summary>
        public void SetSandboxRoot(TreeItem sandboxHistoryRoot)
        {
            this.rootItem = sandboxHistoryRoot;
        }

        void SandboxConnected(object sender, SandboxEventArgs e)
        {
            SandboxWorkingCopy wc = e.sandbox;
            // A notification without a sandbox is ignored: no history entry is added and nothing
            // is repainted.
            if (wc == null)
            {
                return;
            }

            try
            {
                // The history entry is recorded even when no tree root is set; only the repaint
                // depends on the root.
                SandboxHistoryManager.DefaultInstance.AddHistoryEntry(wc);
                if (rootItem != null)
                {
                    RepaintHistory();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and are not passed back to whoever raised the
                // event.
                RTCTrace.Msg(TraceLevel.Warning, "SandboxDataProvider:SandboxConnected " + ex);
            }
        }

        void SandboxDisconnected(object sender, SandboxEventArgs e)
        {
            if (e.sandbox == null)
            {
                return;
            }

            try
            {
                if (rootItem != null)
                {
                    // Disconnecting only clears the current marker on root-level items; nothing is
                    // removed or reordered.
                    ResetCurrent();
                }
            }
            catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "SandboxDataProvider:SandboxDisconnected " + ex);
            }
        }

        void SandboxReconnected(object sender, SandboxEventArgs e)
        {
            if (e.sandbox == null)
            {
                return;
            }

            try
            {
                // Unlike SandboxConnected, reconnecting adds no history entry; it only repaints.
                if (rootItem != null)
                {
                    RepaintHistory();
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "SandboxDataProvider:SandboxReconnected " + ex);
            }
        }

        private void ResetCurrent()
        {
            // Only direct children of the root are visited, so an item inside a day folder keeps
            // whatever icon it has.
            foreach (SandboxHistoryTreeItem item in rootItem.SubItems)
            {
                item.SetCurrent(false);
            }
        }

        /// <summary>
        /// Moves the current sandbox to the top of the root and marks it current. There are four
        /// cases. If it sits directly under the root at index 0, it is only marked. If it sits
        /// under the root elsewhere, it is removed and recreated at 0. If it sits in a day folder,
        /// it is removed from that folder, or the whole folder goes when it is the only child, and
        /// it is then recreated at 0. If it is not found, it is created at 0. Example: root [A,
        /// Yesterday{B, C}] with C current becomes [C, A, Yesterday{B}].
        /// </summary>
        private void RepaintHistory()
        {
            try
            {
                ResetCurrent();
                string currentSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;

                TreeItem parent;
                int index;

                // Here index counts only the SandboxHistoryTreeItem children of the root, so 0
                // means the first such item rather than the first child.
                SandboxHistoryTreeItem presentSbInHistory = FindSandboxTreeItemAtAllLevels(currentSandbox, out parent, out index);
                if (presentSbInHistory != null && parent == rootItem)
                {
                    //only for summary group we need to move it above
                    if (index == 0)
                    {
                        presentSbInHistory.SetCurrent(true);
                    }
                    else
                    {
                        //Remove existing sandbox item and crate new one
                        rootItem.Remove(presentSbInHistory);
                        CreateCurrentSandbox(currentSandbox);
                    }
                }
                else
                {
                    if (presentSbInHistory != null && parent != null)
                    {

                        // Removing the folder together with its last child keeps an empty day
                        // folder from staying in the tree.
                        if (parent.SubItems.Count == 1)
                        {
                            rootItem.Remove(parent);
                        }
                        else
                        {
                            parent.Remove(presentSbInHistory);
                        }
                    }
                    CreateCurrentSandbox(currentSandbox);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, without the stack trace, and the exception does not
                // reach the caller.
                RTCTrace.Msg(TraceLevel.Warning, "Error in refresh History Entries" + e.Message);
            }
        }

        private void CreateCurrentSandbox(string displayName)
        {
            // The new item has no day count (-1) and is not an older-than group. Its handle is a
            // SandboxWorkingCopy built from the display name alone, and the constructor computes
            // the item's sort key from that copy.
            SandboxHistoryTreeItem newSb = new SandboxHistoryTreeItem(displayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, -1, false, rootItem, new SandboxWorkingCopy(displayName));
            newSb.SetCurrent(true);
            // Inserting at position 0 is what lets a later RepaintHistory for the same sandbox
            // take the mark-only path.
            rootItem.Insert(0, newSb);
        }

        /// <summary>
        /// Returns the first working copy whose display name matches the tree item's name, ignoring
        /// case. Returns null when nothing matches or the list is empty.
        /// </summary>
        private SandboxWorkingCopy FindIfSandboxExists(List<SandboxWorkingCopy> dayItems, TreeItem child)
        {
            foreach (SandboxWorkingCopy wc in dayItems)
            {
                if (String.Equals(wc.DisplayName, child.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return wc;
                }
            }
            return null;
        }

        private SandboxHistoryTreeItem FindSandboxTreeItem(TreeItem parentItem, string displayName, out int index)
        {
            // The index stays -1 when nothing matches. Here i counts every child, including ones
            // that are not SandboxHistoryTreeItem, unlike the root-level count in
            // FindSandboxTreeItemAtAllLevels.
            index = -1;
            int i = 0;
            foreach (TreeItem item in parentItem.SubItems)
            {
                SandboxHistoryTreeItem sandboxItem = item as SandboxHistoryTreeItem;
                if (sandboxItem != null && String.Equals(item.Name, displayName, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    return sandboxItem;
                }
                i++;
            }

            return null;
        }

        /// <summary>
        /// Walks the root's children in order and checks each item's own name before its direct
        /// children, going only one level deep. It returns the first case-insensitive match and
        /// sets parentItem to the root or the containing folder. When nothing matches, parentItem
        /// is null and index is -1.
        /// </summary>
        private SandboxHistoryTreeItem FindSandboxTreeItemAtAllLevels(string displayName, out TreeItem parentItem, out int index)
        {
            parentItem = null;
            index = -1;
            int i = 0;
            foreach (TreeItem item in rootItem.SubItems)
            {
                SandboxHistoryTreeItem sandboxItem = item as SandboxHistoryTreeItem;
                if (sandboxItem != null)
                {
                    if (String.Equals(item.Name, displayName, StringComparison.OrdinalIgnoreCase))
                    {
                        parentItem = rootItem;
                        index = i;
                        return sandboxItem;
                    }

                    if (sandboxItem.SubItems.Count != 0)
                    {
                        SandboxHistoryTreeItem returnValue = FindSandboxTreeItem(sandboxItem, displayName, out index);
                        if (returnValue != null)
                        {
                            parentItem = sandboxItem;
                            return returnValue;
                        }
                    }
                    // i advances only for SandboxHistoryTreeItem children, so other node types do
                    // not shift the reported root index.
                    i++;
                }
            }

            return null;
        }

        public List<TreeItem> PopulateSandboxHistoryTree(IProgressMonitor monitor)
        {
            // Total work is set to 120 units. Each Worked call below adds 10, and Done in the
            // finally block closes the monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FETCHING_SANDBOXES, 10 * 12);
            List<TreeItem> rootTreeItem = new List<TreeItem>();
            // Counts how many of day keys 0, 1, 2 and 3 exist in the map. Reaching 4 changes how
            // day 3 is grouped.
            int monitorLevel = 0;
            // Keys are days since last use. Only keys 0 through 5 are read below, so any other key
            // is ignored.
            Dictionary<int, List<SandboxWorkingCopy>> daysMap = SandboxHistoryManager.DefaultInstance.GetMapOnDays();
            try
            {
                if (daysMap.ContainsKey(0))
                {
                    List<SandboxWorkingCopy> todayItems = daysMap[0];
                    monitorLevel++;

                    foreach (SandboxWorkingCopy wc in todayItems)
                    {
                        string displayName = wc.DisplayName;

                        SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(displayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, rootItem, wc);
                        // Only today's items are checked against the current sandbox, and only
                        // when one is set. ResilientPath.Equals decides the match rather than a
                        // plain string comparison.
                        if ((!string.IsNullOrEmpty(FilesystemClient.DefaultInstance.CurrentSandbox)) && com.ibm.team.foundation.core.io.ResilientPath.Equals(displayName, FilesystemClient.DefaultInstance.CurrentSandbox))
                        {
                            child.SetCurrent(true);
                        }
                        rootTreeItem.Add(child);
                    }
                }

                monitor.Worked(10);

                if (daysMap.ContainsKey(1))
                {
                    List<SandboxWorkingCopy> daysItems = daysMap[1];
                    monitorLevel++;

                    // The yesterday folder gets day count 0, not 1, so its sort key is "20". As a
                    // string, that comes before the "22" and "23" keys of the two-day and
                    // three-day folders.
                    SandboxHistoryTreeItem yesterdayItems = new SandboxHistoryTreeItem(FilesystemUILibraryResources.SANDBOX_HISTORY_YESTERDAY, SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER, 0, rootItem, null);

                    foreach (SandboxWorkingCopy wc in daysItems)
                    {
                        SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, yesterdayItems, wc);
                        yesterdayItems.Add(child);

                    }
                    rootTreeItem.Add(yesterdayItems);
                }

                monitor.Worked(10);

                if (daysMap.ContainsKey(2))
                {
                    List<SandboxWorkingCopy> daysItems = daysMap[2];
                    monitorLevel++;

                    SandboxHistoryTreeItem daysAgoItems = new SandboxHistoryTreeItem(string.Format(FilesystemUILibraryResources.SANDBOX_HISTORY_DAYS_AGO, 2), SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER, 2, rootItem, null);

                    foreach (SandboxWorkingCopy wc in daysItems)
                    {
                        SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, daysAgoItems, wc);
                        daysAgoItems.Add(child);
                    }
                    rootTreeItem.Add(daysAgoItems);
                }

                monitor.Worked(10);

                if (daysMap.ContainsKey(3))
                {
                    List<SandboxWorkingCopy> daysItems = daysMap[3];
                    monitorLevel++;

                    // monitorLevel was just incremented for key 3, so it is below 4 exactly when
                    // day 0, 1 or 2 is missing. In that case day 3 keeps its own folder.
                    if (monitorLevel < 4)
                    {
                        SandboxHistoryTreeItem daysAgoItems = new SandboxHistoryTreeItem(string.Format(FilesystemUILibraryResources.SANDBOX_HISTORY_DAYS_AGO, 3), SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER, 3, rootItem, null);

                        foreach (SandboxWorkingCopy wc in daysItems)
                        {
                            SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, daysAgoItems, wc);
                            daysAgoItems.Add(child);
                        }
                        rootTreeItem.Add(daysAgoItems);
                    }
                    else
                    {
                        // When days 0 to 3 are all present, day 3 joins days 4 and 5 in one
                        // older-than-two folder. Example: keys {0,1,2,3,5} give today's items,
                        // Yesterday, 2 days ago, and then an older folder holding the day 3 and
                        // day 5 sandboxes.
                        SandboxHistoryTreeItem daysOlderItems = new SandboxHistoryTreeItem(string.Format(FilesystemUILibraryResources.SANDBOX_HISTORY_OLDER_THAN, 2), SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER, 2, true, rootItem, null);

                        foreach (SandboxWorkingCopy wc in daysItems)
                        {
                            SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, daysOlderItems, wc);
                            daysOlderItems.Add(child);

                        }
                        if (daysMap.ContainsKey(4))
                        {
                            daysItems = daysMap[4];
                            foreach (SandboxWorkingCopy wc in daysItems)
                            {
                                SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, daysOlderItems, wc);
                                daysOlderItems.Add(child);

                            }
                        }

                        if (daysMap.ContainsKey(5))
                        {
                            daysItems = daysMap[5];
                            foreach (SandboxWorkingCopy wc in daysItems)
                            {
                                SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, daysOlderItems, wc);
                                daysOlderItems.Add(child);
                            }
                        }
                        rootTreeItem.Add(daysOlderItems);
                    }
                }

                monitor.Worked(10);

                // Reached whenever monitorLevel is below 4, whether or not key 3 exists. The
                // older-than-three folder collects days 4 and 5. Example: keys {1,3,4} give
                // Yesterday, 3 days ago, and an older folder with the day 4 sandboxes.
                if (monitorLevel < 4)
                {
                    SandboxHistoryTreeItem olderDaysAgoItems = new SandboxHistoryTreeItem(string.Format(FilesystemUILibraryResources.SANDBOX_HISTORY_OLDER_THAN, 3), SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER, 3, true, rootItem, null);

                    if (daysMap.ContainsKey(4))
                    {

                        foreach (SandboxWorkingCopy wc in daysMap[4])
                        {
                            SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, olderDaysAgoItems, wc);
                            olderDaysAgoItems.Add(child);
                        }
                    }
                    if (daysMap.ContainsKey(5))
                    {
                        foreach (SandboxWorkingCopy wc in daysMap[5])
                        {
                            SandboxHistoryTreeItem child = new SandboxHistoryTreeItem(wc.DisplayName, SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM, olderDaysAgoItems, wc);
                            olderDaysAgoItems.Add(child);
                        }
                    }
                    monitor.Worked(10);
                    // The folder is built even when empty, but it is only returned if day 4 or day
                    // 5 has entries.
                    if (daysMap.ContainsKey(4) || daysMap.ContainsKey(5))
                    {
                        rootTreeItem.Add(olderDaysAgoItems);
                    }
                }
            }
            finally
            {
                // Finishes the monitor even when building the tree fails; the exception still
                // propagates to the caller.
                monitor.Worked(10);
                monitor.Done();
            }
            return rootTreeItem;
        }

        public void Cleanup()
        {
            // Detaches every handler the constructor attached. The finalizer repeats the same
            // step.
            RemoveSubscriptions();
        }

        ~SandboxDataProvider()
        {
            RemoveSubscriptions();
        }

        private void RemoveSubscriptions()
        {
            /* Unsubscribe from events */
            FilesystemEventMediator.DefaultInstance.SandboxConnected -= SandboxConnected;
            FilesystemEventMediator.DefaultInstance.SandboxReconnected -= SandboxReconnected;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected -= SandboxDisconnected;
            SandboxHistoryManager.DefaultInstance.AllSandboxHistoryNodesRemovedForAGroup -= AllSandboxHistoryNodesRemovedForAGroup;
        }
    }
}
