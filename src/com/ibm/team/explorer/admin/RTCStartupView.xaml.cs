/*
 * Hosts a start page whose links either swap it for one of four child pages (connections,
 * properties, get-connected, source control) or open dialogs, web pages and log files, keeping the
 * top panel, help panel and breadcrumb links in step. The constructor gives every child page this
 * control as parent and one shared BrowseLinksHandler, then calls MakeVisible, which hides all
 * child pages and shows the start page. Each page transition hides Startup_Page, calls the target
 * page's MakeVisible and switches the help panel to match. Breadcrumb text lives in four bound
 * properties that raise PropertyChanged and show or hide their outer text blocks. Cleanup should
 * be called to drop the ConnectedToJazz subscription on the shared mediator.
 */
namespace com.ibm.team.explorer.admin
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;
    using com.ibm.team.explorer.admin.resources;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.explorer.utils;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.foundation.ui.wizards;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.explorer.repositoryconnections;
    using com.ibm.team.scm.ui.events;

    using SCM = com.ibm.team.explorer.scm;
    using SCMUTILS = com.ibm.team.explorer.scm.util;

    using com.ibm.team.process.ui;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.process.ui.dialogs;
    using com.ibm.team.RTC.NET.diagnostic;

    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.core.explorer.events;
    using com.ibm.team.foundation.core.utils;

    public partial class RTCStartupView : UserControl, ISharedPageControl, INotifyPropertyChanged, ITopPanelAction
    {
        /// <summary>
        /// Help column width saved when the help panel is hidden and restored when it is shown
        /// again; 0 means nothing has been saved yet.
        /// </summary>
        private double _oldHelpPanelColumnWidth;
        private BrowseLinksHandler linksHandler;

        /// <summary>
        /// Breadcrumb texts behind the bound level-link properties; for levels two to four, a null
        /// or empty value hides the matching outer text block.
        /// </summary>
        private string firstLevelLink;
        private string secondLevelLink;
        private string thirdLevelLink;
        private string fourthLevelLink;

        public RTCStartupView()
        {
            InitializeComponent();
            // The control is its own data context, so XAML bindings to FirstLevelLink and the
            // other level links resolve against the properties below.
            this.DataContext = this;
            
            // Every child page gets this control as its parent page control.
            ConnectionsControl.ParentControl = (ISharedPageControl)this;
            PropertiesControl.ParentControl = this;
            GetConnectedPage.ParentControl = this;
            SourceControlPage.ParentControl = (ISharedPageControl)this;


            // The LinksHandler setter already hands the new handler to all four child pages, so
            // every page shares this one instance.
            LinksHandler = new BrowseLinksHandler(this);
            ConnectionsControl.LinksHandler = LinksHandler;
            PropertiesControl.LinksHandler = LinksHandler;
            GetConnectedPage.LinksHandler = LinksHandler;
            SourceControlPage.LinksHandler = LinksHandler;

            // Tooltips for each start-page link and both log buttons come from the localized
            // resource strings.
            AcceptTeamInvite_Link.ToolTip = WinExplorerConsoleResources.Accept_Team_Invite_Tooltip;
            CreateRepoConnection_Link.ToolTip = WinExplorerConsoleResources.Create_Repository_Connection_Tooltip;
            TAN_Link.ToolTip = WinExplorerConsoleResources.Manage_Artifacts_Tooltip;
            Get_Connected_Link.ToolTip = WinExplorerConsoleResources.Get_Connected_Link_Tooltip;
            Scm_Link.ToolTip = WinExplorerConsoleResources.Scm_Link_Tooltip;
            LoadRepoWorkspace_Link.ToolTip = WinExplorerConsoleResources.LoadRepoWorkspace_Link_Tooltip;
            ShareFolder_Link.ToolTip = WinExplorerConsoleResources.ShareFolder_Link_Tooltip;
            Preferences_Link.ToolTip = WinExplorerConsoleResources.Manage_Preferences_Tooltip;
            SaveLogs_Button.ToolTip = WinExplorerConsoleResources.Save_Log_Files_Tooltip;
            openlogs_Button.ToolTip = WinExplorerConsoleResources.Open_Log_File_Tooltip;

            //listening to the events that are published
            AdminConsoleEventsMediator.DefaultInstance.ConnectedToJazz += OnConnectedToJazz;

            // MakeVisible must run after LinksHandler is set, because it writes
            // LinksHandler.CurrentPage; it leaves the start page shown and every child page
            // hidden.
            MakeVisible();

            // setting up TopStackPanel
            this.TopStackPanel.SetNavigationHandler(this);
        }

        /// <summary>
        /// Go to the Team Artifacts view, after the connection to the server in the Get Connected page has been made.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConnectedToJazz(object sender, EventArgs e)
        {
            // Stays subscribed until Cleanup, so a connection made on the Get Connected page
            // switches straight to the connections view.
            ShowTeamArtifacts();
        }

        /// <summary>
        ///  Go to Get Connected page
        /// </summary>
        /// <param name="sender">The sender object</param>          
        /// <param name="e">Event that came in</param>
        private void OnGetConnected(object sender, RoutedEventArgs e)
        {

            GotoGetConnectedPage();

        }

        /// <summary>
        /// Go to Get Connected page
        /// </summary>
        private void GotoGetConnectedPage()
        {

            // Hidden keeps the start page's layout space; MakeVisible sets it back to Visible to
            // return to the start page.
            this.Startup_Page.Visibility = Visibility.Hidden;
            // The page's own MakeVisible runs before the page itself is made visible.
            GetConnectedPage.MakeVisible();
            GetConnectedPage.Visibility = Visibility.Visible;

            // The help panel is switched to the Get Connected topic to match the page now showing.
            Help_Panel.DisplayGetConnectedHelp();
        }

        /// <summary>
        /// Launch Accept Team Invitation Dialog
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnAcceptTeamInvite(object sender, RoutedEventArgs e)
        {
            AcceptTeamInviteDialog accDialog = new AcceptTeamInviteDialog(this);
            // Blocks until the dialog closes; the follow-up dialog opens only when the dialog
            // reports JoinSuccessful.
            WPFUtil.ShowModalDialogOverridableByChildren(accDialog);

            if (accDialog.JoinSuccessful)
            {
                FollowUpTeamJoin followUpDialog = new FollowUpTeamJoin(this);
                WPFUtil.ShowModalDialogOverridableByChildren(followUpDialog);
            }
        }

        /// <summary>
        /// Launch Create Repository Connection View
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnCreateRepositoryConnection(object sender, RoutedEventArgs e)
        {
            // A null result leaves the start page showing; any created repository opens the
            // connections view.
            ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
            if (repo != null)
            {
                ShowTeamArtifacts();
            }
        }


        ///<summary>
        /// Event handler for more option on Get Connected
        ///</summary>
        private void OnMoreGetConnected(object sender, RoutedEventArgs e)
        {
            GotoGetConnectedPage();
        }

        /// <summary>
        /// Go to Source Control Page
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnScm(object sender, RoutedEventArgs e)
        {
            ShowSourceControlPage();
        }

        /// <summary>
        /// Go to Source Control Page
        /// </summary>
        private void ShowSourceControlPage()
        {
            // Same order as the other transitions: hide the start page, prepare and show the
            // target page, then switch the help topic.
            this.Startup_Page.Visibility = Visibility.Hidden;
            SourceControlPage.MakeVisible();
            SourceControlPage.Visibility = Visibility.Visible;

            Help_Panel.DisplaySourceControlHelp();
        }



        /// <summary>
        /// Event handler for open respository workspace
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnLoadRepositoryWorkspace(object sender, RoutedEventArgs e)
        {
            // load an existing repository workspace
            SCMUTILS.LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this);
        }

        /// <summary>
        /// Event handler for share a folder
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnShareFolder(object sender, RoutedEventArgs e)
        {
            // Sharing a folder is started by raising an event on the shared SCM mediator with this
            // control as the source; no work is done here.
            ScmUILibraryEventsMediator.DefaultInstance.OnShareAFolderToJazzEvent(this);
        }


        ///<summary>
        /// Go to Source Control Page
        ///</summary>
        ///<param name="sender">The sender object</param>  
        ///<param name="e">Event that came in</param>
        private void OnMoreScm(object sender, RoutedEventArgs e)
        {
            // Forwards the original sender and arguments to OnScm, so both source-control links
            // behave the same.
            OnScm(sender, e);
        }

        /// <summary>
        /// Go to Preference Page
        /// </summary>
        /// <param name="sender">The sender object</param>  
        /// <param name="e">Event that came in</param>
        private void OnManageRTCProperties(object sender, RoutedEventArgs e)
        {
            // Same hide, prepare, show and help-switch order as the other page transitions.
            this.Startup_Page.Visibility = Visibility.Hidden;
            this.PropertiesControl.MakeVisible();
            this.PropertiesControl.Visibility = Visibility.Visible;

            Help_Panel.DisplayPreferencesHelp();

        }

        private void OnManageTeamArtifacts(object sender, RoutedEventArgs e)
        {
            ShowTeamArtifacts();
        }

        /// <summary>
        /// Public entry to the connections view, reached from the team-artifacts link, a newly
        /// created repository connection and the ConnectedToJazz event; only
        /// ConnectionsControl.MakeVisible is called here, its Visibility is not set.
        /// </summary>
        public void ShowTeamArtifacts()
        {
            this.Startup_Page.Visibility = Visibility.Hidden;
            ConnectionsControl.MakeVisible();
            Help_Panel.DisplayTANHelp();
        }

        /// <summary>
        /// Make view visible
        /// </summary>
        public void MakeVisible()
        {
            // the idea is that we toggle the visibility between a page and the page layouter
            // so that we can have the "back" function.
            this.PropertiesControl.Visibility = Visibility.Hidden;
            // Each child page is hidden and the start page shown; the pages toggle against the
            // start page, which gives the back navigation.
            this.ConnectionsControl.Visibility = Visibility.Hidden;
            this.GetConnectedPage.Visibility = Visibility.Hidden;
            this.SourceControlPage.Visibility = Visibility.Hidden;
            this.Startup_Page.Visibility = Visibility.Visible;
            
            // Shell_Title_Format2 receives the console title and the advanced-mode label as its
            // two format arguments.
            string panelTitle = String.Format(WinExplorerConsoleResources.Shell_Title_Format2, WinExplorerConsoleResources.Basic_Admin_Console_Title, WinExplorerConsoleResources.Advanced_Mode);
            string panelSummary = WinExplorerConsoleResources.Admin_Console_Summary;
            // SetTopPanel clears the page hyperlink text, so the switch-mode link has to be set
            // after it.
            this.SetTopPanel(panelTitle, panelSummary);

            // Set the switch to basic mode link in the top panel
            SetTopPanelSwitchModeLink();

            // Set custom links in the help panel
            LinksHandler.CurrentPage = this;
            // CurrentPage is set first so breadcrumb clicks forwarded to the handler act on this
            // view; SetLinkData then leaves only the first-level breadcrumb.
            SetLinkData();
            
            //Display admin console related help in the inline help panel
            Help_Panel.DisplayAdminPanelHelp();
        }

        /// <summary>
        /// Sets the top panel's name and summary and clears its page hyperlink by passing an empty
        /// string.
        /// </summary>
        public void SetTopPanel(string panelTitle, string panelSummary)
        {
            this.TopStackPanel.PanelName = panelTitle;
            this.TopStackPanel.PanelSummary = panelSummary;
            this.TopStackPanel.SetPageHyperlinkText(string.Empty);
        }

        private void SetTopPanelSwitchModeLink()
        {
            string linkText = string.Format(WinExplorerConsoleResources.Switch_To, WinExplorerConsoleResources.Basic_Mode);
            // The link text is Switch_To formatted with the basic-mode label, passed together with
            // the help message that explains basic mode.
            this.TopStackPanel.SetPageHyperlinkText(linkText, ModeHelpMessages.EXPLAIN_BASIC_MODE);
        }

        /// <summary>
        /// These interface members are empty here; breadcrumb clicks reach LinksHandler through the
        /// XAML handlers further down.
        /// </summary>
        public void OnClickFirstLevelLink() 
        {
        }

        public void OnClickSecondLevelLink() {
        }

        public void OnClickThirdLevelLink() {
        }

        /// <summary>
        /// This view reports no parent page and ignores any assigned one.
        /// </summary>
        public ISharedPageControl ParentControl
        {
            get { return null; }
            set { }
        }

        private void OnInlineHelpButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the help page through the current web client provider.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(WinExplorerWebLinks.HELP_LINK);
        }


        private void OnAboutButtonClick(object sender, RoutedEventArgs e)
        {
            // Shown with plain ShowModalDialog, unlike the team-invite dialogs, which use the
            // overridable variant.
            AboutRTC about = new AboutRTC(null);
            WPFUtil.ShowModalDialog(about);
        }

        private void OnReportButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the tracker's new work item form through the same web client provider.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://tracker.example/web/projects/team-client#action=newWorkItem");
        }

        private void OnForumsButtonClick(object sender, RoutedEventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://tracker.example/forums/");
        }

       

        private void SetLinkData()
        {
            // The first level shows the basic-console label; the other three are cleared, and
            // their setters hide the outer text blocks.
            this.FirstLevelLink = WinExplorerConsoleResources.Basic_Console_Link;
            this.SecondLevelLink = string.Empty;
            this.ThirdLevelLink = string.Empty;
            this.FourthLevelLink = string.Empty;
        }


        /// <summary>
        /// The fourth-level link calls nothing when clicked.
        /// </summary>
        private void FourthLevelLinkClicked(object sender, RoutedEventArgs e)
        {
 
            //not in use
        }

        private void ThirdLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            // Breadcrumb clicks are forwarded to the shared handler, whose CurrentPage was set in
            // MakeVisible.
            this.LinksHandler.OnClickThirdLevelLink();
        }

        private void SecondLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            this.LinksHandler.OnClickSecondLevelLink();
        }


        private void FirstLevelLinkClicked(object sender, RoutedEventArgs e)
        {
            this.LinksHandler.OnClickFirstLevelLink();
        }

        public void SetValidationError(string message)
        {
            // The message is shown in the top panel until ClearValidationError removes it.
            this.TopStackPanel.OnError(message);
        }

        public void ClearValidationError()
        {
            this.TopStackPanel.ClearError();                      
        }

        public BrowseLinksHandler LinksHandler
        {
            get { return this.linksHandler; }
            set
            {
                // The setter pushes the handler to all four child pages, so assigning it here
                // keeps every page on the same instance.
                this.linksHandler = value;
                ConnectionsControl.LinksHandler = value;
                PropertiesControl.LinksHandler = value;
                GetConnectedPage.LinksHandler = value;
                SourceControlPage.LinksHandler = value;
            }
        }

        public string FirstLevelLink
        {
            get { return this.firstLevelLink; }
            set 
            { 
                this.firstLevelLink = value;
                // Only raises PropertyChanged; unlike the other levels it has no outer text block
                // to toggle.
                this.NotifyPropertyChanged("FirstLevelLink");
            }
        }

        public string SecondLevelLink
        {
            get { return this.secondLevelLink; }
            set 
            {
                this.secondLevelLink = value;
                this.NotifyPropertyChanged("SecondLevelLink");
                // Null and empty both hide the outer block; for example SetLinkData's empty string
                // hides it, and any non-empty text shows it again.
                if (!string.IsNullOrEmpty(secondLevelLink))
                {
                    Outer_Second_Level_Link_Text_Block.Visibility = Visibility.Visible;
                }
                else
                {
                    Outer_Second_Level_Link_Text_Block.Visibility = Visibility.Hidden;
                }
            }
        }

        public string ThirdLevelLink
        {
            get { return this.thirdLevelLink; }
            set 
            { 
                this.thirdLevelLink = value;
                this.NotifyPropertyChanged("ThirdLevelLink");
                if (!string.IsNullOrEmpty(thirdLevelLink))
                {
                    Outer_Third_Level_Link_Text_Block.Visibility = Visibility.Visible;
                }
                else
                {
                    Outer_Third_Level_Link_Text_Block.Visibility = Visibility.Hidden;
                }
            }
        }

        public string FourthLevelLink
        {
            get { return this.fourthLevelLink; }
            set 
            {
                this.fourthLevelLink = value;
                this.NotifyPropertyChanged("FourthLevelLink");
                if (!string.IsNullOrEmpty(fourthLevelLink))
                {
                    Outer_Fourth_Level_Link_Text_Block.Visibility = Visibility.Visible;
                }
                else
                {
                    Outer_Fourth_Level_Link_Text_Block.Visibility = Visibility.Hidden;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called to notify any listeners of a property change.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raised only when at least one listener, such as a XAML binding, is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Perform clean up
        /// </summary>
        public void Cleanup()
        {
            // Unsubscribing from the mediator singleton removes its reference to this view; the
            // connections and properties pages are cleaned up as well.
            AdminConsoleEventsMediator.DefaultInstance.ConnectedToJazz -= OnConnectedToJazz;
            this.ConnectionsControl.Cleanup();
            this.PropertiesControl.Cleanup();
        }

        ~RTCStartupView()
        {
            // The finalizer only writes an info trace when the view is collected.
            RTCTrace.Msg(TraceLevel.Info, "Disposing RTC Startup View");
        }

        /// <summary>
        /// Delegate for processing single-click signal from the top panel
        /// </summary>
        public void OnHyperLinkClick()
        {
            // A top-panel hyperlink click switches the console mode through ControlPanelViewUtils.
            ControlPanelViewUtils.SwitchMode(this);
        }

        private void HelpIconButtonClick(object sender, RoutedEventArgs e)
        {
            // A Collapsed help grid means this click should show it; any other state means hide
            // it.
            bool show = HelpGrid.Visibility == Visibility.Collapsed;
            // Grid and splitter always share one visibility value.
            HelpGrid.Visibility = HelpGridSplitter.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            
            if (show)
            {
                // Zero means no width was saved yet, so the column keeps its current width; for
                // example hiding at 250 saves 250 and sets 0, and the next show restores 250.
                if (_oldHelpPanelColumnWidth != 0)
                {
                    HelpPanelColumn.Width = new GridLength(_oldHelpPanelColumnWidth);
                }
            }
            else
            {
                //have to manually set width of the column to 0 because it ignores the visibility setting of
                // the grid and grid splitter that are inside it.
                _oldHelpPanelColumnWidth = HelpPanelColumn.ActualWidth;
                // The column ignores the visibility of its grid and splitter, so its width is set
                // to 0 by hand to free the space.
                HelpPanelColumn.Width = new GridLength(0);
            }
        }

        private void OnOpenLogFile(object sender, RoutedEventArgs e)
        {
            // Passes the logger's current file path to Shell32.OpenFile.
            Shell32.OpenFile(Logger.DefaultInstance.FilePath);
        }

        private void OnSaveLogFiles(object sender, RoutedEventArgs e)
        {
            // Passes the click's sender and arguments straight to SaveLogFiles.SaveLogs with false
            // as the final argument.
            SaveLogFiles.SaveLogs(sender, e, false);
        }

    }
}
