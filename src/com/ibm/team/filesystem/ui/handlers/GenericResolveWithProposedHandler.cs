/*
 * Base for command handlers that resolve conflicts with the proposed state in two stages. An
 * evaluation operation runs first. In RunCompleted its result lists conflicts whose parent is
 * missing, and for each of these the user picks a name and a parent folder in a modal move/rename
 * dialog. The current name and current parent fill in whichever the user leaves blank. The edited
 * parameters, plus the conflicts that needed no parent, go to a new resolve operation; if no
 * conflict needed a parent, the resolve runs on the parameters as passed. When the resolve fails,
 * HandleOperationFailure prompts once about missing required changes and reruns the operation, or
 * hands out-of-sync shares to its dilemma.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Web;


using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.conflict;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    public abstract class GenericResolveWithProposedHandler : OperationCommandHandler
    {
        public GenericResolveWithProposedHandler(DependencyObject parent, RoutedUICommand command)
            : base(parent, command)
        {
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.ResolveWithProposed; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemResolvingConflictsWithProposed; }
        }   
        
        /// <summary>
        /// Overide runCompleted to check if we need to have the user provide more information before we can call the resolve with proposed.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // A cancelled or failed evaluation goes straight to the base completion and skips
            // collecting parameters.
            if(cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            try
            {
                if (result && operation is EvaluateResolveWithProposedOperation)
                {
                    EvaluateResolveWithProposedOperation op = operation as EvaluateResolveWithProposedOperation;
                    ResolveWithProposedEvaluationDTO opResult = op.Result;
                    ParmsResolveWithProposed passedParms = op.Conflicts;
                    //If no conflict is passesd dont need to verify it can be resolved
                    if(passedParms == null || passedParms.conflictsToResolve == null || passedParms.conflictsToResolve.Length == 0)
                    {
                        // No conflicts were passed, so no resolve operation is started.
                        return;
                    }
                    if (opResult != null)
                    {
                        // Conflicts whose parent is missing need a location from the user first.
                        // Conflicts not listed here are kept in the run when at least one
                        // listed conflict is updated.
                        if (opResult.NeedParentForResolution != null && opResult.NeedParentForResolution.Length > 0)
                        {
                            List<ParmsConflictsToResolveWithProposed> updatedParms = new List<ParmsConflictsToResolveWithProposed>();

                            // The outer loop walks the passed conflicts in order, and the inner
                            // loop matches each one against the flagged conflicts by versionable
                            // item id. A passed conflict therefore opens one dialog for each
                            // flagged entry that matches it.
                            for (int i = 0; i < passedParms.conflictsToResolve.Length; i++)
                            {
                                
                                foreach (ConflictedChangeDTO item in opResult.NeedParentForResolution)
                                {
                                    ParmsConflictsToResolveWithProposed parm = passedParms.conflictsToResolve[i];
                                    if (parm.versionableItemId.Equals(item.VersionableItemId))
                                    {
                                        MoveRenameResourceDialog dialog = new MoveRenameResourceDialog(ParentControl, op.Cfa, op.RepositoryUrl, op.WorkspaceId, item);
                                        WPFUtil.ShowModalDialog(dialog);
                                        // Only a confirmed dialog changes the conflict; any other
                                        // dialog result leaves it out of updatedParms.
                                        if (dialog.DialogResult == true)
                                        {                                            
                                            // Confirming with neither a new name nor a new parent
                                            // folder shows an info message, and the conflict is
                                            // not added.
                                            if (String.IsNullOrEmpty(dialog.NewName) && String.IsNullOrEmpty(dialog.NewParentFolderID))
                                            {                                                
                                                MessageDialog.DetailedInfo(ParentControl, ActionTitle, FilesystemUILibraryResources.ConflictedResourceMove_Message_11, null);
                                            }
                                            else
                                            {
                                                if (!String.IsNullOrEmpty(dialog.NewName))
                                                {
                                                    parm.newName = dialog.NewName;
                                                }
                                                else
                                                {
                                                    // No new name was typed, so the current name, which
                                                    // is the last path segment, is kept. For segments
                                                    // src, a, b.txt this gives b.txt.
                                                    String name = item.Path.Segments[item.Path.Segments.Length - 1];
                                                    parm.newName = name;
                                                }
                                                if (!String.IsNullOrEmpty(dialog.NewParentFolderID))
                                                {
                                                    parm.newParentFolderItemId = dialog.NewParentFolderID;
                                                }
                                                else
                                                {
                                                    #region
                                                    FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                                                    // No new parent was chosen, so the current parent is
                                                    // used. Every segment except the last is joined with
                                                    // the alternate directory separator, so src, a,
                                                    // b.txt gives src/a. That path is combined with
                                                    // op.Cfa and looked up to get the folder's item id.
                                                    String parentOfResourceToResolve = String.Join("" + System.IO.Path.AltDirectorySeparatorChar, item.Path.Segments, 0, item.Path.Segments.Length - 1);
                                                    parentOfResourceToResolve = ResilientPath.Combine(op.Cfa, parentOfResourceToResolve);
                                                    ResourcePropertiesDTO parentResourceInfo = fsClient.GetResourceProperties(op.Cfa, parentOfResourceToResolve, null);
                                                    parm.newParentFolderItemId = parentResourceInfo.ItemId;
                                                    #endregion
                                                }
                                                // Only conflicts for which the user supplied a
                                                // location reach this list.
                                                updatedParms.Add(parm);
                                            }
                                        }
                                    }
                                }
                            }
                            // If the user confirmed no flagged conflict, no resolve operation is
                            // started.
                            if (updatedParms.Count > 0)
                            {
                                // Conflicts that were not flagged keep their original parameters
                                // and are added after the edited ones. Flagged conflicts the user
                                // skipped are dropped from the run.
                                updatedParms.AddRange(passedParms.conflictsToResolve.Where(p => !opResult.NeedParentForResolution.Any(n => p.versionableItemId.Equals(n.VersionableItemId))));
                                passedParms.conflictsToResolve = updatedParms.ToArray();
                                // The sandbox update instruction is taken from a new
                                // UpdateSandboxDilemma before the resolve starts.
                                passedParms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                                // The resolve runs as its own operation, so its failures come back
                                // through HandleOperationFailure.
                                RunOperationWithProgressViewer(new ResolveWithProposedOperation(passedParms, op.Cfa));
                            }
                        }
                        else
                        {
                            // No conflict needs a parent, so the resolve runs on the parameters
                            // exactly as passed.
                            RunOperationWithProgressViewer(new ResolveWithProposedOperation(passedParms, op.Cfa));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the dialogs, the property lookup or starting the resolve are
                // reported here, and the base completion still runs afterwards.
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
            base.RunCompleted(operation, result, cancelled, error);
        }
        /// <summary>
        /// Only a failed ResolveWithProposedOperation that has a result gets special handling; a
        /// failed evaluation falls through to the base.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            ResolveWithProposedOperation rOp = operation as ResolveWithProposedOperation;
            if (rOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            ResolveWithProposedResultDTO result = rOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            else if (!rOp.flagMissingRequiredChanges && result.MissingRequiredChanges != null)
            {
                // The flag set by the prompt stops a second failure with the same cause from
                // prompting again, and that failure then falls through to the later checks.
                VerifyMissingRequiredChanges(rOp);

                if (rOp.MissingRequiredChangesDilemmaHandler.Equals("cancel")) // can happen if user clicked cancel in upper dialog
                {
                    return false;
                }
                // The same operation object is rerun, now carrying the continue instruction.
                RunOperationWithProgressViewer(rOp);
                return true;
            }
            else if (result.OutOfSyncShares != null)
            {
                rOp.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            return base.HandleOperationFailure(operation);
        }

        protected void VerifyMissingRequiredChanges(ResolveWithProposedOperation operation)
        {
            // Cancel is the default result. The flag is set whatever the answer, so this operation
            // asks only once.
            MessageBoxResult result = MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveWithProposedRequiresOtherResolved, MessageBoxResult.Cancel);
            if (result == MessageBoxResult.OK)
            {
                operation.MissingRequiredChangesDilemmaHandler = "continue";
            }
            else if (result == MessageBoxResult.Cancel)
            {
                operation.MissingRequiredChangesDilemmaHandler = "cancel";
            }
            operation.flagMissingRequiredChanges = true;
        }

        /// <summary>
        /// Shows the overwrite warning and returns true only when the user clicks OK; Cancel, the
        /// default, returns false.
        /// </summary>
        protected bool ConfirmResolveOnce() {
            if (MessageDialog.OkCancel(ActionTitle, FilesystemUILibraryResources.ResolveWithProposedWarningOverwrite, MessageBoxResult.Cancel) == System.Windows.MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }

    }
}
