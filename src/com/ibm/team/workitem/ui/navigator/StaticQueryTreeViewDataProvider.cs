using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.navigator;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// Fills the query navigator folders from server calls. Each provider catches and traces any
    /// failure and returns whatever items were built so far, so a failed fetch yields a partial or
    /// empty folder rather than an exception.
    /// </summary>
    public class StaticQueryTreeViewDataProvider : WorkItemTreeViewDataProvider
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectArea"></param>
        public StaticQueryTreeViewDataProvider(ProjectAreaWorkingCopy projectArea)
            : base(projectArea)
        {

        }

        /// <summary>
        /// Retrieve the children under Personal Queries folder.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        internal override List<TreeItem> personalQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // Total work is 1000 units; the two sub monitors below take 300 and 900, so together
            // they claim more than the total.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfMyQueries, 1000);

            List<TreeItem> items = new List<TreeItem>();
            // Reset per query below; it only stays true when no scoped query shares the query's
            // ItemId.
            bool addTreeItem = true;
            try
            {
                // Fetch only the queries that the current user has created.
                QueryDTO[] loggedInContributorsQueries = QueryClient.DefaultInstance.GetQueriesForLoggedInContributor(this.projectArea,
                                                                                                              new SubProgressMonitor(monitor, 300));
                // When the user owns no queries the scoped fetch is skipped entirely and an empty
                // list is returned.
                if ((loggedInContributorsQueries != null) && (loggedInContributorsQueries.Length > 0))
                {
                    // Fetch the scoped queries with the generic API
                    ScopedQueriesDTO[] allScopedQueries = QueryClient.DefaultInstance.GetScopedQueries(this.projectArea, WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS,
                                                                                           false, new SubProgressMonitor(monitor, 900));
                    
                    // Check the returned array for existence of a logged in user's query. If so, add as personal query.
                    if (null != loggedInContributorsQueries)
                    {
                        // A query owned by the user is shown as personal only if it does not also
                        // appear in the other-contributors scope, so a query shared out is not
                        // listed twice.
                        foreach (QueryDTO queryDTO in loggedInContributorsQueries)
                        {
                            //skip parameterized queries.
                            if((null != queryDTO.HasParameters) && (queryDTO.HasParameters.Value))
                                continue;
                            
                            // Must be reset here; otherwise one matched query would hide every
                            // later one.
                            addTreeItem = true;
                            if (null != allScopedQueries)
                            {
                                // get a scoped queries from the array
                                foreach (ScopedQueriesDTO scopedQueries in allScopedQueries)
                                {
                                    if ((null == scopedQueries.Queries) || (scopedQueries.Queries.Length <= 0))
                                        continue;

                                    // check if the fetched query has been present in the scoped queries
                                    foreach (QueryDTO scopedQuery in scopedQueries.Queries)
                                    {
                                        // The loop keeps scanning after a match; the result is the
                                        // same, only the first match matters.
                                        if (scopedQuery.ItemId.Equals(queryDTO.ItemId))
                                        {
                                            addTreeItem = false;
                                        }
                                    }
                                }
                            }
                            
                            if (addTreeItem)
                            {
                                items.Add(GetQueryTreeItem(parent, queryDTO));
                            }

                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The exception message is traced but not rethrown, so callers cannot tell a
                // failure from an empty folder.
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of My Queries");
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Retrieves the children under Shared/Predefined queries
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        internal override List<TreeItem> predefinedQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            
            // Only the 900-unit sub monitor and the per-scope Worked calls report progress against
            // the 1000 total.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfProjectAreaQueries, 1000);

            List<TreeItem> items = new List<TreeItem>();
            DateTime startTime = DateTime.Now;
            try
            {
                // Get the project area queries from the ScopedQueries method
                ScopedQueriesDTO[] allScopedQueries = QueryClient.DefaultInstance.GetScopedQueries(this.projectArea, WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS, true,  new SubProgressMonitor(monitor, 900));
                // create tree items
                if ((null != allScopedQueries) && (allScopedQueries.Length > 0))
                {
                    // Loop thru the queries and create the required Query tree items
                    int workers = 100 / allScopedQueries.Length;
                    // Example: with 4 scopes each reports 100 / 4 = 25 units; with more than 100
                    // scopes the integer division gives 0.
                    foreach (ScopedQueriesDTO queries in allScopedQueries)
                    {
                        // Only project-area scoped entries are taken from the other-contributors
                        // result, even though more scopes come back.
                        if ((null != queries.Queries) && (queries.Scope == WorkItemTreeItemConstants.SCOPE_PROJECT_AREA) && (queries.Queries.Length > 0))
                        {
                            foreach (QueryDTO queryDTO in queries.Queries)
                            {
                                if ((null != queryDTO.HasParameters) && (queryDTO.HasParameters.Value))
                                    continue;

                                items.Add(GetQueryTreeItem(parent, queryDTO));
                            }
                            monitor.Worked(workers);
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of My Queries");
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
            }
            finally
            {
                TimeSpan duration = DateTime.Now - startTime;
                // Timing is traced at Error level so it shows up with default trace settings.
                RTCTrace.Msg(TraceLevel.Error, string.Format("          Predefined  Queries before Change :: Duration {0:0.00} sec", duration.TotalSeconds));
                ProgressMonitorUtil.Done(monitor);
            }
            return items;
        }

        /// <summary>
        /// Retrieves the children under Individually Shared Queries folder.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        internal override List<TreeItem> individuallySharedQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // start the progress monitor
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfIndividuallySharedQueries, 1000);
            // create a list of tree item that would be the children of this folder.
            List<TreeItem> items = new List<TreeItem>();
            // For timing stats
            DateTime startTime = DateTime.Now;
            try
            {
                // fetch the Other Contributers queries that belong to this Project area
                ScopedQueriesDTO[] allScopedQueries = QueryClient.DefaultInstance.GetScopedQueries(this.projectArea, WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS, false, new SubProgressMonitor(monitor, 900));
                // create tree items
                if ((null != allScopedQueries) && (allScopedQueries.Length > 0))
                {
                    // Loop thru the queries and create the required Query tree items
                    int workers = 100 / allScopedQueries.Length;
                    // Every scope returned is listed here, unlike the project area folder which
                    // filters by scope.
                    foreach (ScopedQueriesDTO queries in allScopedQueries)
                    {
                        if ((null != queries.Queries) && (queries.Queries.Length > 0))
                        {
                            foreach (QueryDTO queryDTO in queries.Queries)
                            {
                                if ((null != queryDTO.HasParameters) && (queryDTO.HasParameters.Value))
                                    continue;

                                items.Add(GetQueryTreeItem(parent, queryDTO));
                            }
                            monitor.Worked(workers);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Individually Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
            }
            finally
            {
                TimeSpan duration = DateTime.Now - startTime;
                RTCTrace.Msg(TraceLevel.Error, string.Format("          Individually Shared  Queries before Change :: Duration {0:0.00} sec", duration.TotalSeconds));
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Retrieves the history queries under Shared Queries folder.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        internal override List<TreeItem> teamQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // start the progress monitor
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfTeamAreaQueries, 10);
            // create a list of tree item that would be the children of this folder.
            List<TreeItem> items = new List<TreeItem>();
            try
            {
                // Give the option to others checking for notifications.
                ProgressMonitorUtil.CheckCancel(monitor);
                // Get the logged in user's item Id
                Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.projectArea.Parent);
                // With no logged-in contributor the id is empty, so the self-scope check below
                // matches no scope id.
                string loggedInUserId = currentUser != null ? currentUser.ItemId : String.Empty;
                
                // Fetch the project area history queries - array of scoped queries DTO
                ScopedQueriesDTO[] remainingScopedQueries = QueryClient.DefaultInstance.GetScopedQueries(projectArea, 1, false, loggedInUserId, true, new SubProgressMonitor(monitor, 3));
                monitor.Worked(3);

                // loop through the data and create tree items for each one of them
                if ((null != remainingScopedQueries) && (remainingScopedQueries.Length > 0))
                {
                    foreach (ScopedQueriesDTO queries in remainingScopedQueries)
                    {
                        // Scopes owned by the current user are left out; their queries belong
                        // under personal queries.
                        if ((null != queries.Queries) && (queries.Queries.Length > 0) && !loggedInUserId.Equals(queries.ScopeItemId))
                        {
                            if (!queries.Scope.Equals(WorkItemTreeItemConstants.SCOPE_PROJECT_AREA))
                            {
                                // One folder per scope, labelled with the scope name and the query
                                // count. The count includes parameterized queries that are skipped
                                // below.
                                WorkItemTreeViewItem treeItem = new WorkItemTreeViewItem(String.Format(WorkItemUILibraryResources.WI_HISTORY_DAY_DISPLAY_FORMAT, queries.ScopeName, queries.Queries.Length),
                                                                                         WorkItemTreeItemType.TEAM_QUERIES_FOLDER, parent, (TeamAreaWorkingCopy)null);
                                // Go thru the list of queries contained in this queries object
                                foreach (QueryDTO queryDTO in queries.Queries)
                                {
                                    if ((null != queryDTO.HasParameters) && (queryDTO.HasParameters.Value))
                                        continue;

                                    treeItem.Add(GetQueryTreeItem(treeItem, queryDTO));
                                }
                                items.Add(treeItem);
                                // Units beyond the total of 10 are possible when there are many
                                // scopes; only the first few advance the bar.
                                monitor.Worked(1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Retrieves the children under Team Queries folder.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        internal override List<TreeItem> teamQuerySubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfTeamAreaQueries, 1000);
            List<TreeItem> items = new List<TreeItem>();

            try
            {
                // Get the team area working copy from the parent handle
                TeamAreaWorkingCopy teamArea = (TeamAreaWorkingCopy)parent.Handle;
                ScopedQueriesDTO[] scopedQueries = QueryClient.DefaultInstance.GetScopedQueriesForTeamArea(this.projectArea, teamArea.ItemId, false, new SubProgressMonitor(monitor, 900));
                // create tree items
                if ((null != scopedQueries) && (scopedQueries.Length > 0))
                {
                    // Loop thru the queries and create the required Query tree items
                    int workers = 100 / scopedQueries.Length;
                    foreach (ScopedQueriesDTO queries in scopedQueries)
                    {
                        if ((null != queries.Queries) && (queries.Queries.Length > 0))
                        {
                            foreach (QueryDTO queryDTO in queries.Queries)
                            {
                                if ((null != queryDTO.HasParameters) && (queryDTO.HasParameters.Value))
                                    continue;

                                items.Add(GetQueryTreeItem(parent, queryDTO));
                            }
                        }
                        // Unlike the other providers, progress is reported for every scope,
                        // including empty ones.
                        monitor.Worked(workers);
                    }
                }

            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return items;
        }
    }
}
