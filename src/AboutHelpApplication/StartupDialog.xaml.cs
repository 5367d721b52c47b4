/*
 * Startup window where the user picks Basic or Advanced mode, reads context help about the modes,
 * and can open online help, the shell or the Getting Started window. The constructor loads shell
 * preferences, preselects the combo item from the current client mode, sizes the combo and wires
 * the help panel. OK saves the checkbox, current build id and chosen mode, stores three preference
 * groups, fires the switch-mode event and closes. On activation the window closes itself when the
 * user chose not to see it again and the saved build id matches the running build.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.RTC.NET.diagnostic;

namespace AboutHelpApplication
{
    /// <summary>
    /// Interaction logic for StartupDialog.xaml
    /// </summary>
    public partial class StartupDialog : Window
    {
        Handler Instance;
        /// <summary>
        /// Loaded once in the constructor; the OK handler changes it, and the activation check
        /// reads it.
        /// </summary>
        ShellPreferences ShellPrefs;

        public StartupDialog()
        {
            InitializeComponent();
            System.Uri uri = ImageCollection.GetImageUri("rtc.ico");
            if (uri != null)
            {
                Icon = BitmapFrame.Create(uri);
            }
            ShellPrefs = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            Instance = Handler.DefaultInstance;
            // Any mode other than Basic selects the Advanced item.
            if (ClientEnvironment.ModeOfOperation.Equals(com.ibm.team.foundation.core.client.ModeOfOperation.Basic))
            {
                ModeComboBox.SelectedItem = BasicComboItem;
            }
            else
            {
                ModeComboBox.SelectedItem = AdvancedComboItem;
            }
            // Has to run after SelectedItem is set, because it measures the selected item to find
            // the combo's extra width.
            CalculateSizeOfCombo();
            AddContentToHelpPanel();
        }

        /// <summary>
        /// Sizes the combo to fit its widest item. delta is the gap between the combo's desired
        /// width and its selected item's width, such as arrow and padding; combo 120 and selected
        /// item 90 give delta 30, and a widest item of 110 then makes the combo 140. Entries that
        /// are not ComboBoxItems are skipped; with no selected item or no positive width the width
        /// is left alone, and layout exceptions are traced instead of thrown.
        /// </summary>
        private void CalculateSizeOfCombo()
        {
            try
            {
                ModeComboBox.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                double measuredWidth = ModeComboBox.DesiredSize.Width;
                ComboBoxItem selectedItem = ModeComboBox.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    selectedItem.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    double delta = Math.Abs(measuredWidth - selectedItem.DesiredSize.Width);
                    double longestItemWidth = 0;
                    foreach (Object item in ModeComboBox.Items)
                    {
                        ComboBoxItem comboItem = item as ComboBoxItem;
                        if (comboItem != null)
                        {
                            comboItem.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                            if (comboItem.DesiredSize.Width > longestItemWidth)
                            {
                                longestItemWidth = comboItem.DesiredSize.Width;
                            }
                        }
                    }
                    if (longestItemWidth > 0)
                    {
                        ModeComboBox.Width = longestItemWidth + delta;
                    }
                }
             }
             catch (Exception ex)
             {
                 RTCTrace.Exception(ex);
             }
        }


        /// <summary>
        /// Builds a help control with one section per mode, places it in Help_Panel, and lets the
        /// help manager tie a new HelpButton and the panel to this window.
        /// </summary>
        private void AddContentToHelpPanel()
        {
            SimpleContextHelpSectionItem basicModeHelp = new SimpleContextHelpSectionItem(ModeHelpMessages.BASIC_MODE, ModeHelpMessages.EXPLAIN_BASIC_MODE);
            SimpleContextHelpSectionItem advancedModeHelp = new SimpleContextHelpSectionItem(ModeHelpMessages.ADVANCED_MODE, ModeHelpMessages.EXPLAIN_ADVANCED_MODE);
            SimpleContextHelpControl content = new SimpleContextHelpControl();
            content.AddHelpSection(basicModeHelp);
            content.AddHelpSection(advancedModeHelp);
            Help_Panel.SetHelpContent(content);
            HelpButton button = new HelpButton();
            SimpleContextHelpManager simpleContextHelpManager = new SimpleContextHelpManager();
            simpleContextHelpManager.CreateContextHelpActionHandler(this, button, Help_Panel);
        }

        private void Online_help_click(object sender, RoutedEventArgs e)
        {
            Instance.OpenOnlineHelp();
        }

        private void Open_Team_Concert_shell(object sender, RoutedEventArgs e)
        {
            Instance.OpenTeamConcertShell();
        }


        /// <summary>
        /// If Getting Started cannot be opened, an error line and the exception are traced and this
        /// dialog stays open.
        /// </summary>
        private void Open_Overview_Page(object sender, RoutedEventArgs e)
        {
            try
            {
                GettingStarted dialog = new GettingStarted();
                dialog.Show();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Unable to open getting started started. Error occured.");
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// An indeterminate checkbox (null) saves nothing and leaves the dialog open. The build id
        /// is saved so IsFromSameBuild can compare it on the next start; the mode is left untouched
        /// when no ComboBoxItem is selected. All three stores run before the switch-mode event
        /// fires and the window closes.
        /// </summary>
        private void Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            Boolean? enableBasicMode = DontShowPrefsCkBox.IsChecked;
            if (enableBasicMode != null)
            {
                ShellPrefs.RTCHelpAboutDialogPrefs.DontShowAgain = (bool)enableBasicMode;
                ShellPrefs.GeneralPreferences.BuildId = Handler.DefaultInstance.GetProductBuildId();
                ComboBoxItem item = ModeComboBox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    if (item.Equals(BasicComboItem))
                    {
                        ShellPrefs.RTCShellModePreferences.IsBasicMode = true;
                    }
                    else
                    {
                        ShellPrefs.RTCShellModePreferences.IsBasicMode = false;
                    }
                }
                RTCShellPreferencesManager.DefaultInstance.StoreRTCHelpAboutDialogPrefs();
                RTCShellPreferencesManager.DefaultInstance.StoreGeneralPreferences();
                RTCShellPreferencesManager.DefaultInstance.StoreShellModePreferences();
                Handler.DefaultInstance.FireSwitchModeEvent(this);
                this.Close();
            }
        }

        /// <summary>
        /// True only when a non-empty saved build id equals the running product's build id; an
        /// empty or different id returns false, so the dialog shows on first use and after a build
        /// change.
        /// </summary>
        private Boolean IsFromSameBuild()
        {
            if (String.IsNullOrEmpty(ShellPrefs.GeneralPreferences.BuildId))
            {
                return false;
            }
            if (ShellPrefs.GeneralPreferences.BuildId.Equals(Handler.DefaultInstance.GetProductBuildId()))
            {
                return true;
            }
            return false ;
        }

        /// <summary>
        /// Checked on every activation, not just the first.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (ShellPrefs.RTCHelpAboutDialogPrefs.DontShowAgain && IsFromSameBuild())
            {
                Close();
            }
        }

        private void HelpMeChooseLinkClicked(object sender, RoutedEventArgs e)
        {
            Help_Panel.Visibility = Visibility.Visible;
        }

    }
}
