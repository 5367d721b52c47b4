/*
 * Declares a REST service contract as a C# interface that extends ITeamModelledRestService and
 * carries a RestServiceName attribute. Every method takes an IProgressMonitor as its last
 * parameter; six take nothing else, and each of the rest takes exactly one parameter object before
 * it. Each method name begins with get or post. The two using aliases bind OperationReportDTO and
 * ProjectAreaDTO to the rest.dto namespace, so those names resolve there even though several other
 * DTO namespaces are imported.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using ProjectAreaDTO = com.ibm.team.workitem.rest.dto.ProjectAreaDTO;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The service name string differs from this interface's own namespace path, so renaming or
    /// moving the interface leaves this string unchanged and it must be edited on its own.
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.common.internal.rest.IWorkItemRestService")]
    public interface IWorkItemRestService : com.ibm.team.repository.common.transport.ITeamModelledRestService
    {
        /// <summary>
        /// Unlike the other work item reads, this one returns a single WorkItemDTO rather than an
        /// array.
        /// </summary>
        WorkItemDTO getWorkItemDTO2(ParmsGetWorkItem2 parms, IProgressMonitor monitor);
        /// <summary>
        /// This method and the two post methods below share ParmsGetWorkItems and all return
        /// WorkItemDTO arrays, so a change to that parameter type affects all three.
        /// </summary>
        WorkItemDTO[] getWorkItems(ParmsGetWorkItems parameters, IProgressMonitor monitor);

        WorkItemDTO[] postGetWorkItems(ParmsGetWorkItems parameters, IProgressMonitor monitor);
        WorkItemDTO[] postGetWorkItemBreakdownStructure(ParmsGetWorkItems parameters, IProgressMonitor monitor);

        EditorPresentationDTO getEditorPresentation(ParmsGetEditorPresentation parameters, IProgressMonitor monitor);
        QuickInformationDTO[] getQuickInformationPresentation(ParmsGetQuickInfoPresentation parameters, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsGetAllValues with postGetAllValues, but returns one
        /// WorkItemEditableProperties object instead of an array of UIItemSetDTO.
        /// </summary>
        WorkItemEditableProperties getWorkItemEditableProperties(ParmsGetAllValues parms, IProgressMonitor monitor);
        UIItemSetDTO[] postGetAllValues(ParmsGetAllValues parms, IProgressMonitor monitor);

        bool getHasWorkItemChanged(ParmsGetHasWorkItemChanged parms, IProgressMonitor monitor);
        bool getIsContributorMemberOf(ParmsGetIsContributorMemberOf parms, IProgressMonitor monitor);
        string getDynaCacheWorkItemStateId(ParmsGetDynaCacheWorkItemStateId parms, IProgressMonitor monitor);

        long getMaxAttachmentSize(IProgressMonitor monitor);
        UIItemSetDTO getAllQueryableValues(ParmsGetAllQueryableValues parms, IProgressMonitor monitor);
        UIItemDTO[] getValues(ParmsGetValues parms, IProgressMonitor monitor);
        UIItemDTO[] getEnumerationValues(ParmsGetEnumerationValues parms, IProgressMonitor monitor);
        ValueProviderDTO[] getDynamicAttributesPropertiesConfiguration(GetDynamicAttributesPropertiesDescriptors parameters, IProgressMonitor monitor);
        /// <summary>
        /// Both approval methods take the same ParmsApprovals type and return UIItemDTO arrays.
        /// </summary>
        UIItemDTO[] getApprovalStates(ParmsApprovals parms, IProgressMonitor monitor);
        UIItemDTO[] getApprovalTypes(ParmsApprovals parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes only the monitor, while getLinkTypesForProject takes a ParmsGetLinkTypes object
        /// and returns the same element type.
        /// </summary>
        LinkTypeDTO[] getLinkTypes(IProgressMonitor monitor);
        LinkTypeDTO[] getLinkTypesForProject(ParmsGetLinkTypes param, IProgressMonitor monitor);

        /// <summary>
        /// OperationReportDTO here is the rest.dto type fixed by the alias above; this method and
        /// postWorkItem2 share the ParmsPostWorkItem2 parameter type.
        /// </summary>
        OperationReportDTO postMoveWorkItem(ParmsPostWorkItem2 param, IProgressMonitor monitor);
        OperationReportDTO postWorkItem2(ParmsPostWorkItem2 parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns one MultiOperationReportDTO, whereas the bulk change and delete methods return
        /// arrays of OperationReportDTO.
        /// </summary>
        MultiOperationReportDTO postWorkItemN(ParmsPostWorkItemN parms, IProgressMonitor monitor);
        string getUsesTimeRemaining(ParmsGetUsesTimeRemaining param, IProgressMonitor monitor);
        OperationReportDTO postSplitWorkItem(ParmsPostSplitWorkItem parms, IProgressMonitor monitor);
        OperationReportDTO[] postBulkChangeWorkItems(ParmsBulkUpdate param, IProgressMonitor monitor);

        ContributorDTO[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
        MailConfigDTO getContributorMailConfigDTO(ParmsGetContributorMailConfig parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns void, like postReleases, postWorkItemCategories and
        /// postDynaCacheInvalidateEntries, so callers get no result value from these.
        /// </summary>
        void postContributorMailConfig(ParmsPostContributorMailConfig parms, IProgressMonitor monitor);

        ContributorDTO[] getTeamMembers(ParmsGetTeamMembers parameters, IProgressMonitor monitor);

        string getTime(IProgressMonitor monitor);

        AttributeDTO[] getAttributes(ParmsGetAttributes parms, IProgressMonitor monitor);

        CategoryDTO postGuessCategory(ParmsGuessCategory parms, IProgressMonitor monitor);

        ReleaseDTO[] getReleases(ParmsGetReleases parameters, IProgressMonitor monitor);
        void postReleases(ParmsPostReleases parameters, IProgressMonitor monitor);

        int getAttachmentsCount(ParmsGetAttachmentsCount parms, IProgressMonitor monitor);

        bool getSkipScreenCaptureInfoDialog(IProgressMonitor monitor);

        WorkItemCategoryDTO[] getWorkItemCategories(ParmsGetWorkItemCategories parameters, IProgressMonitor monitor);
        void postWorkItemCategories(ParmsPostWorkItemCategories parms, IProgressMonitor monitor);

        WorkItemTimeLineDTO[] getWorkItemTimeLines(ParmsGetWorkItemTimelines parms, IProgressMonitor monitor);
        WorkItemTeamAreaDTO[] getWorkItemTeamAreas(ParmsGetWorkItemTeamAreas parms, IProgressMonitor monitor);
        OperationReportDTO[] postDeleteWorkItems(ParmsPostDeleteWorkItems parms, IProgressMonitor monitor);

        /// <summary>
        /// The parameter type names spell Params here and at several later methods but Parms
        /// elsewhere, and must be used exactly as spelled.
        /// </summary>
        WikiDTO postWikiSource(ParamsPostWikiSource param, IProgressMonitor monitor);

        UIItemDTO[] getIterations(ParmsGetIterations param, IProgressMonitor monitor);
        TimelineDTO[] getTimelinesWithIterations(ParmsGetTimelinesWithIterations param, IProgressMonitor monitor);
        TimeCodeDTO[] getTimeCodes(ParmsGetTimeCodes param, IProgressMonitor monitor);

        /// <summary>
        /// ProjectAreaDTO resolves through the alias to the rest.dto type, not to a same-named type
        /// from another imported namespace.
        /// </summary>
        ProjectAreaDTO[] getAllProjectAreas(ParmsGetAllProjectAreas param, IProgressMonitor monitor);
        AccessContextDTO[] getAccessContexts(ParamsGetAccessContexts param, IProgressMonitor monitor);

        ProcessAreaDTO[] getProcessAreaHierarchies(ParmsGetProcessAreaHierarchy param, IProgressMonitor monitor);

        bool getIsAutoLinkArchivingEnabled(IProgressMonitor monitor);

        LinkDTO getConfigurationUriForWorkItemByLinkType(ParamsGetPLEConfig param, IProgressMonitor monitor);

        bool getHasOSLCLinkTypeMappings(ParamsHasOSLCLinkTypeMappings param, IProgressMonitor monitor);

        /// <summary>
        /// Returns a string, as getDynaCacheWorkItemStateId also does.
        /// </summary>
        string getDynaCacheToken(ParamsGetDynaCacheToken param, IProgressMonitor monitor);
        void postDynaCacheInvalidateEntries(ParmsPostDynaCacheInvalidateEntries param, IProgressMonitor monitor);

        bool getIsExtendedRichTextEnabled(IProgressMonitor monitor);
    }
}
