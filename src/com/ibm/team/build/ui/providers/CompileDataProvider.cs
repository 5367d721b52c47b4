/*
 * Turns the compile wrappers of a build result into a filtered tree sorted by name.
 * CreateRootItems builds each component with its contributions. A contribution starts with a
 * placeholder whose provider fetches its packages from the repository on first expansion, and each
 * package in turn fetches its sub-packages and carries its source files and their problems. Every
 * node is recorded in its parent's Children whether shown or not, so SetFlags followed by
 * GetRootItems can re-filter the whole known tree locally. SetFlags should come before building,
 * since nodes are filtered as they are created.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui.providers
{
    /// <summary>
    /// Builds the compile result tree of a build result: components, their contributions, the
    /// packages of a contribution (fetched when the node is first expanded), their source files
    /// and the files' problems. It keeps every component item, so the filters can be re-applied
    /// without another server round trip.
    /// </summary>
    public sealed class CompileDataProvider
    {
        /// <summary>
        /// Total work units of one fetch; the repository call gets 90 of them through a
        /// sub-monitor.
        /// </summary>
        private const int OPERATION_WORK = 100;

        private bool _showSuccessful;
        private bool _showWarnings;
        /// <summary>
        /// Every component item of the last CreateRootItems call, whether the filters show it or
        /// hide it.
        /// </summary>
        private readonly List<CompileTreeViewItem> _rootItems;
        /// <summary>
        /// Supplies the repository URL used to look up the team repository for each lazy fetch.
        /// </summary>
        private readonly BuildResultWrapper _brWrapper;

        public CompileDataProvider(BuildResultWrapper wrapper)
        {
            _rootItems = new List<CompileTreeViewItem>();
            _brWrapper = wrapper;
        }

        /// <summary>
        /// Chooses the nodes shown: nodes with errors always, nodes with only warnings when
        /// showWarnings is set, nodes with neither when showSuccessful is set.
        /// </summary>
        public void SetFlags(bool showSuccessful, bool showWarnings)
        {
            _showSuccessful = showSuccessful;
            _showWarnings = showWarnings;
        }

        /// <summary>
        /// Creates the component items of the wrappers and returns those the filters show, by name.
        /// </summary>
        public List<TreeItem> CreateRootItems(List<CompileComponentWrapper> wrappers)
        {
            List<TreeItem> rootItems = new List<TreeItem>();
            // A null list returns no items and leaves the components of the previous call in place
            // for GetRootItems.
            if (wrappers == null) return rootItems;

            _rootItems.Clear();
            foreach (CompileComponentWrapper wrapper in wrappers)
            {
                // An empty name or the literal "no component" is shown as the localized
                // no-component label.
                String name = String.IsNullOrEmpty(wrapper.Name) || wrapper.Name.Equals("no component") ? BuildUIResources.NoComponent : wrapper.Name;
                CompileTreeViewItem item = new CompileTreeViewItem(null, name, wrapper.ErrorCount, wrapper.WarningCount, CompileTreeViewItemType.COMPILE_COMPONENT, wrapper);
                foreach (CompileContributionWrapper contribution in wrapper.CompileContributionWrappers)
                {
                    CompileTreeViewItem child = new CompileTreeViewItem(item, contribution.Name, contribution.ErrorCount, contribution.WarningCount, CompileTreeViewItemType.COMPILE_CONTRIBUTION, contribution);
                    // The placeholder stands for the packages until the node is expanded; Add then
                    // shows the contribution only if its own counts pass the filters.
                    AddPlaceholder(child, Contribution_ChildrenProviders);
                    Add(item, child);
                }
                _rootItems.Add(item);
            }
            return GetRootItems();
        }

        /// <summary>
        /// Re-applies the filters to the component items of the last CreateRootItems call and to
        /// their children already known.
        /// </summary>
        public List<TreeItem> GetRootItems()
        {
            List<TreeItem> rootItems = new List<TreeItem>();
            foreach (CompileTreeViewItem item in _rootItems)
            {
                if (ShouldShowItem(item))
                {
                    rootItems.Add(item);
                    Refilter(item);
                }
            }
            rootItems.Sort(CompareByName);
            return rootItems;
        }

        /// <summary>
        /// Whether the filters show the item.
        /// </summary>
        public bool ShouldShowItem(CompileTreeViewItem item)
        {
            // Errors win over warnings: for example 0 errors and 3 warnings with showWarnings
            // false is hidden, while 1 error and 3 warnings is shown under any flags.
            if (item.ErrorCount > 0)
            {
                return true;
            }
            if (item.WarningCount > 0)
            {
                return _showWarnings;
            }
            return _showSuccessful;
        }

        /// <summary>
        /// Background provider for a contribution's placeholder: it takes the contribution's
        /// package ids, fetches those packages and returns the shown ones sorted by name. It
        /// returns an empty list when the handle is not a contribution wrapper.
        /// </summary>
        private List<TreeItem> Contribution_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();
            try
            {
                // BeginWork may hand back a different monitor, so the variable is replaced and the
                // finally block calls Done on that one, also when the fetch throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, OPERATION_WORK);
                CompileTreeViewItem parentItem = parent as CompileTreeViewItem;
                CompileContributionWrapper wrapper = parentItem.Handle as CompileContributionWrapper;
                if (wrapper == null) return children;

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                List<CompilePackageWrapper> packages = BuildClient.DefaultInstance.GetBuildResultCompilePackages(repo, wrapper.CompilePackageItemIds, new SubProgressMonitor(monitor, 90));
                AddPackages(parentItem, packages, children);
            }
            finally
            {
                monitor.Done();
            }
            return children;
        }

        /// <summary>
        /// Provider for a package's placeholder: it fetches the sub-packages, then adds the
        /// package's source files, each with its error and warning problems as children, and
        /// returns the shown ones.
        /// </summary>
        private List<TreeItem> Package_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.OperationInProgress, OPERATION_WORK);
                CompileTreeViewItem parentItem = parent as CompileTreeViewItem;
                CompilePackageWrapper wrapper = parentItem.Handle as CompilePackageWrapper;
                if (wrapper == null) return children;

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_brWrapper.RepositoryURL);
                List<CompilePackageWrapper> packages = BuildClient.DefaultInstance.GetBuildResultCompilePackages(repo, wrapper.SubCompilePackageIds, new SubProgressMonitor(monitor, 90));
                AddPackages(parentItem, packages, children);
                if (wrapper.SourceWrappers != null)
                {
                    foreach (CompileSourceWrapper source in wrapper.SourceWrappers)
                    {
                        CompileTreeViewItem item = new CompileTreeViewItem(parentItem, source.FileName, source.ErrorCount, source.WarningCount, CompileTreeViewItemType.COMPILE_SOURCE, source);
                        // Each error problem counts as one error and each warning as one warning,
                        // so error problems are always shown and warning problems only with
                        // showWarnings.
                        AddProblems(item, source.ErrorsWrappers, 1, 0);
                        AddProblems(item, source.WarningsWrappers, 0, 1);
                        AddIfShown(parentItem, item, children);
                    }
                }
                // Packages and source files are sorted together; AddPackages sorted only the
                // packages.
                children.Sort(CompareByName);
            }
            finally
            {
                monitor.Done();
            }
            return children;
        }

        /// <summary>
        /// Every package also gets a placeholder, so its own sources and sub-packages are fetched
        /// only when it is expanded.
        /// </summary>
        private void AddPackages(CompileTreeViewItem parentItem, List<CompilePackageWrapper> packages, List<TreeItem> children)
        {
            if (packages == null) return;
            foreach (CompilePackageWrapper package in packages)
            {
                CompileTreeViewItem item = new CompileTreeViewItem(parentItem, package.PackageName, package.ErrorCount, package.WarningCount, CompileTreeViewItemType.COMPILE_PACKAGE, package);
                AddPlaceholder(item, Package_ChildrenProviders);
                AddIfShown(parentItem, item, children);
            }
            children.Sort(CompareByName);
        }

        /// <summary>
        /// The problems of a source file, each as "line : message".
        /// </summary>
        private void AddProblems(CompileTreeViewItem source, List<CompileProblemWrapper> problems, int errorCount, int warningCount)
        {
            if (problems == null) return;
            foreach (CompileProblemWrapper problem in problems)
            {
                CompileTreeViewItem item = new CompileTreeViewItem(source, problem.LineNumber.ToString() + " : " + problem.MessageText, errorCount, warningCount, CompileTreeViewItemType.COMPILE_PROBLEM, problem);
                Add(source, item);
            }
        }

        /// <summary>
        /// Records the item as a known child but leaves showing it to the caller through the list,
        /// which the placeholder provider returns.
        /// </summary>
        private void AddIfShown(CompileTreeViewItem parent, CompileTreeViewItem item, List<TreeItem> children)
        {
            parent.Children.Add(item);
            if (ShouldShowItem(item))
            {
                children.Add(item);
            }
        }

        /// <summary>
        /// Unlike AddIfShown, attaches a shown item to the tree at once; used when nodes are built
        /// directly rather than returned from a fetch.
        /// </summary>
        private void Add(CompileTreeViewItem parent, CompileTreeViewItem item)
        {
            parent.Children.Add(item);
            if (ShouldShowItem(item))
            {
                parent.Add(item);
            }
        }

        private static void AddPlaceholder(CompileTreeViewItem item, PendingChildrenComputer.GetChildrenInBackground method)
        {
            UnresolvedChildrenPlaceholderItem placeholder = new UnresolvedChildrenPlaceholderItem(item);
            placeholder.ChildrenProviders += method;
            item.Add(placeholder);
        }

        /// <summary>
        /// Shows again the known children of the item that the filters let through; an item whose
        /// children are not fetched yet keeps its placeholder.
        /// </summary>
        private void Refilter(CompileTreeViewItem parent)
        {
            // No known children means the node either has none or has not been expanded yet;
            // returning here keeps its placeholder in the tree.
            if (parent.Children.Count == 0)
            {
                return;
            }
            // Clears only the displayed children; Children keeps the full set the filters are
            // applied to.
            parent.Clear();
            List<TreeItem> shown = new List<TreeItem>();
            foreach (CompileTreeViewItem child in parent.Children)
            {
                if (ShouldShowItem(child))
                {
                    shown.Add(child);
                    // Only shown children are recursed into; a hidden subtree is re-filtered once
                    // its parent becomes visible again.
                    Refilter(child);
                }
            }
            shown.Sort(CompareByName);
            foreach (TreeItem item in shown)
            {
                parent.Add(item);
            }
        }

        private static int CompareByName(TreeItem x, TreeItem y)
        {
            // Culture-aware and case-insensitive, so "Core" and "core" sort as equal.
            return String.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
