/*
 * Checks whether the components chosen in a tree can be deleted, and widens the deletion to their
 * subcomponents when the user agrees. RunPreChecks keeps the selected items whose handle is a
 * component and groups them by their workspace or stream owner. For each owner it loads the
 * component hierarchy and expands the selection to subcomponents. It can stop with an error, a
 * no-backup warning or a Yes/No confirmation, and it returns false whenever the user declines. The
 * two private methods build the warning dialog and the confirmation text.
 */
using com.ibm.team.scm.common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;


namespace com.ibm.team.scm.ui.util
{
    public class DeleteComponentHelper
    {
        /// <summary>
        /// Owner of every dialog this class shows. RunPreChecks declares a local named parent, so
        /// it reaches this field through this.parent.
        /// </summary>
        private readonly DependencyObject parent;

        public DeleteComponentHelper(DependencyObject parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// This method verify if it's possible to delete the selected components
        /// </summary>
        /// <param name="selection">List of components to be deleted</param>
        /// <param name="allComponentsToDelete">Return a list with all component that will be deleted. This list have all subcomponents, when user select remove subcomponents</param>
        public bool RunPreChecks(List<object> selection, out bool hasAdditionalSubcomponentsToDelete, out List<ComponentWorkingCopy> allComponentsToDelete) 
        {
            // The selected components, kept in selection order; entry 0 supplies the name used in
            // the confirmation text.
            List<ComponentWorkingCopy> selectedComponentsToBeDeleted = new List<ComponentWorkingCopy>();
            List<ScmTreeItem> componentTreeItems = new List<ScmTreeItem>(selection.Count);
            hasAdditionalSubcomponentsToDelete = false;
            // Stays empty unless the user confirms deleting extra subcomponents, so a true result
            // with an empty list means only the selection is deleted.
            allComponentsToDelete = new List<ComponentWorkingCopy>();

            foreach (Object selectedItem in selection)
            {
                // Items that are not tree items, or whose handle is not a component, are ignored.
                if (selectedItem is ScmTreeItem)
                {
                    ScmTreeItem item = selectedItem as ScmTreeItem;
                    ComponentWorkingCopy workingCopy = item.Handle as ComponentWorkingCopy;
                    if (workingCopy != null)
                    {
                        selectedComponentsToBeDeleted.Add(workingCopy);
                        componentTreeItems.Add(item);
                    }
                }
            }
            
            /* Identify the parent sibling stream and workspace of the selected components */
            Dictionary<ScmTreeItem, List<ComponentWorkingCopy>> parentWorkspaceOrStream = new Dictionary<ScmTreeItem, List<ComponentWorkingCopy>>();
            foreach (ScmTreeItem item in componentTreeItems)
            {
                // A workspace ancestor is preferred over a stream ancestor. Items with neither are
                // left out of every hierarchy check below.
                ScmTreeItem parent = item.FindParentOfType(ScmTreeItemType.WORKSPACE) ?? item.FindParentOfType(ScmTreeItemType.STREAM);
                if (parent != null)
                {
                    if (parentWorkspaceOrStream.ContainsKey(parent))
                    {
                        parentWorkspaceOrStream[parent].Add(item.Handle as ComponentWorkingCopy);
                    }
                    else
                    {
                        parentWorkspaceOrStream.Add(parent, new List<ComponentWorkingCopy>() { item.Handle as ComponentWorkingCopy });
                    }
                }
            }

            /* Get the hierarchy of the selected components */
            List<HierarchicalComponentWorkingCopy> workingCopiesWithFullHierarchy = new List<HierarchicalComponentWorkingCopy>();
            bool selectedComponentHasSubcomponent = false;
            foreach (ScmTreeItem parent in parentWorkspaceOrStream.Keys)
            {
                // A stream owner's hierarchy is loaded through its project area; a workspace
                // owner's hierarchy is loaded directly. If the owner's handle has the wrong type,
                // components stays empty.
                bool parentIsStream = parent.Type == ScmTreeItemType.STREAM;
                ScmTreeItem parentTreeItem = parent;
                List<ComponentWorkingCopy> selectedComponentsToCheck = parentWorkspaceOrStream[parent];
                List<IHierarchicalComponentWorkingCopy> components = new List<IHierarchicalComponentWorkingCopy>();
                if (parentIsStream)
                {
                    StreamWorkingCopy streamWorkingCopy = parentTreeItem.Handle as StreamWorkingCopy;
                    if (streamWorkingCopy != null)
                    {
                        components.AddRange(com.ibm.team.filesystem.client.registry.WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForStream(
                                       streamWorkingCopy.ParentProjectArea, streamWorkingCopy, false, new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor()));
                    }
                }
                else
                {
                    WorkspaceWorkingCopy wsWorkingCopy = parentTreeItem.Handle as WorkspaceWorkingCopy;
                    if (wsWorkingCopy != null)
                    {
                        components.AddRange(com.ibm.team.filesystem.client.registry.WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForWorkspace(
                                       wsWorkingCopy, false, new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor()));
                    }
                }

                // The expansion is based only on this owner's selected components. For example,
                // two selected components, one of them with one subcomponent, expand to a count of
                // 3, which is greater than 2.
                List<HierarchicalComponentWorkingCopy> selectedComponentsToBeDeleteWithHierarchy = RemoveHierarchicalComponentUtil.ExpandSelectionToIncludeSubcomponents(selectedComponentsToCheck);

                /* Remove subcomponent without parent, case remove activity with subcomponent without parent */
                if (selectedComponentsToBeDeleteWithHierarchy.Count > selectedComponentsToCheck.Count)
                {
                    // Set when any owner's expansion grew, which later triggers the no-backup
                    // warning.
                    selectedComponentHasSubcomponent = true;
                    HierarchicalComponentWorkingCopy subcomponentWithoutParent;
                    // Checked against the whole selection across all owners, not only this owner's
                    // group.
                    bool hasSubcomponentBeingDeletedWithoutParent = 
                        RemoveHierarchicalComponentUtil.IsSubcomponentBeingDeletedWithoutParent(selectedComponentsToBeDeleted, selectedComponentsToBeDeleteWithHierarchy, out subcomponentWithoutParent);
                    
                    // An error is shown, and the method fails, only when the offending
                    // subcomponent and its parent are both known.
                    if (hasSubcomponentBeingDeletedWithoutParent && subcomponentWithoutParent != null && subcomponentWithoutParent.Parent != null)
                    {
                        string message = string.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.SubcomponentDeletionWithoutParentMessage, subcomponentWithoutParent.Name, subcomponentWithoutParent.Parent.Name);
                        com.ibm.team.foundation.ui.MessageDialog.Error(this.parent, com.ibm.team.scm.ui.resources.SCMUILibraryResources.CanNoDeleteComponent_Title
                                            , new com.ibm.team.foundation.ui.MessageDetails(message));
                        return false;
                    }

                    // Receives both the owner's full hierarchy and the expanded list, and only the
                    // expanded list is collected afterwards. Owners whose expansion did not grow
                    // add nothing.
                    RemoveHierarchicalComponentUtil.ExcludeSubcomponentsThatCantBeDeleted(components, selectedComponentsToBeDeleteWithHierarchy);
                    workingCopiesWithFullHierarchy.AddRange(selectedComponentsToBeDeleteWithHierarchy);
                }
            }

            /* If alert delete component without creating a backup before */
            if (selectedComponentHasSubcomponent)
            {
                // Declining the warning aborts the check before any confirmation is asked.
                bool showDialog = ShowMessageForComponentRemoveWithoutBackup();
                if (!showDialog)
                {
                    return false;
                }
            }

            /* If it is deleting subcomponents */
            if (workingCopiesWithFullHierarchy.Count > selectedComponentsToBeDeleted.Count)
            {
                // Collects the expanded entries that were not selected directly; these are the
                // extra deletions the user must confirm.
                List<ComponentWorkingCopy> subcomponentsToRemove = new List<ComponentWorkingCopy>();
                foreach (HierarchicalComponentWorkingCopy full in workingCopiesWithFullHierarchy)
                {
                    if (!selectedComponentsToBeDeleted.Contains(full))
                    {
                        subcomponentsToRemove.Add(full);
                    }
                }

                if (subcomponentsToRemove.Count > 0)
                {
                    // The first selected name is used only by the message for a single selection.
                    string componentName = selectedComponentsToBeDeleted[0].Name;
                    string confirmationMessage = CreateConfirmationMessageWithComponentsBeingDeleted(componentName, selectedComponentsToBeDeleted.Count, subcomponentsToRemove);

                    // No is the default button, so closing or cancelling the dialog counts as a
                    // refusal.
                    MessageBoxResult confirmationResult = com.ibm.team.foundation.ui.MessageDialog.YesNo(this.parent, com.ibm.team.scm.ui.resources.SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                                                                                        confirmationMessage,
                                                                                        MessageBoxResult.No);
                    if (confirmationResult == MessageBoxResult.Yes)
                    {
                        // The result list receives the selection and then the confirmed
                        // subcomponents, in that order.
                        selectedComponentsToBeDeleted.AddRange(subcomponentsToRemove);
                        hasAdditionalSubcomponentsToDelete = true;
                        allComponentsToDelete.AddRange(selectedComponentsToBeDeleted);
                    }
                    // Cancel button or close window was pressed
                    else
                    {
                        return false;
                    }
                }
            }

            // allComponentsToDelete is a separate list, so clearing the local selection does not
            // empty the result.
            selectedComponentsToBeDeleted.Clear();
            return true;
        }

