using System;
using System.IO;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.util;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.scm.ui.historyview.resources;
using com.ibm.team.foundation.core.status;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.scm.ui.historyview.view;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary> Handler that attaches to Solution explorer Menu. </summary>
    public class SEFileHistoryHandler
    {
        /// <summary> Package associated with this handler. </summary>
        private readonly IHistoryViewPackage vsPackage;
        /// <summary> Selection provider resposible to get selected file from the solution explorer. </summary>
        private readonly SolutionExplorerSelectionProvider selectionProvider;

        /// <summary>Initializes Selection Provider.</summary>
        /// <param name="vsPackage">Package associated with this handler.</param>
        /// <param name="functions">Scm functions used by the selection provider to get the selected file from solution explorer and the editor.</param> 
        public SEFileHistoryHandler(IHistoryViewPackage vsPackage, IScmFunctions functions)
        {
            this.vsPackage = vsPackage;
            this.selectionProvider = new SolutionExplorerSelectionProvider(functions);
        }

        /// <summary>
        /// Invoked to check if Solution is active and if a single resource that is not a folder path is selected
        /// </summary>
        /// <param name="sender">object that fires this event. In this case the menu on which this event handler is registered</param>
        /// <param name="e">Event arguements</param>
        public void CmdCanExecute(Object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            if (menuCommand != null)
            {
                // Without an open solution there is no file area to resolve the selection against,
                // so the command is hidden as well as disabled.
                if (!vsPackage.IsThereAnActiveSolution())
                {
                    //Disable file history option if Solution is not active
                    menuCommand.Enabled = menuCommand.Visible = false;
                    return;
                }
                else
                {
                    string localGsbFile = selectionProvider.GetSelectedResourceName();
                    // A trailing backslash marks a folder path, so the command is shown only for a
                    // single selected item that is not such a folder; null means no selection or
                    // more than one item.
                    bool sameFile = localGsbFile != null && !localGsbFile.EndsWith("\\");
                    menuCommand.Enabled = menuCommand.Visible = sameFile;
                }
            }
        }

        /// <summary>
        /// Implementation to handle Command File History.
        /// </summary>
        /// <param name="sender">object that fires this event. In this case the menu on which this event handler is registered</param>
        /// <param name="args">Event arguements</param>
        public void CmdExecute(Object sender, EventArgs args)
        {
            try
            {
                string localGsbFile = selectionProvider.GetSelectedResourceName();
                string gsbFile = localGsbFile;
                string localGsbFileInEditor;
                bool isInvokedFromEditor = selectionProvider.IsOperationInvokedFromEditor(out localGsbFileInEditor);

                // When the command comes from an editor that shows a different file than the
                // solution tree selection, the editor file wins, but only after it has been
                // checked against source control.
                if (isInvokedFromEditor && !ResilientPath.Equals(localGsbFileInEditor, localGsbFile))
                {
                    bool? isSharedInEditor = IsFileShared(localGsbFileInEditor);
                    // Only a definite "not shared" stops the command; an unknown answer (null)
                    // lets the history open anyway.
                    if (isSharedInEditor.HasValue && !isSharedInEditor.Value)
                    {
                        ShowMessageForUnsharedFile();
                        return;
                    }
                    
                    gsbFile = localGsbFileInEditor;
                }

                // Checked again at run time because the solution or the selection can change
                // between the enable check and the click.
                if (vsPackage.IsThereAnActiveSolution() && gsbFile != null && !gsbFile.EndsWith("\\"))
                {
                    string canonicalGsbFile = gsbFile; 
                    string areaPath = SyncCache.Instance.GetCopyFileArea();
                    // Symbolic link resolution needs the file area as its root, so without one the
                    // path is used as it stands; OpenHistory then raises the no-solution error.
                    if (areaPath != null)
                    {
                        // Get the canonical file name from symbolic link to handle scenarios when 
                        // the gsb file that is selected is a symoblic link
                        canonicalGsbFile = SymbolicLinkUtil.GetCanonicalPath(gsbFile, areaPath);
                    }

                    OpenHistory(canonicalGsbFile);
                }
            }
            catch (Exception ex)
            {
                // A CoreException carries a message meant for the user, so it is shown as is; any
                // other failure gets the generic description, with the exception passed along.
                if (ex is CoreException)
                {
                    ExceptionHandler.Handle(ScmUIHistoryView_VSResources.SEFileHistoryBinding_error_title, ex.Message, ex);
                }
                else
                {
                    ExceptionHandler.Handle(ScmUIHistoryView_VSResources.SEFileHistoryBinding_error_title,
                        ScmUIHistoryView_VSResources.SEFileHistoryBinding_error_description, ex);
                }
            }           
        }

        /// <summary>
        /// Opens file history for the specified file or folder
        /// </summary>
        /// <param name="fileName"></param>
        private void OpenHistory(string fileName)
        {
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();
            if (copyFileArea == null)
            {
                // Thrown as a CoreException so CmdExecute shows this resource text to the user
                // instead of the generic error text.
                throw new CoreException(new Status(Severity.Error, ScmUIHistoryView_VSResources.SEFileHistoryBinding_error_no_solution), null);
            }

            var input = new ChangeSetsFromExternalFile(copyFileArea, fileName);
            HistoryView view = vsPackage.GetHistoryView(input);
            // A null view is skipped without any message.
            if (view != null)
            {
                view.ShowHistory(input);
            }
        }

        /// <summary>
        /// Determines whether the given editor file is shared.
        /// </summary>
        /// <param name="filePath">the file in the editor that we need to check</param>
        /// <returns>True or false, depending on whether the file is shared.</returns>
        private bool? IsFileShared(string filePath)
        {
            // Stays null when there is no file area, when the lookup fails, or when it returns no
            // result, so callers can tell "unknown" from "not shared".
            bool? isShared = null;
            VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIHistoryView_VSResources.ToolWindowTitle);
            OperationRunner<string, ResourcePropertiesDTO> runner = new OperationRunner<string, ResourcePropertiesDTO>(progressViewer);
            // The runner blocks until the callback has run, so isShared is filled in before the
            // method returns.
            runner.IsBlocking = true;

            string copyFileArea = SyncCache.Instance.GetCopyFileArea();

            if ( copyFileArea != null)
            {
                runner.Run(delegate(string resourcePath, IProgressMonitor monitor)
                {
                    return FilesystemClient.DefaultInstance.GetResourceProperties(copyFileArea, resourcePath, false, monitor);
                }, filePath, delegate(string resourcePath, ResourcePropertiesDTO result, bool isCancelled, Exception error)
                {
                    if (error != null)
                    {
                        // A failed lookup is only traced, at Info level, and the answer stays
                        // unknown.
                        RTCTrace.Msg(TraceLevel.Info, "Failed to get resource properties for the file opened in editor: " + error);
                        return;
                    }

                    if (result != null)
                    {
                        isShared = result.Shared;
                    }

                });                
            }

            return isShared;
        }

        /// <summary>
        /// Shows a message to the user indicating that the file is not shared.
        /// </summary>
        private void ShowMessageForUnsharedFile()
        {
            MessageDialog.Error(ScmUIHistoryView_VSResources.SEFileHistoryBinding_error_title, new MessageDetails(ScmUIHistoryView_VSResources.SEFileHistoryBinding_ResourceNotShared));
        }

    }
}
