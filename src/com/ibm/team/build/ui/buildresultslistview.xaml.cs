/*
 * Displays build results in a list view: the results of a build definition or a build engine,
 * optionally narrowed by tag, or an engine's activity, or a project area's build queue. The public
 * Load methods store a BuildSearchArgs in searchArgs and call Load. Definition and engine searches
 * run in two phases: GetAllTopLevelResults fetches the result item ids, then
 * ProcessAllTopLevelResults requests details ten ids at a time through GetResults and
 * ProcessResults. Activity and queue searches run in one call, through WorkerRun and
 * WorkerCompleted. Rows are BuildResultViewObject items in the itemsSource collection bound as
 * DataContext, and they also feed the context menu, drag and drop, the editors, live updates from
 * the event mediator and the column text filters.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.usercontrols.filter;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui {
     /// <summary>
     /// List of the build results for a definition and/or definition + tag
     /// </summary>
     public partial class BuildResultsListView : UserControl {

          #region Fields
          /// <summary>
          /// Lower bound, in device-independent units, that Thumb_DragDelta enforces while the user
          /// resizes a column. A column dragged to 18 snaps back to 25.
          /// </summary>
          private static readonly double MIN_WIDTH = 25; //Min width for GridView columns
          #endregion

          #region Events
          /// <summary>
          /// Raised by SetLabelContent with the full caption text. When no handler is attached,
          /// SetLabelContent raises nothing and the caption update is lost.
          /// </summary>
          public event EventHandler<CaptionArgs> CaptionSet;
          #endregion

          #region Class Private Members
          /// <summary>
          /// Indicates the search arguments to obtain and display result item(s) from the server.
          /// </summary>
          private class BuildSearchArgs
          {

               #region Properties
               /// <summary>
               /// Gets or sets the uri for the current repository.
               /// </summary>
               public string RepositoryURL {
                    get;
                    set;
               }

               /// <summary>
               /// Gets or sets the tag used to narrow the results.
               /// </summary>
               public string Tag {
                    get;
                    set;
               }

               /// <summary>
               /// Gets or sets the key to use to search for result item(s).
               /// </summary>
               public string SearchKey {
                    get;
                    set;
               }

               /// <summary>
               /// Gets or sets the target definition or engine id to display in the caption.
               /// </summary>
               public string DisplayText {
                    get;
                    set;
               }

               /// <summary>
               /// Gets or sets the search type.
               /// </summary>
               public SearchTypes SearchType
               {
                    get;
                    set;
               }

               /// <summary>
               /// Gets or sets the item ids of the build results to fetch
               /// </summary>
               public String[] BuildResultIds
               {
                    get;
                    set;
               }

               /// <summary>
               /// Valid search argument(s) exists if Repository URL, Key are populated.
               /// </summary>
               public bool IsValid()
               {
                    // Tag, DisplayText, SearchType and BuildResultIds are not checked here. A
                    // queue search with a null DisplayText is still valid. Load and RefreshView
                    // both return early on invalid arguments, and GetNewArgs(null) yields
                    // arguments that fail this test.
                    return (!(String.IsNullOrEmpty(RepositoryURL) || String.IsNullOrEmpty(SearchKey)));
               }
               #endregion

               #region Helper methods
               /// <summary>
               /// Convenience method to replicate information in the old args.
               /// </summary>
               public static BuildSearchArgs GetNewArgs(BuildSearchArgs oldArg)
               {
                    // Load uses this copy so that the completion callbacks can set SearchType to
                    // CANCELLED on the copy while the searchArgs field keeps its real type for
                    // RefreshView and GetCaptionString.
                    BuildSearchArgs newArgs = new BuildSearchArgs();
                    if (null != oldArg)
                    {
                         // Only the array reference is assigned here, so the copy and the original
                         // share the same id array.
                         newArgs.BuildResultIds = oldArg.BuildResultIds;
                         newArgs.DisplayText = oldArg.DisplayText;
                         newArgs.RepositoryURL = oldArg.RepositoryURL;
                         newArgs.SearchKey = oldArg.SearchKey;
                         newArgs.SearchType = oldArg.SearchType;
                         newArgs.Tag = oldArg.Tag;
                    }
                    return newArgs;
               }
               #endregion

               #region Enum: SearchTypes
               /// <summary>
               /// Indicates the supported search types.
               /// </summary>
               public enum SearchTypes
               {
                    /// <summary>
                    /// Search by build definition id and optional tag.
                    /// </summary>
                    DEFINITION_RESULTS,

                    /// <summary>
                    /// Search by build engine id and optional tag.
                    /// </summary>
                    ENGINE_RESULTS,

                    /// <summary>
                    /// Search by project area uuid. (for build queue)
                    /// </summary>
                    QUEUE,

                    /// <summary>
                    /// Search by engine uuid. (for build activity)
                    /// </summary>
                    ACTIVITY,

                    /// <summary>
                    /// Cancelled
                    /// </summary>
                    CANCELLED
               }
               #endregion
          }
          #endregion

          /// <summary>
          /// Class that encapsulates filter information for a column
          /// </summary>
          private class FilterData
          {
               #region Constructor
               /// <summary>
               /// Constructor
               /// </summary>
               /// <param name="column">GridViewColumn header to which or by which the filter is applicable</param>
               /// <param name="filterValue">Value set or selected by the user as a filter</param>
               public FilterData(GridViewColumn column, Object filterValue) : this(column, filterValue, true)
               {
               }

               /// <summary>
               /// Constructor
               /// </summary>
               /// <param name="column">GridViewColumn header to which or by which the filter is applicable</param>
               /// <param name="filterValue">Value set or selected by the user as a filter</param>
               /// <param name="isTextSearchFilter">indicates if the search/filter is for a text based field</param>
               public FilterData(GridViewColumn column, Object filterValue, bool isTextSearchFilter)
               {
                    // The two-argument constructor passes true, so a string value passed through
                    // it also becomes FilterText.
                    Column = column;
                    FilterValue = filterValue;
                    IsTextSearchFilter = isTextSearchFilter;
                    // Update filterText if it is meant for string search
                    if (isTextSearchFilter && (null != filterValue) && filterValue is string)
                    {
                         // FilterText stays null when the value is not a string or
                         // isTextSearchFilter is false. AddFilter then treats the filter as empty
                         // and does not keep it.
                         FilterText = filterValue as string;
                    }
               }
               #endregion

               #region Properties
               /// <summary>
               /// Column Header to or by which the filter applies
               /// </summary>
               public GridViewColumn Column { get; private set; }

               /// <summary>
               /// Text User sets as filter for this column
               /// </summary>
               public string FilterText { get; private set; }

               /// <summary>
               /// value set as a filter for the user-selected column.
               /// my be a boolean or other scalar type
               /// </summary>
               public Object FilterValue { get; private set; }

               /// <summary>
               /// indicates if the filter text is a text based search
               /// </summary>
               public bool IsTextSearchFilter { get; private set; }
               #endregion
          }

          /// <summary>
          /// Static, so one flag is shared by every instance of the view. Load, each batch of
          /// ProcessAllTopLevelResults and RemovePersonalBuildsFromView set it to true, and the
          /// completion paths set it back to false.
          /// </summary>
          public static bool UnderProcessing { get; private set; }

          /// <summary>
          /// The collection bound as DataContext. Each load clears it and refills it. The column
          /// filters act on its default collection view, so rows hidden by a filter stay in this
          /// collection.
          /// </summary>
          private ObservableCollection<BuildResultViewObject> itemsSource = new ObservableCollection<BuildResultViewObject>();
          /// <summary>
          /// The last search set by LoadActivity, LoadQueue or LoadResults. RefreshView reruns it,
          /// GetCaptionString and IncludeBuildResult read its Tag and SearchType, and
          /// GetAllTopLevelResults and WorkerRun branch on its SearchType.
          /// </summary>
          private BuildSearchArgs searchArgs = null;
          /// <summary>
          /// Holds the runner for the current ten-id batch, or for a single-result update started
          /// by UpdateBuildResult. Each use replaces the field, so OnCancel_Button reaches only the
          /// most recent one.
          /// </summary>
          private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsByIdRunner = null;
          /// <summary>
          /// Runner for the id-list phase of definition and engine searches, which Load replaces on
          /// each such search.
          /// </summary>
          private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsIncRunner = null;
          /// <summary>
          /// Runner for activity and queue searches, which Load replaces on each such search.
          /// </summary>
          private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsRunner = null;
          /// <summary>
          /// Mirrors the Button_ShowPB toggle. IncludePersonalBuild reads it for every row that a
          /// fetch is about to add.
          /// </summary>
          private bool showPersonalBuilds = true;
          /// <summary>
          /// Holds at most one filter per column, because AddFilter removes any existing entry for
          /// the same column before it adds the new one. The 3 is only the initial capacity.
          /// </summary>
          private List<FilterData> AppliedFilters;
          /// <summary>
          /// Changed only by FilterChecked. The headers are built in the constructor while it is
          /// still false, so they start with their drop-downs created in the disabled state.
          /// </summary>
          public bool IsFilterEnabled { get; private set; }

          private void helpButton_Click(object sender, RoutedEventArgs e)
          {
               // Opens the product help page for this view.
               com.ibm.team.foundation.ui.util.ProductHelpUtil.ShowRTCHelp(com.ibm.team.foundation.ui.util.ProductHelpUtil.HelpPage.BUILD_RESULTS_LIST_VIEW);
          }
          #region Constructors

          /// <summary>
          /// Default Constructor
          /// </summary>
          public BuildResultsListView()
         {
              // The generated fields for the columns and buttons exist only after this call, so it
              // has to come before AssignColumnHeaders and the button setup below.
              InitializeComponent();
              AssignColumnHeaders();

               // Cancel stays disabled until Load starts a fetch, and the completion callbacks
               // disable it again.
               Button_Cancel.IsEnabled = false;
               // Binds the list to itemsSource. Later loads change that collection's contents in
               // place, so this binding is set only once.
               DataContext = itemsSource;
               searchArgs = null;

               // Must exist before any filter callback can run, because AddFilter and FindFilter
               // use it without a null check.
               AppliedFilters = new List<FilterData>(3);
               helpBtnImage.Source = ProductHelpUtil.HelpIcon;
               helpButton.ToolTip = ProductHelpUtil.HelpToolTip;

               Button_Refresh.ToolTip = BuildUIResources.RefreshToolTip;
               Button_Cancel.ToolTip = BuildUIResources.CancelRetrievingBuilds;
               Button_ShowPB.ToolTip = BuildUIResources.ShowPersonalBuildsToolTip;
              
               // The chained assignment sets the field and the toggle to true together, so
               // personal builds are shown by default and both start in agreement.
               Button_ShowPB.IsChecked = showPersonalBuilds = true;

               // Passing true as the last argument registers the handler for events already marked
               // handled, so column resize drags still reach Thumb_DragDelta.
               buildResultsListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);

               // After this subscription, update and delete events for a result that is in the
               // list either refetch that one row or remove it. See the UpdateBuildResult handler
               // below.
               BuildsEventMediator.DefaultInstance.UpdateBuildResult += UpdateBuildResult;

         }
          #endregion

          #region Private methods
          private void AssignColumnHeaders()
         {
              // Only the columns given a DropdownWithHeader can be filtered. The estimated
              // completion, start time, duration and completion time columns get plain text
              // headers, so EnableFilter and ObtainValueInCell skip them.
              buildStateColumn.Header = CreateDropDownHeader(buildStateColumn, BuildUIResources.BuildState);
              buildStatusColumn.Header = CreateDropDownHeader(buildStatusColumn, BuildUIResources.BuildStatus);
              labelColumn.Header = CreateDropDownHeader(labelColumn, BuildUIResources.LabelLabel);
              progressColumn.Header = CreateDropDownHeader(progressColumn, BuildUIResources.ProgressLabel);
              estimatedCompletionColumn.Header = BuildUIResources.EstimatedCompletionLabel;
              startTimeColumn.Header = BuildUIResources.StartTimeLabel;
              durationColumn.Header = BuildUIResources.DurationLabel;
              buildColumn.Header = CreateDropDownHeader(buildColumn, BuildUIResources.BuildLabel);
              buildEngineColumn.Header = CreateDropDownHeader(buildEngineColumn, BuildUIResources.BuildEngineLabel);
              tagesColumn.Header = CreateDropDownHeader(tagesColumn, BuildUIResources.TagesLabel);
              completionTimeColumn.Header = BuildUIResources.CompletionTimeLabel;
              requestorColumn.Header = CreateDropDownHeader(requestorColumn, BuildUIResources.RequesterLabel);   
         }

         private DropdownWithHeader CreateDropDownHeader(GridViewColumn column, string label)
         {
              // The column is stored in the search box's Tag so that ApplyFilterAction can tell
              // which column the typed text belongs to. Only the inner Dropdown becomes the
              // header, and EnableFilter later toggles it through ShowDropDown.
              return new DropdownWithSearchbox(label, IsFilterEnabled, ApplyFilterAction, ClearFilterAction)
              {
                   Tag = column
              }.Dropdown;
         }
        
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // A menu is created on first opening and reused later. Its items are contributed again
            // on every opening, from the selection at that moment.
            ContextMenu contextMenu = element.ContextMenu;
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            Selection selection = null;
            // When nothing is selected, selection stays null and is passed on as null.
            GetWrappers(out selection);
            ContextMenuHelper.ContributeItemsToContextMenu(selection, contextMenu);

        }

        private void GetWrappers(out Selection buildItemWrapper)
        {
            // The out value stays null when no row is selected, and OnContextMenuOpening passes it
            // on as is.
            buildItemWrapper = null;

            if (buildResultsListView.SelectedItems.Count <= 0)
            {
                return;
            }

            // save all build result items so we can use these to find the 'previous' item and to complete the wrapper
            List<BuildResultViewObject> completeList = new List<BuildResultViewObject>(itemsSource.Count);
            // Takes every loaded row, not only the selected ones, because the previous build of a
            // selected row may itself be unselected.
            completeList.AddRange(itemsSource);
            // GetPreviousBuild walks this list in order, so "previous" means earlier in the
            // comparator's order, not in the on-screen sort order.
            completeList.Sort(new BuildResultViewObjComparator());

            List<BuildResultWrapper> buildResultWrappers = new List<BuildResultWrapper>(this.buildResultsListView.SelectedItems.Count);
            foreach (Object item in buildResultsListView.SelectedItems)
            {
                BuildResultViewObject buildResult = item as BuildResultViewObject;

                if (null != buildResult)
                {
                    // Copies the row's identifying fields into a wrapper so that the contributed
                    // menu actions get the same data the server returned.
                    BuildResultWrapper buildResultWrapper = new BuildResultWrapper(buildResult.RepositoryURL);
                    buildResultWrapper.BuildDefinitonItemId = buildResult.BuildDefItemId;
                    buildResultWrapper.BuildDefinitonId = buildResult.BuildDefId;
                    buildResultWrapper.Label = buildResult.Label;
                    buildResultWrapper.ItemId = buildResult.ItemId;
                    buildResultWrapper.BuildResultContributionsItemId = buildResult.BuildResultContributionsItemId;
                    buildResultWrapper.PersonalBuild = buildResult.PersonalBuild;
                    buildResultWrapper.OwningProjectAreaUUID = buildResult.OwningProjectAreaUUID;
                    buildResultWrapper.BuildState = buildResult.BuildStateInternal;
                    buildResultWrapper.Tags = buildResult.Tags;

                    // only completed, team builds can be compared to a reference, personal builds not meant for sharing/publishing
                    if (!buildResult.PersonalBuild && BuildResultWrapper.IsCompleted(buildResult.BuildStateInternal))
                    {
                        // get the previous build
                        BuildResultViewObject previousBuild = GetPreviousBuild(buildResult, completeList);
                        // Null when no completed team build comes before this one, for example the
                        // first build of a definition. The wrapper then has no previous build set.
                        if (null != previousBuild)
                        {
                            buildResultWrapper.PreviousBuild = previousBuild.ItemId;
                            buildResultWrapper.PreviousBuildResultContributionsItemId = previousBuild.BuildResultContributionsItemId;
                        }
                    }

                    buildResultWrappers.Add(buildResultWrapper);
                }
            }

            // The selection carries this view as its source, along with one wrapper for each
            // selected row that is a BuildResultViewObject.
            buildItemWrapper = com.ibm.team.foundation.ui.registry.Selection.Create(this, buildResultWrappers);
        }


        /// <summary>
        /// Returns the last non-personal completed build seen before obj, or null if obj is not in
        /// the list. For the order A (completed), B (personal, completed), C (running), D
        /// (completed), asking for D returns A: B is skipped as personal and C as not completed.
        /// </summary>
        private static BuildResultViewObject GetPreviousBuild(BuildResultViewObject obj, IEnumerable<BuildResultViewObject> objects)
        {
          
                BuildResultViewObject previous = null;
                foreach (BuildResultViewObject resultObj in objects)
                {
                    if (obj.ItemId.Equals(resultObj.ItemId))
                    {
                        return previous;
                    }

                    // Returns most recent completed, not personal build
                    if (!resultObj.PersonalBuild && BuildResultWrapper.IsCompleted(resultObj.BuildStateInternal))
                    {
                        previous = resultObj;
                    }
                }

                return null;
            
        }

        private void OnRefresh_Button(object sender, RoutedEventArgs e)
        {
            RefreshView();
        }

        private void OnCancel_Button(object sender, RoutedEventArgs e)
        {
            // Each runner is checked separately, since a runner that was never created is still
            // null, and only a busy runner is cancelled.
            if ((null != getBuildResultsRunner) && getBuildResultsRunner.IsBusy)
            {
                getBuildResultsRunner.Cancel();
            }

            if ((null != getBuildResultsIncRunner) && getBuildResultsIncRunner.IsBusy)
            {
                getBuildResultsIncRunner.Cancel();
            }
            
            if ((null != getBuildResultsByIdRunner) && getBuildResultsByIdRunner.IsBusy)
            {
                getBuildResultsByIdRunner.Cancel();
            }
        }

        private void OnButton_Click_ShowPB(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate toggle counts as hiding personal
            // builds.
            showPersonalBuilds = (Button_ShowPB.IsChecked == true) ? true : false;

            // Hidden personal builds were removed from itemsSource, not filtered out, so showing
            // them again needs a fetch from the server. Hiding them can be done locally.
            if (showPersonalBuilds)
            {
                RefreshView();
            }
            else
            {
                RemovePersonalBuildsFromView();
            }
        }

         /// <summary>
         /// Refresh the view for the current search criteria.
         /// </summary>
         public void RefreshView()
         {
              // Clears the list even when there is no valid search, so the view goes empty rather
              // than keeping stale rows.
              itemsSource.Clear();

              // do not refresh the view if there is no information on how to do that 
              if ((null == searchArgs)||!searchArgs.IsValid())
              {
                   return;
              }

              Load(searchArgs);
         }

         /// <summary>
         /// A null or empty message gives the plain tool window title. Otherwise the caption is the
         /// title, " - ", then the message, for example a title followed by " - " and a retrieval
         /// progress text.
         /// </summary>
         public void SetLabelContent(string message)
          {
               if (String.IsNullOrEmpty(message))
               {
                    if (null != this.CaptionSet)
                    {
                         this.CaptionSet(this, new CaptionArgs(BuildUIResources.ToolWindowTitle));
                    }
               }
               else
               {
                    if (null != this.CaptionSet)
                    {
                         this.CaptionSet(this, new CaptionArgs(string.Format("{0} - {1}", BuildUIResources.ToolWindowTitle, message)));
                    }
               } 
               }

         /// <summary>
         /// Removes build results discovered to be Personal builds from the view
         /// </summary>
         private void RemovePersonalBuildsFromView()
         {
              if (null == itemsSource)
              {
                   return;
              }
              // Removal takes two passes because removing from an ObservableCollection while a
              // foreach enumerates it throws InvalidOperationException.
              lock (itemsSource)
              {
                   UnderProcessing = true;
                   List<BuildResultViewObject> itemsToRemove = new List<BuildResultViewObject>();
                   foreach (BuildResultViewObject item in itemsSource)
                   {
                        if (item.PersonalBuild)
                        {
                             itemsToRemove.Add(item);
                        }
                   }

                   foreach (BuildResultViewObject item in itemsToRemove)
                   {
                        itemsSource.Remove(item);
                   }

                   // The caption is rebuilt from the remaining count, so removing 3 personal
                   // builds from 12 rows shows a count of 9.
                   SetLabelContent(GetCaptionString(itemsSource.Count));
                   UnderProcessing = false;
              }
         }

          /// <summary>
          /// Load activity, aka: queue items, for the selected build engine.
          /// </summary>
          /// <param name="wrapper">the build engine</param>
          public void LoadActivity(BuildEngineWrapper wrapper)
          {
               // For activity, the engine's item id is the search key and its id is the caption
               // text. The tag is unused.
               searchArgs = new BuildSearchArgs
               {
                    RepositoryURL = wrapper.RepositoryURL,
                    Tag = null,
                    SearchKey = wrapper.ItemId,
                    DisplayText = wrapper.Id,
                    SearchType = BuildSearchArgs.SearchTypes.ACTIVITY
               };

               Load(searchArgs);
          }

          public void LoadQueue(string repositoryURL, string projectAreaUUID)
          {
               // The queue caption takes only the row count, so DisplayText is left null.
               searchArgs = new BuildSearchArgs
               {
                    RepositoryURL = repositoryURL,
                    Tag = null,
                    SearchKey = projectAreaUUID,
                    DisplayText = null,
                    SearchType = BuildSearchArgs.SearchTypes.QUEUE
               };

               Load(searchArgs);
          }

          /// <summary>
          /// Load the build results for the specified build definition.
          /// </summary>
          /// <param name="wrapper">the definition to load</param>
          /// <param name="searchTag">the (optional) tag to search</param>
          public void LoadResults(BuildDefinitionWrapper wrapper, string searchTag)
          {
               // The tag is not sent to the server. IncludeBuildResult applies it to the returned
               // rows, and GetCaptionString adds it to the caption.
               searchArgs = new BuildSearchArgs
               {
                    RepositoryURL = wrapper.RepositoryURL,
                    Tag = searchTag,
                    SearchKey = wrapper.ItemId,
                    DisplayText = wrapper.Id,
                    SearchType = BuildSearchArgs.SearchTypes.DEFINITION_RESULTS
               };

               Load(searchArgs);
         }

         /// <summary>
         /// Load the build results for the specified build engine.
         /// </summary>
         /// <param name="wrapper">the engine to load</param>
         /// <param name="searchTag">the (optional) tag to search</param>
         public void LoadResults(BuildEngineWrapper wrapper, string searchTag)
         {
              // Same as the definition overload, except that the engine search type makes
              // GetAllTopLevelResults pass false when it asks for ids.
              searchArgs = new BuildSearchArgs
              {
                   RepositoryURL = wrapper.RepositoryURL,
                   Tag = searchTag,
                   SearchKey = wrapper.ItemId,
                   DisplayText = wrapper.Id,
                   SearchType = BuildSearchArgs.SearchTypes.ENGINE_RESULTS
              };

              Load(searchArgs);
         }


         /// <summary>
         /// Load build results for the specified search arguments.
         /// </summary>
         /// <param name="argument">The search arguments to obtain results for.</param>
         private void Load(BuildSearchArgs argument)
         {
              // Invalid arguments return before any button or caption changes, so the current list
              // and button states stay as they were.
              if ((null == argument) || !argument.IsValid())
              {
                   return;
              }
            
              // From here on the runners get this copy. A cancel marks only the copy as CANCELLED.
              argument = BuildSearchArgs.GetNewArgs(argument);
              // These states hold for the whole fetch. The finally blocks of
              // ProcessAllTopLevelResults and WorkerCompleted enable Refresh and ShowPB again and
              // disable Cancel.
              UnderProcessing = true;
              Button_Cancel.IsEnabled = true;
              Button_Refresh.IsEnabled = false;
              Button_ShowPB.IsEnabled = false;
              // Resets the caption to the plain title until the count caption is set when the
              // fetch ends.
              SetLabelContent(null);
              itemsSource.Clear();

              // definition and engine results are fetched as ids first and then in batches
              if (searchArgs.SearchType == BuildResultsListView.BuildSearchArgs.SearchTypes.DEFINITION_RESULTS || searchArgs.SearchType == BuildResultsListView.BuildSearchArgs.SearchTypes.ENGINE_RESULTS)
              {
                   // set the building retrieving message
                   IProgressViewer getProgressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);
                   // The branch above tests the searchArgs field, and every caller passes that
                   // field in, so it agrees with argument. This runner returns wrappers whose
                   // ItemIds alone are used by ProcessAllTopLevelResults.
                   this.getBuildResultsIncRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(getProgressViewer);
                   getBuildResultsIncRunner.Run(new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetAllTopLevelResults), argument,
                        new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(ProcessAllTopLevelResults));
              }
              else
              {
                   // set the building retrieving message
                   IProgressViewer getProgressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResultsTitle);
                   // Activity and queue are fetched complete in one call, and WorkerCompleted
                   // fills the list from the result.
                   this.getBuildResultsRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(getProgressViewer);
                   getBuildResultsRunner.Run(new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(WorkerRun), argument,
                        new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(WorkerCompleted));
              }
         }

         /// <summary>
         /// Get all the top level build results (without the build results Contributions set for those results)
         /// </summary>
         /// <returns></returns>
         private List<BuildResultWrapper> GetAllTopLevelResults(BuildSearchArgs argument, IProgressMonitor monitor)
         {
              // Each BeginWork call returns the monitor that later steps use, so monitor is
              // reassigned, and the finally block calls Done on the last one returned.
              monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 50);
           
              try
              {
                   monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);
                   // A null repository skips the fetch and falls through to the cancel check,
                   // which returns null.
                   ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                   if (null != repo)
                   {

                        // set the progress message
                       SetLabelContent(string.Format(BuildUIResources.RetrievingBuild, argument.DisplayText));

                        // The third argument is true for a definition search and false for an
                        // engine search. The type is read from the searchArgs field.
                        if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                        {
                             return BuildClient.DefaultInstance.GetBuildResultItemIds(repo, 
                                                                                      argument.SearchKey, 
                                                                                      true);
                        }
                        else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.ENGINE_RESULTS)
                        {
                             return BuildClient.DefaultInstance.GetBuildResultItemIds(repo,
                                                                                      argument.SearchKey,
                                                                                      false);
                        }
                   }

                   // Reached only when there is no repository or the search type is neither
                   // definition nor engine.
                   ProgressMonitorUtil.CheckCancel(monitor);
                   return null;
              }
              finally
              {
                   monitor.Done();
              }
         }

         /// <summary>
         /// Call back to process the results of GetAllTopLevelResults above
         /// </summary>
         private void ProcessAllTopLevelResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
         {
              // i counts how many ids have already been put into batches, and it carries over from
              // one batch to the next.
              int i = 0;
              try
              {
                   // Returning here still runs the finally block, which restores the buttons and
                   // sets the count caption.
                   if (isCanceled)
                   {
                        return;
                   }

                   if (exception != null)
                   {
                        ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                        return;
                   }

                   // Details are requested ten ids at a time. For 23 ids the batches hold 10, 10
                   // and 3 ids.
                   int batchSize = 10;

                   if (result != null && result.Count > 0)
                   {
                        ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                        List<string> itemIds = new List<string>(batchSize);

                        // The loop ends early if the repository leaves the LoggedIn state between
                        // batches. The rows added so far stay in the list.
                        while (i < result.Count && repo.State == TeamRepositoryState.LoggedIn) // repository is connected
                        {
                             itemIds.Clear();
                             // j limits the batch and i advances through the whole list, so the
                             // last batch takes whatever is left.
                             for (int j = 0; (i < result.Count) &&
                                  (j < batchSize); j++, i++)
                             {
                                  // Only the ItemId of each id-phase wrapper is used.
                                  itemIds.Add(result[i].ItemId);
                             }
                             // get the next set of build info
                             if (itemIds.Count > 0)
                             {
                                  // set the progress message
                                  SetLabelContent(string.Format(BuildUIResources.RetrievingBuildResults, Math.Min(Math.Max(batchSize, i), result.Count), result.Count));

                                  // The caption set just above reports min(max(10, i), total). For
                                  // 23 ids it shows 10, 20 and then 23 of 23. For 4 ids it shows
                                  // min(10, 4) = 4 of 4.
                                  UnderProcessing = true;
                                  Button_Refresh.IsEnabled = false;
                                  Button_ShowPB.IsEnabled = false;

                                  // A fresh argument object for each batch carries that batch's
                                  // ids. ProcessResults marks this object as CANCELLED on cancel,
                                  // and the loop checks it after Run.
                                  BuildSearchArgs searchArg = new BuildSearchArgs
                                  {
                                       BuildResultIds = itemIds.ToArray(),
                                       DisplayText = argument.DisplayText, RepositoryURL = argument.RepositoryURL,
                                       SearchKey = argument.SearchKey,
                                       SearchType = argument.SearchType,
                                       Tag = argument.Tag
                                  };

                                  // set the building retrieving message
                                  IProgressViewer getProgressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);

                                  // Replacing the field lets OnCancel_Button reach the batch in
                                  // progress. The CANCELLED check right after Run reads the value
                                  // that ProcessResults writes into searchArg.
                                  this.getBuildResultsByIdRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(getProgressViewer);
                                  getBuildResultsByIdRunner.IsBlocking = true;
                                  getBuildResultsByIdRunner.Run(new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetResults), searchArg,
                                       new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(ProcessResults));

                                  // Stops fetching further batches once one was cancelled. The
                                  // finally block then finishes the view state.
                                  if (searchArg.SearchType == BuildSearchArgs.SearchTypes.CANCELLED)
                                  {
                                       return;
                                  }
                             }
                        }
                   }

              }
              catch (Exception)
              {
                   // Any exception in the loop lands here, and the finally block then replaces
                   // this plain caption with the count caption.
                   SetLabelContent(null);
              }
              finally
              {
                   // Selects the first row after loading and sets the count caption, on every exit
                   // path.
                   buildResultsListView.SetValue(ListBox.SelectedIndexProperty, 0);
                   SetLabelContent(GetCaptionString(itemsSource.Count));
                   UnderProcessing = false;

                   Button_Refresh.IsEnabled = true;
                   Button_ShowPB.IsEnabled = true;
                   Button_Cancel.IsEnabled = false;
              }
         }

         /// <summary>
         /// Convenience method called from either by the ProcessAllTopLevelResults for a batch or GetResults directly (implicitly, most likely for a filtered search)
         /// </summary>
         private static List<BuildResultWrapper> GetResults(BuildSearchArgs argument, IProgressMonitor monitor)
         {
              // Static, so it reads only its argument and not the searchArgs field. The definition
              // search uses the three-argument overload, and every other type uses the
              // four-argument one with false.
              try
              {
                   monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 50);

                   ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

                   // Checks for cancellation before the server call, so a batch cancelled early
                   // never reaches the server.
                   ProgressMonitorUtil.CheckCancel(monitor);
                   if (null != repo)
                   {
                        if (argument.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                        {
                             return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repo,
                                                                                                  argument.SearchKey,
                                                                                                  argument.BuildResultIds);
                        }

                        return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repo,
                                                                                             argument.SearchKey,
                                                                                             argument.BuildResultIds,
                                                                                             false);
                   }
                   // A null result from here is skipped by ProcessResults and UpdateResults.
                   return null;
              }
              finally
              {
                   monitor.Done();
              }
         }

         /// <summary>
         /// Convenience method called from ProcessAllTopLevelResults .. which in turn gets called from GetAllTopLevelResults 
         /// </summary>
         private void ProcessResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
         {
              // Marks the batch's own argument object, which ProcessAllTopLevelResults checks
              // after Run to stop the loop.
              if (isCanceled)
              {
                   argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                   return;
              }

              if (exception != null)
              {
                   ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                   // After reporting the error, the exception is thrown again.
                   throw exception;
              }

              // Rows are added only when CheckAccess reports the control's dispatcher thread.
              // Otherwise this batch's results are dropped.
              if ((null != itemsSource) &&
                  (null != result) &&
                  CheckAccess())
              {
                   // add the matching results to the result items source
                   foreach (BuildResultWrapper wrapper in result)
                   {
                        // The tag and personal-build rules are applied to each row as it arrives,
                        // so the list grows batch by batch.
                        if (IncludeBuildResult(wrapper))
                        {
                             itemsSource.Add(GetBuildResultViewObject(wrapper));
                        }
                   }
              }
         }

         /// <summary>
         /// Fetches the build activity or build queue in a single request
         /// </summary>
         private List<BuildResultWrapper> WorkerRun(BuildSearchArgs argument, IProgressMonitor monitor)
          {
               // Load sends only ACTIVITY and QUEUE searches here, so those two branches are the
               // ones taken. The type is read from the searchArgs field.
               try
               {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);
                    ITeamRepository repo = (ITeamRepository)TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                    // Reports part of the work as done once the repository lookup returns.
                    monitor.Worked(50);
                    if (null != repo)
                    {
                         if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                         {
                              return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repo,
                                                                                                   argument.SearchKey,
                                                                                                   true); // isDefinitionId
                         }
                         else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                         {
                              return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repo,
                                                                                                   argument.SearchKey,
                                                                                                   false); // isDefinitionId
                         }
                         else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.ACTIVITY)
                         {
                              // Activity is looked up by the engine item id stored in SearchKey.
                              return BuildClient.DefaultInstance.GetBuildActivity(repo,
                                                                                  argument.SearchKey);
                         }
                         else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.QUEUE)
                         {
                              // The queue is looked up by the project area UUID stored in
                              // SearchKey.
                              return BuildClient.DefaultInstance.GetBuildQueue(repo,
                                                                               argument.SearchKey);
                         }
                    }

                    // Reached when the repository is null or no branch matched. It returns null,
                    // which WorkerCompleted treats as an empty result.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    return null;
               }
               finally
               {
                    monitor.Done();
               }
          }

          /// <summary>
          /// Called on the dispatcher thread when the operation runner run command is completed
          /// </summary>
          private void WorkerCompleted(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
          {
               try
               {
                    // Marks only the copy made in Load. The finally block still restores the
                    // buttons and the cursor.
                    if (isCanceled)
                    {
                         argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                         return;
                    }

                    if (exception != null)
                    {
                         ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                         return;
                    }

                    // convert the build wrappers to buildResult object
                    if (null != itemsSource)
                    {
                         // Cleared again because the single result replaces the whole list, which
                         // Load had already emptied.
                         itemsSource.Clear();

                         if ((null != result) &&
                              CheckAccess())
                         {
                              // add the matching results to the result items source
                              foreach (BuildResultWrapper wrapper in result)
                              {
                                   // The tag and personal-build rules decide which returned rows
                                   // appear.
                                   if (IncludeBuildResult(wrapper))
                                   {
                                        itemsSource.Add(GetBuildResultViewObject(wrapper));
                                   }
                              }

                              // Selects the first row only when rows were actually filled in.
                              buildResultsListView.SetValue(ListBox.SelectedIndexProperty, 0);
                         }
                         // A null result still gets a count caption, showing zero.
                         SetLabelContent(GetCaptionString(itemsSource.Count));
                    }
               }
               catch (Exception e)
               {
                    // A failure while building rows is reported, and the list is emptied, so no
                    // partial list is left on screen.
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, e);
                    if (null != itemsSource)
                    {
                         itemsSource.Clear();
                    }
                    SetLabelContent(null);
               }
               finally
               {
                    // Clearing Cursor lets the control use its inherited cursor again.
                    Cursor = null;
                    UnderProcessing = false;
                    Button_Refresh.IsEnabled = true;
                    Button_ShowPB.IsEnabled = true;
                    Button_Cancel.IsEnabled = false;
               }
          }

         #region Helper methods
         private static BuildResultViewObject GetBuildResultViewObject(BuildResultWrapper wrapper)
          {
               // Fills a new row from the wrapper. UpdateResults calls the same method to refresh
               // a row that already exists.
               return BuildResultViewObject.UpdateBuildResultViewObject(wrapper, new BuildResultViewObject());
          }

          /// <summary>
          /// Should this build result be added to this view?
          /// Build Result should match search tag if specified
          /// Passes personal build search criteria
          /// </summary>
          /// <param name="wrapper"></param>
          /// <returns></returns>
          private bool IncludeBuildResult(BuildResultWrapper wrapper)
          {
               // The tag is matched as a substring of the wrapper's Tags string, with
               // string.Contains, which is ordinal and case-sensitive. Tag "nightly" matches
               // "nightly,release" and also "nightly2". When a tag is set, rows without tags are
               // excluded.
               bool include = true;

               // Does the tag match?
               if (!string.IsNullOrEmpty(searchArgs.Tag))
               {
                    if(!string.IsNullOrEmpty(wrapper.Tags))
                    {
                         include = wrapper.Tags.Contains(searchArgs.Tag);   
                    } 
                    else
                    {
                         include = false;
                    }
               }

               if (include)
               {
                    // Personal builds are checked only for rows that already passed the tag test.
                    include = IncludePersonalBuild(wrapper);
               }

               return include;
          }

          /// <summary>
          /// Should this build result be added to this view?
          /// Should personal builds be included.
          /// Checks if the build criteria passes the personal build search criteria.
          /// </summary>
          /// <param name="wrapper"></param>
          /// <returns></returns>
          private bool IncludePersonalBuild(BuildResultWrapper wrapper)
          {
               // Builds that are not personal are always included. Personal builds follow the
               // ShowPB toggle.
               bool include = true;
               // Pass if user wants personal builds (or) current wrapper is not a personal build
               if(wrapper.PersonalBuild){
                    include =  showPersonalBuilds;
               }

               return include;
          }

          /// <summary>
          /// i is the row count. The result is null when there is no search, or when the type is
          /// CANCELLED, and a null result makes SetLabelContent show the plain title. A definition
          /// search with a tag uses the prefix that takes the id, the tag and the count.
          /// </summary>
          private string GetCaptionString(int i)
         {
              string captionValue = null;

              if (null != searchArgs)
              {
                   switch (searchArgs.SearchType)
                   {
                        case BuildSearchArgs.SearchTypes.DEFINITION_RESULTS:
                        case BuildSearchArgs.SearchTypes.ENGINE_RESULTS:
                             captionValue = string.IsNullOrEmpty(searchArgs.Tag) ?
                                  string.Format(BuildUIResources.BuildResultsPrefix, searchArgs.DisplayText, i) :
                                  string.Format(BuildUIResources.BuildResultsForTagPrefix, searchArgs.DisplayText, searchArgs.Tag, i);
                             break;
                        case BuildSearchArgs.SearchTypes.ACTIVITY:
                             captionValue = string.Format(BuildUIResources.BuildActivityPrefix, searchArgs.DisplayText, i);
                             break;
                        case BuildSearchArgs.SearchTypes.QUEUE:
                             captionValue = string.Format(BuildUIResources.BuildQueuePrefix, i);
                             break;

                   }
              }
              return captionValue;
          }

          #endregion

         #region double click / enter key  to show open the editor for the selected build result
         private void BuildResultsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
         {
              FrameworkElement element = sender as FrameworkElement;
              if (element == null)
              {
                   return;
              }

              // The hit element may be a run or text block deep inside the row, so the loop climbs
              // the visual tree until it finds a ListViewItem.
              DependencyObject item = e.OriginalSource as DependencyObject;

              // take into account that item could be a run "TextBlock"
              while (item != null && !(item is ListViewItem))
              {
                   item = VisualTreeHelper.GetParent(item);
              }

              // A double click on the header or on empty space finds no ListViewItem and opens
              // nothing.
              if (item == null)
              {
                   return;
              }
            
              // Opens every selected row, not only the one that was double clicked.
              OpenBuildResultEditor();
         }

         private void OnKeyDown(object sender, KeyEventArgs e)
         {
              FrameworkElement element = sender as FrameworkElement;
              if (element == null)
              {
                   return;
              }

              // Keys other than Return pass through unhandled.
              if (e.Key != Key.Return)
              {
                   return;
              }
              
              OpenBuildResultEditor();

              // Marked handled so that Return does not reach other handlers after the editors
              // open.
              e.Handled = true;
         }
         #endregion

         #region Filter functionality
         private void FilterChecked(object sender, RoutedEventArgs e)
         {
              // Acts only on a real change, so repeated Checked events for the same state do
              // nothing.
              bool currentValue = IsFilterEnabled,
                   toBe = filterCheckBox.IsChecked == true;
              if (currentValue != toBe)
              {
                   // EnableFilter runs while IsFilterEnabled still holds the old value. Disabling
                   // clears the search boxes before the drop-downs are hidden.
                   EnableFilter(toBe);
                   IsFilterEnabled = toBe;
                   filterCheckBox.ToolTip = (toBe) ? CommonMessages.DISABLE_FILTER_TEXT : CommonMessages.ENABLE_FILTER_TEXT;
              }
         }
         #endregion


         #region Helper methods
         /// <summary>
         /// Opens the editor for each selected build result
         /// </summary>
         private void OpenBuildResultEditor()
         {
              // One editor is opened for each selected result row.
              if (buildResultsListView.SelectedItems.Count <= 0)
              {
                   return;
              }

              foreach (Object item in buildResultsListView.SelectedItems)
              {
                   if (item is BuildResultViewObject)
                   {
                        BuildResultViewObject buildResult = item as BuildResultViewObject;
                        // Builds the wrapper from the row's own data, with no server round trip.
                        BuildResultWrapper buildResultWrapper = buildResult.GetBuildResultWrapper();
                        BuildUICommandHandlers.OpenBuildResult(buildResultWrapper);
                   }
              }
         }
         #endregion

         private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
         {
              // ensure that the column's width is not below the minimum width
              Thumb thumb = e.OriginalSource as Thumb;
              if (thumb != null)
              {
                   GridViewColumnHeader header = thumb.TemplatedParent as GridViewColumnHeader;
                   if (header != null)
                   {
                        // ActualWidth is checked after each drag step, so the column can shrink
                        // until it falls below 25 and is then set back to 25.
                        if (header.Column.ActualWidth < MIN_WIDTH)
                        {
                             header.Column.Width = MIN_WIDTH;
                        }
                   }
              }
              // Marked handled even when the source was not a header thumb.
              e.Handled = true;
         }

         private void buildResultsListView_PreviewMouseMove(object sender, MouseEventArgs e)
         {
              // This local is the sender cast to ListBox, not the named control field.
              ListBox buildResultsListView = sender as ListBox;

              // A drag starts only while the left button is down and the pointer moves over a
              // result row.
              if (buildResultsListView != null && e != null && MouseButtonState.Pressed == e.LeftButton)
              {

                   Point currentPoint = e.GetPosition(buildResultsListView);
                   object source = DragDropUtils.GetObjectAtMousePosition(buildResultsListView, currentPoint);

                   if (source is BuildResultViewObject)
                   {
                        // Only a press on a TextBlock or Border inside the row starts a drag, not
                        // a press on other parts of the row.
                        if (e.OriginalSource is TextBlock || e.OriginalSource is System.Windows.Controls.Border)
                        {
                             BuildResultViewObject buildResultViewObj = source as BuildResultViewObject;

                             try
                             {
                                  BuildResultDragObject rtcObj = new BuildResultDragObject(buildResultViewObj.ItemId,
                                                                                           buildResultViewObj.BuildDefItemId,
                                                                                           buildResultViewObj.RepositoryURL,
                                                                                           buildResultViewObj.Label);
                                  rtcObj.ProjectAreaItemId = buildResultViewObj.OwningProjectAreaUUID;

                                  // The link is the repository URL, then the presentation path,
                                  // then the result's item id. The display text is the definition
                                  // id, a space and the label.
                                  string urlString = buildResultViewObj.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + buildResultViewObj.ItemId;
                                  string displayString = buildResultViewObj.BuildDefId + " " + buildResultViewObj.Label;

                                  // get the html & rtf content
                                  string htmlString = ClipboardUtils.StringToHtmlObjectConverter(displayString, urlString);
                                  string rtfString = ClipboardUtils.StringToRtfObjectConverter(displayString, urlString);

                                  DataObject data = new DataObject();
                                  // Targets that know the custom format get the drag object.
                                  // Others get HTML, the plain URL, and RTF when the converter
                                  // returns a non-empty string.
                                  data.SetData("RTCDragDataFormat", rtcObj);
                                  data.SetData(System.Windows.DataFormats.Html, htmlString);
                                  data.SetData(System.Windows.DataFormats.Text, urlString);
                                  if (!string.IsNullOrEmpty(rtfString))
                                  {
                                       data.SetData(System.Windows.DataFormats.Rtf, rtfString);
                                  }

                                  // Marked handled before the drag starts. WPF's DoDragDrop does
                                  // not return until the drop completes or is cancelled.
                                  e.Handled = true;
                                  DragDrop.DoDragDrop(buildResultsListView, data, DragDropEffects.Copy);
                             }
                             catch (Exception dragEx)
                             {
                                  // Drag failures are only traced as a warning and are not shown
                                  // to the user.
                                  RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :buildResultsListView_PreviewMouseLeftButtonDown " + dragEx.Message);
                             }
                        }
                   }
              }
         }

         private void buildResultsListView_PreviewQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
         {
              // Passes the drag event on to the shared drag-and-drop service so that it can decide
              // whether the drag continues.
              DragDropServiceUtil.DefaultInstance.RaiseOnRTCQueryContinueDragEvent(sender, e);
         }

         private void buildResultsListView_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
         {
              // Passes drag feedback on to the shared drag-and-drop service in the same way.
              DragDropServiceUtil.DefaultInstance.RaiseOnRTCGiveFeedbackDragEvent(sender, e);
         }


         #region Helper methods to listen and update
         /// <summary>
         /// Update the result view according to the received event
         /// </summary>
         private void UpdateBuildResult(object sender, BuildResultUpdateEventArgument e)
         {
              // Events for results not shown in this list are ignored. A delete removes the row,
              // and any other event fetches the result again.
              if(null != e.Wrapper){
                   Object viewObject = GetViewObject(e.Wrapper.ItemId);
                   if(null == viewObject){
                        return;
                   }

                   if(e.IsDeleteResult){
                        DeleteResultFromView(viewObject as BuildResultViewObject);
                   } else {
                        UpdateBuildResult(e.Wrapper);
                   }
              }
         }
         
         /// <summary>
         /// Helper method to delete the build result from the current view
         /// </summary>
         private void DeleteResultFromView(BuildResultViewObject viewObject){
              // Rows missing from the list are skipped, so a repeated delete event does nothing.
              if(null != viewObject && null != itemsSource &&
                    itemsSource.Contains(viewObject)){
                   itemsSource.Remove(viewObject);
              }
         }

         /// <summary>
         /// Helper method to update the build result with data from this wrapper
         /// Called from delegate, does not need to use Dispatcher
         /// </summary>
         private void UpdateBuildResult(BuildResultWrapper buildResultWrapper)
         {
         
              // Replaces getBuildResultsByIdRunner, so Cancel then targets this update rather than
              // an earlier batch.
              IProgressViewer getProgressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);
              this.getBuildResultsByIdRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(getProgressViewer);
              getBuildResultsByIdRunner.IsBlocking = true;
              // Rows exist only after a load with valid arguments, so searchArgs is set here. The
              // copy keeps its search type and key and narrows the fetch to one id.
              BuildSearchArgs tempBuildSearchArgs = BuildSearchArgs.GetNewArgs(searchArgs);
              tempBuildSearchArgs.BuildResultIds = new String[] { buildResultWrapper.ItemId };
              getBuildResultsByIdRunner.Run(new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetResults), tempBuildSearchArgs,
                   new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(UpdateResults));
         }

         /// <summary>
         /// Callback for UpdateBuildResult 
         /// </summary>
         /// <param name="argument"></param>
         /// <param name="result"></param>
         /// <param name="isCanceled"></param>
         /// <param name="exception"></param>
         private void UpdateResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
         {
              // A cancelled or failed update leaves the existing row unchanged.
              if (isCanceled)
              {
                   argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                   return;
              }
              if (exception != null)
              {
                   ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                   return;
              }
              // Existing rows are refreshed in place, and IncludeBuildResult is not applied, so a
              // row stays even if its tags no longer match the search tag.
              if ((null != itemsSource) &&
                  (null != result) &&
                  CheckAccess())
              {
                   BuildResultViewObject buildResultViewObject;
                   foreach (BuildResultWrapper wrapper in result)
                   {
                        // The row is looked up again because it may have been removed while the
                        // fetch ran.
                        buildResultViewObject = (BuildResultViewObject)GetViewObject(wrapper.ItemId);
                        if(null != buildResultViewObject){
                             BuildResultViewObject.UpdateBuildResultViewObject(wrapper, buildResultViewObject);
                        }
                   }
              }
              
         }

         /// <summary>
         /// A linear scan by ItemId that returns the first match, or null when no row has that id.
         /// </summary>
         private Object GetViewObject(string resultID){
              // find the matching results
              if(null != itemsSource){
                   foreach(BuildResultViewObject obj in itemsSource){
                        if(obj.ItemId.Equals(resultID)){
                             return obj;
                        }
                   }         
              }
              return null;
         }
         #endregion
         #region Code to show/hide / set/clear filters in the grid column headers
          // called when user applies the filter by pressing the apply button in the flyout
          private void ApplyFilterAction(object sender, EventArgs args, string searchText)
          {
               // The column comes from the Tag set in CreateDropDownHeader. Senders of any other
               // type are ignored.
               if (sender is DropdownWithSearchbox)
               {
                    var dropDown = sender as DropdownWithSearchbox;
                    var gridColumn = dropDown.Tag as GridViewColumn;

                    if (gridColumn != null)
                    {
                         // The two-argument constructor marks this as a text filter, so the typed
                         // text becomes FilterText.
                         AddFilter(new FilterData(gridColumn, searchText));
                    }
               }
          }

         // called when user clears the filter by pressing the X button/X image in the flyout
         private void ClearFilterAction(object sender, EventArgs e)
         {
         }

         /// <summary>
         /// Called from the Filter Enable/Disable button to enable/disable the filter button
         /// Also clears all the applied filters when set to disable
         /// </summary>
         /// <param name="enable"></param>
         public void EnableFilter(bool enable)
         {
              // Disabling clears the search boxes first, and then each DropdownWithHeader header
              // shows or hides its drop-down. Plain text headers are left alone.
              if (null != buildResultsListView)
              {
                   if (!enable)
                   {
                        // clear all the filter
                        ClearAllFilters();
                   }

                    // show/hide the drop down button
                   foreach (GridViewColumn column in BuildResultSectionGrid.Columns)
                   {
                        var header = column.Header;
                        if (header is DropdownWithHeader)
                        {
                             var dropDownHeader = header as DropdownWithHeader;
                             dropDownHeader.ShowDropDown(enable);
                        }
                   }
              }
         }
        
          /// <summary>
         /// Method that iterates through applied filters to get a multi-level filter to display fewer rows
         /// </summary>
         private void ApplyMultiLevelFilter()
         {
              // A row stays visible only if it passes every applied filter. With the label filter
              // "rel*" and the requester filter "ann", a row must match both to be shown.
              Predicate<Object> filterPredicate = delegate(Object target)
              {
                   if (target is BuildResultViewObject)
                   {
                        BuildResultViewObject gridRow = target as BuildResultViewObject;
                        foreach (FilterData filterData in AppliedFilters)
                        {
                             GridViewColumn gridColumn = filterData.Column;
                             var value = ObtainValueInCell(gridRow, gridColumn);

                             // compare the filter (using reg exp) with the value within the cell
                             // applies only if the column contains a text based field
                             if (null != value)
                             {
                                 // Converting to a string for convenience. Type should not be an issues as this filter only works for text fields
                                 string valueInCell = string.Empty;
                                 // Only string and int cell values are compared. Values of other
                                 // types are compared as an empty string.
                                 if (value is string)
                                 {
                                     valueInCell = value as string;
                                 }
                                 else if (value is int)
                                 {
                                     valueInCell = value.ToString();
                                 }

                                 // The row is hidden at the first filter it fails. A null cell
                                 // value passes that filter.
                                 if (filterData.IsTextSearchFilter &&
                                         !string.IsNullOrEmpty(filterData.FilterText) &&
                                         !WildcardSearchUtil.IsMatch(valueInCell, filterData.FilterText, RegexOptions.IgnoreCase))
                                 {
                                   return false;
                                 }
                             }
                        }
                   }
                   return true;
              };
              // Replaces any earlier predicate. With no filters applied, the predicate accepts
              // every row.
              this.Filter(filterPredicate);
         }

         /// <summary>
         /// method that checks column's content and returns the value within the cell for the column
         /// </summary>
         public object ObtainValueInCell(BuildResultViewObject gridRow, GridViewColumn gridColumn)
         {
              // get the property which is bound to this particular cell
              String propertyName = SortableListView.GetSortPropertyName(gridColumn);

              // return null if it is not a valid column
              DropdownWithHeader ddwh = null;
              // The value is read from the property that the column sorts by, found by reflection
              // by name. The result is null when the column has no sort property, has no drop-down
              // header, or the row type lacks that property.
              if (!string.IsNullOrEmpty(propertyName))
              {
                   if (gridColumn.Header is DropdownWithHeader)
                   {
                        ddwh = gridColumn.Header as DropdownWithHeader;
                   }

                  // obtain the matching property from the row, if the row and column is valid
                  if (gridRow != null && ddwh != null)
                  {
                      // evaluate dynamic expression for data value
                      System.Type type = gridRow.GetType();
                      System.Reflection.PropertyInfo p = type.GetProperty(propertyName);

                      if (p != null)
                      {
                          object data = p.GetValue(gridRow, null);
                          return data;
                      }
                  }
              }
              return null;
          }
        
          /// <summary>
         /// Filter the results of a collection view. This method tries to apply the filter on the default collection view of the items source.
         /// </summary>
         private void Filter(Predicate<object> predicate)
         {
              // Sets the filter on the default collection view of itemsSource, which is the view
              // the list shows. When CanFilter is false, no filter is applied.
              ICollectionView view = CollectionViewSource.GetDefaultView(itemsSource);
              if (view != null)
              {
                  if (view.CanFilter)
                  {
                      view.Filter = predicate;
                  }
              }
         }

         /// <summary>
         /// Clears all the drop down filter from a grid view,
         /// does not clear the applied filters
         /// </summary>
         public void ClearAllFilters()
         {
              // Clears the search box text of each column that has an applied filter.
              if(null != Grid_BuildResultsView && null != AppliedFilters){
                   // clear all the filters
                   foreach (FilterData filter in AppliedFilters)
                   {
                         GridViewColumn column = filter.Column;
                         if (column.Header is DropdownWithHeader)
                         {
                              DropdownWithHeader dropDownHeader = column.Header as DropdownWithHeader;
                              Control menuControl = (Control)dropDownHeader.DropDownMenuControl;
                              if (menuControl is SearchBoxFilter)
                              {
                                  SearchBoxFilter searchBox = menuControl as SearchBoxFilter;
                                  searchBox.ClearSearch(null, EventArgs.Empty);
                              }
                         }
                   }
              }
         }
        
         /// <summary>
         /// method that adds a filter to the column.
         /// </summary>
         private void AddFilter(FilterData filter)
         {          
              // A new filter replaces the column's earlier one. Empty text leaves the column
              // without a filter, so applying "" after "abc" removes the label filter, and the
              // predicate is rebuilt.
              FilterData existingFilter = FindFilter(filter.Column);
              if (existingFilter != null)
              {
                   AppliedFilters.Remove(existingFilter);
              }

              if (!string.IsNullOrEmpty(filter.FilterText))
              {
                   AppliedFilters.Add(filter);
              }
              ApplyMultiLevelFilter();
         }
        
         /// <summary>
        /// helper method that returns a filter based on the column provided
        /// </summary>
        private FilterData FindFilter(GridViewColumn column)
        {
            // Columns are compared with Equals, so each GridViewColumn instance has its own entry.
            foreach (FilterData filter in AppliedFilters)
            {
                if (column.Equals(filter.Column))
                {
                    return filter;
                }
            }
            return null;
        }

         /// <summary>
         /// method that removes a filter
         /// </summary>
         private void RemoveFilter(FilterData filter)
         {
              // Only the list entry is removed. The view keeps the old predicate until
              // ApplyMultiLevelFilter runs again.
              AppliedFilters.Remove(filter);
         }
         #endregion
         #endregion
    }
}
