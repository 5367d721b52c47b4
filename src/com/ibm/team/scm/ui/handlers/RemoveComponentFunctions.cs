/*
 * Shared logic for handlers that remove components from workspaces or streams. It offers
 * confirmation dialogs whose wording depends on three counters that this class never assigns, so
 * callers must set them first. It checks in the sync cache whether a component is loaded. There
 * are two removal paths. UnloadAndDeleteComponent runs a blocking unload operation whose callback,
 * UnloadComplete, starts DeleteComponent only on success, and DeleteComplete then raises the
 * deleted event. DeleteAllComponents deletes a whole list in one operation, and DeleteAllComplete
 * refreshes each distinct repository and workspace pair once. Every operation looks up the
 * authenticated repository by URI and throws UnknownRepositoryException when none is registered.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// This is base class for commands and handlers that remove components from a repository.
    /// </summary>
    public class RemoveComponentFunctions
    {
        /// <summary>
        /// Owner of every dialog shown here and the sender passed with the deleted event in
        /// DeleteComplete.
        /// </summary>
        protected DependencyObject parent;
        /// <summary>
        /// Read by ConfirmLoseUnresolvedChanges, ConfirmLoseOutgoingChanges and
        /// CreateComponentRemoveMessage to choose between singular, partial and plural wording.
        /// </summary>
        protected int numberOfSelectedComponents;
        /// <summary>
        /// Compared with numberOfSelectedComponents: fewer than the selection selects the "some
        /// components" wording.
        /// </summary>
        protected int numberOfComponentsPendingChanges;
        protected int numberOfComponentsOutgoingChanges;
        /// <summary>
        /// Extra text shown under the main message in ConfirmUnloadAndDeleteComponent; it starts
        /// with the common unload-and-remove message and can be replaced.
        /// </summary>
        protected string RemoveLoadedComponentMessage { get;  set; }
        
        public RemoveComponentFunctions(TreeView parentUI)
        {
            parent = parentUI;
            RemoveLoadedComponentMessage = CommonScmMessages.UNLOAD_REMOVE_COMPONENT_MESSAGE;
        }

        /// <summary>
        /// UnloadAndDeleteComponent - Unload and delete the component from the filesystem and repository
        /// </summary>
        /// <param name="cfa">is the current folder altered or not</param>
        /// <param name="componentWC">is the ComponentWorkingCopy of the component to remove</param>
        protected void UnloadAndDeleteComponent(String cfa, ComponentWorkingCopy componentWC)
        {
            // The workspace is taken from the working copy before the operation starts and is used
            // for its item ID in the unload call.
            Workspace workspace = componentWC.Parent;
            ProgressMonitorDialog monitor = new ProgressMonitorDialog(parent as FrameworkElement, SCMUILibraryResources.UNLOAD_COMPONENT_TITLE);
            OperationRunner<object, ComponentWorkingCopy> runner = new OperationRunner<object, ComponentWorkingCopy>(monitor);
            runner.IsBlocking = true;
            runner.Run(delegate(object input, IProgressMonitor aMonitor)
            {
                // The unload reports 10 work units: 1 here, 8 through the sub-monitor and 1 in the
                // finally block.
                aMonitor = ProgressMonitorUtil.BeginWork(aMonitor, string.Format(SCMUILibraryResources.UNLOAD_COMPONENT_MESSAGE, componentWC.Name), 10);
                try
                {
                    aMonitor.Worked(1);
                    /** 
                     * The repository instance from ComponentWorkingCopy is not authenticated. 
                     * If the FileSystemClient.UnloadComponent performs any file system operation 
                     * that requires authentication, it would fail. By getting authenticated 
                     * repository instance from repository client, this will allow the component to unload normally. 
                     */
                    ITeamRepository authenticatedRepository =
                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentWC.Repository.ConnectionInfo.RepositoryURI);
                    // With no registered repository for the URI, the operation throws rather than
                    // unloading through the unauthenticated instance.
                    if (authenticatedRepository == null)
                    {
                        throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI,
                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }
                    // Only this one component's item ID is unloaded, from the workspace identified
                    // by its item ID.
                    FilesystemClient.DefaultInstance.UnloadComponents(
                        cfa, authenticatedRepository, workspace.ItemId,
                        new string[] { componentWC.ItemId }, true, 
                        new SubProgressMonitor(aMonitor, 8));

                    // The returned working copy arrives as the componentWC argument of
                    // UnloadComplete.
                    return componentWC;
                }
                finally
                {
                    // Runs even when the lookup or unload throws, so the monitor always reaches
                    // Done.
                    aMonitor.Worked(1);
                    aMonitor.Done();
                }
            }, componentWC, UnloadComplete); 
         } 

         /// <summary>
         /// Input is the working copy given to Run, so the failure message takes the name from it
         /// rather than from the operation's result.
         /// </summary>
         private void UnloadComplete(Object input, ComponentWorkingCopy componentWC, bool isCancelled, Exception error)
         {
             // A cancelled unload deletes nothing and reports no error.
             if (isCancelled)
             {
                 return;
             }
             if (error != null)
             {
                 ExceptionHandler.Handle(parent, SCMUILibraryResources.UNLOAD_FAILED_TITLE, string.Format(SCMUILibraryResources.UNLOAD_COMPONENT_FAILED_MESSAGE, ((ComponentWorkingCopy)input).Name), error);
             }
             else
             {
                 // Deletion starts only after a successful unload; a failed unload shows the error
                 // and stops the chain.
                 DeleteComponent(componentWC);
                
             }
         }

         /// <summary>
         /// Delete the component from the repository.
         /// </summary>
         /// <param name="componentWC">is the ComponentWorkingCopy of the component to remove</param>
         private void DeleteComponent(ComponentWorkingCopy componentWC)
         {
             ProgressMonitorDialog monitor = new ProgressMonitorDialog(parent, SCMUILibraryResources.REMOVE_COMPONENT_TITLE);
             OperationRunner<ComponentWorkingCopy, List<IHierarchicalComponentWorkingCopy>> runner = new OperationRunner<ComponentWorkingCopy, List<IHierarchicalComponentWorkingCopy>>(monitor);
             runner.IsBlocking = true;
             runner.Run(delegate(ComponentWorkingCopy input, IProgressMonitor aMonitor)
             {
                 // 20 units in all: 5 before the delete, 10 through the sub-monitor and 5 in the
                 // finally block.
                 aMonitor = ProgressMonitorUtil.BeginWork(aMonitor,
                     SCMUILibraryResources.REMOVE_COMPONENT_TITLE, 20);

                 try
                 {
                     aMonitor.Worked(5);
                     ITeamRepository authenticatedRepository =
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentWC.Repository.ConnectionInfo.RepositoryURI);

                     // Same authenticated-repository rule as the unload: no registered repository
                     // for the URI means an exception and no delete.
                     if(authenticatedRepository == null)
                     {
                         throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI,
                             TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                     }

                     // The list returned by the delete becomes the result argument of
                     // DeleteComplete, which passes it to the deleted event.
                     List<IHierarchicalComponentWorkingCopy> removed = FilesystemClient.DefaultInstance.DeleteComponentFromWorkspace(authenticatedRepository, 
                         componentWC.Parent, componentWC.ItemId, new SubProgressMonitor(aMonitor, 10));

                     return removed;
                 }
                 finally
                 {
                     aMonitor.Worked(5);
                     aMonitor.Done();
                 }

             // pass in ComponentWorkingCopy as input, componentWC as itself, and finally the callback
             },componentWC, DeleteComplete);
         }

         private void DeleteComplete(ComponentWorkingCopy componentWC, List<IHierarchicalComponentWorkingCopy> result, bool isCancelled,
             Exception error)
         {
             if(isCancelled)
             {
                 return;
             }
             // On failure the error is shown with the component's name; the success branch below,
             // with its event and sync-cache refresh, is skipped.
             if (error != null)
             {
                 ExceptionHandler.Handle(parent, SCMUILibraryResources.REMOVE_COMPONENT_FAILED_TITLE,
                     string.Format(SCMUILibraryResources.REMOVE_COMPONENT_FAILED_MESSSAGE, componentWC.Name), error);
             }
             else
             {
                 try
                 {
                     List<ComponentWorkingCopy> removedComponents = new List<ComponentWorkingCopy>();
                     removedComponents.Add(componentWC);
                     ITeamRepository repository = componentWC.Repository;
                     Workspace workspace = componentWC.Parent;
                     // Listeners receive the hierarchical working copies returned by the delete,
                     // with this object's parent as sender.
                     ScmEventMediator.DefaultInstance.OnComponentDeleted(parent, repository, 
                         workspace, result);

                     // Refreshes the pending-changes sync cache once the deleted event has been
                     // raised.
                     PendingChangesSynchronizer.RaiseSyncCacheEvent();
                 }
                 catch (Exception e)
                 {
                     // Failures while notifying are only traced as warnings; the component has
                     // already been deleted by then.
                     RTCTrace.Msg(TraceLevel.Warning, "DeleteComponentCommandHandler::DeleteComplete: error " + e.ToString());
                 }
             }
         }
         protected void DeleteAllComponents(List<ComponentWorkingCopy> componentWCs)
         {
             // An empty list returns at once, with no dialog and no events.
             if (componentWCs.Count <= 0)
                 return;
                       
             ProgressMonitorDialog monitor = new ProgressMonitorDialog(parent, SCMUILibraryResources.REMOVE_COMPONENT_TITLE);
             OperationRunner<List<ComponentWorkingCopy>, List<IHierarchicalComponentWorkingCopy>> runner = new OperationRunner<List<ComponentWorkingCopy>, List<IHierarchicalComponentWorkingCopy>>(monitor);
             runner.IsBlocking = true;
             runner.Run(delegate(List<ComponentWorkingCopy> input, IProgressMonitor aMonitor)
             {
                 // The total scales with the list: for 3 components it is 13 units, made of 5 at
                 // the start, 1 per component through each sub-monitor, and 5 in the finally
                 // block.
                 aMonitor = ProgressMonitorUtil.BeginWork(aMonitor,
                     SCMUILibraryResources.REMOVE_COMPONENT_TITLE, componentWCs.Count + 10);

                 try
                 {
                     aMonitor.Worked(5);
                     // Each component looks up its own repository, so one call can span several
                     // repositories. The first one not found throws and stops the loop, and
                     // components deleted before it stay deleted.
                     foreach (ComponentWorkingCopy componentWC in componentWCs)
                     {
                         ITeamRepository authenticatedRepository =
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentWC.Repository.ConnectionInfo.RepositoryURI);

                         if (authenticatedRepository == null)
                         {
                             throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI,
                                  TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                         }
                         FilesystemClient.DefaultInstance.DeleteComponentFromWorkspace(authenticatedRepository,
                           componentWC.Parent, componentWC.ItemId, new SubProgressMonitor(aMonitor, 1));                    
                     }
                     // No result is collected here, so DeleteAllComplete works only from its input
                     // list.
                     return null;
                 }
                 finally
                 {
                     aMonitor.Worked(5);
                     aMonitor.Done();
                 }
             },componentWCs, DeleteAllComplete);
         }
         private void DeleteAllComplete(List<ComponentWorkingCopy> componentWCs, List<IHierarchicalComponentWorkingCopy> result, bool isCancelled, Exception error)
         {
             // Repeats the empty-list check for the callback path.
             if (componentWCs.Count <= 0)
                 return;
             if (isCancelled)
             {
                 return;
             }
             if (error != null)
             {
                 // One generic failure message covers the whole batch, without component names.
                 ExceptionHandler.Handle(parent, SCMUILibraryResources.REMOVE_COMPONENT_FAILED_TITLE,
                     string.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE), error);
             }
             else
             {
                 try
                 {
                     // Contains relies on RepositoryWorkspaceTuple.Equals, so each repository URI
                     // and workspace item ID pair is handled once. For example, three components
                     // in one workspace produce a single refresh and a single deleted event.
                     List<RepositoryWorkspaceTuple> visitedSet = new List<RepositoryWorkspaceTuple>();
                     foreach (ComponentWorkingCopy componentWC in componentWCs)
                     {
                         ITeamRepository repository = componentWC.Repository;
                         Workspace workspace = componentWC.Parent;
                         
                         // Components missing a repository or a parent workspace are skipped and
                         // never recorded.
                         if(repository != null && workspace != null)
                         {
                             RepositoryWorkspaceTuple aTuple = new RepositoryWorkspaceTuple(repository, workspace);
                             if (visitedSet.Contains(aTuple))
                             {
                                 continue;
                             }
                             // Streams are refreshed only; unlike workspaces, no deleted event is
                             // raised for them.
                             if(workspace.Stream)
                             {
                                 StreamWorkingCopy targetStream = null;
                                 //Find the cached stream
                                 List<StreamWorkingCopy> streams = WorkspaceRegistry.DefaultInstance.GetCachedStreamsInRepository(repository);

                                 foreach (StreamWorkingCopy stream in streams)
                                 {
                                     // The cached stream is matched by item ID against the deleted
                                     // component's parent.
                                     if (workspace.ItemId.Equals(stream.DTO.ItemId))
                                     {
                                         targetStream = stream;
                                         break;
                                     }
                                 }
                                 // If the stream is not in the registry cache, nothing is raised
                                 // for that pair, though the pair is still recorded as visited.
                                 if (targetStream != null)
                                 {
                                     ScmEventMediator.DefaultInstance.OnRefreshComponentsForStream(this, targetStream);
                                 }
                             }
                             else
                             {
                                 // The workspace refresh runs only when the registry holds a
                                 // working copy for this workspace; the deleted event below is
                                 // raised either way.
                                 WorkspaceWorkingCopy workspaceWC = WorkspaceRegistry.DefaultInstance.GetWorkspace(repository, workspace);
                                 if (workspaceWC != null)
                                 {
                                     ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, workspaceWC);
                                 }
                                 // The components are already deleted above, so for workspaces
                                 // only the deleted event is raised, for the first component of
                                 // each pair.
                                 ScmEventMediator.DefaultInstance.OnComponentDeleted(repository, workspace, new List<String> { componentWC.ItemId });
                             }

                             // The pair is recorded after handling, so later components of the
                             // same workspace skip both the refresh and the deleted event.
                             visitedSet.Add(aTuple);
                         }
                     }                    
                     // Raised once for the whole batch, after every pair has been handled.
                     PendingChangesSynchronizer.RaiseSyncCacheEvent();
                 }
                 catch (Exception e)
                 {
                     RTCTrace.Msg(TraceLevel.Warning, "DeleteComponentCommandHandler::DeleteComplete: error " + e.ToString());
                 }
             }
         }
         /// <summary>
         /// Key for the visited pairs in DeleteAllComplete: identity is the repository URI plus the
         /// workspace item ID, not object references.
         /// </summary>
         private class RepositoryWorkspaceTuple{
         
            public ITeamRepository Repository { get; private set; }
            public Workspace Workspace { get; private set; }
            public RepositoryWorkspaceTuple(ITeamRepository repository, Workspace workspace)
            {
                this.Repository = repository;
                this.Workspace = workspace;
            }
            public override bool Equals(object obj)
            {
                if(obj is RepositoryWorkspaceTuple)
                {
                    RepositoryWorkspaceTuple other = obj as RepositoryWorkspaceTuple;
                     // Both sides must have non-null repositories with equal URIs and non-null
                     // workspaces with equal item IDs; any null makes the tuples unequal.
                     bool equalRepository = this.Repository != null && other.Repository != null && this.Repository.ConnectionInfo.RepositoryURI.Equals(other.Repository.ConnectionInfo.RepositoryURI);
                     bool equalWorkspace = this.Workspace != null && other.Workspace != null && this.Workspace.ItemId.Equals(other.Workspace.ItemId);

                     if(equalRepository)
                     {
                         return equalWorkspace;
                     }
                     else
                     {
                         return false;
                     }
                }
                else
                {
                    return false;
                }
            }
            public override int GetHashCode()
            {
                // Built from the same two values Equals compares, so tuples that compare equal get
                // the same hash.
                return this.Repository.ConnectionInfo.RepositoryURI.GetHashCode() * this.Workspace.ItemId.GetHashCode();
            }
        };
         #region Helper methods

        /// <summary>
        /// Testing whether the component being deleted is loaded in the workspace
        /// </summary>
        /// <param name="workspace">Workspace that the component is in</param>
        /// <param name="component">Component to check for load status</param>
        /// <returns>
        /// NeedToUnload - whether or not the component is currently loaded in the workspace
        /// </returns>
        protected Boolean NeedToUnloadComponent(WorkspaceWorkingCopy workspace, ComponentWorkingCopy component)
        {
            // Loaded state comes from the sync cache, not from the repository.
            List<LoadedComponent> loadedcomponentlist = SyncCache.Instance.GetLoadedComponents();

            foreach (LoadedComponent loaded_component in loadedcomponentlist)
            {
                //This is checked instead of the component name in case there are two or more
                //components with the same name in the workspace
                if (component.ItemId.Equals(loaded_component.componentItemId)
                        && (workspace.DTO.ItemId.Equals(loaded_component
                                .workspaceItemId)))
                {
                    //We need to unload
                    return true;
                }
            }
       
            // False when nothing matches, including when the cache lists no loaded components.
            return false;
       }

        /// <summary>
        /// A function that asks the user to confirm losing pending changes
        /// </summary>
        /// <returns>
        /// Boolean - true tells us the user clicked ok and false tells us the user clicked cancel
        /// </returns>
       protected Boolean ConfirmLoseUnresolvedChanges()
       {
           String message = SCMUILibraryResources.CONFIRM_DELETE_COMPONENT_PENDING_CHANEGS;
           // With one selection the singular message stays. With several, the "some" wording is
           // used when only part of the selection has pending changes: 3 selected with 1 pending
           // chooses it, 3 of 3 chooses the plural.
           if (numberOfSelectedComponents > 1)
           {
               message = numberOfComponentsPendingChanges < numberOfSelectedComponents ?
                   SCMUILibraryResources.CONFIRM_DELETE_SOME_COMPONENTS_PENDING_CHANGES :
                   SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_PENDING_CHANGES;
           }
           // Cancel is the default button, so only an explicit OK loses the changes.
           MessageBoxResult dialogResult = MessageDialog.OkCancel(
                   CommonScmMessages.CONFIRM_UNLOAD_TITLE, message, MessageBoxResult.Cancel);

           return dialogResult == MessageBoxResult.OK ? true : false;
       }

       /// <summary>
       /// A function run when the user wants to delete an unloaded component
       /// </summary>
       /// <returns>
       /// Boolean - true tells us the user clicked ok and false tells us the user clicked cancel
       /// </returns>
       protected Boolean ConfirmLoseOutgoingChanges()
       {
           String message = SCMUILibraryResources.CONFIRM_DELETE_COMPONENT_OUTGOING_CHANGES;
           if (numberOfSelectedComponents > 1)
           {
               // Same choice as above, driven by the outgoing-changes counter: fewer than the
               // selection gives the "some" wording.
               message = numberOfComponentsOutgoingChanges < numberOfSelectedComponents ?
                   SCMUILibraryResources.CONFIRM_DELETE_SOME_COMPONENTS_OUTGOING_CHANGES :
                   SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_OUTGOING_CHANGES;
           }
           
           // Cancel is the default here too; only OK returns true.
           MessageBoxResult dialogResult = MessageDialog.OkCancel(
               SCMUILibraryResources.CONFIRM_DELETE_TITLE, message, MessageBoxResult.Cancel);
           
           return dialogResult == MessageBoxResult.OK ? true : false;
       }

       /// <summary>
       /// A function that asks the user if they are sure they would like to continue
       /// </summary>
       /// <returns>
       /// Boolean - true tells CFA that the user is ok to continue and false otherwise
       /// </returns>
       protected Boolean ConfirmUnloadAndDeleteComponent(CustomTreeView parentControl)
       {
           // The main question comes from CreateComponentRemoveMessage, and the extra unload text
           // is attached beneath it as dialog content.
           string confirmMsg = CreateComponentRemoveMessage(parentControl);
           // No is the default button, so dismissing the dialog without choosing Yes removes
           // nothing.
           BasicMessageDialog confirmationDialog = new BasicMessageDialog(parentControl, SCMUILibraryResources.CONFIRM_DELETE_TITLE, confirmMsg, SystemIcons.Question,
               BasicMessageDialog.Yes_No, MessageBoxResult.No);

           DialogContent content = new DialogContent();
           confirmationDialog.SetDialogContent(content.CreateDialogContent(RemoveLoadedComponentMessage));
           
           // Shown modally, so Result is read only after the dialog closes.
           WPFUtil.ShowModalDialog(confirmationDialog);
           return confirmationDialog.Result == MessageBoxResult.Yes;
       }

       /// <summary>
       /// Build the message for the RemoveComponentConfirmationDialog
       /// </summary>
       /// <param name="tree">The tree holding the selected components</param>
       /// <returns>the string for the component remove message</returns>
       protected String CreateComponentRemoveMessage(CustomTreeView tree)
       {
           // The generic message stays for zero selections and for a single selection whose
           // workspace or stream name can't be found.
           String message = SCMUILibraryResources.CONFIRM_REMOVE_COMPONENT_MESSAGE;
           if (numberOfSelectedComponents == 1)
           {
               String wsname = String.Empty;

               // Uses the tree's single SelectedItem, which matches numberOfSelectedComponents
               // being 1.
               TreeItem treeItem = tree.SelectedItem as TreeItem;
                if (treeItem != null)
                {                    
                    ComponentWorkingCopy componentWC = treeItem.Handle as ComponentWorkingCopy;
                    if(componentWC !=null)
                    {
                        // The parent node's handle gives the name: a stream or a workspace; any
                        // other parent leaves the name empty and the generic message in place.
                        TreeItem parent = treeItem.Parent;
                        if (parent.Handle is StreamWorkingCopy)
                        {
                            wsname = (parent.Handle as StreamWorkingCopy).DTO.Name;
                        }
                        else if (parent.Handle is WorkspaceWorkingCopy)
                        {
                            wsname = (parent.Handle as WorkspaceWorkingCopy).DTO.Name;
                        }
                        
                       if (!string.IsNullOrEmpty(wsname))
                        {
                            message = string.Format(
                                        SCMUILibraryResources.CONFIRM_REMOVE_COMPONENT_FROM_WS_MESSAGE,
                                        componentWC.Name, wsname);
                        }
                    }
               }
           }
           // Several selections replace the message with a count-based one, for example "3" when
           // three components are selected.
           if (numberOfSelectedComponents > 1)
           {
               message = string.Format(
                   SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_MESSAGE, numberOfSelectedComponents);
           }
           return message;
        }

        /// <summary>
        /// Builds the extra dialog content: one wrapping text block in a vertical stack panel, so
        /// long text wraps inside the dialog.
        /// </summary>
        private class DialogContent{       
       
            public FrameworkElement CreateDialogContent(string text)
            {
                StackPanel panel = new StackPanel();
                panel.Orientation = Orientation.Vertical;
        
                TextBlock tblock = new TextBlock();
                tblock.Text = text;
                tblock.TextWrapping = System.Windows.TextWrapping.Wrap;
                panel.Children.Add(tblock);            
                return panel;
            }
        }
        #endregion //Helper methods       
    }
}
