namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// The UI view an item is shown in. UNDEFINED is first, so it is the default value.
    /// </summary>
    public enum WrapperViewContext
    {
        UNDEFINED,
        PENDING_CHANGES,
        CHANGESET_EXPLORER,
        HISTORY,
        CHANGE_SUMMARY,
        TEAM_ARTIFACT,
        WORKITEM,
        REPOSITORY_FILE_BROWSER,
        TEAM_ADVISOR,
        SANDBOX_EXPLORER,
        EDITOR,
        WINDOWS_EXPLORER,
        FAVORITES,
        LCS_RESULT,
        LIMITED,
        FILE_SEARCH
    }
}
