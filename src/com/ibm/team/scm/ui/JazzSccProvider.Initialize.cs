/*
 * Sets up the source control package when the shell loads it, in a fixed order. It traces entry
 * and runs the base Package setup, then stops early in command-line mode. Otherwise it prepares
 * the provider, listens for shell property changes and publishes an SccProviderService in the
 * service container. It then binds each command ID to an execute handler and usually a
 * BeforeQueryStatus handler, and registers the code analysis tools. Last, it registers the
 * provider GUID with the shell, starts the daemon, subscribes to static event mediators, pushes
 * stored option sets onto shared singletons and initializes the extender.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.codetools;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// It derives from the Package class that provides the implementation of the 
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	/// </summary>
    public sealed partial class JazzSccProvider : Package, IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider, IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
    {
        /// <summary>
        /// Called by the shell when the package is sited; every service lookup below relies on the
        /// base setup that runs first.
        /// </summary>
        protected override void Initialize()
        {
            // Formats with the current UI culture and passes the argument array explicitly;
            // ToString of the package is the only inserted value.
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Entering Initialize() of: {0}", new object[] { this.ToString() }));
            // Must precede every GetService and AddService call below, since the Package base
            // class does its own setup here.
            base.Initialize();

            // In command-line mode only the trace and base setup have run. No provider, command,
            // daemon, event subscription or option is set up, so any code that reaches these later
            // in that mode finds them missing.
            if (InCommandLineMode())
            {
                return;
            }

            // Runs before the shell advise and service publication, so anything those steps touch
            // on this instance is already prepared.
            InitializeProvider();

            // The as-cast yields null when the shell service is unavailable; in that case the
            // advise is skipped and cookie keeps whatever value it already held.
            IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
            if (shellService != null)
            {
                // Registers this package as the IVsShellPropertyEvents sink and stores the
                // returned cookie in the shared field. A failing HRESULT becomes an exception that
                // aborts the rest of Initialize, so nothing after this point is registered.
                ErrorHandler.ThrowOnFailure(shellService.AdviseShellPropertyChanges(this, out cookie));
            }

            // Register the provider with the source control manager
            sccService = new SccProviderService(this);

            ((IServiceContainer)this).AddService(typeof(SccProviderService), sccService, true);

            //  Register IDE menu handlers
            RegisterExternalMenuContributions();
            // Both registrations run after sccService has been created and added to the service
            // container, and before any command is bound.
            RegisterPendingChangesFilters();

            // Register IDE commands
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without an OleMenuCommandService the whole command block is skipped, including the
            // code tool registration at its end, yet provider registration, daemon start and
            // options below still run.
            if (null != mcs)
            {
                // Add 
                CommandID menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 256);
                // A command is identified by the pair of command-set GUID and numeric ID. The
                // execute handler runs when the user invokes the item, and BeforeQueryStatus fires
                // before the item is shown, so the status handler can adjust it per selection.
                OleMenuCommand menuItem = new OleMenuCommand(new EventHandler(Exec_icmdAddToSourceControl), menuCommandID);
                // Every OleMenuCommand in this block follows this three-step pattern: build the
                // CommandID, attach the status handler, then AddCommand.
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdAddToSourceControl);
                mcs.AddCommand(menuItem);

                // Disconnect from Source Control
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 257);
                menuItem = new OleMenuCommand(new EventHandler(Exec_icmdDisconnectFromJazz), menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdDisconnectFromJazz);
                mcs.AddCommand(menuItem);

                // Check In
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 259);
                // A method group passed directly converts to the same EventHandler delegate as the
                // explicit construction used above.
                menuItem = new OleMenuCommand(Exec_icmdCheckin, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdCheckin);
                mcs.AddCommand(menuItem);

                // Check In All
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 304);
                menuItem = new OleMenuCommand(Exec_icmdCheckinAll, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdCheckinAll);
                mcs.AddCommand(menuItem);

                // Deliver
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 258);
                menuItem = new OleMenuCommand(Exec_icmdDeliver, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdDeliver);
                mcs.AddCommand(menuItem);

                // Previous
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 265);
                menuItem = new OleMenuCommand(Exec_icmdPrevious, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdPrevious);
                mcs.AddCommand(menuItem);

                // Open a version of a file in the repository
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 264);
                menuItem = new OleMenuCommand(Exec_icmdRemoteFile, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdRemoteFile);
                mcs.AddCommand(menuItem);

                // Ignore resources
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 272);
                menuItem = new OleMenuCommand(Exec_icmdIgnore, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdIgnore);
                mcs.AddCommand(menuItem);

                // Un-ignore resources
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 273);
                menuItem = new OleMenuCommand(Exec_icmdUnIgnore, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdUnIgnore);
                mcs.AddCommand(menuItem);

                // Undo
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 261);
                menuItem = new OleMenuCommand(Exec_icmdUndo, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdUndo);
                mcs.AddCommand(menuItem);

                // Repository Move
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 290);
                menuItem = new OleMenuCommand(Exec_icmdMoveInRepository, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdMoveInRepository);
                mcs.AddCommand(menuItem);

                // Check in/check out files (i.e. lock/unlock)
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 291);
                // Lock and unlock get separate execute handlers but share one status handler.
                menuItem = new OleMenuCommand(Exec_icmdLock, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdLockUnlock);
                mcs.AddCommand(menuItem);

                // Shares QueryStatus_icmdLockUnlock with the command above, so any change to that
                // handler affects both lock and unlock.
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 292);
                menuItem = new OleMenuCommand(Exec_icmdUnlock, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdLockUnlock);
                mcs.AddCommand(menuItem);

                // Refresh
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 293);
                menuItem = new OleMenuCommand(Exec_icmdRefresh, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdRefresh);
                mcs.AddCommand(menuItem);

                // File properties
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 296);
                menuItem =  new OleMenuCommand(Exec_icmdProperties, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdProperties);
                mcs.AddCommand(menuItem);

                // File annotate
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 295);
                menuItem = new OleMenuCommand(Exec_icmdAnnotate, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdAnnotate);
                mcs.AddCommand(menuItem);

                // Move (i.e. rename a file or folder in the working area)
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 307);
                menuItem = new OleMenuCommand(Exec_icmdMoveResource, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdMoveResource);
                mcs.AddCommand(menuItem);

                // Show the pending changes windows
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 274);
                // This command belongs to guidFilesystemClientCmdSet, not guidSccProviderCmdSet,
                // so its ID 274 is looked up in that set.
                menuItem = new OleMenuCommand(ShowToolWindow_PendingChangesView, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(PendingChanges_BeforeQueryStatus);
                mcs.AddCommand(menuItem);

                // Show the Jazz search tool window
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 275);
                // A plain MenuCommand has no BeforeQueryStatus hook, so this command keeps its
                // default state instead of being updated per query.
                MenuCommand jazzSearchCmd = new MenuCommand(ShowToolWindow_SearchView, menuCommandID);
                mcs.AddCommand(jazzSearchCmd);

                // The searchHandler variable is reused for each search command, but each
                // OleMenuCommand captures delegates bound to the instance current at that moment,
                // so reassigning the variable does not change earlier bindings.
                AbstractSearchHandler searchHandler = new SearchChangesetsHandler((IJazzScmSearchProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 276);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                searchHandler = new SearchComponentHandler((IJazzScmSearchProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 277);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                searchHandler = new SearchWorkspaceStreamHandler((IJazzScmSearchProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 278);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                searchHandler = new SearchSnapshotsHandler((IJazzScmSearchProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 289);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                // Unlike the other search handlers, this one is built with the package cast to
                // ISearchViewProvider rather than IJazzScmSearchProvider.
                searchHandler = new SearchLocksHandler((ISearchViewProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 294);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                searchHandler = new SearchBaselinesHandler((IJazzScmSearchProvider)this);
                // ID 309 here is in guidFilesystemClientCmdSet; the same number is used again
                // below in guidSccProviderCmdSet. These do not clash because the GUID and ID are
                // matched together.
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 309);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                searchHandler = new SearchFilesHandler((IJazzScmSearchProvider)this);
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 312);
                menuItem = new OleMenuCommand(searchHandler.CmdExecute, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(searchHandler.CmdCanExecute);
                mcs.AddCommand(menuItem);

                // Open editor
                menuCommandID = new CommandID(GuidList.guidFilesystemClientCmdSet, 306);
                menuItem = new OleMenuCommand(OpenLCSEditor, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(CanOpenLCSEditor);
                mcs.AddCommand(menuItem);

                // Show the history viewer
                menuCommandID = new CommandID(GuidList.guidScmUIHistoryViewCmdSet, 279);
                OleMenuCommand historyViewCmd = new OleMenuCommand(ShowToolWindow_HistoryView, menuCommandID);
                historyViewCmd.BeforeQueryStatus += new EventHandler(HistoryView_BeforeQueryStatus);
                mcs.AddCommand(historyViewCmd);

                // One handler instance receives the package through two interfaces,
                // IHistoryViewPackage and IScmFunctions, and supplies only the execute delegate
                // below.
                SEFileHistoryHandler probe = new SEFileHistoryHandler((IHistoryViewPackage)this, (IScmFunctions)this);

                menuCommandID = new CommandID(GuidList.guidScmUIHistoryViewCmdSet, 280);
                menuItem = new OleMenuCommand(probe.CmdExecute, menuCommandID);
                // Execution comes from the history handler, while the visible or enabled state
                // comes from the package's own QueryStatus_icmdShowHistory.
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdShowHistory);
                mcs.AddCommand(menuItem);

                // Show the sandbox explorer
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 297);
                OleMenuCommand sandboxExplorerCmd = new OleMenuCommand(ShowToolWindow_SandboxExplorer, menuCommandID);
                // The sandbox explorer reuses PendingChanges_BeforeQueryStatus, so both tool
                // windows are shown or enabled under the same conditions.
                sandboxExplorerCmd.BeforeQueryStatus += new EventHandler(PendingChanges_BeforeQueryStatus);
                mcs.AddCommand(sandboxExplorerCmd);

                // Show the changeset explorer
                menuCommandID = new CommandID(GuidList.guidChangeSetExplorerCmdSet, 281);
                // Each tool-window command from here on is registered under its own command-set
                // GUID from GuidList.
                OleMenuCommand changeSetExplorerCmd = new OleMenuCommand(ShowToolWindow_ChangeSetExplorerView, menuCommandID);
                changeSetExplorerCmd.BeforeQueryStatus += new EventHandler(ChangeExplorer_BeforeQueryStatus);
                mcs.AddCommand(changeSetExplorerCmd);

                // Show the change summary viewer
                menuCommandID = new CommandID(GuidList.guidChangeSummaryCmdSet, 305);
                OleMenuCommand changeSummaryViewCmd = new OleMenuCommand(ShowToolWindow_ChangeSummaryView, menuCommandID);
                changeSummaryViewCmd.BeforeQueryStatus += new EventHandler(ChangeSummaryView_BeforeQueryStatus);
                mcs.AddCommand(changeSummaryViewCmd);

                // Show the repository file browser
                menuCommandID = new CommandID(GuidList.guidRepositoryFileBrowserCmdSet, 288);
                OleMenuCommand repositoryFileBrowserCmd = new OleMenuCommand(ShowToolWindow_FileBrowser, menuCommandID);
                repositoryFileBrowserCmd.BeforeQueryStatus += new EventHandler(RepositoryFileBrowser_BeforeQueryStatus);
                mcs.AddCommand(repositoryFileBrowserCmd);

                // Open work items
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 308);
                menuItem = new OleMenuCommand(Exec_icmdOpenRelatedArtifacts, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdOpenRelatedArtifacts);
                mcs.AddCommand(menuItem);

                // Add work items
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 309);
                // The second use of ID 309, this time in guidSccProviderCmdSet; see the search
                // baselines command above.
                menuItem = new OleMenuCommand(Exec_icmdAddRelatedArtifacts, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdAddRelatedArtifacts);
                mcs.AddCommand(menuItem);

                // Remove work items
                menuCommandID = new CommandID(GuidList.guidSccProviderCmdSet, 310);
                menuItem = new OleMenuCommand(Exec_icmdRemoveRelatedArtifacts, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(QueryStatus_icmdRemoveRelatedArtifacts);
                mcs.AddCommand(menuItem);

                // code analysis tools support
                CodeToolFactory.DefaultInstance.AddTool(ToolFxCop.DefaultInstance);
                // Tools are added one by one to the factory's shared default instance, in this
                // order. They are registered only when the command service exists.
                CodeToolFactory.DefaultInstance.AddTool(DummyErrorTool.DefaultInstance);
                CodeToolFactory.DefaultInstance.AddTool(ToolGeneric.DefaultInstance);
                CodeToolFactory.DefaultInstance.AddTool(ToolMSTest.DefaultInstance);
                CodeToolFactory.DefaultInstance.AddTool(ToolNUnit.DefaultInstance);
            }

            // Register the Jazz SCM source control plugin
            IVsRegisterScciProvider scciProviderRegistrar = (IVsRegisterScciProvider)GetService(typeof(IVsRegisterScciProvider));

            // Registers this package's provider GUID with the shell's source control registrar;
            // this step runs whether or not commands were bound.
            Guid guid = GuidList.guidSccProvider;
            scciProviderRegistrar.RegisterSourceControlProvider(guid);

            // The daemon is started before the DaemonNotLoggedIn subscription on the next line is
            // made.
            StartDaemon();
            // Subscribing on the static mediator's default instance gives that singleton a
            // reference to this package through the handler delegate.
            CoreEventsMediator.DefaultInstance.DaemonNotLoggedIn += new EventHandler<EventArgs>(OnDaemonNotLoggedIn);

            // Same pattern as above: the filesystem mediator singleton now calls OnTrackWorkspace
            // on this package.
            FilesystemEventMediator.DefaultInstance.TrackWorkspace += this.OnTrackWorkspace;

            // Set the external compare option
            OpenCompareEditor.Options = GetExternalCompareOptions();

            // Set the scm options
            ScmClient.DefaultInstance.ScmOptions = GetSccProviderOptions();
            // Each option set is read through the package and assigned to the shared ScmClient
            // default instance, so all users of that singleton see these values from here on.
            ScmClient.DefaultInstance.HistoryOptions = GetHistoryOptions();
            // Assigned after the daemon start and event subscriptions above, so anything that
            // reads ScmClient options before this point sees whatever those properties held
            // earlier.
            ScmClient.DefaultInstance.VersionIdentifierOptions = GetVersionIdentifierOptions();
            // The last option assignment; package extender initialization follows once every
            // option set is in place.
            ScmClient.DefaultInstance.AutoLockOptions = GetAutoLockOptions();

            // Initialize package extender
            InitializeExtender();

        }
    }
}
