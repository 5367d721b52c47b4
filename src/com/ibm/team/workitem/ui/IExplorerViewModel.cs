using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.explorer;
using System.Runtime.CompilerServices;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// This interface contains the properties that a Model must hold to allow it 
    /// to be bound to the ExplorerViewControl.
    /// </summary>
    public interface IExplorerViewModel
    {
        // Column Manager
        ColumnsManager<WorkItemListViewItem> ColumnManager { get; }
    }
}
