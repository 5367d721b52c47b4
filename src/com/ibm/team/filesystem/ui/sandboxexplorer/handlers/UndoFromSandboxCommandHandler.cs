/*
 * Undoes the unresolved changes of the selected sandbox items. PerformExecute keeps only the items
 * whose sync info in SandboxInformatonCache is marked unresolved, and it builds parallel lists of
 * their file ids and paths. It then calls CheckinUndoUtility.Undo once, with a share root taken
 * from the first wrapper item. Unlike the share and disconnect handlers, it runs synchronously,
 * with no OperationRunner or progress dialog.
 */
using System;
using System.Collections.Generic;


using System.IO;

using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.ui.dialogs;

using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;





namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    internal class UndoFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        string sandbox;
        TreeView parentTreeView;
        
        public UndoFromSandboxCommandHandler(TreeView parentUI) : base(parentUI, SandboxExplorerCommands.Undo) 
        {
            // The sandbox path is read from SyncCache once, at construction, and is used both for
            // item paths and as the first argument to Undo.
            this.sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }



        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object treeObj = e.Parameter;            
            // Both lists are filled together, so the id at index i belongs to the path at index i.
            IList<string> ids = new List<string>();
            IList<string> paths = new List<string>();

            if (treeObj is CustomTreeView)
            {
                CustomTreeView view = (CustomTreeView)treeObj;

                List<object> selectedFiles = view.GetSelectedItems();
                SandboxItemWrapper firstWrapper = null;

                foreach (object obj in selectedFiles)
                {
                    if (obj is SandboxTreeItem)
                    {
                        SandboxTreeItem item = obj as SandboxTreeItem;
                        object itemHandle = item.Handle;
                        if (itemHandle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = itemHandle as SandboxItemWrapper;
                            if (firstWrapper == null)
                            {
                                firstWrapper = wrapper;
                            }
                            string fileId = wrapper.FileId;
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            // Items that have no sync info, or whose sync info is not unresolved,
                            // are left out of both lists.
                            SandboxItemSyncInfo syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(path);
                            if (syncInfo != null && syncInfo.Unresolved)
                            {
                                ids.Add(fileId);
                                paths.Add(path);
                            }
                        }
                        
                    }

                }

                // The share root comes from the first selected SandboxTreeItem whose handle is a
                // SandboxItemWrapper, even if that item was filtered out above.
                // When no selected item has a SandboxItemWrapper handle, nothing is undone for
                // any of the selection.
                if (firstWrapper != null)
                {
                    FileSystemInfo file = firstWrapper.Handle;
                    string fullName = file.FullName;
                    // All collected items are undone against this one share root. For example,
                    // unresolved items under two different share roots are both passed with the
                    // first item's root. Undo is called even when both lists are empty, such as
                    // when no selected item is unresolved.
                    string shareRoot = SandboxUtil.GetShareRoot(fullName);
                    CheckinUndoUtility.Undo(sandbox, shareRoot, paths, ids);
                }          

            }
        }

        public override string ActionTitle
        {
            get
            {
                return "UndoSandboxItem";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The message carries no details of the selection; only the common message text is
                // returned.
                return String.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE);                
            }
        }

    }
}
