/*
 * Runs the remove-component command for the simple workspace tree. A helper first runs pre-checks
 * on the whole selection. It can abort the command or, when all files are locked, delete the
 * components it reports and finish. Otherwise each selected component is classified by its parent
 * workspace into two groups, with change counts kept in inherited fields. After the user accepts
 * the chained confirmations, one group is deleted directly and the other is unloaded from the
 * current sandbox and then deleted.
 */
namespace com.ibm.team.scm.ui.handlers
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Runtime.CompilerServices;

    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.util;

    public class SimpleRemoveComponentCommandHandler : RemoveComponentFunctions
    {
        /// <summary>
        /// Passes the tree to the base class and swaps in the simple-UI text for the base class's
        /// loaded-component message.
        /// </summary>
        public SimpleRemoveComponentCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            RemoveLoadedComponentMessage = com.ibm.team.scm.ui.resources.SCMUILibraryResources.SimpleRemoveLoadedComponentMessage;
        }

        //  Cannot execute if the treeview's SelectedItem is not a component
        public void CmdCanExecute_DeleteComponent(object sender, CanExecuteRoutedEventArgs e)
        {
            Object p = e.Parameter;
            // Unlike the workspace handler, a parameter that is not a TreeView leaves the command
            // enabled. Only a TreeView whose selected item is empty or not a component disables
            // it.
            if (p is TreeView)
            {
                TreeView tv = (TreeView)p;
                TreeItem item = (TreeItem)tv.SelectedItem;
                if (item == null || !(item.Handle is ComponentWorkingCopy))
                {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
            return;

        }


        public void CmdExecuted_DeleteComponent(object sender, ExecutedRoutedEventArgs e)
        {
            Object p = e.Parameter;
            bool allDeletable = true;
            // A parameter that is not a CustomTreeView skips all work but still marks the event
            // handled.
            if (p is CustomTreeView)
            {
                CustomTreeView tv = (CustomTreeView)p;

                List<object> selectedItems = tv.GetSelectedItems();
                List<ComponentWorkingCopy> focusedComponents = new List<ComponentWorkingCopy>();

                List<bool> unloadComponent = new List<bool>();
                List<bool> hasOutgoingChanges = new List<bool>();
                List<bool> hasUnResolvedChanges = new List<bool>();

                DeleteComponentHelper deleteComponentHelper = new DeleteComponentHelper(this.parent);
                bool allFilesLocked;
                List<ComponentWorkingCopy> focusedUnloadedComponents;
                // The pre-checks run before any classification. A false result returns without
                // setting e.Handled.
                bool runPreChecksResult = deleteComponentHelper.RunPreChecks(selectedItems, out allFilesLocked, out focusedUnloadedComponents);
                if (!runPreChecksResult)
                {
                    return;
                }
                // When all files are locked, the helper's list of components goes straight to
                // DeleteAllComponents with no confirmation prompts from this method.
                if (allFilesLocked)
                {
                    this.DeleteAllComponents(focusedUnloadedComponents);
                    return;
                }
                //handle items
                focusedComponents.Clear();
                // Reset here so the totals reflect only this run when the confirmation prompts
                // below read them.
                this.numberOfComponentsOutgoingChanges = 0;
                this.numberOfComponentsPendingChanges = 0;

                foreach (object item in selectedItems)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem sti = item as ScmTreeItem;
                        ComponentWorkingCopy cid = sti.Handle as ComponentWorkingCopy;
                        if (cid != null)
                        {
                            focusedComponents.Add(cid);
                            // The load check runs only when the component's parent tree item holds
                            // a WorkspaceWorkingCopy. Otherwise unload stays true and no change
                            // checks run.
                            TreeItem cur_ti = sti.Parent;

                            bool unload = true;
                            bool hasOutgoing = false;
                            var hasUnresolvedChange = false;
                            if (cur_ti.Handle is WorkspaceWorkingCopy)
                            {
                                // unload is the negation of NeedToUnloadComponent. A false value
                                // marks a component that needs unloading, triggers the change
                                // checks and clears allDeletable.
                                unload = !NeedToUnloadComponent((WorkspaceWorkingCopy)cur_ti.Handle, cid);
                                if (!unload)
                                {
                                    //Stop the unload action if there are pending changes
                                    hasOutgoing = CheckLoadedComponentChangesUtility.HasOutgoingChanges(cid);
                                    if (hasOutgoing)
                                    {
                                        // These counters are fields reset before this loop, so they
                                        // carry this run's totals into the confirmation prompts
                                        // below.
                                        this.numberOfComponentsOutgoingChanges++;
                                    }

                                    hasUnresolvedChange = CheckLoadedComponentChangesUtility.HasUnresolvedChanges(cid);
                                    if (hasUnresolvedChange)
                                    {
                                        this.numberOfComponentsPendingChanges++;
                                    }
                                }
                            }
                            // Appended for every component so that unloadComponent[i] stays
                            // aligned with focusedComponents[i], which the split below depends on.
                            unloadComponent.Add(unload);
                            hasOutgoingChanges.Add(hasOutgoing);
                            hasUnResolvedChanges.Add(hasUnresolvedChange);

                            if (!unload)
                            {
                                allDeletable = false;
                            }
                        }
                    }
                }

                MessageBoxResult mbrt;
                String s;
                Boolean remove = false;

                numberOfSelectedComponents = focusedComponents.Count;
                // Returns without setting e.Handled when no selected item is a component.
                if (numberOfSelectedComponents == 0)
                {
                    return;
                }

                if (allDeletable)
                {
                    // The prompt text is built from the tree by CreateComponentRemoveMessage
                    // rather than picked here by count.
                    s = CreateComponentRemoveMessage(tv);
                    mbrt = MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE, s, MessageBoxResult.Cancel);
                    if (mbrt == MessageBoxResult.OK)
                    {
                        remove = true;
                    }
                }
                else
                {
                    remove = ConfirmUnloadAndDeleteComponent(tv);
                }

                // Unresolved changes are confirmed before outgoing changes, and a refusal at
                // either prompt cancels everything.
                if (remove && this.numberOfComponentsPendingChanges > 0)
                {
                    remove = ConfirmLoseUnresolvedChanges();
                }
                if (remove && this.numberOfComponentsOutgoingChanges > 0)
                {
                    remove = ConfirmLoseOutgoingChanges();
                }

                if (remove)
                {
                    // i walks focusedComponents in step with unloadComponent. With flags [true,
                    // false, true], the first and third components go to foundLoaded and are
                    // deleted together, and the second goes to foundUnloaded.
                    int i = 0;
                    String loadedComponentRootPath = FilesystemClient.DefaultInstance.CurrentSandbox;

                    List<ComponentWorkingCopy> foundLoaded = new List<ComponentWorkingCopy>();
                    List<ComponentWorkingCopy> foundUnloaded = new List<ComponentWorkingCopy>();

                    foreach (ComponentWorkingCopy cid in focusedComponents)
                    {
                        if (unloadComponent[i])
                        {
                            foundLoaded.Add(cid);
                        }
                        else
                        {
                            foundUnloaded.Add(cid);
                        }
                        i++;
                    }

                    DeleteAllComponents(foundLoaded);

                    foreach (ComponentWorkingCopy cid in foundUnloaded)
                    {
                        // Each component in foundUnloaded is passed, together with the current
                        // sandbox path, to UnloadAndDeleteComponent one at a time.
                        UnloadAndDeleteComponent(loadedComponentRootPath, cid);
                    } 
                }

            }

            e.Handled = true;
        }
    }
}
