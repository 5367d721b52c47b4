/*
 * Unlocks the stream selected in a tree view, running the request on a blocking OperationRunner
 * behind a progress dialog. The completion callback reports errors or, on success, refreshes the
 * stream and the pending-changes cache. When locks owned by another user made the server cancel,
 * it asks once and reruns with unlockLockOfOther set.
 */
using System.Windows.Controls;
using com.ibm.team.scm.common;
using System.Windows.Input;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.events;
using System.Windows.Threading;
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
	public class UnlockStreamCommandHandler : AbstractUnlockStreamCommandHandler
	{
		private StreamWorkingCopy stream;
		private bool unlockLockOfOther;
		
		/// <summary>
		/// If the selected handle is not a StreamWorkingCopy, stream stays null.
		/// </summary>
		public UnlockStreamCommandHandler( TreeView parentUI ) : base(parentUI)
		{
			TreeItem selected = (TreeItem) parentUI.SelectedItem;
            object wrapped = selected.Handle;
			if ( wrapped is StreamWorkingCopy )
			{
				stream = wrapped as StreamWorkingCopy;
			}
		}

		protected override string ErrorMessage
		{
			get { return string.Format( SCMUILibraryResources.UNLOCK_STREAM_FAILED_MESSAGE, stream.DTO.Name ); }
		}
		
		protected override void PerformExecute( object sender, ExecutedRoutedEventArgs args )
		{
			// Cleared on each execution so a retry agreement never outlives one command.
			unlockLockOfOther = false;
			UnlockStream();
		}
		
		private void UnlockStream()
		{
			ProgressMonitorDialog dialog = new ProgressMonitorDialog( ParentControl, SCMUILibraryResources.UNLOCK_STREAM_TITLE );
			OperationRunner<StreamWorkingCopy, UnlockResourcesResultDTO> operationRunner = new OperationRunner<StreamWorkingCopy, UnlockResourcesResultDTO>( dialog );
			operationRunner.IsBlocking = true;
			// The stream is the runner input, so UnlockComplete receives it as streamWC.
			operationRunner.Run( UnlockStream, stream, UnlockComplete );
		}

		private UnlockResourcesResultDTO  UnlockStream( StreamWorkingCopy streamWorkingCopy, IProgressMonitor monitor )
		{
			monitor = ProgressMonitorUtil.BeginWork( monitor, SCMUILibraryResources.UNLOCK_STREAM_TITLE, 10 );
			try
			{
				// The current unlockLockOfOther value is passed through, so a rerun differs from
				// the first attempt only in this flag.
				return UnlockStream( stream.DTO.ItemId, stream.Repository.ConnectionInfo.RepositoryURI, unlockLockOfOther, new SubProgressMonitor( monitor, 10 ) );
			}
			finally
			{
				monitor.Done();
			}
		}

		private void UnlockComplete( StreamWorkingCopy streamWC, UnlockResourcesResultDTO result, bool isCancelled, Exception error )
		{
			try
			{
				if ( error != null )
				{
					ExceptionHandler.Handle( ParentControl, SCMUILibraryResources.UNLOCK_STREAM_FAILED_TITLE, string.Format( SCMUILibraryResources.UNLOCK_STREAM_FAILED_MESSAGE, streamWC.DTO.Name ), error );
				}
				else if ( !result.Cancelled )
				{
					// Success refreshes the stream through the event mediator and raises the
					// pending-changes sync cache event.
					ScmEventMediator.DefaultInstance.OnStreamRefreshed( stream.Repository, streamWC );
					PendingChangesSynchronizer.RaiseSyncCacheEvent();
				}
				else if ( !unlockLockOfOther && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0 )
				{
					// Shown only on a first attempt that reported others' locks; setting the flag
					// before UnlockStream keeps the prompt from repeating.
					if ( PromptOkCancel( SCMUILibraryResources.UNLOCK_STREAM_TITLE, SCMUILibraryResources.PROMPT_TO_UNLOCK_LOCK_OWNED_BY_OTHER ) )
					{
						unlockLockOfOther = true;
						UnlockStream();
					}
				}
			}
			catch ( Exception exc )
			{
				// Exceptions from the dialogs or events are only traced and do not leave the
				// callback.
				RTCTrace.Msg( TraceLevel.Warning, "UnlockStreamCommandHandler::UnlockComplete error " + exc );
			}
		}
	}
}
