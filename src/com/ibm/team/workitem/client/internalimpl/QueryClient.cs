/*
 * Wraps the work item query REST service for client code: each public method resolves the service
 * for a repository, fills one parameter object and forwards it in a single call, returning
 * whatever DTO the service gives back. The repository comes either directly or from a project area
 * working copy's Parent, and that working copy's DTO ItemId scopes most requests. One shared
 * instance is exposed through DefaultInstance, and the class keeps no other state. Several
 * overloads only normalize their arguments and delegate to a fuller overload. The scoped and
 * logged-in-contributor fetches wrap the call in a 100-unit progress task, and the free-text
 * search adds a numeric-id shortcut and a fallback to the first connected project area.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.process.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.workitem.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.rest.dto;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
namespace com.ibm.team.workitem.client.internalimpl
{
    /// <summary>
    /// Holds no instance fields, so every call builds its own parameter object and does its own
    /// service lookup; the instance only carries the IQueryClient methods.
    /// </summary>
    public class QueryClient : IQueryClient
    {
        /// <summary>
        /// Created once when the type is initialized; together with the private constructor below,
        /// this is the only instance there is, reached through DefaultInstance.
        /// </summary>
        private static readonly QueryClient instance = new QueryClient();
        private QueryClient() { }

        public static QueryClient DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Looks up the modeled REST interface through the repository's service interface manager
        /// on every call; nothing is cached here, so each public method pays one lookup before its
        /// request.
        /// </summary>
        private static IQueryRestService GetService(ITeamRepository repository)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IQueryRestService service = manager.GetModeledRestServiceInterface<IQueryRestService>();
            return service;
        }



        /// <summary>
        /// Sends only the project area id, with no query item id or id, and asks for both count and
        /// expression. A null projectArea is dereferenced directly and raises
        /// NullReferenceException rather than ArgumentException.
        /// </summary>
        public QueryDTO CreateQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetQuery parms = new ParmsGetQuery();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.includeCount = true;
            parms.includeExpression = true;
            return service.getQuery(parms, monitor);
        }

        public QueryDTO GetDefaultQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // This guard recurs in most project-area methods: the resource message is raised as
            // ArgumentException naming the parameter, before any service lookup happens.
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            // The default query uses its own parameter type, which carries the count flag but no
            // expression flag.
            ProjectAreaParameterWrapper parms = new ProjectAreaParameterWrapper();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.includeCount = true;
            return service.getDefaultQuery(parms, monitor);
        }

        /// <summary>
        /// Identifies the query by item id against a bare repository, with no project scope, and
        /// asks for both count and expression.
        /// </summary>
        public QueryDTO GetQuery(string queryItemId, ITeamRepository repository, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(repository);
            ParmsGetQuery parms = new ParmsGetQuery();
            parms.itemId = queryItemId;
            parms.includeCount = true;
            parms.includeExpression = true;
            return service.getQuery(parms, monitor);
        }

        public QueryDTO GetQuery(string queryItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            // Scoped by the project area as well as the item id; count is off and the expression
            // flag is left unset.
            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetQuery parms = new ParmsGetQuery();
            parms.itemId = queryItemId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.includeCount = false;
            return service.getQuery(parms, null);
        }

        /// <summary>
        /// Identifies the query by id rather than itemId, so this method and the two GetQuery
        /// overloads differ mainly in which field of ParmsGetQuery names the query.
        /// </summary>
        public QueryDTO GetQueryById(string id, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetQuery parms = new ParmsGetQuery();
            parms.id = id;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.includeCount = true;
            parms.includeExpression = true;
            return service.getQuery(parms, null);
        }


        public QueryDTO[] GetQueries(string[] queryItemIds, ITeamRepository repository, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(repository);
            ParmsGetQueries parms = new ParmsGetQueries();

            // Copied element by element into a new array, so the parameter object does not share
            // the caller's array. An empty input leaves itemIds unassigned rather than setting an
            // empty array, and a null input throws NullReferenceException at Length.
            if (queryItemIds.Length > 0)
            {
                parms.itemIds = new string[queryItemIds.Length];
                for (int i = 0; i < queryItemIds.Length; i++)
                {
                    parms.itemIds[i] = queryItemIds[i];
                }
            }
            parms.includeCount = true;
            parms.includeExpression = true;            
            return service.getQueries(parms, monitor);
        }

        public QueryDTO[] GetQueriesByIds(string[] ids, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetQueries parms = new ParmsGetQueries();

            // Same copying rule as GetQueries, but into the ids field, which holds ids rather than
            // item ids.
            if (ids.Length > 0)
            {
                parms.ids = new string[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    parms.ids[i] = ids[i];
                }
            }
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            // Count is off here while the expression stays on, unlike GetQueries, which asks for
            // both.
            parms.includeCount = false;
            parms.includeExpression = true;
            return service.getQueries(parms, monitor);
        }

        public QueryDTO[] GetQueriesForOwner(string ownerItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetQueriesForOwner parms = new ParmsGetQueriesForOwner();
            // ownerItemId is passed through unchanged; GetQueriesForLoggedInContributor sends the
            // same kind of request with a literal owner value.
            parms.ownerItemId = ownerItemId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return service.getQueriesForOwner(parms, monitor);
        }

        public QueryDTO[] GetQueriesForLoggedInContributor(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
            // BeginWork returns the monitor that is used from here on, with 100 units: 20 are
            // reported once the service is resolved and the other 80 in the finally block, so the
            // task adds up to 100 and is closed by Done even when the request throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_QUERIES_FOR_LOGGED_IN_CONTRIBUTOR, 100);
            try
            {
                IQueryRestService service = GetService(projectArea.Parent);
                monitor.Worked(20);
                ParmsGetQueriesForOwner parms = new ParmsGetQueriesForOwner();
                // The literal "current" goes in the owner slot in place of an item id, so no
                // contributor lookup happens on the client, unlike GetResults with
                // currentUserOnly.
                parms.ownerItemId = "current";
                parms.projectAreaItemId = projectArea.DTO.ItemId;
                return service.getQueriesForOwner(parms, monitor);
            }
            finally
            {
                monitor.Worked(80);
                monitor.Done();
            }
        }

        /// <summary>
        /// scope and includeParentScopes are nullable and copied through unchanged, null included;
        /// the count is always off in this overload.
        /// </summary>
        public ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea, int? scope, bool? includeParentScopes, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_SCOPED_QUERIES, 100);
            try
            {
                IQueryRestService service = GetService(projectArea.Parent);
                monitor.Worked(20);
                ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
                parms.projectAreaItemId = projectArea.DTO.ItemId;
                parms.scope = scope;
                parms.includeParentScopes = includeParentScopes;
                parms.includeCount = false;
                return service.getScopedQueries(parms, monitor);
            }
            finally
            {
                monitor.Worked(80);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fuller overload: the caller also controls includeCount and scopeItemId, and
        /// suppressCrossRepoQueries is set to false explicitly.
        /// </summary>
        public ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea, int? scope, bool? includeCount, string scopeItemId, bool? includeParentScopes, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_SCOPED_QUERIES, 100);
            try
            {
                IQueryRestService service = GetService(projectArea.Parent);
                ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
                parms.projectAreaItemId = projectArea.DTO.ItemId;
                parms.scope = scope;
                parms.scopeItemId = scopeItemId;
                parms.includeParentScopes = includeParentScopes;
                parms.includeCount = includeCount;
                parms.suppressCrossRepoQueries = false;
                return service.getScopedQueries(parms, monitor);
            }
            finally
            {
                monitor.Worked(80);
                monitor.Done();
            }
        }

        public ScopedQueriesDTO[] GetScopedQueriesForTeamArea(ProjectAreaWorkingCopy projectArea, string teamAreaItemId, bool? includeParentScopes, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_SCOPED_TEAM_AREA_QUERIES, 100);
            try
            {
                IQueryRestService service = GetService(projectArea.Parent);
                monitor.Worked(20);
                ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
                parms.projectAreaItemId = projectArea.DTO.ItemId;
                // Scope is fixed to the team-area constant and the team area's item id becomes
                // scopeItemId, so this method cannot request any other scope.
                parms.scope = WorkItemClientConstants.SCOPE_TEAM_AREA;
                parms.scopeItemId = teamAreaItemId;
                parms.includeParentScopes = includeParentScopes;
                parms.includeCount = false;
                return service.getScopedQueries(parms, monitor);
            }
            finally
            {
                monitor.Worked(80);
                monitor.Done();
            }
        }

        /// <summary>
        /// Delegates with null column identifiers; that overload in turn fills every remaining
        /// optional field with null.
        /// </summary>
        public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, ITeamRepository repository, IProgressMonitor monitor)
        {
            return PostGetResultSetByQueryItemId(startIndex, maxResults, queryItemId, (string[])null, repository, monitor);
        }

        public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, ProjectAreaWorkingCopy projectArea, 
            string[] columnIds, string[] sortColumns, string[] sortDirections, JSONObject jsonExpression, IProgressMonitor monitor)
        {
            // The JSON object is serialized here and null stays null. The string goes into the
            // jsonParameters position of the full overload, so it is sent as jsonParameterValues,
            // not jsonExpression. A null projectArea raises NullReferenceException.
            string jsonExpressionString = jsonExpression != null ? jsonExpression.ToString() : null;
            return PostGetResultSetByQueryItemId(startIndex, maxResults, queryItemId,
                projectArea.DTO.ItemId, projectArea.Parent, jsonExpressionString,
                columnIds, sortColumns, sortDirections, monitor);

        }

        public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, string[] columnIdentifiers, ITeamRepository repository, IProgressMonitor monitor)
        {
            // The casts keep the nulls typed for the ten-argument overload: no project area id, no
            // parameter values and no sorting.
            return PostGetResultSetByQueryItemId(startIndex, maxResults, queryItemId, (string)null, repository, (string)null, columnIdentifiers, null, null, monitor);
        }

        /// <summary>
        /// Every PostGetResultSetByQueryItemId overload ends up here. Each argument goes into
        /// ParmsGetResultSet as given, nulls included, and the query is identified by itemId.
        /// </summary>
        public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults,
            string queryItemId, string projectAreaItemId, ITeamRepository repository, string jsonParameters,
            string[] columnIds, string[] sortColumns, string[] sortDirections, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(repository);
            ParmsGetResultSet parms = new ParmsGetResultSet();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            parms.itemId = queryItemId;
            parms.projectAreaItemId = projectAreaItemId;            
            parms.columnIdentifiers = columnIds;
            parms.sortColumns = sortColumns;
            parms.sortDirections = sortDirections;
            parms.jsonParameterValues = jsonParameters;                        
            return service.postGetResultSet(parms, monitor);
        }

        /// <summary>
        /// Identifies the query by id instead of itemId and sends no columns, sorting or JSON.
        /// </summary>
        public ResultSetDTO PostGetResultSetByQueryId(int startIndex, int maxResults, string queryId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetResultSet parms = new ParmsGetResultSet();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            parms.id = queryId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return service.postGetResultSet(parms, monitor);
        }


        public ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, JSONObject jsonExpression, ProjectAreaWorkingCopy projectArea, string[] columnIds,
                                                        string[] sortColumns, string[] sortDirections, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetResultSet parms = new ParmsGetResultSet();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            // jsonExpression must be non-null because ToString is called on it directly. No itemId
            // or id is set, so the expression alone defines the query.
            parms.jsonExpression = jsonExpression.ToString();            
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.columnIdentifiers = columnIds;
            parms.sortColumns = sortColumns;
            parms.sortDirections = sortDirections;
            return service.postGetResultSet(parms, monitor);
        }

        public ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, String itemId, JSONObject jsonExpression, JSONObject jsonParameters, ProjectAreaWorkingCopy projectArea, string[] columnIds,
                                                       string[] sortColumns, string[] sortDirections, IProgressMonitor monitor)
        {
            if (projectArea == null)
            {
                throw new ArgumentException(WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetResultSet parms = new ParmsGetResultSet();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            parms.jsonExpression = jsonExpression.ToString();
            // Both JSON objects must be non-null here, whereas the query-item-id overload maps a
            // null expression to null.
            parms.jsonParameterValues = jsonParameters.ToString();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.columnIdentifiers = columnIds;
            // Unlike the overload above, an item id travels alongside the expression and its
            // parameter values.
            parms.itemId = itemId;
            parms.sortColumns = sortColumns;
            parms.sortDirections = sortDirections;
            return service.postGetResultSet(parms, monitor);
        }

        public WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, ProjectAreaWorkingCopy projectArea, bool currentUserOnly, bool includeResolved, IProgressMonitor monitor)
        {
            // A null projectArea or a null DTO yields a null project id. A null projectArea also
            // yields a null repository, which is then handed to GetService and to the
            // connected-project lookup.
            string projectAreaItemId = projectArea != null && projectArea.DTO != null ? projectArea.DTO.ItemId : null;
            ITeamRepository repo = projectArea != null ? projectArea.Parent : null;
            return GetResults(startIndex, maxResults, fullText, projectAreaItemId, currentUserOnly, includeResolved, repo, monitor);
        }

        public WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, string projectAreaItemId, bool currentUserOnly, bool includeResolved, ITeamRepository repo, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(repo);
            ParmsGetResults parms = new ParmsGetResults();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            // fullText must be non-null. It is trimmed before the numeric test, so " 42 " is
            // treated as 42.
            fullText = fullText.Trim();

            int id;
            // Text that parses as an int is taken as a work item id. For example, "42" sends id
            // [42] with scopeToProject false and no project id yet, while "login fails" sends
            // fullText with the given project id. Int32.TryParse also accepts a sign, so "-7"
            // becomes id -7, and a number outside the int range falls back to text search.
            if (Int32.TryParse(fullText, out id))
            {
                int?[] ids = { id };
                parms.id = ids;
                parms.scopeToProject = false;
            }
            else
            {
                parms.fullText = fullText;
                parms.projectAreaItemId = projectAreaItemId;
            }

            if (currentUserOnly)
            {
                // The owner filter needs a round trip to fetch the logged-in contributor, whose
                // ItemId is then sent as ownerItemId.
                TeamRepositoryClient control = TeamRepositoryClient.DefaultInstance;
                Contributor currentUser = control.GetCurrentLoggedInContributor(repo);
                parms.ownerItemId = currentUser.ItemId;
            }
            if (!includeResolved)
            {
                // The status filter is sent only when resolved items are excluded; otherwise it
                // stays unset.
                parms.status = "incomplete";
            }            

            List<ProjectAreaWorkingCopy> projectAreas = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo, true);
            // In the text branch the caller's project id wins unless it is null or empty. In the
            // numeric branch none was assigned above, so the first connected project area is used.
            // With no connected areas the field keeps whatever value it already had.
            if (projectAreas.Count > 0 && String.IsNullOrEmpty(parms.projectAreaItemId))
            {
                parms.projectAreaItemId = projectAreas[0].DTO.ItemId;
            }
            
            return service.getResults(parms, monitor);
        }

        /// <summary>
        /// Searches by an explicit id list and is never scoped to the project. The first connected
        /// project area, if there is one, is still sent as projectAreaItemId, because nothing else
        /// sets that field here.
        /// </summary>
        public WorkItemSummaryPage GetResults(int startIndex, int maxResults, int?[] idList, ITeamRepository repo, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(repo);
            ParmsGetResults parms = new ParmsGetResults();
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            parms.id = idList;
            parms.scopeToProject = false;

            List<ProjectAreaWorkingCopy> projectAreas = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo, true);
            if (projectAreas.Count > 0)
            {
                parms.projectAreaItemId = projectAreas[0].DTO.ItemId;
            }
            
            return service.getResults(parms, monitor);
        }

        /// <summary>
        /// Identifies the query only by uuid. The project area supplies just its repository, and
        /// its id is not sent.
        /// </summary>
        public void PostDeleteQuery(string uuid, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(projectArea.Parent);
            ParmsDeleteQuery parms = new ParmsDeleteQuery();
            parms.uuid = uuid;            
            service.postDeleteQuery(parms, monitor);
        }

        /// <summary>
        /// Requests the templates of the given project area through getWorkItemTemplates2 and
        /// returns the array as the service gives it.
        /// </summary>
        public WorkItemTemplateDTO[] GetWorkItemTemplates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(projectArea.Parent);
            ParmsGetWorkItemTemplates parms = new ParmsGetWorkItemTemplates();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return service.getWorkItemTemplates2(parms, monitor);
        }

        /// <summary>
        /// attributeIds and attributeValues are sent as two separate arrays, unchanged and without
        /// any length or null checks; templateId names the template to instantiate.
        /// </summary>
        public OperationReportDTO PostInstantiateWorkItemTemplate(ProjectAreaWorkingCopy projectArea, string templateId, string[] attributeIds, string[] attributeValues, IProgressMonitor monitor)
        {
            IQueryRestService service = GetService(projectArea.Parent);
            ParmsInstantiateWorkItemTemplate parms = new ParmsInstantiateWorkItemTemplate();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.templateId = templateId;
            parms.attributeIds = attributeIds;
            parms.values = attributeValues;
            return service.postInstantiateWorkItemTemplate(parms, monitor);
        }
    }
}
