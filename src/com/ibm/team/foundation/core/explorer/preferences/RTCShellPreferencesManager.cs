/*
 * Loads, holds and writes back the shell's preferences by mapping between one in-memory
 * ShellPreferences object and a UserPreferences store, where every entry lives under the
 * "shellpref" node with a VALUE and a TYPE attribute. Loading runs in a fixed order: restore the
 * default mode, read the stored mode, fill defaults, then apply each stored entry through a switch
 * on its id, with the mode deciding which advanced keys are skipped. The Store methods build one
 * entry per setting, hand it to the store and call Save, and most of them also consult the mode to
 * decide which entries to write. Import replaces the store's contents from a copied file and
 * reloads it, while export copies the preferences file out. A lazily created shared instance uses
 * the default file name, and a public constructor can open another file.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.explorer.events;
using System.IO;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// Implements a singleton method to access all preferences
    /// </summary>
    public class RTCShellPreferencesManager: AbstractPersistenceManager
    {
        /// <summary>
        /// Name of the preferences file used by the shared instance. ExportPreferences always
        /// copies this file from the preferences folder, even on an instance built with another
        /// file name.
        /// </summary>
        private String SHELL_PREFS = "rtc-shell.prefs";
        /// <summary>
        /// Name of the temporary copy that ImportPreferences places in the preferences folder. Any
        /// older copy with this name is deleted before the new one is written.
        /// </summary>
        private String importPrefs = "import-rtc-shell.prefs";

        // The key of the preference node
        private const string SHELLPREFERENCE = "shellpref";
        // Constants for identifiying types within the shell preferences
        private const string TYPE  = "type";
        /// <summary>
        /// The TYPE values only group entries when they are written. On load,
        /// ReadIntoShellPreferences dispatches on the entry id alone and never reads TYPE.
        /// </summary>
        private const string CHECKINPOLICIES = "checkinpolicies";
        private const string EXTERNALEDITOR = "externaleditor";
        private const string SOURCECONTROL = "sourcecontrol";
        private const string RTCSTARTUPDIALOG = "startupdialog";
        private const string GENERAL = "general";
        private const string MODE = "mode";

        // Constants for storing up and accessing the data objects
        private const string VALUE = "value";
        /// <summary>
        /// The VALUE attribute holds each setting as text: bools as "True"/"False" from ToString,
        /// ints in decimal and strings unchanged. The switch in ReadIntoShellPreferences matches
        /// these ids case-sensitively, so a stored id that differs only in case falls to the
        /// default branch.
        /// </summary>
        private const string KEY_AUTOCHECKIN = "autocheckin";
        private const string KEY_ALLOWPARTIALCHECKIN = "allowpartialcheckin";
        private const string KEY_NUMBEROFFILESEXCEEDS = "numfilesexceeds";
        private const string KEY_USEEXTERNALEDITOR = "useexternaleditor";
        private const string KEY_EXTERNALEDITORINSTRUCTION = "externaleditorinstruction";
        private const string KEY_EXTERNALEDITORFILTER = "externaleditorfilter";
        private const string KEY_USEEXTERNALAUTORESOLVE = "useexternalautoresolve";
        private const string KEY_EXTERNALAUTORESOLVEINSTRUCTION = "externalautoresolveinstruction";
        private const string KEY_EXTERNALAUTORESOLVEFILTER = "externalautoresolvefilter";
        private const string KEY_TOOLTOUSE = "tooltouse";
        private const string KEY_COMPAREACTION = "compareaction";
        private const string KEY_COMPAREPROPERTIES = "compareproperties";
        private const string KEY_TRACKSANDBOX = "tracksandbox";
        private const string KEY_PROMPTCHECKINCOMMENT = "promptcheckincomment";
        private const string KEY_OPENSANBOXONLOAD = "opensandboxonload";
        private const string KEY_CHECKINBEFOREACCEPT = "checkinbeforeaccept";
        private const string KEY_DELIVERWITHSHARE = "deliverwithshare";
        private const string KEY_WARNFORMOREDELIVERORACCEPT = "warnformoredeliveroraccept";
        private const string KEY_MAXHISTORYENTRIES = "maxHistoryEntries";
        private const string KEY_DELIVERLOCKEDACTION = "deliverLockedAction";
        private const string KEY_ENABLEAUTOLOCK = "enableAutoLock";
        private const string KEY_SUSPENDLOCKEDACTION = "suspendLockedAction";
        private const string KEY_DISCARDLOCKEDACTION = "discardLockedAction";
        private const string KEY_UNDOLOCKEDACTION = "undoLockedAction";
        private const string KEY_RESUMELOCKEDACTION = "resumeLockedAction";
        private const string KEY_AUTORESOLVEONACCEPT = "autoResolveOnAccept";
        private const string KEY_SHOWICONOVERLAYS = "showiconoverlays";
        private const string KEY_TRACINGLEVEL = "tracinglevel";
        private const string KEY_PROMPTWORKITEM = "promptworkitem";
        private const string KEY_DISPLAYLANGUAGESAMEASWINDOWS = "displaylanguageSameAsWindows";
        private const string KEY_DISPLAYLANGUAGE = "displaylanguageId";
        private const string KEY_DONTSHOWRTCSTARTUPDIALOGAGAIN = "dontShowRTCStartUpDialog";
        private const string KEY_BUILDID = "buildId";
        /// <summary>
        /// The mode entry is read on its own by ReadModeIntoShellPreferences before any other
        /// entry, and the main switch deliberately does nothing with it.
        /// </summary>
        private const string KEY_SHELLMODE = "isBasicMode";

        /// <summary>
        /// A static lock object that serializes only the first creation of the shared instance.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Set once by a constructor and passed to UserPreferences.GetCurrentPreferences to choose
        /// which store to open.
        /// </summary>
        private string fileName;
        private UserPreferences shellUserPreferences;
        /// <summary>
        /// The single in-memory preferences object that every reader fills and every Store method
        /// reads from.
        /// </summary>
        private ShellPreferences shellPrefs;

        private static RTCShellPreferencesManager instance;

        /// <summary>
        /// The first read builds the manager, and building it loads the preferences from disk, so
        /// that first call pays the whole load cost.
        /// </summary>
        public static RTCShellPreferencesManager DefaultInstance
        {
            get
            {
                // This outer null test skips the lock on every call after the instance exists.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again inside the lock, because a second thread may have waited
                        // on the lock while the first one built the instance; without this test it
                        // would build another manager.
                        if (instance == null)
                        {
                            instance = new RTCShellPreferencesManager();
                        }
                    }
                }
                return instance;
            }
        }    
        /// <summary>
        /// Prevent the default constructor
        /// </summary>
        private RTCShellPreferencesManager()
        {
            // shellPrefs must exist before InitializePreferences runs, because
            // LoadShellPreferences writes straight into it.
            this.fileName = SHELL_PREFS;
            this.shellPrefs = new ShellPreferences();
            // Opens the store and performs a full load, so a new manager already reflects what is
            // on disk.
            InitializePreferences();
        }
        /// <summary>
        /// Gets the current shell preferences based on the user id and then loads the preferences
        /// </summary>
        private void InitializePreferences()
        {
            //It is bad form to do anything in the constructor other than to setup initial values
            //however the get method will create a new set of preferences.
            this.shellUserPreferences = UserPreferences.GetCurrentPreferences(fileName);
            //loads the shell Preferences - the others are lazy created
            LoadShellPreferences();
        }

        /// <summary>
        /// Builds a separate manager over the named file, with its own store and its own
        /// ShellPreferences. DefaultInstance is not affected by it.
        /// </summary>
        public RTCShellPreferencesManager(string fileName)
        {
            this.fileName = fileName;
            this.shellPrefs = new ShellPreferences();
            InitializePreferences();
        }

        /// <summary>
        /// loads the current preferences expliticly - not lazy initialized
        /// </summary>
        public void LoadShellPreferences()
        {
            // Reads the mode from preferences before storing the shell mode
            RestoreShellModePreferences();
            // The order matters: the mode is first reset to its default, then replaced by the
            // stored isBasicMode if that entry parses. The mode has to be settled before the loop
            // below, because each entry is applied according to it.
            ReadModeIntoShellPreferences();

            // Fetches every entry under the node. Its Length is used without a null check, so an
            // array is expected here; an empty array leaves all values at their defaults.
            UserPreference[] preferences = shellUserPreferences.GetPreferences(SHELLPREFERENCE);
            // Resets the values before the stored ones are applied, so a key missing from the
            // store ends up at its default rather than at whatever an earlier load or edit left
            // behind.
            shellPrefs.FillWithDefaultValues();

            // load up the preferences then process them lazily
            for (int i = 0; i < preferences.Length; i++)
            {
                // Each entry is applied inside its own try block. If applying one entry throws,
                // that entry is traced at Error level and skipped, and the rest still load.
                try
                {
                    // Passes the mode as it stands after FillWithDefaultValues.
                    // ReadIntoShellPreferences uses it to skip keys that apply only outside basic
                    // mode.
                    ReadIntoShellPreferences(preferences[i], shellPrefs.RTCShellModePreferences.IsBasicMode);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error reading preferences " + e);
                }
            }
            // Logs the complete resulting set of values at Info level once every entry has been
            // applied.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Your preference values are: " + shellPrefs.PrettyPrint());
        }

        /// <summary>
        /// Sets the new mode, writes only the mode entry to disk, and then reloads everything from
        /// the store. Values skipped while in basic mode return from the file when switching out of
        /// it. Any in-memory edits to other groups that were not stored are replaced by stored or
        /// default values.
        /// </summary>
        public void HandleShellModeSwitch(bool targetMode)
        {
            shellPrefs.RTCShellModePreferences.IsBasicMode = targetMode;
            // The mode must be saved before the reload, because LoadShellPreferences reads the
            // mode back from the store and not from memory.
            StoreShellModePreferences();
            LoadShellPreferences();
        }

        public void RestoreDefaultSourceControlPreferences()
        {
            // Forwards to ShellPreferences and changes memory only. Call
            // StoreSourceControlPreferences or StoreShellPreferences afterwards to persist the
            // result.
            shellPrefs.RestoreDefaultSourceControlPreferences();
        }

        public void GetDefaultSourceControlPreferences(out bool promptCheckinComment, out bool openSandboxOnLoad, out bool trackSandbox, out bool checkInBeforeAccept, out bool deliverWithShare, out bool warnForMoreDeliverOrAccept, out bool showComponentCurrentBaseline, out bool showComponentHierarchy, out bool autoResolveOnAccept, out int maxHistoryEntries, out string deliverLockedAction, out string suspendLockedAction, out string discardLockedAction, out string undoLockedAction, out string resumeLockedAction, out bool enableAutoLock)
        {
            // The out values come from ShellPreferences, in the same parameter order; this method
            // adds nothing of its own.
            shellPrefs.GetDefaultSourceControlPreferences( out promptCheckinComment, out openSandboxOnLoad,out trackSandbox,out checkInBeforeAccept,out deliverWithShare,out warnForMoreDeliverOrAccept,out showComponentCurrentBaseline,out showComponentHierarchy,out autoResolveOnAccept,out maxHistoryEntries, out deliverLockedAction,out suspendLockedAction,out discardLockedAction,out undoLockedAction,out resumeLockedAction, out enableAutoLock);
        }

        public void RestoreDefaultCheckInPolicies()
        {
            // Like the other Restore methods, this resets only the in-memory values; the stored
            // entries stay until a Store method runs.
            shellPrefs.RestoreDefaultCheckInPolicies();
        }

        public void GetDefaultCheckInPolicies(out bool allowPartialCheckIn, out bool autoCheckIn, out int numberOfFilesExceeds)
        {
            shellPrefs.GetDefaultCheckInPolicies(out allowPartialCheckIn, out autoCheckIn, out numberOfFilesExceeds);
        }

        public void RestoreDefaultGeneralPreferences()
        {
            // Forwards the reset to ShellPreferences; nothing is written to the store here.
            shellPrefs.RestoreDefaultGeneralPreferences();

        }

        public void GetDefaultGeneralPreferences(out bool showIconOverlays, out bool promptWorkItem, out System.Diagnostics.TraceLevel traceLevel, out bool sameAsWindows, out string displayLanguage)
        {
            shellPrefs.GetDefaultGeneralPreferences(out showIconOverlays, out promptWorkItem, out traceLevel, out sameAsWindows, out displayLanguage);
        }

        public void RestoreShellModePreferences()
        {
            // Resets the mode in memory. LoadShellPreferences calls this first on every load, so a
            // missing or unparsable stored mode falls back to this default.
            shellPrefs.RestoreRTCShellModePreferences();
        }

        public void GetDefaultShellModePreferences(out bool isBasicMode)
        {
            // Forwards to ShellPreferences.GetRTCShellModePreferences and returns its value
            // unchanged.
            shellPrefs.GetRTCShellModePreferences(out isBasicMode);
        }

        private void ReadModeIntoShellPreferences()
        {
            // Looks up the single mode entry by node and id. A null result means no mode was
            // stored, and the default restored just before is kept.
            UserPreference modePref = shellUserPreferences.GetPreferences(SHELLPREFERENCE, KEY_SHELLMODE);
            if (modePref != null)
            {
                string valueString = modePref.Get(VALUE);
                bool value;
                // An unparsable value also keeps the default. For example, "False" or "false"
                // selects the advanced mode, while "no" leaves the mode unchanged.
                bool success = Boolean.TryParse(valueString, out value);
                if (success)
                {
                    shellPrefs.RTCShellModePreferences.IsBasicMode = value;
                }
            }
        }

        /// <summary>
        /// Applies one stored entry to the matching field, chosen by its id. A value that fails
        /// TryParse is ignored, which leaves the default set by FillWithDefaultValues in place.
        /// When isBasicMode is true, keys guarded below are skipped entirely.
        /// </summary>
        private void ReadIntoShellPreferences(UserPreference userPreference, bool isBasicMode)
        {
            string id = userPreference.Id;
            string valueString = userPreference.Get(VALUE);
            // Traces every id and raw value at Info level, including entries that are later
            // skipped or fail to parse.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ID and VALUE are " + id + " " + valueString);
            switch (id)
            {
                // Check-In Policies
                case KEY_AUTOCHECKIN:
                    // In basic mode the stored check-in values are not applied, so the defaults
                    // stay in effect. StoreCheckInPolicies writes nothing in basic mode either, so
                    // the file keeps the earlier advanced values until the mode changes.
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool value;
                    bool success = Boolean.TryParse(valueString, out value);
                    if (success)
                    {
                        shellPrefs.CheckInPoliciesPreferences.AutoCheckIn = value;
                    }
                    break;
                case KEY_ALLOWPARTIALCHECKIN:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool boolValue;
                    bool boolSuccess = Boolean.TryParse(valueString, out boolValue);
                    if (boolSuccess)
                    {
                        shellPrefs.CheckInPoliciesPreferences.AllowPartialCheckIn = boolValue;
                    }
                    break;
                case KEY_NUMBEROFFILESEXCEEDS:
                    if (isBasicMode)
                    {
                        break;
                    }
                    int intValue;
                    // Only a plain decimal integer is accepted. For example, "25" sets 25, while
                    // "25.0" or an empty string fails and leaves the default.
                    bool intSuccess = Int32.TryParse(valueString, out intValue);
                    if (intSuccess)
                    {
                        shellPrefs.CheckInPoliciesPreferences.NumberOfFilesExceeds = intValue;
                    }
                    break;

                //External Compare and Merge Editor

                case KEY_USEEXTERNALEDITOR:
                    // The external editor keys carry no basic-mode check, so they are applied in
                    // both modes, as are track sandbox, auto lock, auto resolve, tracing, work
                    // item prompt, startup dialog, build id and language.
                    bool externalEditorResult;
                    bool b1 = Boolean.TryParse(valueString, out externalEditorResult);
                    if (b1)
                    {
                        shellPrefs.ExternalCompareToolPreferences.UseExternalEditor = externalEditorResult;
                    }
                    break;
                case KEY_EXTERNALEDITORINSTRUCTION:
                    int externalEditorInstructionResult;
                    // The instruction is stored as an integer and lands in
                    // ExternalEditorFilterInstruction. A non-numeric value keeps the current
                    // value.
                    bool b2 = Int32.TryParse(valueString, out externalEditorInstructionResult);
                    if (b2)
                    {
                        shellPrefs.ExternalCompareToolPreferences.ExternalEditorFilterInstruction = externalEditorInstructionResult;
                    }
                    break;
                case KEY_EXTERNALEDITORFILTER:
                    // String settings are assigned without parsing, so any text, including an
                    // empty string, is taken as it is.
                    shellPrefs.ExternalCompareToolPreferences.ExternalEditorFilter = valueString;
                    break;
                case KEY_USEEXTERNALAUTORESOLVE:
                    bool externalAutoResolveResult;
                    bool b3 = Boolean.TryParse(valueString, out externalAutoResolveResult);
                    if (b3)
                    {
                        shellPrefs.ExternalCompareToolPreferences.UseExternalAuto = externalAutoResolveResult;
                    }
                    break;
                case KEY_EXTERNALAUTORESOLVEINSTRUCTION:
                    int externalAutoResolveInstructionResult;
                    bool b4 = Int32.TryParse(valueString, out externalAutoResolveInstructionResult);
                    if (b4)
                    {
                        shellPrefs.ExternalCompareToolPreferences.ExternalAutoFilterInstruction = externalAutoResolveInstructionResult;
                    }
                    break;
                case KEY_EXTERNALAUTORESOLVEFILTER:
                    shellPrefs.ExternalCompareToolPreferences.ExternalAutoFilter = valueString;
                    break;
                case KEY_TOOLTOUSE:
                    // The name of the chosen tool is taken as stored. The per-tool settings arrive
                    // as their own ids through the default branch.
                    shellPrefs.ExternalCompareToolPreferences.CurrentToolName = valueString;
                    break;
                // The numeric form maps onto the same text values as compareproperties: 0 gives
                // "always", 1 gives "never", and any other integer, such as 2 or -1, gives
                // "prompt". Non-numeric text changes nothing. StoreExternalCompareEditor never
                // writes this key.
                case KEY_COMPAREACTION:
                    int compareActionResult;
                    bool b5 = Int32.TryParse(valueString, out compareActionResult);
                    if (b5)
                    {
                        // When both this key and compareproperties are stored, whichever entry
                        // comes later in the array from GetPreferences decides the final value.
                        switch (compareActionResult)
                        {
                            case 0:
                                shellPrefs.ExternalCompareToolPreferences.CompareProperties = "always";
                                break;
                            case 1:
                                shellPrefs.ExternalCompareToolPreferences.CompareProperties = "never";
                                break;
                            default:
                                shellPrefs.ExternalCompareToolPreferences.CompareProperties = "prompt";
                                break;
                        }
                    }
                    break;
                case KEY_COMPAREPROPERTIES:
                    // The comparison is case-sensitive and anything unrecognised becomes "prompt";
                    // for example, "Always" yields "prompt". A null value would throw here, and
                    // the loop in LoadShellPreferences would trace that entry and skip it.
                    if (valueString.Equals("always"))
                    {
                        shellPrefs.ExternalCompareToolPreferences.CompareProperties = "always";
                    }
                    else if (valueString.Equals("never"))
                    {
                        shellPrefs.ExternalCompareToolPreferences.CompareProperties = "never";
                    }
                    else
                    {
                        shellPrefs.ExternalCompareToolPreferences.CompareProperties = "prompt";
                    }
                    break;
                // Track sandbox is applied in both modes. This matches
                // StoreSourceControlPreferences, which writes it even in basic mode.
                case KEY_TRACKSANDBOX:
                    bool trackSandboxValue;
                    bool trackSandboxSuccess = Boolean.TryParse(valueString, out trackSandboxValue);
                    if (trackSandboxSuccess)
                    {
                        shellPrefs.SourceControlPreferences.TrackSandbox = trackSandboxValue;
                    }
                    break;
                case KEY_PROMPTCHECKINCOMMENT:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool promptCheckinCommentValue;
                    bool promptCheckinCommentSuccess = Boolean.TryParse(valueString, out promptCheckinCommentValue);
                    if (promptCheckinCommentSuccess)
                    {
                        shellPrefs.SourceControlPreferences.PromptCheckinComment = promptCheckinCommentValue;
                    }
                    break;
                case KEY_OPENSANBOXONLOAD:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool openSandboxOnLoadValue;
                    bool openSandboxOnLoadSuccess = Boolean.TryParse(valueString, out openSandboxOnLoadValue);
                    if (openSandboxOnLoadSuccess)
                    {
                        shellPrefs.SourceControlPreferences.OpenSandboxOnLoad = openSandboxOnLoadValue;
                    }
                    break;
                case KEY_CHECKINBEFOREACCEPT:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool checkInBeforeAcceptValue;
                    bool checkInBeforeAcceptSuccess = Boolean.TryParse(valueString, out checkInBeforeAcceptValue);
                    if (checkInBeforeAcceptSuccess)
                    {
                        shellPrefs.SourceControlPreferences.CheckInBeforeAccept = checkInBeforeAcceptValue;
                    }
                    break;
                case KEY_DELIVERWITHSHARE:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool deliverWithShareValue;
                    bool deliverWithShareSuccess = Boolean.TryParse(valueString, out deliverWithShareValue);
                    if (deliverWithShareSuccess)
                    {
                        shellPrefs.SourceControlPreferences.DeliverWithShare = deliverWithShareValue;
                    }
                    break;
                case KEY_WARNFORMOREDELIVERORACCEPT:
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool warnForMoreDeliverOrAcceptValue;
                    bool warnForMoreDeliverOrAcceptSuccess = Boolean.TryParse(valueString, out warnForMoreDeliverOrAcceptValue);
                    if (warnForMoreDeliverOrAcceptSuccess)
                    {
                        shellPrefs.SourceControlPreferences.WarnForMoreDeliverOrAccept = warnForMoreDeliverOrAcceptValue;
                    }
                    break;
                case KEY_MAXHISTORYENTRIES:
                    if (isBasicMode)
                    {
                        break;
                    }
                    // The maximum number of history entries must parse as an Int32. No range check
                    // is made here, so 0 or a negative number is accepted as it stands.
                    int maxHistoryEntriesValue;
                    bool maxHistoryEntriesSuccess = Int32.TryParse(valueString, out maxHistoryEntriesValue);
                    if (maxHistoryEntriesSuccess)
                    {
                        shellPrefs.SourceControlPreferences.MaxHistoryEntries = maxHistoryEntriesValue;
                    }
                    break;
                case KEY_DELIVERLOCKEDACTION:
                    if (isBasicMode)
                    {
                        break;
                    }
                    // The locked-action values are plain strings stored without validation. Like
                    // the other source control keys above, they are skipped in basic mode.
                    shellPrefs.SourceControlPreferences.DeliverLockedAction = valueString;
                    break;
                case KEY_ENABLEAUTOLOCK:
                    // Unlike the neighbouring source control keys, auto lock is applied in both
                    // modes. However, StoreSourceControlPreferences writes it only outside basic
                    // mode.
                    bool enableAutoLockValue;
                    bool enableAutoLockSuccess = Boolean.TryParse(valueString, out enableAutoLockValue);
                    if (enableAutoLockSuccess)
                    {
                        shellPrefs.SourceControlPreferences.EnableAutoLock = enableAutoLockValue;
                    }
                    break;
                case KEY_SUSPENDLOCKEDACTION:
                    if (isBasicMode)
                    {
                        break;
                    }
                    shellPrefs.SourceControlPreferences.SuspendLockedAction = valueString;
                    break;
                case KEY_DISCARDLOCKEDACTION:
                    if (isBasicMode)
                    {
                        break;
                    }
                    shellPrefs.SourceControlPreferences.DiscardLockedAction = valueString;
                    break;
                case KEY_UNDOLOCKEDACTION:
                    if (isBasicMode)
                    {
                        break;
                    }
                    shellPrefs.SourceControlPreferences.UndoLockedAction = valueString;
                    break;
                case KEY_RESUMELOCKEDACTION:
                    if (isBasicMode)
                    {
                        break;
                    }
                    shellPrefs.SourceControlPreferences.ResumeLockedAction = valueString;
                    break;
                case KEY_AUTORESOLVEONACCEPT:
                    // Also applied in both modes, although it is stored only outside basic mode.
                    bool autoResolveOnAcceptValue;
                    bool autoResolveOnAcceptSuccess = Boolean.TryParse(valueString, out autoResolveOnAcceptValue);
                    if(autoResolveOnAcceptSuccess)
                    {
                        shellPrefs.SourceControlPreferences.AutoResolveOnAccept = autoResolveOnAcceptValue;
                    }
                    break;
                case KEY_TRACINGLEVEL:
                    // The text is matched case-insensitively against the enum names Off, Error,
                    // Warning and Info. Anything else, including "Verbose", an empty string or a
                    // misspelling such as "debug", selects Verbose. For example, "warning" selects
                    // Warning.
                    if (valueString.Equals(System.Diagnostics.TraceLevel.Off.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        shellPrefs.GeneralPreferences.TracingLevel=System.Diagnostics.TraceLevel.Off;
                    }
                    else if (valueString.Equals(System.Diagnostics.TraceLevel.Error.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        shellPrefs.GeneralPreferences.TracingLevel=System.Diagnostics.TraceLevel.Error;
                    }
                    else if (valueString.Equals(System.Diagnostics.TraceLevel.Warning.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        shellPrefs.GeneralPreferences.TracingLevel=System.Diagnostics.TraceLevel.Warning;
                    }
                    else if (valueString.Equals(System.Diagnostics.TraceLevel.Info.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        shellPrefs.GeneralPreferences.TracingLevel=System.Diagnostics.TraceLevel.Info;
                    }
                    else
                    {
                        shellPrefs.GeneralPreferences.TracingLevel=System.Diagnostics.TraceLevel.Verbose;
                    }
                    break;
                case KEY_PROMPTWORKITEM:
                    // The work item prompt applies in both modes and is stored in both modes by
                    // StoreGeneralPreferences.
                    bool value2;
                    bool success2 = Boolean.TryParse(valueString, out value2);
                    if (success2)
                    {
                        shellPrefs.GeneralPreferences.PromptWorkItem = value2;
                    }
                    break;
                case KEY_SHOWICONOVERLAYS:
                    // Icon overlays are skipped in basic mode, mirroring StoreGeneralPreferences,
                    // which writes them only outside basic mode.
                    if (isBasicMode)
                    {
                        break;
                    }
                    bool iconresult;
                    bool b6 = Boolean.TryParse(valueString, out iconresult);
                    if (b6)
                    {
                        shellPrefs.GeneralPreferences.ShowIconOverlays = iconresult;
                    }
                    break;
                case KEY_DONTSHOWRTCSTARTUPDIALOGAGAIN:
                    // The startup dialog flag is kept in RTCHelpAboutDialogPrefs and not in
                    // GeneralPreferences, and StoreRTCHelpAboutDialogPrefs is the only method that
                    // writes it.
                    bool result6;
                    bool isSuccess6 = Boolean.TryParse(valueString, out result6);
                    if (isSuccess6)
                    {
                        shellPrefs.RTCHelpAboutDialogPrefs.DontShowAgain = result6;
                    }
                    break;
                case KEY_BUILDID:
                    // The build id is taken as raw text in both modes.
                    shellPrefs.GeneralPreferences.BuildId = valueString;
                    break;
                case KEY_DISPLAYLANGUAGESAMEASWINDOWS:
                    bool sameAsWindowsResult;
                    bool b7 = Boolean.TryParse(valueString, out sameAsWindowsResult);
                    if (b7)
                    {
                        shellPrefs.GeneralPreferences.SameAsWindows = sameAsWindowsResult;
                    }
                    break;
                case KEY_DISPLAYLANGUAGE:
                    // The language id is stored as text. Whether it is used alongside the
                    // same-as-Windows flag is decided outside this class.
                    shellPrefs.GeneralPreferences.LangId = valueString;
                    break;

                // For default preferences handling
                case KEY_SHELLMODE: break;
                // for all other tools - the top part of the preferences 
                default:
                    // Every id not matched above ends up here, including the per-tool keys written
                    // by UpdateToolPreferences. How ApplyPreference treats an id it does not know
                    // is up to that method.
                    shellPrefs.ExternalCompareToolPreferences.ApplyPreference(id, valueString);
                    break;
            }            
        }

        #region Store into UserPreferences

        public void StoreCheckInPolicies()
        {
            // In basic mode this method writes nothing and does not call Save.
            if (!shellPrefs.RTCShellModePreferences.IsBasicMode)
            {
                CheckInPolicies checkInPolicies = shellPrefs.CheckInPoliciesPreferences;

                // Each setting gets a freshly built entry keyed by node and id, with its VALUE and
                // TYPE attributes, which is then handed to UpdatePreference.
                UserPreference userPreference = new UserPreference(SHELLPREFERENCE, KEY_ALLOWPARTIALCHECKIN);
                userPreference.Put(VALUE, checkInPolicies.AllowPartialCheckIn.ToString());
                userPreference.Put(TYPE, CHECKINPOLICIES);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_AUTOCHECKIN);
                userPreference.Put(VALUE, checkInPolicies.AutoCheckIn.ToString());
                userPreference.Put(TYPE, CHECKINPOLICIES);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_NUMBEROFFILESEXCEEDS);
                userPreference.Put(VALUE, checkInPolicies.NumberOfFilesExceeds.ToString());
                userPreference.Put(TYPE, CHECKINPOLICIES);
                shellUserPreferences.UpdatePreference(userPreference);

                // A single Save runs after all three updates, so the file is written once for the
                // group.
                shellUserPreferences.Save();
            }
        }

        public void StoreRTCHelpAboutDialogPrefs()
        {
            RTCHelpAboutDialogPreferences helpAboutDialogPrefs = shellPrefs.RTCHelpAboutDialogPrefs;

            // Writes just the startup dialog flag and saves at once, independent of the mode.
            UserPreference userPreference = new UserPreference(SHELLPREFERENCE, KEY_DONTSHOWRTCSTARTUPDIALOGAGAIN);
            userPreference.Put(VALUE, helpAboutDialogPrefs.DontShowAgain.ToString());
            userPreference.Put(TYPE, RTCSTARTUPDIALOG);
            shellUserPreferences.UpdatePreference(userPreference);
            shellUserPreferences.Save();
        }

        public void StoreExternalCompareEditor()
        {
            // bctool is the same object held in shellPrefs, so the values written are the ones
            // current at call time.
            com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences bctool = shellPrefs.ExternalCompareToolPreferences;

            UserPreference userPreference = new UserPreference(SHELLPREFERENCE, KEY_USEEXTERNALEDITOR);
            userPreference.Put(VALUE, bctool.UseExternalEditor.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);
            
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_EXTERNALEDITORINSTRUCTION);
            userPreference.Put(VALUE, bctool.ExternalEditorFilterInstruction.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_EXTERNALEDITORFILTER);
            // The filter strings go through ToString, so ExternalEditorFilter and
            // ExternalAutoFilter must not be null when this runs.
            userPreference.Put(VALUE, bctool.ExternalEditorFilter.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_USEEXTERNALAUTORESOLVE);
            userPreference.Put(VALUE, bctool.UseExternalAuto.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_EXTERNALAUTORESOLVEINSTRUCTION);
            userPreference.Put(VALUE, bctool.ExternalAutoFilterInstruction.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_EXTERNALAUTORESOLVEFILTER);
            userPreference.Put(VALUE, bctool.ExternalAutoFilter.ToString());
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_TOOLTOUSE);
            // CurrentToolName is put in as it is, without ToString.
            userPreference.Put(VALUE, bctool.CurrentToolName);
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);

            // Each of the seven tool objects is written through UpdateToolPreferences. Their ids
            // come from each tool's Key methods, so on load they match no switch case and are
            // routed to ApplyPreference.
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.BCPreferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.KDiff3Preferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.P4MPreferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.DMPreferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.WMPreferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.CCMPreferences);
            UpdateToolPreferences(shellPrefs.ExternalCompareToolPreferences.CustomPreferences);

            // Compare properties are written last. The one Save below then covers the editor
            // entries, every tool entry and this one.
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_COMPAREPROPERTIES);
            userPreference.Put(VALUE, bctool.CompareProperties);
            userPreference.Put(TYPE, EXTERNALEDITOR);
            shellUserPreferences.UpdatePreference(userPreference);
            shellUserPreferences.Save();

        }

        /// <summary>
        /// For each of ten tool settings, the entry is updated when its value differs from the
        /// tool's default and removed when it matches, so the store holds only overrides. For
        /// example, setting a custom two-way executable writes that entry, and setting it back to
        /// the default path removes the entry on the next store. This method does not call Save
        /// itself.
        /// </summary>
        private void UpdateToolPreferences(ICompareToolPreferences compareTool)
        {
            UserPreference preference = new UserPreference(SHELLPREFERENCE, compareTool.KeySupportTwoWayCompare());
            preference.Put(VALUE, compareTool.SupportsCompare.ToString());
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultSupportsCompare())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                // Removal takes the same entry that was built for the update; after a reload, the
                // missing key leaves the tool's default in place.
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyTwoWayCompareExecutable());
            preference.Put(VALUE, compareTool.TwoWayExecutable);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultTwoWayCompareExecutable())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyTwoWayLocalArgs());
            preference.Put(VALUE, compareTool.TwoWayLocalArguments);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultTwoWayLocalArgs())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyTwoWayRemoteArgs());
            preference.Put(VALUE, compareTool.TwoWayRemoteArguments);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultTwoWayRemoteArgs())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeySupportThreeWayCompare());
            preference.Put(VALUE, compareTool.SupportsThreeWayCompare.ToString());
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultSupportsThreeWayCompare())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            // The executable and argument strings are put in without ToString, so a null value
            // passes straight to Put.
            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyThreeWayCompareExecutable());
            preference.Put(VALUE, compareTool.ThreeWayExecutable);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultThreeWayCompareExecutable())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyThreeWayCompareArgs());
            preference.Put(VALUE, compareTool.ThreeWayArguments);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultThreeWayCompareArgs())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeySupportAuto());
            preference.Put(VALUE, compareTool.SupportsAuto.ToString());
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultSupportsAuto())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyAutoExecutable());
            preference.Put(VALUE, compareTool.AutoExecutable);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultAutoExecutable())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }

            preference = new UserPreference(SHELLPREFERENCE, compareTool.KeyAutoArgs());
            preference.Put(VALUE, compareTool.AutoArguments);
            preference.Put(TYPE, EXTERNALEDITOR);
            if (!compareTool.IsDefaultAutoArgs())
            {
                shellUserPreferences.UpdatePreference(preference);
            }
            else
            {
                shellUserPreferences.RemovePreference(preference);
            }
        }

        public void StoreSourceControlPreferences()
        {
            // The sub-object is read up front; its values are written only when the mode check
            // below allows it.
            SourceControlPreferences sourceControlPreferences = shellPrefs.SourceControlPreferences;

            UserPreference userPreference;
            // Outside basic mode all the source control entries are written. In basic mode their
            // stored entries are left untouched rather than removed.
            if (!shellPrefs.RTCShellModePreferences.IsBasicMode)
            {
                userPreference = new UserPreference(SHELLPREFERENCE, KEY_PROMPTCHECKINCOMMENT);
                userPreference.Put(VALUE, sourceControlPreferences.PromptCheckinComment.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_OPENSANBOXONLOAD);
                userPreference.Put(VALUE, sourceControlPreferences.OpenSandboxOnLoad.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_CHECKINBEFOREACCEPT);
                userPreference.Put(VALUE, sourceControlPreferences.CheckInBeforeAccept.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_DELIVERWITHSHARE);
                userPreference.Put(VALUE, sourceControlPreferences.DeliverWithShare.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_WARNFORMOREDELIVERORACCEPT);
                userPreference.Put(VALUE, sourceControlPreferences.WarnForMoreDeliverOrAccept.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_MAXHISTORYENTRIES);
                userPreference.Put(VALUE, sourceControlPreferences.MaxHistoryEntries.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_DELIVERLOCKEDACTION);
                userPreference.Put(VALUE, sourceControlPreferences.DeliverLockedAction.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_ENABLEAUTOLOCK);
                userPreference.Put(VALUE, sourceControlPreferences.EnableAutoLock.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_SUSPENDLOCKEDACTION);
                userPreference.Put(VALUE, sourceControlPreferences.SuspendLockedAction.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_DISCARDLOCKEDACTION);
                userPreference.Put(VALUE, sourceControlPreferences.DiscardLockedAction.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_UNDOLOCKEDACTION);
                userPreference.Put(VALUE, sourceControlPreferences.UndoLockedAction.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_RESUMELOCKEDACTION);
                userPreference.Put(VALUE, sourceControlPreferences.ResumeLockedAction.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);

                userPreference = new UserPreference(SHELLPREFERENCE, KEY_AUTORESOLVEONACCEPT);
                userPreference.Put(VALUE, sourceControlPreferences.AutoResolveOnAccept.ToString());
                userPreference.Put(TYPE, SOURCECONTROL);
                shellUserPreferences.UpdatePreference(userPreference);
            }        
            
            // Track sandbox is written in both modes, matching the read side, which applies it in
            // both modes.
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_TRACKSANDBOX);
            userPreference.Put(VALUE, sourceControlPreferences.TrackSandbox.ToString());
            userPreference.Put(TYPE, SOURCECONTROL);
            shellUserPreferences.UpdatePreference(userPreference);

            // Save runs whether or not the mode check skipped the larger group.
            shellUserPreferences.Save();
        }

        public void StoreGeneralPreferences()
        {
            GeneralPreferences generalPreferences = shellPrefs.GeneralPreferences;
            
            // The work item prompt, tracing level, build id and language entries are written in
            // both modes; only icon overlays depend on the mode.
            UserPreference userPreference = new UserPreference(SHELLPREFERENCE, KEY_PROMPTWORKITEM);
            userPreference.Put(VALUE, generalPreferences.PromptWorkItem.ToString());
            userPreference.Put(TYPE, GENERAL);
            shellUserPreferences.UpdatePreference(userPreference);
            
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_TRACINGLEVEL);
            // The enum name, such as "Warning", is written here, and the read side matches that
            // name case-insensitively.
            userPreference.Put(VALUE, generalPreferences.TracingLevel.ToString());
			userPreference.Put(TYPE, GENERAL);
            shellUserPreferences.UpdatePreference(userPreference);

            if (!shellPrefs.RTCShellModePreferences.IsBasicMode)
            {
                userPreference = new UserPreference(SHELLPREFERENCE, KEY_SHOWICONOVERLAYS);
                userPreference.Put(VALUE, generalPreferences.ShowIconOverlays.ToString());
                userPreference.Put(TYPE, GENERAL);
                shellUserPreferences.UpdatePreference(userPreference);
            }
            
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_BUILDID);
            // The build id and language id are put in as raw strings, without ToString.
            userPreference.Put(VALUE, generalPreferences.BuildId);
            userPreference.Put(TYPE, GENERAL);
            shellUserPreferences.UpdatePreference(userPreference);

            userPreference = new UserPreference(SHELLPREFERENCE, KEY_DISPLAYLANGUAGESAMEASWINDOWS);
            userPreference.Put(VALUE, generalPreferences.SameAsWindows.ToString());
            userPreference.Put(TYPE, GENERAL);
            shellUserPreferences.UpdatePreference(userPreference);
            
            userPreference = new UserPreference(SHELLPREFERENCE, KEY_DISPLAYLANGUAGE);
            userPreference.Put(VALUE, generalPreferences.LangId);
            userPreference.Put(TYPE, GENERAL);
            shellUserPreferences.UpdatePreference(userPreference);

            shellUserPreferences.Save();
        }

        public void StoreShellModePreferences()
        {
            RTCShellModePreferences shellModePreferences = shellPrefs.RTCShellModePreferences;

            // Stores the current in-memory mode. HandleShellModeSwitch relies on this being saved
            // before it reloads, because the reload reads the mode back from the store.
            UserPreference userPreference = new UserPreference(SHELLPREFERENCE, KEY_SHELLMODE);
            userPreference.Put(VALUE, shellModePreferences.IsBasicMode.ToString());
            userPreference.Put(TYPE, MODE);
            shellUserPreferences.UpdatePreference(userPreference);

            shellUserPreferences.Save();
        }

        /// <summary>
        /// Runs all five group stores in turn, each with its own Save, so the file can be written
        /// up to five times in one call. The startup dialog flag is not part of this sequence. The
        /// mode is written last, but its in-memory value has already decided which groups were
        /// written.
        /// </summary>
        public void StoreShellPreferences()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "RTCShellPreferencesManager.StoreShellPreferences: storing preferences");
            StoreCheckInPolicies();
            StoreExternalCompareEditor();
            StoreSourceControlPreferences();
            StoreGeneralPreferences();
            StoreShellModePreferences();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "RTCShellPreferencesManager.StoreShellPreferences: stored preferences");
        }

        #endregion

        #region Accessor methods from the Preferences Data Objects
        /// <summary>
        /// Returns the shellPrefs field itself. Edits made through it reach disk only when one of
        /// the Store methods runs afterwards.
        /// </summary>
        public ShellPreferences GetShellPreferences()
        {
            return shellPrefs;
        }

        /// <summary>
        /// This and the next accessors hand out the sub-objects of shellPrefs that the loaders fill
        /// and the Store methods read.
        /// </summary>
        public CheckInPolicies GetCheckInPolicies()
        {
            return shellPrefs.CheckInPoliciesPreferences;
        }

        public com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences GetExternalEditorPreferences()
        {
            return shellPrefs.ExternalCompareToolPreferences;
        }

        public SourceControlPreferences GetSourceControlPreferences()
        {
            return shellPrefs.SourceControlPreferences;
        }

        public GeneralPreferences GetGeneralPreferences()
        {
            return shellPrefs.GeneralPreferences;
        }

        public RTCShellModePreferences GetRTCShellModePreferences()
        {
            return shellPrefs.RTCShellModePreferences;
        }

        public void DeletePreferences()
        {
            // Acts on the store only; shellPrefs is not touched here. Call LoadShellPreferences
            // afterwards if the in-memory values should fall back to their defaults.
            shellUserPreferences.DeletePreferences();
        }

        public void ClearPreferences()
        {
            // Like DeletePreferences, this forwards to the store and leaves the in-memory values
            // as they are.
            shellUserPreferences.ClearPreferences();
        }

        #endregion

        #region Save Methods

        public override void Save()
        {
            // Writes the store as it stands. In-memory values that were never passed to
            // UpdatePreference by a Store method are not included.
            shellUserPreferences.Save();
        }

        /// <summary>
        /// Imports some UserPreferences from a supplied UserPreferences file
        /// </summary>
        /// <param name="inputFileName"></param>
        public void ImportPreferences(string inputFileName)
        {
          try
          {

            // Resolves the given path through ResilientPath before copying from it.
            inputFileName = ResilientPath.GetResilientPath(inputFileName);

            string tempImportPrefsFile = ResilientPath.CombineRepositoryPath(shellUserPreferences.GetPreferencesFolder(), importPrefs);
            // The older copy is deleted first because the File.Copy that follows does not
            // overwrite, and it throws an IOException if the destination already exists.
            if (File.Exists(tempImportPrefsFile))
            {
                File.Delete(tempImportPrefsFile);
            }
            // Copy the file to the local preferences folder
            File.Copy(inputFileName, tempImportPrefsFile);
            

            // delete all preferences first before importing 
            shellUserPreferences.ClearPreferences();

            // Opens the copied file as a separate store under the same node; the entries are read
            // from this copy, not from the caller's file.
            UserPreferences inputUserPreferences = new UserPreferences(tempImportPrefsFile ,SHELLPREFERENCE, true);
            // Only entries under the shell node are taken from the input; everything else in it is
            // dropped. The current store was cleared just before, so the result holds the imported
            // entries alone.
            UserPreference[] userPreferences = inputUserPreferences.GetPreferences(SHELLPREFERENCE);
            foreach (UserPreference userPreference in userPreferences)
            {
                // add them back 
                shellUserPreferences.AddPreference(userPreference);
            }
            // Persists the imported entries. The LoadShellPreferences call after it then rebuilds
            // the in-memory values from them, with defaults for any key the input lacked.
            shellUserPreferences.Save();
            // load the preferences so everything is in effect
            LoadShellPreferences();
            // Raised after the reload, so listeners that react to saved preferences see the
            // imported values.
            AdminConsoleEventsMediator.DefaultInstance.OnSavePreferences();
          }
          catch (Exception e)
          {
             // Traces the failure and rethrows it, so the caller still sees the exception after it
             // has been logged.
             RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error importing preferences " + e);
             throw e;
          }  
        }

        public void ExportPreferences(string inputFileName)
        {
          try
          {

            // The target path is resolved and any existing file there is deleted before the copy.
            inputFileName = ResilientPath.GetResilientPath(inputFileName);
            if (File.Exists(inputFileName))
            {
                File.Delete(inputFileName);
            }

            // Builds the source path from the preferences folder and SHELL_PREFS, resolved through
            // ResilientPath.
            string shellPrefsResiliantPath = ResilientPath.GetResilientPath(ResilientPath.CombineRepositoryPath(shellUserPreferences.GetPreferencesFolder(), SHELL_PREFS));
            // Copies the file as it is on disk, so in-memory changes that were never saved are not
            // exported.
            File.Copy(shellPrefsResiliantPath, inputFileName, true);
            
          }
          catch (Exception e)
          {
             // Export failures are traced at Error level and rethrown to the caller, the same way
             // import failures are.
             RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error exporting preferences " + e);
             throw e;
          }  
        }
        #endregion

        /// <summary>
        /// Reports the in-memory mode, which is the same value that the loaders and the Store
        /// methods consult to decide what to skip.
        /// </summary>
        public bool IsBasicMode()
        {
            return GetShellPreferences().RTCShellModePreferences.IsBasicMode;
        }


    }
}
