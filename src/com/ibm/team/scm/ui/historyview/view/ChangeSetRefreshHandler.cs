using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    /// Handle the refresh event to update change sets
    /// </summary>
    public class ChangeSetRefreshHandler
    {
        private readonly HistoryView view;
        private static IDictionary<string, ScmOslcLink[]> oslcLinkMap;

        public ChangeSetRefreshHandler(HistoryView view)
        {
            this.view = view;
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
            ScmEventMediator.DefaultInstance.ChangeSetsDiscarded += HandleChangeSetsDiscardEvent;
        }

        /// <summary>
        /// Handle a Changeset refresh event, updating the items if it is still shown in the list view
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="refreshedChangeSets">refreshed changesets</param>
        private void HandleChangeSetsRefreshEvent(Object sender, ChangeSetOperationEventArgs refreshedChangeSets)
        {
            var itemsToUpdate = GetItemsToUpdate(refreshedChangeSets);

            // No background run is started when none of the refreshed change sets are on screen.
            if (itemsToUpdate.Count > 0)
            {
                //update all items, one run to avoid blocking to quickly
                OperationRunner<List<HistoryViewItem>, List<ScmChangeSetWithDetails>> operationRunner = new OperationRunner<List<HistoryViewItem>, List<ScmChangeSetWithDetails>>((IProgressViewer)null);
                // RunUpdate loads the data in the background, and UpdateComplete then receives the
                // same item list together with the loaded change sets.
                operationRunner.Run(RunUpdate, itemsToUpdate, UpdateComplete);
            }
        }

        /// <summary>
        /// Handle a Changeset discard event, remove the items from the vies if they are still shown in the list view
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="discardedChangeSets">discarded changesets</param>
        private void HandleChangeSetsDiscardEvent(Object sender, ChangeSetOperationEventArgs discardedChangeSets)
        {
            var itemsToUpdate = GetItemsToUpdate(discardedChangeSets);

            // Discarded change sets are removed right away, with no server call.
            if (itemsToUpdate.Count > 0)
            {
                //remove all items
                view.DiscardItems(itemsToUpdate);
            }
        }

        /// <summary>
        /// Get the items to update from the changeset event, as well as the ChangeSetWrappers
        /// </summary>
        /// <param name="refreshedChangeSets">the event</param>
        /// <returns>Changesets to update</returns>
        private List<HistoryViewItem> GetItemsToUpdate(ChangeSetOperationEventArgs refreshedChangeSets)
        {
            List<HistoryViewItem> result = new List<HistoryViewItem>();
            //check if we are in list view and one of the change sets is shown
            if (view.GetActiveViewPageId() == "com.ibm.team.scm.ui.historyview.list"
                && view.GetCurrentInput() is ChangeSetResultInput)
            {
                List<string> ids = refreshedChangeSets.ChangeSetIdList;
                // A null or empty id list matches nothing and returns an empty result.
                if (ids != null && ids.Count > 0)
                {
                    //determine items to update
                    List<HistoryViewItem> allItems = view.GetAllItems();
                    foreach (HistoryViewItem item in allItems)
                    {
                        ChangeSetWrapper wrapper = item.Wrapper as ChangeSetWrapper;
                        if (wrapper != null)
                        {
                            if (ids.Contains(wrapper.ChangeSetId))
                            {
                                result.Add(item);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Update the change sets as a background action
        /// </summary>
        /// <param name="itemsToUpdate">items to update</param>
        /// <param name="monitor">monitor</param>
        /// <returns>updated objects</returns>
        private static List<ScmChangeSetWithDetails> RunUpdate(List<HistoryViewItem> itemsToUpdate, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 100);
            try
            {
                //load changesets from server
                String[] changeSetIds = new string[itemsToUpdate.Count];
                int index = 0;
                ITeamRepository repository = null;
                foreach (HistoryViewItem item in itemsToUpdate)
                {
                    ChangeSetWrapper wrapper = item.Wrapper as ChangeSetWrapper;
                    if (wrapper != null)
                    {
                        // The repository is resolved once, from the first wrapper, and reused for
                        // the whole batch.
                        if (repository == null)
                        {
                            repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                        }
                        changeSetIds[index++] = wrapper.ChangeSetId;
                    }
                }
                // All ids are fetched from the repository of the first item, so every item in one
                // batch is assumed to live in that repository.
                var temp = ScmClient.DefaultInstance.GetChangeSets(repository, changeSetIds, new SubProgressMonitor(monitor, 40));
                //load changeset details
                List<string> contributors = new List<string>();
                foreach (var currentChangeSet in temp.ChangeSets)
                {
                    // Each author is requested only once, even when several change sets share the
                    // same author.
                    if (!contributors.Contains(currentChangeSet.AuthorId))
                    {
                        contributors.Add(currentChangeSet.AuthorId);
                    }
                }
                var userDetails = ScmClient.DefaultInstance.GetUserDetails(repository, contributors, new SubProgressMonitor(monitor, 40));
                Dictionary<string, ScmContributor> contributorMap = new Dictionary<string, ScmContributor>();
                foreach (var user in userDetails.Contributors)
                {
                    contributorMap[user.ItemId] = user;
                }
                List<ScmChangeSetWithDetails> detailedChangeSets = new List<ScmChangeSetWithDetails>();
                foreach (var current in temp.ChangeSets)
                {
                    var changeSetWithDetails = new ScmChangeSetWithDetails();
                    changeSetWithDetails.ScmChangeSet = current;
                    // The indexer throws if an author has no entry in the user details, which ends
                    // the whole update with no results.
                    changeSetWithDetails.Creator = contributorMap[current.AuthorId];
                    detailedChangeSets.Add(changeSetWithDetails);
                }
                return detailedChangeSets;
            }
            finally
            {
                // The two sub-monitors take 40 units each; the last 20 of the 100 are reported
                // here so the monitor is completed even when loading fails.
                monitor.Worked(20);
                monitor.Done();
            }
        }

        /// <summary>
        /// Update the UI
        /// </summary>
        /// <param name="itemsToUpdate">items to update</param>
        /// <param name="result">update result</param>
        /// <param name="isCanceled">operation canceled</param>
        /// <param name="error">error if there was one</param>
        private static void UpdateComplete(List<HistoryViewItem> itemsToUpdate, List<ScmChangeSetWithDetails> result, Boolean isCanceled, Exception error)
        {
            try
            {
                // A canceled run leaves the shown items unchanged.
                if (isCanceled)
                {
                    return;
                }

                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Problem while computing change sets to refresh");
                    RTCTrace.Exception(error);
                    return;
                }

                // Results are paired with items by position, so result[i] must be the change set
                // for itemsToUpdate[i]; this depends on GetChangeSets returning one entry per
                // requested id in the order of changeSetIds.
                for (int i = 0; i < itemsToUpdate.Count; i++)
                {
                    HistoryViewItem item = itemsToUpdate[i];
                    ChangeSetWrapper wrapper = item.Wrapper as ChangeSetWrapper;
                    // Items with no loaded change set keep their current data.
                    if (wrapper != null && result[i] != null)
                    {
                        ChangeSetResultInput.UpdateItem(item, result[i], wrapper.ComponentWrapper);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures while applying results are traced, not rethrown, so one bad item does
                // not reach the caller of the completion callback.
                RTCTrace.Msg(TraceLevel.Error, "Problem while computing change sets to refresh");
                RTCTrace.Exception(e);
            }
        }
    }
}
