namespace com.ibm.team.filesystem.changesummary.view
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Media;

    using ComponentWrapper = com.ibm.team.scm.common.wrappers.ComponentWrapper;
    using ChangeSetWrapper = com.ibm.team.scm.common.wrappers.ChangeSetWrapper;

    using EnhancedObservableCollection = System.Collections.ObjectModel.ObservableCollection<DetailPaneViewItem>;
    using WorkerThreadObservableCollection = com.ibm.team.foundation.ui.WorkerThreadObservableCollection<DetailPaneViewItem>;

    using ScmHandle = com.ibm.team.scm.rich.rest.dto.ScmHandle;
    using ScmContributor = com.ibm.team.scm.rich.rest.dto.ScmContributor;
    using ScmContributorList = com.ibm.team.scm.rich.rest.dto.ScmContributorList;
    using ScmConsolidatedChangesReport = com.ibm.team.scm.rich.rest.dto.ScmConsolidatedChangesReport;
    using ScmConsolidatedChangeSetsPathReport = com.ibm.team.scm.rich.rest.dto.ScmConsolidatedChangeSetsPathReport;

    using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;
    using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
    using ScmClient = com.ibm.team.scm.client.ScmClient;

    using ChangeSummaryTreeItem = data.ChangeSummaryTreeItem;
    using ChangeSummaryUtil = util.ChangeSummaryUtil;
    using ConsolidatedChangeSetsParseResult = util.ConsolidatedChangeSetsParseResult;

    using IProgressMonitor = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;

    /// <summary>
    /// This is the class that holds all the pertinent information needed by the ui rendering code.
    /// This is not the real model.  It essentially formats and holds the data in the proper structure
    /// to be presented in the ui.
    /// </summary>
    public class ChangeSummaryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Is the details-pane visible?
        /// </summary>
        private bool isDetailsPaneVisible = false;

        /// <summary>
        /// Keyed by contributor ItemId. Entries are only added, never removed, so a fetched
        /// contributor is reused for the life of this view model.
        /// </summary>
        private Dictionary<string, ScmContributor> KnownContributorCache = new Dictionary<string, ScmContributor>();

        public bool IsDetailsPaneVisible
        {
            get
            {
                return isDetailsPaneVisible;
            }
            set
            {
                // Both notifications are needed because DetailsPaneVisibleImage is computed from
                // this flag; without the second one, the image binding keeps its old value. Both
                // fire even when the value is unchanged.
                this.isDetailsPaneVisible = value;
                OnPropertyChanged("IsDetailsPaneVisible");
                OnPropertyChanged("DetailsPaneVisibleImage");
            }
        }

        public ImageSource DetailsPaneVisibleImage
        {
            get
            {
                // Stays null while the pane is hidden, so no check mark is shown.
                ImageSource imageSource = null;
                if (this.IsDetailsPaneVisible)
                {
                    imageSource = ImagePool.GetImageSource("checked.gif");
                }
                return imageSource;
            }
        }
 
        /// <summary>
        /// The selected item from the outgoing/incoming tree, for which we should show the details
        /// </summary>
        public ChangeSummaryTreeItem Selection { get; set; }

        /// <summary>
        /// For different selections, the page to show.
        /// </summary>
        internal ChangeSummaryPage LoadedPage { get; set; }

        /// <summary>
        /// The details pane is enabled only for the incoming and outgoing nodes.
        /// </summary>
        public bool CanShowDetailsPane
        {
            get
            {
                // Only ResultPage enables the pane; InitialPage does not.
                return LoadedPage == ChangeSummaryPage.ResultPage;
            }
        }

        public WorkerThreadObservableCollection DetailsPaneItemsCollection { get; private set; }

        /// <summary>
        /// Differentiates a workspace context from a stream context.
        /// </summary>
        public string ContextTypeId { get; internal set; }

        /// <summary>
        /// The ItemId of the workspace/stream used for comparison; set during request processing, if any.
        /// </summary>
        public string ContextId { get; internal set; }

        /// <summary>
        /// The ItemName of the workspace/stream used for comparison; set during request processing, if any.
        /// </summary>
        public string ContextName { get; internal set; }

        /// <summary>
        /// Reset to true on each parse. It is set false if any input change set lacks a ChangeSetId
        /// or ComponentId.
        /// </summary>
        public bool PagingPossible { get; internal set; }

        /// <summary>
        /// This is the physical report from the server.  It needs to be "digested" by the
        /// strictly MVVM classes
        /// </summary>
        public ScmConsolidatedChangesReport ConsolidatedChangesReport { get; set; }

        public List<ScmConsolidatedChangeSetsPathReport> ConsolidatedChangesPathReports { get; internal set; }

        public ConsolidatedChangeSetsParseResult ConsolidatedChangeSetsParseResult { get; set; }

        public IDictionary<string, ChangeSetWrapper> CsId2CsWrapperMap { get; private set; }

        public IDictionary<string, ComponentWrapper> ComponentId2ComponentWrapperMap { get; private set; }

        public IDictionary<string, List<string>> ComponentId2CsIdMap { get; private set; }

        /// <summary>
        /// The repository URI to be used for contextualization.
        /// </summary>
        public string RepositoryURI { get; private set; }

        public ChangeSummaryViewModel()
        {
            DetailsPaneItemsCollection = new WorkerThreadObservableCollection();

            ContextTypeId = string.Empty;
            ContextId = string.Empty;
            ContextName = string.Empty;

            CsId2CsWrapperMap = new Dictionary<string, ChangeSetWrapper>();
            ComponentId2ComponentWrapperMap = new Dictionary<string, ComponentWrapper>();

            RepositoryURI = string.Empty;

            ConsolidatedChangesReport = null;

            ConsolidatedChangeSetsParseResult = null;

            ConsolidatedChangesPathReports = new List<ScmConsolidatedChangeSetsPathReport>();

            ComponentId2CsIdMap = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Returns false for null, empty or invalid input. In that case the maps keep their
        /// previous contents, because they are cleared only after validation passes.
        /// </summary>
        public bool ParseInputChangeSets(ChangeSetWrapper[] csWrappers)
        {
            if (csWrappers == null || csWrappers.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewModel.ParseInputChangeSets(): Invalid input; returning");
                return false;
            }

            if (!ChangeSummaryUtil.ValidateInputChangeSets(csWrappers))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewModel.ParseInputChangeSets(): Error while validating input change sets");
                return false;
            }

            // All three maps are rebuilt from scratch, so nothing carries over from an earlier
            // input.
            CsId2CsWrapperMap.Clear();
            ComponentId2ComponentWrapperMap.Clear();
            ComponentId2CsIdMap.Clear();

            List<string> csIdsList;
            PagingPossible = true;
            foreach (ChangeSetWrapper csWrapper in csWrappers)
            {
                // A change set without an id is left out of every map.
                if (string.IsNullOrEmpty(csWrapper.ChangeSetId))
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewModel.ParseInputChangeSets(): Invalid change set id; skipping..");
                    PagingPossible = false;
                    continue;
                }

                // add the cs wrapper in the map
                CsId2CsWrapperMap[csWrapper.ChangeSetId] = csWrapper;

                // add component to the map
                if (string.IsNullOrEmpty(csWrapper.ComponentId))
                {
                    // This change set stays in CsId2CsWrapperMap but is not grouped under any
                    // component.
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewModel.ParseInputChangeSets(): Invalid component information; skipping..");
                    PagingPossible = false;
                    continue;
                }

                // get the list of change sets for this component, else create a list and add it to the map
                csIdsList = null;
                // A repeated ChangeSetId overwrites its wrapper entry but is appended to this list
                // again. Example: ids X, X in one component give the list [X, X].
                ComponentId2CsIdMap.TryGetValue(csWrapper.ComponentId, out csIdsList);
                if (csIdsList == null)
                {
                    csIdsList = new List<string>();
                    ComponentId2CsIdMap.Add(csWrapper.ComponentId, csIdsList);
                }
                csIdsList.Add(csWrapper.ChangeSetId);

                // The change set stays grouped under its component, so ComponentId2CsIdMap can
                // hold a key with no wrapper. A later change set of the same component can still
                // supply one, and the last non-null wrapper wins.
                if (csWrapper.ComponentWrapper == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewModel.ParseInputChangeSets(): Invalid component information; skipping..");
                    continue;
                }

                // add componentWrapper to the map
                ComponentId2ComponentWrapperMap[csWrapper.ComponentId] = csWrapper.ComponentWrapper;
            }

            // Read from the first wrapper even if that wrapper was skipped above. All inputs are
            // taken to share this repository.
            RepositoryURI = csWrappers[0].RepositoryURL;

            return true;
        }

        public void ClearDetailsPaneItemsCollection()
        {
            DetailsPaneItemsCollection.Clear();
        }

        public void AddItemToDetailsPaneItemsCollection(DetailPaneViewItem item)
        {
            DetailsPaneItemsCollection.Add(item);
        }

        
        /// <summary>
        /// Each item's CreatorHandle must be set. The work is done in three steps: collect distinct
        /// uncached creator ids, fetch them in one server call, then fill Author from the cache.
        /// Example: creators A, A, B with A cached sends a request for [B] only.
        /// </summary>
        internal void PopulateAuthorInformation(ITeamRepository repository, List<DetailPaneViewItem> itemsList, IProgressMonitor monitor)
        {
            List<string> notCachedContributorIds = new List<string>();
            string itemId;
            foreach (DetailPaneViewItem item in itemsList)
            {
                itemId = item.CreatorHandle.ItemId;
                if ((KnownContributorCache.ContainsKey(itemId) == false) && (notCachedContributorIds.Contains(itemId) == false))
                {
                    notCachedContributorIds.Add(itemId);
                }
            }

            // No server call is made when every creator is already cached.
            if (notCachedContributorIds.Count > 0)
            {
                // get the user details from server and update the cache
                ScmContributorList contributorsList = GetContributors(repository, notCachedContributorIds, monitor);
                foreach (ScmContributor contributor in contributorsList.Contributors)
                {
                    // Guards Add, which throws on a duplicate key if the response repeats a
                    // contributor.
                    if (KnownContributorCache.ContainsKey(contributor.ItemId) == false)
                    {
                        KnownContributorCache.Add(contributor.ItemId, contributor);
                    }
                }
            }

            foreach (DetailPaneViewItem item in itemsList)
            {
                itemId = item.CreatorHandle.ItemId;
                // Author is null for an id the server did not return. That id is not cached, so it
                // is requested again on the next call.
                item.Author = KnownContributorCache.ContainsKey(itemId) ? KnownContributorCache[itemId].Name : null;
            }
        }

        /// <summary>
        /// This routine assumes contributorIds contains only those contributors that are not cached yet.
        /// </summary>
        private ScmContributorList GetContributors(ITeamRepository repository, List<string> contributorIds, IProgressMonitor monitor)
        {
            ScmContributorList contributorsList = ScmClient.DefaultInstance.GetUserDetails(repository, contributorIds, monitor);
            return contributorsList;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class DetailPaneViewItem
    {
        private readonly data.ChangeSummaryReviewEntry reviewEntry;
        readonly string changeSetItemId;

        /// <summary>
        /// reviewEntry must be non-null, since its ItemId is read here.
        /// </summary>
        public DetailPaneViewItem(data.ChangeSummaryReviewEntry reviewEntry) 
        {
            this.reviewEntry = reviewEntry;
            this.changeSetItemId = reviewEntry.ItemId;
        }

        public string Comment { get; set; }

        public ScmHandle CreatorHandle { get; set; }
        public string Author { get; set; }

        public string LastModifiedDate { get; set; }

        public data.ChangeSummaryReviewEntry ReviewEntry { get { return reviewEntry; } }
    }
}
