/*
 * Offers a single Discard item when the selection consists only of change sets. Each change set
 * that qualifies must share the first selected element's repository and workspace, and must belong
 * to a workspace rather than a stream. CreateMenuItems collects the qualifying change-set ids into
 * an array and passes it, with the repository URL and workspace id, to a DiscardChangeSetHandler.
 * That handler's command and binding become the item's.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class DiscardChangeSetMenuContribution : MenuContribution
    {
        /// <summary>
        /// This field is set by the constructor; a component change-set menu uses the default
        /// instance for that call only.
        /// </summary>
        private FilesystemOperationContextManager contextManager;
        public DiscardChangeSetMenuContribution(FilesystemOperationContextManager contextManager)
        {
            this.contextManager = contextManager;
        }

        /// <summary>
        /// Adds nothing for an empty or mixed selection, or when any qualifying change set breaks
        /// the repository, workspace or stream rule. Change sets that don't qualify are skipped and
        /// do not block the item.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements == null || selection.SelectedElements.Length == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            ChangeSetWrapper sampleChangeSet = (ChangeSetWrapper)selection.SelectedElements[0];
            String repoURL = sampleChangeSet.RepositoryURL;
            String workspaceId = sampleChangeSet.WorkspaceId;
            String[] handles = new String[selection.Count];
            int index = 0;
        
            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            foreach (ChangeSetWrapper changeSet in selection.SelectedElements)
            {
                // A change set qualifies if it is an outgoing root, or if it is incoming or in the
                // component change-set view and also carries the operation context. Example: an
                // incoming change set without that context is skipped, while an outgoing root
                // always goes on to the checks below.
                if ((changeSet.ViewHint != null && (changeSet.ViewHint == WrapperViewContext.INCOMING || changeSet.ViewHint == WrapperViewContext.COMPONENT_CHANGE_SETS) &&
                    changeSet.ContextHint != null && changeSet.ContextHint == WrapperContext.OPERATION) || (changeSet.ViewHint != null && changeSet.ViewHint == WrapperViewContext.OUTGOING_ROOT))
                {
                    // Both comparisons are against the first selected element, even if that
                    // element did not qualify itself. One mismatch cancels the whole item.
                    if (repoURL != changeSet.RepositoryURL)
                    {
                        return;
                    }
                    if (workspaceId != changeSet.WorkspaceId)
                    {
                        return;
                    }
                    ComponentWrapper componentWrapper = changeSet.ComponentWrapper;
                    WorkspaceWrapper workspaceWrapper = componentWrapper != null ? componentWrapper.WorkspaceWrapper : null;
                    if (workspaceWrapper == null || workspaceWrapper.IsStream)
                    {
                        return; //We must return as a whole - we cannot return partial results
                    }
                    // Each id is written at the next free slot in selection order, so the filled
                    // part of handles stays in step with changeSets.
                    handles[index++] = changeSet.ChangeSetId;
                    changeSets.Add(changeSet);
                }
            }

            if (changeSets.Count == 0)
            {
                return;
            }

            ContributedMenuItem deleteInWSCmd;
            deleteInWSCmd = new ContributedMenuItem();
            deleteInWSCmd.Header = FilesystemUILibraryResources.Discard_Menu;
            deleteInWSCmd.MenuGroup = MenuGroup.MENU_GROUP_STATUS;
            deleteInWSCmd.Icon = FilesystemImageCollection.GetImage("images\\clear.gif");
            deleteInWSCmd.Relevance = 7;
            
            // Only the first qualifying change set decides which context manager is used for the
            // whole discard.
            FilesystemOperationContextManager operationContextManager = contextManager;
            if (changeSets[0].ViewHint == WrapperViewContext.COMPONENT_CHANGE_SETS)
            {
                //for suspended change sets a separate context manager should be passed in
                operationContextManager = FilesystemOperationContextManager.DefaultInstance;
            }
            DiscardChangeSetHandler DiscardChangeSetHandler =
                new DiscardChangeSetHandler(selection.ParentView, operationContextManager, repoURL, workspaceId, handles);
                
            deleteInWSCmd.Command = DiscardChangeSetHandler.Command;
            deleteInWSCmd.CommandBindings.Add(DiscardChangeSetHandler.Binding);
            AutomationProperties.SetAutomationId(deleteInWSCmd, "RtcNetFS_DiscardChangeSetMenu");

            result.Add(deleteInWSCmd);
        }
    }
}
