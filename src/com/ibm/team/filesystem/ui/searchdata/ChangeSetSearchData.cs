/*
 * Finds change sets on the server for one set of search criteria and turns them into rows for a
 * search results view. Compute drives the work: FindChangeSets asks the SCM REST service for
 * matching change set ids, and GetChangeSets fetches a summary for each id through the filesystem
 * REST client. GetChangeSets also adds OSLC links fetched separately by GetOSLCLinks and sorts the
 * summaries newest first. CreateResultCollection then rebuilds the observable collection that
 * SearchEntries exposes. The static helpers derive the comment, icon type and planned-for text for
 * each row, and other code can call them directly.
 */
namespace com.ibm.team.filesystem.ui.searchdata {
    
    
    /// <summary>
    /// Responsible for finding change sets based on the search criteria and rest of the parameters
    /// </summary>
    public class ChangeSetSearchData: com.ibm.team.foundation.ui.search.data.ISearchInput {
        
        /// <summary>
        /// Label for this search, returned unchanged by Description.
        /// </summary>
        private readonly string id;
        
        /// <summary>
        /// Repository URI taken from the connection at construction time. It is sent with every
        /// change set request and stored on each result row.
        /// </summary>
        private readonly string rURL;
        
        /// <summary>
        /// May be null. This is the same object the caller passed in, so the constructor's clearing
        /// of the context fields also changes the caller's criteria.
        /// </summary>
        private readonly com.ibm.team.scm.service.rest.ParmsChangeSetSearchCriteria searchCriteria;
        
        /// <summary>
        /// Created once and never replaced, so a view bound to SearchEntries keeps seeing the same
        /// instance while CreateResultCollection clears and refills it.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<com.ibm.team.foundation.ui.search.data.ISearchResultObject> resultCollection;
        
        private readonly com.ibm.team.repository.common.ITeamRepository repository;
        
        /// <summary>
        /// Constructor for the search data object
        /// </summary>
        public ChangeSetSearchData(string id, com.ibm.team.scm.service.rest.ParmsChangeSetSearchCriteria searchCriteria, com.ibm.team.repository.common.ITeamRepository repository) {
            this.id = id;
            // The repository must not be null, because its connection info is read here before
            // anything else.
            this.rURL = repository.ConnectionInfo.RepositoryURI;
            // When the criteria set both a suspending contributor and a context handle, the
            // context id and type are cleared. As a result, Compute then passes no context to
            // GetChangeSets, and every row gets a null workspace id. Criteria that set only one of
            // the two, and null criteria, are kept as they are.
            if (((searchCriteria != null) 
                        && ((((object)(searchCriteria.suspendedByContributorItemId)) != null) 
                        && (((object)(searchCriteria.contextHandleItemId)) != null)))) {
                this.searchCriteria = searchCriteria;
                this.searchCriteria.contextHandleItemId = null;
                this.searchCriteria.contextType = null;
            }
            else {
                this.searchCriteria = searchCriteria;
            }
            this.repository = repository;
            this.resultCollection = new System.Collections.ObjectModel.ObservableCollection<com.ibm.team.foundation.ui.search.data.ISearchResultObject>();
        }
        
        public string Description {
            get {
                return this.id;
            }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<com.ibm.team.foundation.ui.search.data.ISearchResultObject> SearchEntries {
            get {
                return this.resultCollection;
            }
        }
        
        /// <summary>
        /// Runs the whole search in a 110-unit progress budget: 10 units up front, 40 for the id
        /// query and 60 for fetching details. includeLinked is always false on this path. Call this
        /// before reading SearchEntries, because the collection is empty until the first run.
        /// </summary>
        public void Compute(com.ibm.team.foundation.core.operationrunner.IProgressMonitor topMonitor) {
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(topMonitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.FetchingChangeSets, 110);
            monitor.Worked(10);
            string contextType ;
            contextType = null;
            string contextId;
            contextId = null;
            // The context is read here, after the constructor may already have cleared it, so
            // suspended-contributor searches always pass nulls.
            if ((this.searchCriteria != null)) {
                contextType = this.searchCriteria.contextType;
                contextId = this.searchCriteria.contextHandleItemId;
            }
            // The id query finishes before the detail fetch starts, because the list it returns is
            // the input to GetChangeSets.
            this.CreateResultCollection(ChangeSetSearchData.GetChangeSets(this.rURL, this.FindChangeSets(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 40)), false, contextType, contextId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 60)));
            // This cancellation check comes after the rows are rebuilt, so a cancel at this point
            // leaves the new rows in place.
            com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }
        
