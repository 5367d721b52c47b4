/*
 * Lets the user hand the component selected in a tree view to a new owner (a contributor, a team
 * area or a project area) and then mirrors the change locally. CreateOperation finds the
 * repository from the selected node or its parent, asks for confirmation and shows
 * ComponentOwnerPickerDialog. It records the picked owner's id, name, type and project area in
 * fields and returns a ChangeComponentOwnerOperation. After a successful run PostRun reads those
 * fields to set the new owner, visibility and project area name on the component. It then raises a
 * component-owner-changed event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.repository.client;

using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.process.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.ui.handlers
{
    class ChangeComponentOwnerCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        /// <summary>
        /// Taken from the tree selection when the handler is built; CreateOperation returns null if
        /// it is null.
        /// </summary>
        private ComponentWorkingCopy component;

        /// <summary>
        /// Only one of the three selected* fields is set per run, matching the kind of owner picked
        /// in the dialog.
        /// </summary>
        private ContributorDTO selectedContributor;
        private ProjectAreaWorkingCopy selectedProjectArea;
        private TeamAreaWorkingCopy selectedTeamArea;

        private string oldOwnerId;
        private string newOwnerId;
        /// <summary>
        /// The project area that contains the new owner: the team area's parent, the project area
        /// itself, or not set for a contributor.
        /// </summary>
        private string newProjectAreaId;
        private string newOwnerName;

        /// <summary>
        /// Set only when a contributor is picked; PostRun uses it to choose private scope and to
        /// flag the event.
        /// </summary>
        private bool isContributor = false;

        private ITeamRepository repository;

        private string ownerType;

        /// <summary>
        /// True only when a team area was picked with the dialog's team-area restriction; PostRun
        /// then gives the component team-area private visibility.
        /// </summary>
        private bool teamAreaPrivateVisibility;

        public ChangeComponentOwnerCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.ChangeComponentOwner)
        {
            parent = parentUI;
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            component = selectedItem.Handle as ComponentWorkingCopy;
            OperationContext = new com.ibm.team.foundation.ui.handlers.OperationContext();
        }

        /// <summary>
        /// Returns null when no repository can be found, the confirmation is cancelled, the picker
        /// is dismissed, or component is null.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {

            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            TreeItem parentItem = selectedItem.Parent;
            
            // The repository is taken from the parent node when it is a workspace, stream or
            // component folder, otherwise from the selected component itself. Any other
            // combination stops the command.
            if (parentItem.Handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy ws = parentItem.Handle as WorkspaceWorkingCopy;                
                repository = ws.Parent;
            }
            else if (parentItem.Handle is StreamWorkingCopy)
            {
                StreamWorkingCopy stream = parentItem.Handle as StreamWorkingCopy;
                repository = stream.Repository;
            }
            else if (parentItem.Handle is ComponentFolderWorkingCopy)
            {
                ComponentFolderWorkingCopy folder = parentItem.Handle as ComponentFolderWorkingCopy;
                repository = folder.Repository;
            }
            else if (selectedItem.Handle is ComponentWorkingCopy)
            {
                ComponentWorkingCopy comp = selectedItem.Handle as ComponentWorkingCopy;
                repository = comp.Repository;
            }
            else
            {
                   return null;
            }
            
            if (component != null)
            {                
                string message = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;

                // Confirmation comes before the picker; OK is the default button here.
                MessageBoxResult result = MessageDialog.OkCancel(parent, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE, message, MessageBoxResult.OK);
                if (result == MessageBoxResult.OK)
                {
                    ComponentOwnerPickerDialog dialog = new ComponentOwnerPickerDialog(parent, repository, true, component.Name);
                    bool? response = WPFUtil.ShowModalDialog(dialog);
                    // A dismissed picker (false or null result) creates no operation.
                    if ((response ?? false))
                    {
                        oldOwnerId = component.OwnerId;
                        // The picker's selections are checked in order contributor, team area,
                        // project area; the last branch assumes a project area was picked when
                        // neither of the others was.
                        if (dialog.SelectedContributor != null)
                        {
                            selectedContributor = dialog.SelectedContributor;
                            newOwnerId = selectedContributor.ItemId;

                            ownerType = FilesystemClient.CONTRIBUTOR;
                            newOwnerName = selectedContributor.Name;
                            isContributor = true;
                        }
                        else if (dialog.SelectedTeamArea != null)
                        {
                            selectedTeamArea = dialog.SelectedTeamArea;
                            newOwnerId = selectedTeamArea.ItemId;

                            ownerType = FilesystemClient.TEAM_AREA;
                            newOwnerName = selectedTeamArea.Name;
                            // For a team area the project area id is taken from the team area's
                            // parent project area.
                            newProjectAreaId = selectedTeamArea.Parent.DTO.ItemId;
                            if (dialog.RestrictedToTeamArea)
                            {
                                teamAreaPrivateVisibility = true;
                            }
                            else
                            {
                                teamAreaPrivateVisibility = false;
                            }
                        }
                        else
                        {
                            selectedProjectArea = dialog.SelectedProjectArea;
                            newOwnerId = selectedProjectArea.DTO.ItemId;

                            ownerType = FilesystemClient.PROJECT_AREA;
                            // For a project area owner, the owner and the project area are the
                            // same item.
                            newProjectAreaId = newOwnerId;
                            newOwnerName = selectedProjectArea.DTO.Name;
                            teamAreaPrivateVisibility = false;
                        }
                        
                        // Only the owner id, owner type and the private-visibility flag go to the
                        // server; the name fields are kept for PostRun.
                        return new ChangeComponentOwnerOperation(repository, component, newOwnerId, ownerType, teamAreaPrivateVisibility);
                    }
                }
            }
            return null;
        }

        public override string ActionTitle
        {
            get { return "ChangeComponentOwner"; }
        }

        protected override string ErrorMessage
        {
            get
            {
                string name = string.Empty;
                if (component != null)
                {
                    name = component.Name;
                }
                return String.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_FAILED_MESSAGE, name);
            }
        }
        
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            ChangeComponentOwnerOperation changedOwnerOperation = operation as ChangeComponentOwnerOperation;
            // Unlike an access change, the local copy is updated only when there was no exception
            // or cancel and the operation is not cancellable.
            if (changedOwnerOperation != null && !exceptionOrCancelled && !changedOwnerOperation.IsCancellable)
            {
                component.Owner = new ComponentOwnerWorkingCopy(newOwnerId, newOwnerName, ownerType);
                if(ownerType.Equals( FilesystemClient.TEAM_AREA))
                {
                    // The project area name is first taken from the picked team area's parent or
                    // from the picked project area; a contributor owner gets none here.
                    component.Owner.OptionalProjectAreaName = selectedTeamArea.Parent.DTO.Name;
                }
                else if(ownerType.Equals( FilesystemClient.PROJECT_AREA ))
                {
                   component.Owner.OptionalProjectAreaName = selectedProjectArea.DTO.Name;
                }
                
                // Visibility follows the new owner: team-area private if restricted, project scope
                // for any process-area owner, private for a contributor. No defers-to id is set.
                if (teamAreaPrivateVisibility)
                {
                    component.SetVisibility(new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, null));
                }
                else if (!isContributor)
                {           
                    component.SetVisibility(new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null));
                }
                else if (isContributor)
                {
                    component.SetVisibility(new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null));
                }

                component.OwnerId = newOwnerId;
                
                // set matching process area name if not contributor                    
                if (newProjectAreaId != null)
                {
                    // When a project area id is known, the name of the matching connected project
                    // area replaces the one set above; the first match wins.
                    List<ProjectAreaWorkingCopy> ps = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas();
               
                    foreach (ProjectAreaWorkingCopy p in ps)
                    {
                        if (p.DTO.ItemId.Equals(newProjectAreaId) )
                        {
                            String PAname = p.DTO.Name;
                            component.Owner.OptionalProjectAreaName = PAname;
                            break;
                        }
                    }
                }

                {
                    ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                    // The event carries both the old and new owner ids so listeners can move the
                    // component between owners.
                    mediator.OnComponentOwnerChanged(ParentControl, repository, component, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId);
                }
            }
            return true;
        }
    }
}
