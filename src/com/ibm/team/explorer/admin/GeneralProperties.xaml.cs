/*
 * Settings page, a WPF user control bound to itself, that edits the shell's general and
 * source-control preferences. FillInPreferences copies the shared prefs object into bindable
 * properties, and every property setter raises PropertyChanged and turns the Save button on.
 * OkButton_Click writes the properties back into prefs and stores them, syncs ScmPreferences and
 * notifies listeners; Cancel reloads from prefs, and Restore Defaults loads the manager's defaults
 * without storing them. Calls that reach the parent page wait until ParentControl has been
 * assigned, and Cleanup must be called to drop the mediator and child-control subscriptions made
 * in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using com.ibm.team.foundation.core.explorer.language;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.explorer.scm.events;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.events;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.tracing;
using System.Collections.ObjectModel;

namespace com.ibm.team.explorer.admin {
	/// <summary>
	/// Interaction logic for GeneralProperties.xaml
	/// </summary>
	public partial class GeneralProperties :
        UserControl
        , com.ibm.team.foundation.ui.ISharedPageControl
        , System.ComponentModel.INotifyPropertyChanged
        {
		/// <summary>
		/// Used when the history text is too large or cannot be parsed, and as the first figure in
		/// the validation message.
		/// </summary>
		private const int DEFAULT_MAX_HISTORY_ENTRIES = 100;
		/// <summary>
		/// Upper bound for MaxHistoryEntries; a parsed value above it is replaced by the default
		/// rather than clamped.
		/// </summary>
		private const int MAX_HISTORY_ENTRIES = 1024;

		/// <summary>
		/// Built once for the type from the resource format string, with the default and the
		/// maximum as its two arguments, e.g. 100 and 1024.
		/// </summary>
		private static readonly string maxHistoryEntriesMsg = string.Format(WinExplorerConsoleResources.History_Entries_ErrorMsg, DEFAULT_MAX_HISTORY_ENTRIES.ToString(), MAX_HISTORY_ENTRIES.ToString());

		/// <summary>
		/// Shared preferences object: read by FillInPreferences, written by OkButton_Click and
		/// SetLanguageChange, and replaced with a fresh instance whenever the mediator raises
		/// SavePreferences.
		/// </summary>
		private ShellPreferences prefs = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
		/// <summary>
		/// Becomes true only when ParentControl is assigned; until then every call that forwards to
		/// the parent is skipped, which lets the constructor's FillInPreferences raise validation
		/// calls safely.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Set together with the Save button's enabled state by EnableSave and DisableSave.
		/// </summary>
		private bool isDirty;
	    /// <summary>
	    /// Like every bindable property here, the setter notifies and, through OnPropertyChanged,
	    /// enables Save even when the assigned value is the same as before.
	    /// </summary>
	    public TraceLevel TracingLevel {
			get {
				return tracelevel;
			}
			set {
				tracelevel = value;
				OnPropertyChanged("TraceLevel");
			}
		}

		public bool PromptWorkItem {
			get {
				return promptWorkItem;
			}
			set {
				promptWorkItem = value;
				OnPropertyChanged("PromptWorkItem");
			}
		}

		public bool IsTrackedSandbox {
			get {
				return isTrackedSandbox;
			}
			set {
				isTrackedSandbox = value;
				OnPropertyChanged("IsTrackedSandbox");
			}
		}

		public bool ShowIconOverlays {
			get {
				return showIconOverlays;
			}
			set {
				showIconOverlays = value;
				OnPropertyChanged("ShowIconOverlays");
			}
		}

		public bool PromptCheckinComment {
			get {
				return promptCheckinComment;
			}
			set {
				promptCheckinComment = value;
				OnPropertyChanged("PromptCheckinComment");
			}
		}

		public bool AutoResolveOnAccept {
			get {
				return autoResolveOnAccept;
			}
			set {
				autoResolveOnAccept = value;
				OnPropertyChanged("AutoResolveOnAccept");
			}
		}

		public bool OpenSandboxOnLoad {
			get {
				return openSandboxOnLoad;
			}
			set {
				openSandboxOnLoad = value;
				OnPropertyChanged("OpenSandboxOnLoad");
			}
		}

		public bool WarnForMoreAcceptDeliver {
			get {
				return warnForMoreAcceptDeliver;
			}
			set {
				warnForMoreAcceptDeliver = value;
				OnPropertyChanged("WarnForMoreAcceptDeliver");
			}
		}

		public bool ShowComponentCurrentBaseline {
			get {
				return showComponentCurrentBaseline;
			}
			set {
				showComponentCurrentBaseline = value;
				OnPropertyChanged("ShowComponentCurrentBaseline");
			}
		}

		public bool ShowComponentHierarchy {
			get {
				return showComponentHierarchy;
			}
			set {
				showComponentHierarchy = value;
				OnPropertyChanged("ShowComponentHierarchy");
			}
		}

		public bool DeliverWithShare {
			get {
				return deliverWithShare;
			}
			set {
				deliverWithShare = value;
				OnPropertyChanged("DeliverWithShare");
			}
		}

		public bool CheckInBeforeAccept {
			get {
				return checkInBeforeAccept;
			}
			set {
				checkInBeforeAccept = value;
				OnPropertyChanged("CheckInBeforeAccept");
			}
		}

		public bool EnableAutoLock {
			get {
				return enableAutoLock;
			}
			set {
				enableAutoLock = value;
				OnPropertyChanged("EnableAutoLock");
			}
		}

		/// <summary>
		/// Exposed as text for binding; the setter parses it and keeps the integer in
		/// maxHistoryEntries, which is what OkButton_Click stores.
		/// </summary>
		public string MaxHistoryEntries {
			get {
                return maxHistoryEntries.ToString();
			}
			set {
				int temp;

                // TryParse rejects empty, non-numeric and out-of-Int32 text, all of which fall to
                // the else branch.
                bool success = Int32.TryParse(value, out temp);
                
                if(success)
                {
                    // E.g. "2000" parses to 2000, exceeds 1024, so the field becomes 100, the
                    // error message is shown and the return skips the change notification; "500"
                    // is stored as 500, clears the error and notifies.
                    if (temp > MAX_HISTORY_ENTRIES) {
						maxHistoryEntries = DEFAULT_MAX_HISTORY_ENTRIES;
						this.SetValidationError( maxHistoryEntriesMsg );
                        return;
					}
					
					maxHistoryEntries = temp;
					this.ClearValidationError();
					OnPropertyChanged("MaxHistoryEntries");
                }
                else
                {
                    // Unparsable text such as "abc" stores the default of 100 without a
                    // notification, so Save is not enabled by this path.
                    maxHistoryEntries = DEFAULT_MAX_HISTORY_ENTRIES;
					string test = string.Format(maxHistoryEntriesMsg);					
                }						                
			}
		}

        /// <summary>
        /// Chooses between following the Windows language and an explicit language in
        /// SelectedLanguage.
        /// </summary>
        public LanguageOption SelectedLanguageOption
        {
            get { return _selectedLanguageOption; }
            set { _selectedLanguageOption = value; OnPropertyChanged("SelectedLanguageOption"); }
        }

        public RTCShellLanguage SelectedLanguage
        {
            get { return _selectedLanguage; }
            set { _selectedLanguage = value; OnPropertyChanged("SelectedLanguage"); }
        }

        /// <summary>
        /// Filled once in the constructor from RTCShellLanguage.SupportedLanguages to feed the
        /// language combo.
        /// </summary>
        public ObservableCollection<RTCShellLanguage> Languages
        {
            get { return _languages; }
            set { _languages = value; OnPropertyChanged("Languages"); }
        }

        #region Constructor

		/// <summary>
		/// InitializeComponent must come first because FillInPreferences and the tooltip lines use
		/// the named XAML elements.
		/// </summary>
		public GeneralProperties(){
            InitializeComponent();
            // The control binds to its own properties, so their change notifications drive the
            // page.
            this.DataContext = this;

            // add shell supported languages to combo
            this.Languages = new ObservableCollection<RTCShellLanguage>();
            foreach (var item in RTCShellLanguage.SupportedLanguages)
            {
                this.Languages.Add(item);
            }

			// Runs before ParentControl is set, so the validation calls inside the
			// MaxHistoryEntries setter are skipped here.
			this.FillInPreferences();
			this.ShowIconsExplorer_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.ShowIconsExplorer_Tooltip);
			this.TrackSandbox_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.TrackSandbox_Tooltip);
			this.AskForCheckInComment_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.AskForCheckInComment_Tooltip);
			this.AssociateWorkItemAtDeliver_Textblock.ToolTip = CreateToolTip(WinExplorerConsoleResources.AssociateWorkItemAtDeliver_Tooltip);
			this.CheckInBeforeAccept_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.CheckInBeforeAccept_Tooltip);
			this.Deliver_While_Share_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.DeliverWithShareTooltip);
			this.WarnUsers_More_Files_TextBlock.ToolTip = CreateToolTip(WinExplorerConsoleResources.WarnUsers_More_Files_Tooltip);

			// The security child control is initialized before subscribing to its dirty event.
			this.SecurityPreferencesControl.Initialize();
			this.SetupSubscriptions();

			// FillInPreferences enabled Save through every property setter; this resets the page
			// to clean after loading.
			this.DisableSave();
		}

		/// <summary>
		/// Either child control reporting a change makes the whole page saveable.
		/// </summary>
		private void OnControlDirtyEvent(object sender, EventArgs eventArgs) {
			this.EnableSave();
		}

		#endregion

		#region Setup/Cleanup methods

		/// <summary>
		/// Each handler added here is removed in RemoveSubscriptions; the mediator is a shared
		/// instance and keeps this page reachable until then.
		/// </summary>
		private void SetupSubscriptions() {
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences += this.UpdatedPreferences;
			this.SecurityPreferencesControl.ControlDirtyEvent += OnControlDirtyEvent;
            this.AutoLockControl.ControlDirtyEvent += OnControlDirtyEvent;
		}

		private void RemoveSubscriptions() {
			this.SecurityPreferencesControl.ControlDirtyEvent -= OnControlDirtyEvent;
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences -= this.UpdatedPreferences;
            this.AutoLockControl.ControlDirtyEvent -= OnControlDirtyEvent;
		}

		/// <summary>
		/// Callers must invoke this when the page is discarded so the shared mediator stops calling
		/// UpdatedPreferences.
		/// </summary>
		public void Cleanup() {
			this.RemoveSubscriptions();
		}

		#endregion

		#region UI Handler methods

		private void DisableSave() {
			this.Save_Button.IsEnabled = false;
			this.isDirty = false;
		}

		/// <summary>
		/// Raised through the shared mediator; rereads the preferences from the manager and
		/// redisplays them.
		/// </summary>
		private void UpdatedPreferences(object sender, EventArgs e) {
			prefs = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
			this.FillInPreferences();
		}

		/// <summary>
		/// Copies prefs into the bindable properties, rebuilds the trace combo, and rebuilds the
		/// language and auto-lock state; each property assignment also enables Save.
		/// </summary>
		private void FillInPreferences() {

			ShowIconOverlays = prefs.GeneralPreferences.ShowIconOverlays;
			TracingLevel = prefs.GeneralPreferences.TracingLevel;
			PromptWorkItem = prefs.GeneralPreferences.PromptWorkItem;

			PromptCheckinComment = prefs.SourceControlPreferences.PromptCheckinComment;
			AutoResolveOnAccept = prefs.SourceControlPreferences.AutoResolveOnAccept;
			OpenSandboxOnLoad = prefs.SourceControlPreferences.OpenSandboxOnLoad;
			IsTrackedSandbox = prefs.SourceControlPreferences.TrackSandbox;
			CheckInBeforeAccept = prefs.SourceControlPreferences.CheckInBeforeAccept;
			DeliverWithShare = prefs.SourceControlPreferences.DeliverWithShare;
			WarnForMoreAcceptDeliver = prefs.SourceControlPreferences.WarnForMoreDeliverOrAccept;
			ShowComponentCurrentBaseline = prefs.SourceControlPreferences.ShowComponentCurrentBaseline;
			ShowComponentHierarchy = prefs.SourceControlPreferences.ShowComponentHierarchy;
			// Passes through the text setter, so a stored value above 1024 is shown as 100.
			MaxHistoryEntries = prefs.SourceControlPreferences.MaxHistoryEntries.ToString();

            // trace level combo box
			this.Trace_ComboBox.Items.Clear();
            // Items are rebuilt each time in this fixed order, and the one whose level equals
            // TracingLevel becomes selected; if none matches, nothing is selected.
            foreach (TraceLevel traceLevel in new TraceLevel[] { TraceLevel.Error, TraceLevel.Info, TraceLevel.Off, TraceLevel.Verbose, TraceLevel.Warning }) {
                ComboBoxItem cbItem = new ComboBoxItem();
                cbItem.Content = traceLevel;
                this.Trace_ComboBox.Items.Add(cbItem);
            
                if (TracingLevel == traceLevel) {
                    this.Trace_ComboBox.SelectedItem = cbItem;
                }
            }

            // language 
            SelectedLanguageOption = ConvertSelectedLanguageOption(prefs.GeneralPreferences.SameAsWindows);
            // Set even when SameAsWindows is true, so the combo still shows the stored language
            // id.
            SelectedLanguage = GetLanguage(prefs.GeneralPreferences.LangId);

            // auto check-in/deliver/lock.
            SourceControlPreferences sourceControlPreferences = prefs.SourceControlPreferences;
            // A new options object is created on each load and InitializeOptions is called
            // afterwards so the auto-lock control reflects it.
            AutoLockControl.DataContext = new DataAutoLockOptions(sourceControlPreferences.DeliverLockedAction, sourceControlPreferences.SuspendLockedAction, sourceControlPreferences.DiscardLockedAction, sourceControlPreferences.UndoLockedAction, sourceControlPreferences.ResumeLockedAction, sourceControlPreferences.EnableAutoLock); 
            this.AutoLockControl.InitializeOptions();
        }

        private RTCShellLanguage GetLanguage(string langId)
        {
            return RTCShellLanguage.GetLanguage(langId);
        }

		#endregion

		#region Event Subscriptions

		/// <summary>
		/// Writes every property into prefs first, then stores, then syncs ScmPreferences and
		/// resets the page; prefs is not reread afterwards.
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e) {

			this.prefs.GeneralPreferences.ShowIconOverlays = this.ShowIconOverlays;
			this.prefs.GeneralPreferences.TracingLevel = this.TracingLevel;
			this.prefs.GeneralPreferences.PromptWorkItem = this.PromptWorkItem;

			this.prefs.SourceControlPreferences.PromptCheckinComment = this.PromptCheckinComment;
			this.prefs.SourceControlPreferences.AutoResolveOnAccept = this.AutoResolveOnAccept;
			this.prefs.SourceControlPreferences.OpenSandboxOnLoad = this.OpenSandboxOnLoad;
			this.prefs.SourceControlPreferences.TrackSandbox = this.IsTrackedSandbox;
            this.prefs.SourceControlPreferences.CheckInBeforeAccept = this.CheckInBeforeAccept;
            this.prefs.SourceControlPreferences.DeliverWithShare = this.DeliverWithShare;
			this.prefs.SourceControlPreferences.WarnForMoreDeliverOrAccept = this.WarnForMoreAcceptDeliver;
			this.prefs.SourceControlPreferences.ShowComponentCurrentBaseline = this.ShowComponentCurrentBaseline;
			this.prefs.SourceControlPreferences.ShowComponentHierarchy = this.ShowComponentHierarchy;
			this.prefs.SourceControlPreferences.MaxHistoryEntries = this.maxHistoryEntries;

            // handle auto lock
            bool languageChange = this.SetLanguageChange();
            // Called before the DataContext is read so the lock options below come from the
            // control.
            AutoLockControl.UpdateSource();
            // The type check means lock settings are copied only when the DataContext implements
            // IAutoLockOptions; otherwise prefs keep their previous lock values.
            if (this.AutoLockControl.DataContext is IAutoLockOptions)
            {
                IAutoLockOptions options = this.AutoLockControl.DataContext as IAutoLockOptions;
                prefs.SourceControlPreferences.DeliverLockedAction = options.DeliverLockedAction;
                prefs.SourceControlPreferences.SuspendLockedAction = options.SuspendLockedAction;
                prefs.SourceControlPreferences.DiscardLockedAction = options.DiscardLockedAction;
                prefs.SourceControlPreferences.UndoLockedAction = options.UndoLockedAction;
                prefs.SourceControlPreferences.ResumeLockedAction = options.ResumeLockedAction;
                prefs.SourceControlPreferences.EnableAutoLock = options.EnableAutoLock;
            }
			// save!
			RTCShellPreferencesManager.DefaultInstance.StoreGeneralPreferences();
			RTCShellPreferencesManager.DefaultInstance.StoreSourceControlPreferences();

			// The event is raised only when the value really changes, e.g. true to false, so
			// listeners are not notified for unchanged settings.
			if (ScmPreferences.Instance.ShowComponentCurrentBaseline != showComponentCurrentBaseline) {
				ScmPreferences.Instance.ShowComponentCurrentBaseline = showComponentCurrentBaseline;
				ScmPreferencesEventArgs scmArgs = new ScmPreferencesEventArgs(ScmPreferenceType.SHOW_COMPONENT_CURRENT_BASELINE, ScmPreferences.Instance.ShowComponentCurrentBaseline);
				ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmArgs);
            }

			if (ScmPreferences.Instance.ShowComponentHierarchyInPC != showComponentHierarchy)
			{
				ScmPreferences.Instance.ShowComponentHierarchyInPC = showComponentHierarchy;
				ScmPreferencesEventArgs componentHierarchyArgs = new ScmPreferencesEventArgs(ScmPreferenceType.SHOW_COMPONENT_HIERARCHY, ScmPreferences.Instance.ShowComponentHierarchyInPC);
				ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, componentHierarchyArgs);
			}

            // This setting is synced without raising a preferences event.
            if (ScmPreferences.Instance.AutoResolveOnAccept != autoResolveOnAccept)
            {
                ScmPreferences.Instance.AutoResolveOnAccept = autoResolveOnAccept;
            }

			// The security child control saves its own settings separately from prefs.
			this.SecurityPreferencesControl.Save();

			this.DisableSave();

			// Raised on every save, whether or not the history limit changed.
			ScmWinExplorerEventsMediator.DefaultInstance.OnHistoryOptionsChanged();
            // The notification is shown only when SetLanguageChange reported a change.
            if (languageChange)
            {
                ClientEnvironment.CurrentINotificationProvider.SetNotification(new NotificationData()
                 {
                     DetailedMessage = string.Empty,
                     HandleClick = false,
                     Message = WinExplorerConsoleResources.DisplayLanguageChangedMessage,
                     Title = WinExplorerConsoleResources.DisplayLanguageChangedTitle
                 });
            }
		}

        /// <summary>
        /// Returns whether the saved display language setting changed, and writes the selected
        /// option and language into prefs.
        /// </summary>
        private bool SetLanguageChange()
        {
            bool sameAsWindows = IsSameAsWindows(this.SelectedLanguageOption);
            // E.g. stored SameAsWindows true with Other selected gives true here, and LangId is
            // then overwritten without a comparison.
            bool isLangIdChanged = (this.prefs.GeneralPreferences.SameAsWindows != sameAsWindows);
            prefs.GeneralPreferences.SameAsWindows = sameAsWindows;
            // When following Windows, LangId is left as stored.
            if (!prefs.GeneralPreferences.SameAsWindows)
            {
                if (!isLangIdChanged) // if sameAsWindows changed, no need to check LangId
                {
                    // Only when the mode is unchanged and explicit: e.g. stored LangId equal to
                    // SelectedLanguage.Id yields false, so no notification is shown.
                    isLangIdChanged = !this.prefs.GeneralPreferences.LangId.Equals(this.SelectedLanguage.Id);
                }
                prefs.GeneralPreferences.LangId = this.SelectedLanguage.Id;
            }
            return isLangIdChanged;
        }

		/// <summary>
		/// Discards edits by reloading prefs, which enables Save through the setters, so
		/// DisableSave must come after it.
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e) {
			if (this.initialized) {
				this.FillInPreferences();
				this.DisableSave();
				this.ParentControl.MakeVisible();
			}
		}

		private void TraceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (this.Trace_ComboBox.SelectedItem != null) {
				// Content holds a boxed TraceLevel; if it is anything else, the logger's last
				// known switch level is used instead.
				this.TracingLevel = ((this.Trace_ComboBox.SelectedItem as ComboBoxItem).Content as TraceLevel?) ?? Logger.DefaultInstance.LastKnownTraceSwitch.Level;
			}
		}

		#endregion

		/// <summary>
		/// Sets this page's breadcrumb text; the fourth level is cleared because this page has none
		/// below it.
		/// </summary>
		private void SetLinkData()
		{
			this.ThirdLevelLink = WinExplorerConsoleResources.General_Preferences_Link;
			this.FourthLevelLink = String.Empty;
		}

		/// <summary>
		/// Called when the page is shown; it also registers this page as the links handler's
		/// current page, so LinksHandler must be set first.
		/// </summary>
		public void MakeVisible() {
			Visibility = Visibility.Visible;

            this.AutoLockControl.SetEnableCheckBoxVisibilty();

			this.SetTopPanel(WinExplorerConsoleResources.General_Preferences_Title, WinExplorerConsoleResources.General_Preferences_Summary);
			this.LinksHandler.CurrentPage = this;
			this.SetLinkData();
		}

        /// <summary>
        /// Forwards to the parent only when attached; before that the call does nothing.
        /// </summary>
        public void SetTopPanel(string panelTitle, string panelSummary) {
            if (this.initialized) {
                this.ParentControl.SetTopPanel(panelTitle, panelSummary);
            }
        }

        /// <summary>
        /// The first level is the parent's parent, so this assumes two levels of attached pages.
        /// </summary>
        public void OnClickFirstLevelLink() {
            if (this.initialized) {
                this.ParentControl.ParentControl.MakeVisible();
            }
        }

        public void OnClickSecondLevelLink() {
            if (this.initialized) {
                this.ParentControl.MakeVisible();
            }
        }

        /// <summary>
        /// The third level is this page itself, so clicking it does nothing.
        /// </summary>
        public void OnClickThirdLevelLink() {
        }
        
        /// <summary>
        /// Forwarded only after attachment, which is why the constructor can run the history setter
        /// without a parent.
        /// </summary>
        public void SetValidationError(string message) {
            if (this.initialized) {
                this.ParentControl.SetValidationError(message);
            }
        }

        public void ClearValidationError() {
            if (this.initialized) {
                this.ParentControl.ClearValidationError();
            }
        }

        #region Properties

        /// <summary>
        /// Assigning the parent is what marks the page initialized; assigning null still sets the
        /// flag.
        /// </summary>
        public com.ibm.team.foundation.ui.ISharedPageControl ParentControl {
            get { return this.parentControl; }
            set { 
                this.parentControl = value; 
                this.initialized = true;
            }
        }

        public com.ibm.team.foundation.ui.BrowseLinksHandler LinksHandler { get; set; }

        /// <summary>
        /// Any read or write of the first two levels throws NotSupportedException; only the third
        /// and fourth are supported.
        /// </summary>
        public string FirstLevelLink {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public string SecondLevelLink {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The value is kept locally and also pushed to the parent when attached.
        /// </summary>
        public string ThirdLevelLink {
            get { return this.thirdLevelLink; }
            set {
                this.thirdLevelLink = value;
                if (this.initialized) {
                    this.ParentControl.ThirdLevelLink = value;
                }
            }
        }

        public string FourthLevelLink {
            get { return this.fourthLevelLink; }
            set {
                this.fourthLevelLink = value;
                if (this.initialized) {
                    this.ParentControl.FourthLevelLink = value;
                }
            }
        }
		#endregion

		#region INotifyProperty implementation

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every bindable setter calls this, so any property assignment, including loading, marks
		/// the page as having changes.
		/// </summary>
		protected void OnPropertyChanged(string propertyName) {
			if (this.PropertyChanged != null) {
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
			this.EnableSave();
		}

		#endregion

		#region Private Utilities

		private void EnableSave() {
			this.isDirty = true;
			this.Save_Button.IsEnabled = true;
		}

		/// <summary>
		/// Loads default values into the page without storing them; they take effect only if the
		/// user then saves.
		/// </summary>
		private void RestoreDefaults_Click(object sender, RoutedEventArgs e) {

			bool prompt;
			bool sandbox;
			bool track;
			bool deliverBeforeAccept;
			bool deliverWithShare;
			bool warnForMoreDeliverOrAccept;
			bool showComponentBaseline;
			bool showComponentHierarchy;
			bool autoResolveOnAccept;
			int maxSavedHistoryEntries;
			string deliverLockedAction;
            string suspendLockedAction;
            string discardLockedAction;
            string undoLockedAction;
            string resumeLockedAction;
            bool enableAutoLock;
			// Defaults are returned through out parameters in this fixed order, so arguments must
			// match the manager's signature position by position.
			RTCShellPreferencesManager.DefaultInstance.GetDefaultSourceControlPreferences(out prompt, out sandbox, out track, out deliverBeforeAccept, out deliverWithShare, out warnForMoreDeliverOrAccept, out showComponentBaseline, out showComponentHierarchy, out autoResolveOnAccept, out maxSavedHistoryEntries, out deliverLockedAction, out suspendLockedAction, out discardLockedAction, out undoLockedAction, out resumeLockedAction, out enableAutoLock);

			bool showIcons;
			bool promptWork;
			TraceLevel traceLevel;
            bool sameAsWindows;
			string langId;
            RTCShellPreferencesManager.DefaultInstance.GetDefaultGeneralPreferences(out showIcons, out promptWork, out traceLevel, out sameAsWindows, out langId);

			this.ShowIconOverlays = showIcons;
			this.TracingLevel = traceLevel;
			this.PromptWorkItem = promptWork;

			this.OpenSandboxOnLoad = sandbox;
			this.PromptCheckinComment = prompt;
			this.AutoResolveOnAccept = autoResolveOnAccept;
			this.IsTrackedSandbox = track;
			this.CheckInBeforeAccept = deliverBeforeAccept;
			this.DeliverWithShare = deliverWithShare;
			this.WarnForMoreAcceptDeliver = warnForMoreDeliverOrAccept;
			this.ShowComponentCurrentBaseline = showComponentBaseline;
			this.ShowComponentHierarchy = showComponentHierarchy;
			// Routed through the text setter, so a default above 1024 would be replaced by 100.
			this.MaxHistoryEntries = maxSavedHistoryEntries.ToString();
			this.EnableAutoLock = enableAutoLock;

			// Rebuilt like FillInPreferences, but the selection uses the default level read from
			// the manager.
			this.Trace_ComboBox.Items.Clear();
			foreach (TraceLevel tracelevel in new TraceLevel[] { TraceLevel.Error, TraceLevel.Info, TraceLevel.Off, TraceLevel.Verbose, TraceLevel.Warning }) {
				ComboBoxItem item = new ComboBoxItem();
				item.Content = tracelevel;
				this.Trace_ComboBox.Items.Add(item);

				if (traceLevel == tracelevel) {
					this.Trace_ComboBox.SelectedItem = item;
				}
			}

            // language
            SelectedLanguageOption = ConvertSelectedLanguageOption(sameAsWindows);
            SelectedLanguage = GetLanguage(langId);
            
			// The security control restores its own defaults.
			this.SecurityPreferencesControl.Restore();

            // restore lock actions
            AutoLockControl.DataContext = new DataAutoLockOptions(deliverLockedAction, suspendLockedAction, discardLockedAction, undoLockedAction, resumeLockedAction, this.enableAutoLock);
            // Reinitializes the control from the new options object just assigned to its
            // DataContext.
            this.AutoLockControl.InitializeOptions();

			// Save is enabled explicitly so the restored defaults can be stored.
			this.EnableSave();
		}

        /// <summary>
        /// Maps the stored flag to the combo option: true gives SameAsWindows, false gives Other.
        /// </summary>
        private static LanguageOption ConvertSelectedLanguageOption(bool sameAsWindows)
        {
            return sameAsWindows ? LanguageOption.SameAsWindows : LanguageOption.Other;
        }

        /// <summary>
        /// Inverse of ConvertSelectedLanguageOption, used when writing back to prefs.
        /// </summary>
        private static bool IsSameAsWindows(LanguageOption selectedLanguageOption)
        {
            return selectedLanguageOption == LanguageOption.SameAsWindows;
        }

        /// <summary>
        /// The style is looked up by resource key; if it is not found, the tooltip gets a null
        /// style.
        /// </summary>
        private ToolTip CreateToolTip(string content) {
			return new ToolTip() { Style = TryFindResource("Style_InternalToolTip") as System.Windows.Style, Content = content };
		}

		#endregion

        #region Language Combo

        /// <summary>
        /// Two modes for the display language: follow Windows or use SelectedLanguage.
        /// </summary>
        public enum LanguageOption
        {
            SameAsWindows,
            Other
        }

        LanguageOption _selectedLanguageOption;
        RTCShellLanguage _selectedLanguage;
        ObservableCollection<RTCShellLanguage> _languages;	

        #endregion Language Combo
		
		private bool promptWorkItem;
        private bool isTrackedSandbox;
		private bool showIconOverlays;
		private TraceLevel tracelevel;
		private bool promptCheckinComment;
        private bool autoResolveOnAccept;
        private bool openSandboxOnLoad;
        private bool warnForMoreAcceptDeliver;
		private bool showComponentCurrentBaseline;
		private bool showComponentHierarchy;
        private bool deliverWithShare;
        private bool checkInBeforeAccept;
        private bool enableAutoLock;
        private int maxHistoryEntries;
		/// <summary>
		/// Backing field for ParentControl; read only after initialized is true.
		/// </summary>
		private com.ibm.team.foundation.ui.ISharedPageControl parentControl;
		private string thirdLevelLink;
		private string fourthLevelLink;
	}
}
