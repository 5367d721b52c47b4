namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Provides access to Change Set History view options. 
    /// </summary>
    public interface IHistoryOptions
    {
        /// <summary>
        /// This is the maximum number of entries that can be shown in the history
        /// view at one time. This number can be increased by scrolling deeper into
        /// the history log, and increasing this option value does not affect the initial
        /// number of history entries displayed, but it can increase the size of the
        /// history window over all.
        /// </summary>
        int EntriesToShow { get; set; }

        /// <summary>
        /// This option indicates whether non-incoming changes that have been
        /// undone should be included in the history. Normally this should be
        /// disabled to ensure you can see the versions you have in your workspace.
        /// If enabled, this changes the EntriesToShow per scroll beyond the initial
        /// EntriesToShow number of changes.
        /// </summary>
        bool ShowUndoneChanges { get; set; }
    }
}
