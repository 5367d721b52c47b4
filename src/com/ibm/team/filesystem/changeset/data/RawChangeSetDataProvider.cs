/*
 * Holds the inputs of one change set explorer session (input UUID, repository URL, incoming flag,
 * open mode, workspace and context ids) and fetches DTOs for that input from the server through
 * ChangeSetExplorerUtil and ScmClient. Each fetch method gives its progress monitor a budget of
 * 110 units and calls Done in a finally block, so the monitor is closed even when the request
 * throws. Structural and component changes are kept in dictionaries keyed by component id and
 * replaced on every fetch. Baseline names are fetched once per component and then served from a
 * cache. DisposeData drops the cached DTOs and the input UUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changeset.data
{
    /// <summary>
    /// Global data provider for ChangeSetE explorer . Stores different DTO's obtained from
    /// other APIs.
    /// </summary>
    public class RawChangeSetDataProvider
    {
        /// <summary>
        /// Temporary class to store id and name.
        /// </summary>
        public class BaselineIdName
        {
            /// <summary>
            /// Numeric id taken from BaselineDTO.Id; it differs from the baseline item id string
            /// that GetBaselineIdName uses as the dictionary key.
            /// </summary>
            public int baselineId { get; private set; }
            public string baselineName { get; private set; }
            public BaselineIdName(int id, String name)
            {
                baselineId = id;
                baselineName = name;
            }
        }

        /// <summary>
        /// Sent with every component, change set and baseline query for this input; DisposeData
        /// sets it to null.
        /// </summary>
        string inputUUID;
        /// <summary>
        /// Last result of GetComponents; stays null until that method runs.
        /// </summary>
        CESyncDTO components;
        bool isIncoming;
        /// <summary>
        /// In Compare mode, a non-empty value restricts ShouldIncludeComponent to this one
        /// component.
        /// </summary>
        readonly string compareComponentID;
        public String RepositoryURL { get; private set; }
        public ChangeSetConfigInput.OpenMode OpenMode { get; private set; }
        public String OnlyInGroupNameA { get; private set; }
        public String OnlyInGroupNameB { get; private set; }
        public string WorkspaceAItemId { get; private set; }
        public string WorkspaceBItemId { get; private set; }
        /// <summary>
        /// Filled lazily from ContextID by GetWorksapceStreamContext when it was not supplied and
        /// the context type is "workspace".
        /// </summary>
        private string WorkspaceStreamContextID { get; set; }
        public bool HasUnresolvedPaths { get; set; }
        public string ContextID { get; set; }
        public string ContextIDType { get; set; }
        public string CurrentWorkingCFA { get; private set; }
        /// <summary>
        /// Keyed by component id; each GetStructuralChanges call replaces the entry for its
        /// component.
        /// </summary>
        private IDictionary<string, ChangeSetSyncDTO> structuralChanges = new Dictionary<string, ChangeSetSyncDTO>();
        private IDictionary<string, CEComponentSyncDTO> componentChanges = new Dictionary<string, CEComponentSyncDTO>();

        /// <summary>
        /// Component id maps to baseline item id, which maps to id/name; a component can map to
        /// null when the server returned no baselines, and that null makes the next lookup query
        /// the server again.
        /// </summary>
        private IDictionary<string, IDictionary<string, BaselineIdName>> componentBaselines = new Dictionary<string, IDictionary<string, BaselineIdName>>();

        public RawChangeSetDataProvider(string compareComponentID, string inputUUID, string repositoryURL, bool isIncoming,
            ChangeSetConfigInput.OpenMode openMode, String workspaceAItemId, String workspaceBItemId,
            String onlyInGroupNameA, String onlyInGroupNameB, String contextID, String contextIDType, String workspaceStreamContextID)
        {
            // Captured once at construction, so a later change of the working CFA is not reflected
            // here.
            CurrentWorkingCFA = Util.GetCFA(null, true);
            this.compareComponentID = compareComponentID;
            this.inputUUID = inputUUID;
            this.isIncoming = isIncoming;
            this.components = null;
            RepositoryURL = repositoryURL;
            OpenMode = openMode;
            WorkspaceAItemId = workspaceAItemId;
            WorkspaceBItemId = workspaceBItemId;
            OnlyInGroupNameA = onlyInGroupNameA;
            OnlyInGroupNameB = onlyInGroupNameB;
            ContextID = contextID;
            // A context type is kept only when a context id is present; for example an empty
            // ContextID with type "workspace" stores a null type, so GetWorksapceStreamContext
            // will not adopt the context.
            ContextIDType = string.IsNullOrEmpty(ContextID) ? null : contextIDType;
            WorkspaceStreamContextID = workspaceStreamContextID;
            HasUnresolvedPaths = false;
        }

        /// <summary>
        /// Reading this property can assign WorkspaceStreamContextID as a side effect, because it
        /// calls the lazy getter first.
        /// </summary>
        public bool HasWorksapceStreamContext
        {
            get
            {
                GetWorksapceStreamContext();
                return !string.IsNullOrEmpty(WorkspaceStreamContextID);
            }
        }

        public String GetWorksapceStreamContext()
        {
            // The context is adopted only when no explicit stream context was given and the type
            // is exactly "workspace"; for example ContextID "X" with type "workspace" returns "X",
            // while any other type leaves the value null.
            if (string.IsNullOrEmpty(WorkspaceStreamContextID) && "workspace".Equals(ContextIDType))
            {
                WorkspaceStreamContextID = ContextID;
            }
            return WorkspaceStreamContextID;
        }

        /// <summary>
        /// Returns a map from component item id to name; every failure is caught and only traced,
        /// so callers get whatever was collected, possibly an empty map, and must allow for missing
        /// names.
        /// </summary>
        public IDictionary<string, string> GetComponentNames(IProgressMonitor monitor, string[] compItemIds)
        {
            IDictionary<string, string> printSetMap = new Dictionary<string, string>(1);
            try
            {
                // The 110 units are split as 10 for the repository lookup and 100 for the
                // component query.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingComponents, 110);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(RepositoryURL);
                // A repository URL that the client does not know raises
                // UnknownRepositoryException, which the catch below turns into an empty result.
                if (repo == null)
                {
                    throw new UnknownRepositoryException(RepositoryURL, TeamPlatform.GetTeamRepositoryClient()
                        .GetTeamRepositories());
                }
                monitor.Worked(10);
                ScmComponent2List comps = ScmClient.DefaultInstance.GetComponentsByIds(repo, compItemIds, new SubProgressMonitor(monitor, 100));
                if (comps != null && comps.Components != null)
                {
                    foreach (ScmComponent2 comp in comps.Components)
                    {
                        // If an item id appears twice, the later name overwrites the earlier one.
                        printSetMap[comp.ItemId] = comp.Name;
                    }
                }
                monitor.Worked(100);
            }
            catch (Exception)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error fetching components, components names will not be displayed in CE");
            }
            finally
            {
                // Runs on both success and failure, so the caller's monitor is always closed.
                monitor.Done();
            }
            return printSetMap;
        }

        /// <summary>
        /// Afterwards the dictionaries and the UUID are null, while the readonly compare component
        /// id and the public properties keep their values.
        /// </summary>
        public void DisposeData()
        {
            inputUUID = null;
            components = null;
            structuralChanges = null;
            componentChanges = null;
            componentBaselines = null;
        }

        /// <summary>
        /// Whether the explored elements are for an incoming/outgoing configurations/selections.
        /// </summary>
        public bool IsIncoming
        {
            get
            {
                return isIncoming;
            }
            set
            {
                isIncoming = value;
            }
        }

        public string InputUUID
        {
            get
            {
                return this.inputUUID;
            }
        }

        public string CompareComponentID
        {
            get
            {
                return this.compareComponentID;
            }
        }

        /// <summary>
        /// Outside Compare mode, or with no compare component set, every component is included;
        /// otherwise only an ordinal string match on the component id passes.
        /// </summary>
        public bool ShouldIncludeComponent(string componentID)
        {
            if (this.OpenMode != ChangeSetConfigInput.OpenMode.Compare || string.IsNullOrEmpty(compareComponentID))
            {
                return true;
            }
            return compareComponentID.Equals(componentID);
        }

        /// <summary>
        /// This would fetch all the components available for the UUID
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public CESyncDTO GetComponents(IProgressMonitor monitor)
        {
            // Stores the result in the components field before returning it; exceptions propagate
            // to the caller after the monitor is closed.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingComponents, 110);
            try
            {
                components = ChangeSetExplorerUtil.GetComponent(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), inputUUID, isIncoming, new SubProgressMonitor(monitor, 100));                
            }
            finally
            {
                monitor.Done();
            }
            return components;
        }        

        public ChangeSetSyncDTO GetStructuralChanges(string componentID, ParmsResolveChangeSet settings, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 110);
            try
            {
                // Overwrites any earlier entry for this component; if the fetch throws, the old
                // entry stays and the return below is not reached.
                structuralChanges[componentID] = ChangeSetExplorerUtil.GetStructuralChanges(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), inputUUID, isIncoming, componentID, settings, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
            return structuralChanges[componentID];
        }

        public CEComponentSyncDTO GetChangedComponent(string componentID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 110);
            try
            {
                // Same caching pattern as GetStructuralChanges: the entry is replaced and then
                // read back for the return value.
                componentChanges[componentID] = ChangeSetExplorerUtil.GetChangedComponent(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), inputUUID, isIncoming, componentID, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
            return componentChanges[componentID];
        }        

        /// <summary>
        /// Get one change sets for the UUID , having the given change set UUID
        /// </summary>
        /// <param name="changesetID"></param>
        /// <param name="includeChanges"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public ChangeSetSyncDTO GetChangeSet(string changesetID, string contextID, string contextType, bool includeChanges, IProgressMonitor monitor)
        {
            // Wraps the single id in a one-element array so the batched lookup can be reused.
            string[] changesetIDs = { changesetID };

            ChangeSetSyncDTO[] changesets = this.GetChangeSets(changesetIDs, contextID, contextType, includeChanges, monitor);
            if (changesets == null)
            {
                return null;
            }
            return changesets[0];
        }
        /// <summary>
        /// Get set of change sets for the given UUID, having the given change set UUID
        /// </summary>
        /// <param name="changesetIDs"></param>
        /// <param name="includeChanges"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public ChangeSetSyncDTO[] GetChangeSets(string[] changesetIDs, string contextID, string contextType, bool includeChanges, IProgressMonitor monitor)
        {
            // Linked change sets are not requested in this overload.
            return GetChangeSets(changesetIDs, contextID, contextType, includeChanges, false, monitor);
        }
        /// <summary>
        /// Get set of change sets for the given UUID, having the given change set UUID
        /// </summary>
        /// <param name="changesetIDs"></param>
        /// <param name="includeChanges"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public ChangeSetSyncDTO[] GetChangeSets(string[] changesetIDs, string contextID, string contextType, bool includeChanges, bool includeLinked, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 110);
            List<ChangeSetSyncDTO> changeSets = new List<ChangeSetSyncDTO>();
            // Ids are sent in batches of at most 50 per request.
            int changeSetSearchSize = 50;
            List<List<string>> csIdsList = Util.GetSmallLists(new List<string>(changesetIDs), changeSetSearchSize);
            try
            {
                IFilesystemRestClient client =
                    ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10));

                // Per-batch progress share, found by integer division: 3 batches give 50/3 = 16
                // units each. Math.Max prevents division by zero when there are no ids.
                int monitorLimit = changeSetSearchSize/Math.Max(csIdsList.Count,1);                

                foreach (List<string> csIds in csIdsList)
                {
                    ParmsGetChangeSets parms = new ParmsGetChangeSets
                    {
                        changeSetItemIds = csIds.ToArray(),
                        repositoryUrl = RepositoryURL,
                        settings = new ParmsResolveChangeSet
                    {
                        context = null,
                        includeChanges = includeChanges,
                        includeFoldersInChangeLists = false
                    },
                        includeLinked = includeLinked
                    };
                    // Context is attached only when contextID is not null; an empty string still
                    // produces a context object.
                    if (contextID != null)
                    {
                        parms.settings.context = new ParmsContext
                        {
                            repositoryUrl = RepositoryURL,
                            itemId = contextID,
                            type = contextType
                        };
                    }
                    // Results from each batch are appended in batch order, so the returned array
                    // follows the order of the input batches.
                    changeSets.AddRange(ChangeSetExplorerUtil.GetChangeSets(client, parms,
                        new SubProgressMonitor(monitor, monitorLimit)));
                    monitor.Worked(monitorLimit);

                }
            }
            finally
            {
                monitor.Done();
            }
            return changeSets.ToArray();
        }

        /// <summary>
        /// This will fetch the baseline changes for the baseline specified by baselineID
        /// </summary>
        /// <param name="baselineID"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public CEBaselineSyncDTO GetBaselines(string baselineID, IProgressMonitor monitor)
        {
            // Uses the session's incoming flag and input UUID; the result is not cached.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingBaselines, 110);
            try
            {
                ParmsGetBaselineChangesCE parms = new ParmsGetBaselineChangesCE
                {
                    baselineItemId = baselineID,
                    incoming = IsIncoming,
                    inputId = this.InputUUID
                };
                return ChangeSetExplorerUtil.GetBaselines(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)),
                    parms, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Return an id and name for the given baseline id
        /// </summary>
        /// <param name="componentID"></param>
        /// <param name="baselineId"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public BaselineIdName GetBaselineIdName(string componentID, string baselineId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingBaselines, 110);
            try
            {
                BaselineIdName idName = null;
                IDictionary<string, BaselineIdName> baselines = null;
                // Looks in the per-component cache first, so the server is queried only when
                // nothing usable is stored.
                componentBaselines.TryGetValue(componentID, out baselines);
                if (baselines == null)
                {
                    ParmsGetBaselines parms = new ParmsGetBaselines
                    {
                        componentItemId = componentID,
                        repositoryUrl = this.RepositoryURL
                    };
                    GetBaselinesDTO baselinesdto = ChangeSetExplorerUtil.GetBaselines(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)),
                    parms, new SubProgressMonitor(monitor, 100));
                    // When the DTO or its baseline list is null, baselines stays null and null is
                    // cached, so the next call queries again.
                    if (baselinesdto != null && baselinesdto.BaselinesInRepository != null)
                    {
                        baselines = new Dictionary<string, BaselineIdName>();
                        foreach (BaselineDTO baselinedto in baselinesdto.BaselinesInRepository)
                        {
                            idName = new BaselineIdName(baselinedto.Id, baselinedto.Name);
                            // Keyed by baseline item id; duplicate item ids keep the last entry.
                            baselines[baselinedto.ItemId] = idName;
                        }
                        // TryGetValue resets idName to null when the id is absent, so the last
                        // name built in the loop is never returned by mistake.
                        baselines.TryGetValue(baselineId, out idName);
                    }
                    componentBaselines[componentID] = baselines;
                }
                else
                {
                    // Cached path: no server request is made, and the monitor is simply closed.
                    baselines.TryGetValue(baselineId, out idName);
                }
                return idName;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
