/*
 * Unlocks one component, or its hierarchy when a subclass says so, starting from a tree-view
 * selection or a component wrapper. If the component's parent is a stream, the unlock request
 * targets that stream directly. Otherwise the workspace's outgoing flow stream is fetched first,
 * the user confirms, and the request targets that stream. Each stage runs on a blocking
 * OperationRunner behind a progress dialog, and its completion callback either reports the error,
 * fires refresh events, or offers one retry when locks owned by another user made the server
 * cancel. The unlockLockOfOther field carries that choice into the retry and is reset at the start
 * of each execution.
 */
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.events;
using System.Windows.Threading;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System;
using com.ibm.team.repository;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.client.rest.parameters;

using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;


namespace com.ibm.team.scm.ui.handlers
{
	/// <summary>
	/// The six readonly fields are captured once at construction and shared by both unlock paths;
	/// only unlockLockOfOther changes between calls.
	/// </summary>
	public class UnlockComponentCommandHandler : CommandHandler
	{
		private readonly String repositoryUrl;
		private readonly String componentId;
		private readonly String componentName;
		private readonly String workspaceId;
		private readonly String workspaceName;
		/// <summary>
		/// Chooses the path in PerformExecute and, in UnlockComponentComplete, which id the lock
		/// event reports.
		/// </summary>
		private readonly bool isStream;
		
		// Set to true if user chooses to unlock lock of other
		private bool unlockLockOfOther;
		
		/// <summary>
		/// Reads the selected tree item's handle; if it is not a ComponentWorkingCopy, every
		/// readonly field stays null. If a property read throws, the error is traced, fields
		/// assigned before the throw keep their values and the rest stay null.
		/// </summary>
		protected UnlockComponentCommandHandler( TreeView parentUI, ICommand command ) : base(parentUI, command)
		{
			TreeItem selected = (TreeItem) parentUI.SelectedItem;
            object wrapped = selected.Handle;
			if ( wrapped is ComponentWorkingCopy )
			{
				try
				{
					ComponentWorkingCopy component = wrapped as ComponentWorkingCopy;
					componentId = component.ItemId;
					componentName = component.Name;
					repositoryUrl = component.Repository.ConnectionInfo.RepositoryURI;
					workspaceId = component.Parent.ItemId;
					workspaceName = component.Parent.Name;
					isStream = component.Parent.Stream;
				}
				catch ( Exception exc )
				{
					RTCTrace.Msg( TraceLevel.Error, "UnlockComponentCommandHandler::UnlockComponentCommandHandler() error " + exc );
				}
			}
		}

		/// <summary>
		/// Binds the plain unlock command; subclasses use the protected constructor to supply their
		/// own command.
		/// </summary>
		public UnlockComponentCommandHandler( TreeView parentUI ) : this( parentUI, SCMUILibraryCommands.UnlockComponent )
		{
		}

		/// <summary>
		/// Takes every value from the wrapper instead of a tree selection, so the handler can be
		/// built outside a TreeView.
		/// </summary>
		public UnlockComponentCommandHandler( DependencyObject parentUI, ComponentWrapper component  ) : base(parentUI, SCMUILibraryCommands.UnlockComponent)
		{
	 		componentId = component.ComponentId;
			componentName = component.ComponentName;
			repositoryUrl = component.RepositoryURL;
			workspaceId = component.WorkspaceId;
			workspaceName = component.WorkspaceWrapper.Name;
			isStream = component.WorkspaceWrapper.IsStream;
		}
		
		public override string ActionTitle
		{
			get { return SCMUIConstants.UNLOCK_COMPONENT_ACTION_NAME; }
		}

		protected override string ErrorMessage
		{
			get { return string.Format( SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_MESSAGE, componentName ); }
		}

		/// <summary>
		/// Becomes unlockComponentHierarchy in the request that UnlockComponent builds.
		/// </summary>
		protected virtual bool IsUnlockHierarchy()
		{
			return false;
		}
		
		protected override void PerformExecute( object sender, ExecutedRoutedEventArgs args )
		{
			// Reset on every execution so an earlier agreement to unlock other users' locks never
			// carries into a new command.
			unlockLockOfOther = false;
			if ( isStream )
			{
				UnlockComponentInStream();
			}
			else
			{
				UnlockComponentInStreamOfWorkspace();
			}
		}
		
		private void UnlockComponentInStream()
		{
			// The runner calls the two-argument overload below with a null input and hands its
			// result or exception to UnlockComponentInStreamComplete.
			ProgressMonitorDialog dialog = new ProgressMonitorDialog( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE );
			OperationRunner<object, UnlockResourcesResultDTO> operationRunner = new OperationRunner<object, UnlockResourcesResultDTO>( dialog );
			operationRunner.IsBlocking = true;
			operationRunner.Run( UnlockComponentInStream, null, UnlockComponentInStreamComplete );
		}
		
