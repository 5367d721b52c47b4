
/*
 * Sends workspace configuration changes to the filesystem REST service and rebuilds the client's
 * view of the workspace's components from the reply. Creating a component, removing a component,
 * and adding or removing subcomponents under a parent each go through one postPutWorkspace call.
 * Each call carries a ParmsPutWorkspace that names the workspace by item id and repository URI.
 * The workspace details that come back are turned into a component hierarchy by
 * SubcomponentsUtil.CreateComponentHierarchy, or into an empty list when the server returns no
 * workspace. Each of these methods starts work on the given monitor, hands sub-monitors to the
 * client lookup and the REST call, and closes the monitor in a finally block.
 * CreateComponentWorkingCopyList separately turns component DTOs into a flat list of working
 * copies without contacting the server.
 */
namespace com.ibm.team.filesystem.client {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics;
    using common;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.RTC.NET.diagnostic;
    using resources;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.service;
    using com.ibm.team.scm.common;
    using com.ibm.team.filesystem.rest.client.core;
public partial class FilesystemClient {

        /**
	 * Creates a new Component with the given name and adds it to the specified workspace.
	 */
        private List<IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(ITeamRepository repository,
                                                                                       com.ibm.team.scm.Workspace workspace,
                                                                                       String componentName,
                                                                                       com.ibm.team.scm.common.SourceArtifactVisibility componentScope,
                                                                                       out ComponentDTO componentCreated,
                                                                                       com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // The out parameter is set to null first, so it stays null when the server reports no
            // created components.
            componentCreated = null;
            // The monitor returned by BeginWork replaces the parameter, and all later progress is
            // reported against it. Its 12 units are spent as 1 up front, 2 for the client lookup,
            // 6 for the REST call, 2 for access changes and 1 in the finally block.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, String.Format(com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_create_new_component, componentName), 12);
            try {
                monitor.Worked(1);
                IFilesystemRestClient filesystemService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));

                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                ParmsWorkspace wsParms = new ParmsWorkspace();
                parms.workspace = wsParms;
                wsParms.workspaceItemId = workspace.ItemId;
                wsParms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                ParmsConfigurationChanges parmsConfigChanges = new ParmsConfigurationChanges();
                parms.configurationChanges = parmsConfigChanges;

                ParmsComponentChange componentChange = new ParmsComponentChange();

                // The change list holds exactly one entry, and the request is marked as a
                // hierarchical operation.
                parmsConfigChanges.components = new ParmsComponentChange[] { componentChange};
                parmsConfigChanges.hierarchicalOperation = true;
                // An add command carries only the new component's name and no item id, because the
                // server creates the component and returns it in ComponentsCreated.
                componentChange.cmd = ADD_COMPONENT;
                componentChange.name = componentName;

