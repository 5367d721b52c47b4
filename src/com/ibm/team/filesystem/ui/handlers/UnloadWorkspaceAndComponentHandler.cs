/*
 * Unloads a workspace, or some of its components, from the local copy file area after
 * confirmation, closing the open solution first when needed. CreateOperation requires a copy file
 * area. It uses a status-bar progress viewer when there is a parent control, or a progress dialog
 * otherwise. If the workspace is tracked or loaded, it asks SolutionToComponentMapper whether the
 * components belong to the open solution. ConfirmDeleteContent then builds a warning from these
 * facts. Only on Yes is the solution closed and an UnloadComponentsOperation returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    internal class UnloadWorkspaceAndComponentHandler : SimpleUnloadWorkspaceAndComponentHandler
    {
        /// <summary>
        /// Passed to SolutionToComponentMapper so it can inspect the open solution.
        /// </summary>
        private readonly IScmFunctions scmFunctions;

        public UnloadWorkspaceAndComponentHandler(DependencyObject parent, WorkspaceWrapper wrapper,
                    List<string> componentItemIds, ICommand command, IScmFunctions scmFunctions)
            : base(parent, wrapper, componentItemIds, command)
        {
            this.scmFunctions = scmFunctions;
        }
        
        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();
            // A null copy file area ends the command before any progress viewer or dialog is
            // created.
            if (copyFileArea == null)
            {
                return null;
            }
            
            SolutionToComponentMapper mapper = new SolutionToComponentMapper(this.scmFunctions);
            IProgressViewer progressViewer;
            if (ParentControl != null)
            {
                progressViewer = new VsStatusbarProgressViewer(ParentControl, ActionTitle);
            }
            else
            {
                progressViewer = new ProgressMonitorDialog(null, ActionTitle);
            }
            // An unknown tracked state (null) is handled as not loaded. That skips the solution
            // check and omits the folder-deletion sentence from the warning.
            bool isloaded = IsTrackedOrLoaded() ?? false;
            
            // Not all components need to be in the active solution.
            // close the active solution only if one of the components being unloaded are part of it.
            bool closeSolution = false;
            if (isloaded)
            {
                // If the workspace has any components in the current solution
                bool? arePartOfOpenSolution = mapper.ArePartOfOpenSolution(copyFileArea, wrapper.ItemId, componentItemIds, progressViewer);
                // A null answer from the mapper aborts the command with no operation and no
                // prompt.
                if (!arePartOfOpenSolution.HasValue)
                {
                    return null;
                }
                closeSolution = arePartOfOpenSolution.Value;
            }

            bool hasUnresolvedChanges = HasUnresolvedChanges();

            if (!ConfirmDeleteContent(isloaded, closeSolution, hasUnresolvedChanges))
            {
                return null;
            }

            // The solution is closed only after the user agreed, so declining leaves it open.
            if (closeSolution)
            {
                ScmUtil.CloseSolution();
            }
            
            // A null component list is passed on as a null array; ConfirmDeleteContent pairs that
            // case with the whole-workspace warning.
            return new UnloadComponentsOperation(copyFileArea, wrapper, componentItemIds != null ? componentItemIds.ToArray() : null, true);
        }
        
        protected bool ConfirmDeleteContent(bool isLoaded, bool closeSolution, bool hasUnresolvedChanges)
        {
            // Streams are unloaded without any confirmation.
            if (wrapper.IsStream)
            {
                return true;
            }

            StringBuilder stringBuilder = new StringBuilder();
            // The first sentence depends on scope: null means the whole workspace, exactly one id
            // gives the single-component text, and zero or several ids give the plural text. For
            // example, two ids choose UnloadComponentsWarning.
            if (componentItemIds == null)
            {
                stringBuilder.Append(UnloadWorkspaceWarning);
            }
            else if (componentItemIds.Count == 1)
            {
                stringBuilder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentWarning);
            }
            else
            {
                stringBuilder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning);
            }
            
            if (isLoaded)
            {
                // The folder deletion sentence joins the first on the same line, while the
                // unresolved-changes and solution-closed notes each start a new line.
                stringBuilder.Append(' ').Append(UnloadWorkspaceAndComponentHandler_DeleteFolderWarning);
            }

            if (hasUnresolvedChanges)
            {
                stringBuilder.Append(Environment.NewLine).Append(UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning);
            }

            if (closeSolution)
            {
                stringBuilder.Append(Environment.NewLine).Append(FilesystemUIResources.UnloadWorkspaceAndComponentHandler_SolutionClosedWarning);
            }

            // Only an explicit Yes lets the unload go ahead.
            MessageBoxResult result = MessageDialog.YesNo(ParentControl, ActionTitle, stringBuilder.ToString(), MessageBoxResult.Yes, MessageBoxResult.No);
            return result == MessageBoxResult.Yes;
        }
    }
}