		private UnlockResourcesResultDTO UnlockComponentInStream( object input, IProgressMonitor monitor )
		{
			// All 10 units of work go to the one sub-monitor, and Done runs in finally so the
			// monitor is closed even when UnlockComponent throws.
			monitor = ProgressMonitorUtil.BeginWork( monitor, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, 10 );
			try
			{
				// On this path workspaceId is itself the stream's id, because isStream was true.
				return UnlockComponent( componentId, workspaceId, repositoryUrl, new SubProgressMonitor( monitor, 10 ) );
			}
			finally
			{
				monitor.Done();
			}
		}

		private void UnlockComponentInStreamComplete( object input, UnlockResourcesResultDTO result, bool isCancelled, Exception error )
		{
			try
			{
				if ( error != null )
				{
					ExceptionHandler.Handle( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_TITLE, string.Format( SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_MESSAGE, componentName ), error );
				}
				else if ( !result.Cancelled )
				{
					// Success: resolve the repository client from the URL, then raise the refresh
					// and lock events.
					ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository( repositoryUrl );
					UnlockComponentComplete( repository, workspaceId );
				}
				else if ( !unlockLockOfOther && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0 )
				{
					// Reached only on a first attempt that reported locks held by others. On OK
					// the flag is set before rerunning, so UnlockComponent sends "continue" and
					// this prompt cannot come up a second time; on Cancel nothing more happens.
					if ( PromptOkCancel( SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, SCMUILibraryResources.PROMPT_TO_UNLOCK_LOCK_OWNED_BY_OTHER ) )
					{
						unlockLockOfOther = true;
						UnlockComponentInStream();
					}
				}
			}
			catch ( Exception exc )
			{
				// Exceptions from the dialogs or events are only traced, so they do not escape
				// this callback.
				RTCTrace.Msg( TraceLevel.Warning, "UnlockComponentCommandHandler::UnlockComponentInStreamComplete error " + exc );
			}
		}
		
		private void UnlockComponentInStreamOfWorkspace()
		{
			// First stage of the workspace path: look up the stream the workspace flows to before
			// any unlock is attempted.
			ProgressMonitorDialog dialog = new ProgressMonitorDialog( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE );
			OperationRunner<object, WorkspaceDetailsDTO> operationRunner = new OperationRunner<object, WorkspaceDetailsDTO>( dialog );
			operationRunner.IsBlocking = true;
			operationRunner.Run( FetchStreamForWorkspaceContainingComponent, null, StreamForWorkspaceFetched );
		}
		
		private WorkspaceDetailsDTO FetchStreamForWorkspaceContainingComponent( object input, IProgressMonitor monitor )
		{
			monitor = ProgressMonitorUtil.BeginWork( monitor, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, 10 );
			try
			{
				// A null result here means the workspace has no outgoing flow stream, which
				// StreamForWorkspaceFetched handles with a warning.
				return LockStreamOfWorkspaceCommandHandler.GetOutgoingFlowStream( repositoryUrl, workspaceId, new SubProgressMonitor( monitor, 10 ) );
			}
			finally
			{
				monitor.Done();
			}
		}

		private void StreamForWorkspaceFetched( object input, WorkspaceDetailsDTO streamDTO, bool isCancelled, Exception error )
		{
			try
			{
				if ( error != null )
				{
					ExceptionHandler.Handle( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_TITLE, string.Format( SCMUILibraryResources.ERROR_FETCHING_STREAM_FOR_WORKSPACE, workspaceName ), error );
				}
				else if ( streamDTO != null )
				{
					// The user must confirm unlocking the component in the named stream;
					// cancelling ends the command without sending any request.
					if ( PromptOkCancel( SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, string.Format( SCMUILibraryResources.PROMPT_TO_UNLOCK_COMPONENT_OF_WORKSPACE_IN_STREAM, workspaceName, streamDTO.Name, componentName ) ) )
					{
						UnlockComponentInStreamOfWorkspace( streamDTO );
					}
				}
				else
				{
					// No flow stream to unlock in, so only a warning is shown.
					MessageDialog.Warn( ParentControl, ErrorMessage, string.Format( SCMUILibraryResources.NO_STREAM_TO_UNLOCK, workspaceName ) );
				}
			}
			catch ( Exception exc )
			{
				RTCTrace.Msg( TraceLevel.Warning, "UnlockComponentCommandHandler::StreamForWorkspaceFetched error " + exc );
			}
		}

		private bool PromptOkCancel( String title, String message )
		{
			// Returns true only when the dialog result is OK.
			MessageBoxResult result = MessageDialog.OkCancel( ParentControl, title, message, MessageBoxResult.OK );
			return result == MessageBoxResult.OK;
		}

