/*
 * Declares the query side of the work item client: reading stored queries, running them or a JSON
 * expression into pages of results, full-text and id searches, deleting a query, and project area
 * work item templates. Many calls come in pairs, one scoped by a ProjectAreaWorkingCopy and one by
 * an ITeamRepository plus item ids. Every call takes an IProgressMonitor as its last argument.
 * Result calls take startIndex and maxResults to pick a page of a ResultSetDTO or
 * WorkItemSummaryPage.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;

namespace com.ibm.team.workitem.client
{
    /// <summary>
    /// Reads, runs and deletes the stored work item queries of a repository and searches its work
    /// items; the work item templates of a project area are reached here too.
    /// </summary>
    public interface IQueryClient
    {
        QueryDTO CreateQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        QueryDTO GetDefaultQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Two overloads find the same query by its item id, either in a repository or in a project
        /// area; GetQueryById takes the query's id instead.
        /// </summary>
        QueryDTO GetQuery(string queryItemId, ITeamRepository repository, IProgressMonitor monitor);

        QueryDTO GetQuery(string queryItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        QueryDTO GetQueryById(string id, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        QueryDTO[] GetQueries(string[] queryItemIds, ITeamRepository repository, IProgressMonitor monitor);

        QueryDTO[] GetQueriesByIds(string[] ids, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        QueryDTO[] GetQueriesForOwner(string ownerItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        QueryDTO[] GetQueriesForLoggedInContributor(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// The nullable scope and includeParentScopes arguments may be left null to send no value.
        /// </summary>
        ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea, int? scope, bool? includeParentScopes, IProgressMonitor monitor);

        /// <summary>
        /// scope takes values such as WorkItemClientConstants.SCOPE_TEAM_AREA (2), whose scope item
        /// is a team area passed as scopeItemId.
        /// </summary>
        ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea, int? scope, bool? includeCount, string scopeItemId, bool? includeParentScopes, IProgressMonitor monitor);

        ScopedQueriesDTO[] GetScopedQueriesForTeamArea(ProjectAreaWorkingCopy projectArea, string teamAreaItemId, bool? includeParentScopes, IProgressMonitor monitor);

        ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, ITeamRepository repository, IProgressMonitor monitor);

        ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, ProjectAreaWorkingCopy projectArea,
            string[] columnIds, string[] sortColumns, string[] sortDirections, JSONObject jsonExpression, IProgressMonitor monitor);

        ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, string[] columnIdentifiers, ITeamRepository repository, IProgressMonitor monitor);

        /// <summary>
        /// Unlike the other overloads, this one names the project area by item id and passes the
        /// query parameters as JSON text rather than a JSONObject.
        /// </summary>
        ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults,
            string queryItemId, string projectAreaItemId, ITeamRepository repository, string jsonParameters,
            string[] columnIds, string[] sortColumns, string[] sortDirections, IProgressMonitor monitor);

        ResultSetDTO PostGetResultSetByQueryId(int startIndex, int maxResults, string queryId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, JSONObject jsonExpression, ProjectAreaWorkingCopy projectArea, string[] columnIds,
            string[] sortColumns, string[] sortDirections, IProgressMonitor monitor);

        /// <summary>
        /// This overload also takes an item id and the parameters as a JSONObject, next to the
        /// expression itself.
        /// </summary>
        ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, String itemId, JSONObject jsonExpression, JSONObject jsonParameters, ProjectAreaWorkingCopy projectArea, string[] columnIds,
            string[] sortColumns, string[] sortDirections, IProgressMonitor monitor);

        /// <summary>
        /// fullText is the search text; currentUserOnly and includeResolved narrow the search.
        /// </summary>
        WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, ProjectAreaWorkingCopy projectArea, bool currentUserOnly, bool includeResolved, IProgressMonitor monitor);

        WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, string projectAreaItemId, bool currentUserOnly, bool includeResolved, ITeamRepository repo, IProgressMonitor monitor);

        /// <summary>
        /// Looks work items up by their numbers, not by text; the list holds nullable ints.
        /// </summary>
        WorkItemSummaryPage GetResults(int startIndex, int maxResults, int?[] idList, ITeamRepository repo, IProgressMonitor monitor);

        void PostDeleteQuery(string uuid, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        WorkItemTemplateDTO[] GetWorkItemTemplates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// templateId names one of the templates GetWorkItemTemplates returns; the outcome comes
        /// back as an operation report instead of a DTO.
        /// </summary>
        OperationReportDTO PostInstantiateWorkItemTemplate(ProjectAreaWorkingCopy projectArea, string templateId, string[] attributeIds, string[] attributeValues, IProgressMonitor monitor);
    }
}
