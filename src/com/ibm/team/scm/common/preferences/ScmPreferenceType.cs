/*
 * Names the shareable preference kinds that SCM UIs use; the first fifteen members get implicit
 * values 0 to 14, and the members after them are aliases that reuse those values.
 */
namespace com.ibm.team.scm.common.preferences
{
    /// <summary>
    /// Type of shareable preferences that SCM UIs are interested in
    /// </summary>
    public enum ScmPreferenceType
    {
        DECORATE_BUILD_ERRORS_IN_PC,
        SHOW_PENDING_PATCHES_IN_PC,
        UNKNOWN,
        SYNC_EXTERNAL_CHANGES_AUTOMATICALLY,
        REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC,
        CHECK_IN_CHANGES_BEFORE_UPLOAD,
        SHOW_COMPONENT_CURRENT_BASELINE,
        MAX_CANGES_IN_CHANGESET,
        SHOW_COMPONENT_HIERARCHY,
        SHOW_DELIVER_DIALOG_WHEN_EMPTY,
        ShowUnresolvedChangesExist,
        AutoReveal,
        ShowDetailsInPC,
        ShowDateInPC,
        IsUuidShownInPC,
        /// <summary>
        /// Each alias equals the member it names, so DecoratePCWithBuildErrors is 0, and ToString
        /// may return any name that shares a value. A member added after the last line without a
        /// value would become 9 and clash with SHOW_DELIVER_DIALOG_WHEN_EMPTY.
        /// </summary>
        DECORATE_PENDING_CHANGES_WITH_ERRORS = DECORATE_BUILD_ERRORS_IN_PC,
        DecoratePCWithBuildErrors = DECORATE_BUILD_ERRORS_IN_PC,
        SHOW_PENDING_PATCHED_IN_PC = SHOW_PENDING_PATCHES_IN_PC,
        ENABLE_SANDBOX_EXTERNAL_CHANGE_LISTENING = SYNC_EXTERNAL_CHANGES_AUTOMATICALLY,
        RefreshSandboxAndRemoteChangesInPC = REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC,
        ShowComponentCurrentBaseline = SHOW_COMPONENT_CURRENT_BASELINE,
        MAX_NUMBER_OF_CHANGES_IN_CHANGE_SET = MAX_CANGES_IN_CHANGESET,
        MaxChangesInChangeset = MAX_CANGES_IN_CHANGESET,
        SHOW_COMPONENT_HIERARCHY_IN_PC = SHOW_COMPONENT_HIERARCHY,
        ShowComponentHeirarchy = SHOW_COMPONENT_HIERARCHY
    }
}
