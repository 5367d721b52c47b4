using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The rest service interface for query restful services
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.common.internal.rest.IQueryRestService")]
    public interface IQueryRestService : ITeamModelledRestService
    {
        /// <summary>
        /// Gets one query; the result may be null when the query does not exist or is not
        /// accessible.
        /// </summary>
        QueryDTO getQuery(ParmsGetQuery parameters, IProgressMonitor monitor);

        /// <summary>
        /// Returns an array of queries as they were requested in the request DTO.  The result array has the same
        /// amount of members as the request, and the same order.  For instance, if the request included 3 queries (A, B, C),
        /// where A and C were queries pre-canned into the system and B was a query contributed to a project area - the response
        /// will be a three-element array in the order (PreCannedQuery(A), ProjectArea.Query(B), PreCannedQuery(C)).
        /// Queries that do not exist are left null, and queries that are accessible to the user but not to the request (because
        /// the request is not run within a browser or against the web UI) will be null but given a message for each in the result
        /// body. (This should help determine if an error was on the client or server side.)
        /// </summary>
        QueryDTO[] getQueries(ParmsGetQueries parameters, IProgressMonitor monitor);

        /// <summary>
        /// Returns an array of queries as they were requested in the request DTO.  The result array has the same
        /// amount of members as the request, and the same order.  For instance, if the request included 3 queries (A, B, C),
        /// where A and C were queries pre-canned into the system and B was a query contributed to a project area - the response
        /// will be a three-element array in the order (PreCannedQuery(A), ProjectArea.Query(B), PreCannedQuery(C)).
        /// Queries that do not exist are left null, and queries that are accessible to the user but not to the request (because
        /// the request is not run within a browser or against the web UI) will be null but given a message for each in the result
        /// body. (This should help determine if an error was on the client or server side.)
        /// </summary>
        ScopedQueriesDTO[] getScopedQueries(ParmsGetScopedQueries parameters, IProgressMonitor monitor);

        /// <summary>
        /// Gets the "scopedQueries" queries used as the quick planner queries:
        /// 
        /// 1) predefined queries (4)
        /// 2) predefined queries default (1)
        /// 3) project area queries (4), project area member of
        /// 4) project area queries default (1), project area member of
        /// 5) owned by queries (4), user specific query's owned by a user
        /// 6) default owned by queries (1), default by user specific
        /// 7) [optional] scoped queries defined by parm by query set name (n queries)
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        ScopedQueriesDTO getQuickPlannerQueries(ParmsGetQuickPlannerQueries parameters, IProgressMonitor monitor);

        /// <summary>
        /// Gets every query owned by the owner named in parms.
        /// </summary>
        QueryDTO[] getQueriesForOwner(ParmsGetQueriesForOwner parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the predefined queries of the project area that parms wraps.
        /// </summary>
        QueryDTO[] getPredefinedQueries(ProjectAreaParameterWrapper parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the default query of the wrapped project area.
        /// </summary>
        QueryDTO getDefaultQuery(ProjectAreaParameterWrapper parms, IProgressMonitor monitor);

        /// <summary>
        /// Deletes the query named in parms and returns no result, so any failure must come back as
        /// an exception.
        /// </summary>
        void postDeleteQuery(ParmsDeleteQuery parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets a histogram over the query results, for summary charts.
        /// </summary>
        HistogramDTO getHistogram(ParmsGetHistogram parameters, IProgressMonitor monitor);

        /// <summary>
        /// A POST call, so larger query definitions can be sent than a GET would allow.
        /// </summary>
        ResultSetDTO postGetResultSet(ParmsGetResultSet parameters, IProgressMonitor monitor);


        /// <returns>
        /// The query results which are the result set that matches and any selected attributes.  
        /// </returns>
        WorkItemSummaryPage getResults(ParmsGetResults parms, IProgressMonitor monitor);

        /// <summary>
        /// This api will return the list of work item templates that can be applied to queries and boards
        /// </summary>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        WorkItemTemplateDTO[] getWorkItemTemplates(ParmsGetWorkItemTemplates parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes the same parameter type as getWorkItemTemplates, so callers choose which endpoint
        /// to call by its name.
        /// </summary>
        WorkItemTemplateDTO[] getWorkItemTemplates2(ParmsGetWorkItemTemplates param, IProgressMonitor monitor);

        /// <summary>
        /// Creates work items from a template; the report says whether it worked and why.
        /// </summary>
        OperationReportDTO postInstantiateWorkItemTemplate(ParmsInstantiateWorkItemTemplate parms, IProgressMonitor monitor);

        /// <summary>
        /// Saves a new template; success or failure comes back in the report, not as an exception.
        /// </summary>
        OperationReportDTO postCreateWorkItemTemplate(ParmsCreateWorkItemTemplate parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the string variables a template defines, which must be filled in before it is used.
        /// </summary>
        StringVariableListDTO postGetTemplateStringVariables(ParmsGetStringVariables param, IProgressMonitor monitor);
    }
}
