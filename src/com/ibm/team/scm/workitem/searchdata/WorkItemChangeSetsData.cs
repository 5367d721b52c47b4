/*
 * Runs a search that lists the change sets linked to a set of work items. Compute first fetches
 * each work item from the repository and gathers the item IDs of its ChangeSet links, then
 * resolves those IDs in one filesystem REST call and fills the observable SearchEntries collection
 * with one view object per returned change set. The repository URL is read from the repository
 * when constructed and reused for every request. Progress is split over nested sub-monitors, and
 * cancellation is checked after each phase.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.repository.common;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.searchdata;

namespace com.ibm.team.scm.workitem.searchdata
{
    public class WorkItemChangeSetsData : ISearchInput
    {
        private readonly string id;
        private readonly string rURL;
        /// <summary>
        /// Exposed through SearchEntries; the same instance is cleared and refilled, so bound views
        /// see updates without receiving a new collection.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly ITeamRepository repository;
        private readonly WorkItemWrapper[] workitemWrappers;

        /* 
         * Create a change set search data instance based on list of workitems.
         * Given a list of workitems return all change sets that are linked to those workitems
         */
        public WorkItemChangeSetsData(string id, WorkItemWrapper[] workitemWrappers, ITeamRepository repository)
        {
            this.id = id;
            this.workitemWrappers = workitemWrappers;
            this.repository = repository;
            this.rURL = repository.ConnectionInfo.RepositoryURI;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
        }

        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get
            {
                return resultCollection;
            }
        }

        public string Description
        {
            get
            {
                // The id passed to the constructor doubles as the search description.
                return id;
            }
        }

        public void Compute(IProgressMonitor topMonitor)
        {
            // 110 units: 10 reported at once, 40 for finding link IDs and 60 for resolving the
            // change sets, which add up to the total.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResourceUtil.FetchingChangeSets, 110);
            monitor.Worked(10);
            GetChangeSets(rURL, FindChangeSets(new SubProgressMonitor(monitor, 40)), new SubProgressMonitor(monitor, 60));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private List<string> FindChangeSets(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 500);
            List<string> changeSetIDs = new List<string>();
            try
            {
                // The 500 units are divided evenly; with 3 work items each fetch gets 166, leaving
                // 2 units unreported until Done.
                int itemWork = 500 / workitemWrappers.Length;
                WorkItemDTO workitemDTO;
                foreach (WorkItemWrapper wItemWrapper in workitemWrappers)
                {
                    // A wrapper with an item ID is fetched by it; otherwise its numeric work item
                    // ID is converted to a string and fetched by that.
                    if (wItemWrapper.WorkItemItemID != null)
                    {
                        workitemDTO = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetWorkItem(wItemWrapper.WorkItemItemID, this.repository, false, true, false, false, new SubProgressMonitor(monitor, itemWork));
                    }
                    else
                    {
                        workitemDTO = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetWorkItemById(System.Convert.ToString(wItemWrapper.WorkItemID), this.repository, false, true, false, false, new SubProgressMonitor(monitor, itemWork));
                    }
                    if (workitemDTO != null)
                    {
                        // IDs are appended in work item order without de-duplication, so a change
                        // set linked from two work items is listed twice in the request.
                        changeSetIDs.AddRange(GetChangeSets(workitemDTO));
                    }
                }
            }
            finally
            {
                // Done runs even when a fetch throws, so the sub-monitor is closed on every path.
                monitor.Done();
            }

            return changeSetIDs;
        }

        private void GetChangeSets(string repoURL, List<string> changeSetIDs, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 110);
            try
            {
                // With no IDs there is nothing to request; the result collection keeps whatever it
                // held, and the finally block still closes the monitor.
                if (changeSetIDs.Count == 0)
                {
                    return;
                }

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 50));
                ProgressMonitorUtil.CheckCancel(monitor);

                // A null client ends the search quietly, again leaving earlier results in place.
                if (client == null)
                {
                    return;
                }
                ParmsGetChangeSets paramsGetChangeSets = new ParmsGetChangeSets()
                {
                    repositoryUrl = repoURL,
                    changeSetItemIds = changeSetIDs.ToArray(),
                    settings = new ParmsResolveChangeSet() { includeChanges = false, includeFoldersInChangeLists = false }
                };
                ChangeSetSyncDTO[] changeSetDTOs = client.getChangeSets(paramsGetChangeSets, new SubProgressMonitor(monitor, 50));
                if (changeSetDTOs != null)
                {
                    // Clearing happens only after a non-null reply, so a null reply or a thrown
                    // error leaves the previous list in place.
                    resultCollection.Clear();
                    for (int j = 0; j < changeSetDTOs.Length; j++)
                    {
                        ChangeSetSyncDTO csDTO = changeSetDTOs[j];
                        // Each view object takes its icon from the number of linked work items and
                        // a comment with control characters removed.
                        ChangesetViewObject cViewObject = new ChangesetViewObject(csDTO, repoURL, csDTO.ChangeSetItemId, GetIconType(csDTO))
                        {
                            Comment = LabelUtil.RemoveControlCharacters(GetChangeSetComment(csDTO)),
                            Component = csDTO.ComponentName,
                            Creator = csDTO.AuthorContributorName,
                            LastChangeDate = csDTO.LastChangeDate
                        };
                        resultCollection.Add(cViewObject);
                    }
                }
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        private ChangesetViewObject.IconType GetIconType(ChangeSetSyncDTO dto)
        {
            if (dto != null && dto.WorkItems != null)
            {
                // Two or more linked work items give MANY; one, or a non-null empty array, gives
                // ONE; a null DTO or null work item array gives NONE.
                if (dto.WorkItems.Length > 1)
                {
                    return ChangesetViewObject.IconType.MANY;
                }
                else
                {
                    return ChangesetViewObject.IconType.ONE;
                }
            }
            return ChangesetViewObject.IconType.NONE;
        }

        private static List<string> GetChangeSets(WorkItemDTO wiDTO)
        {
            List<string> changeSets = new List<string>();
            if (wiDTO != null && wiDTO.LinkTypes != null)
            {
                for (int i = 0; i < wiDTO.LinkTypes.Length; i++)
                {
                    LinkTypeDTO linkDTO = wiDTO.LinkTypes[i];
                    if (linkDTO != null && linkDTO.ItemType != null)
                    {
                        // Only link types whose ItemType is exactly "ChangeSet" contribute; their
                        // entries' item IDs are taken in order.
                        if (linkDTO.ItemType.Equals("ChangeSet"))
                        {
                            for (int j = 0; j < linkDTO.LinkDTOs.Length; j++)
                            {
                                changeSets.Add(linkDTO.LinkDTOs[j].ItemId);
                            }
                        }
                    }
                }
            }
            return changeSets;
        }

        private static string GetChangeSetComment(ChangeSetSyncDTO dto)
        {
            string workItemLabel = null;
            string csComment = dto.ChangeSetComment;
            if (dto.WorkItems != null && dto.WorkItems.Length > 0)
            {
                workItemLabel = dto.WorkItems[0].Label;
            }


            // Example: label "Task 12" and comment "Fix build" give "Task 12 - Fix build"; a label
            // with no comment gives the label alone; with no label the comment is returned
            // unchanged, null or empty included.
            if (!string.IsNullOrEmpty(workItemLabel) && !string.IsNullOrEmpty(csComment))
            {
                csComment = string.Format("{0} - ", workItemLabel) + csComment;
            }
            else if (!string.IsNullOrEmpty(workItemLabel) && string.IsNullOrEmpty(csComment))
            {
                csComment = workItemLabel;
            }
            return csComment;
        }

    }
}
