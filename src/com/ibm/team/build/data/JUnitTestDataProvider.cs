using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Builds the JUnit result tree and its lazy child loaders, and keeps every component item so
    /// the success filter can be re-applied without another server round trip.
    /// </summary>
    public sealed class JUnitTestDataProvider
    {
        /// <summary>
        /// Each child load spends 2 units on the repository lookup, 58 on the server fetch and 10
        /// after sorting: 2 + 58 + 10 = 70, which leaves 30, enough for six children at
        /// CHILD_PROVIDER_WORK each.
        /// </summary>
        private const int OPERATION_WORK = 100;
        private const int CHILD_PROVIDER_WORK = 5;

        private bool _showSuccessfulTests;
        private readonly JUnitTreeViewItemComparer _comparer = new JUnitTreeViewItemComparer();
        /// <summary>
        /// Holds every component from the last CreateRootItems call, including those the filter
        /// hides, so GetRootItems can filter them again.
        /// </summary>
        private readonly List<JUnitTestTreeViewItem> _rootItems;
        private readonly BuildResultWrapper _brWrapper;

        /// <summary>
        /// Successful tests start hidden; _brWrapper is read again on every child load for its
        /// RepositoryURL.
        /// </summary>
        public JUnitTestDataProvider(BuildResultWrapper wrapper)
        {
            _showSuccessfulTests = false;
            _rootItems = new List<JUnitTestTreeViewItem>();
            _brWrapper = wrapper;
        }

        /// <summary>
        /// Root items of this tree are the Test Components.
        /// Create root JUnit Tests TreeItem instances based on the wrappers and return them.
        /// </summary>
        /// <param name="wrappers">Wrappers representing the JUnit Tests Component wrappers</param>
        /// <returns>List of TreeItem instances</returns>
        public List<TreeItem> CreateRootItems(List<JUnitTestComponentWrapper> wrappers)
        {
            // Returns only the components that pass the filter, sorted, while _rootItems receives
            // all of them.
            List<TreeItem> rootItems = new List<TreeItem>();

            // A null list returns an empty result and leaves the previous _rootItems in place.
            if (wrappers == null) return rootItems;

            // Cleared before refilling so repeated calls do not duplicate components.
            _rootItems.Clear();
            foreach (JUnitTestComponentWrapper wrapper in wrappers)
            {
                String name = wrapper.ComponentName;
                // The literal marker "no component" is shown as the localized label; any other
                // name is shown as it is.
                if (wrapper.ComponentName.Equals("no component"))
                {
                    name = BuildUIResources.NoComponent;
                }

                // A null parent makes this a root; its contributions are fetched only when the
                // node is first expanded.
                JUnitTestTreeViewItem item = CreateTreeViewItem(null,
                    name,
                    string.Empty,
                    wrapper.TestCount,
                    wrapper.ErrorCount,
                    wrapper.FailureCount,
                    wrapper.TimeTaken,
                    JUnitTestTreeViewItem.RunOrderInvalid,
                    string.Empty,
                    JUnitTestItemType.JUNITTEST_COMPONENT,
                    wrapper,
                    Component_ChildrenProviders);
                if (ShouldShowItem(item))
                {
                    rootItems.Add(item);    // this is a root item
                }
                // Added even when hidden, so a later filter change can bring it back.
                _rootItems.Add(item);
            }
            // Components carry RunOrderInvalid, so the comparer falls through to name order.
            rootItems.Sort(_comparer);
            return rootItems;
        }

        #region ChildrenProviders

        #region Components

        /// <summary>
        /// This will create the children of a test component tree item, all of which are 
        /// Contribution Items
        /// </summary>
        /// <param name="parent">The TreeItem for the Test Component </param>
        /// <param name="monitor">Progress Monitor for the call</param>
        /// <returns>Children of the Test Component in a List of Tree Items</returns>
        private List<TreeItem> Component_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();

            try
            {
                // BeginWork returns the monitor to report to, so the parameter is replaced, not
                // reused.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, OPERATION_WORK);

                JUnitTestTreeViewItem parentItem = parent as JUnitTestTreeViewItem;

                JUnitTestComponentWrapper wrapper = parentItem.Handle as JUnitTestComponentWrapper;
                // The early return still passes through finally, so the monitor is always closed.
                if (wrapper == null) return children;  // Everything else in the provider will be null if this is null, so just return

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                monitor.Worked(2);

                // The server fetch reports into its own 58 of the 100 units.
                List <JUnitTestSuiteContributionWrapper> contributions = BuildClient.DefaultInstance.GetBuildResultJUnitTestSuiteContributions(repo, wrapper.ItemIds,
                                                                                                  new SubProgressMonitor(monitor, 58));
                if (contributions == null) return children;

                foreach (JUnitTestSuiteContributionWrapper contribution in contributions)
                {
                    // Contributions carry no time, so TimeTakenInvalid makes the time column
                    // blank; a null name becomes empty so the comparer has a string to use.
                    JUnitTestTreeViewItem item = CreateTreeViewItem(parentItem,
                                                                    contribution.TestContributionName ?? string.Empty,
                                                                    contribution.TestContributionLabel,
                                                                    contribution.TestCount,
                                                                    contribution.ErrorCount,
                                                                    contribution.FailureCount,
                                                                    JUnitTestTreeViewItem.TimeTakenInvalid,
                                                                    JUnitTestTreeViewItem.RunOrderInvalid,
                                                                    string.Empty,
                                                                    JUnitTestItemType.JUNITTEST_CONTRIBUTION,
                                                                    contribution,
                                                                    Contribution_ChildrenProviders);
                    if (ShouldShowItem(item))
                    {
                        children.Add(item);
                    }
                    // Counted for every child, shown or not, so progress reflects the fetched
                    // list.
                    monitor.Worked(CHILD_PROVIDER_WORK);
                }
                children.Sort(_comparer);
                monitor.Worked(10);
            }
            finally
            {
                // Done runs on every path, including early returns and exceptions from the server
                // calls.
                monitor.Done();
            }

            return children;
        }
        #endregion

        #region Contributions

        /// <summary>
        /// This will create the children for a Contribution tree item, all of which should be JUnit Test Classes
        /// </summary>
        /// <param name="parent">The TreeItem of the Test Contribution </param>
        /// <param name="monitor">Progress Monitor.</param>
        /// <returns>Children of the Test Contribution in a List of Tree Items</returns>
        private List<TreeItem> Contribution_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, OPERATION_WORK);

                JUnitTestTreeViewItem parentItem = parent as JUnitTestTreeViewItem;

                JUnitTestSuiteContributionWrapper wrapper = parentItem.Handle as JUnitTestSuiteContributionWrapper;
                // Same early exit as the component level; the finally block still closes the
                // monitor.
                if (wrapper == null) return children;  
                
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                monitor.Worked(2);

                // The class wrappers are fetched by the contribution's item IDs and report into 58
                // of the 100 units.
                List<JUnitTestClassWrapper> testClasses = BuildClient.DefaultInstance.GetBuildResultJUnitTestClassWrappers(repo, wrapper.JUnitTestClassItemIds,
                                                                                             new SubProgressMonitor(monitor, 58));
                if (testClasses == null) return children; 
                
                foreach (JUnitTestClassWrapper testClass in testClasses)
                {
                    // Test classes have real run orders, so siblings sort by run order before
                    // name.
                    JUnitTestTreeViewItem item = CreateTreeViewItem(parentItem,
                                                                    testClass.TestClassName,
                                                                    string.Empty,
                                                                    testClass.TestCount,
                                                                    testClass.ErrorCount,
                                                                    testClass.FailureCount,
                                                                    testClass.TimeTaken,
                                                                    testClass.RunOrder,
                                                                    string.Empty,
                                                                    JUnitTestItemType.JUNITTEST_TESTCLASS,
                                                                    testClass,
                                                                    TestClass_ChildrenProviders);
                    if (ShouldShowItem(item))
                    {
                        children.Add(item);
                    }
                    monitor.Worked(CHILD_PROVIDER_WORK);
                }
                children.Sort(_comparer);
                monitor.Worked(10);
            }
            finally
            {
                monitor.Done();
            }

            return children;
        }
        #endregion

        #region Test Classes

        /// <summary>
        /// Get children (should always be TestCases for the given TestClass
        /// </summary>
        /// <param name="parent">TreeItem of the parent Test Class</param>
        /// <param name="monitor">Progress Monitor</param>
        /// <returns>Children of TestClass in List of TreeItems</returns>
        private List<TreeItem> TestClass_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, OPERATION_WORK);

                // Get the parent TreeItem and wrapper - if anything doesn't work, just return
                JUnitTestTreeViewItem parentItem = parent as JUnitTestTreeViewItem;
                JUnitTestClassWrapper wrapper = parentItem.Handle as JUnitTestClassWrapper;
                // Test cases come with the class wrapper; only their error and failure texts need
                // server calls.
                List<JUnitTestCaseWrapper> testCases = wrapper.TestCaseWrappers;
                if (testCases == null) return children;

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                monitor.Worked(2);

                foreach (JUnitTestCaseWrapper testCase in testCases)
                {
                    // An empty content ID means nothing was stored, so no request is made;
                    // otherwise each such case costs one server call.
                    String errorContents = !testCase.ErrorContentId.Equals(string.Empty) ? BuildClient.DefaultInstance.GetContentString(repo, testCase.ErrorContentId) : string.Empty;
                    String failureContents = !testCase.FailureContentId.Equals(string.Empty) ? BuildClient.DefaultInstance.GetContentString(repo, testCase.FailureContentId) : string.Empty;
                    // The error text comes first, then the failure text, with a line break only
                    // when both are present.
                    System.Text.StringBuilder text = new System.Text.StringBuilder();
                    if (!string.IsNullOrEmpty(errorContents))
                    {
                        text.Append(errorContents);
                    }
                    if (!string.IsNullOrEmpty(failureContents))
                    {
                        if (text.Length != 0)
                        {
                            text.AppendLine();
                        }
                        text.Append(failureContents);
                    }
                    // A test case is a leaf: it counts as exactly one test and gets no children
                    // loader, so it has no expander.
                    JUnitTestTreeViewItem item = CreateTreeViewItem(parentItem,
                                                                    testCase.Name,
                                                                    string.Empty,
                                                                    1,                              // Test Count is always 1 for a test case
                                                                    testCase.Error ? 1 : 0,         // If it has an error, 1, otherwise 0
                                                                    testCase.Failure ? 1 : 0,       // If it has a failure, 1, otherwise 0
                                                                    testCase.TimeTaken,
                                                                    testCase.RunOrder,
                                                                    text.ToString(),
                                                                    JUnitTestItemType.JUNITTEST_TESTCASE,
                                                                    testCase,
                                                                    null);
                    if (ShouldShowItem(item))
                    {
                        children.Add(item);
                    }
                    monitor.Worked(CHILD_PROVIDER_WORK);
                }
                children.Sort(_comparer);
                monitor.Worked(10);
            }
            finally
            {
                monitor.Done();
            }

            return children;
        }
        #endregion

        #endregion

        #region Create Child

        /// <summary>
        /// Private method to create a new TreeItem out of the given parameters.  
        /// </summary>
        /// <param name="parent">Parent (or null for root item)</param>
        /// <param name="name">Name</param>
        /// <param name="label">Label</param>
        /// <param name="errorCount">Error count</param>
        /// <param name="failureCount">Failure count</param>
        /// <param name="wrapper">Wrapper that generates the item</param>
        /// <param name="method">Method to call to get children</param>
        /// <returns></returns>
        private JUnitTestTreeViewItem CreateTreeViewItem(JUnitTestTreeViewItem parent, String name, String label, long testscount, long errorcount, long failurecount, long timeTaken,
                                                            long runOrder, string contentString, JUnitTestItemType type, Object wrapper,PendingChildrenComputer.GetChildrenInBackground method)
        {
            // The pass or fail icon is fixed here from the error and failure counts.
            JUnitTestTreeViewItem item = new JUnitTestTreeViewItem(parent, name, label, testscount, errorcount, failurecount, timeTaken, runOrder, contentString, type, wrapper);

            // The placeholder gives the node an expander and runs the loader only when it is
            // expanded.
            if (method != null)
            {
                // Add method to provider children async when they are shown
                UnresolvedChildrenPlaceholderItem placeholder = new UnresolvedChildrenPlaceholderItem(item);
                placeholder.ChildrenProviders += method;
                item.Add(placeholder);
            }

            // Every child is recorded in the parent's full Children list regardless of the filter;
            // the displayed set is managed separately through Add and Clear.
            if (parent != null)
            {
                parent.Children.Add(item);
            }
            return item;
        }
        #endregion

        /// <summary>
        /// Determines if the item should be shown, based on the filters that are set
        /// </summary>
        /// <param name="item">TreeItem to do check for</param>
        /// <returns>true if it should be shown, false if it should be filtered out</returns>
        private bool ShouldShowItem(JUnitTestTreeViewItem item)
        {
            // A node is shown either when successes are wanted or when it has any error or
            // failure. For example, ten tests with no errors and no failures stay hidden while the
            // flag is off.
            if(_showSuccessfulTests || (!_showSuccessfulTests && (item.ErrorCount != 0 || item.FailureCount != 0)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This only stores the flag; GetRootItems or RevaluateChildren must run for the tree to
        /// reflect it.
        /// </summary>
        public void SetFlags(bool showSuccessful)
        {

            _showSuccessfulTests = showSuccessful;
        }

        /// <summary>
        /// Re-Evaluate the children elements of the given TreeItem parent, based on the given filtres
        /// </summary>
        /// <param name="parent">Parent to revaluate children elements of</param>
        public void RevaluateChildren(JUnitTestTreeViewItem parent)
        {

            // A node never expanded has an empty Children list, so it keeps its placeholder and
            // loads lazily later.
            if (parent.Children.Count > 0)
            {
                // Remove all children, we will re-eval them according to the filter
                parent.Clear();

                // Clear empties only the displayed items, so the loop below still walks the full
                // Children list.
                List<TreeItem> addItems = new List<TreeItem>();
                foreach (JUnitTestTreeViewItem child in parent.Children)
                {

                    // Hidden children are not recursed into; their subtrees are re-filtered once a
                    // later call shows them.
                    if (ShouldShowItem(child))
                    {
                        addItems.Add(child);

                        // Recursively re-eval all children
                        RevaluateChildren(child);
                    }
                }
                // Sorted before adding so the display receives children in final order.
                addItems.Sort(_comparer);
                
                foreach(TreeItem item in addItems)
                {
                    parent.Add(item);
                }
            }
        }

        /// <summary>
        /// Re-applies the current filter to all components kept from the last CreateRootItems call,
        /// recursing into children that are already loaded.
        /// </summary>
        internal List<TreeItem> GetRootItems()
        {
            List<TreeItem> rootItems = new List<TreeItem>();
            if (_rootItems == null)
            {
                return rootItems;
            }
            foreach (var item in _rootItems)
            {
                
                JUnitTestTreeViewItem child = item;
                if (ShouldShowItem(child))
                {
                    rootItems.Add(item);

                    // Recursively re-eval all children
                    RevaluateChildren(child);
                }
            }
            rootItems.Sort(_comparer);

            return rootItems;
        }
    }

    /// <summary>
    /// Items that are not JUnit items, such as a children placeholder, sort first; JUnit items sort
    /// by run order, then by name.
    /// </summary>
    public class JUnitTreeViewItemComparer : IComparer<TreeItem>
    {
        public int Compare(TreeItem x, TreeItem y)
        {
            JUnitTestTreeViewItem xj = x as JUnitTestTreeViewItem;
            JUnitTestTreeViewItem yj = y as JUnitTestTreeViewItem;
            if (xj == null && yj == null)
            {
                return 0;
            }
            else if (xj == null)
            {
                return -1;
            }
            else if (yj == null)
            {
                return 1;

            }
            int result = xj.CompareRunOrder(yj);
            if (result != 0) return result;

            // String.CompareTo is culture-sensitive, not ordinal.
            return xj.Name.CompareTo(yj.Name);
        }
    }
}
