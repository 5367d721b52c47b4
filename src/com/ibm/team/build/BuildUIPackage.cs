namespace com.ibm.team.build
{
	using System;
	using System.Runtime.InteropServices;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.ComponentModel.Design;
	using System.Globalization;
    using System.Collections.Generic;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using com.ibm.team.build;
    using com.ibm.team.build.ui;
    using com.ibm.team.build.resources;
    using com.ibm.team.build.feeds;
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.menucontributions;
    using com.ibm.team.build.notifications;
    using com.ibm.team.feeds;
    using com.ibm.team.process.ui.events;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.build.teamartifact;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.common.util;
    using com.ibm.team.workitem.common.expression;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.build.data;
    using com.ibm.team.build.util;
    using System.Windows.Controls;
    using System.Windows;
    using com.ibm.team.build.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.internalimpl;
    using com.ibm.team.vs.@internal.service.dto;
    using System.Resources;
    using com.ibm.team.scm.client;
    using com.ibm.team.process.ui.favorites;
    using System.Windows.Media.Animation;
    using System.Windows.Ink;
	using System.Drawing;

	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the 
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	///
	/// The entry points of a package are:
	/// - The constructor: this is where you should fill some initial values in your package.
	/// - Initialize method: the place where you do the initial part of the package initialization
	/// </summary>
	// This attribute tells the registration utility (regpkg.exe) that this class needs
	// to be registered as package.
	[PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
	
	// In order be loaded inside Visual Studio in a machine that has not the VS SDK 
	// installed, package needs to have a valid load key (it can be requested at 
	// http://msdn.microsoft.com/vstudio/extend/). This attributes tells the shell that this 
	// package has a load key embedded in its resources.
	[ProvideLoadKey("Standard", "1.0.0.0", "RTCBuild", "IBM", 1)]

	// This attribute is used to register the informations needed to show the this package
	// in the Help/About dialog of Visual Studio.
	[InstalledProductRegistration(true, null, null, null)]
	
	// This attribute is needed to let the shell know that this package exposes some menus.
	[ProvideMenuResource(1000, 1)]
	
	// This attributes tells the shell that this package exposes a tool window in the VS IDE.
	// In the Initialize method of this class we add a menu command that load the tool window.
	[ProvideToolWindow(typeof(BuildToolWindow), Window="4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2", Style=VsDockStyle.Tabbed, Transient=true)]

	// We define a GUID to uniquely identify this package.
	// It's the same you've used in the .vsct files, but without braces and
	// with the dash characters replaced by comma and beginning with "0x" for each group.
	[Guid("44aa4fef-b724-4cb3-a940-db1c0033e0d1")]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Package classed are known to have lot of references")]
    public sealed class BuildUIPackage : Package, IFeedsListener
    {
        /// <summary>
        /// Set in the constructor, so it refers to the package as soon as the shell creates it. It
        /// is set even when Initialize later returns early in command-line mode.
        /// </summary>
        public static BuildUIPackage Instance { get; private set; }

        /// <summary>
        /// ID of the Bitmap Resource, In this case, 300 is the GUI icon at the instant of install.
        /// </summary>
        private const int bitmapResourceID = 300;
        /// <summary>
        /// News item categories this package claims as a feeds listener. CanHandle matches against
        /// them exactly and case-sensitively.
        /// </summary>
        private readonly string[] categories = new[]
                                                   {
                                                       "com.ibm.team.build.category.BuildResultChanged",
                                                       "com.ibm.team.build.category.BuildResultDeleted"
                                                   };
        /// <summary>
        /// Static and assigned only in Initialize. GetDataProvider dereferences it, so calling
        /// GetDataProvider before Initialize, or in command-line mode, throws a
        /// NullReferenceException.
        /// </summary>
        private static BuildTeamArtifactsContributions buildTeamArtifactsContributions;

		/// <summary>
		/// Default constructor of the package.
		/// Inside this method you can place any initialization code that does not require 
		/// any Visual Studio service because at this point the package object is created but 
		/// not sited yet inside Visual Studio environment. The place to do all the other 
		/// initialization is the Initialize method.
		/// </summary>
		public BuildUIPackage()
        {
            // Installs the Visual Studio preferences store only when a different store, or none,
            // is current, so constructing the package again keeps the store that is already in
            // place.
            if (!(ClientEnvironment.CurrentApplicationPreferencesStore is VisualStudioApplicationPreferencesStore))
            {
                ClientEnvironment.CurrentApplicationPreferencesStore = new VisualStudioApplicationPreferencesStore();
            }

            RTCTrace.Msg(TraceLevel.Info,
                          String.Format(CultureInfo.CurrentCulture,
                                     "Entering constructor for: {0}", this.ToString()));
            RTCTrace.Msg(TraceLevel.Info,
                          String.Format(CultureInfo.CurrentCulture,
                                     "Running .NET FrameWork Version {0} ", Environment.Version));

            // Last step of the constructor, so Instance is only published once the preferences
            // store is in place.
            Instance = this;
		}


        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        /// <summary>
        /// This function is called when the user clicks the menu item that shows the 
        /// tool window. See the Initialize method to see how the menu item is associated to 
        /// this function using the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void ShowToolWindow(object sender, EventArgs e)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = this.FindToolWindow(typeof(BuildToolWindow), 0, true);
            // FindToolWindow was asked to create the window, so a null pane or frame means
            // creation failed. This is reported as a COMException with a localized message.
            if (null == window || null == window.Frame)
            {
                throw new COMException(BuildUIResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
        }

        /// <summary>
        /// Creates the build results window if needed and brings it to the front before returning
        /// it. Callers get a shown window or an exception, never null.
        /// </summary>
        public BuildToolWindow GetBuildResultsWindow()
        {
            ToolWindowPane window = this.FindToolWindow(typeof(BuildToolWindow), 0, true);
            // The type check also rejects a null pane, because "is" is false for null.
            if (window is BuildToolWindow && null != window.Frame)
            {
                IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
                return (BuildToolWindow)window;
            }
            else
            {
                throw new COMException(BuildUIResources.CanNotCreateWindow);
            }
        }

        /// <summary>
        /// True only when the shell reports command-line mode. Initialize then skips all UI
        /// registration.
        /// </summary>
        public bool InCommandLineMode()
        {
            string commandLineENVVariable = Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");  //$NON-NLS-1$
            // When RTC_VS_ICMDLM is "TRUE" (compared case-insensitively), command-line mode is
            // always reported as false, whatever the shell says. Any other value, or no value,
            // falls through to the shell query.
            if (!string.IsNullOrEmpty(commandLineENVVariable) && String.Equals(commandLineENVVariable, "TRUE", StringComparison.OrdinalIgnoreCase)) //$NON-NLS-1$
            {
                return false;
            }
            IVsShell vsShell = (IVsShell)GetService(typeof(SVsShell));
            object returnValue;
            // Asks the shell for property -9022. The value is only unboxed as bool after S_OK, and
            // the && short-circuit keeps a failed call from reaching the cast.
            if ((vsShell != null) && (vsShell.GetProperty(-9022, out returnValue) == VSConstants.S_OK) && ((bool)returnValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by Visual Studio.
        /// </summary>
        protected override void Initialize()
		{
            RTCTrace.Msg(TraceLevel.Info,
                          String.Format(
                              CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
			// base.Initialize must run first so the MPF services used below, such as the menu
			// command service, are available.
			base.Initialize();

            // In command-line mode nothing below runs: no tree contributions, menus, feed listener
            // or tool window command. buildTeamArtifactsContributions stays null in that case.
            if (InCommandLineMode())
            {
                return;
            }

            //
            // team artifacts contributions
            //
            buildTeamArtifactsContributions = new BuildTeamArtifactsContributions();

            // 
            // build popup menu contributions
            //
            MenuContributionRegistry menuRegistry = MenuContributionRegistry.INSTANCE;
            // Context menus for build results and definitions are keyed by wrapper type.
            // Registering again for the same type depends on the registry, which is not shown.
            menuRegistry.AddContextMenuContribution(typeof(BuildResultWrapper), new BuildResultMenuContribution());
            menuRegistry.AddContextMenuContribution(typeof(BuildDefinitionWrapper), new menucontributions.BuildDefinitionMenuContribution());
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(DownloadItem), new BuildDownloadItemMenuContribution());
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(URLItem), new BuildURLItemMenuContribution());

            //
            // build feed contributions
            //

            BuildFilterProvider.CreateInstance();
            // The feed filter and configurer singletons are created before the news listener
            // starts and before this package registers for feed items.
            BuildFeedConfigurer.CreateInstance();

            BuildNewsListener.InitBuildNewsListener();
            // Registers this package with the feeds registry, which lets CanHandle and Handle
            // receive build news items.
            FeedsListenerRegistry.DefaultInstance.Register(this);

            //
            // build notification coontributions
            //
            NotificationContributions.Contribute();

            //
            // Register for 'open link' request with the ui.
            //
            com.ibm.team.foundation.ui.registry.OpenUrlListenerRegistry.DefaultInstance.Register(new com.ibm.team.build.commands.BuildUrlOpenHandler());

            //
            // Register  for favorites resolver
            //
            FavoritesObjectResolverRegistry.DefaultInstance.Register("builddefintion",
                new BuildDefintionFavoritesObjectsResolver());
            // Resolver keys are plain strings. "builddefintion" above is spelled as it stands, and
            // any lookup must use the same spelling.
            FavoritesObjectResolverRegistry.DefaultInstance.Register("buildengine",
               new BuildEngineFavoritesObjectsResolver());
            //
            // menus and commands
            //
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // If the menu command service is unavailable, the tool window command is not added and
            // the window cannot be opened from the menu. Initialization still completes.
            if (null != mcs)
            {
                // Create the command for the tool window
                CommandID toolwndCommandID = new CommandID(GuidList.guidBuildPackageCmdSet, 257);
                // Command 257 in guidBuildPackageCmdSet must match the command declared in the
                // package's menu resource, or the menu item never reaches ShowToolWindow.
                MenuCommand menuCommand = new MenuCommand(ShowToolWindow, toolwndCommandID);
                mcs.AddCommand(menuCommand);
            }
        }

        /// <summary>
        /// Returns the shared per-project-area provider for a tree item. Initialize must have run
        /// outside command-line mode first.
        /// </summary>
        public static BuildTreeViewDataProvider GetDataProvider(BuildTreeViewItem item)
        {
            return buildTeamArtifactsContributions.GetDataProvider(item);
        }

        #region Implementation of IFeedsListener

        /// <summary>
        /// The indexer throws KeyNotFoundException when the dictionary has no "category" entry. A
        /// present but null or empty value returns false.
        /// </summary>
        public bool CanHandle(Dictionary<string, string> newsItemParms)
        {
            if (String.IsNullOrEmpty(newsItemParms["category"]))
            {
                return false;
            }

            foreach (String category in categories)
            {
                // Exact ordinal match. A category that differs only in case is not handled.
                if (category.Equals(newsItemParms["category"]))
                {
                    return true;
                }
            }

            return false;
         }


        /// <summary>
        /// Handle expects a "newsLink" key; the indexer throws if it is absent. It returns false
        /// when the link is empty or the build URL handler cannot open it. Otherwise it returns the
        /// handler's result.
        /// </summary>
        public bool Handle(Dictionary<string, string> newsItemParms)
        {
            // make sure we own it, and process it
            string newsLink = newsItemParms["newsLink"];
            if (!String.IsNullOrEmpty(newsLink))
            {
                IOpenUrlListener handler = new com.ibm.team.build.commands.BuildUrlOpenHandler();
                if (handler.CanOpen(newsLink))
                {
                    // There is no owning window for a feed item, so null is passed as the first
                    // argument.
                    return handler.Open(null, newsLink);
                }
            }

            return false;
        
        }


        #endregion
    }

}
