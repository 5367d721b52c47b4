namespace com.ibm.team.reports.data
{
    /// <summary>
    /// TreeItem types for the Reports Tree
    /// </summary>
    public enum ReportsTreeItemType
    {
        /// <summary>
        /// The root node of a project area's reports; its children are the root folders.
        /// </summary>
        REPORTS_DOMAIN,
        REPORTS_FOLDER,
        REPORT
    }
}
