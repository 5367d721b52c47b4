/*
 * Lets the user edit source-control preferences held in the ScmPreferences singleton and write
 * them back when the option page is saved. InitializeUIOnOpen copies each stored value into a
 * checkbox or radio button and into a private shadow field. The click handlers then update those
 * fields as the user toggles controls. OnSave first validates the maximum-changes text box, then
 * writes only the values that differ from the singleton, and raises a preference-changed event
 * through ScmEventMediator for some of them. The link-warning and component-hierarchy radio groups
 * are tracked by dirty flags instead of shadow fields.
 */
namespace com.ibm.team.scm.ui.preferences.ui
{
    using System.Diagnostics;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.scm.common.preferences;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.validations;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Validation = System.Windows.Controls.Validation;

    /// <summary>
    /// Interaction logic for SourceControlOptionUI.xaml
    /// </summary>
    public partial class SourceControlOptionUI : foundation.preference.ui.OptionPageUserControl
    {
        /// <summary>
        /// Each bool field below shadows one checkbox: it is loaded from ScmPreferences when the
        /// page opens, overwritten by that checkbox's click handler, and compared with the stored
        /// preference in OnSave, so only changed values are written.
        /// </summary>
        private bool _showPendingPatchedInPC;

        private bool _promptWhenNewPatchAddedInPC;

        private bool _autoResolveOnAccept;

        private bool _decoratePCWithBuildErrors;

        private bool _showChangeSetFromWebUILinks;

        private bool _syncPcOnFeedsDeliverEvents;

        /// <summary>
        /// Set by OnRadioChecked; when true, OnSave rewrites all three link-warning preferences
        /// from the radio buttons. Nothing in this class sets it back to false.
        /// </summary>
        private bool _symlinkPreferenceChanged = false;

        /// <summary>
        /// Set by OnComponentHierarchyChange; when true, OnSave stores the hierarchy choice and
        /// raises SHOW_COMPONENT_HIERARCHY_IN_PC.
        /// </summary>
        private bool _componentHierarchyPreferenceChanged = false;

        private bool _automaticallyDetectExternalChanges;

        private bool _refreshSandboxAndRemoteChanges;

        private bool _checkForChangesBeforeUpload;

        private bool _showComponentCurrentBaseline;

        /// <summary>
        /// Count last loaded from or saved to ScmPreferences; OnSave compares it with the count
        /// read from the text box to decide whether to store and announce a new value.
        /// </summary>
        private int _maxChangesInChangeset;

        private bool _showInCompleteChangesWarning;

        private bool _promptNotifyBeforeLock;

        private bool _reportDeleteDeleteConflicts;

        /// <summary>
        /// Exposes the shared ScmPreferences instance so the constructor can use it as the data
        /// context for bindings declared in the markup.
        /// </summary>
        public ScmPreferences Preference
        {
            get
            {
                return ScmPreferences.Instance;
            }
        }
        
        public SourceControlOptionUI()
        {
        
            InitializeComponent();

            this.DataContext = Preference;

            // The text box is bound to its own Text property only to attach PosIntValidationRule.
            // The binding moves no data elsewhere, but each source update runs the rule and
            // records any error on the text box, which OnSave then checks.
            Binding b = new Binding();
            // The text field
            b.Source = MaxChanges_TextBox;
            // The field we are binding to. 
            b.Path = new PropertyPath("Text");
            b.ValidationRules.Add(new PosIntValidationRule());
            MaxChanges_TextBox.SetBinding(TextBox.TextProperty, b);
        }

