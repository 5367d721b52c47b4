/*
 * Fetches the snapshots of one workspace or stream from the repository and exposes them as search
 * results, filtered by name prefix and by creator. Compute wraps GetSnapshots in a progress
 * monitor. GetSnapshots sends the repository URL and workspace item id to the filesystem client,
 * then rebuilds resultCollection, keeping each DTO that passes ShouldIncludeSnapshot and wrapping
 * it in a SnapshotViewObject tied to workspaceWrapper. SearchEntries returns that same collection,
 * so anything bound to it sees each clear and add as it happens.
 */
using System;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.ui.resources;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.scm.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client.rest.parameters;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class SnapshotSearchData : ISearchInput
    {
        private string repositoryURL;
        private string id;
        /// <summary>
        /// Created once per instance and never replaced, so SearchEntries always hands out the
        /// collection that GetSnapshots clears and refills.
        /// </summary>
        private ObservableCollection<ISearchResultObject> resultCollection;
        private string workspaceID;
        private string prefix;
        /// <summary>
        /// Null or empty turns off the creator filter in ShouldIncludeSnapshot.
        /// </summary>
        private string ownerItemID;
        private WorkspaceWrapper workspaceWrapper;

        /// <summary>
        /// Builds its own WorkspaceWrapper from the id, name and stream flag, passing null for two
        /// of the wrapper's arguments; workspaceName and parentIsStream are kept only in that
        /// wrapper.
        /// </summary>
        public SnapshotSearchData(string id, string repositoryURL, string ownerItemID, string workspaceID, string workspaceName, string prefix, bool parentIsStream)
        {
            this.id = id;
            this.repositoryURL = repositoryURL;
            this.ownerItemID = ownerItemID;
            this.workspaceID = workspaceID;
            this.prefix = prefix;
            resultCollection = new ObservableCollection<ISearchResultObject>();
            workspaceWrapper = new WorkspaceWrapper(repositoryURL, workspaceID, workspaceName, null, null, parentIsStream);
        }

        /// <summary>
        /// This form has no owner filter, so snapshots from every creator pass.
        /// </summary>
        public SnapshotSearchData(string id, string prefix, WorkspaceWrapper workspaceWrapper)
        {
            this.id = id;
            this.prefix = prefix;
            this.repositoryURL = workspaceWrapper.RepositoryURL;
            this.ownerItemID = null;
            this.workspaceID = workspaceWrapper.ItemId;

            this.workspaceWrapper = workspaceWrapper;
            resultCollection = new ObservableCollection<ISearchResultObject>();
        }

        /// <summary>
        /// Returns the id given to the constructor, which serves as the description shown for this
        /// search.
        /// </summary>
        public string Description
        {
            get { return id; }
        }
        
        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        /// <summary>
        /// Of 60 units, 10 are logged up front and 50 go to the fetch. Cancellation is checked only
        /// after the fetch returns.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingSnapshots, 60);
            monitor.Worked(10);
            GetSnapshots(new SubProgressMonitor(monitor, 50));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private void GetSnapshots(IProgressMonitor monitor)
        {
            // The 50-unit sub-monitor from Compute is rescaled to 100 units here, and 80 of them
            // go to the server call; the other 20 are never reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingSnapshots, 100);
            try
            {
                ParmsWorkspace request = new ParmsWorkspace()
                {
                    repositoryUrl = repositoryURL,
                    workspaceItemId = workspaceID
                };
                
                // FSC Call
                com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO response = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetSnapshots(request, new SubProgressMonitor(monitor, 80));

                // The results are cleared only when a response with a snapshot list arrives, so a
                // null response leaves the previous entries in place.
                if (response != null && response.BaselineSets != null)
                {
                    resultCollection.Clear();
                    foreach (com.ibm.team.filesystem.rest.client.core.BaselineSetDTO dto in response.BaselineSets)
                    {
                        if (ShouldIncludeSnapshot(dto))
                        {
                            // Each result shares the one workspaceWrapper, and takes its Name and
                            // DateCreated from the DTO.
                            SnapshotViewObject result = new SnapshotViewObject(dto, workspaceWrapper, repositoryURL)
                                {
                                    Name = dto.Name,
                                    DateCreated = dto.CreationDate
                                };
                       
                            resultCollection.Add(result);
                        }
                    }
                }
                // The cancel check comes after the list is rebuilt, so a cancel noticed here finds
                // the new entries already in place.
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                // Done runs even when the request or the cancel check throws, so the sub-monitor
                // always finishes.
                monitor.Done();
            }
        }

        /// <summary>
        /// Both filters are optional, and a null or empty prefix or owner turns that filter off.
        /// The prefix match uses StartsWith(string), which compares by the current culture and is
        /// case-sensitive. A snapshot with a null name throws when a prefix is set.
        /// </summary>
        private bool ShouldIncludeSnapshot(com.ibm.team.filesystem.rest.client.core.BaselineSetDTO dto)
        {
            bool ret = true;
            if (!string.IsNullOrEmpty(prefix))
            {
                // For example, a prefix of "Rel" keeps "Release 1" but drops "rel 1" and
                // "Pre-Release".
                ret = dto.Name.StartsWith(prefix);
            }
            if (ret && !string.IsNullOrEmpty(ownerItemID))
            {
                // Equals is called on ownerItemID, so a snapshot with a null creator id fails the
                // match instead of throwing.
                ret = ownerItemID.Equals(dto.CreatorContributorItemId);
            }
            return ret;
        }
    }
}
