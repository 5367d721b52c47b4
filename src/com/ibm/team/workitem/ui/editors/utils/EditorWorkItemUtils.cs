/*
 * Converts work-item REST DTOs into the editor's data objects, builds small command maps for link
 * edits, and writes a script-validator HTML page. The UpdateAttributesData overloads and
 * GetAttributesValuemapForGivenIds walk a DTO's attribute entries and route them into the editor
 * data. A project area triggers a project-configuration fetch and a project-area fetch, and a work
 * item type triggers an icon lookup. All other entries go to the attribute map or the
 * default-value map. UpdateWorkItemEditorData then rebuilds links, subscribers and approvals from
 * the DTO and from values already held by the editor data. The rich-hover helpers collect link
 * URLs, fetch hover data in one batch request and store each link's result back into the editor
 * data.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.apt.rest.vsclient;
using com.ibm.team.foundation.core.editor;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.IO;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.webui;
using com.ibm.team.process;
using com.ibm.team.plans.client;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.util;
using System.Text;
using com.ibm.team.workitem.ui.utils.flowdocumentutils;
using com.ibm.team.workitem.ui.wrappers;
using System.Web;
using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;

namespace com.ibm.team.workitem.ui.editors.utils {
    /// <summary>
    /// Stateless static helpers; the only field is a constant, so nothing is shared between calls
    /// except what the passed editor data objects hold.
    /// </summary>
    public class EditorWorkItemUtils {
        #region Fields
        /// <summary>
        /// Path relative to a workspace root; GetHtmlStringForScriptType combines it with that root
        /// to build the script src that loads dojo into the validator page.
        /// </summary>
        private const string RELATIVE_DOJO_PATH = @"jazz\client\eclipse\plugins\org.dojotoolkit.dojo_1.6.1.v20110910_2217\resources\dojo.js";
        #endregion Fields

        #region Methods
        /// <summary>
        /// Builds the command map for adding or removing a work-item link. For example,
        /// isAddTrue=true and source=false give cmd=addLink and end=target, plus type, name and
        /// itemId. Dictionary.Add is used, so every key appears exactly once; null values are
        /// stored as given.
        /// </summary>
        public static Dictionary<string, string> CreateMapForLinksTree(string type, string name, string workitemItemId, bool isAddTrue, bool source) {
            Dictionary<string, string> map = new Dictionary<string, string>();

            if (isAddTrue) {
                map.Add("cmd", "addLink");
            } else {
                map.Add("cmd", "removeLink");
            }
            map.Add("type", type);

            if (source) {
                map.Add("end", "source");
            } else {
                map.Add("end", "target");
            }
            map.Add("name", name);

            map.Add("itemId", workitemItemId);
            return map;
        }

        /// <summary>
        /// Same shape as CreateMapForLinksTree, but for links addressed by URI: it carries uri and
        /// comment entries instead of itemId.
        /// </summary>
        internal static Dictionary<string, string> CreateMapForRelatedLinksTree(string type, string name, string uri, string comment, bool isAddTrue, bool source) {
            Dictionary<string, string> map = new Dictionary<string, string>();

            if (isAddTrue) {
                map.Add("cmd", "addLink");
            } else {
                map.Add("cmd", "removeLink");
            }
            map.Add("type", type);
            if (source) {
                map.Add("end", "source");
            } else {
                map.Add("end", "target");
            }
            map.Add("name", name);
            map.Add("uri", uri);
            map.Add("comment", comment);

            return map;
        }

        internal static string GetLinksTreeViewWorkItemDisplayComment(string summary, int id, string typeName) {
            // The summary may carry HTML markup; it is flattened to text first, then
            // entity-decoded so the tree label shows characters such as "&amp;" as "&".
            string encodedSummary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(summary));
            // The resource format receives typeName, id and the decoded summary as arguments 0, 1
            // and 2, in that order.
            return string.Format(WorkItemUILibraryResources.EditorLinksTabTreeItemDisplayFormat, typeName, id, encodedSummary);
        }

        /// <summary>
        /// Scans the DTO's attribute entries and keeps only summary, id and stateGroup; any other
        /// key is ignored. When an entry is absent, the defaults stay in place: summary null, id 0,
        /// stateGroup null.
        /// </summary>
        internal static WorkItemDisplayWrapper GetWrapperObjectForEditorLinksTreeItem(WorkItemDTO workItem, ITeamRepository teamRepository, IProgressMonitor monitor = null) {
            AttributeEntry[] attributes = workItem.Attributes;
            string summary = null;
            int id = 0;
            int? stateGroup = null;
            if (attributes != null && attributes.Length > 0) {
                for (int i = 0; i < attributes.Length; i++) {
                    string key = attributes[i].Key;
                    switch (key) {
                        case "summary":
                            // Expects the value to be a ContentDTO; the cast fails for any other
                            // type, and reading Content fails when the value is null.
                            summary = ((ContentDTO)attributes[i].Value).Content;
                            break;
                        case "id":
                            UIItemDTO idDto = (UIItemDTO)attributes[i].Value;
                            if (idDto != null) {
                                // The id arrives as a string inside a UIItemDTO. For example, "42"
                                // parses to 42; a non-numeric string makes int.Parse throw
                                // FormatException.
                                id = int.Parse(idDto.Id);
                            }
                            break;
                        case "stateGroup":
                            UIItemDTO stateGroupDto = (UIItemDTO)attributes[i].Value;
                            if (stateGroupDto != null) {
                                // Parsed the same way as the id; stateGroup stays null when the
                                // entry is missing or its value is null.
                                stateGroup = int.Parse(stateGroupDto.Id);
                            }
                            break;
                    }
                }
            }
            WorkItemDisplayWrapper wrapper = new WorkItemDisplayWrapper(teamRepository.ConnectionInfo.RepositoryURI, workItem.ItemId, summary, id, stateGroup);
            return wrapper;
        }
        /// <summary>
        /// Overload for a WorkItemSummary, whose fields are already typed. A null State gives a
        /// null stateGroup instead of failing.
        /// </summary>
        internal static WorkItemDisplayWrapper GetWrapperObjectForEditorLinksTreeItem(WorkItemSummary workItem, ITeamRepository teamRepository, IProgressMonitor monitor = null) {
            int? stateGroup = workItem.State == null ? (int?)null : workItem.State.StateGroup;
            WorkItemDisplayWrapper wrapper = new WorkItemDisplayWrapper(teamRepository.ConnectionInfo.RepositoryURI, workItem.ItemId, workItem.Summary, workItem.Id, stateGroup);
            return wrapper;
        }
        /// <summary>
        /// Rebuilds the links, subscribers and approvals lists in that order. Each step clears its
        /// list first, so calling this again replaces the data instead of appending to it.
        /// Subscribers come from the stored "internalSubscriptions" attribute, and approvals use
        /// editorData.ProjectArea. Both are read from what the editor data already holds, such as
        /// the values the UpdateAttributesData overloads store.
        /// </summary>
        public static void UpdateWorkItemEditorData(OpenWorkItemEditorData editorData, WorkItemDTO workingCopy, IProgressMonitor monitor) {
            UpdateLinkTreeItemData(editorData, workingCopy, monitor);
            UpdateSubscribersData(editorData);
            UpdateApprovalsData(editorData, workingCopy);
        }

        /// <summary>
        /// Variant for the web editor data. Unlike the OpenWorkItemEditorData overload, it sets no
        /// mode flags and does not honour a pending type change. The project-area branch reports 40
        /// and 50 units of progress, and the type branch reports 90.
        /// </summary>
        public static void UpdateAttributesData(WorkItemWebEditorData editorData, WorkItemDTO workingCopy, IProgressMonitor monitor) {
            // BeginWork hands back the monitor used from here on; the finally block calls Done on
            // it even if a fetch throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try {
                if(workingCopy.Attributes != null && workingCopy.Attributes.Length > 0) {
                    for(int index = 0; index < workingCopy.Attributes.Length; index++) {
                        string key = workingCopy.Attributes[index].Key;
                        object value = workingCopy.Attributes[index].Value;
                        if(key.Equals("projectArea")) {
                            string projectAreaId = ((UIItemDTO)value).Id;
                            ProjectConfigurationDTO dto = PlansClient.DefaultInstance.GetProjectConfiguration(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 40));
                            monitor.Worked(40);
                            // The project area is looked up by the UUID carried as the Id of the
                            // projectArea attribute's UIItemDTO, which the cast above requires.
                            ProjectAreaWorkingCopy projectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                            monitor.Worked(50);
                            editorData.ProjectArea = projectArea;

                            // The raw UIItemDTO is still stored under "projectArea" so the
                            // attribute map holds every entry from the DTO.
                            editorData.UpdateWorkItemAttributeMap(key, value);
                        } else if(key.Equals("workItemType")) {
                            // The as-cast yields null for a value of another type; the branch is
                            // then skipped and Type and TypeId keep their previous values.
                            UIItemDTO workItemTypes = value as UIItemDTO;
                            if(workItemTypes != null) {
                                Uri wiIconUri = ImageLocationFetcher.GetImageLocation(workItemTypes.IconUrl, editorData.Repository, new SubProgressMonitor(monitor, 90));
                                monitor.Worked(90);
                                // The editor's type is rebuilt from the DTO's id and label
                                // together with the icon URI resolved through the repository.
                                editorData.Type = new WorkItemType(workItemTypes.Id, workItemTypes.Label, wiIconUri, null);
                                editorData.TypeId = workItemTypes.Id;
                                editorData.UpdateWorkItemAttributeMap(key, workItemTypes);
                            }
                        } else {
                            editorData.UpdateWorkItemAttributeMap(key, value);
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same walk as the web-editor overload, with two additions. FillInModeDetails sets the
        /// output-format and progress-mode flags from the project configuration. While a type
        /// change is pending, the chosen target type replaces the type read from the DTO.
        /// </summary>
        public static void UpdateAttributesData(OpenWorkItemEditorData editorData, WorkItemDTO workingCopy, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try {
                if(workingCopy.Attributes != null && workingCopy.Attributes.Length > 0) {
                    for(int index = 0; index < workingCopy.Attributes.Length; index++) {
                        string key = workingCopy.Attributes[index].Key;
                        object value = workingCopy.Attributes[index].Value;
                        if(key.Equals("projectArea")) {
                            string projectAreaId = ((UIItemDTO)value).Id;
                            ProjectConfigurationDTO dto = PlansClient.DefaultInstance.GetProjectConfiguration(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 40));
                            // The mode flags are set as soon as the configuration arrives, before
                            // the project area itself is fetched.
                            FillInModeDetails(editorData, dto);
                            monitor.Worked(40);
                            ProjectAreaWorkingCopy projectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                            monitor.Worked(50);
                            editorData.ProjectArea = projectArea;

                            editorData.UpdateWorkItemAttributeMap(key, value);
                        } else if(key.Equals("workItemType")) {
                            UIItemDTO workItemTypes = value as UIItemDTO;
                            // The type is taken from the editable-properties list entry whose id
                            // equals TypeChangedTypeId. If no entry matches, workItemTypes becomes
                            // null and the type is left unchanged.
                            if (editorData.IsTypeChange) {
                                workItemTypes = GetTypeFromEditableProperties(editorData.GetWorkItemEditablePropertiesMap(), editorData.TypeChangedTypeId);
                            }
                            if (workItemTypes != null) {
                                Uri wiIconUri = ImageLocationFetcher.GetImageLocation(workItemTypes.IconUrl, editorData.Repository, new SubProgressMonitor(monitor, 90));
                                monitor.Worked(90);
                                editorData.Type = new WorkItemType(workItemTypes.Id, workItemTypes.Label, wiIconUri, null);
                                editorData.TypeId = workItemTypes.Id;
                                editorData.UpdateWorkItemAttributeMap(key, workItemTypes);
                            }
                        } else {
                            editorData.UpdateWorkItemAttributeMap(key, value);
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Filtered overload. Every attribute is still walked, but only some go into the
        /// default-value map. Summary and description are always kept, and other keys are kept only
        /// when listed in attributeids; the rest are dropped. Project area and type are handled as
        /// in the unfiltered overload.
        /// </summary>
        public static void UpdateAttributesData(OpenWorkItemEditorData editorData, WorkItemDTO workingCopy, List<string> attributeids, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try {
                // An empty or null id list loads nothing at all, not even the project area. The
                // return sits inside the try, so the finally block still calls monitor.Done.
                if(attributeids == null || attributeids.Count <= 0) return;
                if(workingCopy.Attributes != null && workingCopy.Attributes.Length > 0) {
                    for(int index = 0; index < workingCopy.Attributes.Length; index++) {
                        string key = workingCopy.Attributes[index].Key;
                        object value = workingCopy.Attributes[index].Value;
                        if(key.Equals("projectArea")) {
                            string projectAreaId = ((UIItemDTO)value).Id;
                            ProjectConfigurationDTO dto = PlansClient.DefaultInstance.GetProjectConfiguration(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 40));
                            FillInModeDetails(editorData, dto);
                            monitor.Worked(40);
                            ProjectAreaWorkingCopy projectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                            monitor.Worked(50);
                            editorData.ProjectArea = projectArea;

                            editorData.UpdateWorkItemAttributeMap(key, value);
                        } else if(key.Equals("workItemType")) {
                            UIItemDTO workItemTypes = value as UIItemDTO;
                            if (editorData.IsTypeChange) {
                                workItemTypes = GetTypeFromEditableProperties(editorData.GetWorkItemEditablePropertiesMap(), editorData.TypeChangedTypeId);
                            }
                            if(workItemTypes != null) {
                                Uri wiIconUri = ImageLocationFetcher.GetImageLocation(workItemTypes.IconUrl, editorData.Repository, new SubProgressMonitor(monitor, 90));
                                monitor.Worked(90);
                                editorData.Type = new WorkItemType(workItemTypes.Id, workItemTypes.Label, wiIconUri, null);
                                editorData.TypeId = workItemTypes.Id;
                                editorData.UpdateWorkItemAttributeMap(key, workItemTypes);
                            }
                        } else if (key.Equals("summary") || key.Equals("description")) {
                            editorData.AddToAtrributeToDefaultValueMap(key, value);
                        } else if(!string.IsNullOrEmpty(key) && attributeids.Contains(key)) {
                            editorData.AddToAtrributeToDefaultValueMap(key, value);
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Works like the filtered UpdateAttributesData overload but also returns what it kept,
        /// keyed by attribute id. The workItemType entry is never stored or returned. With no ids,
        /// the result is an empty map. Because map.Add is used, a key repeated in the DTO would
        /// throw ArgumentException.
        /// </summary>
        public static Dictionary<string, object> GetAttributesValuemapForGivenIds(OpenWorkItemEditorData editorData, WorkItemDTO workingCopy, List<string> attributeids, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            Dictionary<string, object> map = new Dictionary<string, object>();
            try {
                if(attributeids == null || attributeids.Count <= 0) return map;
                if(workingCopy.Attributes != null && workingCopy.Attributes.Length > 0) {
                    for(int index = 0; index < workingCopy.Attributes.Length; index++) {
                        string key = workingCopy.Attributes[index].Key;
                        object value = workingCopy.Attributes[index].Value;
                        if(key.Equals("projectArea")) {
                            string projectAreaId = ((UIItemDTO)value).Id;
                            ProjectConfigurationDTO dto = PlansClient.DefaultInstance.GetProjectConfiguration(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 40));
                            FillInModeDetails(editorData, dto);
                            monitor.Worked(40);
                            ProjectAreaWorkingCopy projectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(editorData.Repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                            monitor.Worked(50);
                            editorData.ProjectArea = projectArea;

                            editorData.UpdateWorkItemAttributeMap(key, value);
                            // The project area goes into the returned map whether or not its id
                            // appears in attributeids.
                            map.Add(key, value);
                        } else if(key.Equals("workItemType")) {
                            //Nothing will be used for type
                            continue;
                        } else if (key.Equals("summary") || key.Equals("description")) {
                            editorData.AddToAtrributeToDefaultValueMap(key, value);
                            map.Add(key, value);
                        } else if(!string.IsNullOrEmpty(key) && attributeids.Contains(key)) {
                            editorData.AddToAtrributeToDefaultValueMap(key, value);
                            map.Add(key, value);
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
            return map;
        }
        /// <summary>
        /// Compares case-insensitively through ToLower: "Mixed" sets IsOutputFormatModeMixed to
        /// true, and "TimeSpent" sets IsProgressModeTimeSpent to true. A null or empty value sets
        /// the flag to false. A null modeData leaves both flags as they were.
        /// </summary>
        public static void FillInModeDetails(OpenWorkItemEditorData data, ProjectConfigurationDTO modeData) {
            if (modeData != null) {
                data.IsOutputFormatModeMixed = !string.IsNullOrEmpty(modeData.OutputFormat) && modeData.OutputFormat.ToLower().Equals("mixed");
                data.IsProgressModeTimeSpent = !string.IsNullOrEmpty(modeData.ProgressMode) && modeData.ProgressMode.ToLower().Equals("timespent");
            }
        }

        /// <summary>
        /// Linear search of the "workItemType" entry in the editable-properties map. It returns
        /// null when that key is absent, its array is null or no id matches; Equals makes the match
        /// ordinal and case-sensitive. The dictionary itself must be non-null.
        /// </summary>
        private static UIItemDTO GetTypeFromEditableProperties(Dictionary<string, UIItemDTO[]> dictionary, string id) {
            if(dictionary.ContainsKey("workItemType")) {
                UIItemDTO[] types = dictionary["workItemType"];
                if(types == null) return null;
                foreach(UIItemDTO type in types) {
                    if(type.Id.Equals(id)) {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works in two passes over the link types. The first collects the distinct link URLs so
        /// hover data can be fetched in a single server request. The second builds one
        /// EditorLinksDataFields per link type and looks up each link's hover data in that batch
        /// result. The list is cleared first, so earlier link data is replaced.
        /// </summary>
        private static void UpdateLinkTreeItemData(OpenWorkItemEditorData editorData, WorkItemDTO workItemDto, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try {
                editorData.ClearWorkItemLinkDataList();
                LinkTypeDTO[] linksDto = workItemDto.LinkTypes;
                if(linksDto != null) {
                    JSONObject richHoverDataObject = null;
                    List<string> links = new List<string>();
                    foreach(LinkTypeDTO linkType in linksDto) {
                        if(linkType == null || linkType.LinkDTOs == null) continue;
                        foreach(LinkDTO linkTargetDto in linkType.LinkDTOs) {
                            if(linkTargetDto == null || string.IsNullOrEmpty(linkTargetDto.Url))
                                continue;
                            // List.Contains keeps each URL once, in the order it first appears, so
                            // the batch request carries no duplicates.
                            if(!links.Contains(linkTargetDto.Url))
                                links.Add(linkTargetDto.Url);
                        }
                    }
                    if(links.Count > 0) {
                        // With no URLs the batch object stays null, and every per-link lookup
                        // below receives null.
                        richHoverDataObject = RichHoverUtil.GetHoverData(editorData.Repository, links.ToArray(), new SubProgressMonitor(monitor, 20));
                    }
                    // This second pass does not skip null link types or null link entries as the
                    // first pass did, so those must be non-null here.
                    foreach(LinkTypeDTO linkType in linksDto) {
                        EditorLinksDataFields linkTreeData = new EditorLinksDataFields();
                        linkTreeData.Id = linkType.Id;
                        // DisplayName must be non-null for Trim; the surrounding whitespace is
                        // removed for display in the tree.
                        linkTreeData.DisplayName = linkType.DisplayName.Trim();
                        // Every link type resolves its icon through a 20-unit sub-monitor, so the
                        // number of such calls grows with the number of link types.
                        var uri = ImageLocationFetcher.GetImageLocation(linkType.IconUrl, editorData.Repository, new SubProgressMonitor(monitor, 20));
                        linkTreeData.IconUrl = uri;
                        linkTreeData.IsSingleValued = linkType.IsSingleValued;
                        linkTreeData.IsSource = linkType.IsSource;
                        linkTreeData.IsSymmetric = linkType.IsSymmetric;
                        linkTreeData.IsUserDeleteable = linkType.IsUserDeleteable;
                        linkTreeData.IsUserWriteable = linkType.IsUserWriteable;
                        linkTreeData.ItemType = linkType.ItemType;
                        // A link type with no links is still added to the tree, with LinkDataList
                        // left unassigned.
                        if(linkType.LinkDTOs != null && linkType.LinkDTOs.Length > 0) {
                            linkTreeData.LinkDataList = new List<LinkData>();
                            foreach(LinkDTO target in linkType.LinkDTOs) {
                                LinkData linkData = new LinkData();
                                linkData.Comment = target.Comment;
                                linkData.ItemId = target.ItemId;
                                // Work-item targets become WorkItemDisplayWrapper objects carrying
                                // id, summary and state group for the tree label; any other target
                                // object is kept as-is.
                                if(target.Target != null && target.Target is WorkItemDTO) linkData.Target = GetWrapperObjectForEditorLinksTreeItem((WorkItemDTO)target.Target, editorData.Repository, new SubProgressMonitor(monitor, 70));
                                else linkData.Target = target.Target;
                                linkData.Url = target.Url;
                                // Both Url and Weburi are set from the same link URL.
                                linkData.Weburi = target.Url;
                                linkData.IconUri = GetIconUrlFromTarget(target, editorData.Repository, linkType.ItemType);
                                // Hover data is matched by URL against the batch result fetched in
                                // the first pass.
                                linkData.HoverData = RichHoverUtil.GetHoverData(richHoverDataObject, linkData.Url);
                                linkTreeData.LinkDataList.Add(linkData);
                            }
                        }
                        editorData.AddLinkTreeItemData(linkTreeData);
                    }
                }
            } finally {
                monitor.Done();
            }
        }
        /// <summary>
        /// Reads the stored "internalSubscriptions" attribute value. If it is not a ListDTO, or it
        /// has no items, the subscribers list is left empty after clearing. Items that are not
        /// ContributorDTO are skipped.
        /// </summary>
        private static void UpdateSubscribersData(OpenWorkItemEditorData editorData) {
            editorData.ClearWorkItemSubscribersList();
            ListDTO subscribers = editorData.GetworkItemAttributeValue("internalSubscriptions") as ListDTO;
            if(subscribers != null && subscribers.Items != null && subscribers.Items.Length > 0) {
                for(int index = 0; index < subscribers.Items.Length; index++) {
                    ContributorDTO contributor = subscribers.Items[index] as ContributorDTO;
                    if(contributor == null) continue;
                    WorkItemContributorWrapper wrapper = new WorkItemContributorWrapper(editorData.Repository.ConnectionInfo.RepositoryURI, contributor.Name, contributor.UserId, contributor.ItemId, contributor.LocationUri, contributor.EmailAddress);
                    editorData.AddSubscribersData(wrapper);
                }
            }
        }
        /// <summary>
        /// Approval states and types are resolved through the presentation layer for
        /// editorData.ProjectArea. If the state dictionary comes back null, nothing is added after
        /// clearing. Any id missing from a dictionary falls back to an object whose id and label
        /// are both the raw id.
        /// </summary>
        private static void UpdateApprovalsData(OpenWorkItemEditorData editorData, WorkItemDTO workItemDto) {
            editorData.ClearWorkItemApprovalsList();
            ApprovalDescriptorDTO[] approvalsDto = workItemDto.Approvals;
            Dictionary<string, ApprovalState> approvalStateDictionary = WorkItemEditorPresentation.DefaultInstance.GetApprovalStateInformation(editorData.ProjectArea, true);
            Dictionary<string, ApprovalType> approvalTypeDictionary = WorkItemEditorPresentation.DefaultInstance.GetApprovalTypesInformation(editorData.ProjectArea, true);
            if(approvalsDto != null && approvalStateDictionary != null) {
                foreach(ApprovalDescriptorDTO approvalDesc in approvalsDto) {
                    EditorApprovalDataFields approvalsData = new EditorApprovalDataFields();
                    approvalsData.Id = approvalDesc.Id;
                    approvalsData.Name = approvalDesc.Name;
                    approvalsData.DueDate = approvalDesc.DueDate;

                    // For example, a cumulative state "s" absent from the dictionary becomes
                    // ApprovalState("s", "s", null), so the UI shows the raw id.
                    approvalsData.CumulativeState =
                        approvalStateDictionary.ContainsKey(approvalDesc.CumulativeState) ? approvalStateDictionary[approvalDesc.CumulativeState] :
                        new ApprovalState(approvalDesc.CumulativeState, approvalDesc.CumulativeState, null);


                    approvalsData.ApprovalType =
                        approvalTypeDictionary.ContainsKey(approvalDesc.ApprovalType) ? approvalTypeDictionary[approvalDesc.ApprovalType] :
                        new ApprovalType(approvalDesc.ApprovalType, approvalDesc.ApprovalType, null);

                    if(approvalDesc.Approvals != null && approvalDesc.Approvals.Length > 0) {
                        approvalsData.Approvals = new List<ApprovalsData>();
                        foreach(ApprovalDTO approvalData in approvalDesc.Approvals) {
                            ApprovalsData data = new ApprovalsData();
                            // Each ApprovalDTO must carry a non-null Approver, since its user id,
                            // item id and name are read directly.
                            data.ApproverUserId = approvalData.Approver.UserId;
                            data.ApproverItemId = approvalData.Approver.ItemId;
                            data.ApproverName = approvalData.Approver.Name;
                            // A null approval state is treated as the pending state id, which is
                            // used as both id and label when the dictionary has no entry for it.
                            data.State = approvalData.State != null ? (approvalStateDictionary.ContainsKey(approvalData.State) ? approvalStateDictionary[approvalData.State] : new ApprovalState(approvalData.State, approvalData.State, null)) : new ApprovalState("com.ibm.team.workitem.approvalState.pending", "com.ibm.team.workitem.approvalState.pending", null);
                            approvalsData.Approvals.Add(data);
                        }
                    }
                    editorData.AddWorkItemApprovalData(approvalsData);
                }
            }
        }
        /// <summary>
        /// Returns an icon only for work-item link types whose target is a WorkItemDTO. The icon
        /// comes from the first workItemType entry with a non-null value; every other case returns
        /// null. The lookup passes no progress monitor.
        /// </summary>
        private static Uri GetIconUrlFromTarget(LinkDTO linkItem, ITeamRepository repository, string itemType) {
            if(string.IsNullOrEmpty(itemType)) return null;
            if(itemType.Equals(LinkTypes.WorkItem)) {
                WorkItemDTO workitem = linkItem.Target as WorkItemDTO;
                if(workitem != null && workitem.Attributes != null) {
                    foreach(AttributeEntry attributeEntry in workitem.Attributes) {
                        if(attributeEntry.Key.Equals("workItemType")) {
                            UIItemDTO types = (UIItemDTO)attributeEntry.Value;
                            if(types != null) {
                                Uri wiIconUri = ImageLocationFetcher.GetImageLocation(types.IconUrl, repository, null);
                                return wiIconUri;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Moves or inserts an item so it ends up at index, matching on Id. For example, [A, B, C]
        /// with index 0 and an item carrying C's id removes C and reinserts it, giving [C, A, B].
        /// In that case the object already in the list is returned and the passed item is
        /// discarded. A new id is inserted, so the list grows by one. The index applies after
        /// removal and must be within the list's bounds, or Insert throws. A null item changes
        /// nothing.
        /// </summary>
        internal static UIItemDTO InsertUIItemToList(List<UIItemDTO> list, int index, UIItemDTO item) {
            bool itemPresent = false;
            UIItemDTO returnItem = null;
            if(item != null) {
                foreach(UIItemDTO uiItem in list) {
                    if(uiItem.Id.Equals(item.Id)) {
                        itemPresent = true;
                        returnItem = uiItem;
                        break;
                    }
                }
                if(!itemPresent) {
                    list.Insert(index, item);
                } else {
                    list.Remove(returnItem);
                    list.Insert(index, returnItem);
                }
            }
            // Returns the entry already in the list when the id was present, otherwise item
            // itself (null when item is null).
            return returnItem ?? item;
        }

        /// <summary>
        /// Only the validator provider type produces a page; every other type returns null. The
        /// page loads dojo, and once dojo is ready it calls the host's OnSuccessfulPageLoad. Its
        /// HolderScript function loads the module named by scriptID, creates it, and calls
        /// validate. It then passes "true" or "false" to the host's CommunicateOnValidationResult.
        /// The page is written to MYHTML.html in the temp edit folder, replacing any earlier copy,
        /// and that path is returned.
        /// </summary>
        internal static string GetHtmlStringForScriptType(string scriptID, ValueProviderType providerType) {
            if(providerType.Equals(ValueProviderType.validator)) {
                StringBuilder strb = new StringBuilder();
                String dirPath = Path.Combine(Path.GetTempPath(), EditorConstants.EditFolder);
                // The directory is turned into a Uri so that its AbsolutePath can be registered as
                // the "com.example" dojo module path.
                Uri ui = new Uri(dirPath);
                string p4_workspace = "C:\\work_area\\RTC_Eclipse_Client_3.5\\";
                // Mark-of-the-web comment: a browser control loading this file from disk treats it
                // as Internet-zone content rather than local-machine content.
                strb.Append("<!-- saved from url=(0014)about:internet -->\n");
                strb.Append("<html>\n" + "<head>\n");
                strb.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">\n");
                strb.Append("<script src=\" " + Path.Combine(p4_workspace, RELATIVE_DOJO_PATH) + " \"></script> \n");
                // window.external is the host object exposed by the embedding browser control; the
                // page reports back to the application only through these calls.
                strb.Append("<script> \n  dojo.ready(function(){ \nwindow.external.OnSuccessfulPageLoad(); \n          });  \n </script> \n ");
                strb.Append("<script> function HolderScript (attr, workitem, conf) { \n dojo.registerModulePath(\"com.example\",\"" + ui.AbsolutePath +
                    "\"); \n dojo.registerModulePath(\"com.ibm.team.workitem.api.common\",\"file:///C:/RTC_Work_Area/scriptwork/commonapi/resources\");\n" +
                                   " dojo.registerModulePath(\"com.ibm.jdojo.util\",\"file:///C:/RTC_Work_Area/scriptwork/runtimeweb/resources/util\"); \ndojo.require(\"" + scriptID + "\"); \n dojo.require(\"com.ibm.team.workitem.api.common.Status\"); \nvar pa = new " +
                                   scriptID + "(attr,workitem,conf); \nvar s = pa.validate(attr,workitem,conf); \n var Status= com.ibm.team.workitem.api.common.Status; \n if(s == Status.OK_STATUS) { \n " +
                                   "window.external.CommunicateOnValidationResult(attr, \"true\"); \n } \n else { \nwindow.external.CommunicateOnValidationResult(attr, \"false\"); \n }  } \n </script> \n");
                strb.Append("</head>\n" + "<BODY>\n");
                strb.Append("<h1 id=\"greeting\">Validating ... Please Wait</h1> \n");
                strb.Append("</body>\n</html>\n");
                // Appends a directory separator only when it is missing, so the file name can be
                // concatenated directly.
                string dir = dirPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? dirPath : dirPath + System.IO.Path.DirectorySeparatorChar;
                // StreamWriter creates or overwrites the file with UTF-8 encoding; Close flushes
                // it before the path is returned.
                StreamWriter writer = new StreamWriter(dir + "MYHTML.html");
                writer.WriteLine(strb.ToString());
                writer.Close();
                return dir + "MYHTML.html";
            } else {
                return null;
            }
        }
        #endregion Methods

        #region RichHoverData
        /// <summary>
        /// This method will call the Server API to get all hover data for the already present links in the work item
        /// </summary>
        /// <param name="data"></param>
        /// <param name="monitor"></param>
        public static void FillInRichHoverLinkDetails(OpenWorkItemEditorData data, IProgressMonitor monitor) {
            // Takes the links already recorded in the editor data and fetches hover data for all
            // of them in one request. It then stores each link's entry from that result. If the
            // fetch returns null, no entries are updated. A null data argument only starts and
            // ends the monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try {
                if(data != null) {
                    List<string> links = data.GetRichHoverLinks();

                    if(links != null && links.Count > 0) {
                        JSONObject richHoverDataObj = RichHoverUtil.GetHoverData(data.Repository, links.ToArray(), new SubProgressMonitor(monitor, 90));
                        monitor.Worked(90);
                        if(richHoverDataObj != null) {
                            foreach(string link in links) {
                                RichHoverData hoverData = RichHoverUtil.GetHoverData(richHoverDataObj, link);
                                FillInRichHoverLinkDetails(data, link, hoverData);
                            }
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Extracts every link from an HTML value and records each one with null hover data. The
        /// monitor overload later fetches hover data for the links returned by GetRichHoverLinks.
        /// </summary>
        public static void FillInRichHoverLinkDetails(OpenWorkItemEditorData data, string value) {
            if(data != null && !string.IsNullOrEmpty(value)) {
                List<string> links = HtmlParser.ParseHtmlAndGetLinks(value);
                if(links != null) {
                    foreach(string link in links) {
                        FillInRichHoverLinkDetails(data, link, null);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one link and its hover data (which may be null) to the editor data's map; null data
        /// or an empty link is ignored.
        /// </summary>
        public static void FillInRichHoverLinkDetails(OpenWorkItemEditorData data, string hLink, RichHoverData hData) {
            if(data != null && !string.IsNullOrEmpty(hLink)) {
                data.AddToRichHoverLinksMap(hLink, hData);
            }
        }

        /// <summary>
        /// This method gets the connection handler for the give uri, to be used while getting hover data
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static ITeamRepository GetConnectedRepositoryForUri(string uri) {
            ITeamRepository connectionHandle;
            // The managed-repository check fills connectionHandle through the out parameter. The
            // handle is returned only when the check succeeds and the handle is non-null;
            // otherwise the method returns null.
            if(TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out connectionHandle)) {
                if(connectionHandle != null) return connectionHandle;
            }
            return null;
        }
        #endregion RichHoverData
    }
}
