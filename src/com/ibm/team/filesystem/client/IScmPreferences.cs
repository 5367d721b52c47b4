namespace com.ibm.team.filesystem.client
{
    /**
     * Preferences for SCM commands
     */
    public interface IScmPreferences
    {
        /**
         * Preference to enable listening to sandbox changes on the SCM side
         * @return true if listening to sandbox changes on the SCM side is enabled
         */
        bool ShouldEnableSandboxListening();

        /// <summary>
        /// Tells whether the history view may be pinned.
        /// </summary>
        bool AllowPinningOfHistoryView();
    }
}
