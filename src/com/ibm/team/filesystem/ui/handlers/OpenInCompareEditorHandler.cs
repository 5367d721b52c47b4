/*
 * Opens compare or merge views for the items selected in either a pending-changes control or a
 * change-set control, and supplies the matching context-menu entry. The control given to the
 * constructor fixes which branch every later call takes, because PerformExecute,
 * EvaluateCanExecute and GetContributedMenuItem each test its runtime type. PerformExecute starts
 * one background operation per selected item through a single OperationRunner that shares one
 * progress dialog. On the pending-changes path this class's RunCompleted reports failures; on the
 * change-set path FileOperationsHandlers.RunCompleted does. The useExternalEditor flag, false
 * unless changed, chooses between the external tool and the built-in editor.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.handler;

namespace com.ibm.team.filesystem.ui.handlers {

    /// <summary>
    /// Command handler for the OpenInCompareEditorHandler
    /// </summary>
    public class OpenInCompareEditorHandler : CommandHandler, IMenuItemProvider {
        #region members
        /// <summary>
        /// Holds either an AbstractPendingChangesControl or a ChangeSetBaseControl, depending on
        /// the constructor used. Its runtime type selects the branch in PerformExecute,
        /// EvaluateCanExecute and GetContributedMenuItem.
        /// </summary>
        protected readonly UserControl control;
        /// <summary>
        /// Read once from the change-set control at construction and passed to
        /// TreeUtils.getArguments for every selected item. It stays null when the handler is built
        /// for a pending-changes control, and that path never reads it.
        /// </summary>
        private readonly String repositoryURL;
        /// <summary>
        /// Being protected, it can be set by derived handlers. On the pending-changes path it is
        /// copied into each CompareEditorArgs.OpenExternalCompare. On the change-set path it picks
        /// OpenInExternalCompareTool over OpenInCompareEditor.
        /// </summary>
        protected bool useExternalEditor;
        #endregion

        #region constructor
        /// <summary>
        /// Binds to the current pending-changes provider's OpenInCompareEditorCommand, so the menu
        /// item built later carries the same command this handler answers.
        /// </summary>
        public OpenInCompareEditorHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInCompareEditorCommand) {
            this.control = parentControl;
            this.useExternalEditor = false;
        }

        public OpenInCompareEditorHandler(ChangeSetBaseControl parentControl)
            : base(parentControl, ChangeSetExplorerCommands.OpenInCompareEditor)
        {
            control = parentControl;
            repositoryURL = parentControl.RepositoryURL;
            this.useExternalEditor = false;
        }

        /// <summary>
        /// The caller supplies the command to bind. useExternalEditor is not assigned here, so it
        /// keeps the default false of a bool field.
        /// </summary>
        public OpenInCompareEditorHandler(AbstractPendingChangesControl parentControl, RoutedUICommand openInExternalCompareToolCommand)
            : base(parentControl, openInExternalCompareToolCommand)
        {
            this.control = parentControl;
        }


        /// <summary>
        /// The caller supplies the command to bind, as in the pending-changes overload. The
        /// repository URL is still captured, because the change-set path needs it to build compare
        /// arguments.
        /// </summary>
        public OpenInCompareEditorHandler(ChangeSetBaseControl parentControl, RoutedUICommand openInCompareEditor)
            : base(parentControl, openInCompareEditor)
        {
            control = parentControl;
            repositoryURL = parentControl.RepositoryURL;
        }
        #endregion

        #region Properties
        public override string ActionTitle {
            get { return FilesystemUILibraryResources.OpenInCompareEditor_Title; }
        }

        protected override string ErrorMessage {
            get {
                return FilesystemUILibraryResources.OpenInCompareEditor_Failed;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// On the pending-changes path the command and header text come from the current commands
        /// provider. On the change-set path they come from ChangeSetExplorerCommands and a resource
        /// string.
        /// </summary>
        public virtual ContributedMenuItem GetContributedMenuItem() {
            ContributedMenuItem item = new ContributedMenuItem();

            if (control is AbstractPendingChangesControl) 
            {
                item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInCompareEditorCommand;
                item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInCompareEditorCommand.Text;
            }
            else
            {
                item.Command = ChangeSetExplorerCommands.OpenInCompareEditor;
                item.Header = FilesystemUILibraryResources.OpenInCompareEditorCommand;
            }

            // The bold weight depends on the global OpenCompareEditor.Options.UseExternalEditor
            // setting, not on this handler's useExternalEditor field.
            if (!OpenCompareEditor.Options.UseExternalEditor)
            {
                item.FontWeight = FontWeights.Bold;
            }
            // Attaches this handler's binding to the item, so the item's command is evaluated and
            // executed through this handler.
            item.CommandBindings.Add(this.Binding);
            item.MenuGroup = MenuGroup.CHANGE_SCOPE;
            item.Relevance = 8;

            return item;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {

            if (control is AbstractPendingChangesControl)
            {
                AbstractPendingChangesControl parentControl = control as AbstractPendingChangesControl;
                if (parentControl == null) {
                    return;
                }
                List<PCTreeItem> selectedItems = parentControl.GetSelectedItems();
                // The progress dialog is titled with ActionTitle here, but with
                // OpeningCompareEditor on the change-set path.
                IProgressViewer mon = new ProgressMonitorDialog(parentControl, ActionTitle);

                OperationRunner<OpenCompareEditor.CompareEditorArgs, object> comparisonOperationRunner = new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>(mon);
                
                // Each selected item becomes its own run on the shared runner, so selecting three
                // changed files starts three compare operations. An item whose artifact cast
                // yields null is skipped without any message.
                foreach (PCTreeItem item in selectedItems)
                {
                    // A new args object is created per item, so each run gets its own artifact and
                    // flag.
                    OpenCompareEditor.CompareEditorArgs localArgs = new OpenCompareEditor.CompareEditorArgs();
                    localArgs.OpenExternalCompare = useExternalEditor;
                    
                    // Conflicts go to OpenCompareEditor.ToMerge and local conflicts to
                    // ToMergeLocal. Every other item type, including the final ChangeArtifact
                    // fallback, goes to ToCompare.
                    if (item.Type == PCTreeItemType.CONFLICT )
                    {
                        ConflictArtifact artifact = item.ToArtifact() as ConflictArtifact;
                        if (artifact != null)
                        {
                            // A conflict in a component that is not loaded is not opened. The user
                            // gets an information message naming the conflict and the component,
                            // and the loop moves on to the next item. For example, selecting two
                            // conflicts, one of them in an unloaded component, shows one message
                            // and starts one merge.
                            if (!artifact.componentArtifact.component.Loaded)
                            {
                                String message = String.Format(FilesystemUILibraryResources.LOAD_COMPONENT_TO_OPEN_CONFLICT_EDITOR, artifact.conflict.Name, artifact.componentArtifact.component.ComponentName);
                                MessageDialog.Info(FilesystemUILibraryResources.COMPONENT_NOT_LOADED_Title, message);
                            }
                            else
                            {
                                localArgs.Artifact = artifact;
                                comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToMerge), localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                            }
                        }
                    }
                    else if (item.Type == PCTreeItemType.LOCAL_CONFLICT)
                    {
                        LocalConflictArtifact artifact = item.ToArtifact() as LocalConflictArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToMergeLocal),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }
                    else if (item.Type == PCTreeItemType.CHANGE_PATCH)
                    {
                        PatchChangeArtifact artifact = item.ToArtifact() as PatchChangeArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToCompare),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }
                    else if (item.Type == PCTreeItemType.LOCALCHANGE)
                    {
                        LocalChangeArtifact artifact = item.ToArtifact() as LocalChangeArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToCompare),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }
                    else if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                    {
                        PortVersionableChangeArtifact artifact = item.ToArtifact() as PortVersionableChangeArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToCompare),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }
                    else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                    {
                        PortChangeDetailArtifact artifact = item.ToArtifact() as PortChangeDetailArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToCompare),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }
                    else
                    {
                        // Any type not matched above is tried as a plain ChangeArtifact. If that
                        // cast yields null, the item is dropped silently.
                        ChangeArtifact artifact = item.ToArtifact() as ChangeArtifact;
                        if (artifact != null)
                        {
                            localArgs.Artifact = artifact;
                            comparisonOperationRunner.Run(new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunWithProgress(OpenCompareEditor.ToCompare),
                                localArgs, new OperationRunner<OpenCompareEditor.CompareEditorArgs, object>.RunCompleted(RunCompleted));
                        }
                    }                   
                }
            }
            else if (control is ChangeSetBaseControl)
            {
                ChangeSetBaseControl parentControl = control as ChangeSetBaseControl;
                if (parentControl == null)
                {
                    return;
                }
                List<ChangesetTreeItem> selectedItems = parentControl.GetSelectedItems();

                IProgressViewer mon = new ProgressMonitorDialog(parentControl, FilesystemUILibraryResources.OpeningCompareEditor);
                OperationRunner<Arguments, Object> comparisonOperationRunner = new OperationRunner<Arguments, Object>(mon);
                foreach(ChangesetTreeItem item in selectedItems)
                {
                    // Builds compare arguments from the item and the stored repository URL. Items
                    // for which this returns null, or whose arguments fail areArgsValidForCompare,
                    // are skipped without a message.
                    Arguments argument = TreeUtils.getArguments(item, repositoryURL, null);
                    if (argument != null && argument.areArgsValidForCompare())
                    {
                        // Here the external-or-built-in choice selects a different worker method,
                        // instead of setting a flag inside the arguments as the pending-changes
                        // path does.
                        if(useExternalEditor)
                        {
                            comparisonOperationRunner.Run(new OperationRunner<Arguments, Object>.RunWithProgress(FileOperationsHandlers.OpenInExternalCompareTool), argument, new OperationRunner<Arguments,object>.RunCompleted(FileOperationsHandlers.RunCompleted));

                        }
                        else
                        {
                            comparisonOperationRunner.Run(new OperationRunner<Arguments, Object>.RunWithProgress(FileOperationsHandlers.OpenInCompareEditor), argument, new OperationRunner<Arguments, object>.RunCompleted(FileOperationsHandlers.RunCompleted));
                        }
                       
                    }
                }
            }
        }

        /// <summary>
        /// Handles the result of the operation
        /// </summary>
        /// <param name="toOpen">Workspace or Object being asynchronously run</param>
        /// <param name="result">has no meaning</param>
        /// <param name="isCancelled">indicates whether the operation was cancelled</param>
        /// <param name="error">error, which would be null if no error occurs</param>
        private void RunCompleted(Object toOpen, Object result, bool isCancelled, Exception error)
        {
            // A cancelled run is ignored even if an error was also passed, and a successful run
            // needs no follow-up, so only failures reach the branches below.
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                // Failures from external compare preferences are passed to CompareUtility along
                // with the exception's error field. They then skip the generic error report.
                if (error is ExternalComparePreferencesException)
                {
                    CompareUtility.HandleExternalCompareFailure(((ExternalComparePreferencesException)error).error);
                    return;
                }
                // Any other error is reported against the owning control, using this handler's
                // title and failure message.
                ExceptionHandler.HandleException(control, ActionTitle, this.ErrorMessage, error);
                return;
            }
        }
        #endregion
        /// <summary>
        /// Enables the command only for a non-empty selection in which every item fits the view. On
        /// the pending-changes path, TreeItemsUtil must judge every item a file or symlink change.
        /// On the change-set path, every item must be of type FILE. For example, a change-set
        /// selection of two files and one folder gives false. A control of any other type never
        /// enables the command.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (control is AbstractPendingChangesControl)
            {
                AbstractPendingChangesControl parentControl = control as AbstractPendingChangesControl;
                if (parentControl == null) {
                    return false;
                }
                List<PCTreeItem> selectedItems = parentControl.GetSelectedItems();
                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return false;
                }
                if (!TreeItemsUtil.AreAllFileOrSymlinkChanges(selectedItems))
                {
                    return false;
                }
                return true;
            }
            else if (control is ChangeSetBaseControl)
            {
                ChangeSetBaseControl parentControl = control as ChangeSetBaseControl;
                if (parentControl == null) {
                    return false;
                }
                List<ChangesetTreeItem> selectedItems = parentControl.GetSelectedItems();

                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return false;
                }
                // All returns true for an empty sequence, which is why the empty-selection check
                // above has to come first.
                return selectedItems.All(item => item.Type == ChangesetTreeItemType.FILE);
                
            }
            return false;
        }
    }
}
