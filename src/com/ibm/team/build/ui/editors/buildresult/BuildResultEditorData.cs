/*
 * Loads a build result from a repository and turns it into per-tab view objects for a build result
 * editor. The tabs are overview, properties, activities, logs, artifacts, external links, compile,
 * tests and work items. Each fetch method brackets its work with ProgressMonitorUtil.BeginWork and
 * monitor.Done and reads the stored build result wrapper, so InitializeBuildResultWrapper or
 * SetBuildResultWrapper must run first. A contribution that has data is also registered as a
 * summary entry on the overview by AddBuildContributionViewObject. That method keeps one entry per
 * contribution type in a locked dictionary and posts the overview change to the dispatcher thread.
 * Summary click handlers ask the controller to focus the matching tab.
 */
namespace com.ibm.team.build.ui.editors.buildresult {

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

/// <summary>
/// Raises PropertyChanged from every view-object setter, so bindings to these properties refresh
/// when a tab's data is rebuilt.
/// </summary>
internal sealed class BuildResultEditorData : INotifyPropertyChanged
{
    /// <summary>
    /// Build result every fetch and tab method reads; null until InitializeBuildResultWrapper or
    /// SetBuildResultWrapper assigns it.
    /// </summary>
    private BuildResultWrapper _brWrapper;
    /// <summary>
    /// Summary entries already added to the overview, keyed by ContributionType, so a later add of
    /// the same type replaces the earlier entry instead of duplicating it.
    /// </summary>
    private readonly Dictionary<string, BuildContributionViewObject> _brContribViewObjectsDict;
    private readonly BuildResultEditViewController _controller;
    /// <summary>
    /// Guards the dictionary above, because AddBuildContributionViewObject updates it from
    /// operations started by OperationRunner rather than inline.
    /// </summary>
    private readonly object _contributionLockObj;

    /// <summary>
    /// Starts with every view object null and an empty contribution dictionary; the overview object
    /// is created later by SetOverviewTabData.
    /// </summary>
    public BuildResultEditorData(BuildResultEditViewController controller
    )
    {
        _brContribViewObjectsDict = new Dictionary<String, BuildContributionViewObject>();
        _brOverviewViewObject = null;
        _brPropertyViewObject = null;
        _artifactViewObject = null;
        _externalLinkViewObject = null;
        _logViewObject = null;
        _testsViewObject = null;
        _compileViewObject = null;
        _workItemReportedViewObj = null;
        _workItemIncludedViewObj = null;
        _controller = controller;
        _contributionLockObj = new object();
    }

    private BuildOverviewViewObject _brOverviewViewObject;

    public BuildOverviewViewObject BrOverviewViewOject {
        get {
            return _brOverviewViewObject;
        }
        set {
            this._brOverviewViewObject = value;
            Notify("BrOverviewViewOject");
        }
    }

    private BuildActivityViewObject _brActivityViewObject;
    public BuildActivityViewObject BrActivityViewObject {
        get {
            return _brActivityViewObject;
        }
        set {
            this._brActivityViewObject = value;
            Notify("BrActivityViewObject");
        }
    }

    private BuildPropertyViewObject _brPropertyViewObject;
    public BuildPropertyViewObject BuildResultPropertyViewObj {
        get {
            return _brPropertyViewObject;
        }
        set {
            this._brPropertyViewObject = value;
            Notify("BuildResultPropertyViewObj");
        }
    }

    private ArtifactContributionViewObject _artifactViewObject;
    public ArtifactContributionViewObject ArtifactViewObject {
        get {
            return _artifactViewObject;
        }
        set {
            this._artifactViewObject = value;
            Notify("ArtifactViewObject");
        }
    }

    private ExternalLinkContributionViewObject _externalLinkViewObject;
    public ExternalLinkContributionViewObject ExternalLinkViewObject {
        get {
            return _externalLinkViewObject;
        }
        set {
            this._externalLinkViewObject = value;
            Notify("ExternalLinkViewObject");
        }
    }

    private LogContributionViewObject _logViewObject;
    public LogContributionViewObject LogViewObject {
        get {
            return _logViewObject;
        }
        set {
            this._logViewObject = value;
            Notify("LogViewObject");
        }
    }

    private BuildTestContributionViewObject _testsViewObject;
    public BuildTestContributionViewObject TestsViewObject {
        get {
            return _testsViewObject;
        }
        set {
            this._testsViewObject = value;
            Notify("TestsViewObject");
        }
    }

