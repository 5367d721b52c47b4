namespace com.ibm.team.workitem.ui.explorer.settings
{
    /// <summary>
    /// How the rows of a work item list are grouped by the grouped column.
    /// </summary>
    public enum GroupingAlgorithm
    {
        /// <summary>
        /// One group for each value of the grouped column.
        /// </summary>
        ByValue
    }
}
