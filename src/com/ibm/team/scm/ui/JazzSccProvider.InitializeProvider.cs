/*
 * Installs the Visual Studio versions of the shared client providers and then registers this
 * package's services, context menus, URL handlers, favorites resolvers and feed listeners. All of
 * this works through static environment slots and process-wide registries, so the settings last
 * beyond this call and every other client component sees them. The provider slots are filled
 * first, so anything later in the method that reads those slots finds the Visual Studio versions.
 * After that, the package registers itself, and menu contributions are added to the registry one
 * wrapper type at a time.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using com.ibm.team.RTC.NET.diagnostic;
using EnvDTE;
using com.ibm.team.feeds;
using com.ibm.team.feeds.notifications;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.notifications;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using com.ibm.team.scm.ui.feeds;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.ui.teamartifact;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.filemenu.menucontributions;
using com.ibm.team.scm.ui.menucontributions;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.filesystem.changeset.ui.menucontribution;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.filesystem.changesummary.ui.menucontribution;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.ui.teamartifact.component;
using com.ibm.team.scm.client;
using com.ibm.team.process.ui.teamadvisor.events;

namespace com.ibm.team.scm.ui
{
    public sealed partial class JazzSccProvider : Package,  
        IHistoryViewPackage,
        IChangeSetExplorerViewProvider,
        SChangeSetExplorerViewProvider,		
        IJazzScmSearchProvider,
        ISearchViewProvider,
        IScmFunctions,
        IVsPersistSolutionProps,
        IVsPersistSolutionOpts,
        IVsPackageDynamicToolOwner,
        IFeedsListener,
        ISandboxToolWindowProvider,
        SSandboxToolWindowProvider,
        IVsShellPropertyEvents,
        IRepositoryFileBrowserToolWindowProvider,
        SRepositoryFileBrowserToolWindowProvider,
        IDocumentOpenServiceProvider,
        SDocumentOpenServiceProvider,
        IRepositoryFileBrowserView,
        IPendingChangesViewProvider,
        IChangeSummaryViewProvider,
        SChangeSummaryToolWindowProvider,
        IPortEditorViewProvider,
        IGraphicalBaselineViewProvider,
        IScriptingMediatorProvider
    {
        /// <summary>
        /// Sets up the shared client state for this package. The provider slots are guarded by type
        /// checks, but the menu, listener and event registrations below are unconditional and run
        /// again on every call.
        /// </summary>
        void InitializeProvider()
        {
            // The same guard is used for each provider slot below. A pattern test with is returns
            // false for null, so an empty slot is filled. A slot holding some other provider type
            // is replaced. A slot that already holds the Visual Studio type, or a subclass of it,
            // is kept as it is.
            if (!(ClientUIEnvironment.CurrentClientUIProvider is VisualStudioClientUIProvider))
            {
                ClientUIEnvironment.CurrentClientUIProvider =
                    new VisualStudioClientUIProvider();
            }

            if (!(ClientEnvironment.CurrentLanguageProvider is VisualStudioLanguageProvider))
            {
                ClientEnvironment.CurrentLanguageProvider =
                    new VisualStudioLanguageProvider();
            }

            // The fully qualified filesystem.ui.commands name picks the Visual Studio pending
            // changes commands type from that namespace.
            if (!(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider
                is filesystem.ui.commands.VisualStudioPendingChangesCommandsProvider))
            {
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider =
                    new filesystem.ui.commands.VisualStudioPendingChangesCommandsProvider();
            }

            if (!(ScmClientUIEnvironment.CurrentClientLoadHelper
                is VisualStudioScmClientLoadHelper))
            {
                ScmClientUIEnvironment.CurrentClientLoadHelper =
                    new VisualStudioScmClientLoadHelper();
            }

            if (!(ScmClientUIEnvironment.CurrentFileOpenUtility
                is VisualStudioFileOpenUtility))
            {
                // This slot is the only one in this group whose provider is built with the package
                // itself, passed as this.
                ScmClientUIEnvironment.CurrentFileOpenUtility =
                    new VisualStudioFileOpenUtility(this);
            }

            if (!(FilesystemClientUIEnvironment.CurrentSandboxHelper
                is VisualStudioSandboxHelper))
            {
                FilesystemClientUIEnvironment.CurrentSandboxHelper =
                    new VisualStudioSandboxHelper();
            }

            // The type is qualified with filesystem.ui.handlers, the same namespace whose
            // AdviseActionsEventHandler is started near the end of this method.
            if (!(FilesystemClientUIEnvironment.CurrentDeliverContext
                is filesystem.ui.handlers.VisualStudioDeliverContext))
            {
                FilesystemClientUIEnvironment.CurrentDeliverContext =
                    new filesystem.ui.handlers.VisualStudioDeliverContext();
            }

            if (!(FilesystemClientEnvironment.CurrentScmPreferences
                is VisualStudioScmPreferences))
            {
                FilesystemClientEnvironment.CurrentScmPreferences =
                    new VisualStudioScmPreferences();
            }

            // Unlike the guarded slots above, these four view and mediator slots are assigned
            // without a check. Whatever they held before is overwritten, and they point to this
            // package.
            FilesystemClientUIEnvironment.CurrentPendingChangesViewProvider = this;
            FilesystemClientUIEnvironment.PortEditorViewProvider = this;
            ScmClientUIEnvironment.GraphicalBaselineViewProvider = this;
            ScmClientUIEnvironment.ScriptingMediatorProvider = this;

            // The instance is only stored in a local. The effect of this step is evaluating
            // PortsDataCache.Instance at this point, after the environment providers above are in
            // place.
            PortsDataCache portsDataCache = 
                PortsDataCache.Instance;

            // This uses the same type-guarded replacement as the earlier slots, here for the feeds
            // and notifications environment.
            if (!(FeedsAndNotificationsEnvironment.CurrentNotificationsManager
                is VisualStudioNotificationsManager))
            {
                FeedsAndNotificationsEnvironment.CurrentNotificationsManager =
                    new VisualStudioNotificationsManager();
            }

            // As with the ports cache, the workspace tracker and sandbox information cache default
            // instances are read here and kept only in locals.
            WorkspaceTracker wst = WorkspaceTracker.DefaultInstance;

            SandboxInformatonCache sic =
                SandboxInformatonCache.DefaultInstance;

            // The log path instance is read before its event listener is registered.
            ContributeLogPaths lineLogData = ContributeLogPaths.Instance;
            // Listener registration is wrapped in a catch-all. A failure is traced at error level,
            // with the exception text appended, and the rest of initialization still runs.
            try
            {
                ContributeLogPaths.registerEventListener();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, 
                    "Unable to register the event listener " + ex);
            }
            // The runtime version is formatted with the current culture and written as an
            // informational trace.
            RTCTrace.Msg(TraceLevel.Info, String.Format(
                CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ",
                Environment.Version));
            // These two are kept in the class fields taContributions and
            // sandboxExternalChangesListener. The locals nearby go out of scope when the method
            // returns.
            taContributions = new ScmTeamArtifactsContributions();

            sandboxExternalChangesListener = new SandboxExternalChangesListenerHandle();

            // The change set request listener is built with this package and is held only in this
            // local.
            OpenChangeSetRequestListener handler =
                new OpenChangeSetRequestListener(this);

                // When mock is true, none of the six service types below is proffered, but the
                // menu and listener registrations that follow still run.
                if (mock == false)
                {
                // The package is used as its own IServiceContainer. Each type gets a
                // ServiceCreatorCallback to CreateService, so the service object is built on first
                // request rather than here. Passing true for promote also proffers the service to
                // the parent container, which makes it reachable outside this package.
                IServiceContainer serviceContainer = this;
                    serviceContainer.AddService(typeof(SSccInteractionService),
                        new ServiceCreatorCallback(this.CreateService), true);
                    serviceContainer.AddService(typeof(SSandboxToolWindowProvider),
                        new ServiceCreatorCallback(this.CreateService), true);
                    serviceContainer.AddService(typeof(SDocumentOpenServiceProvider),
                        new ServiceCreatorCallback(this.CreateService), true);
                    serviceContainer.AddService(
                        typeof(SRepositoryFileBrowserToolWindowProvider),
                        new ServiceCreatorCallback(this.CreateService), true);
                    serviceContainer.AddService(typeof(SChangeSummaryToolWindowProvider),
                        new ServiceCreatorCallback(this.CreateService), true);
                    serviceContainer.AddService(typeof(SChangeSetExplorerViewProvider),
                        new ServiceCreatorCallback(this.CreateService), true);
                }

                // Contributions are keyed by wrapper type, and several can be added for one type.
                // For example, WorkspaceWrapper receives the common, stream and workspace menus
                // below, plus later New, Load, Unload, Replace in flow target, Show and Compare
                // entries.
                MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new CommonWorkspaceContextMenu());
                registry.AddContextMenuContribution(typeof(ComponentWrapper), 
                    new CommonComponentContextMenu());
                registry.AddContextMenuContribution(typeof(SnapshotWrapper), 
                    new CommonSnapshotContextMenu());

                // This adds a second ComponentWrapper menu from the teamartifact.component
                // namespace, alongside the common component menu registered just above.
                registry.AddContextMenuContribution(typeof(ComponentWrapper), 
                    new teamartifact.component.ComponentContextMenu());

                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new teamartifact.stream.StreamContextMenu());

                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new teamartifact.workspace.WorkspaceContextMenu());

                // Sandbox items get both open remote and open local entries. Symbolic links,
                // registered just below, get only the local open entry.
                registry.AddContextMenuContribution(typeof(SandboxItemWrapper),
                    new FileItemOpenRemoteMenuContribution());
                
                registry.AddContextMenuContribution(typeof(SandboxItemWrapper),
                    new FileItemOpenLocalMenuContribution());
                
                registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper),
                    new FileItemOpenLocalMenuContribution());

                // The ignore and unignore entries are registered on ResourceWrapper, not on each
                // file or folder wrapper.
                registry.AddContextMenuContribution(typeof(ResourceWrapper),
                    new IgnoreMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ResourceWrapper),
                    new UnIgnoreMenuContribution());
                
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new FileItemOpenRemoteMenuContribution());                
                
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new FileItemOpenLocalMenuContribution());

                // BaselineWrapper gets properties here and a compare entry further down.
                registry.AddContextMenuContribution(typeof(BaselineWrapper),
                    new BaselinePropertiesMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new LockComponentMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new UnlockComponentMenuContribution());
                
                // The component hierarchy manager is created just before the workspace New menu
                // contribution is registered.
                ComponentHierarchyManager.CreateInstance();
                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new menucontributions.NewMenuContribution(this));

                // The same LoadMenuContribution type is registered for components further down,
                // each registration with its own instance.
                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new com.ibm.team.filesystem.ui.menucontributions.LoadMenuContribution());

                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new com.ibm.team.filesystem.ui.menucontributions.UnloadWorkspaceMenuContribution(this));

                // ReplaceInFlowTargetMenuContribution is added for workspaces here and for
                // components below, as two separate instances.
                registry.AddContextMenuContribution(typeof(WorkspaceWrapper), 
                    new ReplaceInFlowTargetMenuContribution());

                // The promote and delete snapshot contributions receive the package, unlike the
                // common snapshot menu above.
                registry.AddContextMenuContribution(typeof(SnapshotWrapper),
                    new PromoteSnapshotsMenuContribution(this));
                
                registry.AddContextMenuContribution(typeof(SnapshotWrapper),
                    new DeleteSnapshotsMenuContribution(this));

                registry.AddContextMenuContribution(typeof(ComponentWrapper), 
                    new com.ibm.team.filesystem.ui.menucontributions.LoadMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new com.ibm.team.scm.ui.menucontributions.ShowOnComponentMenuContribution(this));

                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new com.ibm.team.filesystem.ui.menucontributions.UnloadComponentsMenuContribution(this));
                
                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new com.ibm.team.filesystem.ui.menucontributions.ComponentReplaceWithMenuContribution());

                registry.AddContextMenuContribution(typeof(ComponentWrapper), 
                    new ReplaceInFlowTargetMenuContribution());

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper), 
                    new ContentAcceptMenuContribution());

                // Only the discard contribution is given an operation context, the default
                // FilesystemOperationInVSContextManager instance.
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new DiscardChangeSetMenuContribution(FilesystemOperationInVSContextManager.DefaultInstance)); 
                
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new ReverseChangeSetMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper), 
                    new EditChangeSetCommentMenuContribution());
                
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper), 
                    new OslcChangeSetMenuContribution());

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper), 
                    new OpenRelatedChangeSetsMenuContribution(this));

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new CopyUrlTextChangeSetMenuContribution());
                
                // Locking is offered on three kinds of object: whole components above, individual
                // file items here, and existing locks below, which can be unlocked or transferred.
                registry.AddContextMenuContribution(typeof(FileItemWrapper), 
                    new LockResourcesMenuContribution());
                
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new UnlockResourcesMenuContribution());
                
                registry.AddContextMenuContribution(typeof(LockWrapper),
                    new UnlockLocksMenuContribution());

                registry.AddContextMenuContribution(typeof(LockWrapper),
                    new TransferLocksMenuContribution());

                // The resume and discard-suspended entries are registered on ChangeSetWrapper, the
                // same type as the other change set actions.
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new ResumeChangeSetMenuContribution());

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new DiscardSuspendedChangeSetMenuContribution());

                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new com.ibm.team.scm.ui.menucontributions.ShowMenuContribution(this));

                // These history entries use the historyview menucontributions namespace and are
                // given this package, for file items, sandbox items, symbolic links and change
                // sets.
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new com.ibm.team.scm.ui.historyview.menucontributions.FileHistoryMenuContribution(this));

                registry.AddContextMenuContribution(typeof(SandboxItemWrapper),
                    new com.ibm.team.scm.ui.historyview.menucontributions.SandboxItemHistoryMenuContribution(this));

                registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper),
                    new com.ibm.team.scm.ui.historyview.menucontributions.SymlinkHistoryMenuContribution(this));

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new com.ibm.team.scm.ui.historyview.menucontributions.ShowInHistoryMenuContribution(this));

                // Sandbox items get the full sandbox explorer context menu. The sandbox working
                // copy itself gets its own SandboxContextMenu.
                registry.AddContextMenuContribution(typeof(SandboxItemWrapper),
                    new SandboxExplorerContextMenu()); 

                registry.AddContextMenuContribution(typeof(SandboxWorkingCopy), 
                    new SandboxContextMenu());

                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new OpenChangeSetMenuContribution(this)); 
                  
                // The compare contribution is registered for components, workspaces, snapshots and
                // baselines, with a new instance for each type.
                registry.AddContextMenuContribution(typeof(ComponentWrapper),
                    new CompareOperationMenuContribution(this));

                registry.AddContextMenuContribution(typeof(WorkspaceWrapper),
                    new CompareOperationMenuContribution(this));

                registry.AddContextMenuContribution(typeof(SnapshotWrapper),
                    new CompareOperationMenuContribution(this));

                registry.AddContextMenuContribution(typeof(BaselineWrapper), 
                    new CompareOperationMenuContribution(this));
                
                // Ports also get the open change set entry, as a separate instance from the one
                // registered for change sets.
                registry.AddContextMenuContribution(typeof(PortWrapper), 
                    new OpenChangeSetMenuContribution(this)); 

                // The ChangeSetDisplay object is constructed with this package and is not assigned
                // to anything.
                new ChangeSetDisplay(this);

                // Change summary opening is offered for both change sets and ports, matching the
                // open change set pairing above.
                registry.AddContextMenuContribution(typeof(ChangeSetWrapper),
                    new OpenChangeSummaryMenuContribution(this));

                registry.AddContextMenuContribution(typeof(PortWrapper),
                    new OpenChangeSummaryMenuContribution(this));

                // This is the first of two URL listeners registered in this method. The other is
                // the SCM URL handler registered near the end.
                OpenUrlListenerRegistry.DefaultInstance.Register(
                    new filesystem.changesummary.ChangeSummaryOpenUrlListener(this));

                // Favorites with the keys workspace and stream each get their own
                // ScmFavoritesObjectsResolver instance of the same type.
                FavoritesObjectResolverRegistry.DefaultInstance.Register(
                    "workspace",
                    new ScmFavoritesObjectsResolver());
                
                FavoritesObjectResolverRegistry.DefaultInstance.Register(
                    "stream",
                    new ScmFavoritesObjectsResolver());

                registry.AddContextMenuContribution(typeof(SnapshotWrapper), 
                    new CreateRepositoryObjectsFromSnapshotMenuContribution());
                
                // The team area and contributor search entries receive the package.
                registry.AddContextMenuContribution(typeof(TeamAreaWrapper),
                    new SearchTeamAreaStreamsMenuContribution(this));

                registry.AddContextMenuContribution(typeof(ContributorWrapper),
                    new SearchInContributorContextMenuContribution(this));

                // Load as is registered with a separate instance for each of file items, folders
                // and symbolic links.
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions.LoadAsMenuContribution(this));

                registry.AddContextMenuContribution(typeof(FolderWrapper),
                    new com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions.LoadAsMenuContribution(this));

                registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper),
                    new com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions.LoadAsMenuContribution(this)); 
                
                // The feed filter provider is created before this package registers itself with
                // the feeds listener registry. After that, notification contributions and the news
                // listener are set up.
                ScmFeedFilterProvider.CreateInstance();
                FeedsListenerRegistry.DefaultInstance.Register(this);
                NotificationContributions.Contribute();
                NewsListener.InitNewsListener();
                // Annotate is offered on both repository file items and local sandbox items, with
                // a separate instance for each.
                registry.AddContextMenuContribution(typeof(FileItemWrapper),
                    new AnnotateMenuContribution(this));

                registry.AddContextMenuContribution(typeof(SandboxItemWrapper),
                    new AnnotateMenuContribution(this));
                // The advise actions event handler begins listening here.
                filesystem.ui.handlers.AdviseActionsEventHandler.StartListening();

                // The event subscription keeps a reference from the default mediator to this
                // package. Because the method has no check before it, each call adds the same
                // handler again.
                TeamAdvisorEventMediator.DefaultInstance.DescriptionLinkClick += AdviseDescriptionLinkClick;

                OpenUrlListenerRegistry.DefaultInstance.Register(
                    new handlers.ScmUrlOpenHandler());

			// The two web link listeners are set up only by reading their DefaultInstance
			// properties. The locals are not read again before the method ends.
			filesystem.ui.handlers.web.ChangeSetMenuContributionOnWebListener changesetListerner = filesystem.ui.handlers.web.ChangeSetMenuContributionOnWebListener.DefaultInstance;
			filesystem.ui.handlers.web.PendingChangesCommandOnWebLinkListener CommandListerner = filesystem.ui.handlers.web.PendingChangesCommandOnWebLinkListener.DefaultInstance;
        }
    }
}