        /// <summary>
        /// Called when the page opens: each chained assignment sets the control and its shadow
        /// field to the same stored value, so a later OnSave writes nothing unless a handler has
        /// changed a field. Edits left unsaved from a previous opening are discarded here.
        /// </summary>
        public override void InitializeUIOnOpen()
        {
            showInCompleteChangesWarningText.Text = ScmUILibrary_VSResources.IncompleteChangeWarning_Pref;
            showInCompleteChangesWarning.IsChecked = _showInCompleteChangesWarning = ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges;

            showPendingPatchedInPC.IsChecked = _showPendingPatchedInPC = ScmPreferences.Instance.ShowPendingPatchedInPC;
            syncPcOnFeedsDeliverEvents.IsChecked = _syncPcOnFeedsDeliverEvents = ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents;

            promptNewPatchAddedInPC.IsChecked =
                _promptWhenNewPatchAddedInPC =
                ScmPreferences.Instance.PromptWhenNewPatchAddedInPC;

            autoResolveOnAccept.IsChecked =
                _autoResolveOnAccept =
                ScmPreferences.Instance.AutoResolveOnAccept;

            decoratePCWithBuildErrors.IsChecked =
                _decoratePCWithBuildErrors =
                ScmPreferences.Instance.DecoratePCWithBuildErrors;

            showChangesInCE.IsChecked =
                _showChangeSetFromWebUILinks = ScmPreferences.Instance.ShowChangeSetFromWebUILinks;

            // The three link-warning radio buttons take their stored values directly; they have no
            // shadow fields and are saved only if _symlinkPreferenceChanged is set.
            radio_prompt_broken_link.IsChecked = ScmPreferences.Instance.ShowWarningForBrokenSymbolicLinks;
            radio_prompt_interoperable.IsChecked = ScmPreferences.Instance.ShowWarningForNonInteroperableLinks;
            radio_never_prompt.IsChecked = ScmPreferences.Instance.NeverPromptForBrokenLinks;
            automaticallyDetectExternalChanges.IsChecked = _automaticallyDetectExternalChanges =
                ScmPreferences.Instance.SyncExternalChangesAutomatically;

            checkForChangesBeforeUpload.IsChecked = _checkForChangesBeforeUpload =
                ScmPreferences.Instance.CheckForChangesBeforeUpload;

            showComponentCurrentBaseline.IsChecked = _showComponentCurrentBaseline =
                ScmPreferences.Instance.ShowComponentCurrentBaseline;

            reportDeleteDeleteConflicts.IsChecked = _reportDeleteDeleteConflicts =
                ScmPreferences.Instance.ReportDeleteDeleteConflicts;

            refreshSandboxAndRemoteChanges.IsChecked =
                _refreshSandboxAndRemoteChanges =
                ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC;

            // This checkbox has no shadow field or handler in this class, and OnSave does not
            // write RefreshRemoteChangesInPC.
            refreshRemoteChanges.IsChecked = ScmPreferences.Instance.RefreshRemoteChangesInPC;

            _maxChangesInChangeset = ScmPreferences.Instance.MaxChangesInChangeset;
            // The text is set from the stored count, so a stored 1000 shows as "1000" and OnSave
            // finds no change unless the user edits it.
            MaxChanges_TextBox.Text = _maxChangesInChangeset.ToString();

            show_componenty_hierarchy.IsChecked = ScmPreferences.Instance.ShowComponentHierarchyInPC;

            // The list option is set to the negation of the hierarchy option, so exactly one of
            // the pair starts checked.
            show_componenty_list.IsChecked = !show_componenty_hierarchy.IsChecked;
        }

        /// <summary>
        /// The page reference is ignored; nothing here keeps or uses it.
        /// </summary>
        public override void SetOptionPage(foundation.preference.pages.TeamConcertOptionPage optionPage)
        {
            //do nothing
        }

