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
        COMMENT
    }
}
