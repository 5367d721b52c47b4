using System.Collections.Generic;
using System;
using System.Windows.Forms;

using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.common.events;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.ui.events
{
    /// <summary>
    /// WorkItemEventMediator used for cross time events
    /// </summary>
    public class WorkItemEventMediator
    {
        /// <summary>
        /// A lazily built singleton. The lock covers only creation, so the same instance is
        /// returned to every thread.
        /// </summary>
        private static WorkItemEventMediator instance = null;
        private static object lockInstance = new object();

        private WorkItemEventMediator()
        {
        }

        /// <summary>
        /// Raised when a saved query is renamed.
        /// </summary>
        public event EventHandler<QueryChangeEventArgs> QueryTitleChangedEvent;

        /// <summary>
        /// Raised when a query is created.
        /// </summary>
        public event EventHandler<QueryChangeEventArgs> NewQueryCreatedEvent;

        public static WorkItemEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The add and remove accessors are not locked; subscribing and unsubscribing at the same
        /// time from more than one thread can lose a handler.
        /// </summary>
        private EventHandler addtoWorkItemHistoryEvent;
        /// <summary>
        /// add WorkItemHistoryWrapper
        /// </summary>
        public event EventHandler OnAddtoWorkItemHistory
        {
            add
            {
                addtoWorkItemHistoryEvent += value;
            }
            remove
            {
                addtoWorkItemHistoryEvent -= value;
            }
        }
        /// <summary>
        /// raise add Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RaiseOnAddtoWorkItemHistoryEvent(WorkItemHistoryWrapper sender, EventArgs e)
        {
                // The field is checked and then invoked without a local copy, so handlers run on
                // the raising thread in the order they were subscribed.
                if (addtoWorkItemHistoryEvent != null)
                {
                    addtoWorkItemHistoryEvent(sender, e);
                }
            
        }

        private EventHandler updateWorkItemHistoryEvent;
        /// <summary>
        /// update WorkItemHistoryIWrapper
        /// </summary>
        public event EventHandler OnUpdateWorkItemHistory
        {
            add
            {
                updateWorkItemHistoryEvent += value;
            }
            remove
            {
                updateWorkItemHistoryEvent -= value;
            }
        }
        /// <summary>
        /// raise update Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RaiseOnUpdateWorkItemHistoryEvent(WorkItemHistoryWrapper sender, EventArgs e)
        {
            
                if (updateWorkItemHistoryEvent != null)
                {
                    updateWorkItemHistoryEvent(sender, e);
                }
            
        }

        private EventHandler workItemModifiedEvent;
        /// <summary>
        /// WorkItem is modified
        /// </summary>
        public event EventHandler OnWorkItemModified
        {
            add
            {
                workItemModifiedEvent += value;
            }
            remove
            {
                workItemModifiedEvent -= value;
            }
        }
        /// <summary>
        /// Raise WorkItem modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RaiseOnWorkItemModifiedEvent(WorkItemHistoryWrapper[] sender, EventArgs e)
        {
            
                if (workItemModifiedEvent != null)
                {
                    workItemModifiedEvent(sender, e);
                }
          
        }

        private EventHandler currentWorkItemChangedEvent;
        /// <summary>
        /// current WorkItem changed event
        /// </summary>
        public event EventHandler OnCurrentWorkItemChanged
        {
            add
            {
                currentWorkItemChangedEvent += value;
            }
            remove
            {
                currentWorkItemChangedEvent -= value;
            }
        }
        /// <summary>
        /// raise WorkItem changed Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="currentWork">current work item</param>
        /// <param name="previousWork">previous work item</param>
        public void RaiseOnCurrentWorkItemChangedEvent(Object sender, WorkItemHistoryWrapper currentWork, WorkItemHistoryWrapper previousWork)
        {
            WorkItemWrapper newWorkWrapper = null;
            WorkItemWrapper oldWorkWrapper = null;

            if (currentWork != null)
            {
                newWorkWrapper = new WorkItemWrapper(currentWork.RepositoryURL, currentWork.ItemId, currentWork.Id);
            }
            if (previousWork != null)
            {
                oldWorkWrapper = new WorkItemWrapper(previousWork.RepositoryURL, previousWork.ItemId, previousWork.Id);
            }

            CurrentWorkItemEventArgs currentEventArgs = new CurrentWorkItemEventArgs(newWorkWrapper, oldWorkWrapper);
          
                if (currentWorkItemChangedEvent != null)
                {
                    currentWorkItemChangedEvent(sender, currentEventArgs);
                }
           
            
        }

        private EventHandler currentWorkItemStatusChangedEvent;
        /// <summary>
        /// event is handled, if the WorkItem status changed
        /// </summary>
        public event EventHandler OnCurrentWorkStatusChanged
        {
            add
            {
                currentWorkItemStatusChangedEvent += value;
            }
            remove
            {
                currentWorkItemStatusChangedEvent -= value;
            }
        }
        /// <summary>
        /// Raises WorkItem status changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="currentWork">current work item</param>
        /// <param name="state">new state</param>
        public void RaiseOnCurrentWorkStatusChangedEvent(Object sender, WorkItemHistoryWrapper currentWork, CurrentWorkItemState state)
        {
            WorkItemWrapper newWorkWrapper = null;

            if (currentWork != null)
            {
                newWorkWrapper = new WorkItemWrapper(currentWork.RepositoryURL, currentWork.ItemId, currentWork.Id);
            }

            CurrentWorkItemStatusChangedEventArgs stateChangedEventArgs = new CurrentWorkItemStatusChangedEventArgs(newWorkWrapper, state);
    
                if (currentWorkItemStatusChangedEvent != null)
                {
                    currentWorkItemStatusChangedEvent(sender, stateChangedEventArgs);
                }
             
        }

        private EventHandler editorLinksTabLinkAdded;
        public event EventHandler OnEditorLinksTabLinkAdded
        {
            add
            {
                editorLinksTabLinkAdded += value;
            }
            remove
            {
                editorLinksTabLinkAdded -= value;
            }
        }
        /// <summary>
        /// Raises link added on the editor links tab
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fields"></param>
        /// <param name="workItemIds"></param>
        public void RaiseOnEditorLinksTabLinkAddedEvent(string id, EditorLinksDataFields fields, Object workItemIds)
        {
            EditorLinksTabLinkAddedEventArgs currentEvent = new EditorLinksTabLinkAddedEventArgs(fields, workItemIds, id);

            if (editorLinksTabLinkAdded != null)
            {
                editorLinksTabLinkAdded(this, currentEvent);
            }

        }
        private EventHandler editorLinksTabCALMLinkAdded;
        public event EventHandler OnEditorLinksTabCALMLinkAdded
        {
            add
            {
                editorLinksTabCALMLinkAdded += value;
            }
            remove
            {
                editorLinksTabCALMLinkAdded -= value;
            }
        }
        /// <summary>
        /// Raises CALM link added on the editor links tab
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="linkGroupId"></param>
        /// <param name="workItemIds"></param>
        /// <param name="isEndSource"></param>
        public void RaiseOnEditorLinksTabCALMLinkAddedEvent(string parentId, string linkGroupId, List<OSLCLinkReturnParams> workItemIds, bool isEndSource)
        {
            EditorLinksTabCALMLinkAddedEventArgs currentEvent = new EditorLinksTabCALMLinkAddedEventArgs(linkGroupId, workItemIds, isEndSource, parentId);

            if (editorLinksTabCALMLinkAdded != null)
            {
                editorLinksTabCALMLinkAdded(this, currentEvent);
            }
            

        }

        private EventHandler editorSaveFromNative;
        /// <summary>
        /// Editor save requested from the native menu
        /// </summary>
        public event EventHandler OnEditorSaveFromNativeMenu
        {
            add
            {
                editorSaveFromNative += value;
            }
            remove
            {
                editorSaveFromNative -= value;
            }
        }
        /// <summary>
        /// Raises EditorSaveFromNative
        /// </summary>
        public void RaiseOnEditorSaveFromNativeMenu()
        {
            if (this.editorSaveFromNative != null)
            {
                this.editorSaveFromNative(this, new EventArgs());
            }
        }

        /// <summary>
        /// event for adding a context menu item for the ChangeSetLink relationship.
        /// This event is shared by both the editor and current work item window.
        /// </summary>
        private EventHandler<WebUiEditorMenuContributionEventArgs> webUiChangeSetLinkContextMenu;
        public event EventHandler<WebUiEditorMenuContributionEventArgs> OnWebUiChangeSetLinkContextMenu
        {
            add
            {
                webUiChangeSetLinkContextMenu += value;
            }
            remove
            {
                webUiChangeSetLinkContextMenu -= value;
            }
        }

        /// <summary>
        /// Raise when the user right-clicks a row on the ChangeSet links pane.
        /// </summary>
        /// <param name="sender">The relationship row that the user right-clicked.</param>
        /// <param name="args">Contains a reference to the context menu instance that the
        /// event subscriber can modify. </param>
        public void RaiseOnWebUiChangeSetLinkContextMenu(Object sender, WebUiEditorMenuContributionEventArgs args)
        {
            if (webUiChangeSetLinkContextMenu != null)
            {
                webUiChangeSetLinkContextMenu(sender, args);
            }
        }

        /// <summary>
        /// event for adding a context menu item for the work item links relationship.
        /// This event is shared by both the editor and current work item window.
        /// </summary>
        private EventHandler<WebUiEditorMenuContributionEventArgs> webUiWorkItemLinkContextMenu;
        public event EventHandler<WebUiEditorMenuContributionEventArgs> OnWebUiWorkItemLinkContextMenu
        {
            add
            {
                webUiWorkItemLinkContextMenu += value;
            }
            remove
            {
                webUiWorkItemLinkContextMenu -= value;
            }
        }

        /// <summary>
        /// Raise for a row on the work item links pane.
        /// </summary>
        /// <param name="sender">The relationship row.</param>
        /// <param name="args">Contains a reference to the context menu instance that the
        /// event subcriber can modify.</param>
        public void RaiseOnWebUiWorkItemLinkContextMenu(Object sender, WebUiEditorMenuContributionEventArgs args)
        {
            if (webUiWorkItemLinkContextMenu != null)
            {
                webUiWorkItemLinkContextMenu(sender, args);
            }
        }

    }
    
}