        public override bool OnSave()
        {
            // TextBox.Text normally pushes to its source only when focus is lost, so the update is
            // forced here to run PosIntValidationRule on the current text before anything is
            // saved.
            BindingExpression be = this.MaxChanges_TextBox.GetBindingExpression(TextBox.TextProperty);
            be.UpdateSource();

            // Returning false before any write means an invalid count blocks the whole save: none
            // of the other edited preferences are stored either.
            if (Validation.GetErrors(MaxChanges_TextBox).Count > 0)
            {
                return false;
            }

            // Every block below follows this pattern and stores the shadow value only if it
            // differs from the singleton. Where an event is raised, the write comes first, so the
            // event args carry the value now stored.
            if (ScmPreferences.Instance.ShowPendingPatchedInPC != _showPendingPatchedInPC)
            {
                ScmPreferences.Instance.ShowPendingPatchedInPC = _showPendingPatchedInPC;
                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(ScmPreferenceType.SHOW_PENDING_PATCHED_IN_PC, ScmPreferences.Instance.ShowPendingPatchedInPC);
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            // Unlike ShowPendingPatchedInPC, this setting is stored without raising a
            // preference-changed event. The same holds for the prompt, auto-resolve, feeds-sync,
            // web-link and delete-delete settings below.
            if (ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges != _showInCompleteChangesWarning)
            {
                ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges = _showInCompleteChangesWarning;
            }

            if (ScmPreferences.Instance.PromptWhenNewPatchAddedInPC != _promptWhenNewPatchAddedInPC)
            {
                ScmPreferences.Instance.PromptWhenNewPatchAddedInPC = _promptWhenNewPatchAddedInPC;
            }

            if (ScmPreferences.Instance.AutoResolveOnAccept != _autoResolveOnAccept)
            {
                ScmPreferences.Instance.AutoResolveOnAccept = _autoResolveOnAccept;
            }

            if (ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents != _syncPcOnFeedsDeliverEvents)
            {
                ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents = _syncPcOnFeedsDeliverEvents;
            }

            if (ScmPreferences.Instance.DecoratePCWithBuildErrors != _decoratePCWithBuildErrors)
            {
                ScmPreferences.Instance.DecoratePCWithBuildErrors = _decoratePCWithBuildErrors;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.DECORATE_PENDING_CHANGES_WITH_ERRORS,
                    ScmPreferences.Instance.DecoratePCWithBuildErrors);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            if (ScmPreferences.Instance.ShowChangeSetFromWebUILinks != _showChangeSetFromWebUILinks)
            {
                ScmPreferences.Instance.ShowChangeSetFromWebUILinks = _showChangeSetFromWebUILinks;
            }

            if (ScmPreferences.Instance.SyncExternalChangesAutomatically != _automaticallyDetectExternalChanges)
            {
                ScmPreferences.Instance.SyncExternalChangesAutomatically = _automaticallyDetectExternalChanges;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.SYNC_EXTERNAL_CHANGES_AUTOMATICALLY,
                    ScmPreferences.Instance.SyncExternalChangesAutomatically);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            if (ScmPreferences.Instance.CheckForChangesBeforeUpload != _checkForChangesBeforeUpload)
            {
                ScmPreferences.Instance.CheckForChangesBeforeUpload = _checkForChangesBeforeUpload;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.SHOW_DELIVER_DIALOG_WHEN_EMPTY,
                    ScmPreferences.Instance.CheckForChangesBeforeUpload);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            if (ScmPreferences.Instance.ShowComponentCurrentBaseline != _showComponentCurrentBaseline)
            {
                ScmPreferences.Instance.ShowComponentCurrentBaseline = _showComponentCurrentBaseline;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.SHOW_COMPONENT_CURRENT_BASELINE,
                    ScmPreferences.Instance.ShowComponentCurrentBaseline);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            if (ScmPreferences.Instance.ReportDeleteDeleteConflicts != _reportDeleteDeleteConflicts)
            {
                ScmPreferences.Instance.ReportDeleteDeleteConflicts = _reportDeleteDeleteConflicts;
            }

            if (ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC != _refreshSandboxAndRemoteChanges)
            {
                ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC = this._refreshSandboxAndRemoteChanges;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC,
                    ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            // The radio values are copied as they stand rather than compared. Each expression
            // yields true only for a checked button, and false for an unchecked or indeterminate
            // (null) one.
            if (this._symlinkPreferenceChanged)
            {
                ScmPreferences.Instance.ShowWarningForBrokenSymbolicLinks = radio_prompt_broken_link.IsChecked.GetValueOrDefault()
                                                                                && radio_prompt_broken_link.IsChecked.HasValue;
                ScmPreferences.Instance.ShowWarningForNonInteroperableLinks =
                    radio_prompt_interoperable.IsChecked.GetValueOrDefault() && radio_prompt_interoperable.IsChecked.HasValue;
                ScmPreferences.Instance.NeverPromptForBrokenLinks = radio_never_prompt.IsChecked.GetValueOrDefault() && radio_never_prompt.IsChecked.HasValue;
            }

            // Only the hierarchy radio button is read, so the stored value is false whenever it is
            // not checked.
            if (this._componentHierarchyPreferenceChanged)
            {
                ScmPreferences.Instance.ShowComponentHierarchyInPC = show_componenty_hierarchy.IsChecked.GetValueOrDefault()
                                                                     && show_componenty_hierarchy.IsChecked.HasValue;
                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.SHOW_COMPONENT_HIERARCHY_IN_PC,
                    ScmPreferences.Instance.ShowComponentHierarchyInPC);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            // The text is read again after validation. If the count it yields (see
            // ReadMaxNumberOfChangesValue) differs from the shadow field, that count replaces the
            // field, is stored, and MAX_NUMBER_OF_CHANGES_IN_CHANGE_SET is raised. For example, a
            // shadow value of 1000 and the text "250" store 250.
            if (this._maxChangesInChangeset != ReadMaxNumberOfChangesValue())
            {
                this._maxChangesInChangeset = this.ReadMaxNumberOfChangesValue();

                ScmPreferences.Instance.MaxChangesInChangeset = this._maxChangesInChangeset;

                ScmPreferencesEventArgs args = new ScmPreferencesEventArgs(
                    ScmPreferenceType.MAX_NUMBER_OF_CHANGES_IN_CHANGE_SET,
                    true);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, args);
            }

            return true;
        }

        /// <summary>
        /// Each checkbox handler recomputes its shadow field from the control. GetValueOrDefault
        /// maps an indeterminate (null) state to false, so the field is true only when the box is
        /// checked. Changes reach ScmPreferences only when OnSave runs.
        /// </summary>
        private void CheckBox_ShowPendingPatchedInPC_Click(object sender, RoutedEventArgs e)
        {
            _showPendingPatchedInPC = showPendingPatchedInPC.IsChecked.GetValueOrDefault()
                                      && showPendingPatchedInPC.IsChecked.HasValue;
        }

        private void CheckBox_PromptNewPatchAddedInPC_Click(object sender, RoutedEventArgs e)
        {
            _promptWhenNewPatchAddedInPC =
                promptNewPatchAddedInPC.IsChecked.GetValueOrDefault()
                && promptNewPatchAddedInPC.IsChecked.HasValue;
        }

        private void CheckBox_AutoResolveOnAccept_Click(object sender, RoutedEventArgs e)
        {
            _autoResolveOnAccept =
                autoResolveOnAccept.IsChecked.GetValueOrDefault()
                && autoResolveOnAccept.IsChecked.HasValue;
        }

        private void CheckBox_DecoratePCWithErrors_Click(object sender, RoutedEventArgs e)
        {
            _decoratePCWithBuildErrors = decoratePCWithBuildErrors.IsChecked.GetValueOrDefault()
                                         && decoratePCWithBuildErrors.IsChecked.HasValue;
        }

        /// <summary>
        /// Feeds the ShowChangeSetFromWebUILinks comparison in OnSave; that setting is stored
        /// without an event.
        /// </summary>
        private void showChangesInCE_Click(object sender, RoutedEventArgs e)
        {
            this._showChangeSetFromWebUILinks = showChangesInCE.IsChecked.GetValueOrDefault() && showChangesInCE.IsChecked.HasValue;
        }

        /// <summary>
        /// Feeds the SyncPCWithFeedsDeliverEvents comparison in OnSave; that setting is stored
        /// without an event.
        /// </summary>
        private void CheckBox_SyncPcOnFeedsDeliverEvents_Click(object sender, RoutedEventArgs e)
        {
            _syncPcOnFeedsDeliverEvents =
                syncPcOnFeedsDeliverEvents.IsChecked.GetValueOrDefault()
                && syncPcOnFeedsDeliverEvents.IsChecked.HasValue;
        }

        /// <summary>
        /// Marks the link-warning group as edited. OnSave then writes all three radio values, not
        /// only the one that changed.
        /// </summary>
        private void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            _symlinkPreferenceChanged = true;
        }

