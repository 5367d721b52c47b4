using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.client;

namespace com.ibm.team.scm.common.events
{
	/// <summary>
    /// A singleton class event mediator for scm update events
	/// </summary>
	public class ScmEventMediator
	{
        public static ScmEventMediator DefaultInstance
        {
            get {
                // The lock makes creation happen once even when several threads ask at the same
                // time. Without it, two instances could be built, and each would subscribe to the
                // process mediator.
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new ScmEventMediator();
                    }
                }
                // Once created, the instance is never replaced, so returning it outside the lock
                // always gives the same object.
                return instance;
            }
        }

        /// <summary>
        /// The constructor is private, so DefaultInstance is the only way to get the mediator.
        /// </summary>
        private ScmEventMediator() : base() {
            // Repository list refreshes raised by the process mediator are forwarded to this
            // class's WorkspaceGroupsRefreshed listeners. Because the singleton is never released,
            // this subscription lasts for the life of the process.
            ProcessEventMediator.WorkspaceGroupsRefreshed += OnWorkspaceGroupsRefreshed;
        }
        


		/// <summary>
		/// Called when a workspace is created.
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceCreated;

		/// <summary>
		/// Called when a workspace is deleted.
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceDeleted;

		/// <summary>
		/// Called when a workspace is refreshed.
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceRefreshed;

		/// <summary>
		/// Called when a workspace is renamed.
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceRenamed;

		/// <summary>
		/// Called when a workspace is assigned a different owner.
		/// </summary>
		public event EventHandler<WorkspaceOwnerChangedEventArgs> WorkspaceOwnerChanged;

		/// <summary>
		/// Called when a workspace needs its components refreshed in the view
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> RefreshComponentsForWorkspace;

		/// <summary>
		/// Called when a repository is selected that does not have
		/// any workspaces, or when a workspace is selected that does
		/// not have any components.
		/// </summary>
		public event EventHandler<WorkspaceRepositoryEventArgs> WorkspaceGroupRefreshed;

		/// <summary>
		/// Called when the list of repositories has changed (e.g. add/delete).
		/// </summary>
		public event EventHandler<EventArgs> WorkspaceGroupsRefreshed;


        /// <summary>
        /// Called when user clicks LCS open.
        /// </summary>
        public event EventHandler<EventArgs> LCSOpenClicked;

        /// <summary>
        /// Notifies a new component was created.
        /// Listeners will add this to the list of components not yet loaded.
        /// </summary>
        public event EventHandler<ComponentOperationEventArgs> ComponentCreated;

        /// <summary>
        /// Notifies that a new component was added to the workspace.
        /// Listeners will reload the workspace and refresh components.
        /// </summary>
        public event EventHandler<ComponentOperationEventArgs> ComponentAdded;
        
        /// <summary>
		/// Notifies that a component was removed from a workspace.
        /// Listeners will reload the workspace and refresh components.
		/// </summary>
		public event EventHandler<ComponentOperationEventArgs> ComponentDeleted;

        /// <summary>
        /// Notifies that a single component had a single attribute change.
        /// Listeners will update the changed attribute.
        /// </summary>
        public event EventHandler<ComponentOperationEventArgs> ComponentRenamed;

        /// <summary>
        /// Notifies that a single component had an owner change.
        /// Listeners will update the corresponding workspace details.
        /// </summary>
        public event EventHandler<ChangeComponentOwnerOperationEventArgs> ComponentOwnerChanged;

        /// <summary>
        /// Notifies that a component had its access levels changed (i.e. make its owners publicly accessible)
        /// </summary>
        public event EventHandler<ChangeComponentAccessOperationEventArgs> ComponentAccessChanged;

        /// <summary>
        /// Notifies listeners that there has been a component hierarchy change
        /// </summary>
        public event EventHandler<ComponentOperationEventArgs> ComponentHierarchyChanged;
        
        /// <summary>
        /// Called when creating a snapshot from LCE in editor, and a component was selected to be added or replaced.
        /// </summary>
        public event EventHandler<AddBaselinedComponentInEditorEventArgs> BaselinedComponentAddedInEditor;
        /// <summary>
        /// Called when creating a snapshot in the editor.
        /// </summary>
        public event EventHandler<AddSnapshotInEditorEventArgs> SnapshotAddedInEditor;
        /// <summary>
        /// Called when adding new components to the workspace in the editor context.
        /// </summary>
        public event EventHandler<AddWorkspaceComponentsInEditorEventArgs> WorkspaceComponentsAddedInEditor;
        /// <summary>
        /// Called when a component owner is changed in editor.
        /// </summary>
        public event EventHandler<ChangeComponentOwnerOperationEventArgs> ComponentOwnerChangedInEditor;

		/// <summary>
		/// Called when a stream is created.
		/// </summary>
		public event EventHandler<StreamOperationEventArgs> StreamCreated;

		/// <summary>
		/// Called when a stream is refreshed.
		/// </summary>
		public event EventHandler<StreamOperationEventArgs> StreamRefreshed;

		/// <summary>
		/// Called when a stream is renamed.
		/// </summary>
		public event EventHandler<StreamOperationEventArgs> StreamRenamed;

		/// <summary>
		/// Called when a stream is deleted.
		/// </summary>
		public event EventHandler<StreamOperationEventArgs> StreamDeleted;

		/// <summary>
		/// Called when a stream is assigned a different owner.
		/// </summary>
		public event EventHandler<StreamOwnerChangedEventArgs> StreamOwnerChanged;

		/// <summary>
		/// Called when a stream needs its components refreshed in the view
		/// </summary>
		public event EventHandler<StreamOperationEventArgs> RefreshComponentsForStream;

		/// <summary>
		/// Called when a repository is selected that does not have
		/// any streams, or when a stream is selected that does
		/// not have any components.
		/// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> StreamsRefreshed;

        /// <summary>
        /// A list of change sets have to be refreshed 
        /// </summary>
        public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsRefreshed;

        /// <summary>
        /// A list of change sets have been discarded 
        /// </summary>
        public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsDiscarded;

        /// <summary>
        /// Called when resources in a sandbox has been unlocked
        /// </summary>
        public event EventHandler<ResourceUnlockEventArgs> ResourceUnlocked;

        /// <summary>
        /// Called when the locks of resources have been transferred to another user
        /// </summary>
        public event EventHandler<ResourceTransferEventArgs> ResourceTransferred;

        /// <summary>
        /// A list of change sets have been suspended
        /// </summary>
        public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsSuspended;

        /// <summary>
        /// A list of suspended change sets have been resumed
        /// </summary>
        public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsResumed;

        /// <summary>
        /// A list of suspended change sets have been discarded
        /// </summary>
        public event EventHandler<ChangeSetOperationEventArgs> SuspendedChangeSetsDiscarded;

		/// <summary>
		/// Called when a any SCM preferences are updated
		/// </summary>
		public event EventHandler<ScmPreferencesEventArgs> ScmPreferencesChanged;
		/// <summary>
		/// Called when the version id preferences have been updated
		/// </summary>
		public event EventHandler<EventArgs> VersionIdPreferencesChanged;

        //RealSync specific
        /// <summary>
        /// Called when a folder is shared
        /// </summary>
        public event EventHandler<ShareDisconnectFolderEventArgs> FoldersShared;

        /// <summary>
        /// Called whe a folder is disconnected
        /// </summary>
        public event EventHandler<ShareDisconnectFolderEventArgs> FoldersDisconnected;

        /// <summary>
        /// Raise this event when, even if the component is not loaded in the workspace , the files are out of sync. Can happen with 'load new components'
        /// </summary>
        public event EventHandler<ResourcesOutOfSyncEventArgs> ResourcesOutOfSync;

        /// <summary>
        /// Called when a baseline is updated
        /// </summary>
        public event EventHandler<BaselineUpdateArgs> BaselineUpdated;

        /// <summary>
        /// Called when a component is locked or unlocked
        /// </summary>
        public event EventHandler<ComponentLockStatusChangeEventArgs> ComponentLockStatusChanged;

		/// <summary>
		/// Called when flow target is added on the workspaceitem
		/// </summary>
		public event EventHandler<FlowTargetAddedEventArgs> FlowTargetsAdded;

        public void OnWorkspaceCreated(object sender, WorkspaceWorkingCopy workspace) {
            if (WorkspaceCreated != null) {
                WorkspaceCreated(sender, new WorkspaceOperationEventArgs(workspace));
            }
        }
        
        /// <summary>
        /// One event is raised per workspace, in list order. Deleting three workspaces means three
        /// WorkspaceDeleted calls. An empty list raises nothing.
        /// </summary>
        public void OnWorkspaceDeleted(object sender, List<WorkspaceWorkingCopy> workspaces) {
            if (WorkspaceDeleted != null) {
                // The list is only walked when at least one listener exists. With no listeners, a
                // null list is never touched.
                foreach (WorkspaceWorkingCopy wsWc in workspaces) {
                    WorkspaceDeleted(sender, new WorkspaceOperationEventArgs(wsWc));
                }
            }
        }

        /// <summary>
        /// This overload passes the components created with the workspace, so listeners can show
        /// them without fetching them again.
        /// </summary>
        public void OnWorkspaceCreated(object sender, WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components) {
            if (WorkspaceCreated != null) {
                WorkspaceCreated(sender, new WorkspaceOperationEventArgs(workspace, components));
            }
        }


        public void OnWorkspaceRefreshed(object sender, WorkspaceWorkingCopy workspace) {
			if (WorkspaceRefreshed != null) {
				WorkspaceRefreshed(sender, new WorkspaceOperationEventArgs(workspace));
			}
		}

		/// <summary>
		/// This overload reports the mediator itself as the sender.
		/// </summary>
		public void OnWorkspaceRefreshed(WorkspaceWorkingCopy workspace) {
			if (WorkspaceRefreshed != null) {
				WorkspaceRefreshed(this, new WorkspaceOperationEventArgs(workspace));
			}
		}

		/// <summary>
		/// Fires when we want the page to refresh the components for the workspace.
		/// 
		/// Currently used when the user clicks "Refresh Workspace" to ensure the parts
		/// that aren't observing the workspace itself get updated too.
		/// </summary>
		/// <param name="sender">The event originator</param>
		/// <param name="workspace">The workspace to refresh</param>
		public void OnRefreshComponentsForWorkspace(object sender, WorkspaceWorkingCopy workspace) {
			if (RefreshComponentsForWorkspace != null) {
				RefreshComponentsForWorkspace(sender, new WorkspaceOperationEventArgs(workspace));
			}
		}

		/// <summary>
		/// Fire when the owner of a workspace changed and what the old owner was 
		/// </summary>
		/// <param name="workspace">The workspace</param>
		/// <param name="oldContributor">The old owner</param>
		public void OnWorkspaceOwnerChanged(WorkspaceWorkingCopy workspace, ContributorWorkingCopy oldContributor) {
			if (WorkspaceOwnerChanged != null) {
				WorkspaceOwnerChanged(this, new WorkspaceOwnerChangedEventArgs(workspace, oldContributor));
			}
		}

		/// <summary>
		/// Fires when we want the page to refresh the workspaces for the repository.  This
		/// is used when the repository doesn't have any workspaces.
		/// </summary>
		/// <param name="repository">The repository to refresh</param>
		/// <param name="sender">The event originator</param>
		public void OnWorkspaceGroupRefreshed(object sender, ITeamRepository repository) {
			if (WorkspaceGroupRefreshed != null) {
				WorkspaceGroupRefreshed(sender, new WorkspaceRepositoryEventArgs(repository));
			}
		}

        /// <summary>
        /// This overload is the handler subscribed in the constructor, so forwarded refreshes
        /// always have the mediator as their sender.
        /// </summary>
        public void OnWorkspaceGroupsRefreshed() {
            if (WorkspaceGroupsRefreshed != null) {
                WorkspaceGroupsRefreshed(this, new EventArgs());
            }
        }

		public void OnFlowTargetsAdded(string workspaceItemId) {
			if(FlowTargetsAdded != null) {
				FlowTargetsAdded(this, new FlowTargetAddedEventArgs(workspaceItemId));
			}
		}
        
        public void OnLCSOpen() {
            if (LCSOpenClicked != null) {
                LCSOpenClicked(this, new EventArgs());
            }
        }

		/// <summary>
		/// Fires when we want to indicate that the parent's groups were refreshed.
		/// This is used when the repo view opens.
		/// </summary>
		/// <param name="sender"></param>
		public void OnWorkspaceGroupsRefreshed(object sender) {
			// Callers choose the sender here, which lets listeners tell apart who started the
			// refresh.
			if (WorkspaceGroupsRefreshed != null) {
				WorkspaceGroupsRefreshed(sender, new EventArgs());
			}
		}

		/// <summary>
		/// Fires when a workspace is renamed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="workspace">The renamed workspace</param>
		public void OnWorkspaceRenamed(object sender, WorkspaceWorkingCopy workspace) {
			if (WorkspaceRenamed != null) {
				WorkspaceRenamed(sender, new WorkspaceOperationEventArgs(workspace));
			}
		}

        public void OnComponentAdded(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components) {
            if (ComponentAdded != null) {
                ComponentAdded(sender, new ComponentOperationEventArgs(repository, workspace, components));
            }
        }

		/// <summary>
		/// This overload reports a creation outside the editor, so editorContext is false.
		/// </summary>
		public void OnComponentCreated(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components) {
			OnComponentCreated(sender,repository,workspace,components, false);
		}

		public void OnComponentCreated(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components, bool editorContext) {
			if (ComponentCreated != null) {
                ComponentCreated(sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext));
            }

        }

        /// <summary>
        /// Hierarchical components use the same ComponentCreated event. Listeners have to handle
        /// args built from either list type.
        /// </summary>
        public void OnComponentCreated(object sender, ITeamRepository repository, Workspace workspace, List<IHierarchicalComponentWorkingCopy> hComponents) {
            if (ComponentCreated != null) {
                ComponentCreated(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
            }
        }
		

        /// <summary>
        /// This overload reports a deletion outside the editor, so editorContext is false.
        /// </summary>
        public void OnComponentDeleted(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components) {
			OnComponentDeleted(sender,repository,workspace,components, false);
		}

		public void OnComponentDeleted(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components, bool editorContext) {
			if (ComponentDeleted != null) {
				ComponentDeleted(sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext));
			}
		}

        public void OnComponentDeleted(object sender, ITeamRepository repository, Workspace workspace, List<IHierarchicalComponentWorkingCopy> hComponents) {
            if (ComponentDeleted != null) {
                ComponentDeleted(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
            }
        }

        /// <summary>
        /// Deletions known only by component id still raise ComponentDeleted, with the mediator as
        /// the sender.
        /// </summary>
        public void OnComponentDeleted(ITeamRepository repository, Workspace workspace, List<String> componentIds) {
            if (ComponentDeleted != null) {
                ComponentDeleted(this, new ComponentOperationEventArgs(repository, workspace, componentIds));
            }
        }

		/// <summary>
		/// This overload reports a rename outside the editor, so editorContext is false.
		/// </summary>
		public void OnComponentRenamed(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components) {
			OnComponentRenamed(sender,repository,workspace,components, false);
		}

		public void OnComponentRenamed(object sender, ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components, bool editorContext) {
			if (ComponentRenamed != null) {
				// A snapshot of the invocation list is taken so each listener can be called on its
				// own. A listener that throws is logged and the remaining listeners still receive
				// the rename.
				Delegate[] listeners = ComponentRenamed.GetInvocationList();

				foreach (var listener in listeners) {
					try {
						// A new event args object is built for every listener, so a listener that
						// changes its args cannot affect what later listeners see. Exceptions
						// thrown by the handler come back through DynamicInvoke and land in the
						// catch below.
						listener.DynamicInvoke(sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext));
					} catch (Exception dynamicInvokeEx) {
						// Only a warning is traced. The exception is not rethrown, so the caller
						// never learns that a listener failed.
						RTCTrace.Msg(TraceLevel.Warning, "Error responding to component update : " + dynamicInvokeEx.Message);
					}
				}
			}
		}

		/// <summary>
		/// This overload reports an owner change outside the editor. Changes made in the editor go
		/// through OnComponentOwnerChangedInEditor instead.
		/// </summary>
		public void OnComponentOwnerChanged(object sender, ITeamRepository repository, ComponentWorkingCopy component, string oldOwnerId, string newOwnerId, string newOwnerName, bool isContributor, string newProjectAreaId)
		{
			OnComponentOwnerChanged(sender, repository, component, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId, false);
		}

        public void OnComponentOwnerChanged(object sender, ITeamRepository repository, ComponentWorkingCopy component, string oldOwnerId, string newOwnerId, string newOwnerName, bool isContributor, string newProjectAreaId, bool editorContext)
        {
			if (ComponentOwnerChanged != null)
			{
				// Both the old and the new owner ids are passed, so listeners can move the
				// component from one owner's view to the other's.
				ComponentOwnerChanged(sender, new ChangeComponentOwnerOperationEventArgs(repository, component, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId, editorContext));
			}
		}

        public void OnComponentAccessChanged(object sender, ITeamRepository repository, ComponentWorkingCopy component, string newVisibility, string newDefersToItemId) {
            if (ComponentAccessChanged != null) {
                ComponentAccessChanged(sender, new ChangeComponentAccessOperationEventArgs(repository, component, newVisibility, newDefersToItemId));
            }
        }


        public void OnComponentHierarchyChanged(object sender, ITeamRepository repository, Workspace workspace, List<IHierarchicalComponentWorkingCopy> hComponents) {
            if (ComponentHierarchyChanged != null) {
                ComponentHierarchyChanged(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
            }
        }

        /// <summary>
        /// eventsKey is passed through unchanged, so listeners can check whether an editor event
        /// belongs to them.
        /// </summary>
        public void OnBaselinedComponentAddedInEditor(object sender, string repositoryUri, BasicWorkspaceDetails workspace, BaselineDTO baseline, string componentId, string componentName, List<BaselinedComponent> baselinedComponentsToAdd, List<BaselinedComponent> baselinedComponentsToReplaceAndAdd, bool replace, bool isHierarchicalOperation, string eventsKey, bool isAddAndReplace) {
            if (BaselinedComponentAddedInEditor != null) {
                BaselinedComponentAddedInEditor(sender, new AddBaselinedComponentInEditorEventArgs(repositoryUri, workspace, baseline, componentId, componentName, baselinedComponentsToAdd, baselinedComponentsToReplaceAndAdd, replace, isHierarchicalOperation, eventsKey, isAddAndReplace));
            }
        }
        public void OnSnapshotAddedInEditor(object sender, ITeamRepository repository, BasicWorkspaceDetails workspace, List<BaselinedComponent> baselinedComponents, List<BaselinedComponent> baselinedComponentsToReplaceAndAdd, bool replace, bool isHierarchicalOperation, string eventsKey) {
            if (SnapshotAddedInEditor != null) {
                SnapshotAddedInEditor(sender, new AddSnapshotInEditorEventArgs(repository, workspace, baselinedComponents, baselinedComponentsToReplaceAndAdd, replace, isHierarchicalOperation, eventsKey));
            }
        }
        public void OnWorkspaceComponentsAddedInEditor(object sender, ITeamRepository repository, BasicWorkspaceDetails workspace, 
			BasicWorkspaceDetails seedWorkspace, List<ComponentWorkingCopy> components, List<ComponentWorkingCopy> componentsToAdd, List<ComponentWorkingCopy> componentsToReplaceAndAdd, 
			bool replace, bool isHierarchicalOperation, string eventsKey, bool isAddAndReplace) {
            if (WorkspaceComponentsAddedInEditor != null) {
                WorkspaceComponentsAddedInEditor(sender, new AddWorkspaceComponentsInEditorEventArgs(repository, workspace, seedWorkspace, components, componentsToAdd, componentsToReplaceAndAdd, replace, isHierarchicalOperation, eventsKey, isAddAndReplace));
            }
        }
        /// <summary>
        /// This raises a separate event from ComponentOwnerChanged, and the args are built without
        /// the editorContext flag.
        /// </summary>
        public void OnComponentOwnerChangedInEditor(object sender, ITeamRepository repository, ComponentWorkingCopy component, string oldOwnerId, string newOwnerId, string newOwnerName, bool isContributor, string newProjectAreaId) {
            if (ComponentOwnerChangedInEditor != null) {
                ComponentOwnerChangedInEditor(sender, new ChangeComponentOwnerOperationEventArgs(repository, component, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId));
            }
        }

        public void OnChangeSetsRefreshed(object sender, string repositoryURL, List<string> changesetIdList) {
            if (ChangeSetsRefreshed != null) {
                // The same guarded pattern as the component rename: each listener runs separately,
                // and one failure does not stop the others from refreshing their change sets.
                Delegate[] listeners = ChangeSetsRefreshed.GetInvocationList();

                foreach (var listener in listeners) {
                    try {
                        // Every listener gets its own args instance. The change set id list itself
                        // is the same list object for all of them.
                        listener.DynamicInvoke(sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList));
                    } catch (Exception dynamicInvokeEx) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset refresh : " + dynamicInvokeEx.Message);
                    }
                }
            }
        }

        public void OnChangeSetsDiscarded(object sender, string repositoryURL, List<string> changesetIdList) {
            if (ChangeSetsDiscarded != null) {
                // Discards are guarded listener by listener, like refreshes, so every view gets
                // the chance to drop the discarded change sets.
                Delegate[] listeners = ChangeSetsDiscarded.GetInvocationList();

                foreach (var listener in listeners) {
                    try {
                        listener.DynamicInvoke(sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList));
                    } catch (Exception dynamicInvokeEx) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset discard : " + dynamicInvokeEx.Message);
                    }
                }
            }
        }

        public void OnChangeSetsSuspended(object sender, string repositoryURL, List<string> changesetIdList) {
            if (ChangeSetsSuspended != null) {
                ChangeSetsSuspended(sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList));
            }
        }

        public void OnChangeSetsResumed(object sender, string repositoryURL, List<string> changesetIdList) {
            if (ChangeSetsResumed != null) {
                ChangeSetsResumed(sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList));
            }
        }

        public void OnSuspendedChangeSetsDiscarded(object sender, string repositoryURL, List<string> changesetIdList) {
            if (SuspendedChangeSetsDiscarded != null) {
                SuspendedChangeSetsDiscarded(sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList));
            }
        }

        public void OnResourcesTransferred(object sender, List<ResourceTransferEventArgs.ResourceData> resourcesList) {
            if (ResourceTransferred != null) {
                ResourceTransferred(sender, new ResourceTransferEventArgs(resourcesList));
            }
        }

        public void OnResourcesUnlocked(object sender, List<ResourceUnlockEventArgs.ResourceData> resourcesList) {
            if (ResourceUnlocked != null) {
                // Unlock notifications are guarded per listener as well. With three listeners
                // where the second throws, the first and third still run and one warning is
                // traced.
                Delegate[] listeners = ResourceUnlocked.GetInvocationList();

                foreach (var listener in listeners) {
                    try {
                        listener.DynamicInvoke(sender, new ResourceUnlockEventArgs(resourcesList));
                    } catch (Exception dynamicInvokeEx) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to resource unlock : " + dynamicInvokeEx.Message);
                    }
                }
            }
        }

        public void OnStreamCreated(object sender, StreamWorkingCopy stream) {
			if (StreamCreated != null) {
				StreamCreated(sender, new StreamOperationEventArgs(stream));
			}
		}

		public void OnStreamCreated(object sender, StreamWorkingCopy stream, List<ComponentWorkingCopy> components) {
			if (StreamCreated != null) {
				StreamCreated(sender, new StreamOperationEventArgs(stream, components));
			}
		}

		public void OnStreamRefreshed(object sender, StreamWorkingCopy stream) {
			if (StreamRefreshed != null) {
				StreamRefreshed(sender, new StreamOperationEventArgs(stream));
			}
		}

		public void OnStreamRefreshed(StreamWorkingCopy stream) {
            if (StreamRefreshed != null) {
                StreamRefreshed(this, new StreamOperationEventArgs(stream));
            }
        }

        // RDP structure refresh.
        public void OnStreamRefreshed(ITeamRepository repository, string streamId) {
            if( StreamRefreshed != null)
            {
                StreamRefreshed(this, new StreamOperationEventArgs(repository, streamId));
            }
        }

        /// <summary>
		/// Fires when we want the page to refresh the components for the stream.
		/// 
		/// Currently used when the user clicks "Refresh Stream" to ensure the parts
		/// that aren't observing the stream itself get updated too.
		/// </summary>
		/// <param name="sender">The event originator</param>
		/// <param name="stream">The stream to refresh</param>
		public void OnRefreshComponentsForStream(object sender, StreamWorkingCopy stream) {
			if (RefreshComponentsForStream != null) {
				RefreshComponentsForStream(sender, new StreamOperationEventArgs(stream));
			}
		}


        /// <summary>
        /// Fire when the owner of a stream changed and what the old owner was
        /// </summary>
        /// <param name="stream">The stream</param>
        /// <param name="oldProjectArea">The old owner</param>
        public void OnStreamOwnerChanged(StreamWorkingCopy stream, ProjectAreaWorkingCopy oldProjectArea)
        {
            if (StreamOwnerChanged != null)
            {
                StreamOwnerChanged(this, new StreamOwnerChangedEventArgs(stream, oldProjectArea));
            }
        }

        /// <summary>
        /// Fires when we want the page to refresh the streams for the project area.  This
        /// is used when the project area doesn't have any streams.
        /// </summary>
        /// <param name="projectArea">The project area to refresh</param>
        /// <param name="sender">The event originator</param>
        public void OnStreamsRefreshed(object sender, ProjectAreaWorkingCopy projectArea)
        {
            if (StreamsRefreshed != null)
            {
                // The single project area is wrapped in a one-element list, because the event args
                // take a list.
                List<ProjectAreaWorkingCopy> projectAreaList = new List<ProjectAreaWorkingCopy>();
                projectAreaList.Add(projectArea);
                ProjectAreaOperationEventArgs eventArg = new ProjectAreaOperationEventArgs(projectAreaList);
                StreamsRefreshed(sender, eventArg);
            }
        }

		/// <summary>
		/// Fires when a stream is renamed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="stream">The renamed stream</param>
		public void OnStreamRenamed(object sender, StreamWorkingCopy stream) {
			if (StreamRenamed != null) {
				StreamRenamed(sender, new StreamOperationEventArgs(stream));
			}
		}

        /// <summary>
        /// One StreamDeleted event is raised per stream, in list order. An empty list raises
        /// nothing.
        /// </summary>
        public void OnStreamDeleted(object sender, List<StreamWorkingCopy> streams) {
			if (StreamDeleted != null) {
                foreach (StreamWorkingCopy streamWc in streams) {
                    StreamDeleted(sender, new StreamOperationEventArgs(streamWc));
                }
			}
		}

		/// <summary>
		/// The caller's args object goes to listeners as it is; no new args are built here.
		/// </summary>
		public void OnScmPreferencesChanged(object sender, ScmPreferencesEventArgs args) {
			if (ScmPreferencesChanged != null)
			{
				ScmPreferencesChanged(sender, args);
			}
		}

		/// <summary>
		/// The caller's args object goes to listeners as it is; no new args are built here.
		/// </summary>
		public void OnVersionIdPreferencesChangedEvent(object sender, EventArgs args) {
			if (VersionIdPreferencesChanged != null)
			{
				VersionIdPreferencesChanged(sender, args);
			}
		}
        
        public void OnResourcesOutOfSync(string sandbox, List<string> resources)
        {
            if (ResourcesOutOfSync != null)
            {
                // This loop has no try/catch, unlike the other per-listener loops. An exception
                // from any listener ends the loop, skips the later listeners, and propagates to
                // the caller.
                Delegate[] listeners = ResourcesOutOfSync.GetInvocationList();
                foreach (var listener in listeners)
                {
                    listener.DynamicInvoke(this, new ResourcesOutOfSyncEventArgs(sandbox, resources));
                }
            }
        }


        //RealSync specific
        public void OnFoldersShared(string sandbox, List<string> folders)
        {
            if (FoldersShared != null)
            {
                FoldersShared(this, new ShareDisconnectFolderEventArgs(sandbox, folders));
            }
        }

        public void OnFoldersDisconnected(string sandbox, List<string> folders)
        {
            if (FoldersDisconnected != null)
            {
                FoldersDisconnected(this, new ShareDisconnectFolderEventArgs(sandbox, folders));
            }
        }

        public void OnComponentLockedOrUnlocked(object sender, ITeamRepository repository, string streamId, string componentId)
        {
            // No braces are used, so the if governs only the single invoke line below it.
            if (ComponentLockStatusChanged != null)
                ComponentLockStatusChanged(sender, new ComponentLockStatusChangeEventArgs(repository, streamId, componentId));
        }

        public void OnBaselineUpdated(object sender, BaselineDTO baselineDTO, string newName, string newDescription)
        {
            if (BaselineUpdated != null)
                BaselineUpdated(sender, new BaselineUpdateArgs(baselineDTO, newName, newDescription));
        }

        #region private fields
            /// <summary>
            /// This is created lazily by DefaultInstance under lockInstance and is never reset.
            /// </summary>
            private static ScmEventMediator instance = null;
            /// <summary>
            /// This dedicated object guards instance creation and is not used for anything else.
            /// </summary>
            private static object lockInstance = new object();
        #endregion
        
	}
}
