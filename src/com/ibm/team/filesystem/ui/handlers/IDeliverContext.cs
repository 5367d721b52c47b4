/*
 * Declares the deliver-side contract: one method turns tree items into a list of FlowTargetData,
 * and three more take such a list and return a bool. The interface also carries an operation
 * context and a UI element.
 */
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.ui.handlers
{
    public interface IDeliverContext
    {
        List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems);
        bool HasProcessErrors(List<FlowTargetData> flowTargetData);
        bool AnalyzeWorkspace(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl control);
        bool AnalyzeFiles(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl);

        OperationContext DeliverOperationContext { get;  set; }
        DependencyObject UIContext { get; set;}
    }
}