        /// <summary>
        /// Marks the component view choice as edited, so OnSave stores it and raises the change
        /// event even if the user has returned to the original option.
        /// </summary>
        private void OnComponentHierarchyChange(object sender, RoutedEventArgs e)
        {
            _componentHierarchyPreferenceChanged = true;
        }

        /// <summary>
        /// Feeds the SyncExternalChangesAutomatically comparison in OnSave, which raises
        /// SYNC_EXTERNAL_CHANGES_AUTOMATICALLY when the value differs.
        /// </summary>
        private void CheckBox_AutomaticallyDetectExternalChanges_Click(object sender, RoutedEventArgs e)
        {
            _automaticallyDetectExternalChanges =
                automaticallyDetectExternalChanges.IsChecked.GetValueOrDefault()
                && automaticallyDetectExternalChanges.IsChecked.HasValue;
        }

        /// <summary>
        /// Updates the field that OnSave compares with RefreshSandboxAndRemoteChangesInPC. The
        /// separate refreshRemoteChanges checkbox is not tracked.
        /// </summary>
        private void OnRefreshPreferenceChange(object sender, RoutedEventArgs e)
        {
            _refreshSandboxAndRemoteChanges = refreshSandboxAndRemoteChanges.IsChecked.GetValueOrDefault()
                                              && refreshSandboxAndRemoteChanges.IsChecked.HasValue;
        }

