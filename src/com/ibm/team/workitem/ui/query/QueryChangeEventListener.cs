/*
 * Keeps one shared listener that maps project-area item ids to the root node of a work item tree,
 * and reacts to two mediator events. A tree must be registered through RegisterForQueryEvent
 * before its events have any effect; events for unregistered project areas are ignored. On a title
 * change, the listener finds the query's node anywhere under the registered root. It then updates
 * that node's handle and name through the event's dispatcher and re-inserts the node under its
 * parent. A newly created query makes the listener fetch the children of the personal queries
 * folder through an OperationRunner. The fetched list replaces that folder's contents only when it
 * holds at least one query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.navigator;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.query
{   
    public class QueryChangeEventListener
    {
        /// <summary>
        /// Holds at most one root per project-area item id; a later registration for the same id
        /// replaces the earlier root.
        /// </summary>
        private Dictionary<string, WorkItemTreeViewItem> workItemRootMap = new Dictionary<string, WorkItemTreeViewItem>();
        private static QueryChangeEventListener instance;
        public static QueryChangeEventListener DefaultInstance
        {
            get 
            {
                // Built lazily on first access, which is also when the constructor subscribes to
                // the mediator events; no lock guards this creation.
                return instance ?? (instance = new QueryChangeEventListener()); 
            }
        }

        private QueryChangeEventListener() 
        {
            WorkItemEventMediator.DefaultInstance.QueryTitleChangedEvent += new EventHandler<QueryChangeEventArgs>(OnQueryTitleChange);
            WorkItemEventMediator.DefaultInstance.NewQueryCreatedEvent += new EventHandler<QueryChangeEventArgs>(OnNewQueryCreated);
        }

        ~QueryChangeEventListener()
        {
            WorkItemEventMediator.DefaultInstance.QueryTitleChangedEvent -= new EventHandler<QueryChangeEventArgs>(OnQueryTitleChange);
            WorkItemEventMediator.DefaultInstance.NewQueryCreatedEvent -= new EventHandler<QueryChangeEventArgs>(OnNewQueryCreated);
        }

        public void RegisterForQueryEvent(ProjectAreaWorkingCopy projectArea, WorkItemTreeViewItem workItemRoot)
        {
            // A working copy without a DTO, or whose DTO has a null item id, is not registered and
            // later events for it are ignored.
            String itemId = (projectArea.DTO != null) ? projectArea.DTO.ItemId : null;
            if (itemId != null)
            {
                if (workItemRootMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    workItemRootMap[itemId] = workItemRoot;
                }
                else
                {
                    workItemRootMap.Add(itemId, workItemRoot);
                }
            }
        }

        private void OnQueryTitleChange(object sender, QueryChangeEventArgs args)
        {
            // Null here means the event's project area was never registered, so nothing is
            // refreshed.
            WorkItemTreeViewItem workItemRoot = FindWorkItemRootToRefresh(args.ProjectArea);
            if (workItemRoot != null)
            {
                // Refresh only those folders which contain the changed query
                WorkItemTreeViewItem matchingNode = FindMatchingQueryNode(args.Query.ItemId, workItemRoot);
                // The node is only ever changed through the event's dispatcher, so a missing
                // dispatcher leaves the tree as it was.
                if (matchingNode != null && args.Dispatcher != null)
                {
                    // Invoke blocks the calling thread until the delegate has run on the
                    // dispatcher's thread at Input priority.
                    args.Dispatcher.Invoke(DispatcherPriority.Input, (ThreadStart)delegate
                    {
                        TreeItem parentNode = matchingNode.Parent;
                        matchingNode.Handle = args.Query;
                        matchingNode.Name = args.Query.Name;
                        // Removing and re-inserting lets the parent place the node by its sort
                        // attribute again, now that its name has changed.
                        parentNode.Remove(matchingNode);
                        parentNode.InsertBySortAttribute(matchingNode);
                    });
                }
            }
        }

        private void OnNewQueryCreated(object sender, QueryChangeEventArgs args)
        {
            WorkItemTreeViewItem workItemRoot = FindWorkItemRootToRefresh(args.ProjectArea);
            if (workItemRoot != null)
            {
                // Only the personal queries folder is refreshed; if the tree has no such node, the
                // event has no effect.
                WorkItemTreeViewItem myQueriesNode = WorkItemTreeViewDataProvider.GetWorkItemNodeOfType(workItemRoot, WorkItemTreeItemType.PERSONAL_QUERIES_FOLDER);
                if (myQueriesNode != null)
                {
                    // The runner receives a work delegate, the input node and a completion
                    // delegate that gets the result, a cancellation flag and any exception.
                    new OperationRunner<WorkItemTreeViewItem, List<TreeItem>>(new HiddenProgressViewer())
                        .Run(new OperationRunner<WorkItemTreeViewItem, List<TreeItem>>.RunWithProgress(
                            delegate(WorkItemTreeViewItem parent, IProgressMonitor monitor)
                            {
                                // Ten units of work are declared and the fetch gets eight of them
                                // through the sub-monitor; the finally block marks the monitor
                                // done even if the fetch throws.
                                ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfMyQueries, 10);
                                try
                                {
                                    return WorkItemTreeViewDataProvider.GetPersonalQueries(myQueriesNode, args.ProjectArea, 
                                        new SubProgressMonitor(monitor, 8));
                                }
                                finally
                                {
                                    ProgressMonitorUtil.Done(monitor);
                                }
                            }
                        ), 
                        myQueriesNode,
                        new OperationRunner<WorkItemTreeViewItem, List<TreeItem>>.RunCompleted(
                            delegate(WorkItemTreeViewItem parent, List<TreeItem> queries, bool isCancelled, Exception error)
                            {
                                // A failed fetch is only traced at Info level and leaves the
                                // folder's existing children in place.
                                if (error != null)
                                {
                                    RTCTrace.Msg(TraceLevel.Info, "QueryChangeEventListener.OnNewQueryCreated: Failed to fetch my queries - " + error);
                                    return;
                                }

                                // A null or empty result keeps the old children, so this path
                                // never leaves the folder empty.
                                if (queries != null && queries.Count > 0 && args.Dispatcher != null)
                                {
                                    // Clearing first makes the folder hold exactly the fetched
                                    // items, in the order the list returns them.
                                    myQueriesNode.Clear();
                                    foreach(TreeItem item in queries)
                                    {
                                        myQueriesNode.Add(item);
                                    }
                                }
                            }
                    ));
                }
            }
        }

        /// <summary>
        /// Returns null for a null working copy or DTO, as it does for an id that was never
        /// registered.
        /// </summary>
        private WorkItemTreeViewItem FindWorkItemRootToRefresh(ProjectAreaWorkingCopy queryProjectArea)
        {
            if (queryProjectArea != null && queryProjectArea.DTO != null)
            {
                String itemId = queryProjectArea.DTO.ItemId;                
                if (workItemRootMap.ContainsKey(itemId))
                {
                    return workItemRootMap[itemId];
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first match. A query node matches when its QueryDTO
        /// item id equals itemId; any other node is searched through its children in order. For
        /// example, root → folder → query "q1" is found after two recursive calls.
        /// </summary>
        private WorkItemTreeViewItem FindMatchingQueryNode(String itemId, WorkItemTreeViewItem node)
        {
            if (node.Type == WorkItemTreeItemType.QUERY)
            {
                if (node.Handle is QueryDTO)
                {
                    QueryDTO query = node.Handle as QueryDTO;
                    // Equals is called on itemId, so the caller must pass a non-null id.
                    if (itemId.Equals(query.ItemId))
                    {
                        return node;
                    }
                }
            }
            else
            {
                if (node.SubItems != null && node.SubItems.Count > 0)
                {
                    foreach (TreeItem child in node.SubItems)
                    {
                        // Children that are not WorkItemTreeViewItem are skipped, so queries
                        // beneath them are never found.
                        if (child is WorkItemTreeViewItem)
                        {
                            WorkItemTreeViewItem matchingNode = FindMatchingQueryNode(itemId, child as WorkItemTreeViewItem);
                            if (matchingNode != null)
                            {
                                return matchingNode;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
