/*
 * Collects sandbox paths for the selected explorer items, splits them by the share root each path
 * belongs to, and calls the unignore utility once per share root. Paths are built against the
 * sandbox path read at construction, which also feeds the error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.common.wrappers;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Removes the selected sandbox items from the ignore list under their share roots.
    /// </summary>
    public class RemoveFromIgnoreListSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        /// <summary>
        /// Passed as the first argument of every unignore call and used as the base for
        /// GetSandboxItemPath.
        /// </summary>
        string sandbox;
        TreeView parentTreeView;

        public RemoveFromIgnoreListSandboxCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.RemoveFromIgnore) 
        {
            // The sandbox path is captured once, at construction.
            this.sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }




        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object treeObj = e.Parameter;            
            IList<string> paths = new List<string>();

            // Only a CustomTreeView parameter supplies a selection; with any other parameter no
            // unignore call is made.
            if (treeObj is CustomTreeView)
            {
                CustomTreeView view = (CustomTreeView)treeObj;

                List<object> selectedFiles = view.GetSelectedItems();

                foreach (object obj in selectedFiles)
                {
                    // Entries that are not SandboxTreeItems, or whose handle is not a
                    // SandboxItemWrapper, add no path.
                    if (obj is SandboxTreeItem)
                    {
                        SandboxTreeItem item = obj as SandboxTreeItem;
                        object itemHandle = item.Handle;
                        if (itemHandle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = itemHandle as SandboxItemWrapper;
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            paths.Add(path);                            
                        }

                    }
                    
                } 
            
                // The collected paths are grouped by share root and each group is unignored under its own root.
                foreach (IGrouping<string, string> group in paths.GroupBy(path => SandboxUtil.GetShareRoot(path)))
                {
                    // Example: paths A/x, A/y and B/z with share roots A and B give two calls,
                    // (sandbox, A, [A/x, A/y]) then (sandbox, B, [B/z]); GroupBy keeps the order
                    // in which each root first appears. An empty selection makes no call at all.
                    IgnoreUnignoreUtility.Unignore(sandbox, group.Key, group.ToList());
                }
            }
        }

        public override string ActionTitle
        {
            get
            {                
                return SandboxExplorerConstants.REMOVE_FROM_IGNORE_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // Names only the construction-time sandbox root, not the items or share roots
                // involved.
                return String.Format(SandboxExplorerResources.REMOVE_FROM_IGNORE_FAILED_MESSAGE, sandbox);                
            }
        }

    }
}
