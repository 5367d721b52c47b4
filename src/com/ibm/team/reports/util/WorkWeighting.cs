namespace com.ibm.team.reports.util
{
    /// <summary>
    /// Amounts of work the reports operations report to their progress monitors.
    /// </summary>
    public static class WorkWeighting
    {
        /// <summary>
        /// The whole of an operation that is one server call.
        /// </summary>
        public const int Huge = 100;
    }
}
