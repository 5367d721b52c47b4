/*
 * Provides the basic-mode start page of the admin console, a data-bound user control that also
 * hosts an embedded properties page. The constructor binds the control to itself and shares one
 * BrowseLinksHandler with the properties control. It then calls MakeVisible, which shows the start
 * page, sets the top panel title and switch-mode link, and resets the breadcrumb links. The
 * breadcrumb properties raise PropertyChanged for bindings and hide their outer text blocks when
 * empty. Mode switching from either the button or the top-panel hyperlink goes through
 * ControlPanelViewUtils.SwitchMode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.explorer.admin
{
    /// <summary>
    /// Interaction logic for RTCBasicModeStartupView.xaml
    /// </summary>
    public partial class RTCBasicModeStartupView : UserControl, ISharedPageControl, INotifyPropertyChanged, ITopPanelAction
    {
        /// <summary>
        /// Help panel width saved when the panel is hidden; zero means no width has been saved yet.
        /// </summary>
        private double _oldHelpPanelColumnWidth;
        /// <summary>
        /// Kept in step with PropertiesControl by the LinksHandler setter.
        /// </summary>
        private BrowseLinksHandler linksHandler = null;
        /// <summary>
        /// Backing fields for the four breadcrumb link properties; an empty value hides the
        /// matching outer text block.
        /// </summary>
        private string firstLevelLink;
        private string secondLevelLink;
        private string thirdLevelLink;
        private string fourthLevelLink;

        /// <summary>
        /// InitializeComponent must come first because the named elements used below do not exist
        /// until then. MakeVisible runs last because it sets LinksHandler.CurrentPage and needs the
        /// handler already created.
        /// </summary>
        public RTCBasicModeStartupView()
        {
            InitializeComponent();
            DataContext = this;
            this.PropertiesControl.ParentControl = this;
            // The property setter also gives the handler to PropertiesControl, so the next line
            // repeats that assignment.
            LinksHandler = new BrowseLinksHandler(this);
            PropertiesControl.LinksHandler = LinksHandler;
            Create_Work_area.ToolTip = WinExplorerConsoleResources.Create_Workarea_Tooltip;
            Preferences_Link.ToolTip = WinExplorerConsoleResources.Manage_Preferences_Tooltip;
            SaveLogs_Button.ToolTip = WinExplorerConsoleResources.Save_Log_Files_Tooltip;
            openlogs_Button.ToolTip = WinExplorerConsoleResources.Open_Log_File_Tooltip;
            TopStackPanel.SetNavigationHandler(this);
            MakeVisible();
        }

        private void OnCreateWorkAreaClicked(object sender, RoutedEventArgs e)
        {
            // Opens the team-invite wizard with this control passed to its controller.
            BasicModeAcceptTeamInviteWizardController teamInviteWizardController = new BasicModeAcceptTeamInviteWizardController(this);
            teamInviteWizardController.Show();
        }

        /// <summary>
        /// Swaps the start page for the embedded properties page and switches the help panel to
        /// preferences help.
        /// </summary>
        private void OnManageRTCProperties(object sender, RoutedEventArgs e)
        {
            this.Startup_Page.Visibility = Visibility.Hidden;
            this.PropertiesControl.MakeVisible();
            this.PropertiesControl.Visibility = Visibility.Visible;
            Help_Panel.DisplayBasicPreferencesHelp();
        }

        /// <summary>
        /// Returns the view to the start page. SetTopPanel clears the top-panel hyperlink, so the
        /// switch-mode link must be set after it or the link would be blank.
        /// </summary>
        public void MakeVisible()
        {
            PropertiesControl.Visibility = Visibility.Hidden;
            Startup_Page.Visibility = Visibility.Visible;
            SetTopPanel(string.Format(WinExplorerConsoleResources.Shell_Title_Format2, WinExplorerConsoleResources.Basic_Admin_Console_Title, WinExplorerConsoleResources.Basic_Mode), WinExplorerConsoleResources.Basic_Admin_Console_Summary);
            SetTopPanelSwitchModeLink();
            LinksHandler.CurrentPage = this;
            this.SetLinkData();
            Help_Panel.DisplayBasicModeAdminPanelHelp();
        }

        public void SetTopPanel(string panelTitle, string panelSummary)
        {
            TopStackPanel.PanelName = panelTitle;
            TopStackPanel.PanelSummary = panelSummary;
            // Leaves the top panel without a hyperlink until a caller sets one.
            TopStackPanel.SetPageHyperlinkText(string.Empty);
        }

        private void SetTopPanelSwitchModeLink()
        {
            // The link text offers a switch to advanced mode, with an explanation message
            // attached.
            TopStackPanel.SetPageHyperlinkText(String.Format(WinExplorerConsoleResources.Switch_To, WinExplorerConsoleResources.Advanced_Mode), ModeHelpMessages.EXPLAIN_ADVANCED_MODE);
        }

        public void OnClickFirstLevelLink()
        {

        }

        public void OnClickSecondLevelLink()
        {

        }

        public void OnClickThirdLevelLink()
        {

        }

        #region ISharedPageControl Members

        /// <summary>
        /// Always reports no parent, and values assigned are discarded.
        /// </summary>
        public ISharedPageControl ParentControl
        {
            set
            {
            }

            get
            {
                return null;
            }
        }
        #endregion

        private void OnInlineHelpButtonClick(object sender, RoutedEventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(WinExplorerWebLinks.HELP_LINK);
        }

        private void OnAboutButtonClick(object sender, RoutedEventArgs e)
        {
            AboutRTC aboutDialog = new AboutRTC(null);
            WPFUtil.ShowModalDialog(aboutDialog);
        }

        private void OnReportButtonClick(object sender, RoutedEventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://community.example/tracker#action=newWorkItem");
        }

        private void OnForumsButtonClick(object sender, RoutedEventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://community.example/forums/");
        }

        private void HelpIconButtonClick(object sender, RoutedEventArgs e)
        {
            // isShowing is true when the panel is currently collapsed, so each click flips its
            // state.
            bool isShowing = HelpGrid.Visibility == Visibility.Collapsed;

            HelpGrid.Visibility = HelpGridSplitter.Visibility = isShowing ? Visibility.Visible : Visibility.Collapsed;

            if (isShowing)
            {
                // If the panel is hidden at width 250, then 250 is stored and the column set to 0;
                // showing it again restores 250. If the panel has never been hidden, the stored
                // value is 0 and the column width is left unchanged.
                if (_oldHelpPanelColumnWidth != 0)
                {
                    HelpPanelColumn.Width = new GridLength(_oldHelpPanelColumnWidth);
                }
            }
            else
            {
                _oldHelpPanelColumnWidth = HelpPanelColumn.ActualWidth;
                HelpPanelColumn.Width = new GridLength(0);
            }
        }

        private void OnOpenLogFile(object sender, RoutedEventArgs e)
        {
            // Opens the default logger's current file through the shell.
            Shell32.OpenFile(Logger.DefaultInstance.FilePath);
        }
        private void OnSaveLogFiles(object sender, RoutedEventArgs e)
        {
            SaveLogFiles.SaveLogs(sender, e, false);
        }

        private void SwitchModeButtonClick(object sender, RoutedEventArgs e)
        {
            // Passes this control to SwitchMode, the same path the top-panel hyperlink uses.
            ControlPanelViewUtils.SwitchMode(this);
        }

        /// <summary>
        /// Shows only the first breadcrumb; the empty strings hide the outer blocks of the other
        /// three through their setters.
        /// </summary>
        private void SetLinkData()
        {
            FirstLevelLink = WinExplorerConsoleResources.Basic_Console_Link;
            SecondLevelLink = string.Empty;
            ThirdLevelLink = string.Empty;
            FourthLevelLink = string.Empty;
        }

        private void FourthLevelLinkClicked(object sender, RoutedEventArgs e)
        {
        }

        private void ThirdLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            LinksHandler.OnClickThirdLevelLink();
        }

        private void SecondLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            LinksHandler.OnClickSecondLevelLink();
        }
        private void FirstLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            LinksHandler.OnClickFirstLevelLink();
        }
        public void SetValidationError(string message)
        {
            TopStackPanel.OnError(message);
        }

        public void ClearValidationError()
        {
            TopStackPanel.ClearError();
        }
        /// <summary>
        /// The setter forwards the handler to PropertiesControl so both pages navigate through the
        /// same instance.
        /// </summary>
        public BrowseLinksHandler LinksHandler
        {
            get
            {
                return linksHandler;
            }
            set
            {
                linksHandler = value;
                PropertiesControl.LinksHandler = value;
            }
        }
        public string FirstLevelLink
        {
            get
            {
                return firstLevelLink;
            }
            set
            {
                firstLevelLink = value;
                NotifyPropertyChanged("FirstLevelLink");
            }
        }
        public string SecondLevelLink
        {
            get
            {
                return secondLevelLink;
            }
            set
            {
                secondLevelLink = value;
                NotifyPropertyChanged("SecondLevelLink");
                // Hidden is used rather than Collapsed, so the block keeps its layout space while
                // empty.
                Outer_Second_Level_Link_Text_Block.Visibility = (!String.IsNullOrEmpty(secondLevelLink) ? Visibility.Visible : Visibility.Hidden);
            }
        }
        public string ThirdLevelLink
        {
            get
            {
                return thirdLevelLink;
            }
            set
            {
                thirdLevelLink = value;
                NotifyPropertyChanged("ThirdLevelLink");
                Outer_Third_Level_Link_Text_Block.Visibility = (!String.IsNullOrEmpty(thirdLevelLink) ? Visibility.Visible : Visibility.Hidden);
            }
        }
        public string FourthLevelLink
        {
            get
            {
                return fourthLevelLink;
            }
            set
            {
                fourthLevelLink = value;
                NotifyPropertyChanged("FourthLevelLink");
                Outer_Fourth_Level_Link_Text_Block.Visibility = (!String.IsNullOrEmpty(fourthLevelLink) ? Visibility.Visible : Visibility.Hidden);
            }
        }
        /// <summary>
        /// Called through ITopPanelAction when the top panel's hyperlink is clicked, after the
        /// constructor registers this control as the navigation handler.
        /// </summary>
        public void OnHyperLinkClick()
        {
            ControlPanelViewUtils.SwitchMode(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached, which keeps the link
        /// bindings up to date.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Cleans up the embedded properties control first, then writes a trace message.
        /// </summary>
        public void Cleanup()
        {
            PropertiesControl.Cleanup();
            RTCTrace.Msg(TraceLevel.Info,"Disposing RTC Startup View");
        }
    }
}
