/*
 * Reacts to context-menu clicks raised from embedded web pages by opening the Locate Change Set
 * editor for the clicked change sets or work items. A single instance, created on first read of
 * DefaultInstance, subscribes the static Handler to the mediator's menu-click event in its
 * constructor, and nothing in this class unsubscribes it. Handler acts only on clicks whose owner
 * type is the work-item command class. It turns the event's links into change-set data or
 * work-item wrappers and queues the editor opening on the event's dispatcher. Clicks with any
 * other link type are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.ui.events;
using System.Windows.Threading;
using com.ibm.team.workitem.ui.operationhandlers;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.filesystem.ui.handlers.web;

namespace com.ibm.team.scm.workitem.handlers
{
    class LocateChangeSetWebContextMenuClickHandler
    {
        private static readonly Object lockInstance = new Object();
        private static LocateChangeSetWebContextMenuClickHandler instance;

        /// <summary>
        /// Only touches DefaultInstance so that the constructor runs and the subscription exists
        /// before a menu click arrives; later calls have no further effect.
        /// </summary>
        public static void Initialize()
        {
            var notUsed = DefaultInstance;
        }

        public static LocateChangeSetWebContextMenuClickHandler DefaultInstance
        {
            get
            {
                // The lock makes creation happen at most once even when several threads read the
                // property together, so Handler is never subscribed twice.
                lock (lockInstance)
                {
                    if (instance == null)
                    {  
                        instance = new LocateChangeSetWebContextMenuClickHandler();
                    }
                }
                return instance;
            }
        }

        private LocateChangeSetWebContextMenuClickHandler()
        {
            // Handler is static but is attached here, so it is subscribed exactly when the single
            // instance is built.
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += Handler;
        }

        internal static void Handler(object sender, WebBrowserMenuClickedEventArgs args)
        {
            // Clicks on items contributed by other command classes pass through untouched.
            if (args.OwnerType != null && args.OwnerType == typeof(com.ibm.team.scm.workitem.commands.VisualStudioScmWorkItemCommands))
            {
                // Look for the change set URL
                if ("com.ibm.team.scm.ChangeSet".Equals(args.LinkType))
                {
                    // The id parsed from Href only gates this branch and is not used later. If the
                    // clicked link has no id, nothing opens, even when args.Links holds change-set
                    // links.
                    int? changeSetId = WorkItemURIUtil.GetId(args.Href);
                    if (changeSetId != null)
                    {
                        var changeSetData = new List<ChangeSetData>();
                        // Each link yields one ChangeSetData from the item and workspace ids in
                        // its URL, with no check on whether those were found.
                        foreach (String link in args.Links)
                        {
                            string itemId;
                            string workspaceId;
                            WebMenuUtil.GetParametersFromURL(link, out itemId, out workspaceId);
                            ChangeSetData csData = new ChangeSetData(args.RepoUrl, workspaceId, itemId, null);
                            changeSetData.Add(csData);
                        }
                        // Set the UI Context and Editor Input
                        if (changeSetData.Count > 0)
                        {
                            // The lambda captures args and the list, so both are read when the
                            // queued command runs, after Handler has returned.
                            ExecuteCommand command = () =>
                            {
                                LocateChangeSetViewUtil.ShowLocateChangeSetEditor(WorkItemURIUtil.GetRepository(args.RepoUrl), null, changeSetData);
                            };
                            // Falls back to the dispatcher of the thread raising the event when
                            // the event carries none; Send is the highest dispatcher priority.
                            Dispatcher dispatcher = args.Dispatcher ?? Dispatcher.CurrentDispatcher;
                            dispatcher.BeginInvoke(DispatcherPriority.Send, command);
                        }
                    }
                }
                else if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType) || "workitemHeaderMenuItems".Equals(args.LinkType))
                {
                    // Accepted link types com.ibm.team.workitem.WorkItem or workitemHeaderMenuItems
                    // Create the work item wrappers
                    List<WorkItemWrapper> workItemWrappers = new List<WorkItemWrapper>(args.Links.Length);

                    // Full work-item links are fetched from the repository to get a summary and
                    // display id. The header-menu branch below has only numeric ids.
                    if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType))
                    {
                        foreach (String link in args.Links)
                        {
                            string itemId = null;
                            int workItemId = -1;
                            // Extract the work item id or name
                            if (link.Contains("/resource/itemOid/com.ibm.team.workitem.WorkItem/"))
                            {
                                WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemOid/com.ibm.team.workitem.WorkItem/", out itemId);
                            }
                            else if (link.Contains("/resource/itemName/com.ibm.team.workitem.WorkItem/"))
                            {
                                string id = null;
                                WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemName/com.ibm.team.workitem.WorkItem/", out id);
                                int tempWorkItemId;
                                if (id != null && Int32.TryParse(id, out tempWorkItemId))
                                {
                                    workItemId = tempWorkItemId;
                                }
                            }
                            // The repository lookup and work-item fetch run once per link on the
                            // thread raising the event, before anything is dispatched.
                            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(args.RepoUrl);
                            WorkItemDTO workItem = null;
                            // Get the work item using the item id or id
                            if (itemId != null)
                            {
                                // A NullProgressMonitor is passed, so the fetch reports no
                                // progress.
                                workItem = WorkItemClient.DefaultInstance.GetWorkItem(itemId, repo, true, false, false, false, new NullProgressMonitor());
                            }
                            else if (workItemId > 0)
                            {
                                workItem = WorkItemClient.DefaultInstance.GetWorkItemById(workItemId.ToString(), repo, true, false, false, false, new NullProgressMonitor());
                            }
                            // Links whose work item is not found are dropped silently. When only a
                            // numeric id was known, the item id is taken from the fetched work
                            // item, so each wrapper gets an item id.
                            if (workItem != null)
                            {
                                // Create the work item wrapper
                                itemId = itemId ?? workItem.ItemId;
                                string summary = null;
                                int displayId = 0;
                                WorkItemWebEditorUtil.GetIdAndSummary(workItem, out summary, out displayId);
                                workItemWrappers.Add(new WorkItemDisplayWrapper(args.RepoUrl, itemId, summary, displayId));
                            }
                        }
                    }
                    else
                    { // "workitemHeaderMenuItems"
                        foreach (String link in args.Links)
                        {
                            // Create the work item wrapper
                            int? id = WorkItemURIUtil.GetId(link);
                            // Header-menu wrappers carry only the repository URL and display id;
                            // the item id and summary stay null. Links without a parsable id are
                            // skipped.
                            if (id != null)
                            {
                                var workItemWrapper = new WorkItemDisplayWrapper(args.RepoUrl, null, null, (int)id);
                                workItemWrappers.Add(workItemWrapper);
                            }
                        }
                    }
                    // Set the editing context and open editor
                    if (workItemWrappers.Count > 0)
                    {
                        // Same deferred opening as the change-set case, but it passes the
                        // work-item wrappers and no change-set list.
                        ExecuteCommand command = () =>
                            {
                                LocateChangeSetViewUtil.ShowLocateChangeSetEditor(WorkItemURIUtil.GetRepository(args.RepoUrl), workItemWrappers, null);
                            };
                        Dispatcher dispatcher = args.Dispatcher ?? Dispatcher.CurrentDispatcher;
                        dispatcher.BeginInvoke(DispatcherPriority.Send, command);
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless delegate type that lets the lambdas be handed to Dispatcher.BeginInvoke,
        /// which takes a Delegate.
        /// </summary>
        private delegate void ExecuteCommand();
    }
}