                // The request sends both the workspace identity and the configuration change, and
                // the call gets 6 of the 12 units.
                com.ibm.team.filesystem.rest.client.workspace.PutWorkspaceResultDTO result = filesystemService.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));

                ComponentDTO[] componentsCreated = result.ComponentsCreated;

                // Set the read access
                if (componentScope != null && componentsCreated != null && componentsCreated.Length > 0) {
                    // The access step runs only when a scope was given and at least one component
                    // was created. Otherwise its 2 units are never reported, and the monitor
                    // closes at 10 of 12. The 2-unit slice is split into one unit per component,
                    // so with 4 created components each ChangeComponentAccess call gets half a
                    // unit of the parent.
                    var subProgressMonitor = new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2);
                    subProgressMonitor.BeginWork(com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_change_component_access, componentsCreated.Length);
                    foreach (ComponentDTO component in componentsCreated) {
                        // Every created component gets the same visibility and the same defers-to
                        // item id from componentScope, one server change per component.
                        ChangeComponentAccess(repository, component.ItemId, componentScope.Visibility, componentScope.DefersToItemId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(subProgressMonitor, 1));
                    }
                }

                // Only the first created component is reported through the out parameter. Any
                // further ones are not returned through it.
                if (componentsCreated != null && componentsCreated.Length > 0) {
                    componentCreated = componentsCreated[0];
                }

                // Need to update the workspace to reflect changes on the server
                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO returnedWorkspace = result.Workspace;
                // The arrays on the returned workspace are copied into new lists, and a null array
                // is passed on as null. When the server returns no workspace, the caller gets a
                // new empty list instead of null.
                return returnedWorkspace != null
                    ? SubcomponentsUtil.CreateComponentHierarchy(repository,
                                                                 workspace,
                                                                 returnedWorkspace.Components != null ? new List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>(returnedWorkspace.Components) : null,
                                                                 returnedWorkspace.ComponentHierarchies != null ? new List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(returnedWorkspace.ComponentHierarchies) : null)
                    : new List<IHierarchicalComponentWorkingCopy>(0);
            } finally {
                // Being in finally, the last unit and Done run even when the lookup or the REST
                // call throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// This method has no monitor and makes no server call; it only maps each DTO to a
        /// ComponentWorkingCopy, keeping the input order. A null array throws at the foreach. Owner
        /// and ReadScope are dereferenced without checks, so a DTO missing either throws instead of
        /// being skipped.
        /// </summary>
        public List<ComponentWorkingCopy> CreateComponentWorkingCopyList(ITeamRepository repository,
                                                                         com.ibm.team.scm.Workspace workspace,
                                                                         com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO[] components) {
            List<ComponentWorkingCopy> componentWorkingCopyList = new List<ComponentWorkingCopy>();
            foreach (var component in components) {
                var baseline = component.Baseline;
                if (null == baseline) {
                    // A component without a baseline is traced as a warning and left out, so the
                    // result can be shorter than the input. For example, 3 DTOs with one null
                    // baseline give 2 working copies.
                    RTCTrace.Msg(TraceLevel.Warning, "Null baseline info for component " + component.Name);
                    continue;
                }

                // The read scope becomes a SourceArtifactVisibility whose defers-to id is null
                // when the DTO names no defers-to item.
                ComponentWorkingCopy componentWorkingCopy = new ComponentWorkingCopy(
                                                                      component.ItemId,
                                                                      component.Name,
                                                                      workspace,
                                                                      repository,
                                                                      component.Owner.ItemId,
                                                                      baseline.Id,
                                                                      baseline.Name,
                                                                      component.AtBaseline,
                                                                      new com.ibm.team.scm.common.SourceArtifactVisibility(component.ReadScope.ReadScope, component.ReadScope.DefersTo == null ? null : component.ReadScope.DefersTo.ItemId)
                    );
                componentWorkingCopyList.Add(componentWorkingCopy);
            }

            return componentWorkingCopyList;
        }

        /// <summary>
        /// Removes one component, given by its item id, from the workspace's configuration and
        /// returns the hierarchy the server reports afterward, or an empty list if no workspace
        /// comes back.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> DeleteComponentFromWorkspace(ITeamRepository repository,
                                                                                    com.ibm.team.scm.Workspace workspace,
                                                                                    String componentId,
                                                                                    com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // Five units are declared here, while the steps below report 1, 2, 6 and 1.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_Operation_delete_component, 5);
            try {
                monitor.Worked(1);
                IFilesystemRestClient filesystemService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                com.ibm.team.filesystem.rest.client.workspace.PutWorkspaceResultDTO result = null;
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                ParmsWorkspace wsParms = new ParmsWorkspace();
                parms.workspace = wsParms;
                wsParms.workspaceItemId = workspace.ItemId;
                wsParms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                ParmsConfigurationChanges parmsConfigChanges = new ParmsConfigurationChanges();
                parms.configurationChanges = parmsConfigChanges;
                // The one-slot array is filled only after the change has been built.
                parmsConfigChanges.components = new ParmsComponentChange[1];
                parmsConfigChanges.hierarchicalOperation = true;

                ParmsComponentChange componentChange = new ParmsComponentChange();
                // A remove command names the component by item id rather than by name.
                componentChange.cmd = REMOVE_COMPONENT;
                componentChange.componentItemId = componentId;
                parmsConfigChanges.components[0] = componentChange;

                // The result is used without a null check, so a null reply throws, and the finally
                // block still closes the monitor.
                result = filesystemService.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));

                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO returnedWorkspace  = result.Workspace;
                return returnedWorkspace != null
                    ? SubcomponentsUtil.CreateComponentHierarchy(repository, workspace,
                                                                 returnedWorkspace.Components != null ? new List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>(returnedWorkspace.Components) : null,
                                                                 returnedWorkspace.ComponentHierarchies != null ? new List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(returnedWorkspace.ComponentHierarchies) : null)
                    : new List<IHierarchicalComponentWorkingCopy>(0);
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Attaches the given components as subcomponents of the parent through
        /// componentHierarchyChanges rather than configurationChanges, then rebuilds the hierarchy
        /// from the returned workspace.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> AddSubcomponents(ITeamRepository repository,
                                                                      com.ibm.team.scm.Workspace workspace,
                                                                      String parentComponentId,
                                                                      String[] subcomponentIds,
                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // The plural description is used only for more than one id, so a single id or an empty
            // array gets the singular text. A null array throws here, before the monitor is
            // started.
            String operationDescription = subcomponentIds.Length > 1
                                              ? com.ibm.team.filesystem.client.resources.FilesystemClientResources.AddingMultipleSubcomponents
                                              : com.ibm.team.filesystem.client.resources.FilesystemClientResources.AddingSingleSubcomponent;

            // Ten units are spent as 1 up front, 2 for the client lookup, 6 for the REST call and
            // 1 in the finally block.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, operationDescription, 10);
            try {
                monitor.Worked(1);

                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.workspace = new ParmsWorkspace {
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    workspaceItemId = workspace.ItemId
                };

                // The parent and the new subcomponents are identified by UUID strings, and the
                // whole array goes into one request.
                parms.componentHierarchyChanges = new ParmsComponentHierarchyChange {
                    parentComponentUuid = parentComponentId,
                    subcomponentsToAddUuids = subcomponentIds
                };

                // Here the client is fetched after the parameters are built, so the 2-unit lookup
                // comes after the first unit of work has already been reported.
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                var result = service.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
                var workspaceDto = result.Workspace;
                if (workspaceDto != null) {
                    // As in the other methods, null arrays on the workspace DTO are passed on as
                    // null instead of empty lists.
                    var components = workspaceDto.Components != null ? new List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>(workspaceDto.Components) : null;
                    var componentHierarchies = workspaceDto.ComponentHierarchies != null ? new List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(workspaceDto.ComponentHierarchies) : null;
                    return SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);

                } else {
                    return new List<IHierarchicalComponentWorkingCopy>(0);
                }

            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Mirrors AddSubcomponents but fills subcomponentsToRemoveUuids. Despite the singular
        /// parameter name, it accepts an array, and every id in it is detached from the given
        /// parent in one request.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> RemoveAsSubcomponent(ITeamRepository repository,
                                                                          com.ibm.team.scm.Workspace workspace,
                                                                          String parentComponentId,
                                                                          String[] subcomponentId,
                                                                          com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // The description is fixed whatever the array's length, so the array is not read
            // before the request is built.
            String operationDescription = com.ibm.team.filesystem.client.resources.FilesystemClientResources.RemovingAsSubcomponent;

            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, operationDescription, 10);
            try {
                monitor.Worked(1);

                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.workspace = new ParmsWorkspace {
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    workspaceItemId = workspace.ItemId
                };

                parms.componentHierarchyChanges = new ParmsComponentHierarchyChange {
                    parentComponentUuid = parentComponentId,
                    subcomponentsToRemoveUuids = subcomponentId
                };

                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                // The reply is handled just as in AddSubcomponents, so the returned hierarchy
                // reflects the server's state after the removal.
                var result = service.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
                var workspaceDto = result.Workspace;
                if (workspaceDto != null) {
                    var components = workspaceDto.Components != null ? new List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>(workspaceDto.Components) : null;
                    var componentHierarchies = workspaceDto.ComponentHierarchies != null ? new List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(workspaceDto.ComponentHierarchies) : null;
                    return SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);

                } else {
                    return new List<IHierarchicalComponentWorkingCopy>(0);
                }

            } finally {
                // The final unit brings the count to 10 on success, and Done runs on every exit
                // path.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
