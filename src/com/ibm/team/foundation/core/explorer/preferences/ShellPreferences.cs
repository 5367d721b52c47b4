/*
 * Holds the shell's user preferences as plain, mutable groups of settings and supplies their
 * default values. Restore methods write defaults into the stored groups, while the matching
 * GetDefault methods report defaults through out parameters without touching stored state. Several
 * general and source control defaults depend on RTCShellModePreferences.IsBasicMode, so the mode
 * has to be set before defaults are restored. PrettyPrint turns the current values into a
 * multi-line text listing for diagnostics.
 */
using System;
using System.Linq;
using System.Text;
using com.ibm.team.foundation.core.preferences;
using System.Diagnostics;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    public class ShellPreferences
    {
        /// <summary>
        /// Each settings group is created with its field, so the groups start non-null on a new
        /// instance; the groups declared in this file keep their type defaults (false, 0, null)
        /// until FillWithDefaultValues or a Restore method runs.
        /// </summary>
        public com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences ExternalCompareToolPreferences = new com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences();
        public CheckInPolicies CheckInPoliciesPreferences = new CheckInPolicies();
        public SourceControlPreferences SourceControlPreferences = new SourceControlPreferences();
        public GeneralPreferences GeneralPreferences = new GeneralPreferences();
        public RTCHelpAboutDialogPreferences RTCHelpAboutDialogPrefs = new RTCHelpAboutDialogPreferences();
        public RTCShellModePreferences RTCShellModePreferences = new RTCShellModePreferences();
        /// <summary>
        /// Shared by the restore and report paths so both give 100 for MaxHistoryEntries.
        /// </summary>
        private const int HISTORY_ENTRIES_DEFAULT = 100;

        //Locks actions
        public const string LOCKS_ACTION_HOLD = "hold";
        /// <summary>
        /// These three strings are the values written to the *LockedAction settings: basic mode
        /// restores release for deliver, suspend, discard and undo and hold for resume, while the
        /// other mode uses prompt for all five.
        /// </summary>
        public const string LOCKS_ACTION_RELEASE = "release";
        public const string LOCKS_ACTION_PROMPT = "prompt";
        /// <summary>
        /// Plain auto-property with no default: FillWithDefaultValues leaves it unchanged and
        /// PrettyPrint does not print it.
        /// </summary>
        public string LastSandbox
        {
            get;
            set;
        }

        /// <summary>
        /// Resets check-in policies, compare tool, source control and general preferences and the
        /// help-about flag. It does not reset the mode, so whatever IsBasicMode holds when this
        /// runs decides the mode-dependent source control and general defaults.
        /// </summary>
        internal void FillWithDefaultValues()
        {
            RestoreDefaultCheckInPolicies();
            ExternalCompareToolPreferences.FillWithDefaultValues();
            RestoreDefaultSourceControlPreferences();
            RestoreDefaultGeneralPreferences();
            RTCHelpAboutDialogPrefs.DontShowAgain = false;
        }

        /// <summary>
        /// Turns basic mode off; call it before the source control and general restore methods if
        /// the restored defaults should be the non-basic ones.
        /// </summary>
        internal void RestoreRTCShellModePreferences()
        {
            RTCShellModePreferences.IsBasicMode = false;
        }

        /// <summary>
        /// Reads the stored mode, not a default, and hands it back through an out parameter.
        /// </summary>
        internal void GetRTCShellModePreferences(out bool isBasicMode)
        {
            isBasicMode = RTCShellModePreferences.IsBasicMode;
        }

        /// <summary>
        /// PromptWorkItem follows the mode: true when basic mode is off, false when it is on.
        /// BuildId becomes an empty string, and SameAsWindows set to true means the displayed
        /// language follows the Windows UI culture rather than LangId.
        /// </summary>
        internal void RestoreDefaultGeneralPreferences()
        {
            GeneralPreferences.ShowIconOverlays = true;
            GeneralPreferences.PromptWorkItem = !RTCShellModePreferences.IsBasicMode;
            GeneralPreferences.TracingLevel = TraceLevel.Error;
            GeneralPreferences.BuildId = "";
            GeneralPreferences.SameAsWindows = true;
            GeneralPreferences.LangId = GetDefaultLangId();
        }

        /// <summary>
        /// Fixed culture name used as LangId whenever the general defaults are restored or
        /// reported.
        /// </summary>
        private String GetDefaultLangId()
        {
            return "en-US";
        }

        /// <summary>
        /// Lets callers see default general values without overwriting the stored
        /// GeneralPreferences; BuildId is not among the reported values.
        /// </summary>
        internal void GetDefaultGeneralPreferences(out bool showIconOverlays, out bool promptWorkItem, out TraceLevel traceLevel, out bool sameAsWindows, out string langId)
        {
            showIconOverlays = true;
            promptWorkItem = true;
            traceLevel = TraceLevel.Error;
            sameAsWindows = true;
            langId = GetDefaultLangId();
        }

        /// <summary>
        /// Both flags off and the file count threshold at 200, the same values
        /// GetDefaultCheckInPolicies reports.
        /// </summary>
        internal void RestoreDefaultCheckInPolicies()
        {
            CheckInPoliciesPreferences.AllowPartialCheckIn = false;
            CheckInPoliciesPreferences.AutoCheckIn = false;
            CheckInPoliciesPreferences.NumberOfFilesExceeds = 200; // default rtc value
        }

        /// <summary>
        /// Out-parameter counterpart of RestoreDefaultCheckInPolicies; the stored
        /// CheckInPoliciesPreferences is neither read nor changed.
        /// </summary>
        internal void GetDefaultCheckInPolicies(out bool allowPartialCheckIn, out bool autoCheckIn, out int numberOfFilesExceeds)
        {
            allowPartialCheckIn = false;
            autoCheckIn = false;
            numberOfFilesExceeds = 200; // default rtc value
        }

        internal void RestoreDefaultSourceControlPreferences()
        {
            // The mode is read once, so every mode-dependent value in this pass comes from the
            // same reading.
            bool isBasic = RTCShellModePreferences.IsBasicMode;
            // Example: with basic mode on, the check-in comment prompt becomes false; with it off,
            // it becomes true.
            SourceControlPreferences.PromptCheckinComment = !isBasic;
            SourceControlPreferences.AutoResolveOnAccept = false;
            SourceControlPreferences.OpenSandboxOnLoad = true;
            SourceControlPreferences.TrackSandbox = false;
            SourceControlPreferences.CheckInBeforeAccept = true;
            SourceControlPreferences.DeliverWithShare = true;
            SourceControlPreferences.WarnForMoreDeliverOrAccept = true;
            SourceControlPreferences.ShowComponentCurrentBaseline = false;
            SourceControlPreferences.ShowComponentHierarchy = true;
            SourceControlPreferences.MaxHistoryEntries = HISTORY_ENTRIES_DEFAULT;
            SourceControlPreferences.EnableAutoLock = false;
            // Basic mode favours fixed lock handling over asking, e.g. delivering releases locks
            // and resuming holds them, while the other mode asks the user for all five actions.
            if(isBasic)
            {
                SourceControlPreferences.DeliverLockedAction = LOCKS_ACTION_RELEASE;
                SourceControlPreferences.SuspendLockedAction = LOCKS_ACTION_RELEASE;
                SourceControlPreferences.DiscardLockedAction = LOCKS_ACTION_RELEASE;
                SourceControlPreferences.UndoLockedAction = LOCKS_ACTION_RELEASE;
                SourceControlPreferences.ResumeLockedAction = LOCKS_ACTION_HOLD;
            } else
            {
                SourceControlPreferences.DeliverLockedAction = LOCKS_ACTION_PROMPT;
                SourceControlPreferences.SuspendLockedAction = LOCKS_ACTION_PROMPT;
                SourceControlPreferences.DiscardLockedAction = LOCKS_ACTION_PROMPT;
                SourceControlPreferences.UndoLockedAction = LOCKS_ACTION_PROMPT;
                SourceControlPreferences.ResumeLockedAction = LOCKS_ACTION_PROMPT;
            }
        }

        /// <summary>
        /// Reports source control defaults through sixteen out parameters and leaves the stored
        /// SourceControlPreferences untouched. The parameters are declared in a different order
        /// from the one in which they are assigned, so callers must follow the declaration. The
        /// lock actions follow the current mode the same way RestoreDefaultSourceControlPreferences
        /// sets them.
        /// </summary>
        internal void GetDefaultSourceControlPreferences(out bool promptCheckinComment,
            out bool openSandboxOnLoad, out bool trackSandbox,
            out bool checkInBeforeAccept, out bool deliverWithShare,
            out bool warnForMoreDeliverOrAccept,
            out bool showComponentCurrentBaseline,
            out bool showComponentHierarchy,
            out bool autoResolveOnAccept,
            out int maxHistoryEntries,
            out string deliverLockedAction,
            out string suspendLockedAction,
            out string discardLockedAction,
            out string undoLockedAction,
            out string resumeLockedAction,
            out bool enableAutoLock
            )
        {
            promptCheckinComment = true;
            openSandboxOnLoad = true;
            trackSandbox = false;
            enableAutoLock = false;
            checkInBeforeAccept = true;
            warnForMoreDeliverOrAccept = true;
            showComponentCurrentBaseline = false;
            showComponentHierarchy = true;
            deliverWithShare = true;
            autoResolveOnAccept = false;
            maxHistoryEntries = HISTORY_ENTRIES_DEFAULT;
            if(RTCShellModePreferences.IsBasicMode)
            {
                deliverLockedAction = LOCKS_ACTION_RELEASE;
                suspendLockedAction = LOCKS_ACTION_RELEASE;
                discardLockedAction = LOCKS_ACTION_RELEASE;
                undoLockedAction = LOCKS_ACTION_RELEASE;
                resumeLockedAction = LOCKS_ACTION_HOLD;
            }
            else
            {
                deliverLockedAction = LOCKS_ACTION_PROMPT;
                suspendLockedAction = LOCKS_ACTION_PROMPT;
                discardLockedAction = LOCKS_ACTION_PROMPT;
                undoLockedAction = LOCKS_ACTION_PROMPT;
                resumeLockedAction = LOCKS_ACTION_PROMPT;
            }
        }

        /// <summary>
        /// Builds a diagnostic text with one entry per setting: a leading space, the setting label,
        /// a space and the value, ended by a newline. Values use default string conversion, so
        /// booleans print as True or False and TracingLevel by enum name, e.g. "
        /// GeneralPreferences.TracingLevel Error".
        /// </summary>
        internal string PrettyPrint()
        {

            // The heading has no trailing newline, so the first setting follows on the same line.
            StringBuilder s = new StringBuilder("RTC Shell Preferences: ");
            s.Append(" CheckInPoliciesPreferences.AllowPartialCheckIn: " + CheckInPoliciesPreferences.AllowPartialCheckIn + "\n");
            s.Append(" CheckInPoliciesPreferences.AutoCheckIn " + CheckInPoliciesPreferences.AutoCheckIn + "\n");
            s.Append(" CheckInPoliciesPreferences.NumberOfFilesExceeds " + CheckInPoliciesPreferences.NumberOfFilesExceeds + "\n");
            s.Append(" ExternalEditorPreferences.SupportThreeWayCompare " + ExternalCompareToolPreferences.CurrentTool.SupportsThreeWayCompare + "\n");
            s.Append(" ExternalEditorPreferences.CompareProperties " + ExternalCompareToolPreferences.CompareProperties + "\n");
            s.Append(" ExternalEditorPreferences.ThreeWayCompareArgs " + ExternalCompareToolPreferences.CurrentTool.ThreeWayArguments + "\n");
            s.Append(" ExternalEditorPreferences.ThreeWayCompareExecutable " + ExternalCompareToolPreferences.CurrentTool.ThreeWayExecutable + "\n");
            s.Append(" ExternalEditorPreferences.ToolToUse " + ExternalCompareToolPreferences.CurrentToolName + "\n");
            s.Append(" ExternalEditorPreferences.TwoWayCompareExecutable " + ExternalCompareToolPreferences.CurrentTool.TwoWayExecutable + "\n");
            s.Append(" ExternalEditorPreferences.TwoWayLocalArgs " + ExternalCompareToolPreferences.CurrentTool.TwoWayLocalArguments + "\n");
            s.Append(" ExternalEditorPreferences.TwoWayRemoteArgs " + ExternalCompareToolPreferences.CurrentTool.TwoWayRemoteArguments + "\n");
            s.Append(" ExternalEditorPreferences.UseExternalEditor " + ExternalCompareToolPreferences.UseExternalEditor + "\n");
            s.Append(" ExternalEditorPreferences.AutoExecutable " + ExternalCompareToolPreferences.CurrentTool.AutoExecutable + "\n");
            s.Append(" ExternalEditorPreferences.AutoArguments " + ExternalCompareToolPreferences.CurrentTool.AutoArguments + "\n");
            s.Append(" ExternalEditorPreferences.UseExternalAuto " + ExternalCompareToolPreferences.UseExternalAuto + "\n");
            s.Append(" SourceControlPreferences.PromptCheckinComment " + SourceControlPreferences.PromptCheckinComment + "\n");
            s.Append(" SourceControlPreferences.AutoResolveOnAccept " + SourceControlPreferences.AutoResolveOnAccept + "\n");
            s.Append(" SourceControlPreferences.OpenSandboxOnLoad " + SourceControlPreferences.OpenSandboxOnLoad + "\n");
            s.Append(" SourceControlPreferences.CheckInBforeAccept " + SourceControlPreferences.CheckInBeforeAccept + "\n");
            s.Append(" SourceControlPreferences.DeliverWithShare " + SourceControlPreferences.DeliverWithShare + "\n");
            s.Append(" SourceControlPreferences.WarnForMoreDeliverOrAccept " + SourceControlPreferences.WarnForMoreDeliverOrAccept + "\n");
            s.Append(" SourceControlPreferences.ShowComponentCurrentBaseline " + SourceControlPreferences.ShowComponentCurrentBaseline + "\n");
            s.Append(" SourceControlPreferences.ShowComponentHierarchy " + SourceControlPreferences.ShowComponentHierarchy + "\n");
            s.Append(" SourceControlPreferences.TrackSandbox " + SourceControlPreferences.TrackSandbox + "\n");
            s.Append(" SourceControlPreferences.MaxHistoryEntries " + SourceControlPreferences.MaxHistoryEntries + "\n");
            s.Append(" SourceControlPreferences.DeliverLockedAction " + SourceControlPreferences.DeliverLockedAction + "\n");
            s.Append(" SourceControlPreferences.SuspendLockedAction " + SourceControlPreferences.SuspendLockedAction + "\n");
            s.Append(" SourceControlPreferences.DiscardLockedAction " + SourceControlPreferences.DiscardLockedAction + "\n");
            s.Append(" SourceControlPreferences.UndoLockedAction " + SourceControlPreferences.UndoLockedAction + "\n");
            s.Append(" SourceControlPreferences.ResumeLockedAction " + SourceControlPreferences.ResumeLockedAction + "\n");
            s.Append(" SourceControlPreferences.EnableAutoLock " + SourceControlPreferences.EnableAutoLock + "\n");
            s.Append(" GeneralPreferences.ShowIconOverlays" + GeneralPreferences.ShowIconOverlays + "\n");
            s.Append(" GeneralPreferences.PromptWorkItem " + GeneralPreferences.PromptWorkItem + "\n");
            s.Append(" GeneralPreferences.TracingLevel " + GeneralPreferences.TracingLevel + "\n");
            s.Append(" GeneralPreferences.DisplayLanguage" + GeneralPreferences.LangId + "\n");
            s.Append(" RTCShellModePreferences.IsBasicMode " + RTCShellModePreferences.IsBasicMode + "\n");
            s.Append(" RTCHelpAboutDialog.DontShowAgain " + RTCHelpAboutDialogPrefs.DontShowAgain + "\n");
            return s.ToString();
        }
    }
    /// <summary>
    /// Plain data holder for check-in options with no validation, so NumberOfFilesExceeds accepts
    /// any int, including zero or negatives.
    /// </summary>
    public class CheckInPolicies
    {
        public bool AutoCheckIn
        {
            get;
            set;
        }
        // All or nothing behavior
        public bool AllowPartialCheckIn
        {
            get;
            set;
        }
        // check in policy for max number of files in a chageset, default value is 200
        public int NumberOfFilesExceeds
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Plain data holder for source control options; the *LockedAction strings are not checked, so
    /// any text, not only hold, release or prompt, can be stored.
    /// </summary>
    public class SourceControlPreferences
    {
        //track sandbox component's current baseline
        public bool TrackSandbox
        {
            get;
            set;
        }

        public bool PromptCheckinComment
        {
            get;
            set;
        }

        public bool AutoResolveOnAccept
        {
            get;
            set;
        }

        public bool OpenSandboxOnLoad
        {
            get;
            set;
        }
        //Check in before accept
        public bool CheckInBeforeAccept
        {
            get;
            set;
        }
        //Use sharing when deliver
        public bool DeliverWithShare
        {
            get;
            set;
        }

        public bool WarnForMoreDeliverOrAccept
        {
            get;
            set;
        }

        //show "Always Latest" option
        public bool ShowComponentCurrentBaseline
        {
            get;
            set;
        }

        public bool ShowComponentHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// No range check here; the restore defaults put 100 in this property.
        /// </summary>
        public int MaxHistoryEntries
        {
            get;
            set;
        }

        public string DeliverLockedAction
        {
            get;
            set;
        }

        public string SuspendLockedAction
        {
            get;
            set;
        }

        public string DiscardLockedAction
        {
            get;
            set;
        }

        public string UndoLockedAction
        {
            get;
            set;
        }

        public string ResumeLockedAction
        {
            get;
            set;
        }

        public bool EnableAutoLock
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Public fields rather than properties; RTCShellLanguageUtils consults LangId only when
    /// SameAsWindows is false.
    /// </summary>
    public class GeneralPreferences
    {
        public bool ShowIconOverlays;

        public System.Diagnostics.TraceLevel TracingLevel;

        public bool PromptWorkItem;
        public string BuildId;
        public string LangId;
        public bool SameAsWindows;
    }

    /// <summary>
    /// Single flag that FillWithDefaultValues resets to false.
    /// </summary>
    public class RTCHelpAboutDialogPreferences
    {
        public bool DontShowAgain;
    }

    /// <summary>
    /// Holds the basic mode flag that the restore and default-report methods in ShellPreferences
    /// read; it starts false.
    /// </summary>
    public class RTCShellModePreferences
    {
        private bool _isBasicMode;
        //Get the current mode
        public bool IsBasicMode 
        {
            get 
            {
                return _isBasicMode;
            }
            set 
            {
                _isBasicMode = value;
            }
        }
    }
}
