using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.common.preferences
{
    /// <summary>
    /// Singleton that reads and writes one user's source control settings through one preference
    /// file. Boolean settings are stored as the lowercase strings "true" and "false". A getter
    /// counts a value as true only when it equals "true" exactly, so any other stored text reads as
    /// false.
    /// </summary>
    public class ScmPreferences
    {
        // Dialog stores
        private const string DEFAULT_REPOSITORY_PREFS = "dialogstore.prefs";

        //
        // Values
        private const string VAL_TRUE = "true";
        private const string VAL_FALSE = "false";

        // Prefs for don't ask again.
        private const string DO_NOT_ASK_AGAIN = "do_not_ask_again";

        // Properties
        private const string ShowChangeSets = "ShowinCEForCSLinksinWebUI";
        private const string ShowChangeSetsKey = "show_CE_web_ui_links";

        /// <summary>
        /// These names have no constant for a value in the prefs file. They are read with
        /// bool.Parse, so the stored text must be "True" or "False" in any letter case.
        /// </summary>
        private const string ReplaceWithBaselineSelection = "ReplaceWithBaselineSelection";
        private const string ReplaceWithBaseline = "ReplaceWithBaseline";

        // Pending changes
        private const string PENDING_CHANGES_PREFS_STORE = "pending.changes.prefs";

        // Port actions
        private const string PORT_ACTION_PREFS_STORE = "port.action.prefs";

        // store for sync
        private const string SYNC_PENDING_CHANGES_PREFS_STORE = "pending.changes.sync.prefs";

        // Keys
        private const string PC_REFRESH_SANDBOX_KEY = "refresh_sandbox_on_manual_refresh_in_pc";
        private const string PC_SHOW_PATCHES_KEY = "show_pending_patches_in_pc";
        private const string PC_SHOW_COMPONENT_HIERARCHY_KEY = "show_component_hierarchy_in_pc";
        private const string PC_SYNC_EVENTS_KEY = "sync_pending_changes_with_feeds";
        private const string PC_DECORATE_BUILD_ERRORS_KEY = "decorate_build_errors_in_pc";
        private const string SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY = "sync_external_changes_automatically";

        private const string CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY = "check_for_changes_before_upload";
        private const string SHOW_COMPONENT_CURRENT_BASELINE_KEY = "show_component_current_baseline";
        private const string MAX_CHANGES_IN_CHANGESET = "max_changes_in_changeset";
        private const string PC_REFRESH_REMOTE_CHANGES_KEY = "refresh_remote_changes_in_pc";
        private const string PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY = "refresh_sandbox_and_remote_changes_in_pc";
        private const string PC_SHOW_PORTS_KEY = "show_ports_in_pc";
        public const string PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT = "hide_warning_for_disconnected_component";

        private const string REPORT_DELETE_DELETE_CONFLICTS_KEY = "report_delete_delete_conflicts";

        // Keys
        public const string PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING = "compare_change_hide_warning_outgoing_changes_hidded";
        public const string PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR = "port_editor_will_close_warning";

        private const string SANDBOX_PREFS_STORE = "sandbox.prefs";
        private const string PROMPT_USER_FOR_SOLUTION_OPEN_KEY = "prompt_user_for_solution_open";

        // Version Id preferences
        private const string VERSION_ID_PREFS_STORE = "versionId.prefs";
        private const string INCLUDE_VERSION_ID_IN_HISTORY = "include_versionId_in_history";
        private const string INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY = "include_versionId_in_intermediate_history";
        private const string INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER = "include_versionId_in_repository_browser";

        // store preferences
        public const string CHANGE_SUMMARY_PREFS_STORE = "changesummary.prefs";
        public const string CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES = "changesummary.no_details_pane_prompt_on_incomplete_changes";

        // store for new patch being added
        private const string NEW_PATCH_ADDED_INTO_PC_PREFS_STORE = "patch.added.into.pc.prefs";
        /// <summary>
        /// This key reuses the shared do-not-ask-again name. The store name is the only thing that
        /// tells this prompt apart from others saved under the same key.
        /// </summary>
        private const string DONT_PROMPT_WHEN_PATCH_ADDED_INTO_KEY = DO_NOT_ASK_AGAIN;

        // deliver operation store
        private const string DELIVER_OPERATION_PREFS_STORE = "operation.deliver.prefs";
        private const string WARN_ON_BUILD_ERRORS_KEY = "warn_on_build_errors";

        // symbolic link with warning action
        private const string SYMBOLIC_LINK_WITH_WARNING_ACTION = "symbolic.link.with.warning.action";
        private const string WARN_ON_BROKEN_LINK = "warn_on_broken_link";
        private const string WARN_ON_NON_INTEROPERABLE_LINK = "warn_on_non_interoperable_link";
        private const string NEVER_PROMPT_ON_BROKEN_LINK = "never_warn_on_broken_link";

        // accept operation store
        private const string ACCEPT_OPERATION_PREFS_STORE = "operation.accept.prefs";
        private const string AUTO_RESOLVE_ON_ACCEPT = "auto_resolve_on_accept";

        // this unique id is used to distinguish the elements of a preferencestore, if it
        // contains more than one element of same key
        private const String DUMMY_UNIQUE_ID = "1";

        /// <summary>
        /// Used both as the default written into a missing entry and as the fallback when the
        /// stored text does not parse.
        /// </summary>
        private int DEFAULT_MAX_CHANGES = 1000;

        /// <summary>
        /// Gets the name of the default repository preference store.
        /// </summary>
        /// <returns>The name of the default repository preference store.</returns>
        /// 
        public string GetDefaultRepositoryPrefsFileName
        {
            get { return DEFAULT_REPOSITORY_PREFS; }
        }

        // singleton
        private static readonly ScmPreferences instance =
            new ScmPreferences();
        /// <summary>
        /// This copy is loaded once when the singleton is built. Getters that read from it do not
        /// see changes another process writes to disk afterwards, unless they reload the file.
        /// </summary>
        private readonly UserPreferences repositoryPreferences;

        private ScmPreferences()
        {
            // This runs in the static initializer. If loading throws, the first use of Instance
            // fails with a TypeInitializationException.
            repositoryPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
        }

        public static ScmPreferences Instance { get { return instance; } }

        /// <summary>
        /// Gets or sets the value of the show ChangeSet from WebUI Preference.
        /// </summary>
        /// <value><c>true</c> if show changeset from web UI; otherwise, <c>false</c>.</value>
        public bool ShowChangeSetFromWebUILinks
        {
            get
            {
                return GetChangeSetFromWebUILinks();
            }

            set
            {
                // The value is lowercased so it matches VAL_TRUE, because bool.ToString gives
                // "True". Without this, the getter would read every saved true as false.
                UserPreferences.SetPreference(repositoryPreferences, ShowChangeSets, ShowChangeSetsKey, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets the value of the ShowinCEForCSLinksinWebUI property from useer preferences.
        /// </summary>
        /// <returns>true if selected show in CE value is true, false otherwise.</returns>
        private bool GetChangeSetFromWebUILinks()
        {
            // The last argument is the default used when the entry is missing. Here that is
            // "true", so an unset store shows the links.
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, ShowChangeSets, ShowChangeSetsKey, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(ShowChangeSetsKey));
        }

        /// <summary>
        /// Gets or sets a value indicating whether prompt is to be shown when the changes files are displayed in 'Change Details' pane.
        /// </summary>
        /// <value>
        ///   <c>true</c> if prompt is allowed to be shown; otherwise, <c>false</c>.
        /// </value>
        public bool DetailsPanePromptOnIncompleteChanges
        {
            get
            {
                // This is only the inverse of the stored "no prompt" flag, so the two properties
                // can never disagree.
                return (!NoDetailsPanePromptOnIncompleteChanges);
            }

            set
            {
                this.NoDetailsPanePromptOnIncompleteChanges = !value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that prompt is to show in 'Change Details' pane when the changes files are displayed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if prompt is not allowed to show; otherwise, <c>false</c>.
        /// </value>
        public bool NoDetailsPanePromptOnIncompleteChanges
        {
            get
            {
                // Let's get the prefs from the repositoryPreference.
                UserPreferences userPreferences = UserPreferences
                    .GetCurrentPreferences(ScmPreferences.DEFAULT_REPOSITORY_PREFS);
                // This getter fetches the current preferences itself each time instead of using
                // the cached field.
                UserPreference[] prefs = userPreferences
                    .GetPreferences(CHANGE_SUMMARY_PREFS_STORE);

                // Verify if the preferences were initialized and use default value then (new repositories)
                if (prefs == null || prefs.Length <= 0)
                {
                    // The first read on a store with no entry seeds it with false, meaning the
                    // prompt is shown, and saves it. The getter therefore writes to disk.
                    UserPreference preference = new UserPreference(CHANGE_SUMMARY_PREFS_STORE, CHANGE_SUMMARY_PREFS_STORE);
                    // The value is stored as "False" with a capital letter, unlike the lowercase
                    // values elsewhere. It is read back with bool.TryParse, which ignores case.
                    preference.Put(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES, false.ToString());

                    userPreferences.AddPreference(preference);

                    // Will save the first instance of the preferences created 
                    // on the disc and will be used per default for new created repositories.
                    userPreferences.Save();
                }

                // Need to reload the user preferences in order to get the proper default values 
                // in case some new repository was selected before and the 
                // preferences was initialized.
                userPreferences = UserPreferences
                    .GetCurrentPreferences(ScmPreferences.DEFAULT_REPOSITORY_PREFS);
                prefs = userPreferences
                    .GetPreferences(CHANGE_SUMMARY_PREFS_STORE);

                bool result = false;
                // An unparsable or missing value falls back to false, which means the prompt is
                // shown.
                if ((prefs != null) && prefs.Length > 0 && bool.TryParse(prefs[0].Get(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES), out result))
                {
                    return result;
                }

                return false;
            }

            set
            {
                // Let's get the prefs from the repositoryPreference.
                UserPreferences userPreferences = UserPreferences.GetCurrentPreferences(ScmPreferences.DEFAULT_REPOSITORY_PREFS);
                UserPreference[] prefs = userPreferences.GetPreferences(CHANGE_SUMMARY_PREFS_STORE);

                // The setter never creates the entry. It relies on the getter having seeded it
                // first, and otherwise only traces an error and drops the value.
                if (prefs == null || prefs.Length <= 0)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                        "ScmPreferences.set_NoDetailsPanePromptOnIncompleteChanges(): Preference not found!!!");
                }
                else
                {
                    prefs[0].Put(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES, value.ToString());

                    // now save the new boolean value
                    userPreferences.UpdatePreference(prefs[0]);
                    userPreferences.Save();
                }
            }
        }

        #region Pending changes preferences

        /// <summary>
        /// Get the name of the preference store for Pending Changes.
        /// </summary>
        /// 
        public string GetPendingChangesPrefsStoreName
        {
            get { return PENDING_CHANGES_PREFS_STORE; }
        }

        /// <summary>
        /// Get the name of the preference store for port actions.
        /// </summary>
        /// 
        public string GetPortActionPrefsStoreName
        {
            get { return PORT_ACTION_PREFS_STORE; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sandbox should be refreshed, on refreshing Pending Changes Editor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if should refresh sandbox; otherwise, <c>false</c>.
        /// </value>
        public bool RefreshSandboxOnManualRefreshInPC
        {
            get
            {
                return GetRefreshSandboxOnManualRefresh();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_KEY, value.ToString().ToLower());
            }
        }

        private bool GetRefreshSandboxOnManualRefresh()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(PC_REFRESH_SANDBOX_KEY));
        }

        /// <summary>
        /// Gets or sets a value indicating whether pending changes should be shown as patches in Pending Changes Editor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if show pending patched in pc; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPendingPatchedInPC
        {
            get
            {
                return GetShowPendingPatchedInPC();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PATCHES_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether component hierarchy should be shown in Pending Changes Editor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if show component hierarchy in PC; otherwise, <c>false</c>.
        /// </value>
        public bool ShowComponentHierarchyInPC
        {
            get
            {
                return GetShowComponentHierarchyInPC();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_COMPONENT_HIERARCHY_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets a value indicating whether remote changes should pe shown in Pending Changes Editor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if refresh remote changes in pc; otherwise, <c>false</c>.
        /// </value>
        public bool RefreshRemoteChangesInPC
        {
            get
            {
                // This is derived and has no key of its own. It is true exactly when the combined
                // sandbox-and-remote refresh setting is off.
                return !RefreshSandboxAndRemoteChangesInPC;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to refresh sandbox and remote changes in Pending Changes Editor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if refresh sandbox and remote changes in pc; otherwise, <c>false</c>.
        /// </value>
        public bool RefreshSandboxAndRemoteChangesInPC
        {
            get
            {
                return GetRefreshSandboxAndRemoteChanges();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY, value.ToString().ToLower());
            }
        }

        private bool GetRefreshSandboxAndRemoteChanges()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY, VAL_FALSE);
            // The default is "false", so an unset store refreshes only remote changes.
            return VAL_TRUE.Equals(preference.Get(PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY));
        }

        /// <summary>
        /// Gets or sets a value indicating whether Pending Changes Editor should automatically sync with events posted on feeds for changes delivered to the stream.
        /// </summary>
        public bool SyncPCWithFeedsDeliverEvents
        {
            get { return GetSyncPCWithFeedsDeliverEvents(); }
            set { UserPreferences.SetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, PC_SYNC_EVENTS_KEY, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user should be notified to sync, if changes are detected locally outside scope of scm commands. 
        /// If set to true, then the changes will be synced up in the background.
        /// </summary>
        public bool SyncExternalChangesAutomatically
        {
            get { return GetSyncExternalChangesAutomatically(); }
            set { UserPreferences.SetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether check should be made for changes before upload changesets.
        /// </summary>
        public bool CheckForChangesBeforeUpload
        {
            get { return GetCheckForChangesBeforeUpload(); }
            set { UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whethet users want to show component current baseline.
        /// </summary>
        public bool ShowComponentCurrentBaseline
        {
            get { return GetShowComponentCurrentBaseline(); }
            set { UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, SHOW_COMPONENT_CURRENT_BASELINE_KEY, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Pending Changes Editor should use delete/delete resolution.
        /// </summary>
        public bool ReportDeleteDeleteConflicts
        {
            get { return GetReportDeleteDeleteConflicts(); }
            set { UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, REPORT_DELETE_DELETE_CONFLICTS_KEY, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets a value indicating whether Pending Changes Editor should provide an option to user to avoid same warning being repeloaded upon selecting disconnected components.
        /// </summary>
        public bool HideWarningForDisconnectedComponent
        {
            // There is no setter. The value is written elsewhere using the public key constant
            // PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT.
            get { return GetPreferenceForDisconnectedComponent(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether hidden outgoing changes in compare editor mode should show warning prompt.
        /// </summary>
        public bool HideWarningForHiddenOutgoingChangesInCompare
        {
            get { return GetPreferenceForHiddenOutgoing(); }
            set { UserPreferences.SetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether port editor should show warning prompt upon automatic closing of editor.
        /// </summary>
        public bool HideWarningForPortEditorClosingAutomatically
        {
            get { return GetPreferenceForEditorClosing(); }
            set { UserPreferences.SetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR, value.ToString().ToLower()); }
        }

        /// <summary>
        /// Gets or sets the maximum number of changes that can be shown in changeset in PC.
        /// </summary>
        public int MaxChangesInChangeset
        {
            get
            {
                return GetMaxChangesInChangeset();
            }

            set
            {
                // The number is stored as decimal text. Lowercasing it has no effect on digits.
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, MAX_CHANGES_IN_CHANGESET, value.ToString().ToLower());
            }
        }

        // Get the value of Show Pending Patched in Pending Changes preference.
        private bool GetShowPendingPatchedInPC()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PATCHES_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(PC_SHOW_PATCHES_KEY));
        }

        // Get the value of Show Component Hierarchy Tree Preference.
        private bool GetShowComponentHierarchyInPC()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_COMPONENT_HIERARCHY_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(PC_SHOW_COMPONENT_HIERARCHY_KEY));
        }

        private bool GetSyncPCWithFeedsDeliverEvents()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, PC_SYNC_EVENTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(PC_SYNC_EVENTS_KEY));
        }

        private bool GetSyncExternalChangesAutomatically()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY));
        }

        private bool GetCheckForChangesBeforeUpload()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY));
        }

        // The prefs are reloaded from disk, as another tool may have
        // changed the value since they were first read.
        private bool GetShowComponentCurrentBaseline()
        {
            // The file is reloaded from disk instead of using the cached repositoryPreferences, so
            // a value saved by another process is picked up.
            UserPreferences preference = UserPreferences.ReloadCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
            UserPreference prefs = UserPreferences.GetPreference(preference, PENDING_CHANGES_PREFS_STORE, SHOW_COMPONENT_CURRENT_BASELINE_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(prefs.Get(SHOW_COMPONENT_CURRENT_BASELINE_KEY));
        }

        // The prefs are reloaded from disk, as another tool may have
        // changed the value since they were first read.
        private bool GetReportDeleteDeleteConflicts()
        {
            UserPreferences preference = UserPreferences.ReloadCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
            UserPreference prefs = UserPreferences.GetPreference(preference, PENDING_CHANGES_PREFS_STORE, REPORT_DELETE_DELETE_CONFLICTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(prefs.Get(REPORT_DELETE_DELETE_CONFLICTS_KEY));
        }

        private bool GetPreferenceForDisconnectedComponent()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT));
        }

        private int GetMaxChangesInChangeset()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, MAX_CHANGES_IN_CHANGESET, DEFAULT_MAX_CHANGES.ToString());
            // The value -1 is never returned. It is only the out slot for TryParse.
            int retVal = -1;
            string prefValue = preference.Get(MAX_CHANGES_IN_CHANGESET);
            // A null or empty value falls through to DEFAULT_MAX_CHANGES. Text that does not parse
            // also falls back to the default. For example, " 250 " returns 250, and "abc" returns
            // 1000. Negative numbers and zero are returned as they are.
            if (!String.IsNullOrEmpty(prefValue))
            {
                prefValue = prefValue.Trim();
                bool success = true;
                // After Trim, text made only of whitespace is empty, so success stays true. In
                // that case retVal, which is -1, is returned instead of the default.
                if (!String.IsNullOrEmpty(prefValue))
                {
                    success = Int32.TryParse(prefValue, out retVal);
                }
                if (success)
                {
                    return retVal;
                }
            }
            return DEFAULT_MAX_CHANGES;
        }

        public bool DecoratePCWithBuildErrors
        {
            get
            {
                return GetDecoratePCWithBuildErrors();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_DECORATE_BUILD_ERRORS_KEY, value.ToString().ToLower());
            }
        }

        private bool GetDecoratePCWithBuildErrors()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_DECORATE_BUILD_ERRORS_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(PC_DECORATE_BUILD_ERRORS_KEY));
        }

        /// <summary>
        /// Gets the value of Show Ports in Pending Changes preference.
        /// </summary>
        /// <returns>The value of Show Ports in Pending Changes preference.</returns>
        private bool GetShowPortsInPendingChangesPreference()
        {
            // No public property exposes this value inside the class.
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PORTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(PC_SHOW_PORTS_KEY));
        }

        private bool GetPreferenceForHiddenOutgoing()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING));
        }

        private bool GetPreferenceForEditorClosing()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR));
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether users wants to show warning before adding symbolic links into pending changes.
        /// </summary>
        public bool ShowWarningForBrokenSymbolicLinks
        {
            get
            {
                // DUMMY_UNIQUE_ID picks one fixed node out of possible duplicates under this key.
                // Reading it creates and saves an empty node if none exists, so this getter can
                // write to disk.
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    // A missing attribute is written with its default and saved, here "true".
                    // Later reads then return the stored value.
                    string value = GetAttributeValue(repositoryPreferences, preference, WARN_ON_BROKEN_LINK, VAL_TRUE);
                    return VAL_TRUE.Equals(value);
                }

                return false;
            }
            set
            {
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    SetAttributeValue(repositoryPreferences, preference, WARN_ON_BROKEN_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether users wants to show warning before adding non-interop symbolic links into pending changes.
        /// </summary>
        public bool ShowWarningForNonInteroperableLinks
        {
            get
            {
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    string value = GetAttributeValue(repositoryPreferences, preference, WARN_ON_NON_INTEROPERABLE_LINK, VAL_FALSE);
                    return VAL_TRUE.Equals(value);
                }

                return false;
            }
            set
            {
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    SetAttributeValue(repositoryPreferences, preference, WARN_ON_NON_INTEROPERABLE_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Gets the "Never allow broken symbolic link" into pending changes.
        /// </summary>
        public bool NeverPromptForBrokenLinks
        {
            get
            {
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    string value = GetAttributeValue(repositoryPreferences, preference, NEVER_PROMPT_ON_BROKEN_LINK, VAL_FALSE);
                    return VAL_TRUE.Equals(value);
                }

                return false;
            }
            set
            {
                UserPreference preference = GetPreferenceNode(repositoryPreferences, SYMBOLIC_LINK_WITH_WARNING_ACTION, DUMMY_UNIQUE_ID);
                if (preference != null)
                {
                    SetAttributeValue(repositoryPreferences, preference, NEVER_PROMPT_ON_BROKEN_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Returns the node with the given key and id, creating and saving an empty one when it is
        /// absent. The new node is added to the cached repositoryPreferences rather than to parent.
        /// The two are the same object only because every caller passes that field.
        /// </summary>
        private UserPreference GetPreferenceNode(UserPreferences parent, string nodeKey, string id)
        {
            UserPreference preference = parent.GetPreferences(nodeKey, id);
            if (preference == null)
            {
                preference = new UserPreference(nodeKey, id);
                repositoryPreferences.AddPreference(preference);
                repositoryPreferences.Save();
            }

            return preference;
        }

        /// <summary>
        /// Returns the stored attribute. If the attribute is missing, it stores attributeValue as
        /// the default, saves it and returns it. An empty string counts as a stored value.
        /// </summary>
        private string GetAttributeValue(UserPreferences parent, UserPreference node, string attributeName, string attributeValue)
        {
            string value = node.Get(attributeName);
            if (value != null)
            {
                return value;
            }

            node.Put(attributeName, attributeValue);
            parent.UpdatePreference(node);
            parent.Save();
            return attributeValue;
        }

        /// <summary>
        /// An existing attribute is removed before Put, and then the node is updated and saved
        /// straight away.
        /// </summary>
        private void SetAttributeValue(UserPreferences parent, UserPreference node, string attributeName, string attributeValue)
        {
            string value = node.Get(attributeName);
            if (value != null)
            {
                node.Remove(attributeName);
            }

            node.Put(attributeName, attributeValue);
            parent.UpdatePreference(node);
            parent.Save();
        }

        #region Sandbox Preferences

        /// <summary>
        /// Gets or sets a value indicating whether users should be prompted to open a solution, if it is detectd in current workspace.
        /// </summary>
        public bool PromptUserForSolutionOpen
        {
            get
            {
                return GetPromptUserForSolutionOpen();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, SANDBOX_PREFS_STORE, PROMPT_USER_FOR_SOLUTION_OPEN_KEY, value.ToString().ToLower());
            }
        }

        private bool GetPromptUserForSolutionOpen()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, SANDBOX_PREFS_STORE, PROMPT_USER_FOR_SOLUTION_OPEN_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(PROMPT_USER_FOR_SOLUTION_OPEN_KEY));
        }

        #endregion

        #region New Patch Added Into PC Preferences

        /// <summary>
        /// Gets the name of the preference store for "New patch added into PC dialog".
        /// </summary>
        public string GetNewPatchAddedIntoPCPrefsStoreName
        {
            get { return NEW_PATCH_ADDED_INTO_PC_PREFS_STORE; }
        }

        /// <summary>
        /// Gets or sets a value which indicates if user want to be prompted when new patch is added in Pending Changes Editor.
        /// </summary>
        public bool PromptWhenNewPatchAddedInPC
        {
            get
            {
                return GetPromptWhenNewPatchAddedInPC();
            }

            set
            {
                // The value is stored inverted under DO_NOT_ASK_AGAIN, so "true" on disk means the
                // prompt is not shown.
                UserPreferences.SetPreference(repositoryPreferences, NEW_PATCH_ADDED_INTO_PC_PREFS_STORE, DO_NOT_ASK_AGAIN, (!value).ToString().ToLower());
            }
        }

        private bool GetPromptWhenNewPatchAddedInPC()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, NEW_PATCH_ADDED_INTO_PC_PREFS_STORE, DO_NOT_ASK_AGAIN, VAL_FALSE);
            // The getter compares against "false", so a missing entry, which defaults to "false",
            // means the user is prompted. Any other text means the user is not prompted.
            return VAL_FALSE.Equals(preference.Get(DO_NOT_ASK_AGAIN));
        }

        #endregion

        #region Accept preferences

        /// <summary>
        /// Gets or sets a value indicating whether auto resolve on accept preference.
        /// </summary>
        public bool AutoResolveOnAccept
        {
            get
            {
                return GetAutoResolveOnAccept();
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, ACCEPT_OPERATION_PREFS_STORE, AUTO_RESOLVE_ON_ACCEPT, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets the value of auto resolve on accept preference.
        /// </summary>
        /// <returns>true if auto resolve on accept option is set.</returns>
        public bool GetAutoResolveOnAccept()
        {
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, ACCEPT_OPERATION_PREFS_STORE, AUTO_RESOLVE_ON_ACCEPT, VAL_FALSE);
            return VAL_TRUE.Equals(preference.Get(AUTO_RESOLVE_ON_ACCEPT));
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the include version id in history.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [include version id in history]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeVersionIdInHistory
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_HISTORY);
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_HISTORY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the include version id in intermediate history.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [include version id in intermediate history]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeVersionIdInIntermediateHistory
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY);
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the include version id in repository browser.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [include version id in repository browser]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeVersionIdInRepositoryBrowser
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER);
            }

            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER, value.ToString().ToLower());
            }
        }

        private bool GetIncludeVersionIdPreference(string key)
        {
            // All three version id settings share one store and default to "true", so ids are
            // shown until the user turns them off.
            UserPreference preference = UserPreferences.GetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, key, VAL_TRUE);
            return VAL_TRUE.Equals(preference.Get(key));
        }


        /// <summary>
        /// Gets or sets a value indicating whether InitializeComponents has attempted to replace 
        /// a workspace's flow target with its baseline component's outgoing deliver target.
        /// </summary>
        public bool ReplaceBaselineWithHierarchy
        {
            get
            {
                return GetReplaceBaselineWithHierarchy();
            }

            set
            {
                SetReplaceBaselineWithHierarchy(value);
            }
        }

        /// <summary>
        /// Gets the value indicating whether InitializeComponents should attempt to replace 
        /// a workspace's flow target with its baseline component's outgoing deliver target.
        /// </summary>
        private bool GetReplaceBaselineWithHierarchy()
        {
            // A null id selects the node that has no id. The setter must use the same null id, or
            // a second node is created.
            UserPreference preference = this.repositoryPreferences.GetPreferences(ScmPreferences.ReplaceWithBaselineSelection, null);
            // If we do not find a matching preference node, return the default value.
            if (preference == null)
            {
                // Set the preference node to the default.
                SetReplaceBaselineWithHierarchy(true);
                return true; // default
            }
            // bool.Parse throws if the node exists but lacks the attribute or holds text other
            // than true or false.
            bool result = bool.Parse(preference.Get(ScmPreferences.ReplaceWithBaseline));
            return result;
        }

        /// <summary>
        /// Sets a value indicating whether InitializeComponents has attempted to replace 
        /// a workspace's flow target with its baseline component's outgoing deliver target.
        /// </summary>
        private void SetReplaceBaselineWithHierarchy(bool replaceWith)
        {
            // A fresh node replaces the stored one through UpdatePreference. Any other attributes
            // on the old node are not carried over.
            UserPreference preference = new UserPreference(ScmPreferences.ReplaceWithBaselineSelection, null);
            preference.Put(ScmPreferences.ReplaceWithBaseline, replaceWith.ToString());
            this.repositoryPreferences.UpdatePreference(preference);
            this.repositoryPreferences.Save();
        }
    }
}
