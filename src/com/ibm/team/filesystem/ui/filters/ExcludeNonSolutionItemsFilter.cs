using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.uiutil;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using System;
using System.IO;

namespace com.ibm.team.filesystem.ui.filters
{
    /// <summary>
    /// The solution-items filter of the pending changes view: hides local changes of files that
    /// are not items of the open solution.
    /// </summary>
    class ExcludeNonSolutionItemsFilter : IPCFilterInterface
    {
        public ExcludeNonSolutionItemsFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }
        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            FilterItem.CompareItem -= FilterItem_CompareItem;
            FilterItem.ClearFilter(SubFilterType.SOLUTION_ITEMS);

            if (e.baseType == BaseFilterType.PREDEFINED && (e.subType & SubFilterType.SOLUTION_ITEMS) == SubFilterType.SOLUTION_ITEMS)
            {
                FilterItem.CompareItem += FilterItem_CompareItem;
                FilterItem.SetFilter(SubFilterType.SOLUTION_ITEMS);
            }
        }
        public void FilterItem_CompareItem(object sender, EventArgs e)
        {
            // Only local changes carry a file path; without an open solution nothing is matched.
            LocalChangeSyncDTO localChange = sender as LocalChangeSyncDTO;
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (localChange == null || string.IsNullOrEmpty(localChange.Path) || dte == null || dte.Solution == null || !dte.Solution.IsOpen)
            {
                return;
            }
            string fullPath = Path.IsPathRooted(localChange.Path) || localChange.SandboxPath == null
                ? localChange.Path : Path.Combine(localChange.SandboxPath, localChange.Path.TrimStart('/', '\\'));
            if (dte.Solution.FindProjectItem(fullPath) == null)
            {
                FilterItem.SetItemMatched();
            }
        }
    }
}
