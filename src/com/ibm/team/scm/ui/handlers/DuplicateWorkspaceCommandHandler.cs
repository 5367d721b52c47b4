/*
 * Offers a duplicate command for either a repository workspace or a stream, chosen by the
 * wrapper's IsStream flag, and opens the matching creation wizard seeded with the source object.
 * The Binding property pairs each command with its own can-execute and executed handlers. When the
 * source object is not already at hand, an OperationRunner fetches it in the background with a
 * status bar progress viewer. It then hands the result to a callback whose (sender, result,
 * isCancelled, error) shape matches the direct call. On the workspace path, active change sets
 * block the duplicate, and incoming, unresolved or outgoing changes each require a confirmation
 * before the wizard opens.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;

namespace com.ibm.team.scm.ui.handlers
{
    using com.ibm.team.scm.ui.resources;

    /// <summary>
    /// Duplicate workspace Command Handler. 
    /// </summary>
    public class DuplicateWorkspaceCommandHandler
    {
        /// <summary>
        /// Describes the source object: IsStream decides which command pair Binding returns, and
        /// Workspace, RepositoryURL and ViewHint are read by the handlers.
        /// </summary>
        private readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Owner element passed to the wizards and message dialogs.
        /// </summary>
        private readonly DependencyObject parent;

        /// <summary>
        /// Either argument may be null; a null wrapper makes Binding return null.
        /// </summary>
        public DuplicateWorkspaceCommandHandler (WorkspaceWrapper wrapper, DependencyObject parent)
        {
            this.wrapper = wrapper;
            this.parent = parent;
        }

        /// <summary>
        /// Return the duplicate workspace command binding
        /// </summary>
        public CommandBinding Binding
        {
            get 
            {
                // With no wrapper there is nothing to bind, so callers receive null and must
                // handle it.
                if (wrapper == null)
                {
                    return null;
                }
                else if (wrapper.IsStream == false)
                {
                    // Workspace wrappers get the DuplicateWorkspace command; stream wrappers get
                    // DuplicateStream in the branch below.
                    return new CommandBinding(SCMUILibraryCommands.DuplicateWorkspace, CmdExecuted_DuplicateWorkspace, CmdCanExecute_Workspace);
                }
                else
                {
                    return new CommandBinding(SCMUILibraryCommands.DuplicateStream, CmdExecuted_DuplicateStream, CmdCanExecute_Stream);
                }
            }
        }

        private void CmdCanExecute_Stream (object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when the parameter is a tree view whose selected item holds a
            // StreamWorkingCopy, or when a wrapper exists and its view hint is not ReadOnly; for
            // example, a read-only wrapper with no tree view parameter leaves the command
            // disabled.
            e.CanExecute = (e.Parameter is TreeView && GetStreamWorkingCopy(e.Parameter as TreeView) != null) ||
                           (wrapper != null && WrapperViewContext.ReadOnly.Equals(wrapper.ViewHint) == false);
        }
        
        private void CmdCanExecute_Workspace (object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the stream check, any tree view parameter enables this command without
            // looking at its selection.
            e.CanExecute = e.Parameter is TreeView 
                        || (wrapper != null && WrapperViewContext.ReadOnly.Equals(wrapper.ViewHint) == false);
        }

        private void CmdExecuted_DuplicateStream (object sender, ExecutedRoutedEventArgs e)
        {
            object obj = e.Parameter;
            // With a tree view parameter the stream comes from the current selection and the
            // wizard opens at once, reusing the callback with no cancel flag and no error.
            if (obj is TreeView)
            {
                StreamWorkingCopy workspace = GetStreamWorkingCopy(obj as TreeView);
                if (workspace != null)
                {
                    this.CreateDuplicateStream(sender, workspace, false, null);
                }
            }
            else if (wrapper != null)
            {
                // Otherwise the stream is fetched through an operation runner, with the sender as
                // the progress viewer's element and the fetching-stream text as its message.
                VsStatusbarProgressViewer statusbarProgressViewer = new VsStatusbarProgressViewer(sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_STREAM);
                OperationRunner<WorkspaceWrapper, StreamWorkingCopy> runner = new OperationRunner<WorkspaceWrapper, StreamWorkingCopy>(statusbarProgressViewer);
                // The runner passes the wrapper and a monitor to the fetch, then calls
                // CreateDuplicateStream with the result, a cancel flag and any exception.
                runner.Run((thiswrapper, monitor) => { return WorkspaceEditorUtil.GetStreamWorkingCopy(wrapper, monitor); },
                    wrapper, this.CreateDuplicateStream);
            }
        }
        
        private void CreateDuplicateStream(object sender, StreamWorkingCopy stream, Boolean isCancelled, Exception error)
        {
            // Cancellation and errors are only traced; the user sees no dialog in either case.
            if (isCancelled)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateNewRepositoryWorkspace operation cancelled. ");
                return;
            }
            if (error != null)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, error);
                return;
            }
            if (stream != null)
            {
                // Opens the new-stream wizard on the source stream's DTO and repository.
                NewStreamWizardController controller = new NewStreamWizardController(parent, stream.DTO, stream.Repository, true);
                controller.Show();
            }
            else
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateNewRepositoryWorkspace Failed to construct StreamWorkingCopy.");
            }
        }

        /// <summary>
        /// Determine if the selected item is a Stream
        /// </summary>
        private static StreamWorkingCopy GetStreamWorkingCopy(TreeView treeView)
        {
            // Casts the selection to TreeItem and returns its handle as a stream, or null when the
            // handle is another type, such as a workspace.
            TreeItem selectedItem = (TreeItem) treeView.SelectedItem;
            return selectedItem.Handle as StreamWorkingCopy; 
        }

        private void CmdExecuted_DuplicateWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            // A workspace already loaded into the wrapper is used directly; otherwise it is
            // fetched in the background with the same callback, so both paths end in
            // CreateDuplicateWorkspace.
            if (wrapper.Workspace != null)
            {
                this.CreateDuplicateWorkspace(sender, wrapper.Workspace, false, null);
            }
            else
            {
                VsStatusbarProgressViewer statusbarProgressViewer = new VsStatusbarProgressViewer(sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_WORKSPACE);
                OperationRunner<WorkspaceWrapper, Workspace> runner = new OperationRunner<WorkspaceWrapper, Workspace>(statusbarProgressViewer);

                runner.Run((thiswrapper, monitor) => { return WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor); },
                    wrapper, this.CreateDuplicateWorkspace);
            }
        }

        private void CreateDuplicateWorkspace(object sender, Workspace workspace, Boolean isCancelled, Exception error)
        {
            if (isCancelled)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateDuplicateWorkspace operation cancelled. ");
                return;
            }
            if (error != null)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, error);
                return;
            }
            if (workspace != null)
            {
                // The repository is resolved from the wrapper's URL, and the working copy built
                // here feeds every change check below.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                WorkspaceWorkingCopy wswc = new WorkspaceWorkingCopy(repo, workspace);
                bool hasActiveChangeSets = WorkspaceOperationHandlerUtils.HasActiveChangeSets(wswc);
                // Active change sets block duplication outright: an error dialog with message id,
                // user action and explanation is shown and no wizard opens.
                if (hasActiveChangeSets == true)
                {
                    MessageDetails details = new MessageDetails(ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS,
                                                                ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_MessageId,
                                                                ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserAction,
                                                                ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserExplanation);
                    MessageDialog.Error(parent, ScmUILibrary_VSResources.UNABLE_TO_CREATE_WORKSPACE, details);
                }
                else
                {
                    // Incoming and unresolved changes share a single confirmation; cancelling it
                    // returns before the outgoing check.
                    bool needToConfirm = WorkspaceOperationHandlerUtils.HasIncomingChanges(wswc);
                    needToConfirm = needToConfirm || (WorkspaceOperationHandlerUtils.HasUnresolvedChanges(wswc));

                    if (needToConfirm)
                    {
                        MessageBoxResult r = MessageDialog.OkCancel(parent, ScmUILibrary_VSResources.CONFIRM_CREATE_WORKSPACE,
                        ScmUILibrary_VSResources.CONFIRM_DUPLICATE_WORKSPACE_PENDING_CHANGES, MessageBoxResult.OK);
                        if (r != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    // Outgoing changes get a second, separate prompt, so a workspace with both
                    // unresolved and outgoing changes asks twice if the first is accepted; OK is
                    // the default button in both.
                    needToConfirm = WorkspaceOperationHandlerUtils.HasOutgoingChanges(wswc);
                    if (needToConfirm)
                    {
                        MessageBoxResult r = MessageDialog.OkCancel(parent, ScmUILibrary_VSResources.CONFIRM_CREATE_WORKSPACE,
                        ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_UNDELIVERED_CHANGES, MessageBoxResult.OK);
                        if (r != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    // The new repository workspace wizard opens on the working copy only after
                    // every check above has passed.
                    NewRepositoryWorkspaceWizardController controller = new NewRepositoryWorkspaceWizardController(parent, wswc);
                    controller.Show();
                }
            }
            else
            {
                // A null result with no error and no cancel is traced at info level and otherwise
                // ignored.
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateDuplicateWorkspace Failed to construct Workspace from wrapper.");
            }
        }
    }
}
