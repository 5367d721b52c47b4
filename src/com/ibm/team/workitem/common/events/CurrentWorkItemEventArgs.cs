using System;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.workitem.common.events
{
    /// <summary>
    /// Carries both sides of a change to the current work item; either side may be null.
    /// </summary>
    public class CurrentWorkItemEventArgs : EventArgs
    {
        private readonly WorkItemWrapper newCurrentWorkItem;

        private readonly WorkItemWrapper oldCurrentWorkItem;

        /// <summary>
        /// The new item comes first; callers that swap the arguments get reversed events with no
        /// error.
        /// </summary>
        public CurrentWorkItemEventArgs(WorkItemWrapper newCurrentWorkItem, WorkItemWrapper oldCurrentWorkItem)
        {
            this.newCurrentWorkItem = newCurrentWorkItem;
            this.oldCurrentWorkItem = oldCurrentWorkItem;
        }

        /// <summary>
        /// get the new current work item
        /// </summary>
        /// <value> the new current work item. </value>
        public WorkItemWrapper NewCurrentWorkItem
        {
            get
            {
                return newCurrentWorkItem;
            }
        }

        /// <summary>
        /// get the old current work item
        /// </summary>
        /// <value> the old current work item. </value>
        public WorkItemWrapper OldCurrentWorkItem
        {
            get
            {
                return oldCurrentWorkItem;
            }
        }
    }
}
