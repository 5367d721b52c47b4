namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// ChangeSummary default page for showing samples and/or information.
    /// </summary>
    internal enum ChangeSummaryPage
    {
        InitialPage,
        /// <summary>
        /// The only page for which CanShowDetailsPane returns true.
        /// </summary>
        ResultPage,
    }
}
