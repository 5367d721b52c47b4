using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.valueset.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using TimeLineItemDTO = com.ibm.team.tpt.rest.items.UIItemDTO;

namespace com.ibm.team.workitem.client.internalimpl
{
    /// <summary>
    /// Stateless; every call resolves the work item services of the repository it is given (or of
    /// the project area's repository), so the one shared instance serves any repository.
    /// </summary>
    public class WorkItemClient : IWorkItemClient
    {
        /// <summary>
        /// The attribute that holds the type of a work item.
        /// </summary>
        private const string WorkItemTypeAttribute = "workItemType";

        /// <summary>
        /// The attribute whose values are the workflow actions of a state.
        /// </summary>
        private const string ActionValuesAttribute = "actionValues";

        /// <summary>
        /// The severity of a report that tells of a failure.
        /// </summary>
        private const int SeverityError = 4;

        private static readonly WorkItemClient instance = new WorkItemClient();

        private WorkItemClient()
        {
        }

        public static WorkItemClient DefaultInstance
        {
            get { return instance; }
        }

        private static ServiceInterfaceManager GetManager(ITeamRepository repository)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
        }

        private static IWorkItemRestService GetService(ITeamRepository repository)
        {
            return GetManager(repository).GetWorkItemRestServiceInterface<IWorkItemRestService>();
        }

        private static IValueSetRestService GetValueSetService(ITeamRepository repository)
        {
            return GetManager(repository).GetWorkItemRestServiceInterface<IValueSetRestService>();
        }

        /// <summary>
        /// The service that describes the pickers of linked (OSLC) change requests.
        /// </summary>
        public static ICALMFoundationRestService GetCALMService(ITeamRepository repository)
        {
            return GetManager(repository).GetCALMRestServiceInterface<ICALMFoundationRestService>();
        }

