/*
 * Declares the work item calls that WorkItemClient implements. A call either takes a
 * ProjectAreaWorkingCopy, which the implementation rejects with an ArgumentException when null and
 * whose Parent serves as the repository, or takes an ITeamRepository with item ids. Most calls
 * fill a parameter object and forward it to the repository's work item REST service; value sets go
 * to a separate value set service. ResolveWorkItems chains reads, value lookups and saves of this
 * same interface.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.valueset.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using TimeLineItemDTO = com.ibm.team.tpt.rest.items.UIItemDTO;

namespace com.ibm.team.workitem.client
{
    /// <summary>
    /// Reads, creates and saves the work items of a repository, with the values, presentations and
    /// link types of their project areas.
    /// </summary>
    public interface IWorkItemClient
    {
        /// <summary>
        /// The work item with this item id. The four flags ask for its attributes, its links, its
        /// approvals and its history, in this order.
        /// </summary>
        WorkItemDTO GetWorkItem(string itemId, ITeamRepository repository, bool reportableOnly, bool resolvedDate, bool startDate, bool targetDate, IProgressMonitor monitor);

        /// <summary>
        /// The work item with this number (as text), with the same four flags as GetWorkItem.
        /// </summary>
        WorkItemDTO GetWorkItemById(string id, ITeamRepository repository, bool reportableOnly, bool resolvedDate, bool startDate, bool targetDate, IProgressMonitor monitor);

        /// <summary>
        /// itemId wins: the number in id is sent only when itemId is null. Links are left out, only
        /// the named attributes come back.
        /// </summary>
        WorkItemDTO GetWorkItemAttributes(string itemId, string id, ITeamRepository repository, string[] attributeIds, IProgressMonitor monitor);

        /// <summary>
        /// Attributes and links are switched off, so the DTO carries mostly the history.
        /// </summary>
        WorkItemDTO GetWorkItemHistory(string itemId, ITeamRepository repository, bool? includeLinkHistory, IProgressMonitor monitor);

        /// <summary>
        /// No item id is sent, so nothing is stored; a null project area throws ArgumentException.
        /// </summary>
        WorkItemDTO GetNewWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor);

        /// <summary>
        /// Null id or value arrays become empty; when typeId is not already among the ids it is
        /// appended. E.g. ids ["summary"], values ["Fix"], type "defect" give
        /// ["summary","workItemType"] and ["Fix","defect"].
        /// </summary>
        OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIds, string[] attributeValues,
            string[] additionalSaveParameters, string[] approvalValues, string[] linkValues, string action, IProgressMonitor monitor);

        /// <summary>
        /// ResolveWorkItems calls this with only an action, passing the StateId of a work item it
        /// has just read.
        /// </summary>
        OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIds, string[] attributeValues,
            string[] linkValues, string[] approvalValues, string action, IProgressMonitor monitor);

        OperationReportDTO[] BulkEditWorkItems(string[] itemIds, string[] attributeIds, string[] attributeValues, ITeamRepository repository, IProgressMonitor monitor);

        /// <summary>
        /// For each work item: read it, ask for the "actionValues" of its current state, take the
        /// first action whose id or label ends with "Resolve" ignoring case, then save with that
        /// action. The monitor gets three units per item (at least one in all); an item without
        /// such action gets a severity 4 report holding the read work item.
        /// </summary>
        List<OperationReportDTO> ResolveWorkItems(List<WorkItemSyncDTO> workItems, ITeamRepository repository, IProgressMonitor monitor);

        EditorPresentationDTO GetEditorPresentation(string itemId, ITeamRepository repository, IProgressMonitor monitor);

        EditorPresentationDTO GetEditorPresentation(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor);

        /// <summary>
        /// The two overloads above only fill these parameters and call this one.
        /// </summary>
        EditorPresentationDTO GetEditorPresentation(ParmsGetEditorPresentation parms, ITeamRepository repository, IProgressMonitor monitor);

        QuickInformationDTO[] GetQuickInformationPresentation(string configurationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// This overload always asks for a new work item ("true" sent as text); the other reads a
        /// stored one.
        /// </summary>
        WorkItemEditableProperties GetWorkItemEditableProperties(ProjectAreaWorkingCopy projectArea, string[] attributeIds, string typeId, string workflowActionId, IProgressMonitor monitor);

        WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, ITeamRepository repository, string[] attributeIds, string workflowActionId, bool ignoreDependencies, IProgressMonitor monitor);

        /// <summary>
        /// newWorkItem false sends no value rather than "false".
        /// </summary>
        UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] attributeIds, bool newWorkItem, IProgressMonitor monitor);

        /// <summary>
        /// Same as the next overload with null status and actionId.
        /// </summary>
        UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues, IProgressMonitor monitor);

        UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues,
            string status, string actionId, IProgressMonitor monitor);

        UIItemDTO[] GetValues(string itemId, ITeamRepository repository, string attributeName, string[] attributeIdentifiers, string[] attributeValues,
            string status, string actionId, IProgressMonitor monitor);

        UIItemDTO[] GetEnumerationValues(string enumerationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        UIItemDTO[] GetApprovalTypes(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        UIItemDTO[] GetApprovalStates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        AttributeDTO[] GetAttributeTree(ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor);

        LinkTypeDTO[] GetLinkTypesForProject(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Unlike most calls, projectArea may be null here: its item id is then sent as null.
        /// Returns the Url of the link, or null with no link.
        /// </summary>
        string GetGlobalConfigurationStringForWorkItemByLinkType(ITeamRepository repository, ProjectAreaWorkingCopy projectArea, string itemHandle, string linkTypeId, IProgressMonitor monitor);

        /// <summary>
        /// Each timeline becomes an item with its name as label and Default as the text "true" or
        /// "false"; a null answer gives null.
        /// </summary>
        TimeLineItemDTO[] GetWorkItemTimeLines(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        UIItemDTO[] getIterations(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        WorkItemCategoryDTO[] getWorkItemCategories(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Both getValueSet overloads go to the value set service, not the work item service.
        /// </summary>
        ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, string[] attributeIdentifiers, string[] attributeValues,
            ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor);

        WikiDTO GetHtmlSourceForWikiSource(string wikiSource, ITeamRepository repository, IProgressMonitor monitor);

        /// <summary>
        /// Returned as the server's text, not parsed into a date.
        /// </summary>
        string GetTime(ITeamRepository repository, IProgressMonitor monitor);

        bool GetIsAutoLinkArchivingEnabled(ITeamRepository repository, IProgressMonitor monitor);

        bool GetIsExtendedRichTextEnabled(ITeamRepository repository, IProgressMonitor monitor);
    }
}