    private CompileContributionViewObject _compileViewObject;
    public CompileContributionViewObject CompileViewObject {
        get {
            return _compileViewObject;
        }
        set {
            this._compileViewObject = value;
            Notify("CompileViewObject");
        }
    }

    private WorkItemViewObject _workItemReportedViewObj;
    public WorkItemViewObject WorkItemReportedViewObj {
        get {
            return _workItemReportedViewObj;
        }
        set {
            this._workItemReportedViewObj = value;
            Notify("WorkItemReportedViewObj");
        }
    }

    private WorkItemViewObject _workItemIncludedViewObj;
    public WorkItemViewObject WorkItemIncludedViewObj {
        get {
            return _workItemIncludedViewObj;
        }
        set {
            this._workItemIncludedViewObj = value;
            Notify("WorkItemIncludedViewObj");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged only when a handler is attached, so setting a property with no
    /// listeners does nothing beyond storing the value.
    /// </summary>
    public void Notify(string propName
        ) {
        if (PropertyChanged != null) {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }

    /// <summary>
    /// Resolves the repository by URL and fetches the build result by item id, storing it as the
    /// wrapper that the other methods read.
    /// </summary>
    public void InitializeBuildResultWrapper(string repositoryURL
        , string buildResultItemId
        , IProgressMonitor monitor
        ) {
        try {
            // Splits 100 work units: 5 for looking up the repository, 95 handed to the fetch
            // through a SubProgressMonitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

            monitor.Worked(5);
            // get build result wrapper
            _brWrapper = BuildClient.DefaultInstance.GetBuildResultWrapper(teamRepository, buildResultItemId, new SubProgressMonitor(monitor, 95));
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Stores a wrapper that was fetched elsewhere, for example one returned by
    /// RefetchBuildResultWrapper, without any repository call.
    /// </summary>
    public void SetBuildResultWrapper(BuildResultWrapper wrapper
        ) {
        _brWrapper = wrapper;
    }

    /// <summary>
    /// Builds the overview first (80 of 100 units) and then adds contributions (20 units); the
    /// order matters, because contribution entries are posted onto the overview object that this
    /// first step creates.
    /// </summary>
    public void SetTabData(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.SetTabData, 100);

            SetOverviewTabData(new SubProgressMonitor(monitor, 80));

            AddBuildContributionViewObjects(d, new SubProgressMonitor(monitor, 20));
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Copies the wrapper into a BuildResultViewObject and wraps it in a new overview object that
    /// starts with an empty contribution list.
    /// </summary>
    private void SetOverviewTabData(IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.SetOverviewTabData, 100);

            BuildResultViewObject data = new BuildResultViewObject();
            // CopyData fills the fresh view object from the wrapper, and
            // UpdateBuildResultViewObject then refreshes it from the same wrapper.
            BuildResultViewObject.CopyData(data, _brWrapper);
            BuildResultViewObject.UpdateBuildResultViewObject(_brWrapper, data);
            monitor.Worked(40);
            this.BrOverviewViewOject = new BuildOverviewViewObject();
            // The empty collection is the starting list of summary entries; entries arrive later
            // through AddBuildContributionViewObject.
            this.BrOverviewViewOject.UpdateData(data, new ObservableCollection<BuildContributionViewObject>());
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Rebuilds the properties tab from the wrapper's BuildResultProperties, replacing any earlier
    /// property view object and raising its change notification.
    /// </summary>
    public void SetPropertiesTabData(IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingProperties, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
            monitor.Worked(70);
            //Copy the Build Result Properties
            this.BuildResultPropertyViewObj = new BuildPropertyViewObject();
            this.BuildResultPropertyViewObj.UpdateData(this._brWrapper.BuildResultProperties);
            monitor.Worked(30);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Fetches the build's activities, builds the activities view object, and adds a warning
    /// summary to the overview when any activity is still incomplete.
    /// </summary>
    public void SetActivitiesTabData(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);

            monitor.Worked(20);
            List<BuildActivityWrapper> activities = BuildClient.DefaultInstance.GetBuildResultActivityWrappers(teamRepository, _brWrapper.ItemId, new SubProgressMonitor(monitor, 70));
            this.BrActivityViewObject = new BuildActivityViewObject();
            // Whether the build is complete is passed in along with the activities, and it is
            // decided by BuildResultWrapper.IsCompleted on the stored wrapper.
            this.BrActivityViewObject.UpdateData(activities, IsBuildComplete());

            // A summary is only added when the count is above zero, so a build with 2 incomplete
            // activities gets a warning entry built from the BuildActivitiesNCompleted format with
            // 2.
            if (BrActivityViewObject.IncompleteActivities > 0) {
                BuildContributionViewObject viewObj = new BuildContributionViewObject(BuildUIResources.BuildActivities, String.Format(BuildUIResources.BuildActivitiesNCompleted, BrActivityViewObject.IncompleteActivities), null, ActivitiesClickHandler, BuildResultContributionType.Activities, BuildContributionViewObjectStatus.Warning);
                AddBuildContributionViewObject(d, viewObj);
            }

            monitor.Worked(10);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Uses 20 of 100 units for the repository lookup; the remaining 80 are reported after work
    /// item contributions are added, and no other contribution type is added here.
    /// </summary>
    public void AddBuildContributionViewObjects(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.AddBuildContributions, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);

            monitor.Worked(20);

            SetWorkItemContributionData(d);

            monitor.Worked(80);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Returns a freshly fetched wrapper for the same repository URL and item id but leaves the
    /// stored wrapper unchanged; the caller decides whether to pass it to SetBuildResultWrapper.
    /// </summary>
    public BuildResultWrapper RefetchBuildResultWrapper(IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
            BuildResultWrapper wrapper = BuildClient.DefaultInstance.GetBuildResultWrapper(teamRepository, _brWrapper.ItemId, new SubProgressMonitor(monitor, 100));
            return wrapper;
        }
        finally {
            monitor.Done();
        }
    }

    public void SetWorkItemContributionData(Dispatcher d
        ) {
        SetWorkItemContributionData(d, _brWrapper);
    }

    /// <summary>
    /// Builds the reported and included work item summaries from the given wrapper and adds both to
    /// the overview, even when either list is empty.
    /// </summary>
    public void SetWorkItemContributionData(Dispatcher d
        , BuildResultWrapper wrapper
        ) {
        // Filtering runs with a NullProgressMonitor because this method takes no monitor of its
        // own.
        List<BuildResultContributionWrapper> reportedWrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(wrapper.PresentationBuildResultContributionWrappers, BuildResultContributionType.ReportedWorkitems, new NullProgressMonitor());
        string name = String.Format("{0} {1}", BuildUIResources.WorkItemsContribName, BuildUIResources.WorkItemsReported);
        // With no matches the text is the NoWorkItems resource; with 3 matches it is "3" followed
        // by a space and the WorkItemsContribName resource.
        string workedData = reportedWrappers.Count == 0 ? BuildUIResources.NoWorkItems : String.Format("{0} {1}", reportedWrappers.Count, BuildUIResources.WorkItemsContribName);
        WorkItemViewObject reportedWorkItemViewObj = new WorkItemViewObject(name, workedData, BuildResultContributionType.WORKITEMS_AGAINST_BUILD, reportedWrappers, WorkItemsReportedClickHandler);
        AddBuildContributionViewObject(d, reportedWorkItemViewObj);
        this.WorkItemReportedViewObj = reportedWorkItemViewObj;

        List<BuildResultContributionWrapper> includedWrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(wrapper.PresentationBuildResultContributionWrappers, BuildResultContributionType.IncludedWorkitems, new NullProgressMonitor());
        string name2 = String.Format("{0} {1}", BuildUIResources.WorkItemsContribName, BuildUIResources.WorkItemsIncluded);
        string workedData2 = includedWrappers.Count == 0 ? BuildUIResources.NoWorkItems : String.Format("{0} {1}", includedWrappers.Count, BuildUIResources.WorkItemsContribName);
        WorkItemViewObject includedWorkItemViewObj = new WorkItemViewObject(name2, workedData2, BuildResultContributionType.WORKITEMS_IN_BUILD, includedWrappers, WorkItemsIncludedClickHandler);
        AddBuildContributionViewObject(d, includedWorkItemViewObj);
        this.WorkItemIncludedViewObj = includedWorkItemViewObj;
    }

    /// <summary>
    /// Adds the external links view object and its summary only when the filter returns a non-null,
    /// non-empty list; otherwise ExternalLinkViewObject keeps its previous value.
    /// </summary>
    public void SetExternalLinksTabData(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingLinks, 100);

            List<BuildResultContributionWrapper> wrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(_brWrapper.PresentationBuildResultContributionWrappers, BuildResultContributionType.Externallink, new SubProgressMonitor(monitor, 80));
            if (wrappers != null && wrappers.Count != 0) {
                // The object is created empty, assigned through the property so PropertyChanged
                // fires, and then filled by UpdateData.
                ExternalLinkViewObject = new ExternalLinkContributionViewObject(new List<BuildResultContributionWrapper>(), ExternalLinksClickHandler);
                ExternalLinkViewObject.UpdateData(wrappers);
                AddBuildContributionViewObject(d, ExternalLinkViewObject);
            }

            monitor.Worked(20);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Same flow as external links: 80 units for filtering, and a view object plus summary only for
    /// a non-empty result.
    /// </summary>
    public void SetArtifactContributorTabData(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingArtifacts, 100);

            List<BuildResultContributionWrapper> wrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(_brWrapper.PresentationBuildResultContributionWrappers, BuildResultContributionType.Artifact, new SubProgressMonitor(monitor, 80));

            if (wrappers != null && wrappers.Count != 0) {
                ArtifactViewObject = new ArtifactContributionViewObject(new List<BuildResultContributionWrapper>(), ArtifactsClickHandler);
                ArtifactViewObject.UpdateData(wrappers);
                AddBuildContributionViewObject(d, ArtifactViewObject);
            }

            monitor.Worked(20);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Same flow as artifacts, except that the log view object also receives the build's success
    /// state from the wrapper.
    /// </summary>
    public void SetLogContributorTabData(Dispatcher d
        , IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingLogs, 100);

            List<BuildResultContributionWrapper> wrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(_brWrapper.PresentationBuildResultContributionWrappers, BuildResultContributionType.Log, new SubProgressMonitor(monitor, 80));

            if (wrappers != null && wrappers.Count != 0) {
                LogViewObject = new LogContributionViewObject(new List<BuildResultContributionWrapper>(), _brWrapper.IsBuildSuccess(), LogsClickHandler);
                LogViewObject.UpdateData(wrappers);
                AddBuildContributionViewObject(d, LogViewObject);
            }

            monitor.Worked(20);
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Only fetches; the returned list is handed to SetCompileContributorData, which builds the
    /// view objects.
    /// </summary>
    public List<CompileComponentWrapper> GetCompileContributionData(IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingCompilation, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);

            monitor.Worked(10);
            List<CompileComponentWrapper> compileComponentWrappers = BuildClient.DefaultInstance.GetBuildResultCompileContributionWrappers(teamRepository, _brWrapper.ItemId, new SubProgressMonitor(monitor, 90));

            return compileComponentWrappers;
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// A null list is skipped, but an empty list still produces a compile view object and summary
    /// entry.
    /// </summary>
    public void SetCompileContributorData(Dispatcher d
        , List<CompileComponentWrapper> wrappers
        ) {
        if (wrappers == null) {
            return;
        }

        // The property is set before the summary is added, so UI bound to CompileViewObject is
        // notified before the overview entry is posted.
        CompileContributionViewObject compileViewObject = new CompileContributionViewObject(null, CompileClickHandler);
        compileViewObject.UpdateData(wrappers);
        CompileViewObject = compileViewObject;
        AddBuildContributionViewObject(d, CompileViewObject);
    }

    /// <summary>
    /// Passes the wrapper's BuildResultContributionWrappers along with the item id, then returns
    /// the JUnit components for SetTestContributorData to display.
    /// </summary>
    public List<JUnitTestComponentWrapper> GetTestContributionData(IProgressMonitor monitor
        ) {
        try {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingTests, 100);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);

            monitor.Worked(10);
            List<JUnitTestComponentWrapper> testComponentWrappers = BuildClient.DefaultInstance.GetBuildResultJUnitTestComponents(teamRepository, _brWrapper.ItemId, _brWrapper.BuildResultContributionWrappers, new SubProgressMonitor(monitor, 90));

            return testComponentWrappers;
        }
        finally {
            monitor.Done();
        }
    }

    /// <summary>
    /// Unlike the compile path, this one skips both a null list and an empty one, so no tests
    /// summary appears for a build without test components.
    /// </summary>
    public void SetTestContributorData(Dispatcher d
        , List<JUnitTestComponentWrapper> testComponentWrappers
        ) {
        if (testComponentWrappers == null) {
            return;
        }
        if (testComponentWrappers.Count <= 0) {
            return;
        }

        BuildTestContributionViewObject testsViewObject = new BuildTestContributionViewObject(TestsClickHandler);
        testsViewObject.UpdateData(testComponentWrappers);
        TestsViewObject = testsViewObject;
        AddBuildContributionViewObject(d, TestsViewObject);
    }

    public string GetBuildLabel() {
        String buildLabel = _brWrapper.Label;
        return buildLabel;
    }

    /// <summary>
    /// Returns without adding anything when the dispatcher, the view object or its ContributionType
    /// is null. Otherwise the dictionary update runs through a non-blocking, non-cancelable
    /// OperationRunner that reports on the status bar.
    /// </summary>
    internal void AddBuildContributionViewObject(Dispatcher d
        , BuildContributionViewObject viewObj
        ) {
        if (d == null || viewObj == null) {
            return;
        }

        string contribType = viewObj.ContributionType;
        if (contribType == null) {
            return;
        }

        VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(d, BuildUIResources.OperationInProgress);
        OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer) {
             IsBlocking = false, CanCancel = false
        };

        runner.Run((object nullObj
            , IProgressMonitor monitor
            ) => {
                try {
                    // The lock covers both the dictionary change and the reading of the previous
                    // entry, so two adds of the same type cannot both see it as absent.
                    lock(_contributionLockObj) {
                        bool present = false;
                        BuildContributionViewObject dictObject;

                        // On a second add of an existing type, say Log, the old entry is captured
                        // in dictObject, replaced in the dictionary, and marked present so the
                        // overview also drops the old entry.
                        if (_brContribViewObjectsDict.TryGetValue(contribType, out dictObject)) {
                            _brContribViewObjectsDict.Remove(contribType);
                            _brContribViewObjectsDict.Add(contribType, viewObj);
                            present = true;
                        }
                        else {
                            _brContribViewObjectsDict.Add(contribType, viewObj);
                        }

                        // Overview changes run on the dispatcher thread through BeginInvoke, which
                        // returns without waiting. BrOverviewViewOject must already be set by
                        // SetOverviewTabData, or this action dereferences null.
                        ThreadStart dispatchAction = () => {
                            if (present && dictObject != null) {
                                BrOverviewViewOject.RemoveBuildContributionViewObject(dictObject);
                            }
                            BrOverviewViewOject.AddBuildContributionViewObject(viewObj);
                        };
                        d.BeginInvoke(DispatcherPriority.Normal, dispatchAction);
                    }
                } 
                finally {
                    monitor.Done();
                }
                // The runner's result is unused by this method; null is returned after the monitor
                // is marked done.
                return null;
            }
            , null
        , null
        );
    }

    public BuildResultEditViewController GetController() {
        return _controller;
    }

    // editor must be initialized before calling this method

    public BuildResultWrapper GetBuildResultWrapper() {
        return _brWrapper;
    }

    /// <summary>
    /// Saves only the tags and the delete-allowed flag taken from the overview's result view
    /// object, so it needs SetOverviewTabData to have run. The update goes to the repository
    /// synchronously, with no progress monitor.
    /// </summary>
    public void RunSaveOperation() {
        String tags = this.BrOverviewViewOject.ResultViewObject.Tags;
        bool deleteAllowed = this.BrOverviewViewOject.ResultViewObject.DeleteAllowed;

        ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
        BuildClient.DefaultInstance.UpdateBuildResult(teamRepository, _brWrapper.ItemId, tags, deleteAllowed);
    }

    /// <summary>
    /// Does nothing when the editor was built without a controller, so the click handlers are then
    /// no-ops.
    /// </summary>
    private void FocusTab(string key
        ) {
        if (_controller != null) {
            _controller.FocusTabItem(key);
        }
    }

    public void TestsClickHandler() {
        FocusTab(BuildUIResources.TestsTab);
    }

    public void CompileClickHandler() {
        FocusTab(BuildUIResources.CompileTab);
    }

    public void LogsClickHandler() {
        FocusTab(BuildUIResources.LogsTab);
    }

    public void ArtifactsClickHandler() {
        FocusTab(BuildUIResources.ArtifactsTab);
    }

    public void ExternalLinksClickHandler() {
        FocusTab(BuildUIResources.ExternalLinksTab);
    }

    /// <summary>
    /// The included and reported handlers both focus the tab keyed by WorkItemsContribName, so
    /// either summary opens the same tab.
    /// </summary>
    public void WorkItemsIncludedClickHandler() {
        FocusTab(BuildUIResources.WorkItemsContribName);
    }

    public void WorkItemsReportedClickHandler() {
        FocusTab(BuildUIResources.WorkItemsContribName);
    }

    public void ActivitiesClickHandler() {
        FocusTab(BuildUIResources.ActivitiesTab);
    }

    /// <summary>
    /// Delegates to BuildResultWrapper.IsCompleted on the stored wrapper; SetActivitiesTabData uses
    /// the result when building activity data.
    /// </summary>
    private bool IsBuildComplete() {
        return BuildResultWrapper.IsCompleted(_brWrapper);
    }
}

} // end namespace
