/*
 * Caches the editor layout data for work items, filled from a repository server: tab and header
 * presentations per work item or per project area and type, plus link types, approval types and
 * states, timelines, scripts, quick-information arrays and attribute null values. The Fetch and
 * Retrieve methods call WorkItemClient.DefaultInstance, convert the returned DTOs into
 * DetailsAttribute objects through GetAttributeWithProperties,
 * GetAttributeForNonAttributePresentation and AssignProperties, and store them in nested
 * dictionaries. The Get methods read those dictionaries and return null on a miss, so a fetch
 * usually has to come before a read. Many reads and writes take one static lock shared by every
 * instance. A project-area refresh event, subscribed in the constructor, drops cached entries so
 * that later fetches go back to the server. Timelines and the extended rich-text flag are fetched
 * through an OperationRunner and stored or delivered by completion delegates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.tpt.rest.items;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.resources;
using j = com.ibm.team.workitem.query.rest.dto;


namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// Every cache is an instance field and only the lock is static. Derived classes get the
    /// protected constructor and the two protected DTO-to-attribute converters. Everything else is
    /// public or private and works on the maps declared below.
    /// </summary>
    public class AbstractWorkItemEditorPresentation
    {
        /// <summary>
        /// The callback type for GetIsExtendedRichTextEnabled. It is called from the runner's
        /// completion delegate with the result the runner reports, and never directly by the method
        /// that starts the operation.
        /// </summary>
        public delegate void ExtendedRichTextEnabler(bool enable);

        /// <summary>
        /// The lock is static, so it is shared by every instance and serializes cache access across
        /// all presentations.
        /// </summary>
        private static readonly object LockObject = new Object();

        /// <summary>
        /// Keyed by repository URI and then by work item item id. Holds the non-header tabs built
        /// from the editor presentation.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<EditorTabPresentationAttribute>>> workItemPresentationMap;
        /// <summary>
        /// Keyed by repository URI and then by work item item id. Holds only the "internalHeader"
        /// page.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EditorTabPresentationAttribute>> workItemEditorTabFieldsDisplayMap;
        /// <summary>
        /// Keyed by project-area item id and then by link type id. It holds the link types whose
        /// IsSource is true, that have no service providers and that the user can write. An entry
        /// exists only after FetchWorkItemLinkHeaderInformation has run for that area.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EditorLinksDataFields>> SourceLinkTypesForprojectArea;
        /// <summary>
        /// Same keys as the source map. It holds the link types whose IsSource is false, that have
        /// no service providers and that the user can write. The link fetch adds the source, target
        /// and OSLC entries for a project area together.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EditorLinksDataFields>> TargetLinkTypesForprojectArea;
        /// <summary>
        /// Same keys as the source map. It holds every link type with at least one service
        /// provider, whatever its direction and whether the user can write it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EditorLinksDataFields>> OslcLinkTypesForprojectArea;
        /// <summary>
        /// Keyed by project-area item id and then by type id. Holds the same data as the
        /// per-work-item maps above.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<EditorTabPresentationAttribute>>> projectAreaToOverviewPresentationMap;
        /// <summary>
        /// Keyed by project-area item id and then by type id. It holds the "internalHeader" page
        /// for that type, and an entry is written only when that page had at least one section.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EditorTabPresentationAttribute>> projectAreaToEditorTabFieldsDisplayMap;
        /// <summary>
        /// Keyed by project-area item id and then by approval state id. It is filled together with
        /// the approval type map by FetchWorkItemApprovalHeaderInformation.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, ApprovalState>> projectAreaToApprovalsStateMap;
        /// <summary>
        /// Keyed by project-area item id and then by approval type id. The state map above and this
        /// map are removed and rebuilt in the same locked block.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, ApprovalType>> projectAreaToApprovalsTypeMap;
        /// <summary>
        /// Keyed by project-area item id. Only FetchWorkItemTimeLinesCompleted writes to it, and
        /// only lists whose entries all have a non-null ItemId.
        /// </summary>
        private readonly Dictionary<string, List<UIItemDTO>> projectAreaToTimeLinesMap;
        /// <summary>
        /// Holds one script string per project-area item id. The first stored value stays until a
        /// project-area refresh removes it.
        /// </summary>
        private readonly Dictionary<string, string> projectAreaToScriptsMap;
        /// <summary>
        /// Keyed by project-area item id and then by change id.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, QuickInformationDTO[]>> projectAreaToQuickInfoPresentationMap;
        /// <summary>
        /// Keyed by project-area item id and then by attribute id. It keeps the whole AttributeDTO
        /// so that GetAttributeNullValue can read its NullValue field.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, j.AttributeDTO>> projectAreaToAttributeNullvalueMap;
        /// <summary>
        /// Keyed by repository id rather than URI. Entries are never removed here, so the setting
        /// is fetched once per repository id.
        /// </summary>
        private readonly Dictionary<string, bool> repositoryToExtendedRichTextMap;

        /// <summary>
        /// The constructor is protected, so instances come from subclasses. Each instance starts
        /// with empty caches and attaches its own refresh handler to the process event mediator.
        /// </summary>
        protected AbstractWorkItemEditorPresentation()
        {
            // Every map is readonly and is assigned only here, so none of them is null once the
            // constructor has finished.
            workItemEditorTabFieldsDisplayMap = new Dictionary<string, Dictionary<string, EditorTabPresentationAttribute>>();
            SourceLinkTypesForprojectArea = new Dictionary<string, Dictionary<string, EditorLinksDataFields>>();
            TargetLinkTypesForprojectArea = new Dictionary<string, Dictionary<string, EditorLinksDataFields>>();
            OslcLinkTypesForprojectArea = new Dictionary<string, Dictionary<string, EditorLinksDataFields>>();
            projectAreaToOverviewPresentationMap = new Dictionary<string, Dictionary<string, List<EditorTabPresentationAttribute>>>();
            projectAreaToEditorTabFieldsDisplayMap = new Dictionary<string, Dictionary<string, EditorTabPresentationAttribute>>();
            projectAreaToApprovalsStateMap = new Dictionary<string, Dictionary<string, ApprovalState>>();
            projectAreaToApprovalsTypeMap = new Dictionary<string, Dictionary<string, ApprovalType>>();
            workItemPresentationMap = new Dictionary<string, Dictionary<string, List<EditorTabPresentationAttribute>>>();
            projectAreaToTimeLinesMap = new Dictionary<string, List<UIItemDTO>>();
            projectAreaToScriptsMap = new Dictionary<string, string>();
            // The refresh handler is attached for the lifetime of the event source. Cached data
            // for refreshed project areas is dropped there.
            ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed += new System.EventHandler<ProjectAreaOperationEventArgs>(DefaultInstanceProjectAreasRefreshed);
            projectAreaToQuickInfoPresentationMap = new Dictionary<string, Dictionary<string, QuickInformationDTO[]>>();
            projectAreaToAttributeNullvalueMap = new Dictionary<string, Dictionary<string, j.AttributeDTO>>();
            repositoryToExtendedRichTextMap = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Looks up the tab list by the repository's RepositoryURI and the work item item id. The
        /// fetch stores it under wrapper.RepositoryURL, so a lookup hits only when those two
        /// strings are equal. Null means no fetch has stored a result for this work item, or a
        /// refresh has cleared it. An empty list means a fetch ran but no non-header page had
        /// sections.
        /// </summary>
        public List<EditorTabPresentationAttribute> GetEditorTabsPresentationFields(string itemId, ITeamRepository repository)
        {
            lock (LockObject)
            {
                // Throws when repository or its ConnectionInfo is null. Dictionary lookups also
                // throw on a null key, so a null itemId that reaches the inner ContainsKey throws
                // as well.
                if (workItemPresentationMap.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                {
                    Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenRepo = workItemPresentationMap[repository.ConnectionInfo.RepositoryURI];
                    if (editorTabsMapForGivenRepo.ContainsKey(itemId))
                    {
                        // Returns the cached list itself, not a copy. A change the caller makes to
                        // it is seen by every later caller until the entry is replaced.
                        return editorTabsMapForGivenRepo[itemId];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the attribute tree has not been fetched for this project area, or when
        /// the id is unknown.
        /// </summary>
        public object GetAttributeNullValue(string id, ProjectAreaWorkingCopy projectArea)
        {
            lock (LockObject)
            {
                // The outer key is the same project-area item id that
                // RetrieveNullValueDetailsFromServer writes. Dereferencing projectArea.DTO means a
                // null projectArea throws here rather than returning null.
                if (projectAreaToAttributeNullvalueMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    Dictionary<string, j.AttributeDTO> AttributeDTOs = projectAreaToAttributeNullvalueMap[projectArea.DTO.ItemId];
                    if (AttributeDTOs.ContainsKey(id))
                    {
                        // The stored NullValue may itself be null, so a null result cannot tell an
                        // unknown id from an attribute whose null value is null.
                        return AttributeDTOs[id].NullValue;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the "internalHeader" page stored for this work item, using the same URI and item
        /// id keys as the tab list lookup. The result is null when no fetch has run, when the
        /// header page had no sections, or when a refresh has cleared the per-work-item maps.
        /// </summary>
        public EditorTabPresentationAttribute GetEditorHeaderTabPresentationFields(string itemId, ITeamRepository repository)
        {
            lock (LockObject)
            {
                // The header map is checked on its own. The header and the tab list for one work
                // item can therefore be present or missing independently of each other.
                if (workItemEditorTabFieldsDisplayMap.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                {
                    Dictionary<string, EditorTabPresentationAttribute> editorTabsMapForGivenRepo = workItemEditorTabFieldsDisplayMap[repository.ConnectionInfo.RepositoryURI];
                    if (editorTabsMapForGivenRepo.ContainsKey(itemId))
                    {
                        return editorTabsMapForGivenRepo[itemId];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The project-area counterpart of the per-work-item lookup. It reads the tab list that the
        /// project-area overload of FetchEditorPresentationDetailsFromServer stored for typeId.
        /// </summary>
        public List<EditorTabPresentationAttribute> GetEditorTabsPresentationFields(ProjectAreaWorkingCopy projectArea, string typeId)
        {
            lock (LockObject)
            {
                // A null typeId throws in the inner ContainsKey once the project area is found,
                // while a missing project area simply gives null.
                if (projectAreaToOverviewPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenProjectArea = projectAreaToOverviewPresentationMap[projectArea.DTO.ItemId];
                    if (editorTabsMapForGivenProjectArea.ContainsKey(typeId))
                    {
                        return editorTabsMapForGivenProjectArea[typeId];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the "internalHeader" page cached for this project area and typeId. A refetch
        /// that finds no header sections keeps the previously stored header here.
        /// </summary>
        public EditorTabPresentationAttribute GetEditorHeaderTabPresentationFields(ProjectAreaWorkingCopy projectArea, string typeId)
        {
            lock (LockObject)
            {
                // Keyed by projectArea.DTO.ItemId, the same key the refresh handler removes for
                // each refreshed area.
                if (projectAreaToEditorTabFieldsDisplayMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    Dictionary<string, EditorTabPresentationAttribute> editorTabsMapForGivenProjectArea = projectAreaToEditorTabFieldsDisplayMap[projectArea.DTO.ItemId];
                    if (editorTabsMapForGivenProjectArea.ContainsKey(typeId))
                    {
                        return editorTabsMapForGivenProjectArea[typeId];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the script stored for the project area's item id. The result is null when
        /// nothing has been stored yet or when a refresh has removed it.
        /// </summary>
        public string GetScriptsForProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // Checks the key before indexing. A plain indexer read of a missing key would throw
            // KeyNotFoundException instead of giving null.
            if (projectAreaToScriptsMap != null && projectAreaToScriptsMap.ContainsKey(projectArea.DTO.ItemId))
            {
                return projectAreaToScriptsMap[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// An existing script for the project area is never replaced. The first stored value stays
        /// until a project-area refresh removes it.
        /// </summary>
        public void AddToScriptsForProjectAreaMap(ProjectAreaWorkingCopy projectArea, string scriptString) {
            // A null scriptString is also stored. The key then exists, so it blocks later adds
            // just as a real script would.
            if (projectAreaToScriptsMap != null && !projectAreaToScriptsMap.ContainsKey(projectArea.DTO.ItemId))
            {
                projectAreaToScriptsMap.Add(projectArea.DTO.ItemId, scriptString);
            }
        }

        /// <summary>
        /// Example: a first call with isRefreshTrue false finds no entry, starts a fetch and
        /// returns null. Once the fetch completes, a second call with false returns the stored
        /// list. A call with true removes that entry, starts another fetch and returns null again.
        /// </summary>
        public List<UIItemDTO> FetchWorkItemTimeLinesInformation(ProjectAreaWorkingCopy projectArea, bool isRefreshTrue)
        {
            lock (LockObject)
            {
                // A cached timeline list is returned only when no refresh is asked for. A refresh
                // first drops the entry so readers see no data until the background fetch
                // completes.
                if (!isRefreshTrue && projectAreaToTimeLinesMap != null && projectAreaToTimeLinesMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    // Returns the cached list instance, not a copy, and no fetch is started in
                    // this case.
                    return projectAreaToTimeLinesMap[projectArea.DTO.ItemId];
                }
                else
                {
                    // The lock is released before the fetch is started, so the completion handler,
                    // which takes the same lock, can run without waiting on this call.
                    if (projectAreaToTimeLinesMap != null && projectAreaToTimeLinesMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToTimeLinesMap.Remove(projectArea.DTO.ItemId);
                    }
                }
            }
            // The timeline fetch is asynchronous and its completion handler fills the cache. This
            // call therefore always returns null after starting a fetch, and the data only becomes
            // available on a later call with isRefreshTrue false.
            FetchWorkItemTimeLinesInformation(projectArea);
            // Callers that need the data must call again later with isRefreshTrue false. Null here
            // does not mean the project area has no timelines.
            return null;
        }

        /// <summary>
        /// Runs on the calling thread and returns only after the link types are cached or found
        /// cached. The three link getters call it with a null monitor. If the client call throws,
        /// the entries removed below stay removed and the exception leaves the lock, so the getters
        /// then return null.
        /// </summary>
        public void FetchWorkItemLinkHeaderInformation(ProjectAreaWorkingCopy projectArea, bool isRefresh, IProgressMonitor monitor)
        {
            // A null project area stores nothing, and the getters then return null for it too.
            if(projectArea == null){
                return;
            }

            // The whole method body, including the server call and every icon lookup, runs inside
            // this lock.
            lock(LockObject){
                // The link cache counts as valid only when both the source and target maps hold
                // this project area. The OSLC map is not checked, but all three are always filled
                // together below.
                if ((!isRefresh && SourceLinkTypesForprojectArea != null && SourceLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId) && TargetLinkTypesForprojectArea != null && TargetLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))){
                    return;
                }else{
                    if(SourceLinkTypesForprojectArea != null && SourceLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId)){
                        SourceLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                    }
                    if(TargetLinkTypesForprojectArea != null && TargetLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId)){
                        TargetLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                    }
                    if(OslcLinkTypesForprojectArea != null && OslcLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId)){
                        OslcLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                    }
                }
                // The server request is made while the static lock is held, so link lookups for
                // all project areas are serialized behind it.
                LinkTypeDTO[] linkTypeDTOs = WorkItemClient.DefaultInstance.GetLinkTypesForProject(projectArea, monitor);

                // The maps are filled locally and stored only at the end, so the shared
                // dictionaries never hold a partly filled link map for this area.
                Dictionary<string, EditorLinksDataFields> SourceLinkTypesInfos = new Dictionary<string, EditorLinksDataFields>();
                Dictionary<string, EditorLinksDataFields> TargetLinkTypesInfos = new Dictionary<string, EditorLinksDataFields>();
                Dictionary<string, EditorLinksDataFields> OslcLinkTypesInfos = new Dictionary<string, EditorLinksDataFields>();

                // The three per-project-area maps are added together in one branch, which keeps
                // the source, target and OSLC caches in step.
                if (SourceLinkTypesForprojectArea != null && TargetLinkTypesForprojectArea != null && OslcLinkTypesForprojectArea != null){
                    // A null or empty response skips the loop, and the three empty maps are still
                    // stored below.
                    if (linkTypeDTOs != null && linkTypeDTOs.Length > 0){
                        foreach(LinkTypeDTO linkTypeDTO in linkTypeDTOs){
                            // Link types without a display name are left out of every map.
                            if(!String.IsNullOrEmpty(linkTypeDTO.DisplayName)){
                                // A new EditorLinksDataFields object is created for each link type
                                // that is kept. No instance is shared between maps.
                                EditorLinksDataFields linkData = new EditorLinksDataFields();
                                linkData.Id = linkTypeDTO.Id;
                                // The null-or-empty test above uses the untrimmed name. A name
                                // made only of spaces passes that test and is stored here as an
                                // empty string.
                                linkData.DisplayName = linkTypeDTO.DisplayName.Trim();
                                // There is one image lookup per kept link type, made while the
                                // lock is held. Each lookup receives the icon URL, the project
                                // area's parent and the monitor.
                                Uri imageLocation = ImageLocationFetcher.GetImageLocation(linkTypeDTO.IconUrl, projectArea.Parent, monitor);
                                linkData.IconUrl = imageLocation;
                                linkData.IsSingleValued = linkTypeDTO.IsSingleValued;
                                linkData.IsSource = linkTypeDTO.IsSource;
                                linkData.IsSymmetric = linkTypeDTO.IsSymmetric;
                                linkData.IsUserDeleteable = linkTypeDTO.IsUserDeleteable;
                                linkData.IsUserWriteable = linkTypeDTO.IsUserWriteable;
                                linkData.ItemType = linkTypeDTO.ItemType;
                                // Only type metadata is cached. The link data list is left null
                                // for every entry.
                                linkData.LinkDataList = null;
                                // A link type with service providers goes only into the OSLC map,
                                // and user-writeability is not required for that. All other link
                                // types are split by IsSource, and only those the user can write
                                // are kept.
                                if(linkTypeDTO.CalmServiceProviders != null && linkTypeDTO.CalmServiceProviders.Length > 0) {
                                    // The providers are copied into a new list. A later change to
                                    // the DTO's array does not alter the cached list, although the
                                    // provider objects themselves are shared.
                                    linkData.CalmServiceProviders = new List<ServiceProviderDTO>();
                                    foreach(ServiceProviderDTO spdto in linkTypeDTO.CalmServiceProviders) {
                                        linkData.CalmServiceProviders.Add(spdto);
                                    }
                                    // When the server returns duplicate ids, the first one wins
                                    // and later ones are ignored. The same applies to the source
                                    // and target maps below.
                                    if(!OslcLinkTypesInfos.ContainsKey(linkTypeDTO.Id)) {
                                        OslcLinkTypesInfos.Add(linkTypeDTO.Id, linkData);
                                    }
                                }else{
                                    // The provider list is set to null for every non-OSLC entry,
                                    // so callers can test it to tell the two kinds apart.
                                    linkData.CalmServiceProviders = null;
                                    // Example: a writeable type with IsSource true goes to the
                                    // source map. The same type with IsUserWriteable false is
                                    // dropped entirely. A writeable type with IsSource false goes
                                    // to the target map.
                                    if (linkData.IsSource)
                                    {
                                        //Adding only editable links
                                        if (!SourceLinkTypesInfos.ContainsKey(linkTypeDTO.Id) && linkData.IsUserWriteable)
                                        {
                                            SourceLinkTypesInfos.Add(linkTypeDTO.Id, linkData);
                                        }
                                    }
                                    else if (!TargetLinkTypesInfos.ContainsKey(linkTypeDTO.Id) && linkData.IsUserWriteable)
                                    {
                                        TargetLinkTypesInfos.Add(linkTypeDTO.Id, linkData);
                                    }
                                }
                            }
                        }
                    }
                    // Add cannot collide here because any existing entry was removed under the
                    // same lock above. An empty server response still stores empty maps, which
                    // marks the project area as fetched.
                    SourceLinkTypesForprojectArea.Add(projectArea.DTO.ItemId, SourceLinkTypesInfos);
                    // The target and OSLC entries are added right after the source entry in the
                    // same branch. A project area found in the source map is therefore also in the
                    // other two.
                    TargetLinkTypesForprojectArea.Add(projectArea.DTO.ItemId, TargetLinkTypesInfos);
                    OslcLinkTypesForprojectArea.Add(projectArea.DTO.ItemId, OslcLinkTypesInfos);
                }
            }
        }

        /// <summary>
        /// isCachetrue true reuses cached link types. false forces a refetch from the server. This
        /// method returns null for a null project area or when nothing could be stored.
        /// </summary>
        public Dictionary<string, EditorLinksDataFields> GetLinkSourceTypesHeaderInformation(ProjectAreaWorkingCopy projectArea, bool isCachetrue)
        {
            // Both branches pass a null monitor, so no progress is reported, and the calling
            // thread waits for any server call. A refetch from this getter also rebuilds the
            // target and OSLC maps for the area.
            if (isCachetrue)
            {
                FetchWorkItemLinkHeaderInformation(projectArea, false, null);
            }
            else
            {
                FetchWorkItemLinkHeaderInformation(projectArea, true, null);
            }
            // Read after the fetch has released the lock. The returned dictionary is the cached
            // instance, so a caller's change to it affects every later reader.
            if (projectArea != null && SourceLinkTypesForprojectArea != null && SourceLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
            {
                return SourceLinkTypesForprojectArea[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// Follows the same flow as the source getter but returns the target map. It can return
        /// null for the same reasons, including a null project area or a failed fetch.
        /// </summary>
        public Dictionary<string, EditorLinksDataFields> GetLinkTargetTypesHeaderInformation(ProjectAreaWorkingCopy projectArea, bool isCachetrue)
        {
            // isCachetrue true keeps any cached entry. false removes and rebuilds all three link
            // maps for the area before reading the target map.
            if (isCachetrue)
            {
                FetchWorkItemLinkHeaderInformation(projectArea, false, null);
            }
            else
            {
                FetchWorkItemLinkHeaderInformation(projectArea, true, null);
            }
            // The null projectArea check comes after the fetch, which already returns early for
            // null. Both paths therefore end in a null result.
            if (projectArea != null && TargetLinkTypesForprojectArea != null && TargetLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
            {
                return TargetLinkTypesForprojectArea[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// The OSLC map holds the link types that carry service providers.
        /// </summary>
        public Dictionary<string, EditorLinksDataFields> GetAddRelatedTypesInformation(ProjectAreaWorkingCopy projectArea, bool isCachetrue)
        {
            // A refetch here rebuilds the source and target maps as well, because they all come
            // from one server call.
            if (isCachetrue)
            {
                FetchWorkItemLinkHeaderInformation(projectArea, false, null);
            }
            else
            {
                FetchWorkItemLinkHeaderInformation(projectArea, true, null);
            }
            // An empty dictionary, rather than null, means the area was fetched but none of its
            // link types has service providers.
            if (projectArea != null && OslcLinkTypesForprojectArea != null && OslcLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
            {
                return OslcLinkTypesForprojectArea[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// Runs on the calling thread. Both server calls and all icon lookups happen under
        /// LockObject, so other cache readers that take the lock wait until they finish.
        /// </summary>
        public void FetchWorkItemApprovalHeaderInformation(ProjectAreaWorkingCopy projectArea, bool isRefreshTrue, IProgressMonitor monitor)
        {

            // A null project area stores nothing, so both approval getters return null for it.
            if (projectArea == null)
            {
                return;
            }
            // The whole check, removal, fetch and store sequence runs inside this one lock.
            lock (LockObject)
            {
                // Cached approvals are used only when both the state and type maps hold this
                // project area.
                if ((!isRefreshTrue && projectAreaToApprovalsStateMap != null && projectAreaToApprovalsStateMap.ContainsKey(projectArea.DTO.ItemId) && projectAreaToApprovalsTypeMap != null && projectAreaToApprovalsTypeMap.ContainsKey(projectArea.DTO.ItemId)))
                {
                    return;
                }
                else
                {
                    if (projectAreaToApprovalsStateMap != null && projectAreaToApprovalsStateMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToApprovalsStateMap.Remove(projectArea.DTO.ItemId);
                    }
                    if (projectAreaToApprovalsTypeMap != null && projectAreaToApprovalsTypeMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToApprovalsTypeMap.Remove(projectArea.DTO.ItemId);
                    }
                }
                // Types and states are both requested before either cache is rebuilt, so a failing
                // call leaves both entries removed rather than only one.
                j.UIItemDTO [] approvalTypeArrayDto = WorkItemClient.DefaultInstance.GetApprovalTypes(projectArea, monitor);
                // States are requested after types. If the state call throws, the type result is
                // discarded and neither map is rebuilt.
                j.UIItemDTO[] approvalStateArrayDto = WorkItemClient.DefaultInstance.GetApprovalStates(projectArea, monitor);
                // The maps are built locally and are stored only once they are complete.
                Dictionary<string, ApprovalState> approvalStateinfos = new Dictionary<string,ApprovalState>();
                Dictionary<string, ApprovalType> approvalTypeinfos = new Dictionary<string, ApprovalType>();
                // Null or empty server arrays still lead to empty maps being stored, which marks
                // the project area as fetched.
                if (projectAreaToApprovalsStateMap != null)
                {
                    if (approvalStateArrayDto != null && approvalStateArrayDto.Length > 0)
                    {
                        foreach (j.UIItemDTO approvalStateArray in approvalStateArrayDto)
                        {
                            // There is one image lookup per approval state, resolved with the
                            // project area's parent and the same monitor.
                            Uri imageLocation = ImageLocationFetcher.GetImageLocation(approvalStateArray.IconUrl, projectArea.Parent, monitor);
                            // Each state keeps its id, label and resolved icon location. Entries
                            // whose id is already present are built and then discarded.
                            ApprovalState approvalstateData = new ApprovalState(approvalStateArray.Id, approvalStateArray.Label, imageLocation);
                            // For duplicate approval state ids, the first one wins. The type map
                            // below follows the same rule.
                            if (!approvalStateinfos.ContainsKey(approvalStateArray.Id))
                            {
                                // The key is the state's Id. A null Id makes ContainsKey throw,
                                // and the exception leaves both maps without an entry for this
                                // area.
                                approvalStateinfos.Add(approvalStateArray.Id, approvalstateData);
                            }
                        }
                    }
                    // The entry was already removed above under the same lock. This second removal
                    // keeps Add from throwing if the code above changes.
                    if (projectAreaToApprovalsStateMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToApprovalsStateMap.Remove(projectArea.DTO.ItemId);
                    }
                    // The state map is stored before the type map is built. An exception while the
                    // types are processed leaves the states cached and the types missing.
                    projectAreaToApprovalsStateMap.Add(projectArea.DTO.ItemId, approvalStateinfos);
                }
                // Like the state branch, an empty or null type array still stores an empty map.
                if (projectAreaToApprovalsTypeMap != null)
                {
                    if (approvalTypeArrayDto != null && approvalTypeArrayDto.Length > 0)
                    {
                        foreach (j.UIItemDTO approvalTypeArray in approvalTypeArrayDto)
                        {
                            Uri imageLocation = ImageLocationFetcher.GetImageLocation(approvalTypeArray.IconUrl, projectArea.Parent, monitor);
                            ApprovalType approvalTypeData = new ApprovalType(approvalTypeArray.Id, approvalTypeArray.Label, imageLocation);
                            if (!approvalTypeinfos.ContainsKey(approvalTypeArray.Id))
                            {
                                approvalTypeinfos.Add(approvalTypeArray.Id, approvalTypeData);
                            }
                        }
                    }
                    // This is the same guard as in the state branch. The entry was already removed
                    // earlier in this locked block.
                    if (projectAreaToApprovalsTypeMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToApprovalsTypeMap.Remove(projectArea.DTO.ItemId);
                    }
                    // After this line both approval maps hold the area, so a later call without
                    // refresh returns at the cache check.
                    projectAreaToApprovalsTypeMap.Add(projectArea.DTO.ItemId, approvalTypeinfos);
                }
            }
        }

        /// <summary>
        /// isCachetrue false forces the approval data to be refetched before the map is returned.
        /// </summary>
        public Dictionary<string, ApprovalType> GetApprovalTypesInformation(ProjectAreaWorkingCopy projectArea, bool isCachetrue)
        {
            // A refetch through either approval getter rebuilds both the state map and the type
            // map.
            if (isCachetrue)
            {
                FetchWorkItemApprovalHeaderInformation(projectArea, false, null);
            }
            else
            {
                FetchWorkItemApprovalHeaderInformation(projectArea, true, null);
            }
            // Returns the cached dictionary instance, keyed by approval type id.
            if (projectArea != null && projectAreaToApprovalsTypeMap != null && projectAreaToApprovalsTypeMap.ContainsKey(projectArea.DTO.ItemId))
            {
                return projectAreaToApprovalsTypeMap[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// Works like GetApprovalTypesInformation, including the null monitor and the blocking
        /// server calls, but returns the state map.
        /// </summary>
        public Dictionary<string, ApprovalState> GetApprovalStateInformation(ProjectAreaWorkingCopy projectArea, bool isCachetrue)
        {
            if (isCachetrue)
            {
                FetchWorkItemApprovalHeaderInformation(projectArea, false, null);
            }
            else
            {
                FetchWorkItemApprovalHeaderInformation(projectArea, true, null);
            }
            // An empty dictionary means the area was fetched and the server returned no states.
            if (projectArea != null && projectAreaToApprovalsStateMap != null && projectAreaToApprovalsStateMap.ContainsKey(projectArea.DTO.ItemId))
            {
                return projectAreaToApprovalsStateMap[projectArea.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// Starts the background timeline fetch. FetchWorkItemTimeLinesOperation makes the server
        /// call inside the runner, and FetchWorkItemTimeLinesCompleted stores the result. This
        /// method returns before the data arrives.
        /// </summary>
        private void FetchWorkItemTimeLinesInformation(ProjectAreaWorkingCopy projectArea)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkItemEditorPresentation: Entering FetchWorkItemTimeLinesInformation");
            // The status viewer is tied to Dispatcher.CurrentDispatcher, which is the dispatcher
            // of the calling thread. WPF creates a new one when that thread has none.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS);
            OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]> timeLinesRunner = new OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]>(progressViewer);
            // Non-blocking, so Run returns without waiting for the operation or its completion
            // delegate.
            timeLinesRunner.IsBlocking = false;
            // The project area is passed through Run to both the operation and the completion
            // delegate, which uses it as the cache key.
            timeLinesRunner.Run(FetchWorkItemTimeLinesOperation, projectArea, FetchWorkItemTimeLinesCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "WorkItemEditorPresentation: Exiting FetchWorkItemTimeLinesInformation");
        }

        /// <summary>
        /// Runs with the monitor the runner supplies. It takes no lock and touches no cache, and
        /// only returns the server's array.
        /// </summary>
        private UIItemDTO[] FetchWorkItemTimeLinesOperation(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            return WorkItemClient.DefaultInstance.GetWorkItemTimeLines(projectArea, monitor);
        }

        /// <summary>
        /// Called by the runner with the project area given to Run, the operation's result, a
        /// cancel flag and any exception from the operation.
        /// </summary>
        private void FetchWorkItemTimeLinesCompleted(ProjectAreaWorkingCopy projectArea, UIItemDTO[] result, bool isCancelled, Exception error)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkItemEditorPresentation: Entering FetchWorkItemTimeLinesCompleted");

            // A cancelled fetch leaves the cache without an entry for this project area, so the
            // next non-refresh call starts another fetch.
            if (isCancelled)
                return;

            // On error only the message is traced and nothing is stored. After a refresh removal
            // the area then has no timelines until another fetch succeeds.
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
            }
            else
            {
                // Timeline entries without an ItemId are dropped. The list stored is the filtered
                // one, so it can be shorter than the server response.
                List<UIItemDTO> removingNullItems = new List<UIItemDTO>();
                // The filtering happens before the lock is taken. Example: a response of three
                // items, one with a null ItemId, stores a list of two.
                foreach (UIItemDTO dto in result)
                {
                    // Only ItemId is tested. Entries with other null fields are kept as they are.
                    if(dto.ItemId != null){
                        removingNullItems.Add(dto);
                    }
                }

                // Any entry added meanwhile is replaced, so the most recently completed fetch
                // wins.
                lock (LockObject)
                {
                    if (projectAreaToTimeLinesMap.ContainsKey(projectArea.DTO.ItemId))
                    {
                        projectAreaToTimeLinesMap.Remove(projectArea.DTO.ItemId);
                    }
                    // The filtered list is stored even when it is empty, so an area with no
                    // timelines reads as fetched.
                    projectAreaToTimeLinesMap.Add(projectArea.DTO.ItemId, removingNullItems);
                }
            }
            // Nothing is traced on exit for a cancelled fetch, because that path returns before
            // this line.
            RTCTrace.Msg(TraceLevel.Verbose, "WorkItemEditorPresentation: Exiting FetchWorkItemTimeLinesCompleted");
        }

        /// <summary>
        /// Presentation maps keyed by repository URI cannot be matched to a project area, so they
        /// are cleared completely. Maps keyed by project-area item id are cleared only for the
        /// refreshed areas.
        /// </summary>
        private void DefaultInstanceProjectAreasRefreshed(object sender, com.ibm.team.process.common.events.ProjectAreaOperationEventArgs e)
        {
            // The project areas are read from the event before the lock is taken. Every map is
            // then changed inside one locked block.
            List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
            // Taking the shared lock means a refresh waits for any link or approval fetch that is
            // holding it.
            lock (LockObject)
            {
            // Example: refreshing one project area clears the per-work-item tab and header maps
            // for every repository, but removes only that area's entries from each project-area
            // map.
            workItemPresentationMap.Clear();
            workItemEditorTabFieldsDisplayMap.Clear();
            // A null list from the event would throw in this loop after the two per-work-item maps
            // have already been cleared.
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (SourceLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
                {
                    SourceLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                }
                if (TargetLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
                {
                    TargetLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                }
                if (OslcLinkTypesForprojectArea.ContainsKey(projectArea.DTO.ItemId))
                {
                    OslcLinkTypesForprojectArea.Remove(projectArea.DTO.ItemId);
                }
                if (projectAreaToOverviewPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToOverviewPresentationMap.Remove(projectArea.DTO.ItemId);
                }
                if (projectAreaToEditorTabFieldsDisplayMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToEditorTabFieldsDisplayMap.Remove(projectArea.DTO.ItemId);
                }
                if (projectAreaToApprovalsStateMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToApprovalsStateMap.Remove(projectArea.DTO.ItemId);
                }
                if (projectAreaToApprovalsTypeMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToApprovalsTypeMap.Remove(projectArea.DTO.ItemId);
                }
                if (projectAreaToTimeLinesMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToTimeLinesMap.Remove(projectArea.DTO.ItemId);
                }
                // Removing the script lets AddToScriptsForProjectAreaMap store a new one, since it
                // never overwrites an existing entry.
                if (projectAreaToScriptsMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToScriptsMap.Remove(projectArea.DTO.ItemId);
                }
                // Quick-information arrays for every change id of the area go together, because
                // the whole inner dictionary is removed.
                if (projectAreaToQuickInfoPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToQuickInfoPresentationMap.Remove(projectArea.DTO.ItemId);
                }
                // Removing the attribute tree makes GetAttributeNullValue return null for this
                // area until RetrieveNullValueDetailsFromServer runs again. The extended rich-text
                // map is keyed by repository and is not touched here.
                if (projectAreaToAttributeNullvalueMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    projectAreaToAttributeNullvalueMap.Remove(projectArea.DTO.ItemId);
                }              
            }
            }
        }

        /// <summary>
        /// Builds one DetailsAttribute for a presentation bound to an attribute.
        /// presentation.Attribute is dereferenced without a check, so it must be non-null. The
        /// steps run in order: base fields, dependent attributes, the first value provider, then
        /// the presentation properties. A later property therefore overrides an earlier one for the
        /// same field.
        /// </summary>
        protected DetailsAttribute GetAttributeWithProperties(PresentationDTO presentation, bool iscreation, bool isattributeneeded)
        {
            // WidgetType starts as the PartId. The quickinformationConfiguration property can
            // replace it further down.
            DetailsAttribute attribute = new DetailsAttribute(presentation.AttributeId, presentation.AttributeType, presentation.AttributeLabel)
            {
                IsListAttributeType = presentation.Attribute.IsMultiValued,
                IsEnumeration = presentation.Attribute.IsEnumeration,
                IsBulkEditable = presentation.Attribute.IsBulkEditable,
                IsCreationAttribute = iscreation,
                WidgetType = presentation.PartId,
                PresentationId = presentation.PresentationId,
                IsAttributeNeeded = isattributeneeded
            };
            // Dependent attribute ids are added in array order. A null or empty array adds none.
            if (presentation.Attribute.DependentAttributes != null && presentation.Attribute.DependentAttributes.Length > 0)
            {
                foreach (string dependentAttribute in presentation.Attribute.DependentAttributes)
                {
                    attribute.AddasDependentAttribute(dependentAttribute);
                }
            }
            // An empty value-provider array is treated like null, and no script value provider is
            // attached.
            if (presentation.Attribute.ValueProvider != null && presentation.Attribute.ValueProvider.Length > 0)
            {
                // Only the first value provider is used, and any further entries are ignored.
                ScriptvalueProvider scriptvalueProvider = new ScriptvalueProvider();
                // ScriptClass and Type are copied as they are, and no check is made that they are
                // set.
                scriptvalueProvider.ScriptClass = presentation.Attribute.ValueProvider[0].ScriptClass;
                scriptvalueProvider.Type = presentation.Attribute.ValueProvider[0].Type;
                // Value-provider properties whose key is not "configuration" are skipped and not
                // recorded anywhere.
                foreach (j.Property arrayValues in presentation.Attribute.ValueProvider[0].Properties)
                {
                    switch (arrayValues.Key)
                    {
                        // When several "configuration" entries appear, each one that parses to a
                        // JSON object replaces the previous Configuration, so the last such entry
                        // wins.
                        case "configuration":
                            // The configuration value is HTML-decoded before JSON parsing. A value
                            // that parses to anything other than a JSON object leaves
                            // Configuration unset.
                            string parseThis = System.Web.HttpUtility.HtmlDecode(arrayValues.Value);
                            object o = JSONObject.ParseAny(new System.IO.StringReader(parseThis));
                            if (o is JSONObject)
                            {
                                // This stores the parsed object, not the decoded text.
                                scriptvalueProvider.Configuration = o as JSONObject;
                            }
                            break;
                    }
                }
                attribute.AddScriptvalueProvider(scriptvalueProvider);
            }
            // A null Properties array leaves the values set in the initializer. Flags such as
            // IsReadOnly then keep the defaults of DetailsAttribute.
            if (presentation.Properties != null)
            {
                // Properties are applied in array order. If a key appears twice, the later value
                // wins for the typed field, and both are passed to AddToPropertyMap.
                foreach (Property propertyValue in presentation.Properties)
                {
                    switch (propertyValue.Key)
                    {
                        case "readonly":
                            // Only a case-insensitive "true" sets the flag. Any other text,
                            // including "1" or "yes", sets it false.
                            attribute.IsReadOnly = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfCreation":
                            // Like readonly, only a case-insensitive "true" sets the flag. A null
                            // Value throws on the Equals call.
                            attribute.HideIfCreation = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfEmpty":
                            attribute.HideIfEmpty = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfInState":
                            // The raw state text is kept without parsing. How it is matched
                            // against a work item state is left to code that reads HideIfInState.
                            attribute.HideIfInState = propertyValue.Value;
                            break;
                        case "allowAnyValue":
                            attribute.AllowAnyValue = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "labelVisible":
                            attribute.IsLabelNeeded = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "text":
                            // The "text" property is copied unchanged into StaticTextProperty.
                            attribute.StaticTextProperty = propertyValue.Value;
                            break;
                        case "itemType":
                            // The "itemType" value is copied as a string and is not validated.
                            attribute.ItemType = propertyValue.Value;
                            break;
                        // This overrides the WidgetType taken from PartId and turns the label off.
                        // Because properties are applied in order, a later "labelVisible" can turn
                        // the label back on.
                        case "quickinformationConfiguration":
                            attribute.WidgetType = propertyValue.Value;
                            attribute.IsLabelNeeded = false;
                            break;
                    }
                    // Every property is also stored in the property map, including keys that match
                    // no case above.
                    attribute.AddToPropertyMap(propertyValue.Key,propertyValue.Value);
                }
            }
            return attribute;
        }

        /// <summary>
        /// Builds the entries for a presentation that has no attribute id, choosing the shape by
        /// PartId. Every entry gets IsAttributeNeeded false. The fetch methods build
        /// attribute-backed entries with true, so the flag separates the two kinds.
        /// </summary>
        protected List<DetailsAttribute> GetAttributeForNonAttributePresentation(PresentationDTO presentation)
        {
            // Ignored presentation types return null rather than an empty list, so callers must
            // check for both.
            if (isIgnoredPresentationType(presentation))
            {
                return null;
            }
            // For any type that is not ignored, the list ends with one or two entries and is never
            // empty.
            List<DetailsAttribute> listOfAttributes = new List<DetailsAttribute>();
            // A null PartId never reaches this switch, because isIgnoredPresentationType returns
            // true for it.
            switch (presentation.PartId)
            {
                // A team-area presentation yields two entries, team area and project area, which
                // share the same widget type and presentation id. When the presentation has no
                // label, the team area gets the resource text.
                case "com.ibm.team.workitem.presentation.teamArea":
                    // The fixed ids "teamArea" and "projectArea" are used as both attribute id and
                    // attribute type.
                    String label = presentation.AttributeLabel;
                    if (String.IsNullOrEmpty(label))
                        label = WorkItemUILibraryResources.Editor_OverviewTab_Teamarea;
                    DetailsAttribute teamArea = new DetailsAttribute("teamArea", "teamArea", label)
                        {
                            WidgetType = presentation.PartId,
                            PresentationId = presentation.PresentationId
                        };
                    AssignProperties(teamArea, presentation);
                    teamArea.IsAttributeNeeded = false;
                    listOfAttributes.Add(teamArea);
                    // The project-area entry always takes its label from resources, whatever label
                    // the presentation carries.
                    DetailsAttribute projectArea = new DetailsAttribute("projectArea", "projectArea", WorkItemUILibraryResources.Editor_OverviewTab_Projectarea)
                        {
                            WidgetType = presentation.PartId,
                            PresentationId = presentation.PresentationId
                        };
                    AssignProperties(projectArea, presentation);
                    projectArea.IsAttributeNeeded = false;
                    listOfAttributes.Add(projectArea);
                    break;
                // Quick-information entries use PartId as both id and type, and never show a label
                // unless a later "labelVisible" property in AssignProperties turns it on.
                case "com.ibm.team.workitem.presentation.quickinformation":
                    // The label may be null or empty here. Unlike the team-area case, no resource
                    // text replaces it.
                    String stringlabel = presentation.AttributeLabel;
                    DetailsAttribute attribute = new DetailsAttribute(presentation.PartId, presentation.PartId, stringlabel)
                        {
                            WidgetType = presentation.PartId,
                            PresentationId = presentation.PresentationId
                        };
                    AssignProperties(attribute, presentation);
                    attribute.IsAttributeNeeded = false;
                    attribute.IsLabelNeeded = false;
                    listOfAttributes.Add(attribute);
                    break;
                default:
                    // Any other PartId gets a single entry whose id and type are the PartId
                    // itself.
                    String defaultstringlabel = presentation.AttributeLabel;
                    DetailsAttribute defaultattribute = new DetailsAttribute(presentation.PartId, presentation.PartId, defaultstringlabel)
                        {
                            WidgetType = presentation.PartId,
                            PresentationId = presentation.PresentationId,
                            IsAttributeNeeded = false
                        };
                    // The properties are applied after the initializer, so a
                    // "quickinformationConfiguration" property can still replace the WidgetType
                    // set above.
                    AssignProperties(defaultattribute, presentation);
                    // IsAttributeNeeded is forced to false again because AssignProperties does not
                    // set it.
                    defaultattribute.IsAttributeNeeded = false;
                    listOfAttributes.Add(defaultattribute);
                    break;
            }
            return listOfAttributes;
        }


        /// <summary>
        /// Example: a PartId of "com.ibm.team.workitem.kind.separator" returns true and yields no
        /// entries. Any PartId not listed here returns false.
        /// </summary>
        private bool isIgnoredPresentationType(PresentationDTO presentation)
        {
            // A presentation with no PartId is treated as ignored.
            if (presentation.PartId == null)
            {
                return true;
            }
            // The comparison is an exact, case-sensitive string match on the PartId.
            switch (presentation.PartId)
            {
                case "com.ibm.team.workitem.kind.separator":
                    return true;
                case "com.ibm.team.tpt.kind.internal.timesheetEntries":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This applies the same property rules as GetAttributeWithProperties, so a change to one
        /// set of cases should be made in both.
        /// </summary>
        private void AssignProperties(DetailsAttribute attribute, PresentationDTO presentation)
        {
            // Unlike GetAttributeWithProperties, this does not touch IsAttributeNeeded, dependent
            // attributes or value providers. A null Properties array changes nothing.
            if (presentation.Properties != null)
            {
                foreach (Property propertyValue in presentation.Properties)
                {
                    // The case order differs from the other method but has no effect, because each
                    // key matches at most one case.
                    switch (propertyValue.Key)
                    {
                        case "readonly":
                            attribute.IsReadOnly = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfCreation":
                            attribute.HideIfCreation = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfEmpty":
                            attribute.HideIfEmpty = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "hideIfInState":
                            attribute.HideIfInState = propertyValue.Value;
                            break;
                        case "allowAnyValue":
                            attribute.AllowAnyValue = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "labelVisible":
                            attribute.IsLabelNeeded = propertyValue.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                            break;
                        case "text":
                            attribute.StaticTextProperty = propertyValue.Value;
                            break;
                        // This replaces the widget type on the given entry and turns its label
                        // off. A later "labelVisible" property can turn the label back on.
                        case "quickinformationConfiguration":
                            attribute.WidgetType = propertyValue.Value;
                            attribute.IsLabelNeeded = false;
                            break;
                        case "itemType":
                            attribute.ItemType = propertyValue.Value;
                            break;

                    }
                    // Unknown keys are still recorded, so consumers can read properties that have
                    // no typed field.
                    attribute.AddToPropertyMap(propertyValue.Key, propertyValue.Value);
                }
            }
        }

        /// <summary>
        /// Runs on the calling thread. It checks the cache and returns at once on a hit unless a
        /// refetch is asked for, then requests the editor presentation for the work item. Each page
        /// with a layout becomes an EditorTabPresentationAttribute whose sections hold
        /// DetailsAttribute entries. The "internalHeader" page goes to the header map, and the
        /// other pages collect in a list stored at the end under wrapper.RepositoryURL and the work
        /// item item id.
        /// </summary>
        public void FetchEditorPresentationDetailsFromServer(WorkItemWrapper wrapper, bool isReFetchTrue, IProgressMonitor monitor)
        {
            // The monitor has 10 units: 1 for the cache check, 2 for the sub-monitor, 2 after the
            // call, and 1 per page with a layout.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);
            // The finally block calls Done on every exit path, including the early return on a
            // cache hit.
            try
            {
                EditorPresentationDTO wsESFDTOinfo;
                // The repository is resolved from wrapper.RepositoryURL. When it is null or not
                // connected, nothing is requested and nothing is stored.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // This list collects the non-header tabs in server page order.
                List<EditorTabPresentationAttribute> editorTabsPresentationInformationList = new List<EditorTabPresentationAttribute>();
                lock (LockObject)
                {
                // The cache check and the refetch removal happen inside the lock. The server call
                // below runs outside it.
                if (workItemPresentationMap.ContainsKey(wrapper.RepositoryURL))
                {
                    Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenRepo = workItemPresentationMap[wrapper.RepositoryURL];
                    if (editorTabsMapForGivenRepo.ContainsKey(wrapper.WorkItemItemID))
                    {
                        if (isReFetchTrue)
                        {
                            // Only the tab list is removed on a refetch. The header entry stays
                            // until a new header page with sections replaces it, so a refetch
                            // whose header page has no sections keeps the old header.
                            editorTabsMapForGivenRepo.Remove(wrapper.WorkItemItemID);
                        }
                        else
                        {
                            // When a cached entry exists and no refetch is asked for, nothing is
                            // requested from the server.
                            return;
                        }
                    }
                }
                }
                // This unit is reported on every path that gets past the cache check, whether or
                // not the repository turns out to be connected.
                monitor.Worked(1);
                // When the repository is not connected, nothing is stored. A refetch has already
                // removed the old entry by this point, so the getter then returns null.
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                {
                    IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                    // The sub-monitor is given 2 of the 10 units for the server call.
                    wsESFDTOinfo = workItemClient.GetEditorPresentation(wrapper.WorkItemItemID, repo, new SubProgressMonitor(monitor, 2));
                    monitor.Worked(2);
                    // A null response, or one with null Pages, skips storing entirely. No empty
                    // entry is cached, so the next call asks the server again.
                    if (wsESFDTOinfo != null && wsESFDTOinfo.Pages != null)
                    {
                        foreach (PagePresentationDTO page in wsESFDTOinfo.Pages)
                        {
                            // Pages with a null or empty layout are skipped and do not report
                            // their unit of work.
                            if (!String.IsNullOrEmpty(page.Layout))
                            {
                                // The label starts empty so that the fallback below applies when
                                // no "title" property is found.
                                String tabLabel = String.Empty;
                                if (page.Properties != null && page.Properties.Length > 0)
                                {
                                    foreach (Property propertyValue in page.Properties)
                                    {
                                        // The first "title" property wins. A missing or empty
                                        // title falls back to the layout id, and sections fall
                                        // back to the slot in the same way.
                                        if (propertyValue.Key.Equals("title"))
                                        {
                                            tabLabel = propertyValue.Value;
                                            break;
                                        }
                                    }
                                }
                                if (String.IsNullOrEmpty(tabLabel))
                                {
                                    tabLabel = page.Layout;
                                }
                                // The tab id is the layout string. The label is the first "title"
                                // value, or the layout when that value is missing or empty.
                                EditorTabPresentationAttribute editorTabPresentationFields = new EditorTabPresentationAttribute(page.Layout, tabLabel);
                                // The "internalHeader" page is kept only in the header map and
                                // never appears in the tab list. It is stored only when it has at
                                // least one section.
                                if (page.Layout.Equals("internalHeader"))
                                {
                                    // A header page with null Sections is built but not stored,
                                    // and any earlier header entry stays in place.
                                    if (page.Sections != null)
                                    {
                                        foreach (SectionPresentationDTO section in page.Sections)
                                        {
                                            // Example: a section whose properties include
                                            // ("title", "Details") gets the label "Details". A
                                            // section with no title and slot "slot2" is labelled
                                            // "slot2".
                                            String sectionLabel = String.Empty;
                                            if (section.Properties != null && section.Properties.Length > 0)
                                            {
                                                foreach (Property propertyValue in section.Properties)
                                                {
                                                    if (propertyValue.Key.Equals("title"))
                                                    {
                                                        sectionLabel = propertyValue.Value;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (String.IsNullOrEmpty(sectionLabel))
                                            {
                                                sectionLabel = section.Slot;
                                            }
                                            // The slot serves as the section id, and the label is
                                            // the one worked out above.
                                            EditorSectionPresentationAttribute sectionFormAttribute = new EditorSectionPresentationAttribute(section.Slot, sectionLabel);
                                            if (section.Presentations != null)
                                            {

                                                foreach (PresentationDTO presentation in section.Presentations)
                                                {
                                                    // Presentations with an attribute id become
                                                    // attribute entries. The others go through the
                                                    // non-attribute path, which can yield zero, one or
                                                    // two entries.
                                                    if (presentation.AttributeId != null)
                                                    {
                                                        // Header attributes are built with iscreation false
                                                        // and isattributeneeded true, the same arguments as
                                                        // the tab branch.
                                                        DetailsAttribute attribute = GetAttributeWithProperties(presentation, false, true);
                                                        if (attribute != null)
                                                        {
                                                            sectionFormAttribute.AddSectionAttribute(attribute);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Ignored presentation types return null and add
                                                        // nothing, so the section can end up empty.
                                                        List<DetailsAttribute> attributesList = GetAttributeForNonAttributePresentation(presentation);
                                                        if (attributesList != null && attributesList.Count > 0)
                                                        {
                                                            foreach (DetailsAttribute attribute in attributesList)
                                                            {
                                                                sectionFormAttribute.AddSectionAttribute(attribute);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Sections are added even when they hold no
                                            // attributes, so any section at all makes the page
                                            // count as non-empty.
                                            editorTabPresentationFields.AddSection(sectionFormAttribute);
                                        }
                                        // The header is stored as soon as its page is built, in
                                        // its own locked block. The tab list is stored only after
                                        // all pages have been processed.
                                        if (editorTabPresentationFields.SectionPresentationList != null && editorTabPresentationFields.SectionPresentationList.Count > 0)
                                        {
                                            // This lock is taken while the method is not already
                                            // holding it, because the earlier cache-check lock was
                                            // released before the server call.
                                            lock (LockObject)
                                            {
                                            if (!workItemEditorTabFieldsDisplayMap.ContainsKey(wrapper.RepositoryURL))
                                            {
                                                Dictionary<string, EditorTabPresentationAttribute> editorTabDisplayfeatures = new Dictionary<string, EditorTabPresentationAttribute> { { wrapper.WorkItemItemID, editorTabPresentationFields } };
                                                workItemEditorTabFieldsDisplayMap.Add(wrapper.RepositoryURL, editorTabDisplayfeatures);
                                            }
                                            else
                                            {
                                                // The inner dictionary for the repository is changed
                                                // in place, so the new header is visible to readers
                                                // as soon as the Add below completes.
                                                Dictionary<string, EditorTabPresentationAttribute> editorTabPresentationDetails = workItemEditorTabFieldsDisplayMap[wrapper.RepositoryURL];
                                                if (editorTabPresentationDetails.ContainsKey(wrapper.WorkItemItemID))
                                                {
                                                    // Replaces a header stored for this work item by an
                                                    // earlier fetch, which remains after a refetch.
                                                    editorTabPresentationDetails.Remove(wrapper.WorkItemItemID);
                                                    editorTabPresentationDetails.Add(wrapper.WorkItemItemID, editorTabPresentationFields);
                                                }
                                                else
                                                {
                                                    editorTabPresentationDetails.Add(wrapper.WorkItemItemID, editorTabPresentationFields);
                                                }
                                                // The dictionary is removed and added back under the
                                                // same key. This leaves the stored reference
                                                // unchanged.
                                                workItemEditorTabFieldsDisplayMap.Remove(wrapper.RepositoryURL);
                                                workItemEditorTabFieldsDisplayMap.Add(wrapper.RepositoryURL, editorTabPresentationDetails);
                                            }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-header pages go through the same section and
                                    // presentation conversion as the header page, but the result
                                    // is collected in the tab list.
                                    if (page.Sections != null)
                                    {
                                        foreach (SectionPresentationDTO section in page.Sections)
                                        {
                                            String sectionLabel = String.Empty;
                                            if (section.Properties != null && section.Properties.Length > 0)
                                            {
                                                foreach (Property propertyValue in section.Properties)
                                                {
                                                    if (propertyValue.Key.Equals("title"))
                                                    {
                                                        sectionLabel = propertyValue.Value;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (String.IsNullOrEmpty(sectionLabel))
                                            {
                                                sectionLabel = section.Slot;
                                            }
                                            // Each section is built fresh for this page, and no
                                            // section object is shared between pages.
                                            EditorSectionPresentationAttribute sectionFormAttribute = new EditorSectionPresentationAttribute(section.Slot, sectionLabel);
                                            if (section.Presentations != null)
                                            {

                                                foreach (PresentationDTO presentation in section.Presentations)
                                                {
                                                    if (presentation.AttributeId != null)
                                                    {
                                                        DetailsAttribute attribute = GetAttributeWithProperties(presentation, false, true);
                                                        if (attribute != null)
                                                        {
                                                            sectionFormAttribute.AddSectionAttribute(attribute);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        List<DetailsAttribute> attributesList = GetAttributeForNonAttributePresentation(presentation);
                                                        if (attributesList != null && attributesList.Count > 0)
                                                        {
                                                            foreach (DetailsAttribute attribute in attributesList)
                                                            {
                                                                sectionFormAttribute.AddSectionAttribute(attribute);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            editorTabPresentationFields.AddSection(sectionFormAttribute);
                                        }
                                        // Tabs without sections are left out of the list.
                                        if (editorTabPresentationFields.SectionPresentationList != null && editorTabPresentationFields.SectionPresentationList.Count > 0)
                                        {
                                            // Tabs are appended in server page order, so the
                                            // stored list keeps that order.
                                            editorTabsPresentationInformationList.Add(editorTabPresentationFields);
                                        }
                                    }
                                }
                                // One unit is counted for each page with a layout, header or not,
                                // and whether or not the page had any sections.
                                monitor.Worked(1);
                            }
                        }
                        // The tab list is stored even when it is empty, which marks this work item
                        // as fetched so later calls do not go back to the server.
                        lock (LockObject)
                        {
                            // The repository entry is created with this work item's list when it
                            // is the first stored for that repository.
                            if (!workItemPresentationMap.ContainsKey(wrapper.RepositoryURL))
                            {
                                Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenRepo = new Dictionary<string, List<EditorTabPresentationAttribute>> { { wrapper.WorkItemItemID, editorTabsPresentationInformationList } };
                                workItemPresentationMap.Add(wrapper.RepositoryURL, editorTabsMapForGivenRepo);
                            }
                            else
                            {
                                Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenRepo = workItemPresentationMap[wrapper.RepositoryURL];
                                // A concurrent fetch for the same work item may have stored a list
                                // since the check at the top. That list is replaced, so the last
                                // fetch to reach here wins.
                                if (editorTabsMapForGivenRepo.ContainsKey(wrapper.WorkItemItemID))
                                {
                                    editorTabsMapForGivenRepo.Remove(wrapper.WorkItemItemID);
                                    editorTabsMapForGivenRepo.Add(wrapper.WorkItemItemID, editorTabsPresentationInformationList);
                                }
                                else
                                {
                                    editorTabsMapForGivenRepo.Add(wrapper.WorkItemItemID, editorTabsPresentationInformationList);
                                }
                                // As with the header map, the inner dictionary is taken out and
                                // put back under the same key, and the stored reference does not
                                // change.
                                workItemPresentationMap.Remove(wrapper.RepositoryURL);
                                workItemPresentationMap.Add(wrapper.RepositoryURL, editorTabsMapForGivenRepo);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Done runs even when the server call or a conversion throws, in which case no tab
                // list is stored for this call.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Same as the per-work-item overload, but keyed by project area and type id. The layout
        /// comes from the type's editor presentation.
        /// </summary>
        public void FetchEditorPresentationDetailsFromServer(ProjectAreaWorkingCopy projectArea, string typeId, bool isReFetchTrue, IProgressMonitor monitor)
        {
            // The monitor budget is the same 10 units as in the per-work-item overload.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);
            try
            {
                EditorPresentationDTO wsESFDTOinfo;
                // The repository is found through the project area's parent URI. A null Parent or
                // ConnectionInfo throws before any cache work is done.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(projectArea.Parent.ConnectionInfo.RepositoryURI);
                List<EditorTabPresentationAttribute> editorTabsPresentationInformationList = new List<EditorTabPresentationAttribute>();
                // A refetch removes only the tab list. The header map entry stays in place until
                // the new header page replaces it.
                if (projectAreaToOverviewPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    // The outer key is the project-area item id and the inner key is typeId,
                    // matching the project-area getters.
                    Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenProjectArea = projectAreaToOverviewPresentationMap[projectArea.DTO.ItemId];
                    if (editorTabsMapForGivenProjectArea.ContainsKey(typeId))
                    {
                        if (isReFetchTrue)
                        {
                            editorTabsMapForGivenProjectArea.Remove(typeId);
                        }
                        else
                        {
                            // This early return still runs the finally block, so the monitor is
                            // marked done.
                            return;
                        }
                    }
                }
                monitor.Worked(1);
                // When the repository is disconnected, nothing is requested. After a refetch the
                // tab list for typeId is then missing and the getter returns null.
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                {
                    IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                    // The request is made for the project area and typeId, not for a specific work
                    // item.
                    wsESFDTOinfo = workItemClient.GetEditorPresentation(projectArea, typeId, new SubProgressMonitor(monitor, 2));
                    monitor.Worked(2);
                    // A null response or null Pages stores nothing, so no empty list is cached for
                    // this type.
                    if (wsESFDTOinfo != null && wsESFDTOinfo.Pages != null)
                    {
                        foreach (PagePresentationDTO page in wsESFDTOinfo.Pages)
                        {
                            if (!String.IsNullOrEmpty(page.Layout))
                            {
                                String tabLabel = String.Empty;
                                if (page.Properties != null && page.Properties.Length > 0)
                                {
                                    foreach (Property propertyValue in page.Properties)
                                    {
                                        if (propertyValue.Key.Equals("title"))
                                        {
                                            tabLabel = propertyValue.Value;
                                            break;
                                        }
                                    }
                                }
                                if (String.IsNullOrEmpty(tabLabel))
                                {
                                    tabLabel = page.Layout;
                                }
                                // Tabs are built exactly as in the per-work-item overload, using
                                // the layout id and the title or layout label.
                                EditorTabPresentationAttribute editorTabPresentationFields = new EditorTabPresentationAttribute(page.Layout, tabLabel);
                                // The header page is stored under the project area and typeId, not
                                // in the tab list.
                                if (page.Layout.Equals("internalHeader"))
                                {
                                    if (page.Sections != null)
                                    {
                                        foreach (SectionPresentationDTO section in page.Sections)
                                        {
                                            String sectionLabel = String.Empty;
                                            if (section.Properties != null && section.Properties.Length > 0)
                                            {
                                                foreach (Property propertyValue in section.Properties)
                                                {
                                                    if (propertyValue.Key.Equals("title"))
                                                    {
                                                        sectionLabel = propertyValue.Value;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (String.IsNullOrEmpty(sectionLabel))
                                            {
                                                sectionLabel = section.Slot;
                                            }
                                            EditorSectionPresentationAttribute sectionFormAttribute = new EditorSectionPresentationAttribute(section.Slot, sectionLabel);
                                            if (section.Presentations != null)
                                            {

                                                foreach (PresentationDTO presentation in section.Presentations)
                                                {
                                                    if (presentation.AttributeId != null)
                                                    {
                                                        DetailsAttribute attribute = GetAttributeWithProperties(presentation, false, true);
                                                        if (attribute != null)
                                                        {
                                                            sectionFormAttribute.AddSectionAttribute(attribute);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        List<DetailsAttribute> attributesList = GetAttributeForNonAttributePresentation(presentation);
                                                        if (attributesList != null && attributesList.Count > 0)
                                                        {
                                                            foreach (DetailsAttribute attribute in attributesList)
                                                            {
                                                                sectionFormAttribute.AddSectionAttribute(attribute);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            editorTabPresentationFields.AddSection(sectionFormAttribute);
                                        }
                                        // A header page with no sections is not stored, and an
                                        // older header for this type is left in place.
                                        if (editorTabPresentationFields.SectionPresentationList != null && editorTabPresentationFields.SectionPresentationList.Count > 0)
                                        {
                                            // The first header for a project area creates its
                                            // inner dictionary, keyed by typeId.
                                            if (!projectAreaToEditorTabFieldsDisplayMap.ContainsKey(projectArea.DTO.ItemId))
                                            {
                                                Dictionary<string, EditorTabPresentationAttribute> editorTabDisplayfeatures = new Dictionary<string, EditorTabPresentationAttribute> { { typeId, editorTabPresentationFields } };
                                                projectAreaToEditorTabFieldsDisplayMap.Add(projectArea.DTO.ItemId, editorTabDisplayfeatures);
                                            }
                                            else
                                            {
                                                Dictionary<string, EditorTabPresentationAttribute> editorTabPresentationDetails = projectAreaToEditorTabFieldsDisplayMap[projectArea.DTO.ItemId];
                                                if (editorTabPresentationDetails.ContainsKey(typeId))
                                                {
                                                    editorTabPresentationDetails.Remove(typeId);
                                                    editorTabPresentationDetails.Add(typeId, editorTabPresentationFields);
                                                }
                                                else
                                                {
                                                    editorTabPresentationDetails.Add(typeId, editorTabPresentationFields);
                                                }
                                                // The inner dictionary is removed and added back
                                                // under the same key, so the stored reference stays
                                                // the same.
                                                projectAreaToEditorTabFieldsDisplayMap.Remove(projectArea.DTO.ItemId);
                                                projectAreaToEditorTabFieldsDisplayMap.Add(projectArea.DTO.ItemId, editorTabPresentationDetails);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-header pages produce tabs in the list, and only tabs
                                    // with at least one section are kept.
                                    if (page.Sections != null)
                                    {
                                        foreach (SectionPresentationDTO section in page.Sections)
                                        {
                                            String sectionLabel = String.Empty;
                                            if (section.Properties != null && section.Properties.Length > 0)
                                            {
                                                foreach (Property propertyValue in section.Properties)
                                                {
                                                    if (propertyValue.Key.Equals("title"))
                                                    {
                                                        sectionLabel = propertyValue.Value;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (String.IsNullOrEmpty(sectionLabel))
                                            {
                                                sectionLabel = section.Slot;
                                            }
                                            EditorSectionPresentationAttribute sectionFormAttribute = new EditorSectionPresentationAttribute(section.Slot, sectionLabel);
                                            if (section.Presentations != null)
                                            {

                                                foreach (PresentationDTO presentation in section.Presentations)
                                                {
                                                    if (presentation.AttributeId != null)
                                                    {
                                                        DetailsAttribute attribute = GetAttributeWithProperties(presentation, false, true);
                                                        if (attribute != null)
                                                        {
                                                            sectionFormAttribute.AddSectionAttribute(attribute);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        List<DetailsAttribute> attributesList = GetAttributeForNonAttributePresentation(presentation);
                                                        if (attributesList != null && attributesList.Count > 0)
                                                        {
                                                            foreach (DetailsAttribute attribute in attributesList)
                                                            {
                                                                sectionFormAttribute.AddSectionAttribute(attribute);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            editorTabPresentationFields.AddSection(sectionFormAttribute);
                                        }
                                        // Keeping only non-empty tabs means an empty stored list
                                        // signals that none of the pages had sections.
                                        if (editorTabPresentationFields.SectionPresentationList != null && editorTabPresentationFields.SectionPresentationList.Count > 0)
                                        {
                                            editorTabsPresentationInformationList.Add(editorTabPresentationFields);
                                        }
                                    }
                                }
                                monitor.Worked(1);
                            }
                        }
                        // An empty list is cached too, so a type with no tabs is not requested
                        // again until a refetch or a refresh.
                        lock (LockObject)
                        {
                            // The first type stored for an area creates the area's inner
                            // dictionary.
                            if (!projectAreaToOverviewPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                            {
                                Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenProjectArea = new Dictionary<string, List<EditorTabPresentationAttribute>> { { typeId, editorTabsPresentationInformationList } };
                                projectAreaToOverviewPresentationMap.Add(projectArea.DTO.ItemId, editorTabsMapForGivenProjectArea);
                            }
                            else
                            {
                                Dictionary<string, List<EditorTabPresentationAttribute>> editorTabsMapForGivenProjectArea = projectAreaToOverviewPresentationMap[projectArea.DTO.ItemId];
                                if (editorTabsMapForGivenProjectArea.ContainsKey(typeId))
                                {
                                    editorTabsMapForGivenProjectArea.Remove(typeId);
                                    editorTabsMapForGivenProjectArea.Add(typeId, editorTabsPresentationInformationList);
                                }
                                else
                                {
                                    editorTabsMapForGivenProjectArea.Add(typeId, editorTabsPresentationInformationList);
                                }
                                // Any list stored for typeId since the cache check is replaced, so
                                // the last completed fetch wins.
                                projectAreaToOverviewPresentationMap.Remove(projectArea.DTO.ItemId);
                                projectAreaToOverviewPresentationMap.Add(projectArea.DTO.ItemId, editorTabsMapForGivenProjectArea);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Done runs on every exit, including exceptions from the server call or from
                // attribute conversion.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Returns the cached array when one exists and no refetch is asked for. Otherwise it asks
        /// the server and returns null when the repository is disconnected or the server returns
        /// nothing.
        /// </summary>
        public QuickInformationDTO[] RetrieveQuickInfoPresentationDetailsFromServer(ProjectAreaWorkingCopy projectArea, string changeId, bool isReFetchTrue, IProgressMonitor monitor)
        {
            // The monitor gets 10 units: 1 after the cache check and 2 each for the sub-monitor
            // and after the call. The rest are not reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);
            try
            {
                // The repository is resolved before the cache is checked. A missing or
                // disconnected repository matters only on a cache miss or a refetch.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(projectArea.Parent.ConnectionInfo.RepositoryURI);
                // The cache is keyed by project-area item id and then by change id, and a hit
                // returns the cached array without contacting the server.
                if (projectAreaToQuickInfoPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    Dictionary<string, QuickInformationDTO[]> quickInfoMapForGivenProjectArea = projectAreaToQuickInfoPresentationMap[projectArea.DTO.ItemId];
                    if (quickInfoMapForGivenProjectArea.ContainsKey(changeId))
                    {
                        if (isReFetchTrue)
                        {
                            quickInfoMapForGivenProjectArea.Remove(changeId);
                        }
                        else
                        {
                            // This returns the same array instance that was cached, and the
                            // finally block still calls Done.
                            return quickInfoMapForGivenProjectArea[changeId];
                        }
                    }
                }
                monitor.Worked(1);
                // When the repository is disconnected, the method falls through to return null,
                // and after a refetch the old entry has already been removed.
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                {
                    IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                    // The server is asked for the quick-information presentation of this change id
                    // within the project area.
                    QuickInformationDTO[] optionalChangesDTOInfo = workItemClient.GetQuickInformationPresentation(changeId, projectArea, new SubProgressMonitor(monitor, 2));
                    monitor.Worked(2);
                    // A null server response is not cached, so the next call asks the server
                    // again.
                    if (optionalChangesDTOInfo != null)
                    {
                        lock (LockObject)
                        {
                            // The first change id cached for an area creates the area's inner
                            // dictionary.
                            if (!projectAreaToQuickInfoPresentationMap.ContainsKey(projectArea.DTO.ItemId))
                            {
                                Dictionary<string, QuickInformationDTO[]> quickInfoMapForGivenProjectArea = new Dictionary<string, QuickInformationDTO[]> { { changeId, optionalChangesDTOInfo } };
                                projectAreaToQuickInfoPresentationMap.Add(projectArea.DTO.ItemId, quickInfoMapForGivenProjectArea);
                            }
                            else
                            {
                                Dictionary<string, QuickInformationDTO[]> quickInfoMapForGivenProjectArea = projectAreaToQuickInfoPresentationMap[projectArea.DTO.ItemId];
                                if (quickInfoMapForGivenProjectArea.ContainsKey(changeId))
                                {
                                    quickInfoMapForGivenProjectArea.Remove(changeId);
                                    quickInfoMapForGivenProjectArea.Add(changeId, optionalChangesDTOInfo);
                                }
                                else
                                {
                                    quickInfoMapForGivenProjectArea.Add(changeId, optionalChangesDTOInfo);
                                }
                                projectAreaToQuickInfoPresentationMap.Remove(projectArea.DTO.ItemId);
                                projectAreaToQuickInfoPresentationMap.Add(projectArea.DTO.ItemId, quickInfoMapForGivenProjectArea);
                            }
                        }
                        // The array returned is the instance just cached, so later cache hits give
                        // the caller the same object.
                        return optionalChangesDTOInfo;

                    }
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            // This is reached when the repository is missing or disconnected or the server
            // returned null. It is not reached on a cache hit or after a successful store.
            return null;
        }


        /// <summary>
        /// The whole attribute tree for the project area is cached. GetAttributeNullValue reads
        /// from it.
        /// </summary>
        public void RetrieveNullValueDetailsFromServer(ProjectAreaWorkingCopy projectArea, bool isReFetchTrue, IProgressMonitor monitor)
        {
            // This uses the same monitor budget as the other Retrieve and Fetch methods, with one
            // unit before and four around the server call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);
            try
            {
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(projectArea.Parent.ConnectionInfo.RepositoryURI);
                // The whole per-area dictionary is the cache unit. A refetch drops every attribute
                // for the area at once.
                if (projectAreaToAttributeNullvalueMap.ContainsKey(projectArea.DTO.ItemId))
                {
                    if (isReFetchTrue)
                    {
                        // After this removal a failed or disconnected fetch leaves no tree, so
                        // GetAttributeNullValue returns null for every id.
                        projectAreaToAttributeNullvalueMap.Remove(projectArea.DTO.ItemId);
                    }
                    else
                    {
                        return;
                    }
                }
                monitor.Worked(1);
                // When the repository is missing or disconnected, the method just ends and the
                // finally block marks the monitor done.
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                {
                    IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                    // The second argument is passed as null.
                    j.AttributeDTO[] attributeValues = workItemClient.GetAttributeTree(projectArea, null, new SubProgressMonitor(monitor, 2));
                    monitor.Worked(2);
                    // A non-null but empty array stores an empty dictionary, and the area then
                    // counts as fetched.
                    if (attributeValues != null)
                    {
                        lock (LockObject)
                        {
                            // The new dictionary is fully built before the shared map is touched,
                            // so readers never see a partial attribute tree.
                            Dictionary<string, j.AttributeDTO> attributes = new Dictionary<string, j.AttributeDTO>();
                            foreach (j.AttributeDTO value in attributeValues)
                            {
                                // Add throws if the tree holds two attributes with the same id,
                                // and in that case nothing is stored.
                                attributes.Add(value.Id, value);
                            }
                            // Another call may have stored a tree since the check at the top. That
                            // tree is replaced by this one.
                            if (!projectAreaToAttributeNullvalueMap.ContainsKey(projectArea.DTO.ItemId))
                            {
                                projectAreaToAttributeNullvalueMap.Add(projectArea.DTO.ItemId, attributes);
                            }
                            else
                            {
                                projectAreaToAttributeNullvalueMap.Remove(projectArea.DTO.ItemId);
                                projectAreaToAttributeNullvalueMap.Add(projectArea.DTO.ItemId, attributes);
                            }
                        }
                        // A null tree stores nothing, so GetAttributeNullValue keeps returning
                        // null until a later fetch succeeds.
                        return;
                    }
                }
            }
            finally
            {
                // Done is called on every path, including the early cache-hit return and an
                // exception from Add.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// The result is delivered through the callback rather than returned. It is cached per
        /// repository id for the lifetime of the presentation.
        /// </summary>
        public void GetIsExtendedRichTextEnabled(ITeamRepository repository, ExtendedRichTextEnabler callback)
        {
            // Starts the check and returns. The result reaches the caller only through the
            // callback.
            RTCTrace.Msg(TraceLevel.Verbose, "AbstractWorkItemEditorPresentation: Entering GetIsExtendedRichTextEnabled");
            // The status viewer is tied to the calling thread's dispatcher, like the one used for
            // the timeline fetch.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.IsExtendedRichTextEnabled);
            // IsBlocking is not set on this runner, so the runner's default decides whether Run
            // waits for the operation.
            OperationRunner<object, bool> checkIsExtendedRichTextEnabled = new OperationRunner<object, bool>(progressViewer);
            // This operation runs through the runner rather than on the calling thread. Progress
            // is reported through the status viewer created for the current dispatcher.
            checkIsExtendedRichTextEnabled.Run(delegate(object nothing, IProgressMonitor monitor)
            {
                // The runner's monitor is wrapped with a 10-unit task. A cache miss passes this
                // same monitor straight to the client call.
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.IsExtendedRichTextEnabled, 10);
                try
                {
                    lock (LockObject)
                    {
                        // A cache hit reports the full 10 units at once, so the progress viewer
                        // completes without a server call.
                        if (repositoryToExtendedRichTextMap.ContainsKey(repository.RepositoryId))
                        {
                            monitor.Worked(10);
                        }
                        else
                        {
                            // The server call runs while the shared lock is held. Concurrent
                            // callers for any repository wait here instead of issuing a second
                            // request, and every getter in this class blocks until the call
                            // returns.
                            repositoryToExtendedRichTextMap[repository.RepositoryId] = WorkItemClient.DefaultInstance.GetIsExtendedRichTextEnabled(repository, monitor);
                        }
                    }
                    // The entry is read after the lock is released. Inside the lock it was either
                    // found or just written, so the key is always present here. LockObject is
                    // static, so one repository id is fetched at most once across all instances.
                    return repositoryToExtendedRichTextMap[repository.RepositoryId];
                }
                finally
                {
                    // Done is called even when the server call throws. The exception then reaches
                    // the completion delegate as its error argument.
                    ProgressMonitorUtil.Done(monitor);
                }
            }, null, delegate(object nothing, bool result, bool isCancelled, Exception error)
            {
                // The error is traced as the exception object, not only its message as in the
                // timeline handler.
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, error);
                }
                // The callback runs whether or not an error occurred. On error it is still called
                // with whatever result the runner passes, so the caller always gets exactly one
                // notification.
                callback(result);
            });
            // This is traced as soon as Run returns, which can be before the operation or the
            // callback has run.
            RTCTrace.Msg(TraceLevel.Verbose, "AbstractWorkItemEditorPresentation: Exiting GetIsExtendedRichTextEnabled");
        }
    }
}
