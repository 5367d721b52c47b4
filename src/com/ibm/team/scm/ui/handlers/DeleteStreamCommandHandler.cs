/*
 * Deletes the stream selected in a tree after a chain of confirmations and reports the result to
 * other views. The constructor reads the tree selection once, so each handler instance is bound to
 * the stream selected when it was built. PerformExecute asks for confirmation and lets
 * MoveOrphanedSnapshotUtil veto the delete. DeleteStream then optionally asks for a peer workspace
 * and runs the server delete through an OperationRunner. DeleteComplete reports an error, or
 * raises the stream-deleted event and a pending-changes sync. The run delegate and DeleteComplete
 * share the isCancellable flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client.registry;

namespace com.ibm.team.scm.ui.handlers
{
    public class DeleteStreamCommandHandler : CommandHandler 
    {
        private TreeView parent;
        private StreamWorkingCopy stream;
        private ITeamRepository repository;
        /// <summary>
        /// Cleared by the run delegate once DeleteWorkspace has returned; after that DeleteComplete
        /// ignores a cancelled flag, so a delete that did reach the server is still reported.
        /// </summary>
        private bool isCancellable = true;
        
        public DeleteStreamCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.DeleteStream)
        {                    
            parent = parentUI;
            // Reads the selection at construction time; if its handle is not a StreamWorkingCopy,
            // stream and repository stay null.
            TreeItem treeItem = (TreeItem)parent.SelectedItem;

            Object obj = treeItem.Handle;

            if (obj is StreamWorkingCopy)
            {
                stream = obj as StreamWorkingCopy;
                repository = stream.Repository;
            }
        }

        #region Atributes
        public override string ActionTitle
        {
            get { return SCMUIConstants.DELETE_STREAM_ACTION_NAME; }
        }

        protected override string ErrorMessage
        {
            get { return string.Format(SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE, this.stream.DTO.Name); }
        }
        #endregion
        #region Overridden Method
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Cancel is the default answer, so only an explicit OK continues.
            MessageBoxResult answer = MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE, string.Format(SCMUILibraryResources.CONFIRM_DELETE_STREAM_MESSAGE, this.stream.DTO.Name), MessageBoxResult.Cancel);
            if (answer == MessageBoxResult.OK)
            {
                MoveOrphanedSnapshotUtil moveSnapshot = new MoveOrphanedSnapshotUtil(this.parent, this.repository, this.stream.DTO);
                // A false result from MoveOrphanedSnapshots stops the delete before any further
                // prompt.
                bool continueDelete = moveSnapshot.MoveOrphanedSnapshots();
                if (continueDelete)
                {
                    DeleteStream();
                }
            }
        }
        #endregion
        #region Private Action
        /// <summary>
        /// The method to delete stream
        /// 
        /// Initialize the dialogs
        /// If user answer "Yes" to "Safely Delete Stream" message 
        /// Prompt WorkspaceStreamPickerDialog
        /// Handle dialog effect
        /// Initialize progress monitoring dialog
        /// </summary>
        private void DeleteStream()
        {
            // Answering No skips the picker and leaves peerWorkspaceId empty; Yes requires
            // choosing a workspace, and cancelling the picker aborts the whole delete.
            MessageBoxResult userSelect = MessageDialog.YesNo(SCMUILibraryResources.SAFELY_DELETE_STREAM_TITLE, SCMUILibraryResources.SAFELY_DELETE_STREAM_MESSAGE, MessageBoxResult.Yes);
            String peerWorkspaceId = String.Empty;
            WorkspaceStreamPickerDataContext psContext;
            WorkspaceStreamPickerDialog psDialog;
            if (userSelect == MessageBoxResult.Yes)
            {
                psContext = new WorkspaceStreamPickerDataContext(repository);
                psDialog = new WorkspaceStreamPickerDialog(parent, psContext);
                psDialog.ShowModalDialog();
                if (psDialog.DialogResult == true)
                {
                    peerWorkspaceId = psDialog.SelectedWorkspace.ItemId;
                    // Picking the stream being deleted resets the id to empty, the same as
                    // answering No.
                    if (peerWorkspaceId == stream.DTO.ItemId)
                    {
                        peerWorkspaceId = string.Empty;
                    }
                }
                else
                {
                    // user pressed cancel. Return
                    return;
                }
            }

            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(parent, SCMUILibraryResources.DELETE_STREAM_TITLE);
            OperationRunner<StreamWorkingCopy, object> operationRunner = new OperationRunner<StreamWorkingCopy, object>(progressMonitor);
            operationRunner.IsBlocking = true;
            operationRunner.Run(
                delegate(StreamWorkingCopy input, IProgressMonitor monitor)
                {
                    // 12 units of work in total: 1 before the server call, 10 for DeleteWorkspace
                    // and 1 in finally.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DELETE_STREAM_TITLE, 12);
                    try
                    {
                        monitor.Worked(1);

                        // Cancellation is checked only here, before the server call; once
                        // DeleteWorkspace has started it runs to the end.
                        if (monitor.Canceled)
                        {
                            throw new OperationCanceledException();
                        }

                        //delete stream
                        FilesystemClient.DefaultInstance.DeleteWorkspace(repository, 
                            stream.DTO.ItemId,
                            stream.DTO.Name,
                            peerWorkspaceId,
                                                                                                   true,
                                                                                                   new SubProgressMonitor(monitor, 10));
                        // Reached only when DeleteWorkspace returned without throwing.
                        isCancellable = false;

                        return stream;
                    }
                    finally
                    {
                        monitor.Worked(1);
                        monitor.Done();
                    }
                },

                stream,

                new OperationRunner<StreamWorkingCopy, object>.RunCompleted(DeleteComplete));
        }

        private void DeleteComplete(StreamWorkingCopy streamWC, object result, bool isCancelled, Exception error)
        {
            try
            {
                // Cancellation is honoured only while isCancellable is still true; e.g. a cancel
                // during the first unit returns quietly, but a cancel flagged after the delete
                // falls through to the reporting below.
                if (isCancelled && isCancellable)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(parent, SCMUILibraryResources.DELETE_STREAM_FAILED_TITLE, string.Format(SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE, streamWC.DTO.Name), error);
                }
                else
                {
                    // notify listeners that the stream was deleted
                    List<StreamWorkingCopy> deletedStreams = new List<StreamWorkingCopy>();
                    deletedStreams.Add(streamWC);

                    // Listeners receive a one-element list holding the deleted stream.
                    ScmEventMediator.DefaultInstance.OnStreamDeleted(this.parent, deletedStreams);

                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "DeleteStreamCommandHandler::DeleteComplete error " + e);
            }

        }
        #endregion
    }
}
