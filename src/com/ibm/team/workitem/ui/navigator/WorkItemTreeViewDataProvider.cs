/*
 * Supplies the items of a lazily expanded work item query tree for one project area. GetRootItem
 * creates a project-area or work-items root and hangs a placeholder under it. Each Add...Children
 * method attaches a placeholder whose background provider returns the real children when the node
 * is expanded. Folders returned by a provider may carry placeholders of their own, so each level
 * is fetched only on demand. The providers that reach the server call QueryClient.DefaultInstance
 * with the stored project area and turn each QueryDTO into a QueryTreeViewItem through
 * GetQueryTreeItem. All providers except the root one trace and swallow any exception and return
 * whatever list they had built, possibly empty.
 */
namespace com.ibm.team.workitem.ui.navigator
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.process.client;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.internalimpl;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.client;
    using com.ibm.team.vs.@internal.service.dto;
    using com.ibm.team.workitem.client.internalimpl;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.ui.resources;

    /// <summary>
    /// Builds the lazily loaded work item query tree; every folder gets a placeholder child whose
    /// provider fills in the real children in the background when expanded.
    /// </summary>
    public class WorkItemTreeViewDataProvider
    {
        /// <summary>
        /// The project area whose queries every provider requests. It is set once in the
        /// constructor, and its Parent is also used to find the logged-in contributor and the
        /// navigator filter state.
        /// </summary>
        internal readonly ProjectAreaWorkingCopy projectArea;

        public WorkItemTreeViewDataProvider(ProjectAreaWorkingCopy projectArea)
        {
            this.projectArea = projectArea;
            // Starts with no contribution list; ClearData returns it to this same state.
            this.WorkItemContribution = null;
        }

        /// <summary>
        /// A list of tree items held for callers; the code here only resets it to null and never
        /// reads it.
        /// </summary>
        public List<TreeItem> WorkItemContribution { get; set; }

        /// <summary>
        /// An unrecognised type leaves root null, and AddRootItemChildren then fails on it.
        /// </summary>
        public TreeItem GetRootItem(RootNodeType type)
        {
            TreeItem root = null;
            string name;
            switch (type)
            {
                // The root is a TATreeItem holding the working copy and named after the project
                // area DTO; the cast requires that DTO to be a ProcessAreaDTO.
                case RootNodeType.ProjectArea:
                    name = ((ProcessAreaDTO)this.projectArea.DTO).Name;
                    root = new TATreeItem(name, TATreeItemType.PROJECT_AREA, null, this.projectArea);

                    break;
                // The root here is a plain folder with no parent, named from the resources.
                case RootNodeType.WorkItem:
                    name = WorkItemUILibraryResources.WorkItemTreeItem_WORK_ITEM_FOLDER_NAME;

                    root = new WorkItemTreeViewItem(name, WorkItemTreeItemType.WORK_ITEM_QUERIES_FOLDER, null);

                    break;
            }

            // Either root gets the same placeholder, so both expand into the My Queries and Shared
            // Queries folders built by rootItemChildren_ChildrenProviders.
            this.AddRootItemChildren(root);

            return root;
        }

        public void AddRootItemChildren(TreeItem rootItem)
        {
            // The placeholder makes the node expandable before its children are known and is
            // replaced by the provider's result.
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(rootItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(rootItemChildren_ChildrenProviders);

            rootItem.Add(unresolveItem);
        }

        /// <summary>
        /// The Add...Children methods below follow one pattern and differ only in the provider they
        /// register: My Queries here, then shared, predefined, individually shared,
        /// team-area-shared and single team folders.
        /// </summary>
        public void AddPersonalQueriesChildren(TreeItem personalQueriesItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(personalQueriesItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(
                this.personalQueriesSubItems_ChildrenProviders);
            personalQueriesItem.Add(unresolveItem);
        }

        public void AddSharedQueriesChildren(TreeItem sharedQueriesItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(sharedQueriesItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.sharedQueriesSubItems_ChildrenProviders);
            sharedQueriesItem.Add(unresolveItem);
        }

        public void AddPredefinedQueriesChildren(TreeItem predefinedQueriesItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(predefinedQueriesItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(
                this.predefinedQueriesSubItems_ChildrenProviders);

            predefinedQueriesItem.Add(unresolveItem);
        }

        public void AddIndividuallySharedQueriesChildren(TreeItem individuallySharedQueriesItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(individuallySharedQueriesItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(
                this.individuallySharedQueriesSubItems_ChildrenProviders);

            individuallySharedQueriesItem.Add(unresolveItem);
        }

        public void AddTeamAreaSharedQueriesChildren(TreeItem treamareaSharedQueriesItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(treamareaSharedQueriesItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.teamQueriesSubItems_ChildrenProviders);

            treamareaSharedQueriesItem.Add(unresolveItem);
        }

        /// <summary>
        /// Pairs with teamQuerySubItems_ChildrenProviders, which reads the node's Handle as a
        /// TeamAreaWorkingCopy, so this suits only items created with such a handle.
        /// </summary>
        public void AddTeamQueryChildren(TreeItem teamQueryItem)
        {
            var unresolveItem = new UnresolvedChildrenPlaceholderItem(teamQueryItem);
            unresolveItem.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.teamQuerySubItems_ChildrenProviders);

            teamQueryItem.Add(unresolveItem);
        }

        /// <summary>
        /// Builds the two top folders under parent; the monitor goes unused because nothing is
        /// fetched at this level.
        /// </summary>
        private List<TreeItem> rootItemChildren_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // Both folders are returned with their own placeholders, so no server call happens
            // until each is expanded.
            var personalQueryItem = new WorkItemTreeViewItem(WorkItemUILibraryResources.WorkItemTreeItem_PERSONAL_QUERIES_FOLDER_NAME, WorkItemTreeItemType.PERSONAL_QUERIES_FOLDER, parent);
            
            this.AddPersonalQueriesChildren(personalQueryItem);

            var sharedQueriesItem = new WorkItemTreeViewItem(WorkItemUILibraryResources.WorkItemTreeItem_SHARED_QUERIES_FOLDER_NAME, WorkItemTreeItemType.SHARED_QUERIES_FOLDER, parent);

            this.AddSharedQueriesChildren(sharedQueriesItem);

            // My Queries is listed first, then Shared Queries.
            var items = new List<TreeItem> { personalQueryItem, sharedQueriesItem };

            return items;
        }

        /// <summary>
        /// Lists the logged-in user's queries, hiding any that also appear in a scoped query list
        /// shared with other contributors, so a shared query shows only under Shared Queries.
        /// </summary>
        internal virtual List<TreeItem> personalQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // BeginWork's result replaces monitor, so every later sub monitor and the Done in
            // finally act on that same object.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfMyQueries, 1000);
            var items = new List<TreeItem>();
            bool showQuery = true;
            try
            {
                // Work is split 300 for the user's queries, 300 for the shared lookup and 400 for
                // building items, out of 1000.
                var queries = QueryClient.DefaultInstance.GetQueriesForLoggedInContributor(this.projectArea, new SubProgressMonitor(monitor, 300));
                // A null or empty list skips the shared lookup altogether and returns an empty
                // list.
                if (queries != null && queries.Length > 0)
                {
                    // Fetched once before the loop and compared against every query; this call
                    // passes false where the predefined provider passes true.
                    var scopedQueries = QueryClient.DefaultInstance.GetScopedQueries(
                        this.projectArea,
                        WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS,
                        false,
                        new SubProgressMonitor(monitor, 300));

                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 400);
                    // This replaces the 400-unit sub monitor just created by beginning work on the
                    // parent monitor again, with one unit per query.
                    subMonitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfMyQueries, queries.Length);
                    try
                    {
                        // Example: with queries A and B and one scope holding B, A stays visible
                        // and B is hidden, so items holds only A. Each query is compared against
                        // every entry of every scope.
                        foreach (var query in queries)
                        {
                            // Reset for each query; any match in any scope hides it, and an empty
                            // scope never overrides an earlier match.
                            showQuery = true;
                            if (scopedQueries != null && scopedQueries.Length > 0)
                            {
                                foreach (var sq in scopedQueries)
                                {
                                    if (sq.Queries == null || sq.Queries.Length <= 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        foreach (var q in sq.Queries)
                                        {
                                            // Matching is by ItemId alone, so a query counts as
                                            // shared whatever its name; the loop keeps going after
                                            // a match instead of stopping.
                                            if (q.ItemId.Equals(query.ItemId))
                                            {
                                                showQuery = false;
                                            }
                                        }
                                    }
                                }
                            }

                            // Progress advances for every query, whether it is shown or hidden.
                            subMonitor.Worked(1);
                            if (showQuery)
                            {
                                items.Add(this.GetQueryTreeItem(parent, query));
                            }
                        }
                    }
                    finally
                    {
                        // The sub monitor is closed even if building an item throws; the outer
                        // catch then leaves the items added so far in place.
                        subMonitor.Done();
                    }
                }
            }
            catch (Exception error)
            {
                // The failure is only traced, and the caller receives whatever items were built
                // before it, so a server error shows as a shorter or empty list.
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of My Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                // Done runs on every path, including cancellation and failure.
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Only builds the three sub-folders, each with its own placeholder, so no queries are
        /// fetched here.
        /// </summary>
        private List<TreeItem> sharedQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // The 1000 units are split 300, 300 and 400 across the three folders, although none of
            // them does server work.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfSharedQueries, 1000);
            // startTime feeds the duration traced in finally, whether or not the folders were
            // built.
            DateTime startTime = DateTime.Now;

            var items = new List<TreeItem>();

            try
            {
                // Each folder's placeholder is attached before the following cancel check, but a
                // folder is returned only if all three checks pass.
                var predefinedQueriesItem = new WorkItemTreeViewItem(WorkItemUILibraryResources.WorkItemTreeItem_PREDEFINED_QUERIED_FOLDER_NAME, WorkItemTreeItemType.SHARED_PREDEFINED_QUERIES_FOLDER, parent);
                this.AddPredefinedQueriesChildren(predefinedQueriesItem);
                monitor.Worked(300);
                // Cancellation throws into the catch below, which returns only the folders already
                // added to items, which is none before the final adds.
                ProgressMonitorUtil.CheckCancel(monitor);

                var individuallySharedItem = new WorkItemTreeViewItem(WorkItemUILibraryResources.WorkItemTreeItem_INDIVIDUALLY_SHARED_FOLDER_NAME, WorkItemTreeItemType.SHARED_INDIVIDUALLY_QUERIES_FOLDER, parent);
                this.AddIndividuallySharedQueriesChildren(individuallySharedItem);
                monitor.Worked(300);
                ProgressMonitorUtil.CheckCancel(monitor);

                var teamAreaSharedQueriesItem = new WorkItemTreeViewItem(WorkItemUILibraryResources.WorkItemTreeItem_TEAMAREA_SHARED_FOLDER_NAME, WorkItemTreeItemType.SHARED_TEAM_AREA_QUERIES_FOLDER, parent);
                this.AddTeamAreaSharedQueriesChildren(teamAreaSharedQueriesItem);
                monitor.Worked(400);
                ProgressMonitorUtil.CheckCancel(monitor);


                // Display order is predefined, team, then individually shared, unlike the order in
                // which the folders are created.
                items.Add(predefinedQueriesItem);
                items.Add(teamAreaSharedQueriesItem);
                items.Add(individuallySharedItem);
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                var duration = DateTime.Now - startTime;
                // The duration is traced at the Error level with two decimals; a run of 1.2345
                // seconds prints as Duration 1.23 sec.
                RTCTrace.Msg(TraceLevel.Error, string.Format(" Shared Queries before Change :: Duration {0:0.00} sec", duration.TotalSeconds));
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Keeps only scopes of the project area scope from the list that includes project-area
        /// queries.
        /// </summary>
        internal virtual List<TreeItem> predefinedQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfProjectAreaQueries, 1000);
            var items = new List<TreeItem>();
            DateTime startTime = DateTime.Now;

            try
            {
                // Passing true sets this request apart from the personal and individually shared
                // ones, which pass false; it takes 800 of the 1000 units.
                var projectAreaQueries = QueryClient.DefaultInstance.GetScopedQueries(
                    this.projectArea,
                    WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS,
                    true,
                    new SubProgressMonitor(monitor, 800));

                if (projectAreaQueries != null && projectAreaQueries.Length > 0)
                {
                    // As in the personal provider, the 200-unit sub monitor is replaced at once by
                    // a monitor counting one unit per scope.
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 200);

                    subMonitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfProjectAreaQueries, projectAreaQueries.Length);
                    try
                    {
                        foreach (ScopedQueriesDTO scopedQueries in projectAreaQueries)
                        {
                            subMonitor.Worked(1);
                            // A scope must have non-null queries, the project-area scope and at
                            // least one query, and the null test comes first so Length is never
                            // read on null. Example: scopes [project area: Q1, Q2] and [team: Q3]
                            // yield items Q1 and Q2.
                            if (scopedQueries.Queries != null && scopedQueries.Scope == WorkItemTreeItemConstants.SCOPE_PROJECT_AREA && scopedQueries.Queries.Length > 0)
                            {
                                foreach (QueryDTO query in scopedQueries.Queries)
                                {
                                    items.Add(this.GetQueryTreeItem(parent, query));
                                }
                            }
                        }
                    }
                    finally
                    {
                        subMonitor.Done();
                    }
                }
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of My Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                var duration = DateTime.Now - startTime;
                RTCTrace.Msg(TraceLevel.Error, string.Format("          Predefined  Queries before Change :: Duration {0:0.00} sec", duration.TotalSeconds));
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Flattens every query of every scope from the other-contributors request under this one
        /// folder, with no grouping by scope; a query listed in two scopes appears twice.
        /// </summary>
        internal virtual List<TreeItem> individuallySharedQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfIndividuallySharedQueries, 1000);
            var items = new List<TreeItem>();
            DateTime startTime = DateTime.Now;

            try
            {
                // The same request as the personal-queries filter, so exactly those queries hidden
                // from My Queries appear here.
                var individuallySharedQueries = QueryClient.DefaultInstance.GetScopedQueries(
                    this.projectArea,
                    WorkItemTreeItemConstants.SCOPE_OTHER_CONTRIBUTORS,
                    false,
                    new SubProgressMonitor(monitor, 800));

                if (individuallySharedQueries != null && individuallySharedQueries.Length > 0)
                {
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 200);

                    subMonitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfIndividuallySharedQueries, individuallySharedQueries.Length);
                    try
                    {
                        foreach (ScopedQueriesDTO scopedQueries in individuallySharedQueries)
                        {
                            // Progress counts scopes and advances before a scope is examined, so
                            // empty scopes still count.
                            subMonitor.Worked(1);
                            if (scopedQueries.Queries != null && scopedQueries.Queries.Length > 0)
                            {
                                foreach (QueryDTO query in scopedQueries.Queries)
                                {
                                    items.Add(this.GetQueryTreeItem(parent, query));
                                }
                            }
                        }
                    }
                    finally
                    {
                        subMonitor.Done();
                    }
                }
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Individually Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                var duration = DateTime.Now - startTime;
                RTCTrace.Msg(TraceLevel.Error, string.Format("          Individually Shared  Queries before Change :: Duration {0:0.00} sec", duration.TotalSeconds));
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Builds one folder per team scope with its queries attached directly, so these folders
        /// get no placeholder; scopes of the user's own id and the project area are skipped.
        /// </summary>
        internal virtual List<TreeItem> teamQueriesSubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            // Only 10 units in total: 3 for the query fetch, 3 more reported after it, 10 for the
            // filter lookup and 1 per shown scope, so the bar can exceed its total.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfTeamAreaQueries, 10);
            var items = new List<TreeItem>();

            try
            {
                // A cancellation before any request throws into the catch and yields an empty
                // list.
                ProgressMonitorUtil.CheckCancel(monitor);
                // The contributor is looked up through the repository client for the project
                // area's Parent.
                var loggedInUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.projectArea.Parent);
                // With no logged-in contributor the id is empty and no scope is excluded as the
                // user's own.
                var mySharedId = loggedInUser != null ? loggedInUser.ItemId : string.Empty;
                // This overload also receives mySharedId, and the result is still filtered below
                // by that id and by scope.
                var teamAreaQueries = QueryClient.DefaultInstance.GetScopedQueries(
                            this.projectArea,
                            1,
                             false,
                             mySharedId,
                            true,
                            new SubProgressMonitor(monitor, 3));

                monitor.Worked(3);
                if (teamAreaQueries != null && teamAreaQueries.Length > 0)
                {
                    // The filter state is read once and applied to every scope in the loop below.
                    var filterManager = TANFilterManager.GetInstance();
                    IList<string> selectedTeamAreaIds;
                    IList<string> userMode;
                    filterManager.GetFilteredProcessAreas(this.projectArea.Parent, out selectedTeamAreaIds, out userMode, new SubProgressMonitor(monitor, 10));

                    // Example: scopes [own id: Q1], [project area: Q2], [team T: Q3, Q4] and [team
                    // U: no queries] give one folder for T holding Q3 and Q4. Progress counts each
                    // scope that passes the first test, even one the filter then hides.
                    foreach (ScopedQueriesDTO scopedQueries in teamAreaQueries)
                    {
                        // mySharedId is never null, because the empty string stands in for a
                        // missing user, so calling Equals on it is always possible.
                        if (scopedQueries.Queries != null && scopedQueries.Queries.Length > 0 && !mySharedId.Equals(scopedQueries.ScopeItemId)
                            && scopedQueries.Scope != WorkItemTreeItemConstants.SCOPE_PROJECT_AREA)
                        {
                            // Team areas deselected in the navigator filter are left out.
                            if (filterManager.ShouldNotFilter(scopedQueries.ScopeItemId, selectedTeamAreaIds, userMode))
                            {
                                // The folder name is formatted from the scope name and its query
                                // count with that resource format. The handle is null, so a
                                // placeholder from AddTeamQueryChildren on such a folder would get
                                // an empty list from its provider.
                                var teamAreaSharedQueriesFolderItem = new WorkItemTreeViewItem(
                                    string.Format(
                                        WorkItemUILibraryResources.WI_HISTORY_DAY_DISPLAY_FORMAT,
                                        scopedQueries.ScopeName,
                                        scopedQueries.Queries.Length),
                                    WorkItemTreeItemType.TEAM_QUERIES_FOLDER,
                                    parent,
                                    (TeamAreaWorkingCopy)null);

                                foreach (QueryDTO query in scopedQueries.Queries)
                                {
                                    // Queries are parented to the new folder, not to parent, and
                                    // added straight into it.
                                    teamAreaSharedQueriesFolderItem.Add(this.GetQueryTreeItem(teamAreaSharedQueriesFolderItem, query));
                                }

                                items.Add(teamAreaSharedQueriesFolderItem);
                            }

                            monitor.Worked(1);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// Lists the queries shared with one team area, taken from the node's own handle, and
        /// flattens all returned scopes into one list.
        /// </summary>
        internal virtual List<TreeItem> teamQuerySubItems_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfTeamAreaQueries, 1000);
            var items = new List<TreeItem>();

            try
            {
                // The parent's handle must be a TeamAreaWorkingCopy; anything else is caught and
                // yields an empty list.
                var teamArea = (TeamAreaWorkingCopy)parent.Handle;
                // The request is keyed by the team area's ItemId and takes 800 of the 1000 units.
                var teamAreaSharedQueries = QueryClient.DefaultInstance.GetScopedQueriesForTeamArea(
                            this.projectArea,
                            teamArea.ItemId,
                             false,
                            new SubProgressMonitor(monitor, 800));

                if (teamAreaSharedQueries != null && teamAreaSharedQueries.Length > 0)
                {
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 200);

                    subMonitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FetchingChildrenOfTeamAreaQueries, teamAreaSharedQueries.Length);
                    try
                    {
                        foreach (ScopedQueriesDTO scopedQueries in teamAreaSharedQueries)
                        {
                            if (scopedQueries.Queries != null && scopedQueries.Queries.Length > 0)
                            {
                                foreach (QueryDTO query in scopedQueries.Queries)
                                {
                                    // Queries are placed under parent, the team node itself.
                                    items.Add(this.GetQueryTreeItem(parent, query));
                                }
                            }

                            // Progress is reported on the parent monitor, one unit per scope,
                            // rather than on the sub monitor.
                            monitor.Worked(1);
                        }
                    }
                    finally
                    {
                        subMonitor.Done();
                    }
                }
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while fetching children of Shared Queries");
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return items;
        }

        /// <summary>
        /// The query tree item holds the query DTO itself, and its parent is set but the caller
        /// adds it to the tree.
        /// </summary>
        public QueryTreeViewItem GetQueryTreeItem(TreeItem parent, QueryDTO query)
        {
            // The display name is the query's Name; a null query throws here, and inside a
            // provider that ends up in its catch.
            var queryItem = new QueryTreeViewItem(query.Name, WorkItemTreeItemType.QUERY, parent, query);

            return queryItem;
        }

        /// <summary>
        /// Drops the cached contribution list, which is rebuilt by whoever sets it again.
        /// </summary>
        public void ClearData()
        {
            this.WorkItemContribution = null;
        }

        /// <summary>
        /// The first node of the given type below the node (searched depth first through the
        /// children already loaded); null when there is none.
        /// </summary>
        public static WorkItemTreeViewItem GetWorkItemNodeOfType(WorkItemTreeViewItem node, WorkItemTreeItemType type)
        {
            // Each child is tested before its subtree is searched. Example: a node with children
            // F1, holding a descendant X of the type, and F2 of the type returns X, because F1's
            // subtree is searched before F2 is reached.
            foreach (TreeItem child in node)
            {
                WorkItemTreeViewItem workItemChild = child as WorkItemTreeViewItem;
                // Children that are not WorkItemTreeViewItem are skipped along with their
                // subtrees.
                if (workItemChild == null)
                {
                    continue;
                }
                if (workItemChild.Type == type)
                {
                    return workItemChild;
                }
                WorkItemTreeViewItem found = GetWorkItemNodeOfType(workItemChild, type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the children of the My Queries node of the project area: the user's queries.
        /// </summary>
        public static List<TreeItem> GetPersonalQueries(TreeItem personalQueriesItem, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // A fresh provider is created for each call, so no contribution list is shared with
            // any existing instance. The result is the same filtered list the My Queries
            // placeholder would produce.
            return new WorkItemTreeViewDataProvider(projectArea).personalQueriesSubItems_ChildrenProviders(personalQueriesItem, monitor);
        }
    }
}
