/*
 * Builds and maintains the Streams node under one project area in a tree view and keeps it in step
 * with the workspace registry as process, SCM and sync events arrive. The constructor creates the
 * root item holding only a placeholder child. PopulateInBackground or
 * RepopulateStreamsAndComponents later resolve that placeholder into stream items, each with its
 * own placeholder, plus a components folder. Most handlers first check that an event belongs to
 * this project area or its repository, update the registry, and then rebuild or rename tree items,
 * often inside a job on an OperationRunner with a hidden progress viewer. The shared state is
 * rootItem, projectArea and firstTimeStreamsFetch, and RemoveSubscriptions detaches the handlers
 * from the mediators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.stream
{

	public class StreamDataProvider
	{
		/// <summary>
		/// Used only as a null check: it decides whether the dirty-components handler is subscribed
		/// in the constructor and unsubscribed in RemoveSubscriptions.
		/// </summary>
		private static SyncCache syncCache = SyncCache.Instance;
		private ProcessEventMediator mediator = ProcessEventMediator.DefaultInstance;
		private ScmEventMediator scmEventMediator = ScmEventMediator.DefaultInstance;
		private WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
		/// <summary>
		/// Display name given to the root item both in the constructor and in PopulateStreams.
		/// </summary>
		internal static String STREAMS = SCMUILibraryResources.STREAMS;
		/// <summary>
		/// Assigned only in the constructor, when the project area item's handle is a
		/// ProjectAreaWorkingCopy. Every registry query and event comparison in this class is made
		/// against it.
		/// </summary>
		private ProjectAreaWorkingCopy projectArea;
		private ScmTreeViewItems items;
		/// <summary>
		/// The Streams node. PopulateStreams replaces it with a new instance, so handlers read this
		/// field when they run rather than keeping their own copy.
		/// </summary>
		private TreeItem rootItem;
		/// <summary>
		/// Makes RepopulateStreamsAndComponents call RefreshStreams once and then switch to
		/// GetStreamsInProjectArea. ProjectAreas_Refreshed sets it back to true so the next
		/// expansion asks the server again.
		/// </summary>
		private bool firstTimeStreamsFetch = true; // the first time streams are fetched from server

		/// <summary>
		/// The root is built with a placeholder before any handler is attached, so events that
		/// arrive early see an unresolved root. Handlers that test HasUnresolvedChildren then
		/// change only the registry.
		/// </summary>
		public StreamDataProvider(TATreeItem projectAreaItem, IProgressMonitor monitor)
		{
			items = new ScmTreeViewItems();
			rootItem = new ScmTreeItem(STREAMS, ScmTreeItemType.STREAMS, projectAreaItem, ScmTreeItem.StreamsDummyHandle);

			// insert delegating children that will be filled asynchronously into rootItem
			rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
			object handle = projectAreaItem.Handle;
			// Any other handle type leaves projectArea unset and skips registering the project
			// area's paths with the registry.
			if (handle is ProjectAreaWorkingCopy)
			{
				projectArea = handle as ProjectAreaWorkingCopy;
				// Add paths for each configuration to the workspace map
				registry.AddProjectArea(projectArea, monitor);
			}

			mediator.ProjectAreasLoggedIn += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
			mediator.ProjectAreasRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);

			// register the handlers
			scmEventMediator.ComponentCreated += new EventHandler<ComponentOperationEventArgs>(Component_Created);
			scmEventMediator.ComponentAdded += new EventHandler<ComponentOperationEventArgs>(Component_Added);
			scmEventMediator.ComponentRenamed += new EventHandler<ComponentOperationEventArgs>(Component_Updated);
			scmEventMediator.ComponentDeleted += new EventHandler<ComponentOperationEventArgs>(Component_Deleted);
			scmEventMediator.ComponentOwnerChanged += new EventHandler<ChangeComponentOwnerOperationEventArgs>(Component_OwnerChanged);
			scmEventMediator.ComponentAccessChanged += new EventHandler<ChangeComponentAccessOperationEventArgs>(Component_AccessChanged);
			scmEventMediator.ComponentHierarchyChanged += new EventHandler<ComponentOperationEventArgs>(Component_HierarchyChanged);
			scmEventMediator.RefreshComponentsForStream += new EventHandler<StreamOperationEventArgs>(RefreshComponentsForStream);

			scmEventMediator.StreamCreated += new EventHandler<StreamOperationEventArgs>(Stream_Added);
			scmEventMediator.StreamDeleted += new EventHandler<StreamOperationEventArgs>(Stream_Deleted);
			scmEventMediator.StreamRefreshed += new EventHandler<StreamOperationEventArgs>(Stream_Refreshed);
			scmEventMediator.StreamRenamed += new EventHandler<StreamOperationEventArgs>(Stream_Renamed);
			scmEventMediator.StreamOwnerChanged += new EventHandler<StreamOwnerChangedEventArgs>(Stream_OwnerChanged);
			scmEventMediator.StreamsRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(Streams_Refreshed);

			scmEventMediator.BaselineUpdated += new EventHandler<BaselineUpdateArgs>(Baseline_Updated);

			// RemoveSubscriptions tests the same condition, so the subscription and the
			// unsubscription stay paired.
			if (syncCache != null)
			{
				SyncEventsMediator.DefaultInstance.DirtyComponentsEvent += new SyncEventsMediator.DirtyComponentsHandler(Components_DirtyBaselineEvent);
			}
		}


		/// <summary>
		/// Handles a stream moving between project areas. If the stream left this area (the old
		/// area is ours and its new parent is not), it is removed. If it arrived (the old area is
		/// not ours and the new parent is), it is added. If the old and new areas are the same,
		/// whether ours or not, nothing happens.
		/// </summary>
		private void Stream_OwnerChanged(Object sender, StreamOwnerChangedEventArgs e)
		{
			if (e.stream != null && e.oldProjectArea != null)
			{
				if (projectArea.DTO.ItemId.Equals(e.oldProjectArea.DTO.ItemId) && !projectArea.DTO.ItemId.Equals(e.stream.ParentProjectArea.DTO.ItemId))
				{
					// force is needed because the stream's ParentProjectArea already names the new
					// area, so the project area check in RemoveStream would otherwise skip it.
					RemoveStream(e.stream, true);
				}
				else if (!projectArea.DTO.ItemId.Equals(e.oldProjectArea.DTO.ItemId) && projectArea.DTO.ItemId.Equals(e.stream.ParentProjectArea.DTO.ItemId))
				{
					// The component list is empty, so components.Count is 0 and
					// refreshHierarchy=true is the only thing that triggers the background
					// hierarchy fetch in AddStream.
					AddStream(e.stream, new List<ComponentWorkingCopy>(), true);
				}
			}
		}

		public TreeItem GetRootStreamItem()
		{
			return rootItem;
		}

		/// <summary>
		/// Swaps in a fresh Streams root under the given project area item, holding only a
		/// placeholder. The lock is taken on the previous root object; after the field is
		/// reassigned, later lock(rootItem) calls lock the new one.
		/// </summary>
		public void PopulateStreams(TreeItem projectAreaItem)
		{
			lock (rootItem)
			{
				// Clearing the old root leaves it empty for any view that still holds a reference
				// to it.
				rootItem.Clear();
				rootItem = new ScmTreeItem(STREAMS, ScmTreeItemType.STREAMS, projectAreaItem, ScmTreeItem.StreamsDummyHandle);
				rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
			}
		}

		/// <summary>
		/// Looks up the stream's item under the current root and, if found, hands a job to a
		/// hidden-progress runner that rebuilds that item's component children through
		/// PopulateChildrenComponentItems with the given refresh flag. The lock covers the lookup
		/// and the Run call.
		/// </summary>
		private void PopulateChildrenComponentsInBackground(StreamWorkingCopy streamWorkingCopy, bool refresh)
		{
			OperationRunner<Object, Object>.RunWithProgress job;
			lock (streamWorkingCopy)
			{
				job = null;

				try
				{
					TreeItem streamItem = ScmTreeItemUtil.FindStream(rootItem, streamWorkingCopy);
					// A stream with no item in the tree yet, for example while the root still
					// holds its placeholder, gets no rebuild and no registry call.
					if (streamItem != null)
					{
						OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
								new HiddenProgressViewer());
						OperationRunner<object, object> runner = backgroundRunner;
						if (job == null)
						{
							job = (object input, IProgressMonitor monitor) =>
							{
								// Done is called in the finally block so the monitor is closed
								// even if the rebuild throws.
								monitor = ProgressMonitorUtil.BeginWork(monitor,
										SCMUILibraryResources.FETCHING_COMPONENTS, 100);
								try
								{
									PopulateChildrenComponentItems(streamItem as ScmTreeItem, refresh,
											new SubProgressMonitor(monitor, 50));
									return null;
								}
								finally
								{
									monitor.Worked(10);
									monitor.Done();
								}
							};
						}

						// The new Object() input is ignored by the job, and the null callback
						// means nothing runs on completion.
						runner.Run(job, new Object(), null);
					}

				}
				finally
				{
				}
			}
		}

		/// <summary>
		/// Uses the cached hierarchy (refresh=false). Stream_Refreshed and Component_Created call
		/// this overload after they have already updated the registry.
		/// </summary>
		private void PopulateChildrenComponentItems(ScmTreeItem streamTreeItem, IProgressMonitor monitor)
		{
			PopulateChildrenComponentItems(streamTreeItem, false, monitor);
		}

		/// <summary>
		/// Builds a detached ScmTreeItem with the same name, type and handle, fills it with the
		/// component tree, then passes the visible item and the new tree to
		/// SyncExistingComponentTreeWithNewTree. The visible item is never cleared here. Progress
		/// is split 10, then 80 for the registry query, then 10 in finally, for a total of 100.
		/// </summary>
		private void PopulateChildrenComponentItems(ScmTreeItem streamTreeItem, bool refresh, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
			try
			{
				monitor.Worked(10);

				// refresh is passed straight through. Component_Deleted with IdsOnly and
				// RefreshComponentsForStream are the callers that pass true.
				List<IHierarchicalComponentWorkingCopy> componentHierarchy = registry.GetComponentHierarchyForStream(projectArea,
						streamTreeItem.Handle as StreamWorkingCopy, refresh, new SubProgressMonitor(monitor, 80));

				// This local shadows the rootItem field. It is created without a parent, so it is
				// not attached to the Streams node.
				ScmTreeItem rootItem = new ScmTreeItem(streamTreeItem.Name, streamTreeItem.Type, streamTreeItem.Handle);

				CreateComponentTree(componentHierarchy, rootItem);

				DataProviderUtil.SyncExistingComponentTreeWithNewTree(streamTreeItem, rootItem, true);
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// On login, refreshes this area's streams in the registry through a background job, but
		/// only if this project area is among those logged in. The tree itself is not touched here.
		/// Matching uses ==, unlike the ProjectAreaComparer used by other handlers.
		/// </summary>
		private void ProjectAreas_LoggedIn(Object sender, ProjectAreaOperationEventArgs e)
		{
			// Actions to be performed if the user has logged in to any repository.
			List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();

			OperationRunner<Object, Object> backgroundRunner = new OperationRunner<Object, Object>(
					   new HiddenProgressViewer());

			backgroundRunner.Run((Object input, IProgressMonitor monitor) =>
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);
				try
				{
					// Call refresh for each RTC repository connection
					foreach (ProjectAreaWorkingCopy pa in projectAreas)
					{
						if (projectArea == pa)
						{
							registry.RefreshStreams(pa, new SubProgressMonitor(monitor, 80));
						}
					}
					return null;
				}
				finally
				{
					monitor.Worked(10);
					monitor.Done();
				}
			}, new Object(), null);
		}

		/// <summary>
		/// If this project area was refreshed, the root is reset to a single placeholder and
		/// firstTimeStreamsFetch is set again, so the next expansion fetches streams from the
		/// server. The loop stops at the first match.
		/// </summary>
		private void ProjectAreas_Refreshed(Object sender, ProjectAreaOperationEventArgs e)
		{
			// Reset root item children to force fetch

			List<ProjectAreaWorkingCopy> fetchedProjAreas = e.GetProjectAreas();
			foreach (ProjectAreaWorkingCopy fetchedProj in fetchedProjAreas)
			{
				if (projectArea == fetchedProj)
				{
					rootItem.Clear();
					rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
					firstTimeStreamsFetch = true; // set back to true
					break;
				}
			}
		}

		/// <summary>
		/// refreshHierarchy is false, so AddStream fetches a hierarchy only when the event carries
		/// at least one component.
		/// </summary>
		private void Stream_Added(Object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				AddStream(e.stream, e.components, false);
			}
		}

		/// <summary>
		/// Does nothing unless the stream's parent matches this project area. The stream is always
		/// registered first. Then, only if the root's children are already resolved, a stream item
		/// with its own placeholder is inserted in sort order. While the root is unresolved, the
		/// stream shows up later when children are computed from the registry.
		/// </summary>
		private void AddStream(StreamWorkingCopy stream, List<ComponentWorkingCopy> components, bool refreshHierarchy)
		{
			ProjectAreaWorkingCopy workingCopyPA = stream.ParentProjectArea;
			if (new ProjectAreaComparer().Equals(workingCopyPA, projectArea))
			{
				registry.AddNewStream(projectArea, stream, components);
				// Example: from Stream_OwnerChanged the list is empty but refreshHierarchy is
				// true, so the job runs. From Stream_Added with 0 components, no job is started.
				if (refreshHierarchy || components.Count > 0)
				{
					OperationRunner<Object, Object> backgroundRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
					OperationRunner<Object, Object>.RunWithProgress job = (Object input, IProgressMonitor monitor) =>
					{
						// BeginWork is called directly on the given monitor with 10 units, and 8
						// of them go to the hierarchy refresh.
						monitor.BeginWork(SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 10);
						try
						{
							registry.RefreshComponentHierarchyForStream(projectArea, stream, new SubProgressMonitor(monitor, 8));
							return null;
						}
						finally
						{
							monitor.Done();
						}
					};
					// The completion callback ignores its data, the cancel flag and any exception.
					backgroundRunner.Run(job, null, (data, input, wasCanceled, ex) =>
					{
						return;
					});
				}

				if (!PendingChildrenComputer.HasUnresolvedChildren(rootItem))
				{
					TreeItem parent = rootItem;
					ScmTreeItem streamItem = new ScmTreeItem(stream.DisplayName, ScmTreeItemType.STREAM, parent, stream);
					// Leaves exactly one placeholder child, so the stream's components load only
					// when it is expanded.
					streamItem.Clear();
					streamItem.Add(new UnresolvedChildrenPlaceholderItem(streamItem));
					parent.InsertBySortAttribute(streamItem);
				}
			}
		}

		/// <summary>
		/// Starts a job only when the event names a stream or a stream id. Inside the job, the
		/// stream is looked up by e.streamId and acted on only when the event's repository is this
		/// area's repository. The job then re-fetches the stream and its components and, if the
		/// stream has an item in the tree, renames and re-sorts it on a name change, refreshes its
		/// tooltip and rebuilds its component children. The sub-monitors take 40, 30 and 30 units.
		/// </summary>
		private void Stream_Refreshed(Object sender, StreamOperationEventArgs e)
		{
			OperationRunner<Object, Object>.RunWithProgress job = null;
			if (e.stream != null || e.streamId != null)
			{
				OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
					new HiddenProgressViewer());
				OperationRunner<object, object> runner = backgroundRunner;
				if (job == null)
				{
					job = (object input, IProgressMonitor monitor) =>
					{
						monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);
						try
						{
							StreamWorkingCopy streamWC = registry.GetStreamInProjectArea(projectArea, e.streamId);
							// A stream id not known for this project area ends the job here, so
							// refreshes of other areas' streams leave this tree alone.
							if (streamWC == null)
							{
								return null;
							}
							if (e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
							{
								StreamWorkingCopy newStream = registry.RefreshSteam(projectArea, e.streamId, new SubProgressMonitor(monitor, 40));
								if (newStream != null)
								{
									// Locks the refreshed working copy, as the component handlers
									// lock the stream working copy they look up.
									lock (newStream)
									{
										registry.RefreshComponentsForStream(newStream, new SubProgressMonitor(monitor, 30));

										// Automatically refresh the component hierarchy when handling a stream refresh
										ScmTreeItem streamItem = ScmTreeItemUtil.FindStream(rootItem, newStream);
										if (streamItem != null)
										{
											// update the stream item name, move it if it changed
											String treeNameBeforeRefresh = streamItem.Name;
											// The rename path runs only when the event carries the
											// stream object and the display name really changed.
											// Removing the item and inserting it again keeps the
											// children sorted.
											if (e.stream != null && !treeNameBeforeRefresh.Equals(newStream.DisplayName))
											{
												registry.UpdateStream(newStream);
												streamItem.Name = newStream.DisplayName;
												TreeItem sortParent = streamItem.Parent;
												sortParent.Remove(streamItem);
												sortParent.InsertBySortAttribute(streamItem);
											}
											streamItem.SetTooltip();
											PopulateChildrenComponentItems(streamItem as ScmTreeItem, new SubProgressMonitor(monitor, 30));
										}
									}
								}
							}
							return null;
						}
						finally
						{
							monitor.Worked(10);
							monitor.Done();
						}
					};
				}

				runner.Run(job, new Object(), null);
			}
		}

		private void Stream_Deleted(Object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				RemoveStream(e.stream, false);
			}
		}

		/// <summary>
		/// Removes the stream from the registry, and from the tree only when the root's children
		/// are resolved. force skips the parent project area check; Stream_OwnerChanged needs this
		/// because by then the stream's parent is another area.
		/// </summary>
		private void RemoveStream(StreamWorkingCopy stream, bool force)
		{
			// remove stream or component from the tree
			if (new ProjectAreaComparer().Equals(stream.ParentProjectArea, projectArea) || force)
			{
				registry.RemoveStream(projectArea, stream);
				if (!PendingChildrenComputer.HasUnresolvedChildren(rootItem))
				{
					TreeItem item = ScmTreeItemUtil.FindStream(rootItem, stream);
					if (item != null)
					{
						rootItem.Remove(item);
					}
				}
			}
		}

		/// <summary>
		/// Has no project area check. It acts only when the stream has an item under this root, and
		/// the registry is updated only in that case. Removing the item and inserting it again
		/// moves it to its sorted position under the new name.
		/// </summary>
		private void Stream_Renamed(Object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				// update the stream item name and attribute, move it if it changed
				ScmTreeItem streamItem = ScmTreeItemUtil.FindStream(rootItem, e.stream);
				if (streamItem != null)
				{
					registry.UpdateStream(e.stream);
					streamItem.Name = e.stream.DisplayName;
					TreeItem parent = streamItem.Parent;
					parent.Remove(streamItem);
					parent.InsertBySortAttribute(streamItem);
					streamItem.SetTooltip();
				}
			}
		}

		/// <summary>
		/// Only the first project area in the event is compared. The reset also needs the sender to
		/// be a WPF TreeView, whose Dispatcher the PendingChildrenComputer uses. With any other
		/// sender nothing happens, not even the clear. Otherwise the root is reset to a placeholder
		/// and background computation of its children starts, with PopulateInBackground as the
		/// provider.
		/// </summary>
		private void Streams_Refreshed(Object sender, ProjectAreaOperationEventArgs e)
		{
			lock (rootItem)
			{
				// Reset root item children to force fetch
				List<ProjectAreaWorkingCopy> fetchedProjAreas = e.GetProjectAreas();
				if (fetchedProjAreas != null && fetchedProjAreas.Count != 0)
				{
					ProjectAreaWorkingCopy fetchedProj = fetchedProjAreas[0];
					if (new ProjectAreaComparer().Equals(fetchedProj, projectArea))
					{
						// get the root tree item and set pending computations on it
						if (sender is System.Windows.Controls.TreeView)
						{
							System.Windows.Controls.TreeView tree = sender as System.Windows.Controls.TreeView;
							PendingChildrenComputer computer = new PendingChildrenComputer(tree.Dispatcher);
							computer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);

							rootItem.Clear();
							rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
							computer.StartPendingChildrenComputation(rootItem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Supplies children for a node being resolved. For the Streams root it refreshes the
		/// area's components, adds the components folder first, then refreshes streams from the
		/// server and keeps those whose owner passes the filter, each with a placeholder. For a
		/// stream node it returns the cached component hierarchy. Any other handle yields an empty
		/// list.
		/// </summary>
		private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
		{
			List<TreeItem> childrenList = new List<TreeItem>();
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
				monitor.Worked(10);
				// Check if this is the Streams Folder
				Object handle = parent.Handle;
				// Reference comparison against the sentinel handle that each Streams root is
				// created with.
				if (handle == ScmTreeItem.StreamsDummyHandle)
				{
					registry.RefreshComponentsForProjectArea(projectArea, new SubProgressMonitor(monitor, 40));
					childrenList.Add(CreateComponentsFolder(parent));
					
					// Progress for the Streams root is 10 at start, 40 for components, 35 for
					// streams, 5 for the filter and 10 in finally.
					List<StreamWorkingCopy> streams = registry.RefreshStreams(projectArea, new SubProgressMonitor(monitor, 35));
					
					TANFilterManager filterManager= TANFilterManager.GetInstance();
					IList<String> ownerIdsIncluded, ownerIdsExcluded;
					filterManager.GetFilteredProcessAreas(projectArea.Parent, out ownerIdsIncluded,
							out ownerIdsExcluded, new SubProgressMonitor(monitor, 5));
					
					foreach (StreamWorkingCopy stream in streams)
					{
						// Owner filtering: the stream's owner item id is checked against the
						// included and excluded lists computed for this area's repository.
						if (filterManager.ShouldNotFilter(stream.DTO.Owner.ItemId, ownerIdsIncluded, ownerIdsExcluded))
						{
							ScmTreeItem childItem = new ScmTreeItem(stream.DisplayName, ScmTreeItemType.STREAM, parent, stream);
							childItem.Add(new UnresolvedChildrenPlaceholderItem(childItem));
							childrenList.Add(childItem);
						}
					}
				}
				else if (handle is StreamWorkingCopy)
				{
					StreamWorkingCopy wc = handle as StreamWorkingCopy;
					List<IHierarchicalComponentWorkingCopy> componentHierarchy = registry.GetComponentHierarchyForStream(projectArea,
							wc, false, new SubProgressMonitor(monitor, 20));
					List<ScmTreeItem> list = CreateComponentTree(componentHierarchy, parent);
					foreach (ScmTreeItem item in list)
					{
						childrenList.Add(item); // Hooking in the Component Tree
					}
				}

				return childrenList;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Always passes true as the third argument to DataProviderUtil.CreateComponentTree.
		/// </summary>
		private static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent)
		{
			return DataProviderUtil.CreateComponentTree(componentWorkingCopies, parent, true);
		}

		/// <summary>
		/// Lists this area's components from the registry as items with the visibility-decorated
		/// name, the component icon and a tooltip, sorted with TreeItemComparator. If projectArea
		/// is null, it returns an empty list. Progress is split 10, 80 and 10.
		/// </summary>
		public List<TreeItem> PopulateComponentsForFolder(ScmTreeItem parentItem, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 120);
			try
			{
				monitor.Worked(10);
				List<TreeItem> children = new List<TreeItem>();
				if (projectArea != null)
				{
					List<ComponentWorkingCopy> components = registry.GetComponentsForProjectArea(projectArea, new SubProgressMonitor(monitor, 80));
					foreach (ComponentWorkingCopy comp in components)
					{
						ScmTreeItem item = new ScmTreeItem(comp.DisplayNameWithVisibility, ScmTreeItemType.COMPONENT, parentItem, comp);
						item.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
						item.SetTooltip();
						children.Add(item);
					}
				}
				children.Sort(new TreeItemComparator());
				return children;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		private TreeItem CreateComponentsFolder(TreeItem parent)
		{
			// Expects to be called on the Streams root, whose parent item's handle is the project
			// area. The ComponentFolderWorkingCopy handle is what GetComponentFolder later uses to
			// find this folder.
			ProjectAreaWorkingCopy pa = parent.Parent.Handle as ProjectAreaWorkingCopy;
			ScmTreeItem folder = new ScmTreeItem(SCMUILibraryResources.COMPONENTS, ScmTreeItemType.COMPONENT_FOLDER, parent, new ComponentFolderWorkingCopy(pa));
			folder.Clear();
			folder.Add(new UnresolvedChildrenPlaceholderItem(folder));
			return folder;
		}

		/// <summary>
		/// Acts only when the event's repository is this area's repository. If the component was
		/// created in a workspace and not in an editor context, it is treated like an add: a job
		/// finds this area's stream with the workspace id, sets its components in the registry and
		/// rebuilds its children. Either way, the new components are then offered to the components
		/// folder.
		/// </summary>
		private void Component_Created(Object sender, ComponentOperationEventArgs e)
		{
			if (e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				// if the component was created with a workspace then handle it as add
				if (e.workspace != null && !e.optionalEditorContext)
				{
					OperationRunner<Object, Object>.RunWithProgress job = null;
					OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
							new HiddenProgressViewer());
					OperationRunner<object, object> runner = backgroundRunner;
					if (job == null)
					{
						job = (object input, IProgressMonitor monitor) =>
						{
							monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
							try
							{
								StreamWorkingCopy streamWC = registry.GetStreamInProjectArea(projectArea, e.workspace.ItemId);
								if (streamWC != null)
								{
									lock (streamWC)
									{
										registry.SetAllComponentsForStream(streamWC, e.componentsWithHierarchy);
										TreeItem streamItem = ScmTreeItemUtil.FindStream(rootItem, streamWC);
										if (streamItem != null)
										{
											PopulateChildrenComponentItems(streamItem as ScmTreeItem, new SubProgressMonitor(monitor, 80));
										}
									}
								}
								return null;
							}
							finally
							{
								monitor.Worked(10);
								monitor.Done();
							}
						};
					}

					runner.Run(job, new Object(), null);
				}
				// always add it to the project area as well
				AddNewComponentsToFolder(e.components);
			}
		}

		/// <summary>
		/// Keeps only components owned by this project area or one of its team areas and adds them
		/// to the registry. If the folder item exists, a background job clears it and rebuilds its
		/// children from the registry. The rebuild runs even when no component qualified.
		/// </summary>
		private void AddNewComponentsToFolder(List<ComponentWorkingCopy> comps)
		{
			// only add it to the folder if it belongs to the project area or it's child team area
			List<ComponentWorkingCopy> appropriateComps = new List<ComponentWorkingCopy>();
			foreach (ComponentWorkingCopy cwc in comps)
			{
				if (projectArea.DTO.ItemId.Equals(cwc.OwnerId) || IsChildTeamArea(cwc.OwnerId))
				{
					appropriateComps.Add(cwc);
				}
			}
			registry.AddComponentsForProjectArea(projectArea, appropriateComps);
			ScmTreeItem folderItem = GetComponentFolder();
			if (folderItem != null)
			{
				OperationRunner<Object, Object>.RunWithProgress job = null;
				OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
							new HiddenProgressViewer());
				OperationRunner<object, object> runner = backgroundRunner;
				if (job == null)
				{
					job = (object input, IProgressMonitor monitor) =>
					{
						monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
						try
						{
							folderItem.Clear();
							// A NullProgressMonitor keeps the folder listing from reporting into
							// this job's monitor.
							List<TreeItem> children = PopulateComponentsForFolder(folderItem, new NullProgressMonitor());
							children.Sort(new TreeItemComparator());
							foreach (TreeItem item in children)
							{
								folderItem.Add(item);
							}
							return null;
						}
						finally
						{
							monitor.Worked(10);
							monitor.Done();
						}
					};
				}

				runner.Run(job, new Object(), null);
			}
		}

		/// <summary>
		/// The workspace must resolve to a stream of this project area. The registry is updated
		/// synchronously before the background rebuild, which can then read the cached hierarchy
		/// (refresh=false).
		/// </summary>
		private void Component_Added(Object sender, ComponentOperationEventArgs e)
		{
			if (e.workspace != null && e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWC = registry.GetStreamInProjectArea(projectArea, e.workspace.ItemId);
				if (streamWC != null)
				{
					lock (streamWC)
					{
						registry.SetAllComponentsForStream(streamWC, e.componentsWithHierarchy);
						PopulateChildrenComponentsInBackground(streamWC, false);
					}
				}
			}
		}

		/// <summary>
		/// When the event carries full component data, the registry is updated and the rebuild uses
		/// the cache. With IdsOnly, the registry is not touched and the rebuild passes refresh=true
		/// instead.
		/// </summary>
		private void Component_Deleted(Object sender, ComponentOperationEventArgs e)
		{
			if (e.workspace != null && e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWC = registry.GetStreamInProjectArea(projectArea, e.workspace.ItemId);
				if (streamWC != null)
				{
					lock (streamWC)
					{
						if (!e.IdsOnly)
						{
							registry.SetAllComponentsForStream(streamWC, e.componentsWithHierarchy);
							PopulateChildrenComponentsInBackground(streamWC, false);
						}
						else
						{
							PopulateChildrenComponentsInBackground(streamWC, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Subscribed to ComponentRenamed. The registry copies in all of this area's streams are
		/// updated before each matching tree item is renamed.
		/// </summary>
		private void Component_Updated(Object sender, ComponentOperationEventArgs e)
		{
			if (e.components != null && e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				registry.UpdateComponentsInAllStreams(projectArea, e.components);
				foreach (ComponentWorkingCopy comp in e.components)
				{
					UpdateComponent(e.repository, comp);
				}
			}
		}

		/// <summary>
		/// Follows the same path as Component_Added: update the stream's components in the
		/// registry, then rebuild the stream's children from the cache.
		/// </summary>
		private void Component_HierarchyChanged(Object sender, ComponentOperationEventArgs e)
		{
			// component move operation
			if (e.workspace != null && e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWC = registry.GetStreamInProjectArea(projectArea, e.workspace.ItemId);
				if (streamWC != null)
				{
					lock (streamWC)
					{
						registry.SetAllComponentsForStream(streamWC, e.componentsWithHierarchy);
						PopulateChildrenComponentsInBackground(streamWC, false);
					}
				}
			}
		}

		/// <summary>
		/// Has no repository or project area check. A stream without an item under this root is
		/// skipped inside PopulateChildrenComponentsInBackground.
		/// </summary>
		private void RefreshComponentsForStream(Object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				// releasing stream changed the baseline set on a component
				StreamWorkingCopy streamWC = e.stream;
				lock (streamWC)
				{
					PopulateChildrenComponentsInBackground(streamWC, true);
				}
			}
		}

		/// <summary>
		/// Walks the direct children of the root (the stream items and the components folder) and
		/// renames every descendant component item with the given id, then re-sorts it under its
		/// own parent. Items under the folder get the visibility-decorated name, which matches
		/// PopulateComponentsForFolder; items under streams get the plain DisplayName.
		/// </summary>
		private void UpdateComponent(ITeamRepository repository, ComponentWorkingCopy component)
		{
			// look through all streams
			IEnumerator streams = rootItem.GetEnumerator();
			streams.Reset();
			while (streams.MoveNext())
			{
				Object streamTreeObj = streams.Current;
				ScmTreeItem streamTreeItem = streamTreeObj as ScmTreeItem;
				if (streamTreeItem != null)
				{
					List<ScmTreeItem> comps = streamTreeItem.FindAllChildComponentsMatchingId(component.ItemId);
					foreach (ScmTreeItem comp in comps)
					{
						if (comp != null)
						{
							if (streamTreeItem.Handle is ComponentFolderWorkingCopy)
							{
								comp.Name = component.DisplayNameWithVisibility;
								comp.SetTooltip();
							}
							else
							{
								comp.Name = component.DisplayName;
								comp.SetTooltip();
							}
							TreeItem compParent = comp.Parent;
							compParent.Remove(comp);
							compParent.InsertBySortAttribute(comp);
							// The tooltip of the stream or folder that holds the renamed component
							// is refreshed after each rename.
							streamTreeItem.SetTooltip();
						}
					}
				}
			}
		}

		/// <summary>
		/// A visibility change updates the component in the registry's workspaces and streams. The
		/// area's own component list is updated, and the folder rebuilt in the background, only
		/// when the folder item exists. Stream items are not renamed here.
		/// </summary>
		private void Component_AccessChanged(Object sender, ChangeComponentAccessOperationEventArgs e)
		{
			if (e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				List<ComponentWorkingCopy> comps = new List<ComponentWorkingCopy>();
				comps.Add(e.component);
				registry.UpdateComponentsInAllWorkspaces(comps);
				registry.UpdateComponentsInAllStreams(projectArea, comps);
				ScmTreeItem folderItem = GetComponentFolder();
				if (folderItem != null)
				{
					registry.UpdateComponentInProjectArea(projectArea, e.component);
					OperationRunner<Object, Object>.RunWithProgress job = null;
					OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
						new HiddenProgressViewer());
					OperationRunner<object, object> runner = backgroundRunner;
					if (job == null)
					{
						job = (object input, IProgressMonitor monitor) =>
						{
							monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
							try
							{
								monitor.Worked(10);
								folderItem.Clear();
								List<TreeItem> children = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
								children.Sort(new TreeItemComparator());
								foreach (TreeItem item in children)
								{
									folderItem.Add(item);
								}
								return null;
							}
							finally
							{
								monitor.Worked(10);
								monitor.Done();
							}
						};
					}

					runner.Run(job, new Object(), null);
				}
			}
		}

		/// <summary>
		/// After updating the registry's workspaces and streams, the handler returns if neither the
		/// old nor the new owner belongs to this project area. If both belong, the folder item is
		/// updated in place. Otherwise a job removes the component when the old owner was ours and
		/// adds it when the new owner's area is ours, rebuilding the folder each time. Example: old
		/// owner is a team area of ours and the new owner's area is ours, but the item is missing
		/// from the folder; the code falls through and the job removes, then adds back, which
		/// rebuilds the folder twice.
		/// </summary>
		private void Component_OwnerChanged(Object sender, ChangeComponentOwnerOperationEventArgs e)
		{
			if (e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				List<ComponentWorkingCopy> comps = new List<ComponentWorkingCopy>();
				comps.Add(e.component);
				registry.UpdateComponentsInAllWorkspaces(comps);
				registry.UpdateComponentsInAllStreams(projectArea, comps);
				if (!(projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner) || projectArea.DTO.ItemId.Equals(e.oldOwnerId)
								|| IsChildTeamArea(e.oldOwnerId)))
				{ // this component is not in our project area
					return;
				}
				// we are here because either the new owner or the old owner is in our project area

				if (projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner) && // new owner is in our project area
					(projectArea.DTO.ItemId.Equals(e.oldOwnerId) || IsChildTeamArea(e.oldOwnerId))) // and so was the old owner
				{
					// in this case, we simply need to update the component
					ScmTreeItem item = FindComponentTreeItemInFolder(e.component.ItemId);
					if (item != null)
					{
						item.Handle = e.component; // the newOwnerId wins in the end
						item.Name = e.component.DisplayNameWithVisibility;
						item.SetTooltip();
						return; // all done
					}
				}
				// if we reached here then either the newOwner or the oldOwner is not in our PA
				OperationRunner<object, object> backgroundRunner = new OperationRunner<object, object>(
						  new HiddenProgressViewer());
				backgroundRunner.Run(new OperationRunner<Object, Object>.RunWithProgress((Object input, IProgressMonitor monitor) =>
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
					try
					{
						if (projectArea.DTO.ItemId.Equals(e.oldOwnerId) || IsChildTeamArea(e.oldOwnerId))
						{
							// remove this component from our PA
							registry.RemoveComponentsForProjectArea(projectArea, comps);
							ScmTreeItem folder = GetComponentFolder();
							if (folder != null)
							{
								folder.Clear();
								List<TreeItem> children = PopulateComponentsForFolder(folder, new SubProgressMonitor(monitor, 40));
								children.Sort(new TreeItemComparator());
								foreach (TreeItem item in children)
								{
									folder.Add(item);
								}
							}
						}
						if (projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner))
						{
							// add this component to our PA
							registry.AddComponentsForProjectArea(projectArea, comps);
							ScmTreeItem folder = GetComponentFolder();
							if (folder != null)
							{
								folder.Clear();
								List<TreeItem> children = PopulateComponentsForFolder(folder, new SubProgressMonitor(monitor, 40));
								children.Sort(new TreeItemComparator());
								foreach (TreeItem item in children)
								{
									folder.Add(item);
								}
							}
						}
						return null;
					}
					finally
					{
						monitor.Worked(10);
						monitor.Done();
					}
				}
				), new Object(), null);
			}
		}

		/// <summary>
		/// Linear scan of the team areas listed in projectArea.teamAreas. It returns false when the
		/// list is empty or no ItemId matches.
		/// </summary>
		private bool IsChildTeamArea(String teamAreaId)
		{
			List<TeamAreaWorkingCopy> childTeamAreas = projectArea.teamAreas;
			foreach (TeamAreaWorkingCopy childTeamArea in childTeamAreas)
			{
				if (childTeamArea.ItemId.Equals(teamAreaId))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first direct child of the root whose handle is a ComponentFolderWorkingCopy,
		/// or null when there is none. Callers then skip their folder updates.
		/// </summary>
		private ScmTreeItem GetComponentFolder()
		{
			IEnumerator<TreeItem> children = rootItem.GetEnumerator();
			children.Reset();
			while (children.MoveNext())
			{
				ScmTreeItem child = children.Current as ScmTreeItem;
				if (child != null && child.Handle is ComponentFolderWorkingCopy)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Renames are applied only when the event carries a new name. The update starts from the
		/// root's enumerator.
		/// </summary>
		private void Baseline_Updated(Object sender, BaselineUpdateArgs e)
		{
			if (e.NewName != null)
			{
				ScmTreeItemUtil.UpdateComponentsWithBaseline(rootItem.GetEnumerator(), e.BaselineDTO, e.NewName);
			}

		}

		/// <summary>
		/// Unsubscribes the handlers listed below from the process, SCM and sync mediators.
		/// Removing with a fresh delegate works because .NET delegates are equal when they wrap the
		/// same method on the same target.
		/// </summary>
		public void RemoveSubscriptions()
		{
			mediator.ProjectAreasLoggedIn -= new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
			mediator.ProjectAreasRefreshed -= new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);
			scmEventMediator.ComponentCreated -= new EventHandler<ComponentOperationEventArgs>(Component_Created);
			scmEventMediator.ComponentAdded -= new EventHandler<ComponentOperationEventArgs>(Component_Added);
			scmEventMediator.ComponentRenamed -= new EventHandler<ComponentOperationEventArgs>(Component_Updated);
			scmEventMediator.ComponentDeleted -= new EventHandler<ComponentOperationEventArgs>(Component_Deleted);
			scmEventMediator.ComponentOwnerChanged -= new EventHandler<ChangeComponentOwnerOperationEventArgs>(Component_OwnerChanged);
			scmEventMediator.ComponentAccessChanged -= new EventHandler<ChangeComponentAccessOperationEventArgs>(Component_AccessChanged);
			scmEventMediator.ComponentHierarchyChanged -= new EventHandler<ComponentOperationEventArgs>(Component_HierarchyChanged);

			scmEventMediator.StreamCreated -= new EventHandler<StreamOperationEventArgs>(Stream_Added);
			scmEventMediator.StreamDeleted -= new EventHandler<StreamOperationEventArgs>(Stream_Deleted);
			scmEventMediator.StreamRefreshed -= new EventHandler<StreamOperationEventArgs>(Stream_Refreshed);
			scmEventMediator.StreamRenamed -= new EventHandler<StreamOperationEventArgs>(Stream_Renamed);
			scmEventMediator.StreamOwnerChanged -= new EventHandler<StreamOwnerChangedEventArgs>(Stream_OwnerChanged);
			scmEventMediator.StreamsRefreshed -= new EventHandler<ProjectAreaOperationEventArgs>(Streams_Refreshed);

			scmEventMediator.BaselineUpdated -= new EventHandler<BaselineUpdateArgs>(Baseline_Updated);

			if (syncCache != null)
			{
				SyncEventsMediator.DefaultInstance.DirtyComponentsEvent -= new SyncEventsMediator.DirtyComponentsHandler(Components_DirtyBaselineEvent);
			}

		}

		/// <summary>
		/// Runs synchronously: it clears the stream item, builds the cached component hierarchy
		/// into it when there is one, and returns its children copied into a list sorted by
		/// TreeItemComparator.
		/// </summary>
		public List<TreeItem> RepopulateStream(ScmTreeItem streamTreeItem, IProgressMonitor monitor)
		{
			List<IHierarchicalComponentWorkingCopy> componentHierarchy = registry.GetComponentHierarchyForStream(projectArea,
					streamTreeItem.Handle as StreamWorkingCopy, false, monitor);
			List<TreeItem> items = new List<TreeItem>();
			streamTreeItem.Clear();
			if (componentHierarchy != null)
			{
				CreateComponentTree(componentHierarchy, streamTreeItem);
			}
			foreach (TreeItem item in streamTreeItem)
			{
				items.Add(item);
			}
			items.Sort(new TreeItemComparator());
			return items;
		}

		/// <summary>
		/// Always includes the components folder.
		/// </summary>
		public List<TreeItem> RepopulateStreamsAndComponents(ScmTreeItem streamsTreeItem, IProgressMonitor monitor)
		{
			return RepopulateStreamsAndComponents(streamsTreeItem, true, monitor);
		}

		/// <summary>
		/// Example: the first call after construction uses RefreshStreams and clears the flag; the
		/// next call reads GetStreamsInProjectArea; after ProjectAreas_Refreshed the server is
		/// asked again. Streams are owner-filtered and each gets a placeholder. The folder is added
		/// when componentFolder is true, and the whole list is sorted. Progress is split 10, 60 and
		/// 20.
		/// </summary>
		public List<TreeItem> RepopulateStreamsAndComponents(ScmTreeItem streamsTreeItem, bool componentFolder, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
			try
			{
				List<TreeItem> children = new List<TreeItem>();
				monitor.Worked(10);
				List<StreamWorkingCopy> streams;
				if (firstTimeStreamsFetch)
				{
					streams = registry.RefreshStreams(projectArea, new SubProgressMonitor(monitor, 60));
					firstTimeStreamsFetch = false;
				}
				else
				{
					streams = registry.GetStreamsInProjectArea(projectArea, new SubProgressMonitor(monitor, 60));					
				}
				List<TreeItem> scmTreeItems = new List<TreeItem>();

				TANFilterManager filterManager = TANFilterManager.GetInstance();
				IList<String> ownerIdsIncluded, ownerIdsExcluded;
				filterManager.GetFilteredProcessAreas(projectArea.Parent, out ownerIdsIncluded,
						out ownerIdsExcluded, new SubProgressMonitor(monitor, 20));

				foreach (StreamWorkingCopy stream in streams)
				{
					if (filterManager.ShouldNotFilter(stream.DTO.Owner.ItemId, ownerIdsIncluded, ownerIdsExcluded))
					{
						ScmTreeItem childItem = new ScmTreeItem(stream.DisplayName, ScmTreeItemType.STREAM, streamsTreeItem, stream);
						childItem.Clear();
						childItem.Add(new UnresolvedChildrenPlaceholderItem(childItem));
						scmTreeItems.Add(childItem);
					}
				}
				children.AddRange(scmTreeItems);
				if (componentFolder)
				{
					children.Add(CreateComponentsFolder(streamsTreeItem));
				}
				children.Sort(new TreeItemComparator());
				return children;

			}
			finally
			{
				// Closes the monitor even when fetching or filtering throws.
				ProgressMonitorUtil.Done(monitor);
			}
		}

		#region dirty stuff

		/// <summary>
		/// The job's total work is (sources + targets) * 2, and each stream found takes 2 units;
		/// for example, 3 sources and 1 target give 8 units. Sources count only when they are
		/// streams. Both lists are resolved to a repository by URL, compared by repository id with
		/// this area's repository, and looked up as streams of this area before they are decorated.
		/// </summary>
		private void Components_DirtyBaselineEvent(Object sender, SyncEventsMediator.DirtyComponentsEventArgs e)
		{
			List<LoadedComponent> dirtyComponents = e.DirtyComponents;
			List<WorkspaceWrapper> dirtySources = e.ComponentSourceList;
			List<TargetWorkspace> dirtyTargets = e.ComponentTargetList;

			OperationRunner<Object, Object> backgroundRunner = new OperationRunner<Object, Object>(
					new HiddenProgressViewer());
			backgroundRunner.Run(new OperationRunner<Object, Object>.RunWithProgress((Object input, IProgressMonitor monitor) =>
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, (dirtySources.Count + dirtyTargets.Count) * 2);
				try
				{
					foreach (WorkspaceWrapper wrapper in dirtySources)
					{
						if (wrapper.IsStream)
						{
							ITeamRepository teamRepo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
							if (teamRepo != null && projectArea.Parent.RepositoryId.Equals(teamRepo.RepositoryId))
							{
								StreamWorkingCopy stream = registry.GetStreamInProjectArea(projectArea, wrapper.ItemId);
								if (stream != null)
								{
									HandleComponentBaselineDecorationinStream(stream, dirtyComponents, new SubProgressMonitor(monitor, 2));
								}
							}
						}
					}
					foreach (TargetWorkspace target in dirtyTargets)
					{
						ITeamRepository teamRepo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(target.RepositoryUrl);
						if (teamRepo != null && projectArea.Parent.RepositoryId.Equals(teamRepo.RepositoryId))
						{
							StreamWorkingCopy stream = registry.GetStreamInProjectArea(projectArea, target.WorkspaceItemId);
							if (stream != null)
							{
								HandleComponentBaselineDecorationinStream(stream, dirtyComponents, new SubProgressMonitor(monitor, 2));
							}
						}
					}

					return null;
				}
				finally
				{
					monitor.Worked(2);
					monitor.Done();
				}
			}
			), new Object(), null);
		}

		/// <summary>
		/// Returns early when the working copy, its DTO or the dirty list is null, when the stream
		/// has no item in the tree, or when the registry returns no components. Otherwise every
		/// tree item of each component is renamed with the non-dirty format. It gets the dirty
		/// format when an entry matches the stream's item id, the component's item id and the
		/// repository URI.
		/// </summary>
		private void HandleComponentBaselineDecorationinStream(StreamWorkingCopy workingCopy, List<LoadedComponent> dirtyComponents,
				IProgressMonitor monitor)
		{
			if (workingCopy == null || workingCopy.DTO == null || dirtyComponents == null)
			{
				return;
			}

			// obtain this stream tree item, if present
			ScmTreeItem streamTreeItem = FindStreamTreeItem(workingCopy.DTO.ItemId);
			if (streamTreeItem == null)
			{
				return;
			}

			List<ComponentWorkingCopy> comps = registry.GetComponentsForStream(workingCopy, new SubProgressMonitor(monitor, 1));
			if (comps == null)
			{
				return;
			}
			foreach (ComponentWorkingCopy comp in comps)
			{
				String newName = String.Format(ScmCommonConstants.ComponentNonDirtyBaselineFormat, new Object[] { comp.Name, comp.BaselineId, comp.BaselineName, '\u200E' });
				List<ScmTreeItem> items = streamTreeItem.FindAllChildComponentsMatchingId(comp.ItemId);
				foreach (ScmTreeItem item in items)
				{
					// The flag is set on the component working copy once per matching tree item; a
					// component with no matching item keeps its previous value.
					comp.IsAtBaseline = true;
					if (dirtyComponents.Exists(new System.Predicate<LoadedComponent>(delegate(LoadedComponent dirtyComp)
					{
						return dirtyComp.workspaceItemId == workingCopy.DTO.ItemId
								&& dirtyComp.componentItemId == comp.ItemId
								&& dirtyComp.repositoryUrl == workingCopy.Repository.ConnectionInfo.RepositoryURI;
					}
						)))
					{
						// this is a dirty component, so update the UI
						newName = String.Format(ScmCommonConstants.ComponentDirtyBaselineFormat, new Object[] { comp.Name, comp.BaselineId, comp.BaselineName, '\u200E' });
						comp.IsAtBaseline = false;
					}
					// We need to update the UI in any case though because the component may not be dirty any more.
					item.Name = newName;
					item.SetTooltip();
				}
			}
		}

		/// <summary>
		/// Searches only the direct children of the root, by the stream DTO's ItemId, and returns
		/// null when nothing matches.
		/// </summary>
		public ScmTreeItem FindStreamTreeItem(String itemId)
		{
			IEnumerator<TreeItem> enumerator = rootItem.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				TreeItem it = enumerator.Current;
				ScmTreeItem item = it as ScmTreeItem;
				if (item != null && item.Handle is StreamWorkingCopy)
				{
					StreamWorkingCopy wc = item.Handle as StreamWorkingCopy;
					if (wc.DTO.ItemId.Equals(itemId))
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches only the direct children of the components folder, by component ItemId, and
		/// returns null when there is no folder or no match.
		/// </summary>
		public ScmTreeItem FindComponentTreeItemInFolder(String itemId)
		{
			ScmTreeItem folder = GetComponentFolder();
			if (folder == null)
			{
				return null;
			}
			IEnumerator<TreeItem> iterator = folder.GetEnumerator();
			iterator.Reset();
			while (iterator.MoveNext())
			{
				TreeItem tItem = iterator.Current;
				ScmTreeItem item = tItem as ScmTreeItem;
				if (item != null && item.Handle is ComponentWorkingCopy)
				{
					ComponentWorkingCopy comp = item.Handle as ComponentWorkingCopy;
					if (comp.ItemId.Equals(itemId))
					{
						return item;
					}
				}
			}
			return null;
		}
		#endregion
	}
}
