/*
 * Builds the WPF command bindings for source-control actions on workspaces, streams, components
 * and snapshots, and holds the private static handlers behind the simpler ones. Some factory
 * methods wire a command from SCMUILibraryCommands straight to an Executed/CanExecute pair in this
 * class. Others build a separate handler object around a tree view or a wrapper and return that
 * object's binding. Handlers take their target from the command parameter. A TreeView or
 * CustomTreeView is read through its selected TreeItem's Handle, and a WorkspaceWrapper is first
 * re-fetched through an OperationRunner, whose callback then opens the wizard or dialog. Refresh
 * commands fetch nothing here; they only raise events on ScmEventMediator.DefaultInstance, passing
 * the tree view as the source.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.editors.component;
using com.ibm.team.scm.ui.editors.snapshot;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.commands
{
    /// <summary>
    /// Has no fields, so every binding it returns depends only on the arguments of its factory
    /// call. Factories that take a tree view or wrapper build a new handler object on each call,
    /// which ties that binding to that one view or item.
    /// </summary>
    public static class SCMUILibraryCommandHandlers
    {

        #region Create Command Binding for Define Components

        /// <summary>
        /// Wires NewRepositoryWorkspace to its handlers in this class; its CanExecute always
        /// answers true.
        /// </summary>
        public static CommandBinding CreateNewWorkspaceCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.NewRepositoryWorkspace,
                            new ExecutedRoutedEventHandler(CmdExecuted_NewRepositoryWorkspace),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_NewRepositoryWorkspace)));
        }

       /// <summary>
       /// Wires NewComponent to handlers here; CanExecute enables it for a TreeView parameter, and
       /// for a WorkspaceWrapper unless that wrapper's view hint is ModelRelatedItem.
       /// </summary>
       public static CommandBinding CreateNewComponentCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.NewComponent,
                            new ExecutedRoutedEventHandler(CmdExecuted_NewComponent),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_NewComponent)));
        }

       /// <summary>
       /// The handler keeps the wrapper and parent it is given, so a binding made here acts only on
       /// that one workspace.
       /// </summary>
       public static CommandBinding CreateDuplicateWorkspaceCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
       {
           DuplicateWorkspaceCommandHandler handler = new DuplicateWorkspaceCommandHandler(wrapper, parent);
           return handler.Binding;
       }

      /// <summary>
      /// Overload for workspaces; the same handler type also accepts a SnapshotWrapper in the
      /// overload below.
      /// </summary>
      public static CommandBinding CreateCopyUrlCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
       {
           CopyUrlCommandHandler handler = new CopyUrlCommandHandler(wrapper, parent);
           return handler.Binding;
       }

      public static CommandBinding CreateCopyUrlCommandBinding(SnapshotWrapper wrapper, DependencyObject parent)
      {
          CopyUrlCommandHandler handler = new CopyUrlCommandHandler(wrapper, parent);
          return handler.Binding;
      }

      /// <summary>
      /// Wires RefreshStream; its handler raises one stream-refreshed event per selected stream
      /// item.
      /// </summary>
      public static CommandBinding CreateRefreshStreamCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.RefreshStream,
                            new ExecutedRoutedEventHandler(CmdExecuted_RefreshStream),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshStream)));

        }

      /// <summary>
      /// Wires RefreshStreams; its handler acts only when the Streams placeholder node under a
      /// project area is selected.
      /// </summary>
      public static CommandBinding CreateRefreshStreamsCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.RefreshStreams,
                            new ExecutedRoutedEventHandler(CmdExecuted_RefreshStreams),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshStreams)));
        }

      /// <summary>
      /// Wires RefreshWorkspace; its handler raises one workspace-refreshed event per selected
      /// workspace item.
      /// </summary>
      public static CommandBinding CreateRefreshWorkspaceCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.RefreshWorkspace,
                            new ExecutedRoutedEventHandler(CmdExecuted_RefreshWorkspace),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshWorkspace)));
        }

      /// <summary>
      /// Unlike most handler-object factories here, this one builds the CommandBinding itself from
      /// two of the handler's methods instead of reading a Binding property.
      /// </summary>
      public static CommandBinding CreateDeleteWorkspaceCommandBinding(TreeView selectedTreeView)
       {
           DeleteRepositoryWorkspaceCommandHandler handler = new DeleteRepositoryWorkspaceCommandHandler(selectedTreeView);

           return (new CommandBinding(SCMUILibraryCommands.DeleteWorkspace,
                            new ExecutedRoutedEventHandler(handler.CmdExecuted_DeleteWorkspace),
                            new CanExecuteRoutedEventHandler(handler.CmdCanExecute_DeleteWorkspace)));
       }


        /// <summary>
        /// Wires RefreshWorkspaces to the group handler, which needs an ITeamRepository as the
        /// selected handle.
        /// </summary>
        public static CommandBinding CreateRefreshWorkspaceGroupCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.RefreshWorkspaces,
                            new ExecutedRoutedEventHandler(CmdExecuted_RefreshWorkspaceGroup),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshWorkspaceGroup)));
        }

     
      /// <summary>
      /// Wires RefreshWorkspaceGroups; its handler only fires when the selected handle is the
      /// process UI's DummyHandle.
      /// </summary>
      public static CommandBinding CreateRefreshWorkspaceGroupsCommandBinding() 
        {
            return (new CommandBinding(SCMUILibraryCommands.RefreshWorkspaceGroups,
                            new ExecutedRoutedEventHandler(CmdExecuted_RefreshWorkspaceGroups),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshWorkspaceGroups)));
    
        }



        /// <summary>
        /// Same pattern as the delete-workspace factory: the binding is assembled here from the
        /// handler's Executed and CanExecute methods.
        /// </summary>
        public static CommandBinding CreateDeleteComponentCommandBinding(TreeView selectedTreeView)
        {
            DeleteComponentCommandHandler handler = new DeleteComponentCommandHandler(selectedTreeView);
            return (new CommandBinding(SCMUILibraryCommands.DeleteComponent,
                            new ExecutedRoutedEventHandler(handler.CmdExecuted_DeleteComponent),
                            new CanExecuteRoutedEventHandler(handler.CmdCanExecute_DeleteComponent)));
        }


        
      /// <summary>
      /// Binds NewComponentBaseline to methods of a handler that keeps the selected tree view.
      /// </summary>
      public static CommandBinding CreateNewBaselineCommandBinding(TreeView selectedTreeView)
       {
           NewComponentBaselineCommandHandler handler = new NewComponentBaselineCommandHandler(selectedTreeView);
           return (new CommandBinding(SCMUILibraryCommands.NewComponentBaseline,
                            new ExecutedRoutedEventHandler(handler.CmdExecuted_NewComponentBaseline),
                            new CanExecuteRoutedEventHandler(handler.CmdCanExecute_NewComponentBaseline)));


       }
      
        public static CommandBinding CreateRenameComponentCommandBinding(TreeView selectedTreeView)
        {
            RenameComponentCommandHandler handler = new RenameComponentCommandHandler(selectedTreeView);
            return (handler.Binding );
        }



   

        /// <summary>
        /// The handler is built around one component wrapper and its owning UI element, so each
        /// component needs its own binding.
        /// </summary>
        public static CommandBinding CreateOpenComponentEditorCommandBinding(ComponentWrapper compWrapper, DependencyObject obj) 
        {
            OpenComponentCommandHandler handler = new OpenComponentCommandHandler(compWrapper,obj);
            return handler.Binding;
        }

        public static CommandBinding CreateChangeComponentOwnerCommandBinding(TreeView selectedTreeView) 
        {
            ChangeComponentOwnerCommandHandler handler = new ChangeComponentOwnerCommandHandler(selectedTreeView);
            return handler.Binding;
        }
      
       public static CommandBinding CreateChangeComponentAccessCommandBinding(TreeView selectedTreeView){
            ChangeComponentAccessCommandHandler handler = new ChangeComponentAccessCommandHandler(selectedTreeView);
            return handler.Binding;
        }
        
        /// <summary>
        /// Builds the same handler type from the same argument as
        /// CreateChangeComponentAccessCommandBinding, so the two factories return equivalent
        /// bindings.
        /// </summary>
        public static  CommandBinding CreateChangeComponentAccessControlCommandBinding(TreeView selectedTreeView)
        {
            ChangeComponentAccessCommandHandler handler = new ChangeComponentAccessCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

        public static CommandBinding CreateDeleteStreamCommandBinding(TreeView selectedTreeView)
        {
            DeleteStreamCommandHandler handler = new DeleteStreamCommandHandler(selectedTreeView);
            return (handler.Binding);
        }


        public static CommandBinding CreateLockStreamCommandBinding(TreeView selectedTreeView)
        {
            LockStreamCommandHandler handler = new LockStreamCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      public static CommandBinding CreateUnlockStreamCommandBinding(TreeView selectedTreeView)
        {
            UnlockStreamCommandHandler handler = new UnlockStreamCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      public static CommandBinding CreateLockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            LockStreamOfWorkspaceCommandHandler handler = new LockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      public static CommandBinding CreateUnlockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            UnlockStreamOfWorkspaceCommandHandler handler = new UnlockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      public static CommandBinding CreateLockComponentCommandBinding(TreeView selectedTreeView)
        {
            LockComponentCommandHandler handler = new LockComponentCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      public static CommandBinding CreateUnlockComponentCommandBinding(TreeView selectedTreeView)
        {
            UnlockComponentCommandHandler handler = new UnlockComponentCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      /// <summary>
      /// The variable has the base lock-component handler type while the instance is the hierarchy
      /// handler, so Binding is read from the hierarchy instance.
      /// </summary>
      public static CommandBinding CreateLockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            LockComponentCommandHandler handler = new LockComponentHierarchyCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      /// <summary>
      /// Same pairing as the lock case: the variable has the base unlock type, and the instance is
      /// the hierarchy handler.
      /// </summary>
      public static CommandBinding CreateUnlockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            UnlockComponentCommandHandler handler = new UnlockComponentHierarchyCommandHandler(selectedTreeView);
            return (handler.Binding);
        }

      

        public static CommandBinding CreateRenameWorkspaceCommandBinding(TreeView selectedTreeView) 
        {
            RenameWorkspaceCommandHandler handler = new RenameWorkspaceCommandHandler(selectedTreeView);

            return handler.Binding;
        }

        /// <summary>
        /// Each workspace gets its own open handler, which keeps the wrapper and the parent element
        /// passed in.
        /// </summary>
        public static CommandBinding CreateOpenWorkspaceCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
        {
            OpenWorkspaceCommandHandler openCmdhandler = new OpenWorkspaceCommandHandler(wrapper, parent);
            return openCmdhandler.Binding;
        }

      /// <summary>
      /// Snapshot counterpart of the workspace open binding, built around a SnapshotWrapper.
      /// </summary>
      public static CommandBinding CreateOpenSnapshotCommandBinding(SnapshotWrapper wrapper, DependencyObject parent)
        {
            OpenSnapshotCommandHandler openCmdhandler = new OpenSnapshotCommandHandler(wrapper, parent);
            return openCmdhandler.Binding;
        }

        
        public static CommandBinding CreateAddSubcomponentCommandBinding(TreeView selectedTreeView) 
        {
            AddSubcomponentHandler handler = new AddSubcomponentHandler(selectedTreeView);
            return (handler.Binding);
        } 
        
        public static CommandBinding CreateRemoveAsSubcomponentCommandBinding(TreeView selectedTreeView) 
        {
            RemoveAsSubcomponentHandler handler = new RemoveAsSubcomponentHandler(selectedTreeView);
            return (handler.Binding);
        }
        #endregion
        
        /// <summary>
        /// Turns a tree item's handle into a WorkspaceWrapper. A workspace takes its repository URI
        /// from Parent.ConnectionInfo and a stream from Repository.ConnectionInfo, and both take
        /// their Workspace DTO. Any other handle type, a null DTO or an empty URI returns null. For
        /// example, a ProjectAreaWorkingCopy handle matches neither branch, so ws stays null and
        /// null is returned.
        /// </summary>
        static WorkspaceWrapper GetWorkspaceWrapper(TreeItem treeItem)
        {
            object treeItemHandle = treeItem.Handle;
            string repositoryAddress = null;
            Workspace ws = null;

            WorkspaceWrapper wrapper = null;
            if (treeItemHandle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy workspaceWc = treeItemHandle as WorkspaceWorkingCopy;
                repositoryAddress = workspaceWc.Parent.ConnectionInfo.RepositoryURI;
                ws = workspaceWc.DTO;
            }
            else if(treeItemHandle is StreamWorkingCopy)
            {
                StreamWorkingCopy streamWc = treeItemHandle as StreamWorkingCopy;
                repositoryAddress = streamWc.Repository.ConnectionInfo.RepositoryURI;
                ws = streamWc.DTO;
            }
            if (ws != null && !string.IsNullOrEmpty(repositoryAddress))
            {
                // Id, name and stream flag come from the DTO itself; the describing-DTO argument
                // is passed as null.
                wrapper = new WorkspaceWrapper(repositoryAddress, ws.ItemId, ws.Name, ws, null, ws.Stream);
            }

            return wrapper;
        }
       
        public static CommandBinding CreateRenameStreamCommandBinding(TreeView selectedTreeView)
        {
            RenameStreamCommandHandler handler = new RenameStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }




        #region Command Handlers for Define Repository Wrokspaces

        /// <summary>
        /// Command Handler for Create 'New Repository Workspace'
        /// </summary>
        private static void CmdExecuted_NewRepositoryWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter picks the route. A TreeView is read through its selected item. A
            // WorkspaceWrapper must first be fetched from the repository before the wizard can
            // open.
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                // With a stream selected, the wizard is seeded with that stream; any other
                // selection opens it without one.
                if (treeItem.Handle is StreamWorkingCopy)
                {
                    StreamWorkingCopy streamWorkingCopy = treeItem.Handle as StreamWorkingCopy;
                    NewRepositoryWorkspaceWizardController wizardController = new NewRepositoryWorkspaceWizardController(treeView, streamWorkingCopy);
                    wizardController.Show();
                }
                else
                {
                    NewRepositoryWorkspaceWizardController wizardController = new NewRepositoryWorkspaceWizardController(treeView);
                    wizardController.Show();
                }

            }
            else if (parameter is WorkspaceWrapper)
            {
                WorkspaceWrapper wrapper = parameter as WorkspaceWrapper;
                    // Only stream wrappers are handled; a non-stream wrapper falls through and the
                    // command does nothing.
                    if(wrapper.IsStream)
                    {
                        // The status-bar viewer, owned by the sending element, shows the
                        // fetching-stream message while the runner reports progress.
                        VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_STREAM);
                        OperationRunner<WorkspaceWrapper, StreamWorkingCopy> runner = new OperationRunner<WorkspaceWrapper, StreamWorkingCopy>(viewer);
                        // Run receives the fetch delegate, the wrapper as its input, and
                        // CreateNewRepositoryWorkspace as the callback that receives the fetched
                        // StreamWorkingCopy.
                        runner.Run(
                            delegate(WorkspaceWrapper thiswrapper, IProgressMonitor monitor)
                            {
                                StreamWorkingCopy workspaceWc = WorkspaceEditorUtil.GetStreamWorkingCopy(thiswrapper, monitor);
                                               
                                return workspaceWc;
                            },
                            wrapper,
                            CreateNewRepositoryWorkspace);
                    }
            }
        }

        /// <summary>
        /// Completion callback for the stream fetch. It checks cancellation, then error, then a
        /// null result, and each case traces and stops. The wizard opens only when the run was
        /// neither cancelled nor failed and returned a stream. Cancellation is traced at Info
        /// level, and errors and a null stream at Warning.
        /// </summary>
        private static void CreateNewRepositoryWorkspace(object sender,StreamWorkingCopy stream,bool isCancelled,Exception error) 
        {
            if (isCancelled)
            {
                RTCTrace.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewRepositoryWorkspace operation cancelled. ");
                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, error);
                return;
            }
            if (stream != null)
            {
                // The sender handed to the callback becomes the wizard's owning element.
                NewRepositoryWorkspaceWizardController wizardController = new NewRepositoryWorkspaceWizardController(sender as DependencyObject, stream);
                wizardController.Show();
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "SCMUILibraryCommandHandlers.CmdExecuted_NewRepositoryWorkspace StreamWorkingCopy is null");
            }

        }

        /// <summary>
        /// Command Handler for checking whether 'New Repository Workspace' can be executed
        /// </summary>
        private static void CmdCanExecute_NewRepositoryWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled, even for parameter types the Executed handler ignores.
            e.CanExecute = true;
        }

        #endregion

        #region Command Handlers for New Component

        /// <summary>
        /// Command Handler for Create 'New Component'
        /// </summary>
        private static void CmdExecuted_NewComponent(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                // Only a selected workspace leads anywhere; any other handle type leaves the
                // command without effect.
                WorkspaceWorkingCopy workspaceWorkingCopy = treeItem.Handle as WorkspaceWorkingCopy;

                if (workspaceWorkingCopy != null)
                {
                    CreateNewComponentDialog ccd = new CreateNewComponentDialog(treeView, false);
                    // The dialog needs the workspace's repository (its Parent) and its DTO to
                    // create the component in that workspace.
                    ccd.CreateNewComponent(workspaceWorkingCopy.Parent, workspaceWorkingCopy.DTO);

                }
            }
            else if (parameter is WorkspaceWrapper)
            {
             
                // The try only covers starting the run; failures reported to the callback arrive
                // through its error argument.
                try
                {
                    WorkspaceWrapper wrapper = parameter as WorkspaceWrapper;
 

                    VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_WORKSPACE);
                    OperationRunner<WorkspaceWrapper, WorkspaceWrapper> runner = new OperationRunner<WorkspaceWrapper, WorkspaceWrapper>(viewer);
                    runner.Run(
                        delegate(WorkspaceWrapper thiswrapper, IProgressMonitor monitor)
                        {
                            // Re-reads the workspace and builds a new wrapper that copies URL,
                            // item id, name, describing DTO and stream flag from the input, with
                            // the fetched workspace filled in.
                            Workspace  workspaceWc = WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor);
                            WorkspaceWrapper returnwrapper = new WorkspaceWrapper(thiswrapper.RepositoryURL, thiswrapper.ItemId, thiswrapper.Name, workspaceWc, thiswrapper.DescribingDTO, thiswrapper.IsStream);
                            return returnwrapper;
                        },
                        wrapper,
                        CreateNewComponent);

                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
                     
                      
            }
        }
        /// <summary>
        /// Completion callback for the new-component route. Cancellation is traced at Info level
        /// and a reported error at Error level, and either one ends the call. Otherwise the
        /// repository is looked up by the wrapper's URL, and the dialog, owned by the sender, opens
        /// on the fetched workspace.
        /// </summary>
        private static void CreateNewComponent( object sender, WorkspaceWrapper workspaceWrapper,bool isCancelled,Exception error) 
        {
                if (isCancelled)
                {
                    RTCTrace.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewComponent operation cancelled.");
                    return;
                }
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, error);
                    return;
                }

                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);
                CreateNewComponentDialog createNewComponentDialog = new CreateNewComponentDialog(sender as DependencyObject, false);
                createNewComponentDialog.CreateNewComponent(repo, workspaceWrapper.Workspace);


                
        
        }

        /// <summary>
        /// Command handler for checking whether 'New Component' command can be executed
        /// </summary>
        private static void CmdCanExecute_NewComponent(object sender, CanExecuteRoutedEventArgs e)
        {
            // A TreeView is always enabled. A WorkspaceWrapper is enabled unless its view hint is
            // ModelRelatedItem. Any other parameter, including none, disables the command.
            if (e.Parameter is TreeView)
            {
                e.CanExecute = true;
            }
            else if (e.Parameter is WorkspaceWrapper)
            {
                WorkspaceWrapper wrapper = e.Parameter as WorkspaceWrapper;
                if (!wrapper.ViewHint.Equals(WrapperViewContext.ModelRelatedItem))
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            else
            {
                e.CanExecute = false;
            }

        }

        #endregion


        #region Command Handlers for New Stream

        /// <summary>
        /// Wires NewStream to the handlers below; both parameter kinds lead to a workspace check or
        /// to a blank stream editor.
        /// </summary>
        public static CommandBinding CreateNewStreamCommandBinding()
        {
            return (new CommandBinding(SCMUILibraryCommands.NewStream,
                            new ExecutedRoutedEventHandler(CmdExecuted_NewStream),
                            new CanExecuteRoutedEventHandler(CmdCanExecute_NewStream)));
        }

        private static void CmdCanExecute_NewStream(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables exactly the two parameter types that CmdExecuted_NewStream handles.
            if (e.Parameter is TreeView || e.Parameter is WorkspaceWrapper)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }


        private static void CmdExecuted_NewStream(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                // The Streams placeholder node is recognised by reference comparison with the
                // shared dummy handle, and it opens a blank stream editor instead of deriving a
                // stream from a workspace.
                if (treeItem.Handle == ScmTreeItem.StreamsDummyHandle)
                {
    
                    WorkspaceEditorData initialData = new WorkspaceEditorData(true);
                  
                    // The editor controller for a new item comes from the default editor manager,
                    // using the workspace editor factory.
                    RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(
                        treeView, WorkspaceEditViewControllerFactory.DefaultInstance);
                    controller.SetEditorData(initialData);
                    
                    // When the placeholder sits under a project area, that project area's
                    // repository (its Parent) becomes the initial repository for the new stream.
                    if(treeItem.Parent.Handle is ProjectAreaWorkingCopy){                        
                        initialData.InitialRepositoryForNewStream = (treeItem.Parent.Handle as ProjectAreaWorkingCopy).Parent;
                    }
                    
                    // Opens the editor as a tab with the stream caption and the stream icon.
                    controller.CreateTabbedEditor(
                        ScmUILibrary_VSResources.STREAM_CAPTION, // title
                        SCMImageCollection.GetImageUri("stream_obj.gif"), // image
                        null);
                }
                else if (treeItem.Handle is WorkspaceWorkingCopy)
                {
                    // A selected workspace goes through the same change checks as the wrapper
                    // route, with the tree view as the owner of any dialog.
                    WorkspaceWorkingCopy workspaceWc = treeItem.Handle as WorkspaceWorkingCopy;
                    Workspace workspace = workspaceWc.DTO;
                    CreateNewStream(workspaceWc, workspace, treeView);                  
                }
            }
            else if (parameter is WorkspaceWrapper)
            {
                // Same fetch-then-callback pattern as New Component, but completion goes to the
                // CreateNewStream callback overload.
                try
                {
                    WorkspaceWrapper wrapper = parameter as WorkspaceWrapper;


                    VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_WORKSPACE);
                    OperationRunner<WorkspaceWrapper, WorkspaceWrapper> runner = new OperationRunner<WorkspaceWrapper, WorkspaceWrapper>(viewer);
                    runner.Run(
                        delegate(WorkspaceWrapper thiswrapper, IProgressMonitor monitor)
                        {
                            Workspace workspaceWc = WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor);
                            WorkspaceWrapper returnwrapper = new WorkspaceWrapper(thiswrapper.RepositoryURL, thiswrapper.ItemId, thiswrapper.Name, workspaceWc, thiswrapper.DescribingDTO, thiswrapper.IsStream);
                            return returnwrapper;
                        },
                        wrapper,
                        CreateNewStream);

                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }

            }
        }
        /// <summary>
        /// Completion callback for the wrapper route. After the cancel and error checks, it pairs
        /// the fetched workspace with the repository found by URL and runs the shared checks. If
        /// the fetched wrapper carries no workspace, nothing further happens.
        /// </summary>
        private static void CreateNewStream(object sender, WorkspaceWrapper workspaceWrapper, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                RTCTrace.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewStream operation cancelled.");
                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error);
                return;
            }

            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);

            if (workspaceWrapper.Workspace != null)
            {
                WorkspaceWorkingCopy workspaceWc = new WorkspaceWorkingCopy(repo,  workspaceWrapper.Workspace);
                CreateNewStream(workspaceWc, workspaceWrapper.Workspace, sender as DependencyObject);                
            }
               
        }

        /// <summary>
        /// Runs the checks in a fixed order before the wizard opens. Active change sets block with
        /// an error dialog. Incoming or unresolved changes need one confirmation, and outgoing
        /// changes need another. Any refusal ends the call before the wizard. For example, a
        /// workspace with both incoming and outgoing changes shows two prompts, and the user must
        /// choose OK on both.
        /// </summary>
        private static void CreateNewStream(WorkspaceWorkingCopy wc, Workspace workspace, DependencyObject tree)
        {
            bool hasActiveChangeSets = WorkspaceOperationHandlerUtils.HasActiveChangeSets(wc);
            if (hasActiveChangeSets)
            {
                MessageDetails messageDetails =new MessageDetails(
                        ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS,
                        ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_MessageId,
                        ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserAction,
                    ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserExplanation);
                // The error is shown with its message id, user action and explanation, owned by
                // the given element, and the stream is not created.
                MessageDialog.Error(tree, ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_TITLE, messageDetails);
                return;
            }

            Boolean hasPendingChanges = WorkspaceOperationHandlerUtils.HasIncomingChanges(wc);

            // Incoming and unresolved changes share one prompt; because || short-circuits,
            // unresolved changes are not checked when incoming changes were found.
            hasPendingChanges = hasPendingChanges || WorkspaceOperationHandlerUtils.HasUnresolvedChanges(wc);

            if (hasPendingChanges)
            {
                // OK is the default button; any other result, such as Cancel, aborts stream
                // creation.
                MessageBoxResult dialogResult = MessageDialog.OkCancel(tree, ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_TITLE,
                         ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_PENDING_CHANGES, MessageBoxResult.OK);
                if (dialogResult != MessageBoxResult.OK)
                {
                    return;
                }
            }

            // Outgoing changes get their own prompt, so they are checked only after the
            // pending-changes prompt was accepted or not needed.
            Boolean hasUndeliveredChanges = WorkspaceOperationHandlerUtils.HasOutgoingChanges(wc);
            if (hasUndeliveredChanges)
            {
                MessageBoxResult dialogResult = MessageDialog.OkCancel(tree, ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_TITLE,
                         ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_UNDELIVERED_CHANGES, MessageBoxResult.OK);
                if (dialogResult != MessageBoxResult.OK)
                {
                    return;
                }
            }
            // The wizard gets the workspace and its repository (the working copy's Parent); it is
            // reached only after every check above has passed.
            NewStreamWizardController wizardController = new NewStreamWizardController(tree, workspace, wc.Parent, false);
            wizardController.Show();
        }
        #endregion

        #region Command Handlers for Refresh Stream

        /// <summary>
        /// Always enabled; the Executed handler ignores parameters it cannot use.
        /// </summary>
        private static void CmdCanExecute_RefreshStream(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_RefreshStream(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            // Only a CustomTreeView is handled, because the multi-selection comes from
            // GetSelectedItems; a plain TreeView parameter does nothing.
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                var items =treeView.GetSelectedItems();
                // Each selected stream raises its own refresh event. Selected items that are not
                // TreeItems, or whose handle is not a stream, are skipped.
                foreach(var item in items)
                {
                    if (item is TreeItem)
                    {
                        TreeItem treeItem = item as TreeItem;
                        if (treeItem.Handle is StreamWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnStreamRefreshed(treeView, treeItem.Handle as StreamWorkingCopy);
                        }
                    } 
                }

            }
        }
        #endregion

        #region Command Handlers for Refresh Streams



        private static void CmdCanExecute_RefreshStreams(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Acts only when the Streams placeholder is selected and its parent node holds a project
        /// area; the event then carries that project area.
        /// </summary>
        private static void CmdExecuted_RefreshStreams(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                if (treeItem.Handle == ScmTreeItem.StreamsDummyHandle)
                {
                    TreeItem parentTreeItem = treeItem.Parent;
                    if (parentTreeItem.Handle is ProjectAreaWorkingCopy)
                    {
                        ScmEventMediator.DefaultInstance.OnStreamsRefreshed(treeView, parentTreeItem.Handle as ProjectAreaWorkingCopy);
                    }
                }
            }
        }



        #endregion

        #region Command Handlers for Refresh Workspace

        private static void CmdCanExecute_RefreshWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Multi-select counterpart for workspaces: one refresh event per selected workspace item,
        /// with other items skipped.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)parameter;
                var items = treeView.GetSelectedItems();
                foreach (var item in items)
                {
                    if (item is TreeItem)
                    {
                        TreeItem treeItem = item as TreeItem;
                        if (treeItem.Handle is WorkspaceWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(treeView, treeItem.Handle as WorkspaceWorkingCopy);
                        }
                    }
                }

            }
        }
        #endregion
        #region Command Handlers for Refresh Workspace Group


        
        private static void CmdCanExecute_RefreshWorkspaceGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Needs the selected node's handle to be a repository; the group-refresh event is raised
        /// for that repository.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroup(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                if (treeItem.Handle is ITeamRepository)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupRefreshed(treeView, treeItem.Handle as ITeamRepository);
                }
            }
        }

        #endregion

        #region Command Handlers for Refresh Repository Groups



        private static void CmdCanExecute_RefreshWorkspaceGroups(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Fires only when the selected handle is the process UI's DummyHandle. The event carries
        /// just the tree view, with no repository or item.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroups(object sender, ExecutedRoutedEventArgs e)
        {
            Object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                TreeView treeView = (TreeView)parameter;
                TreeItem treeItem = (TreeItem)treeView.SelectedItem;
                if (treeItem.Handle is com.ibm.team.process.ui.internalimpl.DummyHandle)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed(treeView);
                }
            }
        }

        #endregion


   
    }
}
