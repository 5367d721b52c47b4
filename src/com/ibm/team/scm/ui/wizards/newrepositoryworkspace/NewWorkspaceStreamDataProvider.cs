/*
 * Builds a lazily expanded tree for picking streams and components in a repository: project areas
 * at the root, streams under them, components under streams. GetItems rebuilds the root list
 * through Refresh on every call, but only when a repository was passed to the constructor. Refresh
 * fills items only for a connected repository and gives each project area a placeholder child so
 * the node can be expanded before its streams are known. When a node is expanded, the caller
 * passes it to PopulateChildrenStreams or PopulateChildrenComponents, which cast its Handle, fetch
 * under a progress monitor and return a fresh list of child items inserted by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace {
    public class NewWorkspaceStreamDataProvider {
        /// <summary>
        /// Set only by the one-argument constructor; while it is null, GetItems returns the root
        /// list without refreshing it.
        /// </summary>
        ITeamRepository selectedRepository;
        private IProcessClient processClient = com.ibm.team.process.ProcessFactory.GetProcessClient();
        private ScmClient scmClient = ScmClient.DefaultInstance;
        internal static String NO_STREAMS = SCMUILibraryResources.NO_STREAMS;
        /// <summary>
        /// Root list shared by GetItems and Refresh; its contents are replaced on each refresh, but
        /// the list object itself stays the same.
        /// </summary>
        private TreeItems items;
        public TreeItems GetItems() {
            if (selectedRepository != null) {
                bool connectedProjectAreas;
                // The connected-project-area flag is discarded here, and no progress monitor is
                // passed.
                Refresh(selectedRepository, out connectedProjectAreas, null);
            }
            return items;
        }
        public NewWorkspaceStreamDataProvider() {
            items = new TreeItems();
            items.Clear();
        }
        public NewWorkspaceStreamDataProvider(
                ITeamRepository selectedRepository)
            : this() {
            this.selectedRepository = selectedRepository;
        }
        /// <summary>
        /// The list is cleared first, so a repository that is not connected leaves an empty root
        /// list and connectedProjectAreas false. The flag turns true only when at least one project
        /// area comes back, which lets a caller tell an empty tree apart from a disconnected one.
        /// </summary>
        internal void Refresh(ITeamRepository selectedRepository, out bool connectedProjectAreas, IProgressMonitor monitor = null) {
            connectedProjectAreas = false;
            items.Clear();
            if (selectedRepository.State == TeamRepositoryState.CONNECTED) {
                List<ProjectAreaWorkingCopy> projectAreas = GetProjectAreas(selectedRepository, monitor);
                if (projectAreas.Count > 0) {
                    connectedProjectAreas = true;
                }
                foreach (ProjectAreaWorkingCopy projectArea in projectAreas) {
                    NewRepoWSTreeItem treeItem = new NewRepoWSTreeItem(projectArea.DTO.Name, NewRepoWSTreeItemType.PROJECTAREA, null, projectArea);
                    // The placeholder makes the project area show as expandable before any stream
                    // has been fetched for it.
                    treeItem.Add(new UnresolvedChildrenPlaceholderItem(treeItem));
                    TreeItem.InsertByName(items, treeItem);
                }
            }
        }
        /// <summary>
        /// Returns an empty list instead of calling the process client when the repository is not
        /// connected, so Refresh can always enumerate the result.
        /// </summary>
        private List<ProjectAreaWorkingCopy> GetProjectAreas(ITeamRepository selectedRepository, IProgressMonitor monitor) {
            if (selectedRepository.State == TeamRepositoryState.CONNECTED) {
                return processClient.GetConnectedProjectAreas(selectedRepository, true);
            }
            return new List<ProjectAreaWorkingCopy>();
        }
        /// <summary>
        /// Without placeholders, the stream nodes built here cannot be expanded to components.
        /// </summary>
        internal List<TreeItem> PopulateChildrenStreams(NewRepoWSTreeItem projectAreaItem, IProgressMonitor monitor) {
            return PopulateChildrenStreams(projectAreaItem, false, monitor);
        }
        /// <summary>
        /// projectAreaItem.Handle must be a ProjectAreaWorkingCopy, or the cast throws outside the
        /// catch. With hasChildren true, each stream gets a placeholder so it can be expanded later
        /// through PopulateChildrenComponents. A TeamRepositoryException can only come from the
        /// fetch, which runs before any item is built, so the caller then gets an empty list; other
        /// exceptions propagate.
        /// </summary>
        internal List<TreeItem> PopulateChildrenStreams(NewRepoWSTreeItem projectAreaItem, Boolean hasChildren, IProgressMonitor monitor) {
            List<TreeItem> populatedItemsList = new List<TreeItem>();
            try {
                List<StreamWorkingCopy> fetchedStreamsList = FetchStreamsForProjectArea((ProjectAreaWorkingCopy)projectAreaItem.Handle, monitor);
                foreach (StreamWorkingCopy fetchedStream in fetchedStreamsList) {
                    NewRepoWSTreeItem treeItem = new NewRepoWSTreeItem(fetchedStream.DisplayName, NewRepoWSTreeItemType.STREAM, projectAreaItem,
                            fetchedStream);
                    if (hasChildren) {
                        treeItem.Add(new UnresolvedChildrenPlaceholderItem(treeItem));
                    }
                    TreeItem.InsertByName(populatedItemsList, treeItem);
                }
            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
			{
				
				//Catch the TeamRepositoryException raised
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
			}
            return populatedItemsList;
        }
        /**
         * Gets the streams for the passed in project area
         * @param projectArea project area whose streams are required
         * @return List<StreamWorkingCopy>List of streams
         */
        private List<StreamWorkingCopy> FetchStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            List<StreamWorkingCopy> copiedStreamsList = new List<StreamWorkingCopy>();
            // The 100 work units are split 10 at the start, 20 for team areas, 20 for streams, 40
            // for filtering (claimed only when streams exist) and 10 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.FETCHING_STREAMS_FOR_PROJECT_AREA, projectArea.DTO.Name), 100);
            try {
                monitor.Worked(10);
                copiedStreamsList.Clear();
                List<TeamAreaWorkingCopy> teamAreaList = processClient.GetTeamAreasForProjectArea(projectArea,
                        new SubProgressMonitor(monitor, 20), false);
                // This call returns candidate streams that still have to be filtered by their
                // owning area below.
                List<StreamWorkingCopy> allStreams = WorkspaceRegistry.DefaultInstance.GetStreamsInProjectArea(projectArea, new SubProgressMonitor(monitor, 20));
                if (allStreams != null && allStreams.Count != 0) {
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 40);
                    subMonitor.BeginWork(String.Empty, allStreams.Count);
                    foreach (StreamWorkingCopy stream in allStreams) {
                        // A stream with no team area is kept only if its project area has the same
                        // ItemId as this one. A stream owned by a team area is kept only if that
                        // team area is among this project area's team areas. For example, a stream
                        // owned by a team area of another project area is dropped.
                        if (stream.ParentTeamArea == null) {
                            // if stream belongs to project area
                            if (stream.ParentProjectArea.DTO.ItemId.Equals(projectArea.DTO.ItemId))
                                copiedStreamsList.Add(stream);
                        }
                        else {
                            // if stream belongs to a team area
                            foreach (TeamAreaWorkingCopy ta in teamAreaList) {
                                if (stream.ParentTeamArea.ItemId.Equals(ta.ItemId)) {
                                    copiedStreamsList.Add(stream);
                                    // The break stops a stream from being added twice when its
                                    // team area appears more than once in teamAreaList.
                                    break;
                                }
                            }
                        }
                    }
                    subMonitor.Done();
                }
                return copiedStreamsList;
            }
            catch(Exception ex) {
				RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
				throw;
            }
            finally {
                // Runs on both success and failure, so the monitor is always completed.
                monitor.Worked(10);
                monitor.Done();
            }
        }
        internal List<TreeItem> PopulateChildrenComponents(NewRepoWSTreeItem streamItem, IProgressMonitor monitor) {
            return PopulateChildrenComponents(streamItem, null, monitor);
        }
        /// <summary>
        /// Components in newComponents are appended after the fetched ones without checking for
        /// duplicates, so a component in both lists gets two nodes. The Handle must be a
        /// StreamWorkingCopy. As with streams, only TeamRepositoryException is caught and yields an
        /// empty list.
        /// </summary>
        internal List<TreeItem> PopulateChildrenComponents(NewRepoWSTreeItem streamItem, List<ComponentWorkingCopy> newComponents, IProgressMonitor monitor) {
            List<TreeItem> populatedItemsList = new List<TreeItem>();
            try {
                List<ComponentWorkingCopy> fetchedComponents = FetchComponentsForStream((StreamWorkingCopy)streamItem.Handle, monitor);
                if (newComponents != null) {
                    // This extends the copy built by FetchComponentsForStream, not the list the
                    // registry returned.
                    fetchedComponents.AddRange(newComponents);
                }
                foreach (ComponentWorkingCopy fetchedComponent in fetchedComponents){
                    NewRepoWSTreeItem treeItem = new NewRepoWSTreeItem(fetchedComponent.DisplayName,
                            NewRepoWSTreeItemType.COMPONENT, streamItem, fetchedComponent);
                    TreeItem.InsertByName(populatedItemsList, treeItem);
                }
            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
				{
					
					//Catch the TeamRepositoryException raised
					RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				}
            return populatedItemsList;
        }
        /**
         * Gets the components for the passed in stream
         * @param stream stream whose components are required
         * @return List<ComponentWorkingCopy>List of components
         */
        private List<ComponentWorkingCopy> FetchComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor) {
            List<ComponentWorkingCopy> copiedComponentsList = new List<ComponentWorkingCopy>();
            // The 100 units are split the same way as in FetchStreamsForProjectArea: 10, 20 for
            // the registry call, 40 for copying and 10 at the end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(
                        SCMUILibraryResources.FETCHING_COMPONENTS_FOR_STREAM, stream.DTO.Name), 100);
            try {
                monitor.Worked(10);
                copiedComponentsList.Clear();
                List<ComponentWorkingCopy> allComponents = WorkspaceRegistry.DefaultInstance.GetComponentsForStream(stream, new SubProgressMonitor(
                        monitor, 20));
                if (allComponents != null && allComponents.Count != 0) {
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 40);
                    subMonitor.BeginWork(String.Empty, allComponents.Count);
                    // Copying into a new list means the caller's AddRange leaves allComponents
                    // unchanged.
                    foreach (ComponentWorkingCopy component in allComponents) {
                        copiedComponentsList.Add(component);
                    }
                    subMonitor.Done();
                }
                return copiedComponentsList;
            }
            catch(Exception ex) {
				RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
				throw;
            }
            finally {
                monitor.Worked(10);
                monitor.Done();
            }
        }
    }
}
