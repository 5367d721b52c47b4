namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Enumeration for type of advise
    /// </summary>
    public enum AdviseType
    {
        /// <summary>
        /// Default 
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// Advise on a work item or comment
        /// </summary>
        WORKITEM_OR_COMMENT,

        /// <summary>
        /// Advise on a work item and comment
        /// </summary>
        WORKITEM_AND_COMMENT,

        /// <summary>
        /// Advise on a work items
        /// </summary>
        WORKITEM,

        /// <summary>
        /// Advise on a comments
        /// </summary>
        COMMENT,

        /// <summary>
        /// Advise on a change set
        /// </summary>
        CHANGE,

        /// <summary>
        /// Advise on a deliver
        /// </summary>
        DELIVER,

        /// <summary>
        /// Advise on ending work
        /// </summary>
        ENDWORK,

        /// <summary>
        /// Advise on an incoming change
        /// </summary>
        INCOMING_CHANGE,

        /// <summary>
        /// Advise on an outgoing change
        /// </summary>
        OUTGOING_CHANGE,

        /// <summary>
        /// Advise on a conflicting change
        /// </summary>
        CONFLICTING_CHANGE
    }
}