		private void UnlockComponentInStreamOfWorkspace( WorkspaceDetailsDTO streamDTO )
		{
			// Second stage, same runner pattern, but the fetched stream DTO is the runner input,
			// so both the work and completion callbacks receive it.
			ProgressMonitorDialog dialog = new ProgressMonitorDialog( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE );
			OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO> operationRunner = new OperationRunner<WorkspaceDetailsDTO, UnlockResourcesResultDTO>( dialog );
			operationRunner.IsBlocking = true;
			operationRunner.Run( UnlockComponentInStreamOfWorkspace, streamDTO, UnlockComponentInStreamOfWorkspaceComplete );
		}
		
		private UnlockResourcesResultDTO UnlockComponentInStreamOfWorkspace( WorkspaceDetailsDTO streamDTO, IProgressMonitor monitor )
		{
			monitor = ProgressMonitorUtil.BeginWork( monitor, SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, 10 );
			try
			{
				// Unlocks in the flow stream, using its own id and repository URL rather than the
				// workspace's.
				return UnlockComponent( componentId, streamDTO.ItemId, streamDTO.RepositoryURL, new SubProgressMonitor( monitor, 10 ) );
			}
			finally
			{
				monitor.Done();
			}
		}

		private void UnlockComponentInStreamOfWorkspaceComplete( WorkspaceDetailsDTO streamDTO, UnlockResourcesResultDTO result, bool isCancelled, Exception error )
		{
			try
			{
				if ( error != null )
				{
					ExceptionHandler.Handle( ParentControl, SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_TITLE, string.Format( SCMUILibraryResources.UNLOCK_COMPONENT_FAILED_MESSAGE, componentName ), error );
				}
				else if ( !result.Cancelled )
				{
					ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository( streamDTO.RepositoryURL );
					// The stream id drives the refresh, but since isStream is false,
					// UnlockComponentComplete reports the lock change under workspaceId.
					UnlockComponentComplete( repository, streamDTO.ItemId );
				}
				else if ( !unlockLockOfOther && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0 )
				{
					// Same single retry as the stream path, rerunning only the unlock stage with
					// the stream already fetched.
					if ( PromptOkCancel( SCMUILibraryResources.UNLOCK_COMPONENT_TITLE, SCMUILibraryResources.PROMPT_TO_UNLOCK_LOCK_OWNED_BY_OTHER ) )
					{
						unlockLockOfOther = true;
						UnlockComponentInStreamOfWorkspace( streamDTO );
					}
				}
			}
			catch ( Exception exc )
			{
				RTCTrace.Msg( TraceLevel.Warning, "UnlockComponentCommandHandler::UnlockComponentInStreamOfWorkspaceComplete error " + exc );
			}
		}


		/// <summary>
		/// Builds one ParmsUnlock for the component in the given stream and sends it in a single
		/// UnlockResources call. If the monitor is already cancelled, OperationCanceledException is
		/// thrown before any request is built.
		/// </summary>
		private UnlockResourcesResultDTO UnlockComponent( String componentId, String streamId, String repositoryUrl, IProgressMonitor monitor )
		{
			if ( monitor.Canceled )
			{
				throw new OperationCanceledException();
			}
			
			ParmsUnlock[] parmsUnlock = new ParmsUnlock[] 
				{ 
					new ParmsUnlock { 
									workspace = new ParmsWorkspace 		{ repositoryUrl = repositoryUrl, workspaceItemId = streamId },
									componentItemId = componentId,
									unlockComponentHierarchy = IsUnlockHierarchy()
					}
				};
			
			// The dilemma handler decides what happens to locks owned by someone else: "cancel" on
			// the first attempt, "continue" once the user has agreed.
			ParmsUnlockResources parmsUnlockResources = new ParmsUnlockResources { locks = parmsUnlock,
																				   lockDilemmaHandler = new ParmsLockDilemmaHandler
																				   {
																						currentUserDoesntOwnLock = unlockLockOfOther?"continue":"cancel"
																				   }
                                                                                 };

			return FilesystemClient.DefaultInstance.UnlockResources(null, parmsUnlockResources, monitor);
		}
		
		/// <summary>
		/// Refreshes the stream, announces the lock change with this handler as sender, and raises
		/// the pending-changes sync cache event. Example: for a workspace component, the refresh
		/// uses the flow stream id while the lock event uses workspaceId.
		/// </summary>
		private void UnlockComponentComplete( ITeamRepository repository, String streamId )
		{
			ScmEventMediator.DefaultInstance.OnStreamRefreshed( repository, streamId );
			ScmEventMediator.DefaultInstance.OnComponentLockedOrUnlocked( this, repository, isStream?streamId:workspaceId, componentId );
			PendingChangesSynchronizer.RaiseSyncCacheEvent();
		}
	}
}
