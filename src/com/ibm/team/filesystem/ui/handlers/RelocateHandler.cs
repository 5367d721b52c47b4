/*
 * Moves selected outgoing changes out of their change set into another active change set or into a
 * new one. GetContributedMenuItem builds a submenu for a single selected component, with one entry
 * per eligible target change set plus a new-change-set entry. Each entry carries its target as the
 * command parameter, and the new-change-set entry carries null. CreateOperation reads that
 * parameter back, gathers the selected changes as artifacts and builds a relocate operation from
 * the first artifact's workspace. EvaluateCanExecute offers the command only for a non-empty
 * selection under one component with no complete change sets selected.
 */
using com.ibm.team.filesystem.ui;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


using comp_sync_dto = com.ibm.team.filesystem.rest.client.sync;


using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.registry;

using client_ops = com.ibm.team.filesystem.client.operations;

using ui_util = com.ibm.team.foundation.ui.labels;
using ui_registry = com.ibm.team.foundation.ui.registry;

using FilesystemUILibraryResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class RelocateHandler : com.ibm.team.foundation.ui.handlers.OperationCommandHandler, IMenuItemProvider
    {
        private readonly AbstractPendingChangesControl control;
        public RelocateHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RelocateCommand)
        {
            this.control = control;
        }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.RelocateChanges;
            }
        }
        
        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ProblemRelocatingChanges;
            }
        }
        
        /// <summary>
        /// Returns a group, relevance and menu item description.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            // The base entry is returned even when nothing is selected. Its submenu is filled only
            // when exactly one component handle is found in the selection.
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RelocateCommand;

            item.MenuGroup = ui_registry.MenuGroup.CHANGE_ACTIONS_GROUP;
            item.Relevance = 9;
            item.Icon = SCMImageCollection.GetImage(SCMImageCollection.MOVE_GENERIC_OVR);
            item.CommandBindings.Add(Binding);

            List<PCTreeItem> treeitems = control.GetSelectedItems();
            if (treeitems == null || treeitems.Count == 0)
            {
                return item;
            }

            List<comp_sync_dto.ComponentSyncDTO> componentDtos = PCTreeItem.FindHandleOfType<comp_sync_dto.ComponentSyncDTO>(treeitems);
            // Zero or several component handles leave componentDto null, so no targets and no
            // new-change-set entry are added.
            comp_sync_dto.ComponentSyncDTO componentDto = componentDtos.Count == 1 ? componentDtos[0] : null;


            // The selected change sets are gathered so they can be excluded as targets below.
            List<comp_sync_dto.ChangeSetSyncDTO> changeSets = PCTreeItem.FindHandleOfType<comp_sync_dto.ChangeSetSyncDTO>(treeitems);

            if (componentDto != null) // When one component is selected.
            {
                if (componentDto.OutgoingChangeSetsAfterBasis != null)
                {

                    // Each outgoing change set after the basis becomes a target unless it is
                    // inactive or is itself part of the selection.
                    foreach (comp_sync_dto.ChangeSetSyncDTO cset in componentDto.OutgoingChangeSetsAfterBasis)
                    {
                        if (!cset.IsActive)
                        {
                            continue; // Can't relocate into an archived change set.
                        }

                        if (changeSets.Contains(cset))
                        {
                            continue; // Can't relocate to one of the changes sets being relocated.
                        }

                        MenuItem moveToItem = new MenuItem();
                        moveToItem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RelocateCommand;
                        moveToItem.CommandParameter = cset;

                        // Label rules: comment only gives the comment truncated to one line; work
                        // item only gives its label; both give the formatted pair of work item
                        // label and comment; neither gives the no-comment text. Only the first
                        // work item is used.
                        string displayString = String.Empty;
                        if (!String.IsNullOrEmpty(cset.ChangeSetComment))
                        {
                            displayString = ui_util.LabelUtil.TruncateToSingleLine(cset.ChangeSetComment);
                        }
                        if (cset.WorkItems == null || cset.WorkItems.Length == 0)
                        {
                            if (displayString.Equals(String.Empty))
                            {
                                displayString = FilesystemUILibraryResources.NoComment;
                            }
                        }
                        else
                        {
                            comp_sync_dto.WorkItemSyncDTO workItem = cset.WorkItems[0];
                            if (!displayString.Equals(String.Empty))
                            {
                                displayString = String.Format(FilesystemUILibraryResources.ChangeSetDisplayName, workItem.Label, displayString);
                            }
                            else
                            {
                                displayString = workItem.Label;
                            }
                        }

                        moveToItem.Header = ui_util.LabelUtil.PreserveAcceleratorCharacter(displayString);

                        // Each target becomes a child of the contributed entry, in the order of
                        // OutgoingChangeSetsAfterBasis.
                        item.Items.Add(moveToItem);

                    }


                    // The separator sits between the listed targets and the new-change-set entry,
                    // and is added only when at least one target was listed.
                    if (item.Items.Count > 0) //  Add a separator to the context menu
                    {
                        Separator separator = new Separator();
                        separator.HorizontalAlignment = HorizontalAlignment.Stretch;
                        item.Items.Add(separator);
                    }
                }

                MenuItem newChangeSetItem = new MenuItem();
                newChangeSetItem.Header = FilesystemUILibraryResources.NewChangeSetTitle;
                newChangeSetItem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RelocateCommand;
                newChangeSetItem.Icon = FilesystemImageCollection.GetImage("images\\new_changeset_etool.gif");
                // A null parameter reaches CreateOperation as a null target change set.
                newChangeSetItem.CommandParameter = null;
                item.Items.Add(newChangeSetItem);

            }
            return item;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The selection is read again when the command executes, so only the target travels
            // through the command parameter.
            List<PCTreeItem> treeitems = control.GetSelectedItems();
            if (treeitems == null || treeitems.Count == 0)
            {
                return null;
            }

            // The as-cast yields null both for the new-change-set entry and for a parameter of any
            // other type.
            comp_sync_dto.ChangeSetSyncDTO targetChangeSet = ea.Parameter as comp_sync_dto.ChangeSetSyncDTO;

            List<client_ops.ChangeArtifact> changeArtifacts = new List<client_ops.ChangeArtifact>();
            foreach (PCTreeItem item in treeitems)
            {
                // A selected outgoing folder adds every zenvonor holds; other item types add
                // nothing.
                if (item.Type == PCTreeItemType.OUTGOING_FOLDER)
                {
                    // Each change in the folder is wrapped as a change artifact tied to the
                    // folder's change set artifact.
                    client_ops.ChangeFolderArtifact folder = item.ToArtifact() as client_ops.ChangeFolderArtifact;
                    foreach (comp_sync_dto.ChangeSyncDTO change in folder.changes)
                    {
                        changeArtifacts.Add(new client_ops.ChangeArtifact(folder.changeSetArtifact, change));
                    }
                }
                else if (item.Type == PCTreeItemType.CHANGE_OUTGOING)
                {
                    changeArtifacts.Add(item.ToArtifact() as client_ops.ChangeArtifact);
                }
            }
            // If no folders or outgoing changes were selected, null is returned and no operation
            // is created.
            if (changeArtifacts.Count == 0)
            {
                return null;
            }
            // The first artifact supplies the cfa, the repository URL and the source workspace id
            // for every artifact passed to the operation.
            client_ops.ChangeArtifact changeArtifact = changeArtifacts[0];

            string repositoryUrl = changeArtifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
            string sourceWorkspaceId = changeArtifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;

            return new client_ops.RelocateOperation(changeArtifact.cfa, repositoryUrl, sourceWorkspaceId, changeArtifacts, targetChangeSet);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> treeitems = control.GetSelectedItems();
            // All three tests must pass: a non-empty selection, a single component, and no
            // complete change sets in the selection.
            if (treeitems.Count == 0)
            {
                return false;
            }

            if (!TreeItemsUtil.AreUnderOneComponent(treeitems))
            {
                return false;
            }

            if (TreeItemsUtil.AreThereCompleteChangeSets(treeitems))
            {
                return false;
            }

            return true;
        }
    }
}
