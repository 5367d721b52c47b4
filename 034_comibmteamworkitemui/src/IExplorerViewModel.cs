using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.core;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common.model;
using com.ibm.team.workitem.client.query;
using com.ibm.team.workitem.common.filter;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.explorer;
using System.Runtime.CompilerServices;
using com.ibm.team.foundation.client.util;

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
