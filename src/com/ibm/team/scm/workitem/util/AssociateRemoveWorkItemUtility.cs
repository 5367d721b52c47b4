/*
 * Links work items to the outgoing change sets of files in a sandbox, and lists or unlinks the
 * work items already linked to them. Each public entry point first calls
 * FilesystemUtil.DoLoginOperation, then runs an OperationRunner under a progress dialog. Its
 * background delegate fetches OutgoingFileSyncInformation for the versionables. Its completion
 * delegate handles cancel, error and empty results, shows a dialog, and may start a second runner.
 * That runner calls FilesystemWorkItemClient.DefaultInstance.AddWorkItem or RemoveWorkItem once
 * per change set and work item. After linking, the linked work items are passed to
 * ScmWorkItemUtil.AddWorkItemsToHistory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.common.workflow;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using System.Threading;
using RTC = com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.scm.workitem.util;


namespace com.ibm.team.scm.workitem.util {
    /// <summary>
    /// All members are static and no fields exist, so no state is shared between calls; each
    /// operation carries its data through closures and runner arguments.
    /// </summary>
    public class AssociateRemoveWorkItemUtility 
    {
        #region Work Item Association Logic
    
        /// <summary>
        /// Association entry point for selected files: the post-login step is wrapped in a
        /// ThreadStart and handed to DoLoginOperation, which decides when to run it.
        /// </summary>
        public static void AssociateWorkItemsWithProgress(IList<String> versionables, String sandbox)
        {
            // DO login first
            FilesystemUtil.DoLoginOperation(sandbox, versionables, ScmWorkItemLibraryResources.Associateworkitems, new ThreadStart(delegate
            {
                AssociateWorkItemsPostLogin(versionables, sandbox);
            }), true);        
        }

        /// <summary>
        /// First of two phases: fetches outgoing change set info in the background, then asks the
        /// user to pick work items in the completion callback.
        /// </summary>
        private static void AssociateWorkItemsPostLogin(IList<String> versionables, String sandbox)
        {
            var dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Associateworkitems);

            // The generic arguments are the input type (object, unused) and the result type that
            // the background delegate returns to the completion delegate.
            var runner = new OperationRunner<object, OutgoingFileSyncInformation[]>(dialog)
            {
                IsBlocking = true,
                CanCancel = true
            };

            // Run takes the background delegate, the argument passed to it as obj, and the
            // completion delegate that receives the result, the cancel flag and any exception.
            runner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        // The scale is 100 and the fetch gets 50 units through a sub-monitor; the
                        // rest is never reported and is closed by Done.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.GetChangeSetInfo, 100);
                        return FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 50), versionables, sandbox);
                    }
                    finally
                    {
                        // Done sits in finally so the dialog's monitor is completed whether the
                        // fetch returns, throws or is cancelled.
                        monitor.Done();
                    }
                },

                new object(),

                delegate(object obj, OutgoingFileSyncInformation[] outgoingChangeSetInfo, bool isCancelled, Exception e)
                {
                    // Cancellation is checked before the error, so a cancelled run never reaches
                    // ExceptionHandler.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                        return;
                    }

                    // A null result ends the operation silently, while an empty array is traced as
                    // a warning before returning.
                    if (outgoingChangeSetInfo == null)
                    {
                        return;
                    }

                    if (outgoingChangeSetInfo.Length == 0)
                    {
                        com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "OutgoingChangeSetInfo is of zero length");
                        return;
                    }

                    List<WorkItemSummary> wiSummaryList = null;
                    // The work item selection dialog is opened against the repository of the first
                    // change set only, so every chosen work item comes from that repository.
                    if (outgoingChangeSetInfo[0] != null)
                    {
                        ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(outgoingChangeSetInfo[0].sourceRepositoryURI);
                        wiSummaryList = WorkItemSelectionDialog.GetWorkItems(null, repo);
                    }
                    // A null list from the selection dialog ends the operation without linking
                    // anything.
                    if (wiSummaryList == null)
                    {
                        return;
                    }

                    // Resolves to the private array overload, which starts the second, linking
                    // phase under its own progress dialog.
                    AssociateWorkItemsWithProgress(outgoingChangeSetInfo, wiSummaryList.ToArray());
                }
            );
        }		


        /// <summary>
        /// Second phase: links every chosen work item to every outgoing change set, then hands the
        /// chosen items to AssociateWIRunCompleted for the history.
        /// </summary>
        private static void AssociateWorkItemsWithProgress(OutgoingFileSyncInformation[] syncinfos, WorkItemSummary[] wisummaryArray)
        {
            var dialog = new ProgressMonitorDialog (null, ScmWorkItemLibraryResources.Associateworkitems);		
		
            var runner = new OperationRunner<object, List<WorkItemSummary>>(dialog)
            {
                IsBlocking = true,
                CanCancel = true
            };
            
            runner.Run(
                delegate (object nullObj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);
				
                        // Linking gets 70 of the 100 units; the remaining 30 are closed by Done.
                        AssociateWorkItems(new SubProgressMonitor(monitor, 70), syncinfos, wisummaryArray);
				
                        // The array is copied into a new list so the completion callback receives
                        // a List<WorkItemSummary> matching the runner's result type.
                        List<WorkItemSummary> wiSummaryList = new List<WorkItemSummary>();
                        wiSummaryList.AddRange(wisummaryArray);
				
                        // Checking cancel after linking lets a cancel raised during the last call
                        // throw before the history step runs.
                        ProgressMonitorUtil.CheckCancel(monitor);
                        return wiSummaryList;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
			
                null,
			
                AssociateWIRunCompleted
            );	
        }
             
        /// <summary>
        /// Adds each work item to each change set. The per-call share is 100 divided by the work
        /// item count, for example 3 items give 33 each and 150 items give 0, raised to 1. An empty
        /// list keeps the default of 10, but the inner loop then never runs.
        /// </summary>
        public static void AssociateWorkItems(IProgressMonitor monitor, IList<OutgoingFileSyncInformation> syncinfos, IList<WorkItemSummary> wisummaryList)
        {
            // Returning on null happens before BeginWork, so the caller's monitor is neither begun
            // nor marked done on this path.
            if (wisummaryList == null)
            {
                return;
            }
                    
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);
            try
            {
                int worked = 10;
                if (wisummaryList.Count > 0)
                {
                    worked = 100 / wisummaryList.Count;
                    if (worked <= 0)
                    {
                        worked = 1;
                    }
                }
                
                // The loops form every pair: 2 change sets and 3 work items make 6 AddWorkItem
                // calls.
                foreach (OutgoingFileSyncInformation info in syncinfos)
                {
                    foreach (WorkItemSummary wisummary in wisummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(info.sourceRepositoryURI, info.sourceWorkspaceId, info.changesetId,
                                                                                     wisummary.ItemId, new SubProgressMonitor(monitor, worked));
                        // The same share is reported both through the sub-monitor passed to
                        // AddWorkItem and again here on the parent monitor.
                        monitor.Worked(worked);
                        // Checking after every server call lets a cancel stop the loop between
                        // calls rather than after all of them.
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }
		
        /// <summary>
        /// Completion for the summary-based linking runner; overload resolution picks it because
        /// that runner's result is a List&lt;WorkItemSummary&gt;.
        /// </summary>
        private static void AssociateWIRunCompleted(object obj, IEnumerable<WorkItemSummary> wiSummaryList, bool isCancelled, Exception e)
        {
            if (isCancelled)
            {
                return;
            }

            if (e != null)
            {
                ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                return;
            }

            // Only a completed, error-free run with a result adds the work items to the history.
            if (wiSummaryList != null)
            {
                ScmWorkItemUtil.AddWorkItemsToHistory(wiSummaryList);
            }
        }

        /// <summary>
        /// Completion for the single change set path, whose runner yields history wrappers rather
        /// than summaries; same cancel-then-error-then-history order.
        /// </summary>
        private static void AssociateWIRunCompleted(object obj, IEnumerable<WorkItemHistoryWrapper> wiHistoryWrappers, bool isCancelled, Exception e)
        {
            if (isCancelled)
            {
                return;
            }

            if (e != null)
            {
                ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                return;
            }

            if (wiHistoryWrappers != null)
            {
                ScmWorkItemUtil.AddWorkItemsToHistory(wiHistoryWrappers);
            }
        }

        /// <summary>
        /// Links given work item wrappers to one known change set, then loads a history wrapper for
        /// each item so the completion callback can record them.
        /// </summary>
        public static void AssociateWorkItemsWithProgress(String repoUrl, String workspaceItemId, String changeSetItemId, WorkItemWrapper[] workItemWrappers)
        {
            var dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Associateworkitems);

            // Properties are set after construction here, with the same effect as the initializer
            // form used by the other runners.
            var runner = new OperationRunner<object, IEnumerable<WorkItemHistoryWrapper>>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);
                        // Linking gets 70 units and the history lookup 30; the cancel check
                        // between them skips the lookup if the user cancelled while linking.
                        AssociateWorkItems(repoUrl, workspaceItemId, changeSetItemId, workItemWrappers, new SubProgressMonitor(monitor, 70));
                        ProgressMonitorUtil.CheckCancel(monitor);
                        return GetWorkItemHistoryWrappers(repoUrl, workItemWrappers, new SubProgressMonitor(monitor, 30));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },

                //no arguments
                null, 

                AssociateWIRunCompleted
            );
        }

        /// <summary>
        /// Loads one WorkItemHistoryWrapper per wrapper from the repository at repoURL, in input
        /// order.
        /// </summary>
        private static List<WorkItemHistoryWrapper> GetWorkItemHistoryWrappers(String repoURL, IEnumerable<WorkItemWrapper> workItemWrappers, IProgressMonitor monitor)
        {
            try
            {
                // The scale is 10 and each wrapper's lookup gets 2 units, so five wrappers fill
                // it.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.UpatingWIHistoryProgress, 10);
                List<WorkItemHistoryWrapper> returnList = new List<WorkItemHistoryWrapper>();
                // The repository is resolved once and reused for every lookup.
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoURL);

                foreach (WorkItemWrapper workItemWrapper in workItemWrappers)
                {
                    WorkItemHistoryWrapper histWrapper = WorkItemWrapperUtil.GetWorkItemHistoryWrapper(repo, workItemWrapper.WorkItemItemID, new SubProgressMonitor(monitor, 2));
                    returnList.Add(histWrapper);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                
                return returnList;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Per-item link for a single change set; null and empty arrays return before BeginWork,
        /// leaving the monitor untouched.
        /// </summary>
        private static void AssociateWorkItems(String repoURL, String workspaceItemId, String changeSetItemId, WorkItemWrapper[] workItemWrappers, IProgressMonitor monitor)
        {
            if (workItemWrappers == null)
            {
                return;
            }

            if (workItemWrappers.Length == 0)
            {
                return;
            }

            try
            {
                // The scale equals the number of wrappers, so each AddWorkItem call gets exactly
                // one unit, for example 4 wrappers give 4 units.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress, workItemWrappers.Length);
                foreach (WorkItemWrapper wiWrapper in workItemWrappers)
                {
                    FilesystemWorkItemClient.DefaultInstance.AddWorkItem(repoURL, workspaceItemId, changeSetItemId, wiWrapper.WorkItemItemID, new SubProgressMonitor(monitor, 1));
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion

        #region Work Item Remove Logic
        /// <summary>
        /// Read-only listing entry point: logs in, then shows the work items linked to the outgoing
        /// change sets of the files.
        /// </summary>
        public static void ShowWorkItems(IList<String> versionables, String sandbox, String commandDescription)
        {
            // DO login first
            FilesystemUtil.DoLoginOperation(sandbox, versionables, ScmWorkItemLibraryResources.AssociatedWorkItems, new ThreadStart(delegate
            {
                ShowWorkItemsPostLogin(versionables, sandbox, commandDescription);
            }), true);           
        }

        /// <summary>
        /// Collects linked work items grouped by repository in the background, then opens one
        /// dialog per repository in the completion callback.
        /// </summary>
        private static void ShowWorkItemsPostLogin(IList<String> versionables, String sandbox, String commandDescription)
        {
            var dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.AssociatedWorkItems);

            var runner = new OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>>(dialog)
            {
                IsBlocking = true,
                CanCancel = true
            };

            //First calculate all the work items to be removed on a background thread, and then show up the UIs.
            //This is required because when showing UI purposely the command's return job is no completed thus
            //blocking the CLI/MPE main thread. Calculating on a background, completes the return job, and UI can
            //appear without any issue.
            OutgoingFileSyncInformation[] outgoingFileSyncInfos = null;
            // outgoingFileSyncInfos is a captured local assigned inside the background delegate
            // and read later by the completion delegate, so the completion callback must run after
            // the background step.
            runner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatedWorkItems, 100);
                        // The fetch gets 80 of 100 units; grouping is reported with no units of
                        // its own.
                        outgoingFileSyncInfos = FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80), versionables, sandbox);
                        return GroupWorkItemsByRepository(outgoingFileSyncInfos);
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },

                new object(),

                delegate(object obj, Dictionary<string, HashSet<WorkItemInfo>> repoUriToWorkItemInfos, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    
                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.AssociatedWorkItems, ScmWorkItemLibraryResources.OutgoingChangeSetError, e);
                        return;
                    }
                    
                    // Either value being null ends the operation quietly; a cancelled or failed
                    // fetch has already returned above.
                    if (outgoingFileSyncInfos == null ||
                        repoUriToWorkItemInfos == null)
                    {
                        return;
                    }
                    
                    if (repoUriToWorkItemInfos.Keys.Count == 0)
                    {
                        com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "No work items to remove because no repository URIs were found");
                        return;
                    }

                    // A separate dialog opens for each repository in turn; the HashSet is copied
                    // into an array because the dialog takes WorkItemInfo[]. The constructor's
                    // last argument is false here and true in the remove path.
                    foreach (String repoUri in repoUriToWorkItemInfos.Keys)
                    {
                        AddRemoveWorkItemDialog addRemoveDialog = new AddRemoveWorkItemDialog(null, repoUri, commandDescription, false);
                        WorkItemInfo[] workItemInfos = new WorkItemInfo[repoUriToWorkItemInfos[repoUri].Count];
                        repoUriToWorkItemInfos[repoUri].CopyTo(workItemInfos);
                        addRemoveDialog.ShowWorkItems(workItemInfos);
                    }
                }
            );
        }

        /// <summary>
        /// Removal entry point: logs in, lets the user choose linked work items to unlink, and
        /// removes them from the matching change sets.
        /// </summary>
        public static void RemoveWorkItems(IList<String> versionables, String sandbox, String commandDescription)
        {
            // DO login first
            FilesystemUtil.DoLoginOperation(sandbox, versionables, ScmWorkItemLibraryResources.RemoveWorkItems, new ThreadStart(delegate
            {
                RemoveWorkItemsPostLogin(versionables, sandbox, commandDescription);
            }), true);            
        }

        /// <summary>
        /// Same background grouping as the listing path; the completion callback collects the
        /// user's removals per repository.
        /// </summary>
        private static void RemoveWorkItemsPostLogin(IList<String> versionables, String sandbox, String commandDescription)
        {
            var dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.RemoveWorkItems);

            var runner = new OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>>(dialog)
            {
                IsBlocking = true,
                CanCancel = true
            };

            //First calculate all the work items to be removed on a background thread, and then show up the UIs.
            //This is required because when showing UI purposely the command's return job is no completed thus
            //blocking the CLI/MPE main thread. Calculating on a background, completes the return job, and UI can
            //appear without any issue.
            OutgoingFileSyncInformation[] outgoingFileSyncInfos = null;
            runner.Run(
                delegate (object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
                        outgoingFileSyncInfos = FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80), versionables, sandbox);
                        return GroupWorkItemsByRepository(outgoingFileSyncInfos);
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                
                new object(),	//It waits for completion

                delegate(object obj, Dictionary<string, HashSet<WorkItemInfo>> repoUriToWorkItemInfos, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    
                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveWorkItems, ScmWorkItemLibraryResources.ErrorRemoveWorkItem, e);
                        return;
                    }
                    
                    // Both the grouped map and the captured change set array are needed below, so
                    // either being null ends the operation.
                    if (repoUriToWorkItemInfos == null ||
                        outgoingFileSyncInfos == null)
                    {
                        return;
                    }
                    
                    if (repoUriToWorkItemInfos.Keys.Count == 0)
                    {
                        com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "No work items to remove because no repository URIs were found");
                        return;
                    }
                    
                    foreach (String repoUri in repoUriToWorkItemInfos.Keys)
                    {
                        AddRemoveWorkItemDialog addRemoveDialog = new AddRemoveWorkItemDialog(null, repoUri, commandDescription, true);
                        WorkItemInfo[] workItemInfos = new WorkItemInfo[repoUriToWorkItemInfos[repoUri].Count];
                        repoUriToWorkItemInfos[repoUri].CopyTo(workItemInfos);
                        // The dialog returns the subset of this repository's linked work items
                        // that the user chose to remove.
                        WorkItemInfo[] removedWorkItems = addRemoveDialog.GetRemovedWorkItems(workItemInfos);
                        // An empty choice skips this repository; otherwise removal runs at once,
                        // before the next repository's dialog opens.
                        if (removedWorkItems.Length > 0)
                        {
                            // All outgoing change sets are passed, not only this repository's;
                            // GetOverlappingWorkItemInfo narrows each change set to the chosen
                            // items it actually links.
                            RemoveWorkItemsWithProgress(outgoingFileSyncInfos, removedWorkItems);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Unlinks the chosen work items from each change set that links them. IsBlocking and
        /// CanCancel are not set on this runner, unlike the others, so it uses the runner's
        /// defaults.
        /// </summary>
        public static void RemoveWorkItemsWithProgress(OutgoingFileSyncInformation[] outgoingSyncInfos, WorkItemInfo[] removedWorkItems)
        {
            var dialog = new ProgressMonitorDialog (null, ScmWorkItemLibraryResources.RemoveWorkItems);
            
            var runner = new OperationRunner<object, object>(dialog);
            
            runner.Run(
                delegate (object nullObj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
                        
                        foreach (OutgoingFileSyncInformation syncinfo in outgoingSyncInfos)
                        {
                            // Each change set gets 20 units for matching and 80 for removal out of
                            // the 100 scale.
                            WorkItemInfo[] workItemInfos = GetOverlappingWorkItemInfo(syncinfo, removedWorkItems, new SubProgressMonitor(monitor, 20));
                            // Null means the change set carries no work item info, and empty means
                            // none of the chosen items are linked to it; both skip the server
                            // calls.
                            if (workItemInfos != null && workItemInfos.Length > 0)
                            {
                                RemoveWorkItems(syncinfo, workItemInfos, new SubProgressMonitor(monitor, 80));
                            }
                        }

                        // The runner's result type is object and nothing is passed on, so null is
                        // returned.
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                
                new object(),	//Method waits for completion
                
                delegate(object obj, object nullobj, bool cancelled, Exception error)
                {
                    // Only errors are reported; there is no history update after removal.
                    if (cancelled)
                    {
                        return;
                    }
                    
                    if (error != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveWorkItems, ScmWorkItemLibraryResources.ErrorRemoveWorkItem, error);
                    }
                }
            );	
        }
		
        /// <summary>
        /// Unlinks each given work item from one change set, using the same share scheme as
        /// AssociateWorkItems: 4 items give 25 units each, and more than 100 items give 0, raised
        /// to 1.
        /// </summary>
        public static void RemoveWorkItems(OutgoingFileSyncInformation outgoingSyncInfo, WorkItemInfo[] removedWorkItems, IProgressMonitor monitor)
        {		
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
            try
            {
                int worked = 10;
                if (removedWorkItems.Length > 0)
                {
                    worked = 100 / removedWorkItems.Length;
                    if (worked <= 0)
                    {
                        worked = 1;
                    }
                }
                
                foreach (WorkItemInfo wiInfo in removedWorkItems)
                {
                    // The repository, workspace and change set all come from the sync info, while
                    // the work item is identified by WorkItemId.
                    FilesystemWorkItemClient.DefaultInstance.RemoveWorkItem(outgoingSyncInfo.sourceRepositoryURI, outgoingSyncInfo.sourceWorkspaceId, outgoingSyncInfo.changesetId,
                                                                                 wiInfo.WorkItemId, new SubProgressMonitor(monitor, worked));
                    monitor.Worked(worked);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion
        #region Static Helpers

        /// <summary>
        /// Builds a map from repository URI to the distinct work items linked to that repository's
        /// outgoing change sets. Every repository seen gets an entry, even one whose change sets
        /// carry no work item info, so a dialog may receive an empty array. For example, two change
        /// sets in one repository both linked to the same work item yield one entry holding that
        /// item once, with equality decided by WorkItemInfo.
        /// </summary>
        private static Dictionary<String, HashSet<WorkItemInfo>> GroupWorkItemsByRepository(IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos)
        {
            Dictionary<String, HashSet<WorkItemInfo>> repoUriToWorkItemIds = new Dictionary<String, HashSet<WorkItemInfo>>();
            foreach (OutgoingFileSyncInformation syncInfo in outgoingFileSyncInfos)
            {
                HashSet<WorkItemInfo> workItemIds;
                if (repoUriToWorkItemIds.ContainsKey(syncInfo.sourceRepositoryURI))
                {
                    workItemIds = repoUriToWorkItemIds[syncInfo.sourceRepositoryURI];
                }
                else
                {
                    workItemIds = new HashSet<WorkItemInfo>();
                    repoUriToWorkItemIds[syncInfo.sourceRepositoryURI] = workItemIds;
                }
                if (syncInfo.workItemInfos != null)
                {
                    foreach (WorkItemInfo workItemInfo in syncInfo.workItemInfos)
                    {
                        // The Contains test and the HashSet both rely on WorkItemInfo's Equals and
                        // GetHashCode to collapse duplicates across change sets.
                        if (!workItemIds.Contains(workItemInfo))
                        {
                            workItemIds.Add(workItemInfo);
                        }
                    }
                }
            }

            return repoUriToWorkItemIds;
        }

        /// <summary>
        /// Returns the chosen work items that are also linked to this change set, keeping the
        /// chosen instances rather than the change set's. It returns null, not an empty array, when
        /// the change set has no work item info. The monitor is begun and closed but no units are
        /// reported in between.
        /// </summary>
        private static WorkItemInfo[] GetOverlappingWorkItemInfo(OutgoingFileSyncInformation outgoingFileSyncInfo, IEnumerable<WorkItemInfo> workItems, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FindLinkedWorkItemsProgress, 100);
                if(outgoingFileSyncInfo.workItemInfos == null)
                {
                    return null;
                }
                List<WorkItemInfo> returnValue = new List<WorkItemInfo>();
                foreach(WorkItemInfo syncInfoWI in outgoingFileSyncInfo.workItemInfos)
                {
                    // Pairwise comparison costs the product of the two counts; an item listed
                    // twice on the change set is added twice to the result.
                    foreach(WorkItemInfo outgoingWI in workItems) 
                    {
                        if(syncInfoWI.Equals(outgoingWI))
                        {
                            returnValue.Add(outgoingWI);
                        }
                    }
                }
                return returnValue.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion
    }
}
