/*
 * Lets the user change the access (visibility) setting of the component selected in a tree view,
 * then applies the result to the local component copy. The constructor captures the selected
 * component and, when its parent node is a component folder, that folder's repository.
 * CreateOperation gathers the current visibility and the process areas in scope into a
 * VisibilityData, shows ComponentPermissionDialog and returns a ChangeComponentAccessOperation
 * only when the chosen values differ. It stores the new visibility, defers-to id and defers-to
 * name in fields, which PostRun later reads. PostRun applies them to the component, adjusts the
 * owner's project area name and raises a component-access-changed event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

using com.ibm.team.filesystem.client;
using com.ibm.team.process.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.handlers
{
    class ChangeComponentAccessCommandHandler : OperationCommandHandler
    {
        /// <summary>
        /// The tree whose current selection identifies the component; CreateOperation reads its
        /// selection again when the command runs.
        /// </summary>
        private TreeView parent;
        /// <summary>
        /// Null when the selected node's handle is not a ComponentWorkingCopy.
        /// </summary>
        private ComponentWorkingCopy component;
        private ITeamRepository repository;
        /// <summary>
        /// The three new* fields are written by CreateOperation just before it returns an
        /// operation, and PostRun reads them once that operation has run.
        /// </summary>
        private string newVisibility;
        private string newDefersToItemId;
        private string newDefersToName;

        public ChangeComponentAccessCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.ChangeComponentAccessControl)
        {
            parent = parentUI;
            // The cast assumes the tree's selection is a TreeItem when the handler is built.
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            component = selectedItem.Handle as ComponentWorkingCopy;
            OperationContext = new com.ibm.team.foundation.ui.handlers.OperationContext();
            // Stays null unless the parent node is a component folder; CreateOperation repeats the
            // same parent check before it uses this value.
            repository = null;
            TreeItem parentItem = selectedItem.Parent;
            if (parentItem.Handle is ComponentFolderWorkingCopy)
            {
                repository = (parentItem.Handle as ComponentFolderWorkingCopy).Repository;
            }
        }


        /// <summary>
        /// Collects the owning project area and team area of a team-area-owned component on a
        /// blocking progress dialog, and returns an empty list for other owner types.
        /// </summary>
        private List<VisibilityProcessArea> getProcessAreaNames(ITeamRepository repository, ComponentWorkingCopy component)
        {
            List<VisibilityProcessArea> result = new List<VisibilityProcessArea>();

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS);
            // The runner's delegate receives `result` as processAreas, so the entries it adds land
            // in the list this method returns.
            OperationRunner<List<VisibilityProcessArea>, bool> runner = new OperationRunner<List<VisibilityProcessArea>, bool>(dialog);
            // Blocking makes Run wait for the delegate to finish, so `result` is filled before the
            // return below.
            runner.IsBlocking = true;
            runner.Run(
                delegate(List<VisibilityProcessArea> processAreas, IProgressMonitor monitor)
                {
                    // 100 units of work are split 50/50 between the two process client lookups
                    // below.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 100);
                    try
                    {
                        string ownerType = getOwnerType(component.Owner);
                        if (FilesystemClient.TEAM_AREA.Equals(ownerType))
                        {

                            com.ibm.team.process.common.ProjectAreaWorkingCopy processAreaWC = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, component.OwnerId, new SubProgressMonitor(monitor, 50));
                            TeamAreaDTO teamAreaDTO = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, component.OwnerId, new SubProgressMonitor(monitor, 50));

                            // The project area goes in first with the flag true; the team area
                            // follows with the flag false.
                            processAreas.Add(new VisibilityProcessArea(processAreaWC.DTO.ItemId, processAreaWC.DTO.Name, true));
                            processAreas.Add(new VisibilityProcessArea(teamAreaDTO.ItemId, teamAreaDTO.Name, false));
                        }
                        // The runner's bool result is not read by the caller; only the filled list
                        // matters.
                        return true;
                    }
                    finally
                    {
                        // Runs even if a lookup throws, so the progress monitor is always closed.
                        monitor.Worked(1);
                        monitor.Done();
                    }
                },
                result,
                null);

            return result;
        }

        /// <summary>
        /// Returns null when the user cancels, when nothing changed, or when the component's parent
        /// is not a component folder.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            TreeItem parentItem = selectedItem.Parent;
            if (parentItem.Handle is ComponentFolderWorkingCopy)
            {
                VisibilityData data = new VisibilityData();
                data.Repository = repository;
                data.Visibility = component.Visibility;
                data.DefersToItemId = component.VisibilityDefersToItemId;
                data.DefersToName = component.VisibilityDefersToName;
                // getOwnerType gives CONTRIBUTOR for contributor-owned components, whatever their
                // stored OwnerType.
                data.OwnerType = getOwnerType(component.Owner);
                // get Project Area(s) and TeamArea restrictions according to the owner
                if (component.Owner != null && component.Owner.ContributorOwned)
                {
                    // A contributor-owned component gets every connected project area as its
                    // scope, not a list built from its owner.
                    data.ProjectAreasInScope = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(repository,true);
                }
                else
                {
                    // A project-area owner yields one entry and a team-area owner yields two
                    // (project area, then team area). Any other owner type leaves the scope list
                    // empty.
                    string ownerType = getOwnerType(component.Owner);                    
                    List<VisibilityProcessArea> processAreaNames = new List<VisibilityProcessArea>();

                    if (FilesystemClient.PROJECT_AREA.Equals(ownerType))
                    {
                        processAreaNames.Add(new VisibilityProcessArea(component.Owner.OwnerId, component.Owner.OwnerName, true));
                    }
                    else if (FilesystemClient.TEAM_AREA.Equals(ownerType))
                    {
                        processAreaNames.AddRange(getProcessAreaNames(repository, component));
                    }

                    data.ProcessAreasInScope.AddRange(processAreaNames);
                }

                ComponentPermissionDialog dialog = new ComponentPermissionDialog(ParentControl, data);
                WPFUtil.ShowModalDialog(dialog);
                // DialogResult is a bool?; a null result counts as not accepted.
                if (dialog.DialogResult ?? false)
                {
                    // `same` becomes true when the visibility or the defers-to id differs from the
                    // component's current value. A current value that is null is never reported as
                    // changed by these checks.
                    bool same = false;
                    if (component.Visibility != null && !component.Visibility.Equals(data.Visibility))
                    {
                        same = true;
                    }
                    if (component.VisibilityDefersToItemId != null && !component.VisibilityDefersToItemId.Equals(data.DefersToItemId))
                    {
                        same = true;
                    }
                    if (same)
                    {
                        newVisibility = data.Visibility;
                        newDefersToItemId = data.DefersToItemId;
                        newDefersToName = data.DefersToName;
                        // The operation receives the visibility and the defers-to id only;
                        // newDefersToName is kept in its field for PostRun.
                        return new ChangeComponentAccessOperation(repository, component, newVisibility, newDefersToItemId);
                    }
                }
            }
            else
            {
                // The access setting is only changed from under a component folder; any other
                // parent gets this information message and no operation.
                MessageDialog.Info(ParentControl, ScmUILibrary_VSResources.CANNOT_CHANGE_ACCESS_CONTROL_TITLE, ScmUILibrary_VSResources.CANNOT_CHANGE_COMPONENT_ACCESS_MESSAGE);
            }
            return null;
        }

        /// <summary>
        /// Maps an owner to its type string: null gives null, and contributor ownership wins over
        /// the stored OwnerType.
        /// </summary>
        public static string getOwnerType(ComponentOwnerWorkingCopy component)
        {
            if (component == null)
            {
                return null;
            }
            if (component.ContributorOwned)
            {
                return FilesystemClient.CONTRIBUTOR;
            }
            return component.OwnerType;
        }
        
        public override string ActionTitle
        {
            get { return "ChangeComponentAccessControl"; }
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
                // If component is null, the name placed in the formatted message is empty.
                return String.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_ACCESS_FAILED_MESSAGE, name);
            }
        }
        
        /// <summary>
        /// Updates the local component from the finished operation; it always returns true.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            ChangeComponentAccessOperation changeOperation = operation as ChangeComponentAccessOperation;
            if (changeOperation != null)
            {
                // The local copy is updated when the run ended without exception or cancel, or
                // when the operation reports it cannot be cancelled.
                if (!exceptionOrCancelled || !changeOperation.IsCancellable)
                {
                    // Visibility and defers-to id come from the operation, but the display name
                    // comes from the field stored in CreateOperation.
                    component.SetVisibility(new SourceArtifactVisibility(changeOperation.Visibility, changeOperation.DefersToItemId, newDefersToName));

                    // update the Project Area name if necessary
                    if (VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE.Equals(newVisibility)
                            || VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE.Equals(newVisibility))
                    {
                        component.Owner.OptionalProjectAreaName = newDefersToName;
                    }
                    else
                    {
                        component.Owner.OptionalProjectAreaName = null;
                    }

                    ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                    // Other views learn of the change through this event, after the local
                    // component copy is already updated.
                    mediator.OnComponentAccessChanged(ParentControl, repository, component, newVisibility, newDefersToItemId);
                }
            }

            return true;
        }
    }
}