        private void CheckBox_CheckForChangesBeforeUpload_Click(object sender, RoutedEventArgs e)
        {
            _checkForChangesBeforeUpload = checkForChangesBeforeUpload.IsChecked.GetValueOrDefault()
                                           && checkForChangesBeforeUpload.IsChecked.HasValue;
        }

        /// <summary>
        /// Feeds the ShowComponentCurrentBaseline comparison in OnSave, which raises
        /// SHOW_COMPONENT_CURRENT_BASELINE when the value differs.
        /// </summary>
        private void CheckBox_ShowComponentCurrentBaseline_Click(object sender, RoutedEventArgs e)
        {
            _showComponentCurrentBaseline =
                showComponentCurrentBaseline.IsChecked.GetValueOrDefault()
                && showComponentCurrentBaseline.IsChecked.HasValue;
        }

        private void CheckBox_ShowInCompleteChangesWarning_Click(object sender, RoutedEventArgs e)
        {
            _showInCompleteChangesWarning =
                showInCompleteChangesWarning.IsChecked.GetValueOrDefault()
                && showInCompleteChangesWarning.IsChecked.HasValue;
        }

        private void CheckBox_ReportDeleteDeleteConflicts_Click(object sender, RoutedEventArgs e)
        {
            _reportDeleteDeleteConflicts =
                reportDeleteDeleteConflicts.IsChecked.GetValueOrDefault()
                && reportDeleteDeleteConflicts.IsChecked.HasValue;
        }

        /// <summary>
        /// Parses the text box with PosIntValidationRule.ReadIntegerValue and accepts the result
        /// only if it is positive. Any other result logs a warning and yields 1000: for instance a
        /// text that reads as 0 or a negative number, or whatever the parser leaves in result when
        /// it cannot read the text. For example, "250" gives 250 and "-5" gives 1000.
        /// </summary>
        private int ReadMaxNumberOfChangesValue()
        {
            int result;
            PosIntValidationRule.ReadIntegerValue(this.MaxChanges_TextBox.Text, out result);

            if (result > 0)
            {
                return result;
            }

            RTCTrace.Msg(TraceLevel.Warning, "Could not read maximum number of changes in change set value");
            return 1000;
        }
    }
}
