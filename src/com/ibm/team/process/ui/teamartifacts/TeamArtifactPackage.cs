/*
 * Sets up a Visual Studio package that installs the shared client environment providers, registers
 * team-artifact, feeds, dashboard, advisor, debug-log and web tool windows, and exposes several UI
 * provider services to other extensions. The constructor installs only pieces that need no shell
 * services; Initialize, run once the package is sited, installs the remaining providers, menu
 * contributions, services, option pages, the editor factory and menu command handlers. Menu
 * commands route into Show/Get helpers that find or create a tool window and bring its frame
 * forward. A one-shot shell property subscription triggers automatic login when the shell leaves
 * its zombie state, and the package also acts as a feeds listener for process-area events.
 */
namespace com.ibm.team.process.ui.teamartifacts
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using com.ibm.team.feeds;
    using com.ibm.team.feeds.resources;
    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.core.preferences;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.debugsupport;
    using com.ibm.team.foundation.notificationframework.options;
    using com.ibm.team.foundation.preference;
    using com.ibm.team.foundation.preference.data;
    using com.ibm.team.foundation.preference.pages;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.dialogs.validation;
    using com.ibm.team.foundation.ui.editors;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.themes;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.process.ui.dialogs;
    using com.ibm.team.process.ui.teamadvisor;
    using com.ibm.team.process.ui.teamadvisor.menucontributions;
    using com.ibm.team.process.ui.teamadvisor.util;
    using com.ibm.team.process.ui.teamadvisor.view;
    using com.ibm.team.process.ui.teamdashboard;
    using com.ibm.team.process.ui.teamdashboard.view;
    using com.ibm.team.process.ui.teamartifacts.contextmenus;
    using com.ibm.team.process.ui.teamartifacts.internalimpl;
    using com.ibm.team.process.ui.teamartifacts.resources;
    using com.ibm.team.process.ui.teamartifacts.web;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.process.ui.web;
    using com.ibm.team.plans.teamartifact;
    using com.ibm.team.reports.teamartifact;
    using com.ibm.team.RTC.NET.diagnostic;
    using WebUIToolWindow = com.ibm.team.process.ui.web.WebUIToolWindow;
    using System.Reflection;
    
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell. This package
    /// uses the helper classes defined inside the Managed Package Framework (MPF) to do it:
    /// it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    /// </para>
    /// </remarks>
    // This attribute registers a tool window exposed by this package.
    [ProvideToolWindow(typeof(TeamArtifactToolWindow), Style = VsDockStyle.Tabbed, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057")]
    [ProvideToolWindow(typeof(WebUIToolWindow), Style = VsDockStyle.MDI, MultiInstances = true, Transient = true)]
    [ProvideToolWindow(typeof(FeedsToolWindow), Style = VsDockStyle.MDI, Transient = true)]
    [ProvideToolWindow(typeof(RTCDebugViewToolWindow), Style = VsDockStyle.MDI, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindow(typeof(TeamAdvisorToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindow(typeof(TeamDashboardToolWindow), Style = VsDockStyle.Tabbed, Transient = false, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057")]
    [Microsoft.VisualStudio.Shell.PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the information needed to show this package
    // in the Help/About dialog of Visual Studio.
    [Microsoft.VisualStudio.Shell.InstalledProductRegistration(true, null, null, null)]
    [Guid("e3d45b5d-7b6a-48ec-a368-2715ea70f57f")]
    [ProvideMenuResource(1000, 1)]
    // This attribute creates a provider for the UIHierarchy service that will allow an extension editor to show the item being edited in the UI Hierarchy window
    [ProvideService(typeof(SUIHierarchyProvider))]
    // This attribute creates a provider for the ToolWindow service
    [ProvideService(typeof(SToolWindowProvider))]
    // This attribute creates a provider for the UIProvider service required by Plans extension
    [ProvideService(typeof(STeamArtifactUIProvider))]
    // This attribute creates a provider for the UIProvider service required by the WebUI extension
    [ProvideService(typeof(SWebUIProvider))]
    // This attribute creates a provider for the UIProvider service required by the Team Central extension
    [ProvideService(typeof(STeamAdvisor))]
    // This attribute creates a provider for the UIProvider service required by the Team Dashboard extension
    [ProvideService(typeof(ITeamDashboardUIProvider))]
    // This attribute registers a tabbed editor with the environment
    [ProvideEditorLogicalView(typeof(RtcEditorFactory), "{7651a703-06e5-11d1-8ebd-00a0c90f26ea}")]
    [ProvideEditorFactory(typeof(RtcEditorFactory), 105)]

    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]  // No solution
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]  // No solution
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]  // Solution exists
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]  // Solution exists

    [ProvideOptionPage(typeof(JazzHubOptionPage), "Team Concert", "JazzHubOptions", 2, 116, true)]
    [ProvideOptionPage(typeof(WebBrowserOptionPage), "Team Concert", "WebBrowserOptions", 2, 113, true)]
    [ProvideOptionPage(typeof(GeneralOptionPage), "Team Concert", "GeneralOptions", 2, 114, true)]
    [ProvideOptionPage(typeof(NotificationOptionsPage), "Team Concert", "NotificationOptions", 2, 115, true)]
    [ProvideKeyBindingTable("017fc19a-2606-4c8f-8f51-1340396be746", 102)]
    [ProvideLoadKey("Standard", "1.0.0.0", "TeamArtifact", "IBM", 1)]

    public sealed class TeamArtifactPackage : Package, IVsInstalledProduct, IFeedsListener, IVsShellPropertyEvents
    {
        #region constants

        private const int BUILD_ID_LENGTH = 50;
        // Opened in a browser through the current web client UI provider by the SubmitBug
        // help-menu command.
        private const string SubmitBugUrl  = "https://tracker.example/projects/TeamProduct#action=newWorkItem";
        // Opened in a browser through the current web client UI provider by the AskQuestion
        // help-menu command.
        private const string AskQuestionUrl = "https://forum.example/forums/";
        #endregion

        #region data members
        // Counts successful CreateToolWindow calls for web UI windows; only incremented under
        // updateCountLock and exposed through NumWebUIToolWindowsCreated.
        private int numWebUIToolWindowsCreated = 0;
        // Serves as the instance id for the next feeds window: CreateFeedsToolWindow uses the
        // current value as the id, then increments it.
        private int numFeedsToolWindowsCreated = 0;
        // Both product strings start empty and are filled by GetProductBuildID during Initialize;
        // ProductDetails and ProductID read them, so before Initialize they report empty values.
        private string productBuildID = String.Empty;
        private string productVersionID = String.Empty;
        // Holds the subscription token from AdviseShellPropertyChanges; zero means no subscription
        // is active, and OnShellPropertyChange resets it to zero after unadvising.
        private uint cookie = 0;
        // The thread that ran Initialize; OnShellPropertyChange only performs autologin when it is
        // called on this same thread.
        private Thread startupThread;
        // Serializes the index probe in GetNewWebUIToolWindowIndex so concurrent callers do not
        // interleave their FindToolWindow scans.
        private readonly object findLock = new object();
        // Guards the increment of numWebUIToolWindowsCreated in CreateNewWebUIToolWindow.
        private readonly object updateCountLock = new object();
        private RtcEditorFactory editorFactory;
        private DefaultWebEventsHandler defaultWebEventsHandler;
        // Feed event categories this listener accepts; CanHandle compares against these with
        // case-sensitive string equality, so any category added here must also be added to the
        // switch in Handle to be acted on.
        private readonly String[] categories =
        {
            "com.ibm.team.process.service.projectAreaCreated",
            "com.ibm.team.process.service.projectAreaDeleted",
            "com.ibm.team.process.service.teamAreaCreated",
            "com.ibm.team.process.service.teamAreaDeleted",
            "com.ibm.team.process.service.membershipChanged",
            "com.ibm.team.process.service.processSpecificationChanged",
            "com.ibm.team.process.service.processCustomizationChanged",
            "com.ibm.team.process.service.processAreaArchivedChanged"
        };
        #endregion

        #region construction and destruction

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public TeamArtifactPackage()
        {
            // install registry provider
            if(!(ClientEnvironment.CurrentApplicationInstallRegistry is VisualStudioInstallRegistryProvider))
	             ClientEnvironment.CurrentApplicationInstallRegistry = new VisualStudioInstallRegistryProvider();
			// set preferences store
            if (!(ClientEnvironment.CurrentApplicationPreferencesStore is VisualStudioApplicationPreferencesStore))
                ClientEnvironment.CurrentApplicationPreferencesStore = new VisualStudioApplicationPreferencesStore();

            // Reading the default logger instance here lets the trace message below report where
            // log output is written, before any other work is traced.
            Logger RTCLogger = Logger.DefaultInstance;
            RTCTrace.Msg(TraceLevel.Info, "Logging messages to " + RTCLogger.FilePath);

            // With raising events enabled, the Process object for this process can raise its
            // Exited event to subscribers.
            Process.GetCurrentProcess().EnableRaisingEvents = true;
            RTCTrace.Msg(TraceLevel.Info, "Will raise an event while existing process");

            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ", System.Environment.Version));
        }
        #endregion

        #region Implementation of the IVsPackage interface

        /// <summary>
        /// A getter for the number of WebUIToolWindows created by this package
        /// </summary>
        public int NumWebUIToolWindowsCreated
        {
            // Reads the counter without taking updateCountLock, so a caller may see a value that
            // is about to be incremented by a concurrent creation.
            get { return numWebUIToolWindowsCreated; }
        }

        // Service creator callback registered in Initialize for six service types; the container
        // calls it when one of those services is first requested and receives the object to hand
        // out.
        private Object CreateService
        (
            IServiceContainer container,
            Type serviceType
        )
        {
            // Only answers when the requesting container is this package itself; any other
            // container gets null, which leaves the service unresolved.
            if (container != this)
            {
                return null;
            }
            // Three service types (UI provider, tool window provider, UI hierarchy provider) are
            // all answered by a TeamArtifactUIProvider bound to this package, a new instance each
            // time this callback runs.
            if ( typeof( STeamArtifactUIProvider ) == serviceType )
            {
            	return new TeamArtifactUIProvider(this);
            }
            if ( typeof( SToolWindowProvider ) == serviceType )
            {
                // return our TeamArtifactUIProvider object as the requested SToolWindowProvide object
                return new TeamArtifactUIProvider(this);
            }
            if ( typeof( SUIHierarchyProvider ) == serviceType )
            {
                // return our TeamArtifactUIProvider object as requested by the editor
                return new TeamArtifactUIProvider(this);
            }
            // Returns the environment-wide web UI provider installed in Initialize rather than
            // creating one; if the current provider is some other type, the as-cast yields null.
            if (typeof(SWebUIProvider) == serviceType)
            {
                // return the singleton WebUIProvider object
                return WebUIEnvironment.CurrentWebClientUIProvider as WebUIProvider;
            }
			
			// The advisor and dashboard services each get a new provider object bound to this
			// package whenever the callback runs.
			if (typeof(STeamAdvisor) == serviceType)
            {
                // return a new TeamAdvisorProvider object
                return new TeamAdvisorProvider(this);
            }
            if (typeof(ITeamDashboardUIProvider) == serviceType)
            {
                // return a new TeamDashboardUIProvider object
                return new TeamDashboardUIProvider(this);
            }
            // Any service type not listed above falls through to null.
            return null;
        }

        #endregion

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void ShowToolWindow(object sender, EventArgs e)
        {
            // Discards the returned window; failures surface as exceptions thrown from the helper.
            ShowToolWindow();
        }

        // Finds instance 0 of the team artifacts window, creating it when absent because the
        // create flag is true, then shows its frame so it comes to the front.
        private TeamArtifactToolWindow ShowToolWindow()
        {
            ToolWindowPane window = this.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                // Throws instead of returning null, so callers only see null when the pane is not
                // a TeamArtifactToolWindow.
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            // ThrowOnFailure converts a failing HRESULT from Show into an exception that
            // propagates to the caller.
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as TeamArtifactToolWindow;
        }

        // Brings an existing pane to the front without ever throwing: it returns false for a null
        // pane, a pane without a frame, or a failed Show, logging the exception type, message and
        // stack trace in the last case.
        public bool ShowToolWindow(ToolWindowPane window)
        {
            bool shown = false;
            if ((null != window) && (null != window.Frame))
            {
                try
                {
                    // Make sure this window is on top
                    IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
                    ErrorHandler.ThrowOnFailure(windowFrame.Show());
                    shown = true;
                }
                catch (System.Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("{0} thrown",ex.GetType().Name));
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                    RTCTrace.Msg(TraceLevel.Warning, ex.StackTrace);
                }
            }
            return shown;
        }

        // Same find-or-create-and-show pattern as ShowToolWindow, applied to instance 0 of the
        // debug log window; throws COMException when no frame is available.
        private RTCDebugViewToolWindow ShowRTCDebugViewToolWindow()
        {
            ToolWindowPane window = this.FindToolWindow(typeof(RTCDebugViewToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as RTCDebugViewToolWindow;
        }

        /* Return the next index that is not used by a web UI tool window */
        public int GetNewWebUIToolWindowIndex()
        {
            // Starts probing at 0; FindToolWindow with create set to false returns null for an id
            // that has no window yet.
            int nextIndex = 0;

            lock ( findLock )
            {
                // Linear probe for the lowest free id: with windows 0 and 1 open and 2 free, the
                // loop returns 2; with 0 and 2 open it returns 1, so gaps left by closed windows
                // are reused.
                while (true)
                {
                    ToolWindowPane newWindow = this.FindToolWindow(typeof(WebUIToolWindow), nextIndex, false);
                    if ( null == newWindow )
                    {
                        break;
                    }
                    nextIndex++;
                }
            }
            // The lock is released before returning, so the index is only guaranteed free at the
            // moment of the probe.
            return nextIndex;
        }

        /* Create new tool window for the given index */
        public WebUIToolWindow CreateNewWebUIToolWindow(int newToolWindowIndex)
        {
            // Stays null when CreateToolWindow throws or when the created pane is not a
            // WebUIToolWindow.
            WebUIToolWindow newWindow = null;
            try
            {
                // Creates a window for the given id; callers normally obtain the id from
                // GetNewWebUIToolWindowIndex first.
                newWindow = this.CreateToolWindow(typeof(WebUIToolWindow), newToolWindowIndex) as WebUIToolWindow;
                lock ( updateCountLock )
                {
                    // Reached only when CreateToolWindow did not throw, so the counter reflects
                    // completed creation calls.
                    numWebUIToolWindowsCreated++;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged at warning level and swallowed; the caller learns of the
                // failure only through the null return.
                RTCTrace.Msg(TraceLevel.Warning, String.Format("{0} thrown",ex.GetType().Name));
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                RTCTrace.Msg(TraceLevel.Warning, ex.StackTrace);
            }
            return newWindow;
        }

        private void AcceptTeamInvite(object sender, EventArgs e)
        {
            // ShowToolWindow throws if the window or its frame cannot be created, so the else
            // branch below runs only when the pane has an unexpected type.
            TeamArtifactToolWindow teamArtifactToolWindow = ShowToolWindow();
            if (teamArtifactToolWindow != null)
            {
                // The dialog is built around the user control hosted in the team artifacts window
                // and shown modally.
                AcceptTeamInviteDialog inputDialog = new AcceptTeamInviteDialog(teamArtifactToolWindow.GetTeamArtifactUserControl());
                WPFUtil.ShowModalDialog(inputDialog);
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "Unable to create/show the Team Artifacts tool window.");
            }
        }

        private void OpenTeamArtifact(object sender, EventArgs e)
        {
            // Input model for the URL prompt, starting empty; its IDataErrorInfo indexer marks the
            // text invalid until it parses as an absolute URI.
            RTCUrlInput rtcUrlInput = new RTCUrlInput(String.Empty);
            // The command sender is passed as the dialog owner; when it is not a DependencyObject
            // the as-cast passes null.
            InputDialog inputDialog = new InputDialog(sender as System.Windows.DependencyObject,
                                                      TeamArtifactsResources.OpenTeamArtifactTitle,
                                                      TeamArtifactsResources.UrlToOpenMessage,
                                                      rtcUrlInput);
            WPFUtil.ShowModalDialog(inputDialog);
            // Opens whatever the dialog left in Result after the modal dialog closes.
            OpenArtifactUtil.OpenArtifact(sender as System.Windows.DependencyObject, inputDialog.Result);
        }

        private void menuOpenTeamArtifact_BeforeQueryStatus(object sender, EventArgs e)
        {
            // Runs each time the shell queries this command's status and forces it enabled and
            // visible.
            var myCommand = sender as OleMenuCommand;
            if (null != myCommand)
            {
                myCommand.Enabled = myCommand.Visible = true;
            }
        }
        private void AboutRTC(object sender, EventArgs e)
        {
            // The About dialog is created with a null argument and shown modally.
            WPFUtil.ShowModalDialog(new com.ibm.team.foundation.ui.dialogs.AboutRTC(null));
        }

        private void AskQuestion(object sender, EventArgs e)
        {
            // Delegates opening the address to the web client UI provider installed in Initialize.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(AskQuestionUrl);
        }

        private void SubmitBug(object sender, EventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(SubmitBugUrl);
        }

        private void ShowRTCHelp(object sender, EventArgs e)
        {
            // Opens the main help page through the shared help utility.
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.HelpMain);
        }

        private void menuHelpGroup_BeforeQueryStatus(object sender, EventArgs e)
        {
            // Shared status handler for the help-group commands; every time the shell queries them
            // it marks them enabled and visible.
            var myCommand = sender as OleMenuCommand;
            if (null != myCommand)
            {
                myCommand.Enabled = myCommand.Visible = true;
            }
        }
        /* Create or Display feeds tool window */
        public FeedsToolWindow CreateFeedsToolWindow()
        {
            // Unlike GetFeedsToolWindow, this always asks for a new instance id: the first call
            // uses id 0, the second id 1, and so on, since the field is post-incremented.
            Type paneType = typeof(FeedsToolWindow);
            // The counter is advanced even if creation throws, so a failed attempt consumes an id.
            FeedsToolWindow window = this.CreateToolWindow(paneType, numFeedsToolWindowsCreated++) as FeedsToolWindow;
            {
                // A missing window or frame is reported as a COMException carrying the feeds
                // resource message.
                if ((null == window) || (null == window.Frame))
                {
                    throw new COMException(FeedsResourceProvider.CanNotCreateWindow);
                }
                IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
                // Shows the new frame, turning a failing HRESULT into an exception.
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
            }
            // The value is already a FeedsToolWindow, so this cast returns it unchanged.
            return window as FeedsToolWindow;
        }

        public FeedsToolWindow GetFeedsToolWindow()
        {
            // Always targets instance 0, which is the same instance the first
            // CreateFeedsToolWindow call produces; it creates that instance when absent.
            ToolWindowPane window = this.FindToolWindow(typeof(FeedsToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(FeedsResourceProvider.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as FeedsToolWindow;
        }

        private void ShowFeedsToolWindow(object sender, EventArgs e)
        {
            // Menu handler for the feeds command; the returned window is not needed here.
            GetFeedsToolWindow();
        }
        #region Team Dashboard related methods

        private void ShowTeamDashboardToolWindow(object sender, EventArgs e)
        {
            // Menu handler for the dashboard command; errors surface as exceptions from the
            // getter.
            GetTeamDashboardToolWindow();
        }

        public TeamDashboardToolWindow GetTeamDashboardToolWindow()
        {
            // Finds or creates instance 0 of the dashboard window, throwing when no frame exists
            // and showing it otherwise.
            ToolWindowPane window = this.FindToolWindow(typeof(TeamDashboardToolWindow), 0, true);

            if ((null == window) || (null == window.Frame))
            {
                throw new System.Runtime.InteropServices.COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return (window as TeamDashboardToolWindow);
        }

        public TeamDashboardUserControl GetTeamDashboardView()
        {
          // Showing the window is a side effect: calling this brings the dashboard to the front
          // before returning its view.
          return GetTeamDashboardToolWindow().GetTeamDashboardView();
        }
        #endregion

        #region Team Central related methods

        private void ShowTeamAdvisorToolWindow(object sender, EventArgs e)
        {
            // Menu handler for the advisor command; the returned window is not needed here.
            GetTeamAdvisorToolWindow();
        }

        public TeamAdvisorToolWindow GetTeamAdvisorToolWindow()
        {
            // Finds or creates instance 0 of the advisor window, throws when no frame exists, and
            // shows it.
            ToolWindowPane window = this.FindToolWindow(typeof(TeamAdvisorToolWindow), 0, true);

            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as TeamAdvisorToolWindow;
        }

        public TeamAdvisorUserControl GetTeamCentraldView()
        {
            // Like GetTeamDashboardView, this brings the advisor window forward and then returns
            // its hosted control.
            return GetTeamAdvisorToolWindow().GetTeamAdvisorView();
        }
        #endregion

        private void GetProductBuildID()
        {
            // Fills both product fields through out parameters; version comes first, build second.
            ProductHelpUtil.GetProductBuildID(out productVersionID, out productBuildID);
        }


        /// <summary>
        /// Indicates if the environment is running in "UI shell" or in "command line" mode
        /// </summary>
        /// <returns>true if environment is running in "command line" mode</returns>
        public bool InCommandLineMode()
        {
            // we check that we are not in UnitTestMode
            string strCmdLineMode = System.Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");
            // When the environment variable equals TRUE in any letter case, the method reports
            // false without consulting the shell at all.
            if (!String.IsNullOrEmpty(strCmdLineMode) && String.Equals(strCmdLineMode, "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Asks the shell for its command-line-mode property; when the service is missing or
            // the property call fails, the method falls through to false.
            IVsShell vsShell = (IVsShell)GetService(typeof(SVsShell));
            object pvarValue;
            if (vsShell != null && ErrorHandler.Succeeded(vsShell.GetProperty((int)__VSSPROPID.VSSPROPID_IsInCommandLineMode, out pvarValue)))
            {
                // The property value arrives boxed, so it is unboxed to bool before testing.
                if ((bool)pvarValue)
                    return true;
             }
            return false;
        }

        protected override void Initialize()
        {
            // The base class must initialize first so the package's service container and
            // GetService calls work for the steps below.
            base.Initialize();

            // In command-line mode the package stops here, so no providers, services, menus or
            // autologin subscription are installed.
            if (InCommandLineMode())
                return;

            // set client UI provider
            if (!(ClientUIEnvironment.CurrentClientUIProvider is VisualStudioClientUIProvider))
                ClientUIEnvironment.CurrentClientUIProvider = new VisualStudioClientUIProvider();

            // set language provider
            if (!(ClientEnvironment.CurrentLanguageProvider is VisualStudioLanguageProvider))
                ClientEnvironment.CurrentLanguageProvider = new VisualStudioLanguageProvider();

            // set web client UI provider
            if (!(WebUIEnvironment.CurrentWebClientUIProvider is WebUIProvider))
                WebUIEnvironment.CurrentWebClientUIProvider = new WebUIProvider(this);

            // set notifications manager
            if (!(FeedsAndNotificationsEnvironment.CurrentNotificationsManager is com.ibm.team.feeds.notifications.VisualStudioNotificationsManager))
                FeedsAndNotificationsEnvironment.CurrentNotificationsManager = new com.ibm.team.feeds.notifications.VisualStudioNotificationsManager();

            // set the preference provider
            VisualStudioPreferenceProvider settingsProvider;
            // Reuses an existing preference provider of the Visual Studio type, otherwise installs
            // a new one; either way settingsProvider is the active instance later given the option
            // pages.
            if (ClientEnvironment.CurrentPreferenceProvider is VisualStudioPreferenceProvider)
            {
                settingsProvider = ClientEnvironment.CurrentPreferenceProvider as VisualStudioPreferenceProvider;
            }
            else
            {
                settingsProvider = new VisualStudioPreferenceProvider();
                ClientEnvironment.CurrentPreferenceProvider = settingsProvider;
            }
            // Set the default feature manager
            ClientEnvironment.FeatureManager = new VisualStudioFeatureManager();
            // Set the default theme manager
            ClientEnvironment.ThemeManager = new VisualStudioThemeManager();
            // add services to enable file and category contributions

            IServiceContainer serviceContainer = (IServiceContainer)this;
            // These contribution objects are constructed and not kept; whatever registration they
            // perform happens in their constructors.
            new PlansTeamArtifactsContributions();
            new ReportsTeamArtifactsContributions();
            new com.ibm.team.workitem.ui.navigator.WorkItemTeamArtifactsContributions();
            new com.ibm.team.feeds.teamartifact.FeedTeamArtifactMenuContributions();
            new com.ibm.team.feeds.teamdashboard.EventsTeamDashboardContribution();
            // Registers this package so the feeds registry can route news items to CanHandle and
            // Handle below.
            FeedsListenerRegistry.DefaultInstance.Register(this);
            new com.ibm.team.process.ui.favorites.FavoritesTeamArtifactsContributions();

            MenuContributionRegistry menuContributionRegistry = MenuContributionRegistry.INSTANCE;
            // Maps each wrapper type to its context menu contribution; ContributorWrapper receives
            // two contributions, one for its object menu and one for subscription.
            menuContributionRegistry.AddContextMenuContribution(typeof(RepositoryWrapper), new RepositoryConnectionContextMenu());
            menuContributionRegistry.AddContextMenuContribution(typeof(com.ibm.team.process.common.wrapper.ProjectAreaWrapper), new ProjectAreaContextMenu());
            menuContributionRegistry.AddContextMenuContribution(typeof(com.ibm.team.process.common.wrapper.TeamAreaWrapper), new MyTeamAreaObjectContextMenu());
            menuContributionRegistry.AddContextMenuContribution(typeof(com.ibm.team.process.common.wrapper.ContributorWrapper), new ContributorObjectContextMenu());
            menuContributionRegistry.AddContextMenuContribution(typeof(com.ibm.team.process.ui.teamadvisor.wrapper.AdviseDataWrapper), new AdviseItemsMenuContribution());
            menuContributionRegistry.AddContextMenuContribution(typeof(com.ibm.team.process.common.wrapper.ContributorWrapper), new ContributeSubscribeToContributorMenu());
            // Each type is served by CreateService; the true argument promotes the service to the
            // shell so other packages can request it, matching the ProvideService attributes on
            // the class.
            serviceContainer.AddService(typeof(STeamArtifactUIProvider), CreateService, true);
            serviceContainer.AddService(typeof(SToolWindowProvider), CreateService, true);
            serviceContainer.AddService(typeof(SUIHierarchyProvider), CreateService, true);
            serviceContainer.AddService(typeof(SWebUIProvider), CreateService, true);
			serviceContainer.AddService(typeof(STeamAdvisor), CreateService, true);
            serviceContainer.AddService(typeof(ITeamDashboardUIProvider), CreateService, true);

            // get thread for autologin
            startupThread = Thread.CurrentThread;
            // The current thread is recorded before subscribing to shell property changes, because
            // OnShellPropertyChange compares against it.
            defaultWebEventsHandler = new DefaultWebEventsHandler();

            IVsShell shellRef = GetService(typeof(SVsShell)) as IVsShell;
            if (null != shellRef)
            {
                // The cookie returned here is what OnShellPropertyChange later uses to
                // unsubscribe; a failed advise throws out of Initialize.
                ErrorHandler.ThrowOnFailure(shellRef.AdviseShellPropertyChanges(this, out cookie));
            }

            // The option pages are fetched from the package and handed to the preference provider
            // chosen above, so it must be set before this point.
            settingsProvider.SetWebBrowserOptionPage((WebBrowserOptionPage)GetDialogPage(typeof(WebBrowserOptionPage)));
            settingsProvider.SetJazzHubOptionPage((JazzHubOptionPage)GetDialogPage(typeof(JazzHubOptionPage)));
            
            ProcessAdvisor pAdvisor = ProcessAdvisor.DefaultInstance;
            // The factory is kept in a field and registered so the shell can use it for the editor
            // declared in the class attributes.
            editorFactory = new RtcEditorFactory();
            this.RegisterEditorFactory(editorFactory);

            // Must run before the shell asks for product details or the product id, which format
            // these fields.
            GetProductBuildID();
            // Add our command handlers for menu (commands must exist in the .vsct file)
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // When the menu command service is unavailable, no command handlers are registered and
            // the menu items do nothing.
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 257);
                MenuCommand menuItem = new MenuCommand(new EventHandler(ShowToolWindow), menuCommandID);
                mcs.AddCommand( menuItem );
                // Create the command for the menu item.
                CommandID acceptTeamInviteCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 258);
                MenuCommand acceptTeamInviteMenuItem = new MenuCommand(new EventHandler(AcceptTeamInvite), acceptTeamInviteCommandID);
                mcs.AddCommand(acceptTeamInviteMenuItem);
                // Create the command for the feeds
                CommandID feedsCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 259);
                MenuCommand feedsMenuItem = new MenuCommand(new EventHandler(ShowFeedsToolWindow), feedsCommandID);
                mcs.AddCommand(feedsMenuItem);
                // Create the command for the RTC debug output tool window
                CommandID RTCDebugCommandID = new CommandID(GuidList.guidRTCDebugViewCmdSet, 261);
                // OleMenuCommand is used where a status handler is needed; this one sets the menu
                // text on each query rather than changing enabled state.
                OleMenuCommand RTCDebugMenuItem = new OleMenuCommand(new EventHandler(ShowRTCDebugViewToolWindow), RTCDebugCommandID);
                RTCDebugMenuItem.BeforeQueryStatus += new EventHandler(menuRTCDebug_BeforeQueryStatus);
                mcs.AddCommand(RTCDebugMenuItem);
                // Create the command for the Team Dashboard tool window
                CommandID dashBoardCommandID = new CommandID(GuidList.guidTeamDashboardCmdSet, 262);
                // The dashboard command uses a status handler that sets its text to the dashboard
                // window title on each query.
                OleMenuCommand dashBoardMenuItem = new OleMenuCommand(new EventHandler(ShowTeamDashboardToolWindow),dashBoardCommandID);
                dashBoardMenuItem.BeforeQueryStatus += new EventHandler(menuTeamDashboard_BeforeQueryStatus);
                mcs.AddCommand(dashBoardMenuItem);
                // Create the command for the Team Central tool window
                CommandID advisorCommandID = new CommandID(GuidList.guidTeamAdvisorCmdSet, 263);
                MenuCommand advisorMenuItem = new MenuCommand(new EventHandler(ShowTeamAdvisorToolWindow), advisorCommandID);
                mcs.AddCommand(advisorMenuItem);
                
                // Create menu item for open artifact
                CommandID openArtifactCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 265);
                // Open artifact, help, submit bug, ask question and about all attach status
                // handlers that force the item enabled and visible whenever it is queried.
                OleMenuCommand openArtifactMenuItem = new OleMenuCommand(new EventHandler(OpenTeamArtifact), openArtifactCommandID);
                openArtifactMenuItem.BeforeQueryStatus += new EventHandler(menuOpenTeamArtifact_BeforeQueryStatus);
                mcs.AddCommand(openArtifactMenuItem);

                CommandID HelpCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 264);
                OleMenuCommand helpItem = new OleMenuCommand(new EventHandler(ShowRTCHelp), HelpCommandID);
                helpItem.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(helpItem);

                CommandID SubmitBugCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 272);
                OleMenuCommand SubmitBugItem = new OleMenuCommand(new EventHandler(SubmitBug), SubmitBugCommandID);
                SubmitBugItem.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(SubmitBugItem);

                CommandID AskQuestionCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 273);
                OleMenuCommand AskQuestionItem = new OleMenuCommand(new EventHandler(AskQuestion), AskQuestionCommandID);
                AskQuestionItem.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(AskQuestionItem);

                CommandID AboutCommandID = new CommandID(GuidList.guidTeamArtifactCmdSet, 274);
                OleMenuCommand AboutMenuItem = new OleMenuCommand(new EventHandler(AboutRTC), AboutCommandID);
                AboutMenuItem.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(AboutMenuItem);
            }
            
            // Logged only on the full path; the command-line-mode early return skips it.
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Exiting Initialize() of: {0}", this.ToString()));
        }

        private static void menuRTCDebug_BeforeQueryStatus(object sender, EventArgs e)
        {
            var myCommand = sender as OleMenuCommand;
            if (null != myCommand)
            {
                // Overwrites the displayed command text with the log title resource each time the
                // shell queries the command.
                myCommand.Text = TeamArtifactsResources.TeamConcertLog;
            }
        }
        private static void menuTeamDashboard_BeforeQueryStatus(object sender, EventArgs e)
        {
            var myCommand = sender as OleMenuCommand;
            if (null != myCommand)
            {
                // Sets the command text to the dashboard window title resource on each status
                // query.
                myCommand.Text = com.ibm.team.process.ui.teamdashboard.resources.TeamDashboardResources.ToolWindowTitle;
            }
        }

        private void ShowRTCDebugViewToolWindow(object sender, EventArgs e)
        {
            // Menu handler wrapper; the debug log window it shows is not used further.
            ShowRTCDebugViewToolWindow();
        }
        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Show a Message Box to prove we were here
            IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
            // An empty GUID is passed by reference as the class id for the message box call.
            Guid clsid = Guid.Empty;
            int result;
            // Shows an informational box with one OK button whose title is TeamArtifact and whose
            // text names this object; result receives the pressed button.
            uiShell.ShowMessageBox(
                       0,
                       ref clsid,
                       "TeamArtifact",
                       String.Format(CultureInfo.CurrentCulture, "Inside {0}.MenuItemCallback()", this.ToString()),
                       String.Empty,
                       0,
                       OLEMSGBUTTON.OLEMSGBUTTON_OK,
                       OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                       OLEMSGICON.OLEMSGICON_INFO,
                       0,        // false
                       out result);
        }

        #region IVsInstalledProduct Members
        public int IdBmpSplash(out uint pIdBmp)
        {
            // Each IVsInstalledProduct member fills its out value and returns 0, the S_OK success
            // code.
            pIdBmp = 500;
            return 0;
        }
        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 600;
            return 0;
        }
        public int OfficialName(out string pbstrName)
        {
            pbstrName = TeamArtifactsResources.ProductName;
            return 0;
        }
        public int ProductDetails(out string pbstrProductDetails)
        {
            // Inserts the version as the first placeholder and the build as the second in the
            // product details format resource.
            pbstrProductDetails = String.Format(CommonMessages.PRODUCT_DETAILS, productVersionID, productBuildID);
            return 0;
        }
        public int ProductID(out string pbstrPID)
        {
            // Joins version and build with two spaces; with version 1.0 and build B the id is "1.0
            // B".
            pbstrPID = String.Format("{0}  {1}", productVersionID, productBuildID);
            return 0;
        }
        #endregion


        #region IFeedsListener Members

        public bool CanHandle(System.Collections.Generic.Dictionary<string, string> newsItemParms)
        {
            // The dictionary indexer throws KeyNotFoundException when the item has no category
            // entry, so callers must always supply that key.
            string theCategory = newsItemParms["category"];
            return CanHandle(theCategory);
        }

        private bool CanHandle(string itemCategory)
        {
            // A null or empty category is never handled.
            if (String.IsNullOrEmpty(itemCategory))
              return false;

            // Case-sensitive match against the known categories; a category differing only in
            // letter case is rejected.
            foreach (string category in categories)
            {
                if (category.Equals(itemCategory))
                    return true;
            }
            return false;
        }

        public bool Handle(System.Collections.Generic.Dictionary<string, string> newsItemParms)
        {
            // Reads the category the same way as the public CanHandle, with the same requirement
            // that the key be present.
            string theCategory = newsItemParms["category"];
            if (CanHandle(theCategory))
            {
                // Every category accepted by CanHandle appears in this switch, so for an accepted
                // item the handled branch below is always taken.
                switch (theCategory)
                {
                    case "com.ibm.team.process.service.projectAreaCreated":
                    case "com.ibm.team.process.service.projectAreaDeleted":
                    case "com.ibm.team.process.service.processSpecificationChanged":
                    case "com.ibm.team.process.service.processCustomizationChanged":
                    case "com.ibm.team.process.service.teamAreaCreated":
                    case "com.ibm.team.process.service.teamAreaDeleted":
                    case "com.ibm.team.process.service.membershipChanged":
                    case "com.ibm.team.process.service.processAreaArchivedChanged":
                        {
                            // The resourceURL key must also be present, otherwise the indexer
                            // throws; an empty value is allowed and just skips opening a browser.
                            string itemUrl = newsItemParms["resourceURL"];
                            if (!string.IsNullOrEmpty(itemUrl))
                                VisualStudioFeedsUtils.OpeItemInWebBrowser(itemUrl);
                            // Reports the item as handled even when there was no URL to open.
                            return true;
                        }
                }
            }
            // Unknown categories are left for other listeners by returning false.
            return false;
        }

        #endregion

        #region IVsShellPropertyEvents
        public int OnShellPropertyChange(int propid, object var)
        {
            // Reacts only to the zombie property changing to false; the value is cast to bool only
            // after the property id matches, so other properties are never unboxed.
            if (propid == (int)__VSSPROPID.VSSPROPID_Zombie && (bool)var == false)
            {
                Thread currentThread = Thread.CurrentThread;
                // Autologin runs only when the notification arrives on the thread that ran
                // Initialize; on any other thread it is skipped and a warning is logged.
                if (this.startupThread == currentThread)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Autologin");
                    RepositoryConnectionUtils.AutologinAll();
                }
                else
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Could not Autologin");
                }
                IVsShell shellRef = GetService(typeof(SVsShell)) as IVsShell;
                if (null != shellRef)
                {
                    // Unsubscribing after the first non-zombie notification makes autologin a
                    // one-time step; a failing unadvise throws before the cookie is cleared.
                    ErrorHandler.ThrowOnFailure(shellRef.UnadviseShellPropertyChanges(cookie));
                }
                cookie = 0;
            }
            // Always reports success to the shell, including for property ids this method ignores.
            return VSConstants.S_OK;
        }
        #endregion

        // Input model bound by the open-artifact dialog; validation is exposed through
        // IDataErrorInfo so the dialog can display errors for the Value property.
        private class RTCUrlInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
        {
            /// <summary>
            /// Column name that the indexer validates; only this property name triggers URL
            /// checking.
            /// </summary>
            private const string VALUE_COLUMN = "Value";
            private string _value;

            public RTCUrlInput(string value)
            {
                _value = value;
            }

            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public string Error
            {
                get
                {
                    // Null means no object-level error; all validation is reported per property
                    // through the indexer.
                    return null;
                }
            }

            public string this[string columnName]
            {
                get
                {
                    string error = null;
                    // Any other property name returns null, meaning valid.
                    if (columnName == VALUE_COLUMN)
                    {
                        try
                        {
                            System.Uri uri = new System.Uri(this.Value);
                        }
                        catch (System.Exception )
                        {
                            // Any exception from parsing is mapped to the same invalid-URL
                            // message.
                            error = TeamArtifactsResources.InValidUrlErrorMessage;
                        }
                    }
                    return error;
                }
            }
        }

    }
    
}
