/*
 * Edits the shell's general preferences (trace level, work-item prompt, work-area tracking and
 * display language) together with an embedded security preferences control, by binding this
 * control's own properties to the UI, since its DataContext is itself. A shared ShellPreferences
 * object is copied into those properties by FillInPreferences, edited through the bindings, and
 * written back and persisted on OK. Cancel reloads it, and Restore Defaults fills the properties
 * from the manager's defaults without storing them. Every bound setter raises PropertyChanged and
 * then enables Save, so a programmatic reload also marks the page dirty unless DisableSave follows
 * it. Navigation and top-panel calls are forwarded to a parent page once ParentControl is
 * assigned, and Cleanup must be called to drop the event subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.foundation.core.explorer.language;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.explorer.events;
using LanguageOption = com.ibm.team.explorer.admin.GeneralProperties.LanguageOption;

namespace com.ibm.team.explorer.admin {
    public partial class BasicGeneralProperties : UserControl, ISharedPageControl, INotifyPropertyChanged {
        // Our parent page
        private bool initialized;   // Has this page been initialized with a parent page yet
        /// <summary>
        /// Assigned through ParentControl, which also sets initialized; until then every forwarding
        /// call below is skipped.
        /// </summary>
        private ISharedPageControl parentControl;

        // Track whether there are changes that need to be saved
        private bool isDirty = false;

        // Properties being bound to the UI
        private System.Diagnostics.TraceLevel tracelevel;
        public System.Diagnostics.TraceLevel TracingLevel {
            get { return tracelevel; }
            set {
                tracelevel = value;
                OnPropertyChanged("TraceLevel");
            }
        }

        private bool promptWorkItem = false;
        public bool PromptWorkItem {
            get { return promptWorkItem; }
            set {
                promptWorkItem = value;
                OnPropertyChanged("PromptWorkItem");
            }
        }

        private bool trackWorkArea = false;
        public bool TrackWorkArea {
            get { return trackWorkArea; }
            set {
                trackWorkArea = value;
                OnPropertyChanged("TrackWorkArea");
            }
        }


        private LanguageOption _selectedLanguageOption;
        public LanguageOption SelectedLanguageOption {
            get { return _selectedLanguageOption; }
            set {
                _selectedLanguageOption = value;
                OnPropertyChanged("SelectedLanguageOption");
            }
        }

        private RTCShellLanguage _selectedLanguage;
        public RTCShellLanguage SelectedLanguage {
            get { return _selectedLanguage; }
            set {
                _selectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        private ObservableCollection<RTCShellLanguage> languages;
        public ObservableCollection<RTCShellLanguage> Languages {
            get { return languages; }
            set {
                languages = new ObservableCollection<RTCShellLanguage>();
                OnPropertyChanged("Languages");
            }
        }

        public BasicGeneralProperties() {
            InitializeComponent();
            this.DataContext = this;

            // Filled once from RTCShellLanguage.SupportedLanguages; reloading preferences changes
            // only SelectedLanguage, never this list.
            Languages = new ObservableCollection<RTCShellLanguage> ();
            foreach (RTCShellLanguage language in RTCShellLanguage.SupportedLanguages) {
                Languages.Add (language);
            }
            
            //load up the preferences
            FillInPreferences();
            AssociateWorkItemAtDeliver_Textblock.ToolTip = CreateToolTip(WinExplorerConsoleResources.AssociateWorkItemAtDeliver_Tooltip);

            // Initialized before SetupSubscriptions attaches the handler for its
            // ControlDirtyEvent.
            SecurityPreferencesControl.Initialize();

            SetupSubscriptions();
            // Runs last because FillInPreferences and the other property sets above go through
            // OnPropertyChanged, which enables Save; this leaves a freshly opened page clean.
            DisableSave();
        }

        /// <summary>
        /// Any change inside the embedded security control marks this page dirty, so that OK saves
        /// it along with the general settings.
        /// </summary>
        void SecurityPreferencesControl_ControlDirtyEvent(object sender, EventArgs e) {
            EnableSave();
        }

        private void SetupSubscriptions() {
            // When the mediator raises SavePreferences, this page re-reads the stored preferences
            // through UpdatedPreferences.
            AdminConsoleEventsMediator.DefaultInstance.SavePreferences += new EventHandler<EventArgs>(UpdatedPreferences);
            SecurityPreferencesControl.ControlDirtyEvent += new EventHandler<EventArgs>(SecurityPreferencesControl_ControlDirtyEvent);
        }

        private void RemoveSubscriptions() {
            // Removing with new delegate instances works because delegate equality compares the
            // target and the method.
            SecurityPreferencesControl.ControlDirtyEvent -= new EventHandler<EventArgs>(SecurityPreferencesControl_ControlDirtyEvent);
            AdminConsoleEventsMediator.DefaultInstance.SavePreferences -= new EventHandler<EventArgs>(UpdatedPreferences);
        }

        /// <summary>
        /// Must be called when the page is discarded, because the mediator is a shared default
        /// instance and its event would otherwise keep a reference to this page.
        /// </summary>
        public void Cleanup() {
            RemoveSubscriptions();
        }

        private void DisableSave() {
            Save_Button.IsEnabled = false;
            isDirty = false;
        }

        /// <summary>
        /// Replaces prefs with a fresh copy from the manager and reloads the UI; the reload goes
        /// through the property setters, which enable Save.
        /// </summary>
        private void UpdatedPreferences(object sender, EventArgs e) {
            prefs = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            FillInPreferences();
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so prefs is already set when the
        /// constructor calls FillInPreferences. OnOkButtonClick and SetLanguageChange write into
        /// this same object before the manager stores it.
        /// </summary>
        ShellPreferences prefs = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();

        //this will load the current preferences into the UI
        private void FillInPreferences() {
            // General Prefs
            TracingLevel = prefs.GeneralPreferences.TracingLevel;
            PromptWorkItem = prefs.GeneralPreferences.PromptWorkItem;
            
            // Work-area tracking lives in the source-control section rather than the general one,
            // which is why OnOkButtonClick stores both sections.
            TrackWorkArea = prefs.SourceControlPreferences.TrackSandbox;


            //fill up the Trace dropdown
            Trace_ComboBox.Items.Clear();
            
            // Listed alphabetically rather than by severity; this order is the order of the
            // dropdown items.
            System.Diagnostics.TraceLevel[] allTraceLevels = {System.Diagnostics.TraceLevel.Error
                ,System.Diagnostics.TraceLevel.Info
                ,System.Diagnostics.TraceLevel.Off
                ,System.Diagnostics.TraceLevel.Verbose
                ,System.Diagnostics.TraceLevel.Warning}
            ;

            // The items are rebuilt on every reload. Each TraceLevel member appears once, so a
            // stored level that is a defined TraceLevel always finds and selects its item.
            foreach (System.Diagnostics.TraceLevel level in allTraceLevels) {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = level;          
                Trace_ComboBox.Items.Add(item);
                if (TracingLevel == level) {
                    Trace_ComboBox.SelectedItem = item;
                }
            }
            // Setup properties
            SelectedLanguageOption = ConvertSelectedLanguageOption(prefs.GeneralPreferences.SameAsWindows);
            // Only the boolean SameAsWindows picks the option, mapping to SameAsWindows or Other;
            // SelectedLanguage is loaded from LangId in both cases, so it keeps the last stored
            // language.
            SelectedLanguage = GetLanguage(prefs.GeneralPreferences.LangId);
        }

        private static RTCShellLanguage GetLanguage(String langId) {
            return RTCShellLanguage.GetLanguage(langId);
        }

        /// <summary>
        /// Copies the bound values back into prefs, persists the general and source-control
        /// sections and the security control, then clears the dirty state. The language
        /// notification is raised only after saving, and only when SetLanguageChange reports a
        /// change.
        /// </summary>
        private void OnOkButtonClick(object sender, RoutedEventArgs e) {
            //Bool to keep to track if preference display language has changed or not
            bool displayLanguageChange = false;

            // Store the general settings
            prefs.GeneralPreferences.TracingLevel = TracingLevel;
            prefs.GeneralPreferences.PromptWorkItem = PromptWorkItem;
            // Must run before StoreGeneralPreferences, because it writes SameAsWindows and LangId
            // into prefs.
            displayLanguageChange = SetLanguageChange();

            // Store the source control settings
            prefs.SourceControlPreferences.TrackSandbox = TrackWorkArea;

            // save the general properties
            RTCShellPreferencesManager.DefaultInstance.StoreGeneralPreferences();
            RTCShellPreferencesManager.DefaultInstance.StoreSourceControlPreferences();
            SecurityPreferencesControl.Save();

            DisableSave();
            if (displayLanguageChange) {
                ClientEnvironment.CurrentINotificationProvider.SetNotification(new NotificationData() { DetailedMessage = string.Empty, HandleClick = false, Message = WinExplorerConsoleResources.DisplayLanguageChangedMessage, Title = WinExplorerConsoleResources.DisplayLanguageChangedTitle });
            }
        }

        /// <summary>
        /// Returns whether the effective display language changed, and writes the new choice into
        /// prefs. Example: stored SameAsWindows is true and the user picks Other with language X;
        /// the flag differs, so the result is true and LangId becomes X's Id. If the stored flag is
        /// false with LangId A and the user keeps Other but picks B, the flag is unchanged, so the
        /// Ids are compared, and A against B gives true. Picking SameAsWindows leaves LangId
        /// untouched. With Other selected, SelectedLanguage and the stored LangId must be non-null.
        /// </summary>
        private bool SetLanguageChange()
        {
            bool sameAsWindows = IsSameAsWindows(SelectedLanguageOption);
            bool languageChanged = sameAsWindows != prefs.GeneralPreferences.SameAsWindows;
            prefs.GeneralPreferences.SameAsWindows = sameAsWindows;

            if (!prefs.GeneralPreferences.SameAsWindows) {
                if (!languageChanged)
                {
                    languageChanged = !prefs.GeneralPreferences.LangId.Equals(SelectedLanguage.Id);
                }
                prefs.GeneralPreferences.LangId = SelectedLanguage.Id;
            }
            return languageChanged;
        }

        /// <summary>
        /// Without a parent it returns before reloading, since its last step needs ParentControl.
        /// DisableSave comes after FillInPreferences because the reload's property sets enable
        /// Save.
        /// </summary>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e) {
            if (!initialized)
                return;

            FillInPreferences();
            DisableSave();
            // return to the basic properties page
            this.ParentControl.MakeVisible();
        }

        /// <summary>
        /// Clearing and refilling the items can leave SelectedItem null, hence the check. If
        /// Content is not a TraceLevel, the as-cast yields null and the level falls back to the
        /// logger's last known trace switch level.
        /// </summary>
        private void OnTraceComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (Trace_ComboBox.SelectedItem != null && Trace_ComboBox.SelectedItem is ComboBoxItem)
            {
                var item = (Trace_ComboBox.SelectedItem as ComboBoxItem).Content as System.Diagnostics.TraceLevel?;
                TracingLevel = (item == null || !item.HasValue)
                    ? Logger.DefaultInstance.LastKnownTraceSwitch.Level
                    : item.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Loads the manager's default general preferences into the bound properties and the
        /// dropdown, and restores the security control's defaults; nothing is persisted until OK.
        /// The dropdown is rebuilt the same way as in FillInPreferences so that the selected item
        /// matches the default level.
        /// </summary>
        private void OnRestoreDefaultsClick(object sender, RoutedEventArgs e) {
            // set the values to the defaults.
            bool resetSameAsWindows;
            bool resetPromptWorkItem;
            System.Diagnostics.TraceLevel resetTraceLevel;
            bool resetSelectedLanguageOption;
            string resetSelectedLanguage;
            RTCShellPreferencesManager.DefaultInstance.GetDefaultGeneralPreferences(out resetSameAsWindows, out resetPromptWorkItem, out resetTraceLevel, out resetSelectedLanguageOption, out resetSelectedLanguage);
            TracingLevel = resetTraceLevel;
            PromptWorkItem = resetPromptWorkItem;


            //fill up the Trace dropdown
            Trace_ComboBox.Items.Clear();

            System.Diagnostics.TraceLevel[] allTraceLevels = {System.Diagnostics.TraceLevel.Error
                ,System.Diagnostics.TraceLevel.Info
                ,System.Diagnostics.TraceLevel.Off
                ,System.Diagnostics.TraceLevel.Verbose
                ,System.Diagnostics.TraceLevel.Warning}
            ;

            foreach (System.Diagnostics.TraceLevel level in allTraceLevels) {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = level;
                Trace_ComboBox.Items.Add(item);
                if (TracingLevel == level) {
                    Trace_ComboBox.SelectedItem = item;
                }
            }

            SelectedLanguageOption = ConvertSelectedLanguageOption(resetSelectedLanguageOption);
            SelectedLanguage = GetLanguage(resetSelectedLanguage);
            // restore security preferences
            SecurityPreferencesControl.Restore();

            EnableSave(); // set the save button on so they know they have unsaved changes
        }

        private static LanguageOption ConvertSelectedLanguageOption(bool sameAsWindows)
        {
            return sameAsWindows ? LanguageOption.SameAsWindows : LanguageOption.Other;
        }

        private static bool IsSameAsWindows(LanguageOption selectedLanguageOption)
        {
            return selectedLanguageOption == LanguageOption.SameAsWindows;
        }

        //this is the custom tooltip thats used in modal window mode for consistency
        private ToolTip CreateToolTip( string content) {
            // TryFindResource returns null when the style is not found, so the tooltip falls back
            // to its default style instead of throwing.
            ToolTip tooltip = new ToolTip() {
                Style = TryFindResource("Style_InternalToolTip") as Style,
                Content = content
            };
            return tooltip;
        }

        
      #region Borders and Navigation

        private void SetLinkData() {
          ThirdLevelLink = WinExplorerConsoleResources.General_Preferences_Link;
          FourthLevelLink = string.Empty;
        }
        /// <summary>
        /// Shows this page, pushes its title and summary to the parent, registers it as the links
        /// handler's current page and sets its links. LinksHandler must already be assigned,
        /// because it is used without a null check.
        /// </summary>
        public void MakeVisible() {
          this.Visibility = Visibility.Visible;
          SetTopPanel(WinExplorerConsoleResources.General_Preferences_Title, WinExplorerConsoleResources.Basic_General_Preferences_Summary1);
          LinksHandler.CurrentPage = this;
          SetLinkData();
        }

        public void SetTopPanel(string panelTitle, string panelSummary) {
            if (initialized)
                ParentControl.SetTopPanel(panelTitle, panelSummary);
        }
        /// <summary>
        /// The first-level link belongs to the parent's parent, so navigation goes two levels up;
        /// this needs the parent's own ParentControl to be set as well.
        /// </summary>
        public void OnClickFirstLevelLink() {
            if (initialized)
                ParentControl.ParentControl.MakeVisible();
        }
        public void OnClickSecondLevelLink() {
            if (initialized)
                ParentControl.MakeVisible();
        }
        /// <summary>
        /// This page owns the third-level link, so clicking that link has nowhere to go.
        /// </summary>
        public void OnClickThirdLevelLink() { }

        public void SetValidationError(string message) { if (initialized) ParentControl.SetValidationError(message); }
        public void ClearValidationError() { if (initialized) ParentControl.ClearValidationError(); }

        public ISharedPageControl ParentControl {
            get { return parentControl; }
            // Assigning any value, null included, marks the page initialized, and the forwarding
            // calls then use ParentControl without a null check.
            set { parentControl = value; initialized = true; }
        }
        public BrowseLinksHandler LinksHandler { get; set; }

        public string FirstLevelLink { get; set; }
        public string SecondLevelLink { get; set; }
        // Empty name on a link indicates that's the end of the chain
        private string thirdLevelLink;
        /// <summary>
        /// Keeps the value locally and, once a parent exists, mirrors it to the parent.
        /// </summary>
        public string ThirdLevelLink {
            get { return thirdLevelLink; }
            set {
                thirdLevelLink = value;
                if (initialized)
                    ParentControl.ThirdLevelLink = value;
            }
        }

        private string fourthLevelLink;
        public string FourthLevelLink {
            get { return fourthLevelLink; }
            set {
                fourthLevelLink = value;
                if (initialized)
                    ParentControl.FourthLevelLink = value;
            }
        }

      #endregion

      #region INotifyPropertyChanged Members


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every bound setter comes through here, so any property assignment, including reloads and
        /// restored defaults, enables Save.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            EnableSave();
        }


      #endregion
        private void EnableSave() {
            isDirty = true;
            Save_Button.IsEnabled = true;
        }
    }
}