        /// <summary>
        /// Returns true only when the user presses Yes; No is also the default here.
        /// </summary>
        private bool ShowMessageForComponentRemoveWithoutBackup()
        {
            com.ibm.team.foundation.ui.dialogs.BasicMessageDialog dialog = new com.ibm.team.foundation.ui.dialogs.BasicMessageDialog(
                this.parent, 
                com.ibm.team.scm.ui.resources.SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle,               
				com.ibm.team.scm.ui.resources.SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogMessagePlural,
                SystemIcons.Warning,
                com.ibm.team.foundation.ui.dialogs.BasicMessageDialog.Yes_No, 
                MessageBoxResult.No);

            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            return dialog.Result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Create a message to display on the confirmation dialog
        /// </summary>
        /// <param name="componentName">Component name to be deleted</param>
        /// <param name="countOfSelectedComponents">Total count of component selected to be deleted</param>
        /// <param name="subcomponentsToRemove">List of subcomponents to remove</param>
        private string CreateConfirmationMessageWithComponentsBeingDeleted(string componentName, int countOfSelectedComponents, List<ComponentWorkingCopy> subcomponentsToRemove)
        {
            StringBuilder builder = new StringBuilder();

            // With one component selected, one subcomponent gives a message naming both, and
            // several give a message with their count. With several components selected, the
            // message gives only the selected count.
            if (countOfSelectedComponents == 1)
            {
                if (subcomponentsToRemove.Count == 1)
                {
                    string subcomponentName = subcomponentsToRemove[0].Name;
                    builder.AppendLine(string.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1, componentName, subcomponentName));
                }
                else if (subcomponentsToRemove.Count > 1)
                {
                    builder.AppendLine(string.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2, subcomponentsToRemove.Count));
                }
            }
            else
            {
                builder.AppendLine(string.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3, countOfSelectedComponents));
            }

            // A blank line is added after non-empty text; with one selection and no subcomponents
            // the result is an empty string.
            if (builder.Length > 0)
            {
                builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
