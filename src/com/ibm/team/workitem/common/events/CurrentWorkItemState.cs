namespace com.ibm.team.workitem.common.events
{
    /// <summary>
    /// Current Work Item State
    /// </summary>
    public enum CurrentWorkItemState
    {
        /// <summary>
        /// Stopped: Represents when the work item has "Stop" it's time counting state
        /// </summary>
        Stopped,

        /// <summary>
        /// Resolved: Represents when the work item has resolved the current work item state
        /// </summary>
        Resolved,
        /// <summary>
        /// This is when a work item is "Paused".
        /// </summary>
        Paused
    }
}
