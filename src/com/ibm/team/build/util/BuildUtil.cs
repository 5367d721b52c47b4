/*
 * Static helpers that link the build tree view to the build results window. Most actions first
 * climb from a tree item to its project area with GetProjectArea and return quietly unless that
 * area's repository is logged in. The results-window actions also do nothing while
 * BuildResultsListView.UnderProcessing is true, so a request made during loading is dropped rather
 * than queued. RefreshBuildTreeItem rebuilds an item's children through the data provider and then
 * starts pending children computation on the given dispatcher. The remaining helpers pick icons,
 * status strings, sort keys and web links.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.process.common;
using System;
using com.ibm.team.repository.client;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using System.Windows.Controls;
using com.ibm.team.build.data;
using com.ibm.team.foundation.ui;
using System.Diagnostics;
using com.ibm.team.process.ui;
using com.ibm.team.repository.service;
using System.Windows.Threading;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.build.util
{
    public class BuildUtil
    {

        /// <summary>
        /// Recurses on Parent until it reaches a TATreeItem and returns that item's Handle as the
        /// project area working copy. A null item, whether passed in or reached as a null Parent,
        /// logs a warning and yields null, which each caller here treats as "do nothing". For a
        /// definition three levels below the project area node, the method recurses three times
        /// before the cast.
        /// </summary>
        public static ProjectAreaWorkingCopy GetProjectArea(TreeItem item)
        {
            if (item == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "PROJECT_AREA_TREE_ITEM_NOT_FOUND");
                return null;
            }

            // Each pass returns the result of the recursive call, so the body runs at most once
            // per call.
            while (!(item is TATreeItem))
            {
                TreeItem parent = item.Parent;
                return BuildUtil.GetProjectArea(parent);
            }

            // An explicit cast: a Handle of another type throws InvalidCastException, while a null
            // Handle comes back as null.
            return (ProjectAreaWorkingCopy)item.Handle;
        }

        /// <summary>
        /// Maps each tree item type to an image path, then resolves it through
        /// BuildImageCollection.GetImageUri. BUILD_FOLDER shares the definitions root folder icon,
        /// so nested folders look like the root.
        /// </summary>
        public static System.Uri GetIconUri(BuildTreeItemType type)
        {
            string path = string.Empty;
            switch (type)
            {
                case BuildTreeItemType.BUILDS_FOLDER:
                    path = BuildImageCollection.BUILDS_FOLDER_ICON;
                    break;
                case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    path = BuildImageCollection.BUILD_DEFINITION_FOLDER_ICON;
                    break;
                case BuildTreeItemType.BUILD_DEFINITION:
                    path = BuildImageCollection.BUILD_DEFINITION_ICON;
                    break;
                case BuildTreeItemType.BUILD_ENGINE:
                    path = BuildImageCollection.BUILD_ENGINE_ICON;
                    break;
                case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                    path = BuildImageCollection.BUILD_ENGINE_FOLDER_ICON;
                    break;
                case BuildTreeItemType.BUILD_QUEUE:
                    path = BuildImageCollection.BUILD_QUEUE_ICON;
                    break;
                case BuildTreeItemType.BUILD_FOLDER:
                    path = BuildImageCollection.BUILD_DEFINITION_FOLDER_ICON;
                    break;
            }

            return BuildImageCollection.GetImageUri(path);
        }
        /// <summary>
        /// Any status other than OK, ERROR or WARNING falls back to the plain definition icon.
        /// </summary>
        public static System.Uri GetDefinitionIcon(BuildDefinitionStatus status)
        {
            switch (status)
            {
                case BuildDefinitionStatus.OK:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_OK);
                case BuildDefinitionStatus.ERROR:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_ERROR);
                case BuildDefinitionStatus.WARNING:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_WARN);
                default:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_ICON);
            }
        }

        /// <summary>
        /// Rebuilds the children of a tree item. Only the four folder types are repopulated by the
        /// data provider; definition, engine and queue items are still cleared and handed to the
        /// pending children computation. An exception from the provider or the computation is shown
        /// in an error dialog and traced instead of propagating.
        /// </summary>
        public static void RefreshBuildTreeItem(BuildTreeViewItem item, BuildTreeViewDataProvider dataProvider, Dispatcher dispatcher)
        {
            ProjectAreaWorkingCopy pa = GetProjectArea(item);
            // Returns before clearing, so an item under a missing or logged-out repository keeps
            // its current children.
            if (pa == null || pa.Parent == null || pa.Parent.State != TeamRepositoryState.LOGGED_IN)
            {
                return;
            }
            // Clearing happens outside the try block, so a failing fetch leaves the item empty
            // rather than restored.
            item.Clear();

            PendingChildrenComputer pendingChildrenComputer = new PendingChildrenComputer(dispatcher);

            try
            {
                switch (item.Type)
                {
                    case BuildTreeItemType.BUILDS_FOLDER:
                        dataProvider.AddBuildsFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                        dataProvider.AddBuildDefinitionFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                        dataProvider.AddBuildEngineFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_FOLDER:
                        dataProvider.AddChildBuildFolderItemChildren(item);
                        break;

                }
                // Starts only after the provider call returns; if that call throws, this line is
                // skipped.
                pendingChildrenComputer.StartPendingChildrenComputation(item);
            }
            catch (Exception e)
            {                
                // The dialog shows the inner exception's message when there is one, else the
                // outer; the trace below logs the outer message in both cases.
                var innerEx = (e.InnerException != null) ? e.InnerException.Message : e.Message;
                MessageDetails details = new MessageDetails(innerEx);
                MessageDialog.Error(com.ibm.team.build.resources.BuildUIResources.ErrorFetchingBuildData, details);

                RTCTrace.Msg(TraceLevel.Warning, com.ibm.team.build.resources.BuildUIResources.ErrorFetchingBuildData);
                RTCTrace.Msg(TraceLevel.Warning, e.Message);

            }
        }
        
        /// <summary>
        /// Dispatches on the handle's runtime type; the local wrappers are statically typed, so
        /// each call binds to the matching overload below. Items with any other handle are ignored.
        /// </summary>
        private static void GetBuildResults(BuildTreeViewItem item,BuildResultsListView resultsView,string searchTag)
        {
            if(item.Handle is BuildDefinitionWrapper)
            {
                BuildDefinitionWrapper wrapper = item.Handle as BuildDefinitionWrapper;
                ProjectAreaWorkingCopy pa = GetProjectArea(item);
                if (pa == null || pa.Parent == null || pa.Parent.State != TeamRepositoryState.LOGGED_IN)
                {
                    return;
                }
                GetBuildResults(wrapper, resultsView,searchTag);
            }else if(item.Handle is BuildEngineWrapper)
            {
                BuildEngineWrapper wrapper = item.Handle as BuildEngineWrapper;
                ProjectAreaWorkingCopy pa = GetProjectArea(item);
                if (pa == null || pa.Parent == null || pa.Parent.State != TeamRepositoryState.LOGGED_IN)
                {
                    return;
                }
                GetBuildResults(wrapper, resultsView,searchTag);
            }
        }
           
        /// <summary>
        /// The null check matters for the public ShowBuildResults(BuildDefinitionWrapper) path,
        /// which passes its argument on unchecked; from the tree-item path the wrapper cannot be
        /// null after the is test.
        /// </summary>
        private static void GetBuildResults(BuildDefinitionWrapper wrapper, BuildResultsListView resultsView,string searchTag)
        {
            if (wrapper == null)
            {
                return;
            }
            resultsView.LoadResults(wrapper, searchTag);
        }

        /// <summary>
        /// Same as the definition overload, but passes an engine wrapper to the engine overload of
        /// LoadResults.
        /// </summary>
        private static void GetBuildResults(BuildEngineWrapper wrapper, BuildResultsListView resultsView,string searchTag)
        {
            if (wrapper == null)
            {
                return;
            }
            resultsView.LoadResults(wrapper, searchTag);
        }

        public static void OpenBuildResultWebUI(string uri)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri);
        }

        /// <summary>
        /// Same call as OpenBuildResultWebUI, except that nothing happens when no web client UI
        /// provider is set.
        /// </summary>
        public static void OpenURI(string uri)
        {
            IWebClientUIProvider CurrentWebClientUIProvider = WebUIEnvironment.CurrentWebClientUIProvider;

            if (CurrentWebClientUIProvider != null)
            {
                CurrentWebClientUIProvider.OpenWebURL(uri);
            }
        }

        public static void OpenURIWithExternalBrowser(string uri)
        {
            BrowserUtil.OpenInDefaultBrowser(uri);
        }

        /// <summary>
        /// Ignored while BuildResultsListView.UnderProcessing is true. Passes a null search tag;
        /// ShowBuildResultsWithTag is the variant that passes one.
        /// </summary>
        public static void ShowBuildResults(BuildTreeViewItem item)
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
                GetBuildResults(item, resultsView,null);
            }
        }

        /// <summary>
        /// Takes a wrapper directly, so no project area or login check runs, unlike the tree-item
        /// overload.
        /// </summary>
        public static void ShowBuildResults(BuildDefinitionWrapper wrapper)
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
                GetBuildResults(wrapper, resultsView,null);
            }
        }

         /// <summary>
         /// Like the wrapper overload of ShowBuildResults, also with no login check, but forwards
         /// searchTag to LoadResults.
         /// </summary>
         public static void ShowBuildResultsWithTag(BuildDefinitionWrapper wrapper, string searchTag)
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
                GetBuildResults(wrapper, resultsView,searchTag);
            }
        }

        /// <summary>
        /// Only engine items load activity; the results window is looked up before the type test,
        /// so it is fetched even when the item is not an engine.
        /// </summary>
        public static void ShowBuildActivity(BuildTreeViewItem item)
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;

                if (!(item.Handle is BuildEngineWrapper))
                {
                    return;
                }

                BuildEngineWrapper wrapper = item.Handle as BuildEngineWrapper;
                ProjectAreaWorkingCopy pa = GetProjectArea(item);
                if (pa == null || pa.Parent == null || pa.Parent.State != TeamRepositoryState.LOGGED_IN)
                {
                    return;
                }
                resultsView.LoadActivity(wrapper);
            }
        }

        /// <summary>
        /// Works for any item under a project area: the queue is loaded by the repository URI and
        /// the project area's item id, not by the item's own handle.
        /// </summary>
        public static void ShowBuildQueue(BuildTreeViewItem item)
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
                ProjectAreaWorkingCopy pa = GetProjectArea(item);
                if (pa == null || pa.Parent == null || pa.Parent.State != TeamRepositoryState.LOGGED_IN)
                {
                    return;
                }
                resultsView.LoadQueue(pa.Parent.ConnectionInfo.RepositoryURI, pa.DTO.ItemId);
            }
        }
        

        public static void RefreshView()
        {
            if (BuildResultsListView.UnderProcessing == false)
            {
                BuildResultsListView resultsView = BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
                resultsView.RefreshView();
            }
        }

        /// <summary>
        /// The default branch covers idle and any status without its own case, so an unlisted value
        /// reads as idle.
        /// </summary>
        public static string GetEngineStatusString(BuildEngineStatusType status)
        {
            switch (status)
            {
                case BuildEngineStatusType.WARNING:
                    return com.ibm.team.build.resources.BuildUIResources.BuildEngineWarning;
                case BuildEngineStatusType.BUSY:
                    return com.ibm.team.build.resources.BuildUIResources.BuildEngineBusy;
                case BuildEngineStatusType.INACTIVE:
                    return com.ibm.team.build.resources.BuildUIResources.BuildEngineInActive;
                default:
                    return com.ibm.team.build.resources.BuildUIResources.BuildEngineIdle;
            }
        }

        /// <summary>
        /// For engine id "e1" and BUSY, the result is "e1 (" followed by the BuildEngineBusy
        /// resource text and ")".
        /// </summary>
        public static string GetEngineDisplayString(string engineID, BuildEngineStatusType status)
        {
            return String.Format("{0} ({1})", engineID, GetEngineStatusString(status));
        }

        /// <summary>
        /// Uses the platform newline, which is "\r\n" on Windows.
        /// </summary>
        public static string getTextDelimiter()
        {
            return System.Environment.NewLine;
        }

        /// <summary>
        /// Integer division truncates toward zero: 1999 becomes 1 and -1500 becomes -1, so any
        /// remainder below 1000 is dropped.
        /// </summary>
        public static long convertSecondsFromTimeVal(long timeval)
        {
            return timeval / 1000;
        }

        /// <summary>
        /// Builds SortAttribute as GroupOrder plus Name, so wherever it is compared as a string the
        /// prefix decides before the name: folder "Zeta" gets "1Zeta" and definition "Alpha" gets
        /// "2Alpha", putting the folder first. Group "1" holds build folders, the engines root
        /// folder and the queue; group "2" holds the definitions root folder, definitions and
        /// engines.
        /// </summary>
        public static void SetSortAttribute(BuildTreeViewItem buildTreeViewItem)
        {
            switch (buildTreeViewItem.Type)
            {
                // BUILDS_FOLDER gets the bare name, and its GroupOrder is left as it was.
                case BuildTreeItemType.BUILDS_FOLDER:
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.Name; 
                    break;
                case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    buildTreeViewItem.GroupOrder = "2";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;
                case BuildTreeItemType.BUILD_DEFINITION:
                    buildTreeViewItem.GroupOrder = "2";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;
                case BuildTreeItemType.BUILD_FOLDER:
                    buildTreeViewItem.GroupOrder = "1";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;
                case BuildTreeItemType.BUILD_ENGINE:
                    buildTreeViewItem.GroupOrder = "2";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;
                case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                    buildTreeViewItem.GroupOrder = "1";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;

                case BuildTreeItemType.BUILD_QUEUE:
                    buildTreeViewItem.GroupOrder = "1";
                    buildTreeViewItem.SortAttribute = buildTreeViewItem.GroupOrder + buildTreeViewItem.Name;
                    break;
            }
        }
    }
}
