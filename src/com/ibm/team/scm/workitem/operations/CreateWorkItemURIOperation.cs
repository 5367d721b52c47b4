/*
 * Turns a list of WorkItemData entries into web URIs for viewing work items and collects the
 * numeric work item ids. Run visits the entries in order and, for each, resolves the team
 * repository from the entry's URL. An entry with an item id is looked up on the server for its
 * "id" attribute and builds an itemName URI. An entry with only a location builds a resource URI
 * from that location. Both paths append to the public WorkItemUri and WorkItemIdList properties,
 * which are shared state read by the caller after Run. Run stops with false at the first entry
 * that cannot be handled, and the URIs already added stay in the lists.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.rest.client.sync;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;

namespace com.ibm.team.scm.workitem.operations
{
    public class CreateWorkItemURIOperation : AbstractOperation
    {

        /// <summary>
        /// Input entries, read only by Run; each must carry either a WorkItemItemId or a
        /// WorkItemLocation.
        /// </summary>
        private readonly List<WorkItemData> workItemDataList;

        #region Result
        /**
         * The work item URI
         */
        public List<Uri> WorkItemUri { get; private set; }

        /**
         * The work item id
         */
        public List<int> WorkItemIdList { get; private set; }

        #endregion

        #region Constructor

        public CreateWorkItemURIOperation(List<WorkItemData> workItemDataList) :
                   base() {

            this.workItemDataList = workItemDataList;
            WorkItemUri = new List<Uri>(2);
            WorkItemIdList = new List<int>(2);
        }
        #endregion

        #region IOperation implementation

        public override bool Run(IProgressMonitor monitor)
        {
            // Progress is scaled at 10 units per entry.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.OperationIsInProgress, workItemDataList.Count *10);

            try
            {
                foreach (WorkItemData workItemData in workItemDataList)
                {
                    ITeamRepository teamRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workItemData.RepositoryURL);
                    // The item id is checked before the location, so an entry that has both is
                    // always handled through the server lookup.
                    if (workItemData.WorkItemItemId != null)
                    {
                        // Only the "id" and "projectArea" attributes are requested.
                        WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetWorkItemAttributes(workItemData.WorkItemItemId,
                                                                     null, teamRepo, new String[] { "id", "projectArea" },
                                                                     new SubProgressMonitor(monitor, 25));
                        if (workItemDTO == null)
                        {
                            // A missing work item ends the whole run; later entries are never
                            // processed.
                            return false;
                        }

                        int wId = 0; ;

                        // use the 'id' attribute if present, otherwise fall back to the known id
                        if (workItemDTO.Attributes != null && workItemDTO.Attributes.Length > 0)
                        {
                            for (int i = 0; i < workItemDTO.Attributes.Length; i++)
                            {
                                string key = workItemDTO.Attributes[i].Key;
                                switch (key)
                                {
                                    case "id":
                                        UIItemDTO value = (UIItemDTO)(workItemDTO.Attributes[i].Value);
                                        // int.TryParse writes 0 to wId when parsing fails, which
                                        // makes the fallback below apply. For example, a value Id
                                        // of "123" gives wId 123.
                                        if ((value != null) && int.TryParse(value.Id, out wId))
                                        {
                                            workItemDTO.Id = wId;
                                        }
                                        break;
                                }
                            }
                        }
                        // Zero means the server gave no usable id, so the id stored in the entry
                        // is used instead.
                        if (wId == 0)
                        {
                            wId = workItemData.Id;
                        }

                        // For wId 123 this adds repositoryURI +
                        // "resource/itemName/com.ibm.team.workitem.WorkItem/123". The result goes
                        // into the shared lists rather than being returned.
                        CreateWorkItemURI(teamRepo.ConnectionInfo.RepositoryURI, wId);
                    }
                    else if (!String.IsNullOrEmpty(workItemData.WorkItemLocation))
                    {
                        CreateWorkItemURI(teamRepo.ConnectionInfo.RepositoryURI, workItemData.WorkItemLocation);
                    }
                    else
                    {
                        // An entry with neither an item id nor a location fails the run.
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                // Runs on every exit path, including the early returns and any exception.
                monitor.Done();
            }
        }

        /**
         * Get the work item resource url
         */
        private void CreateWorkItemURI(String repositoryURI, int workItemID)
        {
            WorkItemUri.Add(GetViewWorkItemWebUrl(repositoryURI, workItemID));
        }

        /// <summary>
        /// Adds a URI built from an asset location. When the text after the last '/' is an integer,
        /// it is also recorded as an id.
        /// </summary>
        private void CreateWorkItemURI(String repositoryURI, String workItemLocation)
        {
            if (!String.IsNullOrEmpty(workItemLocation))
            {
                int location = workItemLocation.LastIndexOf('/');
                if (location != -1 && location < workItemLocation.Length)
                {
                    // For the location "a/b/42", the last '/' is at index 3, so the text after it
                    // is "42" and id 42 is recorded. A location with no '/' records no id, but it
                    // still gets a URI.
                    String wId = workItemLocation.Substring(location + 1);
                    int workItemId;
                    if (Int32.TryParse(wId, out workItemId))
                    {
                        if (!WorkItemIdList.Contains(workItemId))
                        {
                            WorkItemIdList.Add(workItemId);
                        }
                    }

                }
                // The URI is added whether or not an id was parsed.
                WorkItemUri.Add(GetViewWorkItemWebUrl(repositoryURI, workItemLocation));
            }
        }

        private static Uri GetViewWorkItemWebUrl(String repositoryURL, String workItemLocation)
        {
            // The parts are joined directly, so any '/' between the repository URI and "resource/"
            // has to come from repositoryURL.
            return new Uri(repositoryURL + "resource/" + workItemLocation);
        }

        private Uri GetViewWorkItemWebUrl(String repositoryURL, int workItemID)
        {
            // Records the id as a side effect of building the URI, with de-duplication.
            if (!WorkItemIdList.Contains(workItemID))
            {
                WorkItemIdList.Add(workItemID);
            }
            return new Uri(repositoryURL + "resource/itemName/com.ibm.team.workitem.WorkItem/" + workItemID);
        }

        /// <summary>
        /// Takes the id from a label shaped like "&lt;id&gt;:&lt;text&gt;". A label of "42: Fix"
        /// yields "42", and the URI is built from that text even when it does not parse as an
        /// integer. A label that is empty or has no ':' gives null.
        /// </summary>
        private Uri GetViewWorkItemWebUrl(String repositoryURL, WorkItemSyncDTO wiSyncDTO)
        {
            if (!String.IsNullOrEmpty(wiSyncDTO.Label))
            {
                if (wiSyncDTO.Label.Contains(":"))
                {
                    string wId = wiSyncDTO.Label.Substring(0, wiSyncDTO.Label.IndexOf(":"));
                    int workItemID;
                    if (Int32.TryParse(wId, out workItemID))
                    {
                        if (!WorkItemIdList.Contains(workItemID))
                        {
                            WorkItemIdList.Add(workItemID);
                        }
                    }
                    return new Uri(repositoryURL + "resource/itemName/com.ibm.team.workitem.WorkItem/" + wId);
                }
            }
            return null;
        }

        #endregion

    }
}
