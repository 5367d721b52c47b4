/*
 * Generates load rule files for one sandbox and writes them to a folder the user picks. Execution
 * first resolves the sandbox: either the cache's current sandbox when the parameter is the button
 * source, or the single selected sandbox node of a custom tree. It then fills a data object, shows
 * it in a modal dialog and, if confirmed, runs the request under a progress dialog. The completion
 * callback writes each returned file into the destination folder and stops at the first failure.
 * The command is enabled only while the sync cache reports at least one loaded workspace.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.dialogs;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {

    /// <summary>
    /// Handler for Create Load Rule commands
    /// </summary>
    public class CreateLoadRuleCommandHandler : CommandHandler {
        /// <summary>
        /// The command source
        /// </summary>
        public enum CommandSource { CONTEXTMENU, BUTTON, SANDBOX_CONTROL = BUTTON }
        /// <summary>
        /// Owner for the progress dialog and for error dialogs raised from the completion callback.
        /// </summary>
        private readonly TreeView parentTreeView;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentView">UI context element</param>
        /// <param name="command">command</param>
        public CreateLoadRuleCommandHandler(TreeView parentView, ICommand command)
            : base(parentView, command) {
            this.parentTreeView = parentView;
        }

        /// <summary>
        /// Title of the action that is used as a label in progress monitors.
        /// </summary>
        public override string ActionTitle {
            get { return FilesystemUILibraryResources.CREATE_LOAD_RULE; }
        }

        /// <summary>
        /// Error message in case the repository workspace operation throws an exception.
        /// </summary>
        protected override string ErrorMessage {
            // With no arguments, string.Format returns the resource text as the message.
            get { return string.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="args">event arguments</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            SandboxWorkingCopy sandbox = null;
            object source = args.Parameter;
            // SANDBOX_CONTROL has the same value as BUTTON, so either enum name takes this branch;
            // CONTEXTMENU matches neither branch, leaves sandbox null and nothing happens.
            if (source is CommandSource && ((CommandSource)source) == CommandSource.BUTTON) {
                sandbox = SyncCache.Instance.CurrentSandbox;
            } else if (source is CustomTreeView) {
                List<object> selectedItems = ((CustomTreeView)source).GetSelectedItems();
                // check the count.
                if (selectedItems.Count != 1) {
                    return;
                }
                Object selectedItem = selectedItems[0];
                if (selectedItem is TreeItem) {
                    TreeItem selectedObject = selectedItem as TreeItem;
                    // A selected node whose handle is not a sandbox working copy leaves sandbox
                    // null, so the block below is skipped.
                    if (selectedObject.Handle is SandboxWorkingCopy) {
                        sandbox = selectedObject.Handle as SandboxWorkingCopy;
                    }
                }
            }

            if (sandbox != null) {
                LoadRuleGenerationData dataProvider = new LoadRuleGenerationData(sandbox);
                // The same object is handed to the dialog, passed to the operation and read in the
                // completion callback, so all three share its state.
                dataProvider.Initialize();
                Window win = new GenerateLoadRules(dataProvider);
                win.ShowModalDialogOverridableByChildren();
                // DialogResult is a nullable bool; only an explicit true continues, so closing the
                // window without confirming leaves false or null and nothing runs.
                if (win.DialogResult == true) {
                    // perform generation
                    new OperationRunner<LoadRuleGenerationData, object>(new ProgressMonitorDialog(parentTreeView,
                        FilesystemClientResourceUtil.LoadRuleDialogTitle)).Run(
                        delegate (LoadRuleGenerationData data, IProgressMonitor monitor) {
                            monitor.Worked(20);
                            // The request uses the sandbox path with two null arguments, and the
                            // returned rules are stored on the data object for the completion
                            // callback to write out.
                            SandboxLoadRulesResultDTO loadRuleDTO = FilesystemClient.DefaultInstance.CreateLoadRule(data.SandboxPath,null, null, monitor);
                            data.UpdateLoadRuleContent(loadRuleDTO.LoadRules);
                            return null;
                        }, dataProvider, delegate (LoadRuleGenerationData data, object result, bool isCancelled, Exception error) {
                            // A cancelled run writes nothing and shows no message.
                            if (isCancelled)
                                return;
                            else if (error != null) {
                                ExceptionHandler.Handle(parentTreeView, FilesystemUILibraryResources.Load_Rule_Failed,
                                    ErrorMessage, error);
                                return;
                            } else {
                                //Save files to the destination.
                                foreach (LoadRuleFile file in data.LoadRuleFiles) {
                                    try {
                                        // Checked before each file, so a missing folder is created
                                        // on the first pass and reused afterwards.
                                        if (!System.IO.Directory.Exists(dataProvider.DestinationFolder)) {
                                            System.IO.Directory.CreateDirectory(dataProvider.DestinationFolder);
                                        }
                                        // Each file name is joined to the destination folder;
                                        // StreamWriter with a path overwrites an existing file of
                                        // that name.
                                        System.IO.StreamWriter fileWrite = new System.IO.StreamWriter(
                                            ResilientPath.Combine(dataProvider.DestinationFolder, file.Filename));
                                        fileWrite.Write(file.Content);
                                        fileWrite.Close();
                                    } catch (Exception e) {
                                        ExceptionHandler.Handle(parentTreeView, FilesystemUILibraryResources.Load_Rule_Failed,
                                            ErrorMessage, e);
                                        // The first failing file shows an error and ends the loop,
                                        // so files already written stay and later ones are not
                                        // written.
                                        return;
                                    }
                                }
                            }
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Determines if the action can be executed.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // Check if the sandbox is loaded before proceeding.
            List<WorkspaceWrapper> wsList = SyncCache.Instance.GetLoadedWorkspaces();
            // A null or empty list disables the command.
            if (wsList != null && wsList.Count > 0) {
                return true;
            }
            //Hide the command if there is no loaded Sandbox.
            return false;
        }
    }
}
