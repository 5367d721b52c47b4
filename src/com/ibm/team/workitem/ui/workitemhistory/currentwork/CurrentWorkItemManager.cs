using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common.workflow;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.workitemhistory.data;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using Object = System.Object;

namespace com.ibm.team.workitem.ui.workitemhistory.currentwork
{
   /// <summary>
   /// Provides the single point of access for most current work item
   /// related operations by providing access to the most current 
   /// work item.
   /// </summary>
   public class CurrentWorkItemManager : INotifyPropertyChanged
   {

      #region Private Members

      /// <summary>
      /// Sentinel path used while no sandbox is active. The same value goes into map keys, so
      /// entries saved while no sandbox was set are filed under it.
      /// </summary>
      private const String NOSANDBOXSET = "no_sandbox_set";

      private static CurrentWorkItemManager instance = null;
      /// <summary>
      /// At most one current work item per repository URL and sandbox pair. The map mirrors the
      /// persisted preferences.
      /// </summary>
      private Dictionary<CompositeKey, WorkItemHistoryWrapper> currentWorkItemsMap;
      private WorkItemHistoryWrapper currentWorkItem = null;
      private WorkItemHistoryWrapper previousCurrentWorkItem = null;


      private static object lockinstance = new Object();

      String currentSandboxPath;

      private readonly CurrentWorkPreferenceManager persistenceManager;
      #endregion

      private CurrentWorkItemManager()
      {
         persistenceManager = new CurrentWorkPreferenceManager();
         // The map is loaded before the event subscriptions below, so a login event can already
         // find persisted entries.
         currentWorkItemsMap = persistenceManager.GetCurrentWorkItems();
         currentSandboxPath = NOSANDBOXSET;
         TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(CurrentWorkItemManager_RepositoryLoggedIn);
         TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(CurrentWorkItemManager_RepositoryLoggedOut);
         TeamPlatform.GetTeamRepositoryEventMediator().RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(CurrentWorkItemManager_RepositoryRemoved);
         DragDropServiceUtil.DefaultInstance.RTCDropEvent += CurrentWorkItemManager_RTCDropEvent;
         WorkItemEventMediator.DefaultInstance.OnWorkItemModified += CurrentWorkItemManager_OnUpdateWorkItemHistory;
      }

      public static CurrentWorkItemManager DefaultInstance
      {
         get
         {
            lock (lockinstance)
            {
               // If the constructor throws, the error is only traced and null is returned. The
               // next access tries to create the instance again.
               if (instance == null)
               {
                  try
                  {
                     instance = new CurrentWorkItemManager();
                  }
                  catch (Exception e)
                  {
                     RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager: Default instance could not be created. - " + e);
                  }

               }

            }
            return instance;
         }
      }


      public WorkItemHistoryWrapper CurrentWorkItem
      {
         get
         {
            return currentWorkItem;
         }
         private set
         {
            if (value != currentWorkItem)
            {
               // The old item must be captured before it is overwritten, because clearing reports
               // the previous item to history listeners.
               previousCurrentWorkItem = currentWorkItem;
               currentWorkItem = value;
               // History events are raised before PropertyChanged, so both WIHistoryManager and
               // the history listeners hold the new item when bound views update. Setting a value
               // that compares equal raises nothing and leaves the previous item unchanged.
               RaiseUpdateWorkItemHistoryEvents();
               OnPropertyChanged("CurrentWorkItem");
            }
         }

      }

      public bool IsSandboxSet()
      {
         return (currentSandboxPath != NOSANDBOXSET); 
      }

      public String GetCurrentWorkDisplayString()
      {
         String displayText = null;

         if (CurrentWorkItem != null)
         {
            // The summary may hold HTML: it is converted to text and its entities are decoded, so
            // "&amp;" shows as "&".
            displayText = CurrentWorkItem.Id + WorkItemUILibraryResources.COLON + System.Web.HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(CurrentWorkItem.Summary));
         }
         else
         {
            displayText = WorkItemUILibraryResources.Current_WorkItem_No_Current;
         }

         return displayText;
      }


