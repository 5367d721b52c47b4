/*
 * Supplies a deliver context whose analysis steps all pass without doing any work: it gathers no
 * targets, reports no process errors, and both analysis checks succeed. Its UI context must be a
 * pending changes control, and each instance starts with a new operation context.
 */
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.ui.handlers
{
    internal class DefaultDeliverContext : IDeliverContext
    {
        private DependencyObject uiContext;
    
        public OperationContext DeliverOperationContext
        {
            get;
            set;
        }

    
        public DependencyObject UIContext
        {
            get { return uiContext; }
            set { 
                uiContext = value;
                // Only a pending changes control is accepted, and the value is already stored in
                // the field when this check throws a repository exception.
                if (!(this.uiContext is AbstractPendingChangesControl))
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "VisualStudioDeliverContext : Invalid UI context");
                    throw new TeamRepositoryException(FilesystemUILibraryResources.Error_Need_Pending_Changes_For_Deliver);
                }
            }
        }

        public DefaultDeliverContext()
        {
            this.DeliverOperationContext = new OperationContext();
        }
        
        public List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems)
        {
            // Returning null means no flow targets are gathered for analysis.
            return null;
        }

        public bool HasProcessErrors(List<FlowTargetData> flowTargetData)
        {
            return false;
        }

        /// <summary>
        /// Both analysis methods report success without reading their arguments.
        /// </summary>
        public bool AnalyzeWorkspace(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl control)
        {
            return true;
        }

        public bool AnalyzeFiles(List<FlowTargetData> flowTargetData,
                                 AbstractPendingChangesControl abstractControl)
        {
            return true;
        }
    }
}
