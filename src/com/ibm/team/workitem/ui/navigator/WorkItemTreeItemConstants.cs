/*
 * Shared constants for the navigator's query tree: data template names, integer query scope codes
 * that the data provider passes to QueryClient and compares with ScopedQueriesDTO.Scope, and error
 * message texts.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.workitem.ui.resources;
using System.Windows;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.navigator;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// Constants used by the navigator's query tree and the clients in handling the queries.
    /// </summary>
    public static class WorkItemTreeItemConstants
    {
        // data template names
        public const string QUERIES_DATA_TEMPLATE = "QueriesDataTemplate";
        /// <summary>
        /// This and the next three name the templates for the personal, shared and team query
        /// folders and for a single query node.
        /// </summary>
        public const string PERSONAL_QUERIES_DATA_TEMPLATE = "PersonalQueriesDataTemplate";	
        public const string SHARED_QUERIES_DATA_TEMPLATE = "SharedQueriesDataTemplate";
        public const string TEAM_QUERIES_DATA_TEMPLATE = "TeamQueriesDataTemplate";
        public const string QUERY_DATA_TEMPLATE = "QueryDataTemplate";

        // query scopes
        public static int SCOPE_PERSONAL = 0;
        /// <summary>
        /// The data provider sends SCOPE_OTHER_CONTRIBUTORS (1) to GetScopedQueries. For the
        /// predefined folder it then keeps only the groups whose Scope equals SCOPE_PROJECT_AREA
        /// (3), and the team history folder skips those groups.
        /// </summary>
        public static int SCOPE_OTHER_CONTRIBUTORS = 1;  
        public static int SCOPE_TEAM_AREA = 2;    
        public static int SCOPE_PROJECT_AREA = 3;  

        ///<summary>
        /// Error Messages.
        /// </summary>
        public const string PROJECT_AREA_TREE_ITEM_NOT_FOUND = "The root project area tree item was not found.";
        public const string QUERY_REFRESH_ERROR = "Error while refreshing the query node";
        public const string FETCH_MY_QUERIES_ERROR = "Error while fetching children of My Queries";
        public const string FETCH_SHARED_QUERIES_ERROR = "Error while fetching children of Shared Queries";
        public const string FETCH_PROJECT_AREA_QUERIES_ERROR = "Error while fetching children of My Queries";
        public const string FETCH_TEAM_AREA_QUERIES_ERROR = "Error while fetching children of Shared Queries";
        public const string FETCH_INDIVIDUALLY_SHARED_QUERIES_ERROR = "Error while fetching children of Individually Shared Queries";

    }
}
