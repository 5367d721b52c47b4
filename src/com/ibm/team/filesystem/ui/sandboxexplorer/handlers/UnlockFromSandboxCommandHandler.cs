/*
 * Follows the same pattern as the lock handler: the current multi-selection becomes a list of
 * sandbox paths that goes to the unlock utility in one direct call, with no progress dialog or
 * completion callback. Unlike the lock handler, its error message carries no sandbox or item
 * details.
 */
using System;
using System.Collections.Generic;



using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.ui.dialogs;

using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;





namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Unlocks every selected sandbox item, without regard to share root or sync state.
    /// </summary>
    internal class UnlockFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        /// <summary>
        /// Base for every item path built in PerformExecute; a sandbox loaded after construction is
        /// not picked up.
        /// </summary>
        string sandbox;
        TreeView parentTreeView;
        
        public UnlockFromSandboxCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.Unlock) 
        {
            // The sandbox path is captured once, at construction.
            this.sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }



        /// <summary>
        /// The selection comes from the CustomTreeView passed as the command parameter, not from
        /// the TreeView stored here; any other parameter makes the call do nothing.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object treeObj = e.Parameter;            
            IList<string> paths = new List<string>();

            if (treeObj is CustomTreeView)
            {
                CustomTreeView view = (CustomTreeView)treeObj;

                List<object> selectedFiles = view.GetSelectedItems();

                // Only SandboxTreeItems with a SandboxItemWrapper handle contribute a path; an
                // empty list is still passed on to the unlock call.
                foreach (object obj in selectedFiles)
                {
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
                
                // Paths are passed in selection order, with no grouping by share root and no check
                // of lock or sync state.
                LockUnlockUtility.UnlockResources(paths);
            }
        }

        public override string ActionTitle
        {
            get
            {
                // A fixed action title string, not taken from the shared constants or resources.
                return "UnlockSandboxItem";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // No arguments are formatted in, so the message names neither the sandbox nor any
                // selected item.
                return String.Format(SandboxExplorerResources.UNLOCK_FAILED_MESSAGE);                
            }
        }

    }
}
