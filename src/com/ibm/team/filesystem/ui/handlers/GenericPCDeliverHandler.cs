/*
 * Provides the shared base for deliver commands in pending-changes views. It takes the deliver
 * context from the client environment, points that context at this control and adopts the
 * context's operation context. ShouldEnable decides whether delivery is offered for a selection.
 * RunPreDeliverCheck stores the selection on the operation context and then runs the context's
 * staged analysis. ConfirmChangeSetWithNoComment asks the user before a change set without a
 * comment goes out.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.util;
using System.Collections.Generic;
using comp_sync_dto = com.ibm.team.filesystem.rest.client.sync;
using clientOperations = com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.RTC.NET.diagnostic;
using FilesystemCommonResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;
using FilesystemClientUIEnvironment = com.ibm.team.filesystem.ui.FilesystemClientUIEnvironment;
using System.Diagnostics;


namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// A deliver command handler with behavior applicable in all variations of Change and Configurations Explorer 
    /// </summary>
    public abstract class GenericPCDeliverHandler : AbstractDeliverHandler
    {
        protected readonly AbstractPendingChangesControl control;
        private IDeliverContext deliverContext;

        public GenericPCDeliverHandler(AbstractPendingChangesControl control, ICommand command)
            : base(control, command)
        {
            this.control = control;
            // The context is read once at construction and kept. Its UIContext is then set to this
            // control so the analysis stages have a control to work against.
            this.deliverContext = FilesystemClientUIEnvironment.CurrentDeliverContext;
            this.deliverContext.UIContext = this.control;
            OperationContext = deliverContext.DeliverOperationContext;
        }

        public bool RunPreDeliverCheck(object sender, ExecutedRoutedEventArgs ea, List<PCTreeItem> treeitems)
        {
            // A null or empty selection returns false, which tells the caller not to deliver.
            if (treeitems == null || treeitems.Count == 0)
            {
                return false;
            }

            // The selection is stored on the operation context before any analysis stage runs.
            OperationContext.SetContext(treeitems);


            // the process spec validation runs in three stages:
            // First stage : analyze the target(s)
            List<FlowTargetData> targetsToAnalyze = deliverContext.GetTargetsToAnalyze(treeitems);
            // When the context returns no targets to analyze, all three stages are skipped and the
            // check passes.
            if (targetsToAnalyze != null)
            {
                // An unreadable process spec does not fail the check here. The error is traced and
                // true is returned, so these client-side preconditions are skipped.
                if (deliverContext.HasProcessErrors(targetsToAnalyze))
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error reading process spec, ignoring VS-client specific process pre-conditions");
                    // Let the op invoked from PCDHandler handle the process errors instead.
                    return true;
                }

                // Second stage : analyze workspace state
                if (!deliverContext.AnalyzeWorkspace(targetsToAnalyze, control))
                {
                    return false;
                }

                // Third stage : analyze files
                if (!deliverContext.AnalyzeFiles(targetsToAnalyze, control))
                {
                    return false;
                }
            }
            return true;
        }

        protected bool ConfirmChangeSetWithNoComment()
        {
            // Cancel is the default button, so only an explicit OK returns true.
            if (com.ibm.team.foundation.ui.MessageDialog.OkCancel(ActionTitle, FilesystemCommonResources.DeliverWarningNoComment, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                return true;
            }
            return false;
        }

        public bool ShouldEnable(List<PCTreeItem> treeitems)
        {
            // Enabled only when all of these hold: no incoming changes, some outgoing changes, an
            // outgoing flow target set, at most one baseline per component, and no conflicts. The
            // first failing test returns false.
            if (TreeItemsUtil.AreThereIncoming(treeitems))
            {
                return false;
            }

            if (TreeItemsUtil.AreThereOutgoing(treeitems) == false)
            {
                return false;
            }

            if (TreeItemsUtil.IsOutgoingFlowTargetSet(treeitems) == false)
            {
                return false;
            }


            if (TreeItemsUtil.AreThereMultipleBaselinesPerComponent(treeitems))
            {
                return false;
            }

            if (TreeItemsUtil.AreThereConflicts(treeitems))
            {
                return false;
            }

            return true;
        }

    }
}
