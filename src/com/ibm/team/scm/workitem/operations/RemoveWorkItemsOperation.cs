/*
 * Removes links between change sets and work items. There are two modes: remove every linked work
 * item, or remove only those named in a filter list. For each change set, Run gets the team
 * repository and walks its linked work items. A link with no location is removed by its work item
 * item id. A link with a location has its numeric id taken from the final path segment and looked
 * up on the server to get the item id, and that item id is then removed. The filter is matched
 * against the item id in the first case and against the whole location string in the second.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.scm.workitem.operations
{
    public class RemoveWorkItemsOperation : AbstractOperation
    {

        private readonly List<ChangeSetData> changeSetDataList;
        /// <summary>
        /// Set only by the constructor that takes no filter list; when true it overrides any
        /// filter.
        /// </summary>
        private readonly bool removeAllWorkitems;
        /// <summary>
        /// Filter entries must be item ids or full location strings, matching exactly what
        /// ShouldRemoveWorkItem is given.
        /// </summary>
        private readonly List<String> workitemsToRemove;

        #region Constructor

        public RemoveWorkItemsOperation(List<ChangeSetData> changeSetDataList) 
            : base()
        {
            this.changeSetDataList = changeSetDataList;
            removeAllWorkitems = true;
            workitemsToRemove = null;
        }

        public RemoveWorkItemsOperation(List<ChangeSetData> changeSetDataList, List<String> workitemsToRemove)
            : base()
        {
            this.changeSetDataList = changeSetDataList;
            removeAllWorkitems = false;
            this.workitemsToRemove = workitemsToRemove;
        }



        #endregion

        #region IOperation implementation

        public override bool Run(IProgressMonitor monitor) 
        {
            // Fixed at 100 units whatever the number of change sets; each location lookup takes 5
            // of them.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.RemoveWorkItems_process, 100);

            try
            {
                foreach (ChangeSetData changeSetData in changeSetDataList)
                {
                    ITeamRepository teamRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(changeSetData.RepositoryURL);
                    // A change set with no WorkItems collection is skipped rather than treated as
                    // an error.
                    if (changeSetData.WorkItems != null)
                    {
                        foreach (WorkItemDataInChangeset workItem in changeSetData.WorkItems)
                        {
                            if (String.IsNullOrEmpty(workItem.Location))
                            {
                                if (ShouldRemoveWorkItem(workItem.WorkItemItemId))
                                {
                                    FilesystemWorkItemClient.DefaultInstance
                                        .RemoveWorkItem(changeSetData.RepositoryURL,
                                        changeSetData.WorkspaceItemID, changeSetData.ChangeSetItemID,
                                        workItem.WorkItemItemId,
                                        monitor);
                                }
                            }
                            else
                            {
                                // get work item id from asset url
                                String workItemLocation = workItem.Location;
                                // The filter is checked against the full location, so a filter
                                // list of item ids never matches location-based links.
                                if (workItemLocation.Contains("/") && ShouldRemoveWorkItem(workItemLocation))
                                {
                                    // For the location "x/y/57", the text after the last '/' is
                                    // "57", which is used as the work item id for the lookup.
                                    String workItemId = workItemLocation.Substring(workItemLocation.LastIndexOf("/") + 1);
                                    // A location ending in '/' gives an empty id and is skipped.
                                    if (!String.IsNullOrEmpty(workItemId))
                                    {
                                        WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetWorkItemById(workItemId, teamRepo, false, false, false, false,
                                                new SubProgressMonitor(monitor, 5));
                                        // A work item that is not found, or has no item id, is
                                        // skipped silently.
                                        if (workItemDTO != null && workItemDTO.ItemId != null)
                                        {
                                            FilesystemWorkItemClient.DefaultInstance
                                                .RemoveWorkItem(changeSetData.RepositoryURL,
                                                changeSetData.WorkspaceItemID, changeSetData.ChangeSetItemID,
                                                workItemDTO.ItemId,
                                                monitor);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                // Returns true whenever no exception occurs, even if nothing was removed.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// True for every value in remove-all mode. False when there is no filter list. Otherwise
        /// true only on an exact, case-sensitive match in workitemsToRemove.
        /// </summary>
        private bool ShouldRemoveWorkItem(String itemIdOrLocation)
        {
            if (removeAllWorkitems)
            {
                return true;
            }
            if (workitemsToRemove == null)
            {
                return false;
            }
            return workitemsToRemove.Contains(itemIdOrLocation);
        }
        #endregion


    }
}