        /// <summary>
        /// Runs the search criteria against the SCM REST service and copies the returned item ids
        /// into a new list, keeping the server's order. It returns an empty list, never null, when
        /// the server sends no page or no ids.
        /// </summary>
        private System.Collections.Generic.List<string> FindChangeSets(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.FetchingChangeSets, 50);
            com.ibm.team.scm.service.rest.IScmRestService service = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(this.repository).GetModeledRestServiceInterface<com.ibm.team.scm.service.rest.IScmRestService>();
            
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            try {
                com.ibm.team.scm.rest.dto.ItemQueryPageDTO dto = service.getFindChangeSets(this.searchCriteria, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 40));
                if (((dto != null) 
                            && (dto.ResultItemIds != null))) {
                    for (int index = 0; (index < dto.ResultItemIds.Length); index = (index + 1)) {
                        result.Add(dto.ResultItemIds[index]);
                    }
                }
            }
            finally {
                // Runs even when the service call throws, so the sub-monitor is always closed
                // before the exception reaches Compute.
                monitor.Done();
            }
            return result;
        }
        
        /// <summary>
        /// Gets the change set information reagrding teh collections of change sets IDs.
        /// 
        /// The search on the change sets does not return uncommitted suspended change sets. (Any search criteria other than suspend contributor.)
        /// Thus, there is a need to request information separately for the change sets.
        /// </summary>
        public static com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] GetChangeSets(string repoURL, System.Collections.Generic.List<string> changeSetIDs, string contextType, string contextTypeItemId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // Same as the overload below with includeLinked set to false.
            return ChangeSetSearchData.GetChangeSets(repoURL, changeSetIDs, false, contextType, contextTypeItemId, monitor);
        }
        
        /// <summary>
        /// Gets the change set information reagrding teh collections of change sets IDs.
        /// 
        /// The search on the change sets does not return uncommitted suspended change sets. (Any search criteria other than suspend contributor.)
        /// Thus, there is a need to request information separately for the change sets.
        /// </summary>
        public static com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] GetChangeSets(string repoURL, System.Collections.Generic.List<string> changeSetIDs, bool includeLinked, string contextType, string contextTypeItemId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // Fetches change set summaries for the given ids, fills in missing OSLC links and
            // sorts the result. It returns null when the id list is empty or no filesystem client
            // is available. changeSetIDs must not be null, because its Count is read first.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.FetchingChangeSets, 110);
            
            try {
                // Returning here still runs the finally block, so the monitor is marked done even
                // though no request was made.
                if ((changeSetIDs.Count == 0)) {
                    return null;
                }
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 50));
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
                if ((client == null)) {
                    return null;
                }
                
                com.ibm.team.filesystem.client.rest.parameters.ParmsContext context = new com.ibm.team.filesystem.client.rest.parameters.ParmsContext();
                // The context is filled only when both the type and the item id are given.
                // Otherwise itemId stays null and the context is left out of the request
                // altogether, rather than being sent half filled.
                if (((contextType != null) 
                            && (contextTypeItemId != null))) {
                    context.type = contextType;
                    context.repositoryUrl = repoURL;
                    context.itemId = contextTypeItemId;
                }
                
                // Changes and folders are excluded, so only summary data comes back. This is
                // enough for the result rows.
                com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets() {
                        repositoryUrl = repoURL,
                        changeSetItemIds = changeSetIDs.ToArray(),
                        settings = new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet() {
                                context = ((context.itemId != null) ? context : null),
                                includeChanges = new System.Nullable<bool>(false),
                                includeFoldersInChangeLists = new System.Nullable<bool>(false),
                        },
                        includeLinked = includeLinked,
                };
                com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] result = client.getChangeSets(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 25));
                
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Worked(25);
                // A null result skips both the link merge and the sort, and null is returned to
                // the caller.
                if ((result != null)) {
                    System.Collections.Generic.IDictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]> scmOslcLinks = ChangeSetSearchData.GetOSLCLinks(changeSetIDs.ToArray(), repoURL, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 25));
                    if ((scmOslcLinks != null)) {
                        foreach (com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dtoItm in result) {
                            com.ibm.team.scm.rich.rest.dto.ScmOslcLink[] linksItem;
                            // Links the server already returned on a summary are kept. Lists are
                            // only filled in for summaries that have none and whose id is found in
                            // the separately fetched map.
                            if (((dtoItm.OslcLinks == null) 
                                        && scmOslcLinks.TryGetValue(dtoItm.ChangeSetItemId, out linksItem))) {
                                if ((linksItem != null)) {
                                    com.ibm.team.filesystem.rest.client.sync.OslcLinkDTO[] links = new com.ibm.team.filesystem.rest.client.sync.OslcLinkDTO[linksItem.Length];
                                    for (int index = 0; (index < linksItem.Length); index = (index + 1)) {
                                        // The link's TargetComment is copied into
                                        // LocalDescription. GetChangeSetComment later HTML-decodes
                                        // that value and uses it as the comment prefix when a
                                        // change set has no work items.
                                        links[index] = new com.ibm.team.filesystem.rest.client.sync.OslcLinkDTO() {
                                                LinkTypeId = linksItem[index].LinkTypeId,
                                                TargetContentType = linksItem[index].TargetContentType,
                                                TargetExtraInfo = linksItem[index].TargetExtraInfo,
                                                TargetUri = linksItem[index].TargetUri,
                                                LocalDescription = linksItem[index].TargetComment,
                                        };
                                    }
                                    dtoItm.OslcLinks = links;
                                }
                            }
                        }
                    }
                    // The array is sorted in place, so callers receive it newest first.
                    ChangeSetSearchData.SortChangeSetsOnLastModifiedDate(result);
                }
                return result;
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Returns a map from change set id to that change set's OSLC links. Only change sets whose
        /// link array is non-null are included, and the map is empty if the fetch returns nothing.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]> GetOSLCLinks(string[] changeSetIDs, string repositoryURL, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            System.Collections.Generic.Dictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]> result = new System.Collections.Generic.Dictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]>();
            
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.FetchingChangeSets, 20);
            try {
                // The method is static, so the repository is looked up again from its URL instead
                // of using an instance field.
                com.ibm.team.repository.common.ITeamRepository repository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
                com.ibm.team.scm.common.rest.IScmRichClientRestService service = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<com.ibm.team.scm.common.rest.IScmRichClientRestService>();
                
                monitor.Worked(5);
                
                com.ibm.team.scm.common.rest.ParmsGetChangeSets parms = new com.ibm.team.scm.common.rest.ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIDs;
                parms.includeOslcLinks = true;
                parms.includeReasons = false;
                parms.excludeChanges = true;
                com.ibm.team.scm.rich.rest.dto.ScmChangeSetList changeSetList = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetChangeSets(repository, changeSetIDs, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
                
                if (((changeSetList != null) 
                            && (changeSetList.ChangeSets != null))) {
                    foreach (com.ibm.team.scm.rich.rest.dto.ScmChangeSet changeSet in changeSetList.ChangeSets) {
                        // Change sets with a null link array are skipped. If an id appears more
                        // than once, the first entry is kept, so Add never meets a duplicate key.
                        if (((changeSet.OslcLinks != null) 
                                    && (!result.ContainsKey(changeSet.ItemId) == true))) {
                            result.Add(changeSet.ItemId, changeSet.OslcLinks);
                        }
                    }
                }
                monitor.Worked(10);
            }
            finally {
                // Runs even when the lookup or the fetch throws, so the progress monitor is always
                // closed.
                monitor.Done();
            }
            return result;
        }
        
        /// <summary>
        /// creates the ISearchResultObjects for returned the change sets
        /// </summary>
        private void CreateResultCollection(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] result) {
            // A null result, such as when there are no matching ids, leaves the rows from the
            // previous run in place instead of emptying the collection.
            if ((result != null)) {
                // The collection is cleared and refilled rather than replaced, so bound views
                // receive change notifications.
                this.resultCollection.Clear();
                for (int index = 0; (index < result.Length); index = (index + 1)) {
                    com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto = result[index];
                    string wID;
                    wID = null;
                    // Each row gets the context handle id as its workspace id. This is null when
                    // the criteria are null or the constructor cleared the id.
                    if ((this.searchCriteria != null)) {
                        wID = this.searchCriteria.contextHandleItemId;
                    }
                    // Rows are added in the array's order, which is newest first after
                    // GetChangeSets has sorted it. Control characters are stripped from the
                    // comment so it shows on a single line.
                    ChangesetViewObject csvo = new ChangesetViewObject(dto, this.rURL, dto.ChangeSetItemId, wID, ChangeSetSearchData.GetIconType(dto)) {
                            Comment = com.ibm.team.foundation.ui.labels.LabelUtil.RemoveControlCharacters(ChangeSetSearchData.GetChangeSetComment(dto)),
                            Component = dto.ComponentName,
                            Creator = dto.AuthorContributorName,
                            LastChangeDate = dto.LastChangeDate,
                            PlannedForName = ChangeSetSearchData.GetPlannedForName(dto),
                            PlannedForNameImage = ChangeSetSearchData.GetPlannedForNameImage(dto),
                            PlannedForNameImageToolTip = ChangeSetSearchData.GetPlannedForNameImageTooltip(dto),
                    };
                    this.resultCollection.Add(csvo);
                }
            }
        }

        /// <summary>
        /// Encapsulates the logic of retrieving the name of the change set's first planned for association. If a null
        /// value is returned then the list of planned fors is empty
        /// </summary>
        public static string GetPlannedForName(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto)
        {
            // For example, with PlannedFor set to ["A", "B"] this returns "A". It returns null for
            // an empty array, a null array or a null dto.
            return ((dto == null)
                        || ((dto.PlannedFor == null)
                        || (dto.PlannedFor.Length == 0))) ? null : dto.PlannedFor[0];
        }

        /// <summary>
        /// Encapsulates the logic of retrieving the image to represent the changesets plannedfor association. If a null value is returned
        /// the change set either does not have any planned for associations or it only has one planned for association
        /// </summary>
        public static System.Uri GetPlannedForNameImage(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto)
        {
            // The info image appears only when there are at least two planned-for entries. For
            // example, ["A"] gives null, while ["A", "B"] gives the image, which tells the user
            // that more entries are listed in the tooltip.
            return ((dto == null)
                        || ((dto.PlannedFor == null)
                        || (dto.PlannedFor.Length <= 1))) ? null : FilesystemImageCollection.GetImageUri("images\\info.gif");
        }

        /// <summary>
        /// Encapsulates the logic of retreiving the tooltip to be attached to the image that represents the changesets
        /// planned for associations. If the change set has no planned for list null will be returned
        /// </summary>
        public static string GetPlannedForNameImageTooltip(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // An empty but non-null PlannedFor array still returns the header message on its own.
            // Only a null dto or a null array returns null.
            if (((dto != null)
                        && (dto.PlannedFor != null)))
            {
                // With ["A", "B"], the result is the header line, then "A", then "B", and each
                // line ends with a newline.
                builder.AppendLine(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Planned_For_Message);
                foreach (string name in dto.PlannedFor)
                {
                    builder.AppendLine(name);
                }
                return builder.ToString();
            }
            return null;
        }
        
        /// <summary>
        /// Sorts in place by LastChangeDate, newest first. For example, with dates 100 and 200, the
        /// comparator sees that 200 is greater and returns 1, so the entry dated 200 is placed
        /// first.
        /// </summary>
        private static void SortChangeSetsOnLastModifiedDate(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] result) {
            System.Array.Sort<com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO>(result, delegate (com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO changeSet1, com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO changeSet2) {
                    // A null entry sorts after any entry that is not null.
                    if (((changeSet2 == null) 
                                || (changeSet1 == null))) {
                        if ((changeSet1 == null)) {
                            return 1;
                        }
                        return -1;
                    }
                    if ((changeSet2.LastChangeDate != changeSet1.LastChangeDate)) {
                        if ((changeSet2.LastChangeDate > changeSet1.LastChangeDate)) {
                            return 1;
                        }
                        return -1;
                    }
                    return 0;
            });
            
        }
        
        /// <summary>
        /// Chooses the row icon from the number of work items. A null dto or a null WorkItems array
        /// gives NONE, 0 or 1 items give ONE, and 2 or more give MANY.
        /// </summary>
        public static ChangesetViewObject.IconType GetIconType(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto) {
            if (((dto != null) 
                        && (dto.WorkItems != null))) {
                if ((dto.WorkItems.Length <= 1)) {
                    return ChangesetViewObject.IconType.ONE;
                }
                return ChangesetViewObject.IconType.MANY;
            }
            return ChangesetViewObject.IconType.NONE;
        }
        
        /// <summary>
        /// Builds the comment shown on a row: a prefix from the first work item's label, or else
        /// from the first OSLC link's description, joined to the change set's own comment. It falls
        /// back to the NoComment resource when both are empty. dto must not be null.
        /// </summary>
        public static string GetChangeSetComment(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO dto) {
            string workItemAndWICommentCombo = null;
            string changesetComment = dto.ChangeSetComment;
            if (((dto.WorkItems != null) 
                        && (0 < dto.WorkItems.Length))) {
                workItemAndWICommentCombo = dto.WorkItems[0].Label;
            }
            else if ((((dto.OslcLinks != null) 
                        && (0 < dto.OslcLinks.Length)) 
                        && (workItemAndWICommentCombo == null))) {
                string decodedDesc = null;
                if ((false == string.IsNullOrEmpty(dto.OslcLinks[0].LocalDescription))) {
                    // The description is HTML-decoded, so "a &amp; b" becomes "a & b". A null or
                    // empty description is used as it is.
                    decodedDesc = System.Web.HttpUtility.HtmlDecode(dto.OslcLinks[0].LocalDescription);
                }
                
                workItemAndWICommentCombo = (decodedDesc ?? dto.OslcLinks[0].LocalDescription);
            }
            
            // When both parts are present they are joined with a dash. For example, the label "42:
            // Fix" and the comment "tweak" give "42: Fix - tweak".
            if (((false == string.IsNullOrEmpty(workItemAndWICommentCombo)) 
                        && (false == string.IsNullOrEmpty(changesetComment)))) {
                changesetComment = (string.Format("{0} - ", workItemAndWICommentCombo) + changesetComment);
            }
            else if (((false == string.IsNullOrEmpty(workItemAndWICommentCombo)) 
                        && (true == com.ibm.team.repository.common.util.StringConventionUtil.IsTrimmedNullOrEmpty(changesetComment)))) {
                changesetComment = workItemAndWICommentCombo;
            }
            // This is reached when both the prefix and the change set comment are empty.
            if (string.IsNullOrEmpty(changesetComment)) {
                changesetComment = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.NoComment;
            }
            return changesetComment;
        }
    }
}
