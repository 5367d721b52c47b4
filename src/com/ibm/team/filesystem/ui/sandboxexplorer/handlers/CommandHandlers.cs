/*
 * Implements the WPF command handlers behind the sandbox explorer tree's actions: accept, deliver,
 * check in, ignore, compare, delete, properties and related-artifact links. Most handlers read the
 * selection from the CustomTreeView passed as the command parameter. The compare handlers read the
 * TreeView's SelectedItem instead. Each handler turns every SandboxItemWrapper it finds into a
 * path, resolving items under a symlinked parent to their canonical location, and passes the paths
 * to a utility, another handler or an event mediator. Every handler also overrides ActionTitle and
 * ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.util;
using System.IO;
using com.ibm.team.foundation.core.io;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Base for every handler here; adds two helpers that map a sandbox tree item to a filesystem
    /// location, resolving items that sit beneath a symlinked parent.
    /// </summary>
    public abstract class SandboxAbstractCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        protected SandboxAbstractCommandHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command) { }

        /// <summary>
        /// Returns the path the sandbox operations should use: for an item with a symlinked parent,
        /// SandboxItemUtil's canonical path for the given sandbox; otherwise the full name of the
        /// item's own FileSystemInfo handle.
        /// </summary>
        protected string GetSandboxItemPath(SandboxItemWrapper wrapper, string sandbox)
        {

            if (wrapper.HasSymlinkParent)
            {
                return SandboxItemUtil.GetCanonicalPath(wrapper, sandbox);
            }
            return wrapper.Handle.FullName;
        }

        /// <summary>
        /// Returns a FileSystemInfo for the item's real location. The wrapper's own handle comes
        /// back instead when there is no symlinked parent, when the canonical path equals the
        /// handle's path under ResilientPath.Equals, when the handle's path is neither an existing
        /// directory nor an existing file, or when any step throws.
        /// </summary>
        protected FileSystemInfo GetFileSystemInfoWrapperForRealPath(SandboxItemWrapper wrapper, string sandbox)
        {
            // if we enabled symlinks, then we should use the "untranslated" path when removing the item from the sandbox
            if (wrapper.HasSymlinkParent)
            {
                try
                {
                    String realPath = GetSandboxItemPath(wrapper, sandbox);
                    if (!ResilientPath.Equals(wrapper.Handle.FullName, realPath))
                    {
                        // The kind of object is chosen by probing the handle's own path, not the
                        // real path: a directory there yields a DirectoryInfo for the real path, a
                        // file yields a FileInfo.
                        if (Directory.Exists(wrapper.Handle.FullName))
                        {
                            return new DirectoryInfo(realPath);
                        }
                        if (File.Exists(wrapper.Handle.FullName))
                        {
                            return new FileInfo(realPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only traced at Info level and swallowed, so the caller
                    // silently gets the untranslated handle.
                    RTCTrace.Msg(TraceLevel.Info, "GetFileSystemInfoForSandboxItemRealPath: Failed to get File system Info. " + ex);
                }
            }
            return wrapper.Handle;
        }
    }

    /// <summary>
    /// Accepts changes for the selected sandbox items by filling AcceptParameters and running a new
    /// AcceptVersionablesHandler.
    /// </summary>
    internal class AcceptFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;

        public AcceptFromSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.Accept)
        {
            // The copy file area is read once here, and the handler keeps the value it saw at
            // construction; the other handlers below do the same.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            Object obj = e.Parameter;
            // Only a CustomTreeView parameter is acted on; any other parameter makes the command
            // do nothing.
            if (obj is CustomTreeView)
            {

                CustomTreeView treeView = (CustomTreeView)obj;

                IList<Object> selectedItems = treeView.GetSelectedItems();
                AcceptParameters accParams = new AcceptParameters();

                accParams.versionables = new List<string>();
                // Selected entries that are not SandboxTreeItems, or whose handle is not a
                // SandboxItemWrapper, are skipped, so the list can be shorter than the selection;
                // the kept paths stay in selection order.
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String path = GetSandboxItemPath(wrapper, sandbox);
                            accParams.versionables.Add(path);
                        }
                    }
                }
                // The share root is taken from the first collected path and applies to the whole
                // request.
                accParams.shareDir = SandboxUtil.GetShareRoot(accParams.versionables[0]);
                accParams.acceptScmPrefs = new AcceptScmPreferences(true, AcceptScmPreferences.PendingChangesOption.KEEP_PENDING_CHANGES);
                accParams.sandbox = sandbox;

                // The work is delegated to the shared AcceptVersionablesHandler, invoked
                // explicitly with this command's sender.
                new com.ibm.team.filesystem.ui.handlers.AcceptVersionablesHandler(accParams).ExecuteCommandExplicitly(sender);
            }
        }

        public override String ActionTitle
        {
            get { return ScmUILibraryCommonMessages.ACCEPT_TITLE; }
        }

        protected override String ErrorMessage
        {
            get { return String.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }
    }


    /// <summary>
    /// Shared base for the related-artifact handlers: it enables the command only when exactly one
    /// sandbox item is selected, and it resolves that item's path.
    /// </summary>
    internal class RelatedArtifactsLinkedToFileSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        /** Path to the sandbox containing the file. */
        protected String sandboxPath;

        protected TreeView parentTreeView;

        public RelatedArtifactsLinkedToFileSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            sandboxPath = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        /// <summary>
        /// For example, two selected items, or one item whose handle is not a SandboxItemWrapper,
        /// make GetSandboxItemWrapper return null, so this returns false.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (GetSandboxItemWrapper(args.Parameter) != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the wrapper of the single selected SandboxTreeItem, or null when the parameter
        /// is not a CustomTreeView, when the selection count is not exactly one, or when the handle
        /// is of another type.
        /// </summary>
        protected SandboxItemWrapper GetSandboxItemWrapper(Object parameter)
        {
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                IList<Object> selectedItems = treeView.GetSelectedItems();
                if (selectedItems.Count == 1 && selectedItems[0] is SandboxTreeItem)
                {
                    SandboxTreeItem curTreeItem = selectedItems[0] as SandboxTreeItem;
                    Object handle = curTreeItem.Handle;

                    if (handle is SandboxItemWrapper)
                    {
                        SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                        return wrapper;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing here; the two subclasses below override it with their own action.
        /// </summary>
        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// Resolves the path the same way as GetSandboxItemPath, using the sandbox path captured in
        /// the constructor.
        /// </summary>
        protected String GetFilePath(SandboxItemWrapper wrapper)
        {
            if (wrapper.HasSymlinkParent)
            {
                return SandboxItemUtil.GetCanonicalPath(wrapper, sandboxPath);
            }
            else return wrapper.Handle.FullName;
        }

        /// <summary>
        /// Empty here; each subclass supplies its own title and error text.
        /// </summary>
        public override String ActionTitle
        {
            get { return ""; }
        }

        protected override String ErrorMessage
        {
            get { return ""; }
        }
    }

    /// <summary>
    /// Delivers the selected sandbox items through DeliverFilesUtility, with a callback that lets
    /// the user pick change sets in a dialog.
    /// </summary>
    internal class DeliverFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;
        public DeliverFromSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.Deliver)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            Object obj = e.Parameter;
            IList<string> paths = new List<string>();
            if (obj is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)obj;

                IList<Object> selectedItems = treeView.GetSelectedItems();

                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String path = GetSandboxItemPath(wrapper, sandbox);
                            paths.Add(path);
                        }
                    }
                }
                // As with accept, the share root of the first path is used for all the paths.
                String shareDir = SandboxUtil.GetShareRoot(paths[0]);
                DeliverScmPreferences prefs = new DeliverScmPreferences(true, DeliverScmPreferences.PendingChangesOption.KEEP_PENDING_CHANGES);
                //Adding a callback to call pickerDialog
                prefs.PickChangeSetsCallback = delegate(com.ibm.team.scm.ui.util.DeliverData deliverData)
                {
                    // The dialog is shown modally; any result other than true, whether false or
                    // null, makes the callback return null. Otherwise it returns the change sets
                    // the user picked.
                    DeliverChangeSetDialog pickerDialog = new DeliverChangeSetDialog(deliverData);
                    if (WPFUtil.ShowModalDialog(pickerDialog) != true)
                        return null;
                    else
                        return pickerDialog.PickedChangeSets;
                };
                // The sandbox, the share root, all collected paths as an array and the preferences
                // carrying the callback go to DeliverFilesUtility in a single call.
                DeliverFilesUtility.Deliver(sandbox, shareDir, paths.ToArray(), prefs);
            }
        }

        public override String ActionTitle
        {
            get { return ScmUILibraryCommonMessages.DELIVER_TITLE; }
        }

        protected override String ErrorMessage
        {
            get { return String.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }
    }

    /** Adds new Related Artifacts linked to a file */
    internal class AddRelatedArtifactsToFileSandboxCommandHandler : RelatedArtifactsLinkedToFileSandboxCommandHandler
    {
        /// <summary>
        /// Binds the AddRelatedArtifactsToFile command; the title and error text come from the
        /// explorer constants and resources.
        /// </summary>
        public AddRelatedArtifactsToFileSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.AddRelatedArtifactsToFile)
        {
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is read again at execute time. The wrapper is non-null only when
            // exactly one sandbox item is selected, which is the same test EvaluateCanExecute
            // uses.
            SandboxItemWrapper wrapper = GetSandboxItemWrapper(e.Parameter);
            String path = GetFilePath(wrapper);
            // Hands the repository, the context item id, the resolved file path, the sandbox and
            // the tree's Dispatcher to the shared scm handler.
            com.ibm.team.scm.ui.handlers.RelatedArtifactsLinkedToFileCommandHandler.AddRelatedArtifactsToFile(wrapper.Repository, wrapper.ContextItemId, path, sandboxPath, parentTreeView.Dispatcher);
        }

        public override String ActionTitle
        {
            get { return SandboxExplorerConstants.ADD_RELATED_ARTIFACTS_TO_FILE_ACTION; }
        }

        protected override String ErrorMessage
        {
            get { return SandboxExplorerResources.AddRelatedArtifactsToFileFailed; }
        }
    }

    /** Open or remove Related Artifacts linked to a file */
    internal class OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler : RelatedArtifactsLinkedToFileSandboxCommandHandler
    {
        /// <summary>
        /// Chooses between the remove and open variants. It is fixed at construction and selects
        /// the command, ActionTitle, ErrorMessage and the flag passed to the shared call.
        /// </summary>
        private bool remove;
        public OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(TreeView parentUI, bool remove)
            : base(parentUI, remove ? SandboxExplorerCommands.RemoveRelatedArtifactsLinkedToFile : SandboxExplorerCommands.OpenRelatedArtifactsLinkedToFile)
        {
            this.remove = remove;
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            SandboxItemWrapper wrapper = GetSandboxItemWrapper(e.Parameter);
            String path = GetFilePath(wrapper);
            // One shared method serves both variants; the remove flag tells it which to do, and
            // the wrapper has the same single-selection precondition as in the add handler.
            com.ibm.team.scm.ui.handlers.RelatedArtifactsLinkedToFileCommandHandler.OpenOrRemoveRelatedArtifactsLinkedToFile(wrapper.Repository, wrapper.ContextItemId, path, sandboxPath, remove, parentTreeView.Dispatcher);
        }

        public override String ActionTitle
        {
            get { return remove ? SandboxExplorerConstants.REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION : SandboxExplorerConstants.OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION; }
        }

        protected override String ErrorMessage
        {
            get { return remove ? SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFileFailed : SandboxExplorerResources.OpenRelatedArtifactsLinkedToFileFailed; }
        }
    }

    /// <summary>
    /// Checks in the selected sandbox items through CheckinUndoUtility, using the same selection
    /// walk as accept and deliver.
    /// </summary>
    internal class CheckInFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;

        public CheckInFromSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.CheckIn)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            Object obj = e.Parameter;
            IList<string> paths = new List<string>();
            if (obj is CustomTreeView)
            {

                CustomTreeView treeView = (CustomTreeView)obj;
                IList<Object> selectedItems = treeView.GetSelectedItems();

                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String path = GetSandboxItemPath(wrapper, sandbox);
                            paths.Add(path);
                        }
                    }
                }
                // The share root again comes from the first collected path and applies to every
                // path passed to the check-in.
                string shareDir = SandboxUtil.GetShareRoot(paths[0]);
                CheckinUndoUtility.CheckIn(sandbox, shareDir, paths.ToArray(), false, (string)null);
            }
        }

        public override String ActionTitle
        {
            get { return "CheckInSandboxItem"; }
        }

        protected override String ErrorMessage
        {
            get { return String.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }
    }

    /// <summary>
    /// Adds the selected sandbox items to the ignore list; unlike the other handlers it is public.
    /// </summary>
    public class AddToIgnoreListSandboxCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;

        public AddToIgnoreListSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.AddToIgnore)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            Object obj = e.Parameter;
            System.Collections.Generic.List<System.String> paths = new List<System.String>();
            if (obj is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)obj;
                IList<Object> selectedItems = treeView.GetSelectedItems();

                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            paths.Add(path);
                        }
                    }
                }
                // The paths are grouped by share root and each group is ignored under its own root.
                foreach (IGrouping<String, String> group in paths.GroupBy(path => SandboxUtil.GetShareRoot(path)))
                {
                    // For example, if the first two paths have share root R1 and the third has R2,
                    // Ignore is called twice: once for R1 with two paths and once for R2 with one.
                    IgnoreUnignoreUtility.Ignore(sandbox, group.Key, group.ToList());
                }

            }
        }

        public override String ActionTitle
        {
            get { return SandboxExplorerConstants.ADD_TO_IGNORE_ACTION; }
        }

        protected override String ErrorMessage
        {
            // The error text has the captured sandbox path formatted into it.
            get { return String.Format(SandboxExplorerResources.ADD_TO_IGNORE_FAILED_MESSAGE, sandbox); }
        }
    }

    /// <summary>
    /// Base for the two compare handlers; it holds the tree and the sandbox and exposes the
    /// selected item's resolved path.
    /// </summary>
    internal abstract class CompareWithSandboxICommandHandler : SandboxAbstractCommandHandler
    {
        private String sandbox;
        private TreeView parent;


        /// <summary>
        /// The item to compare is taken from the tree's selection each time it is read, so an
        /// empty selection or a later change of the selection is seen.
        /// </summary>
        public CompareWithSandboxICommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            parent = parentUI;
            sandbox = SyncCache.Instance.GetCopyFileArea();
        }

        /// <summary>
        /// Uses the TreeView's SelectedItem rather than a CustomTreeView parameter, so only the one
        /// item WPF reports as selected is compared.
        /// </summary>
        protected String fileOrFolderFullName
        {
            get
            {
                TreeItem selected = parent.SelectedItem as TreeItem;
                SandboxItemWrapper wrapper = selected != null ? selected.Handle as SandboxItemWrapper : null;
                // This is null when nothing is selected or the selected handle is not a sandbox
                // item. The compare handlers check for null and then do nothing.
                return wrapper != null ? GetSandboxItemPath(wrapper, sandbox) : null;
            }
        }

    }

    /// <summary>
    /// Runs CompareWithUtility.Compare on the selected item's resolved path.
    /// </summary>
    internal class CompareWithPreviousInSandboxICommandHandler : CompareWithSandboxICommandHandler
    {


        public CompareWithPreviousInSandboxICommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.CompareWithPrevious)
        {
        }

        public override String ActionTitle
        {
            get { return "CompareWithPreviousSandboxItem"; }
        }

        protected override String ErrorMessage
        {
            get { return CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE; }
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            // The property is read once, so the null check and the call use the same path even if
            // the selection changes in between.
            String path = fileOrFolderFullName;
            if (path != null)
            {
                CompareWithUtility.Compare(path);
            }
        }
    }


    /// <summary>
    /// Runs CompareWithUtility.CompareWithRemote on the selected item's resolved path.
    /// </summary>
    internal class CompareWithRemoteSandboxICommandHandler : CompareWithSandboxICommandHandler
    {


        public CompareWithRemoteSandboxICommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.CompareWithRemote)
        {
        }

        public override String ActionTitle
        {
            get { return "CompareWithRemoteSandboxItem"; }
        }

        protected override String ErrorMessage
        {
            get { return CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE; }
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            String path = fileOrFolderFullName;
            if (path != null)
            {
                CompareWithUtility.CompareWithRemote(path);
            }
        }
    }

    /// <summary>
    /// Deletes the selected sandbox items after a confirmation, passing their real locations to
    /// DeleteFromSandboxUtility.
    /// </summary>
    internal class DeleteFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;

        public DeleteFromSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.DeleteFromSandbox)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog defaults to No. Only a No result returns here; any other result goes on
            // to delete.
            var result = MessageDialog.YesNo(this.parentTreeView, SandboxExplorerResources.DELETE_QUESTION_TITLE, SandboxExplorerResources.DELETE_QUESTION, MessageBoxResult.No);

            if (result.Equals(MessageBoxResult.No))
            {
                return;
            }

            Object obj = e.Parameter;
            List<FileSystemInfo> paths = new List<FileSystemInfo>();
            if (obj is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)obj;

                IList<Object> selectedItems = treeView.GetSelectedItems();

                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            // Items under a symlinked parent are deleted at their real location
                            // rather than at the translated path shown in the tree.
                            FileSystemInfo fsi = GetFileSystemInfoWrapperForRealPath(handle as SandboxItemWrapper, sandbox);
                            // Each item is merged in so that the list never holds both a folder
                            // and something inside it.
                            AddPathToDeleteList(ref paths, fsi);
                        }
                    }
                }
                // The pruned list goes to DeleteFromSandboxUtility together with the base class's
                // ParentControl and the sandbox.
                DeleteFromSandboxUtility.DeleteFromSandbox(base.ParentControl, sandbox, paths);
            }
        }

        // adds the path unless a parent of it is already listed;
        // listed items nested under the path are replaced by it.
        private void AddPathToDeleteList(ref List<FileSystemInfo> deleteList, FileSystemInfo path)
        {
            // Rebuilds the list in tempDeleteList, then copies it back into the caller's list. For
            // example, with [C:\s\a\x.txt, C:\s\b], adding C:\s\a puts C:\s\a in the place of
            // x.txt and keeps C:\s\b. A later C:\s\b\y.txt is covered by C:\s\b, so nothing
            // changes. A duplicate counts as nested in itself, so it is stored once.
            Int32 i = 0;
            Boolean added = false;
            List<FileSystemInfo> tempDeleteList = new List<FileSystemInfo>();
            foreach (FileSystemInfo fileSystemInfo in deleteList)
            {
                // The listed entry is the new path or lies under it, so it is dropped; the new
                // path takes the place of the first such entry only.
                if (IsSameOrNested(fileSystemInfo.FullName, path.FullName))
                {
                    if (!added)
                    {
                        added = true;
                        tempDeleteList.Add(path);
                    }
                    // dont add oldItem since it will be covered by its parent item. 
                }
                else if (!IsSameOrNested(path.FullName, fileSystemInfo.FullName))
                {
                    // Neither path contains the other, so the entry stays.
                    tempDeleteList.Add(fileSystemInfo);
                }
                else
                {
                    // The new path lies under an entry that is already listed, so the entry stays
                    // and the new path is not added.
                    tempDeleteList.Add(fileSystemInfo);
                    added = true;
                }
                i++;
            }
            // Reached when no listed entry was related to the path, so the path is appended at the
            // end.
            if (!added)
            {
                tempDeleteList.Add(path);
            }
            deleteList.Clear();
            deleteList.AddRange(tempDeleteList);
        }

        /// <summary>
        /// Tests whether item equals parent or lies beneath it, ignoring case and trailing
        /// separators. For example, item C:\S\a\ with parent c:\s gives c:\s\a, which starts with
        /// c:\s\, so the result is true. Item c:\s\ab with parent c:\s\a is false, because a
        /// separator is appended to the parent before the prefix test.
        /// </summary>
        private static bool IsSameOrNested(String item, String parent)
        {
            String itemLower = item.ToLower().TrimEnd(Path.DirectorySeparatorChar);
            String parentLower = parent.ToLower().TrimEnd(Path.DirectorySeparatorChar);
            return itemLower == parentLower || itemLower.StartsWith(parentLower + Path.DirectorySeparatorChar);
        }

        public override String ActionTitle
        {
            get { return "DeleteFromSandbox"; }
        }

        protected override String ErrorMessage
        {
            get { return String.Format(SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_MESSAGE, sandbox); }
        }
    }


    /// <summary>
    /// Collects the resolved paths of the selected sandbox items and raises the Jazz properties
    /// event on the default SandboxExplorerEventMediator.
    /// </summary>
    internal class JazzPropertiesCommandHandler : SandboxAbstractCommandHandler
    {

        private String sandbox;
        private TreeView parentTreeView;

        public JazzPropertiesCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.JazzProperties)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        override
        protected void PerformExecute(Object sender, ExecutedRoutedEventArgs e)
        {
            Object obj = e.Parameter;
            if (obj is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)obj;
                IList<Object> selectedItems = treeView.GetSelectedItems();
                IList<String> curPaths = new List<String>();
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    Object cur = selectedItems.ElementAt(i);
                    if (cur is SandboxTreeItem)
                    {
                        SandboxTreeItem curTreeItem = cur as SandboxTreeItem;
                        Object handle = curTreeItem.Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            FileSystemInfo fsi = wrapper.Handle;
                            String path = GetSandboxItemPath(wrapper, sandbox);
                            curPaths.Add(path);
                        }
                    }
                }
                // The event is raised with this handler as sender. This happens even when no
                // selected entry is a sandbox item, in which case the list is empty.
                SandboxExplorerEventMediator.DefaultInstance.OnJazzProperties(this, curPaths);
            }
        }

        public override String ActionTitle
        {
            get { return SandboxExplorerConstants.JAZZ_PROPERTIES_ACTION; }
        }

        protected override String ErrorMessage
        {
            get { return String.Format(SandboxExplorerResources.JAZZ_PROPERTIES_ERROR); }
        }
    }

}