        private static void CheckProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
        }

        #region Work items

        /// <summary>
        /// The four flags ask for the attributes, the links, the approvals and the history of the
        /// work item, in this order; the summary members of the DTO come in any case.
        /// </summary>
        public WorkItemDTO GetWorkItem(string itemId, ITeamRepository repository, bool reportableOnly, bool resolvedDate, bool startDate, bool targetDate, IProgressMonitor monitor)
        {
            ParmsGetWorkItem2 parms = new ParmsGetWorkItem2();
            parms.itemId = itemId;
            SetIncludes(parms, reportableOnly, resolvedDate, startDate, targetDate);
            return GetService(repository).getWorkItemDTO2(parms, monitor);
        }

        /// <summary>
        /// Looks the work item up by its number, given as text (e.g. "42").
        /// </summary>
        public WorkItemDTO GetWorkItemById(string id, ITeamRepository repository, bool reportableOnly, bool resolvedDate, bool startDate, bool targetDate, IProgressMonitor monitor)
        {
            ParmsGetWorkItem2 parms = new ParmsGetWorkItem2();
            parms.id = id;
            SetIncludes(parms, reportableOnly, resolvedDate, startDate, targetDate);
            return GetService(repository).getWorkItemDTO2(parms, monitor);
        }

        private static void SetIncludes(ParmsGetWorkItem2 parms, bool attributes, bool links, bool approvals, bool history)
        {
            parms.includeAttributes = attributes;
            parms.includeLinks = links;
            parms.includeApprovals = approvals;
            parms.includeHistory = history;
        }

        /// <summary>
        /// Only the named attributes of the work item, found by item id or else by number.
        /// </summary>
        public WorkItemDTO GetWorkItemAttributes(string itemId, string id, ITeamRepository repository, string[] attributeIds, IProgressMonitor monitor)
        {
            ParmsGetWorkItem2 parms = new ParmsGetWorkItem2();
            parms.itemId = itemId;
            parms.id = itemId == null ? id : null;
            parms.attributes = attributeIds;
            parms.includeAttributes = true;
            parms.includeLinks = false;
            return GetService(repository).getWorkItemDTO2(parms, monitor);
        }

        /// <summary>
        /// The work item with its history (its changes, newest last); a null flag leaves it to the
        /// server whether link changes are part of it.
        /// </summary>
        public WorkItemDTO GetWorkItemHistory(string itemId, ITeamRepository repository, bool? includeLinkHistory, IProgressMonitor monitor)
        {
            ParmsGetWorkItem2 parms = new ParmsGetWorkItem2();
            parms.itemId = itemId;
            parms.includeAttributes = false;
            parms.includeLinks = false;
            parms.includeHistory = true;
            parms.includeLinkHistory = includeLinkHistory;
            return GetService(repository).getWorkItemDTO2(parms, monitor);
        }

        /// <summary>
        /// A work item the server fills in for the project area and type without storing it: no
        /// item id is sent, so it comes back with the initial values of a new one.
        /// </summary>
        public WorkItemDTO GetNewWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetWorkItem2 parms = new ParmsGetWorkItem2();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.includeAttributes = true;
            parms.includeLinks = true;
            return GetService(projectArea.Parent).getWorkItemDTO2(parms, monitor);
        }

        /// <summary>
        /// Saves a work item of the project area; without an item id a new one of the given type is
        /// created. attributeIds and attributeValues are parallel arrays. The type goes with the
        /// attributes unless they name it already.
        /// </summary>
        public OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIds, string[] attributeValues,
            string[] additionalSaveParameters, string[] approvalValues, string[] linkValues, string action, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsPostWorkItem2 parms = new ParmsPostWorkItem2();
            parms.itemId = itemId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.action = action;
            List<string> ids = new List<string>(attributeIds ?? new string[0]);
            List<string> values = new List<string>(attributeValues ?? new string[0]);
            if (!String.IsNullOrEmpty(typeId) && !ids.Contains(WorkItemTypeAttribute))
            {
                ids.Add(WorkItemTypeAttribute);
                values.Add(typeId);
            }
            parms.attributeIdentifiers = ids.ToArray();
            parms.attributeValues = values.ToArray();
            parms.additionalSaveParameters = additionalSaveParameters;
            parms.updateApprovals = approvalValues;
            parms.updateLinks = linkValues;
            return GetService(projectArea.Parent).postWorkItem2(parms, monitor);
        }

        /// <summary>
        /// Saves the changes of an existing work item. stateId is the state the changes were made
        /// on: when the work item changed since, the report says so and nothing is saved. An
        /// action moves the work item along its workflow. Links go as JSON commands
        /// ({"cmd":"addLink"|"removeLink","type":..,"end":"source"|"target","itemId":..}).
        /// </summary>
        public OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIds, string[] attributeValues,
            string[] linkValues, string[] approvalValues, string action, IProgressMonitor monitor)
        {
            ParmsPostWorkItem2 parms = new ParmsPostWorkItem2();
            parms.itemId = itemId;
            parms.stateId = stateId;
            parms.attributeIdentifiers = attributeIds;
            parms.attributeValues = attributeValues;
            parms.updateLinks = linkValues;
            parms.updateApprovals = approvalValues;
            parms.action = action;
            return GetService(repository).postWorkItem2(parms, monitor);
        }

        /// <summary>
        /// Sets the same attribute values on every work item; one report per work item.
        /// </summary>
        public OperationReportDTO[] BulkEditWorkItems(string[] itemIds, string[] attributeIds, string[] attributeValues, ITeamRepository repository, IProgressMonitor monitor)
        {
            ParmsBulkUpdate parms = new ParmsBulkUpdate();
            parms.itemIds = itemIds;
            parms.attributeIdentifiers = attributeIds;
            parms.attributeValues = attributeValues;
            return GetService(repository).postBulkChangeWorkItems(parms, monitor);
        }

        /// <summary>
        /// Resolves each work item by the action of its current state whose id or name ends with
        /// "Resolve"; one report per work item, in order. A work item whose state offers no such
        /// action gets an error report and stays as it is.
        /// </summary>
        public List<OperationReportDTO> ResolveWorkItems(List<WorkItemSyncDTO> workItems, ITeamRepository repository, IProgressMonitor monitor)
        {
            List<OperationReportDTO> reports = new List<OperationReportDTO>(workItems.Count);
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, Math.Max(1, workItems.Count) * 3);
            try
            {
                foreach (WorkItemSyncDTO workItem in workItems)
                {
                    WorkItemDTO current = GetWorkItem(workItem.WorkItemItemId, repository, true, false, false, false, new SubProgressMonitor(monitor, 1));
                    string stateId = current.State != null ? current.State.Id : null;
                    UIItemDTO[] actions = GetValues(current.ItemId, repository, ActionValuesAttribute, null, null, stateId, null, new SubProgressMonitor(monitor, 1));
                    string resolveAction = null;
                    if (actions != null)
                    {
                        foreach (UIItemDTO candidate in actions)
                        {
                            if ((candidate.Id != null && candidate.Id.EndsWith("Resolve", StringComparison.OrdinalIgnoreCase))
                                || (candidate.Label != null && candidate.Label.EndsWith("Resolve", StringComparison.OrdinalIgnoreCase)))
                            {
                                resolveAction = candidate.Id;
                                break;
                            }
                        }
                    }
                    if (resolveAction == null)
                    {
                        OperationReportDTO report = new OperationReportDTO();
                        report.Severity = SeverityError;
                        report.Message = String.Format(WorkItemClientResources.NoResolveAction, workItem.Id);
                        report.WorkItem = current;
                        reports.Add(report);
                        monitor.Worked(1);
                        continue;
                    }
                    reports.Add(SaveWorkItem(current.ItemId, current.StateId, repository, null, null, null, null, resolveAction, new SubProgressMonitor(monitor, 1)));
                }
                return reports;
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region Presentations

        public EditorPresentationDTO GetEditorPresentation(string itemId, ITeamRepository repository, IProgressMonitor monitor)
        {
            ParmsGetEditorPresentation parms = new ParmsGetEditorPresentation();
            parms.itemId = itemId;
            return GetEditorPresentation(parms, repository, monitor);
        }

        public EditorPresentationDTO GetEditorPresentation(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetEditorPresentation parms = new ParmsGetEditorPresentation();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            return GetEditorPresentation(parms, projectArea.Parent, monitor);
        }

        public EditorPresentationDTO GetEditorPresentation(ParmsGetEditorPresentation parms, ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetService(repository).getEditorPresentation(parms, monitor);
        }

        public QuickInformationDTO[] GetQuickInformationPresentation(string configurationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetQuickInfoPresentation parms = new ParmsGetQuickInfoPresentation();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.configurationId = configurationId;
            return GetService(projectArea.Parent).getQuickInformationPresentation(parms, monitor);
        }

        #endregion

        #region Values

        /// <summary>
        /// The editable properties of a new work item of the project area (of the given type, when
        /// one is given).
        /// </summary>
        public WorkItemEditableProperties GetWorkItemEditableProperties(ProjectAreaWorkingCopy projectArea, string[] attributeIds, string typeId, string workflowActionId, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetAllValues parms = new ParmsGetAllValues();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.newWorkItem = "true";
            parms.ids = attributeIds;
            parms.typeId = typeId;
            parms.workflowActionId = workflowActionId;
            return GetService(projectArea.Parent).getWorkItemEditableProperties(parms, monitor);
        }

        public WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, ITeamRepository repository, string[] attributeIds, string workflowActionId, bool ignoreDependencies, IProgressMonitor monitor)
        {
            ParmsGetAllValues parms = new ParmsGetAllValues();
            parms.itemId = itemId;
            parms.ids = attributeIds;
            parms.workflowActionId = workflowActionId;
            parms.ignoreDependencies = ignoreDependencies;
            return GetService(repository).getWorkItemEditableProperties(parms, monitor);
        }

        /// <summary>
        /// The allowed values of the attributes, for a new work item of the project area when
        /// newWorkItem is set.
        /// </summary>
        public UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] attributeIds, bool newWorkItem, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetAllValues parms = new ParmsGetAllValues();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.ids = attributeIds;
            parms.newWorkItem = newWorkItem ? "true" : null;
            return GetService(projectArea.Parent).postGetAllValues(parms, monitor);
        }

        public UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues, IProgressMonitor monitor)
        {
            return GetValues(projectArea, typeId, attributeName, attributeIdentifiers, attributeValues, null, null, monitor);
        }

        /// <summary>
        /// The values of one attribute for a work item of the type in the project area; status and
        /// actionId narrow it to a state or a workflow action, attributeIdentifiers and
        /// attributeValues (parallel) give the values it depends on.
        /// </summary>
        public UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues,
            string status, string actionId, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetValues parms = NewGetValues(attributeName, attributeIdentifiers, attributeValues, status, actionId);
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            return GetService(projectArea.Parent).getValues(parms, monitor);
        }

        /// <summary>
        /// The values of one attribute of a stored work item.
        /// </summary>
        public UIItemDTO[] GetValues(string itemId, ITeamRepository repository, string attributeName, string[] attributeIdentifiers, string[] attributeValues,
            string status, string actionId, IProgressMonitor monitor)
        {
            ParmsGetValues parms = NewGetValues(attributeName, attributeIdentifiers, attributeValues, status, actionId);
            parms.itemId = itemId;
            return GetService(repository).getValues(parms, monitor);
        }

        private static ParmsGetValues NewGetValues(string attributeName, string[] attributeIdentifiers, string[] attributeValues, string status, string actionId)
        {
            ParmsGetValues parms = new ParmsGetValues();
            parms.attributeName = attributeName;
            parms.attributeIdentifiers = attributeIdentifiers;
            parms.attributeValues = attributeValues;
            parms.status = status;
            parms.actionId = actionId;
            return parms;
        }

        public UIItemDTO[] GetEnumerationValues(string enumerationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetEnumerationValues parms = new ParmsGetEnumerationValues();
            parms.enumerationId = enumerationId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return GetService(projectArea.Parent).getEnumerationValues(parms, monitor);
        }

        public UIItemDTO[] GetApprovalTypes(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            return GetService(projectArea.Parent).getApprovalTypes(NewApprovals(projectArea), monitor);
        }

        public UIItemDTO[] GetApprovalStates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            return GetService(projectArea.Parent).getApprovalStates(NewApprovals(projectArea), monitor);
        }

        private static ParmsApprovals NewApprovals(ProjectAreaWorkingCopy projectArea)
        {
            ParmsApprovals parms = new ParmsApprovals();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return parms;
        }

        /// <summary>
        /// The attributes of the project area's work items, narrowed by the filter when one is
        /// given.
        /// </summary>
        public AttributeDTO[] GetAttributeTree(ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetAttributes parms = new ParmsGetAttributes();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.filter = filter;
            return GetService(projectArea.Parent).getAttributes(parms, monitor);
        }

        public LinkTypeDTO[] GetLinkTypesForProject(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetLinkTypes parms = new ParmsGetLinkTypes();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return GetService(projectArea.Parent).getLinkTypesForProject(parms, monitor);
        }

        /// <summary>
        /// The URI of the configuration the work item's links of this type resolve in, or null
        /// when there is none.
        /// </summary>
        public string GetGlobalConfigurationStringForWorkItemByLinkType(ITeamRepository repository, ProjectAreaWorkingCopy projectArea, string itemHandle, string linkTypeId, IProgressMonitor monitor)
        {
            ParamsGetPLEConfig parms = new ParamsGetPLEConfig();
            parms.itemHandle = itemHandle;
            parms.linkTypeId = linkTypeId;
            parms.projectAreaItemId = projectArea != null ? projectArea.DTO.ItemId : null;
            LinkDTO link = GetService(repository).getConfigurationUriForWorkItemByLinkType(parms, monitor);
            return link != null ? link.Url : null;
        }

        /// <summary>
        /// The timelines of the project area as items: name as label, item id, and whether it is
        /// the project's default timeline.
        /// </summary>
        public TimeLineItemDTO[] GetWorkItemTimeLines(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetWorkItemTimelines parms = new ParmsGetWorkItemTimelines();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            WorkItemTimeLineDTO[] timeLines = GetService(projectArea.Parent).getWorkItemTimeLines(parms, monitor);
            if (timeLines == null)
            {
                return null;
            }
            TimeLineItemDTO[] items = new TimeLineItemDTO[timeLines.Length];
            for (int i = 0; i < timeLines.Length; i++)
            {
                items[i] = new TimeLineItemDTO();
                items[i].Label = timeLines[i].Name;
                items[i].ItemId = timeLines[i].ItemId;
                items[i].Default = timeLines[i].IsDefault ? "true" : "false";
            }
            return items;
        }

        public UIItemDTO[] getIterations(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetIterations parms = new ParmsGetIterations();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return GetService(projectArea.Parent).getIterations(parms, monitor);
        }

        public WorkItemCategoryDTO[] getWorkItemCategories(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParmsGetWorkItemCategories parms = new ParmsGetWorkItemCategories();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return GetService(projectArea.Parent).getWorkItemCategories(parms, monitor);
        }

        /// <summary>
        /// The value set of an attribute for the work item (or, without an item id, for a new one
        /// of the type), given the values it depends on (parallel arrays).
        /// </summary>
        public ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, string[] attributeIdentifiers, string[] attributeValues,
            ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParametersGetValueSet parms = NewGetValueSet(attributeId, itemId, typeId, projectArea);
            parms.attributeIdentifiers = attributeIdentifiers;
            parms.attributeValues = attributeValues;
            return GetValueSetService(projectArea.Parent).getValueSet(parms, monitor);
        }

        /// <summary>
        /// The value set of an attribute narrowed by a filter text.
        /// </summary>
        public ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor)
        {
            CheckProjectArea(projectArea);
            ParametersGetValueSet parms = NewGetValueSet(attributeId, itemId, typeId, projectArea);
            parms.filter = filter;
            return GetValueSetService(projectArea.Parent).getValueSet(parms, monitor);
        }

        private static ParametersGetValueSet NewGetValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea)
        {
            ParametersGetValueSet parms = new ParametersGetValueSet();
            parms.attributeId = attributeId;
            parms.itemId = itemId;
            parms.typeId = typeId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return parms;
        }

        #endregion

        #region Repository settings

        /// <summary>
        /// The HTML the server renders for the wiki text.
        /// </summary>
        public WikiDTO GetHtmlSourceForWikiSource(string wikiSource, ITeamRepository repository, IProgressMonitor monitor)
        {
            ParamsPostWikiSource parms = new ParamsPostWikiSource();
            parms.wikiSource = wikiSource;
            return GetService(repository).postWikiSource(parms, monitor);
        }

        /// <summary>
        /// The server's current time, as the server writes it.
        /// </summary>
        public string GetTime(ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetService(repository).getTime(monitor);
        }

        public bool GetIsAutoLinkArchivingEnabled(ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetService(repository).getIsAutoLinkArchivingEnabled(monitor);
        }

        public bool GetIsExtendedRichTextEnabled(ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetService(repository).getIsExtendedRichTextEnabled(monitor);
        }

        #endregion
    }
}