      /// <summary>
      /// Called back when the sandbox is changed and the contract has to be updated with
      /// the new sandbox all current entries matching this sandbox 
      /// </summary>
      /// <param name="currentSandbox">The Sandbox that is being changed to</param>
      public void SetCurrentWorkForSandbox(String currentSandbox)
      {
         // A null sandbox keeps the previous path and raises no change, but the preference lookup
         // still runs with null.
         if (currentSandbox != null)
         {
            currentSandboxPath = currentSandbox;
            OnPropertyChanged("SandboxChanged");
         }

         List<UserPreference> matchingPreferences = persistenceManager.GetMatchingCurrentPreferenceForSandbox(currentSandbox);
         if ((matchingPreferences != null) && (matchingPreferences.Count() > 0))
         {
            WorkItemHistoryWrapper wiWrapper = null;

            foreach (UserPreference preference in matchingPreferences)
            {
               wiWrapper = persistenceManager.GetCurrentWorkItem(preference);
               String repoURL = wiWrapper.RepositoryURL;
               ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoURL);

               // Once the current item has been cleared, every later preference meets this
               // condition. A preference whose repository is not connected still clears the
               // current item without setting a new one.
               if ((currentWorkItem == null) || ((wiWrapper != null) && (wiWrapper.ItemId != currentWorkItem.ItemId)))
               {
                  //if there is a mismatch between the two teams or a new work item is being set then unset the current work item before
                  UnSetCurrentWorkItem();

                  if ((repository != null) && (repository.State == TeamRepositoryState.CONNECTED))
                  {
                     //populate the new work item to the current work item
                     SetCurrentWorkItemOperation(wiWrapper, repository);
                     break;
                  }
               }
               else
               {
                  //the current work item already matches this sandbox
                  break;
               }
            }

         }
         else
         {
            //there are no current work item entries matching this sandbox - so unset it
            UnSetCurrentWorkItem();
         }

      }

      /// <summary>
      /// Called back when on Sandbox disconnect
      /// </summary>
      /// <param name="disconnectedSandbox"></param>
      public void SandboxDisconnected(String disconnectedSandbox)
      {
         // check if the current sandbox is being disconnected from - if it is then unset the current work item
         if ((currentSandboxPath.Equals(disconnectedSandbox)) && (CurrentWorkItem != null))
         {
            UnSetCurrentWorkItem();
         }
         currentSandboxPath = NOSANDBOXSET;
         OnPropertyChanged("SandboxChanged");
      }

      /// <summary>
      /// Callback when on Sandbox removed
      /// </summary>
      /// <param name="disconnectedSandbox"></param>
      public void SandboxRemoved(String disconnectedSandbox)
      {
         //Remove any persisted entries corresponding to the disconnected sandbox
         persistenceManager.DeleteCurrentEntryinPreferenceForSandbox(disconnectedSandbox);
      }


      /// <summary>
      /// Validates the work item is the current work item if it is then clears it
      /// </summary>
      /// <param name="wiWrapper"></param>
      public void ValidateAndDeactivateCurrentWork(WorkItemHistoryWrapper wiWrapper)
      {
         // Both the item ID and the repository URL must match, because the same ID can exist on
         // another server.
         if ((wiWrapper != null) && (currentWorkItem != null) && (wiWrapper.ItemId.Equals(currentWorkItem.ItemId)) && (wiWrapper.RepositoryURL.Equals(currentWorkItem.RepositoryURL)))
         {
            RemoveCurrentWorkItem(wiWrapper);
         }
      }
      #region Private Internal Implementation
      /// <summary>
      /// Raise an event when the Current Work item changes
      /// </summary>
      private void RaiseUpdateWorkItemHistoryEvents()
      {
         if (currentWorkItem != null)
         {
            // Every non-null item is stamped again when it becomes current, including when a
            // modified copy replaces it. The stamp is DateTime.ToBinary written as a decimal
            // string.
            currentWorkItem.TimeStamp = DateTime.UtcNow.ToBinary().ToString();
            WIHistoryManager.DefaultInstance.CurrentWorkItem = currentWorkItem;
            WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(currentWorkItem, new EventArgs());
         }
         else
         {
            WIHistoryManager.DefaultInstance.CurrentWorkItem = null;
            // When the current item is cleared, listeners get the item that was just unset, so
            // they can tell which entry to update.
            WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(previousCurrentWorkItem, new EventArgs());
         }
      }

      /// <summary>
      /// Raise an event when the Current Work item changes
      /// </summary>
      private void RaiseCurrentWorkChangedEvents()
      {
         // The changed event is raised only when an item is set. Clearing the current item does
         // not raise it.
         if (currentWorkItem != null)
         {
            WorkItemEventMediator.DefaultInstance.RaiseOnCurrentWorkItemChangedEvent(this, currentWorkItem, previousCurrentWorkItem);
         }
      }

      /// <summary>
      /// Handles the repository log in event. If sandbox is set and last wi is no wi will try to set current work
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void CurrentWorkItemManager_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
      {
         try
         {
            String repoURL = e.repository.ConnectionInfo.RepositoryURI;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoURL);
            // Without an active sandbox no key can match, so nothing is restored on login.
            if (IsSandboxSet())
            {
               PopulateCurrentWorkDetails(repository);
            }
         }
         catch (Exception ex)
         {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager:CurrentWorkItemManager_RepositoryLoggedIn " + ex.Message);
         }
      }

      /// <summary>
      /// Handles when we get notified from the EventsMediator of updated work item. If the work item is curent work then replace it with
      /// the updated work item
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void CurrentWorkItemManager_OnUpdateWorkItemHistory(object sender, EventArgs e)
      {
         if ((sender != null) && (CurrentWorkItem != null))
         {
            // Only an array of wrappers is handled; any other sender is ignored.
            WorkItemHistoryWrapper[] updatedWorkItems = sender as WorkItemHistoryWrapper[];
            if ((updatedWorkItems == null) || (updatedWorkItems.Length == 0))
            {
               //nothing to do
               return;
            }

            try
            {
               foreach (WorkItemHistoryWrapper updatedItem in updatedWorkItems)
               {
                  if ((currentWorkItem.ItemId.Equals(updatedItem.ItemId)) && (currentWorkItem.RepositoryURL.Equals(updatedItem.RepositoryURL)))
                  {
                     // A modified copy of the current item replaces it. The setter then restamps
                     // the item and raises the history events again.
                     CurrentWorkItem = updatedItem;
                  }
               }
            }
            catch (Exception ex)
            {
               RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager:CurrentWorkItemManager_OnUpdateWorkItemHistory " + ex.Message);
            }
         }

      }

      /// <summary>
      /// Handles the repository log out. Get rid of any current work matching this repository. 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void CurrentWorkItemManager_RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
      {
         try
         {
            String repoURL = e.repository.ConnectionInfo.RepositoryURI;
            // Only the in-memory current item is cleared. The map and the persisted entry are
            // kept, so the item comes back on the next login.
            if ((CurrentWorkItem != null) && (currentWorkItem.RepositoryURL.Equals(repoURL)))
            {
               UnSetCurrentWorkItem();
            }
         }
         catch (Exception ex)
         {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager:CurrentWorkItemManager_RepositoryLoggedOut " + ex.Message);
         }
      }

      /// <summary>
      /// Handles the repository removed. All current work matching this repository will be purged
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void CurrentWorkItemManager_RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
      {
         try
         {
            String repoURL = e.repository.ConnectionInfo.RepositoryURI;
            //remove the prefs entry of the removed repo
            persistenceManager.DeleteCurrentEntryinPreference(repoURL);
         }
         catch (Exception ex)
         {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager:CurrentWorkItemManager_RepositoryRemoved " + ex.Message);
         }

      }

      /// <summary>
      /// Helper method - sets the current work item item in the current work item map to the current work item 
      /// if one (1) is found (should always only be one (1) and performs housekeeping
      /// </summary>
      private void PopulateCurrentWorkDetails(ITeamRepository repository)
      {

         // A new key is built for each lookup, so it matches only if CompositeKey equality
         // compares RepoURL and Sandbox.
         CompositeKey compKey = new CompositeKey();
         compKey.RepoURL = repository.ConnectionInfo.RepositoryURI;
         compKey.Sandbox = currentSandboxPath;

         // An item is restored only when none is current, so logging in to a second repository
         // does not replace the current item.
         if ((currentWorkItemsMap.ContainsKey(compKey)) && (CurrentWorkItem == null))
         {
            CurrentWorkItem = currentWorkItemsMap[compKey];

            //Raise the event on login
            RaiseCurrentWorkChangedEvents();
         }
      }


      /// <summary>
      /// Helper method- When a work item preference needs to be deleted
      /// </summary>
      /// <param name="wiWrapper"></param>
      private void SaveCurrentWorkPreferences(WorkItemHistoryWrapper wiWrapper)
      {
         // Despite its name, this deletes the persisted entry for the item under the current
         // sandbox.
         persistenceManager.DeleteCurrentEntryinPreference(wiWrapper, currentSandboxPath);

      }
      /// <summary>
      /// Helper method - Persists the User preference with this Work item Map. 
      /// </summary>
      private void SaveCurrentWorkPreferences()
      {
         foreach (var entry in currentWorkItemsMap.Values)
         {
            // Each entry is stored with the sandbox of the key whose value is this same wrapper;
            // the map is searched again for every entry.
            persistenceManager.StoreCurrentWorkItemEntry(entry, currentWorkItemsMap.FirstOrDefault(x => x.Value == entry).Key.Sandbox);

         }
      }

      /// <summary>
      /// Helper method - Gets the work item details from the Work item service
      /// </summary>
      /// <param name="item"></param>
      /// <param name="repository"></param>
      /// <returns>The complete work item edit contract from the work item service</returns>
      private WorkItemHistoryWrapper UpdateWorkItemWrapper(WorkItemHistoryWrapper item, ITeamRepository repository)
      {
         WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(item.ItemId, repository, true, false, false, false, null);

         //update the wrapped work item in the history to include the work item state
         item = WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, item, repository, null);

         return item;
      }


      /// <summary>
      /// Helper method - Retrieves One (1) work item from the map for the repository is (key)
      /// </summary>
      /// <param name="repository"></param>
      /// <returns></returns>
      private WorkItemHistoryWrapper GetCurrentWorkItem(ITeamRepository repository)
      {
         // Returns null when the repository is missing or disconnected, when the map is empty, or
         // when there is no entry for the current sandbox.
         if ((repository != null) && (repository.State == TeamRepositoryState.CONNECTED) && (currentWorkItemsMap.Count > 0))
         {
            CompositeKey compKey = new CompositeKey();
            compKey.RepoURL = repository.ConnectionInfo.RepositoryURI;
            compKey.Sandbox = currentSandboxPath;

            if (currentWorkItemsMap.ContainsKey(compKey))
            {
               return currentWorkItemsMap[compKey];
            }
         }
         return null;
      }

      /// <summary>
      /// Helper method - Removes the specified work item from the map
      /// </summary>
      /// <param name="wiWrapper"></param>
      private void RemoveCurrentWorkItem(WorkItemHistoryWrapper wiWrapper)
      {
         if (wiWrapper != null)
         {
            CompositeKey compKey = new CompositeKey();
            compKey.RepoURL = wiWrapper.RepositoryURL;
            compKey.Sandbox = currentSandboxPath;

            // The entry is removed by repository and sandbox alone, whatever item it holds.
            if (currentWorkItemsMap.ContainsKey(compKey))
            {
               currentWorkItemsMap.Remove(compKey);
            }

            //if the work item is the curent work item then unset it
            if ((CurrentWorkItem != null) && (CurrentWorkItem.RepositoryURL.Equals(wiWrapper.RepositoryURL)) && (CurrentWorkItem.ItemId.Equals(wiWrapper.ItemId)))
            {
               CurrentWorkItem = null;
            }
            // Persistence is updated after the in-memory map and the current item.
            SaveCurrentWorkPreferences(wiWrapper);
         }

      }

      /// <summary>
      /// Helper method - unsets the the current work item
      /// </summary>
      private void UnSetCurrentWorkItem()
      {
         if (CurrentWorkItem != null)
         {
            CurrentWorkItem = null;
         }

      }

      #endregion

      #region PropertyChanged

      public event PropertyChangedEventHandler PropertyChanged;

      protected virtual void OnPropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion

      /**
       * Called back when a work item is being marked as current
       * 
       * Its assumed this is called on the UI thread
       */
      internal void AddasCurrentWorkItem(WorkItemHistoryWrapper wiWrapper)
      {
         // The current item is set first, so history events fire before the map changes. A null
         // argument clears the current item and skips the map and persistence.
         CurrentWorkItem = wiWrapper;
         if (wiWrapper != null)
         {
            CompositeKey compKey = new CompositeKey();
            compKey.RepoURL = wiWrapper.RepositoryURL;
            compKey.Sandbox = currentSandboxPath;

            // The entry is removed before Add, because Add throws on a duplicate key. The net
            // effect is a replace.
            if (currentWorkItemsMap.ContainsKey(compKey))
            {
               currentWorkItemsMap.Remove(compKey);
            }
            currentWorkItemsMap.Add(compKey, wiWrapper);

            // The whole map is written again, not just the new entry.
            SaveCurrentWorkPreferences();


         }
         //raise the event to tell to matter if the current work item is set or unset
         RaiseCurrentWorkChangedEvents();

      }

      public void SetCurrentWorkItemOperation(WorkItemHistoryWrapper wiWrapper, ITeamRepository repository)
      {
         // Dispatcher.CurrentDispatcher belongs to the calling thread, so this should be called on
         // the UI thread for the progress viewer to live there.
         IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.CurrentWorkItem_SetCurrent);
         var runner = new OperationRunner<WorkItemHistoryWrapper, object>(viewer);
         // Two stages: full details are fetched in the worker, then the completion callback asks
         // about ownership and starts the save-and-set operation.
         runner.Run(GetDetailsForSelected, wiWrapper, WorkerCompletedSetCurrentWorkItem);
      }

      /// <summary>
      /// When called will retrieve the details of the selected work item from the server
      /// </summary>
      /// <param name="wiWrapper"></param>
      private object GetDetailsForSelected(WorkItemHistoryWrapper wiWrapper, IProgressMonitor monitor)
      {
         // 100 units of work, split 50 for the fetch and 50 for building the wrapper.
         monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.Current_WorkItem_Start_Working, 100);
         WorkItemHistoryWrapper result = null;
         try
         {
            //Validate the repository again

            ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, wiWrapper.RepositoryURL);

            //we need to query the server for all details of the work item
            WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(wiWrapper.ItemId, repository, true, false, false, false, new SubProgressMonitor(monitor, 50));

            //update the wrapper with that details
            result = WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, wiWrapper, repository, new SubProgressMonitor(monitor, 50));
         }
         finally
         {
            // Done runs even when the fetch throws; the exception still leaves the worker.
            monitor.Done();
         }

         return result;
      }



      /// <summary>
      /// Call back for a return from the Get Details routines
      /// </summary>
      /// <param name="wiWrapper">The work item that was requested</param>
      /// <param name="result">The complete updated work item</param>
      /// <param name="isCanceled">Whether the operation was canceled</param>
      /// <param name="error">The error raised by the operation, if any</param>
      private void WorkerCompletedSetCurrentWorkItem(WorkItemHistoryWrapper wiWrapper, object result, bool isCanceled, Exception error)
      {
         if (isCanceled)
         {
            return;
         }

         if (error != null)
         {
            // The inner exception's message is shown when there is one; otherwise a generic
            // retrieval message is shown.
            ExceptionHandler.Handle(WorkItemUILibraryResources.CurrentWorkItem_SetCurrent, (error.InnerException != null) ? error.InnerException.Message : WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, error);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error.Message);
            return;
         }

         try
         {
            WorkItemHistoryWrapper resultWorkItem = null;

            // The worker returns object, so any result that is not a wrapper does nothing.
            if (result is WorkItemHistoryWrapper)
            {
               resultWorkItem = result as WorkItemHistoryWrapper;
            }

            if (resultWorkItem != null)
            {
               ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, resultWorkItem.RepositoryURL);

               //do the change ownership and change the state?
               bool isConfirmed = ConfirmChangeOwnerState(resultWorkItem, repository);

               if (isConfirmed)
               {
                  StartCurrentWorkItemOperation(resultWorkItem);
               }
            }
         }
         catch (Exception e)
         {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager::WorkerCompletedSetCurrentWorkItem: error " + e);
         }
      }

      /// <summary>
      /// Runs the operation that saves the work item and then sets it as the current work item
      /// </summary>
      /// <param name="wiWrapper"></param>
      private void StartCurrentWorkItemOperation(WorkItemHistoryWrapper wiWrapper)
      {
         IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.Current_WorkItem_Start_Working);
         var runner = new OperationRunner<WorkItemHistoryWrapper, WorkItemDTO>(viewer);
         runner.Run(SaveWorkItem, wiWrapper, SetCurrentWorkItem);
      }


      /// <summary>
      /// Performs a bulk edit to set the owner to the logged in user
      /// </summary>
      /// <param name="wiWrapper"></param>
      /// <param name="monitor"></param>
      /// <returns></returns>
      private WorkItemDTO SaveWorkItem(WorkItemHistoryWrapper wiWrapper, IProgressMonitor monitor)
      {
         monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.Current_WorkItem_Start_Working, 10);
         ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, wiWrapper.RepositoryURL);
         WorkItemDTO savedWorkItem = null;

         try
         {
            // Only one ID is sent in the bulk edit, so the first report belongs to this work item.
            string[] ids = { wiWrapper.ItemId };

            WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(wiWrapper.ItemId, repository, true, false, false, false, new SubProgressMonitor(monitor, 10));

            //update the wrapped work item in the history to include the work item state
            wiWrapper = WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, wiWrapper, repository, monitor);

            OperationReportDTO[] report = null;

            //do the owner and state change path
            Dictionary<String, String> map = GetOwnerStartWorkingActionValues(wiWrapper, repository);

            // Both arrays are filled in the same pass over the keys, so index i pairs each field
            // ID with its new value.
            String[] fieldIds = new String[map.Keys.Count];
            String[] newFieldValues = new String[map.Values.Count];

            int i = 0;
            foreach (String key in map.Keys)
            {
               fieldIds[i] = key;
               newFieldValues[i] = (String)map[key];
               i++;
            }

            // When the user already owns the item the map is empty, so no bulk edit runs, report
            // stays null and this method returns null.
            if (i > 0)
            {
               report = WorkItemClient.DefaultInstance.BulkEditWorkItems(ids, fieldIds, newFieldValues, repository, monitor);
            }

            //check the response
            if ((report != null) && (report.Length > 0))
            {
               OperationReportDTO thisReport = report[0];

               // A report with Severity 4 is not treated as saved: the wrapper is not refreshed
               // and the result stays null.
               if (thisReport.Severity != 4)
               {
                  //update the wrapper with that details 

                  workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(thisReport.WorkItem.ItemId, repository, true, false, false, false, new SubProgressMonitor(monitor, 10));
                  wiWrapper = WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, wiWrapper, repository, monitor);
                  savedWorkItem = workItemDTO;
               }
               else
               {
                  monitor.Worked(10);
               }
            }
         }
         finally
         {
            monitor.Done();
         }
         return savedWorkItem;
      }

      private String GetReopenActionID(WorkItemHistoryWrapper wiWrapper)
      {
         if ((wiWrapper.State != null) && (wiWrapper.State.Identifier != null))
         {
            UIItemDTO[] resp = WorkItemClient.DefaultInstance.GetValues(wiWrapper.ProjectArea, wiWrapper.Type.Identifier, "actionValues", null,
                        null, wiWrapper.State.Identifier, null, null);

            if ((resp != null) && (resp.Length > 0))
            {
               foreach (UIItemDTO item in resp)
               {
                  // The first action whose ID or label ends with "ReOpen", ignoring case, wins.
                  // Returns null when the item has no state or nothing matches.
                  if (item.Id.EndsWith("ReOpen", true, null))
                  {
                     return item.Id;
                  }
                  else if (item.Label.EndsWith("ReOpen", true, null))
                  {
                     return item.Id;
                  }
               }
            }
         }

         return null;
      }


      /// <summary>
      /// Final call back. Check and set the work item as the current work item
      /// </summary>
      /// <param name="wiWrapper"></param>
      /// <param name="workItem"></param>
      /// <param name="isCanceled"></param>
      /// <param name="error"></param>
      private void SetCurrentWorkItem(WorkItemHistoryWrapper wiWrapper, WorkItemDTO workItem, bool isCanceled, Exception error)
      {
         if (isCanceled)
         {
            return;
         }

         if (error != null)
         {
            ExceptionHandler.Handle(WorkItemUILibraryResources.CurrentWorkItem_SetCurrent, (error.InnerException != null) ? error.InnerException.Message : WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, error);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error.Message);
            return;
         }

         try
         {
            // The item is made current from the wrapper argument, and the returned work item is
            // not used, so a null result from SaveWorkItem still makes the item current.
            AddasCurrentWorkItem(wiWrapper);
         }
         catch (Exception e)
         {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "StartCurrentWorkItemBinding::SetCurrentWorkItem: error " + e);
         }
      }

      /// <summary>
      /// Get the owner change values for promoting work item.
      /// </summary>
      /// <param name="wiWrapper"></param>
      /// <param name="repository"></param>
      private Dictionary<String, String> GetOwnerStartWorkingActionValues(WorkItemHistoryWrapper wiWrapper, ITeamRepository repository)
      {
         Dictionary<String, String> map = new Dictionary<string, string>();

         ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
         Contributor contributor = client.GetCurrentLoggedInContributor(repository);

         // With no contributor the ID is empty, so no owner change is requested.
         String currentUserID = (contributor != null) ? contributor.ItemId : String.Empty;

         bool isCurrentUserTheOwner = currentUserID == wiWrapper.OwnerItemId ? true : false;


         if (!isCurrentUserTheOwner)
         {
            if (contributor != null)
            {
               // The "owner" field is set to the logged-in contributor's item ID. An empty map
               // means no edit.
               map.Add("owner", contributor.ItemId);
            }
         }
         return map;
      }


      /// <summary>
      /// Check if the owner needs change and if so seek confirmations  
      /// </summary>
      /// <param name="wiWrapper"></param>
      private bool ConfirmChangeOwnerState(WorkItemHistoryWrapper wiWrapper, ITeamRepository repository)
      {
         bool isConfirmed = false;

         ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
         Contributor contributor = client.GetCurrentLoggedInContributor(repository);

         String currentUserID = (contributor != null) ? contributor.ItemId : String.Empty;

         // With no logged-in contributor, for example offline, nothing is confirmed and the item
         // is not made current.
         if (String.IsNullOrEmpty(currentUserID))
         {
            //no logged in user - this may be offline
            return false;
         }

         bool isCurrentUserTheOwner = currentUserID == wiWrapper.OwnerItemId ? true : false;


         if (!isCurrentUserTheOwner)
         {
            String messageToDisplay = string.Format(WorkItemUILibraryResources.Current_WorkItem_Request_StartWorking_Message, wiWrapper.Id);

            messageToDisplay += WorkItemUILibraryResources.Single_Space;

            String validateAndUpdateMessage = messageToDisplay + WorkItemUILibraryResources.Current_WorkItem_Request_OwnerAssign_Message;

            // The dialog defaults to No, so dismissing it leaves the owner and the current item
            // unchanged.
            MessageBoxResult auditResult = MessageDialog.YesNo(WorkItemUILibraryResources.CurrentWorkItem_SetCurrent, validateAndUpdateMessage, MessageBoxResult.No);

            if (auditResult == MessageBoxResult.Yes)
            {
               isConfirmed = true;
            }
         }
         else
         {
            // The current owner is not prompted.
            isConfirmed = true;
         }
         return isConfirmed;
      }


      private bool IsWorkItemStateResolved(WorkItemHistoryWrapper wiWrapper)
      {
         if (wiWrapper == null)
         {
            return false;
         }

         // Treated as resolved when the state group equals CLOSED_STATES or any resolution
         // identifier is present.
         if ((((wiWrapper.State != null) && (wiWrapper.State.StateGroup > 0) && (wiWrapper.State.StateGroup.Equals(WorkFlowInfo.CLOSED_STATES))) ||
              ((wiWrapper.Resolution != null) && (wiWrapper.Resolution.Identifier != null))))
         {
            return true;
         }

         return false;

      }

      private void CurrentWorkItemManager_RTCDropEvent(object sender, RTCDragEventArgs e)
      {
         DragObjectSourceView sourceView = e.DragSourceSourceView;

         // Only drops that come from the task view, onto a Grid, are handled.
         if (DragObjectSourceView.TASK.Equals(sourceView))
         {
            System.Windows.Controls.Grid grid = sender as System.Windows.Controls.Grid;

            if (grid == null)
            {
               //not our drop area
               return;
            }

            Object data = e.DragEventArgs.Data.GetData("RTCDragDataFormat");

            WorkItemDragObject item = data as WorkItemDragObject;

            if (item != null)
            {
               //do the drag and drop with the wit item
               String workItemID = item.ItemId;
               String repositoryURL = item.RepositoryURL;

               ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(grid, repositoryURL);

               if ((repository != null) && (repository.State == TeamRepositoryState.CONNECTED))
               {
                  try
                  {
                     // The wrapper is built from the drag data alone; full details are fetched by
                     // the operation.
                     WorkItemHistoryWrapper currentItem = new WorkItemHistoryWrapper(repositoryURL, workItemID, item.Description, item.Id, repository);

                     SetCurrentWorkItemOperation(currentItem, repository);
                  }
                  catch (Exception ex)
                  {
                     RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "CurrentWorkItemManager: Error on Object Drop - " + ex);
                  }
               }
            }
         }

      }

   }
}
