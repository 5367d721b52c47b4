/*
 * Listens for context-menu clicks from the embedded web browser and, when the click came from the
 * change set explorer, opens the change sets of the clicked work items. A single lazily created
 * instance subscribes to the browser mediator in its private constructor, so Initialize only has
 * to touch DefaultInstance. The click's links become work item wrappers in one of three ways: by
 * item id, by numeric id from an item-name URL, or by id from header-menu links. Those wrappers
 * are handed to a WorkItemChangeSetHandler queued on a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.process.ui.events;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.operationhandlers;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.scm.workitem.handlers
{
    public class WorkItemChangeSetFromWebListener
    {

        #region Private Delegates
        private delegate void ExecuteCommand();
        private delegate void CollectMenu();
        #endregion

        #region Private Variables
        /// <summary>
        /// Guards creation of the single instance, so that concurrent first calls cannot create two
        /// listeners and subscribe twice.
        /// </summary>
        private static readonly object lockInstance = new Object();
        private static WorkItemChangeSetFromWebListener instance = null;
        #endregion

        #region Public Interface
        public static void Initialize()
        {
            // Reading the property is what creates the instance and subscribes it; the local is
            // not used.
            WorkItemChangeSetFromWebListener dummy = WorkItemChangeSetFromWebListener.DefaultInstance;
        }

        public static WorkItemChangeSetFromWebListener DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemChangeSetFromWebListener();
                    }
                }
                // Returning outside the lock is fine because instance is never reset once set.
                return instance;
            }
        }
        #endregion

        #region Constructor/desctructor
        private WorkItemChangeSetFromWebListener()
        {
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += OnContextMenuRequest;
        }
        #endregion

        #region Private Methods
        private void OnContextMenuRequest(object sender, WebBrowserMenuClickedEventArgs args)
        {
            // if the WB request is for the changeset explorer and user right-clicked a work item
            if (args.OwnerType != null && args.OwnerType == typeof(ChangeSetExplorerCommands))
            {
                // Collects wrappers from whichever link format LinkType announces; link types
                // other than the two handled here leave the list empty, and nothing runs.
                List<WorkItemWrapper> workItems = new List<WorkItemWrapper>(args.Links.Length);
                if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType))
                {
                    foreach (string link in args.Links)
                    {
                        if (link.Contains("/resource/itemOid/com.ibm.team.workitem.WorkItem/"))
                        {
                            string id = null;
                            // GetItemIdFromUrl leaves id null when it cannot extract one, and that
                            // link is skipped.
                            WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemOid/com.ibm.team.workitem.WorkItem/", out id);
                            if (id != null)
                            {
                                WorkItemWrapper wiWr = new WorkItemWrapper(args.RepoUrl, id, null, 0);
                                workItems.Add(wiWr);
                            }
                        }
                        else if (link.Contains("/resource/itemName/com.ibm.team.workitem.WorkItem/"))
                        {
                            string name = null;
                            WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemName/com.ibm.team.workitem.WorkItem/", out name);
                            int id;
                            // Item-name links must carry a whole number, so a name "123" becomes
                            // id 123 and a non-numeric name is skipped.
                            if (name != null && int.TryParse(name, out id))
                            {
                                WorkItemWrapper wiWr = new WorkItemWrapper(args.RepoUrl, null, null, id);
                                workItems.Add(wiWr);
                            }
                        }
                    }
                }
                else if ("workitemHeaderMenuItems".Equals(args.LinkType)) // $NON-NLS-1$
                {
                    foreach (string link in args.Links)
                    {
                        int? id = WorkItemURIUtil.GetId(link);
                        if (id.HasValue)
                        {
                            // WorkItemDisplayWrapper goes into the same List<WorkItemWrapper>, so
                            // it is assignable to WorkItemWrapper.
                            WorkItemDisplayWrapper wiWr = new WorkItemDisplayWrapper(args.RepoUrl, null, null, id.Value);
                            workItems.Add(wiWr);
                        }
                    }
                }

                if (workItems.Count > 0)
                {
                    WorkItemChangeSetHandler handler = new WorkItemChangeSetHandler(workItems.ToArray());

                    // The listener passes itself as the sender, and ExecuteCommandExplicitly calls
                    // CmdExecuted with null arguments, so the handler uses the wrappers given to
                    // its constructor.
                    ExecuteCommand command = () =>
                    {
                        handler.ExecuteCommandExplicitly(this);
                    };

                    Dispatcher dispatcher = args.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    // BeginInvoke queues the command at the highest dispatcher priority and
                    // returns at once, so the menu event finishes before the change sets are
                    // shown.
                    dispatcher.BeginInvoke(DispatcherPriority.Send, command);
                }
            }
        }

        #endregion
    }
}
