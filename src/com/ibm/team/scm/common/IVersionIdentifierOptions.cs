namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Allows to retrieve preferences that reveal version identifiers
    /// in several parts of the UI.
    /// </summary>
    public interface IVersionIdentifierOptions
    {
        /// <summary>
        /// if set, shows the version id for incoming versions in the history view
        /// for all entries except that the 'tip' version id is always shown.
        /// </summary>
        bool ShowVersionInHistory { get; set; }

        /// <summary>
        /// if set, shows the version id for incoming versions in the history view
        /// for all entries except that the first and last versions are excluded
        /// from the list of shown entries. This is disabled by default (false)
        /// </summary>
        bool ShowVersionInIntermediateHistory { get; set; }

        /// <summary>
        /// if set shows the version id for versions in the repository browser
        /// </summary>
        bool ShowVersionInRepositoryBrowser { get; set; }

        
        /// <summary>
        /// indicates whether to display the full list of buckets in the version-extended id
        /// </summary>
        bool ShowFullVersionId { get; set; }
    }
}
