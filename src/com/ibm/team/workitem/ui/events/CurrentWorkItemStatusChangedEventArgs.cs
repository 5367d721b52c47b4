using System;
using com.ibm.team.workitem.common.events;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.workitem.ui.events
{
    /// <summary>
    /// The event data for a change of the current work item: the work item (null when there is
    /// no current work any more) and its new state.
    /// </summary>
    public class CurrentWorkItemStatusChangedEventArgs : EventArgs
    {
        public WorkItemWrapper CurrentWorkItem { get; private set; }
        public CurrentWorkItemState CurrentWorkItemState { get; private set; }

        public CurrentWorkItemStatusChangedEventArgs(WorkItemWrapper currentWorkItem, CurrentWorkItemState state)
        {
            this.CurrentWorkItem = currentWorkItem;
            this.CurrentWorkItemState = state;
        }
    }
}
