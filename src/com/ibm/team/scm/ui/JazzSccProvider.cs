/*
 * Registers a Visual Studio package as the Jazz source control provider and, through its
 * attributes, adds its option pages, tool windows and services to the shell. The constructor sets
 * the static Instance and puts in the Visual Studio install-registry and preferences-store
 * providers unless they are already in place. InitializeExtender gets the DTE ObjectExtenders
 * service and builds a ResourceExtenderProvider from sccService. It registers that provider once
 * per category ID and keeps each returned cookie so DisposeExtender can unregister it later.
 * Requests for Jazz properties from the sandbox explorer reach ShowJazzProperties, which opens a
 * modal property dialog. CreateService answers service requests from this package's own container,
 * either with a new SccInteractionService or with the package itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

using EnvDTE;
using EnvDTE80;
using ExtenderObject = System.Object;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.extender;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.scm.ui.filebrowser;

using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;

namespace com.ibm.team.scm.ui {
    // The same GUID appears in ProvideAutoLoad, the options-page visibility attribute and every
    // ProvideToolWindowVisibility attribute, so loading and visibility all depend on one UI
    // context. Most linked tool windows also share one Window GUID, so they dock together.
    [ProvideLoadKey("Standard", "1.0.0.0", "ScmUI", "IBM", 1)]
    [Guid("AC8810C5-F6E7-4145-83AA-FDFFF6F5506D")]
    [@ProvideSourceControlProvider("Jazz Source Control", "#100")]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration(true, null, null, null)]
    [ProvideMenuResource(1000, 1)]
    [ProvideService(typeof(SccProviderService), ServiceName = "Jazz Source Control Provider Service")]
    [ProvideSolutionProps("JazzSourceControlProviderSolutionProperties")]
    [ProvideToolsOptionsPageVisibility("Source Control", "Jazz Source Control", "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideAutoLoad("A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]

    [ProvideOptionPageInCategory(typeof(SccProviderOptions), "Source Control", "Jazz Source Control", 107)]
    [ProvideOptionPageInCategory(typeof(ExternalCompareOptionsPage), "Source Control\\Jazz Source Control", "External Compare Tools", 111)]
    [ProvideOptionPageInCategory(typeof(SourceControlOptionPage), "Source Control\\Jazz Source Control", "ChangesOptions", 109)]
    [ProvideOptionPageInCategory(typeof(CheckinOptionsPage), "Source Control\\Jazz Source Control", "Check-in Policies", 112)]
    [ProvideOptionPageInCategory(typeof(SandboxOptionsPage), "Source Control\\Jazz Source Control", "Sandbox", 114)]
    [ProvideOptionPageInCategory(typeof(HistoryOptionsPage), "Source Control\\Jazz Source Control", "History", 115)]
    [ProvideOptionPageInCategory(typeof(VersionIdentifierOptionsPage), "Source Control\\Jazz Source Control", "Version Identifiers", 116)]
    [ProvideOptionPageInCategory(typeof(AutoLockOptionsPage), "Source Control\\Jazz Source Control", "Auto-locking", 117)]
    [ProvideToolWindow(typeof(PendingChangesToolWindow), MultiInstances=false, Style=VsDockStyle.Linked, Transient=false, Window="4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(PendingChangesToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideToolWindow(typeof(PortEditorToolWindow), MultiInstances = true, Style = VsDockStyle.MDI, Transient = true)]
    [ProvideToolWindow(typeof(JazzSearchToolWindow), MultiInstances = true, Style = VsDockStyle.Linked, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindow(typeof(HistoryViewToolWindow), MultiInstances = false, Style = VsDockStyle.Linked, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(HistoryViewToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SSandboxToolWindowProvider))]
    [ProvideToolWindow(typeof(SandboxExplorerToolWindow), MultiInstances = false, Style = VsDockStyle.Linked, Transient = true, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057")]
    [ProvideToolWindowVisibility(typeof(SandboxExplorerToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SDocumentOpenServiceProvider))]
    [ProvideToolWindow(typeof(RepositoryFileBrowserToolWindow), MultiInstances = false, Style = VsDockStyle.Linked, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(ChangeSetExplorerToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SChangeSummaryToolWindowProvider))]
    [ProvideToolWindow(typeof(ChangeSummaryViewToolWindow), Style = VsDockStyle.Linked, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(ChangeSummaryViewToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SRepositoryFileBrowserToolWindowProvider))]
    [ProvideToolWindow(typeof(ChangeSetExplorerToolWindow), Style = VsDockStyle.Linked, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(RepositoryFileBrowserToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SChangeSetExplorerViewProvider))] 
    public sealed partial class JazzSccProvider : Package, IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider, IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
    {
        
        // A unique identifier for this source control provider.
        private const string strProviderName = "Jazz Source Control Provider:{AC8810C5-F6E7-4145-83AA-FDFFF6F5506D}";

        // The string that is used as the persistence key in the .suo file for the shared properties of the 
        // solution as used by the implementation of IVsPersistSolutionProps.
        private const string strSolutionPersistanceKey = "JazzSourceControlProviderSolutionProperties";

        // The string that is used to write user related information to the .suo file of this solution
        // The user related information is read through IVsPersistSolutionOpts
        private const string strSolutionUserOptionsKey = "JazzSourceControlProvider";

        // These are property keys to be used when loading and saving shared solution properties.
        private const string strSolutionControlledProperty = "SolutionIsControlled";
        // Key names used when shared solution properties are loaded and saved.
        private const string strSolutionBindingsProperty = "SolutionBindings";

        // One cookie slot per CATID, at the same index as in providedCATIDs. The array starts all
        // zero, and zero means that no registration was made. For example, with three CATIDs, a
        // failure at index 1 leaves the array as [c0, 0, 0].
        private int[] extenderCookies = new int[ResourceExtenderProvider.providedCATIDs.Length];

        // Null until InitializeExtender succeeds. DisposeExtender checks this field before it
        // unregisters anything.
        private EnvDTE.ObjectExtenders extensionManager;
        private ResourceExtenderProvider resourceExtenderProvider;

        // Passed to the ResourceExtenderProvider when InitializeExtender runs, so the provider
        // gets whatever value this holds at that moment.
        private SccProviderService sccService;

        private bool solutionHasDirtyProps = false;

        private ScmTeamArtifactsContributions taContributions; // The work item contributions
        
        private Guid guidSolutionFolderProject = new Guid("{2150E333-8FDC-42a3-9474-1A3956D46DE8}");

        private const String OUTPUT_PATH = "OutputPath";
        private const String FULL_PATH = "FullPath";
        private const String INTERMEDIATE_PATH = "IntermediatePath";

        private string[] defaultIgnores = new String[] {
            "*.suo", "*.user", "*.ncb", "*.aps", "*.sdf", "*.opensdf"
        };

        // Event category identifiers, all under the com.ibm.team.scm.eventCategory prefix. They
        // cover deliveries, baseline deliveries, stream creation and deletion, and changes to a
        // stream's baseline sets, properties, components and locks.
        private readonly string[] categories =
        {
            "com.ibm.team.scm.eventCategory.delivery",
            "com.ibm.team.scm.eventCategory.baselineDelivery",
            "com.ibm.team.scm.eventCategory.stream.baselineset.add",
            "com.ibm.team.scm.eventCategory.stream.baselineset.remove",
            "com.ibm.team.scm.eventCategory.newStream",
            "com.ibm.team.scm.eventCategory.deleteStream",
            "com.ibm.team.scm.eventCategory.stream.propertyChange",
            "com.ibm.team.scm.eventCategory.stream.component.add",
            "com.ibm.team.scm.eventCategory.stream.component.drop",
            "com.ibm.team.scm.eventCategory.stream.component.replace",
            "com.ibm.team.scm.eventCategory.stream.lock.acquire",
            "com.ibm.team.scm.eventCategory.stream.lock.release"
        };
        private SandboxExternalChangesListenerHandle sandboxExternalChangesListener;

        // Set only by the constructor; the parameterless constructor passes false.
        private bool mock;

        private uint cookie;
        private int numJazzSearchToolWindowsCreated;
        private int numPortEditorToolWindowCreated;

        // The ObjectExtenders service must be available or this throws. Registration errors, by
        // contrast, are traced and not rethrown.
        private void InitializeExtender()
        {
            extensionManager =
                (ObjectExtenders)GetService(typeof(ObjectExtenders));
            // The exception is thrown before any event subscription or registration, so a failure
            // here leaves the extender state untouched.
            if (extensionManager == null)
            {
                throw new NullReferenceException(ScmUIResources.FAILED_EXTENDER);
            }

            resourceExtenderProvider = new ResourceExtenderProvider(sccService);

            // The Jazz properties requests raised by the sandbox explorer through the shared
            // default mediator are routed to the properties dialog.
            SandboxExplorerEventMediator.DefaultInstance.JazzProperties += new EventHandler<JazzPropertiesEventArgs>(SandboxExplorer_JazzProperties);

            // The whole loop sits in one try block. If one registration throws, the loop stops,
            // the cookies already stored are kept, the later slots stay zero, and the error is
            // only traced.
            try
            {
                for(int i = 0; i < ResourceExtenderProvider.providedCATIDs.Length; i++)
                {
                    extenderCookies[i] = RegisterExtenderProvider(ResourceExtenderProvider.providedCATIDs[i]);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, e.ToString());
            }


        }
        // Opens the dialog with refreshBrowser false, so closing it does not refresh the shell's
        // property browser.
        private void SandboxExplorer_JazzProperties(object sender, JazzPropertiesEventArgs e)
        {
            ShowJazzProperties(e.pathList, false);
        }
        // Does nothing if InitializeExtender never obtained the extension manager. Slots left at
        // zero are skipped by UnregisterExtenderProvider.
        private void DisposeExtender()
        {
            if (extensionManager != null)
            {
                // This loop variable hides the cookie field; here it is each stored extender
                // cookie.
                foreach (int cookie in extenderCookies)
                {
                    UnregisterExtenderProvider(cookie);
                }
                RTCTrace.Msg(TraceLevel.Verbose, "ResourceExtenderProvider unregistered");
            }
        }

        // Registers the shared resourceExtenderProvider for one CATID under the fixed
        // ExtenderName, with an empty localized name. It returns the cookie that the DTE gives
        // back.
        private int RegisterExtenderProvider(string CATID)
        {
             int registered = extensionManager.RegisterExtenderProvider(
                                     CATID, ResourceExtenderProvider.ExtenderName,
                                     resourceExtenderProvider, String.Empty);
            // The cookie is logged in hexadecimal; for example, a cookie of 26 is written as
            // "0x1A".
            RTCTrace.Msg(TraceLevel.Verbose, String.Format("ResourceExtenderProvider registered 0x{0:X}", registered));
            return registered;
        }

        private void UnregisterExtenderProvider(int cookie)
        {
            // A zero cookie marks a slot that was never registered, so it is skipped.
            if (cookie != 0)
            {
                extensionManager.UnregisterExtenderProvider(cookie);
            }
        }

        /// <summary>
        /// refreshBrowser is true when this dialog is opened from the repository browser, in that case when this dialog is closed,
        /// properties column in the repository browser should be refreshed
        /// </summary>
        private void ShowJazzProperties(IList<String> pathList, bool refreshBrowser)
        {
            // An untyped list is filled with one extender per path, in the same order as pathList.
            // An empty pathList yields a dialog with no extenders.
            ArrayList extenders = new ArrayList();          

            foreach (string path in pathList)
            {
                // Each extender is requested in in-place edit mode.
                extenders.Add(resourceExtenderProvider.GetExtender(path, true, PROPERTIES_EDIT_MODE.IN_PLACE));
            }

            PropertyBrowserDialog propertyDialog = new PropertyBrowserDialog(null, null, extenders);
            // The Closed handler is attached only when the caller asks for a browser refresh, but
            // RefreshRequested is always wired.
            if (refreshBrowser)
            {
                propertyDialog.Closed += propertyDialog_Closed;
            }
            propertyDialog.RefreshRequested += dialog_PropertiesRefreshed;
            // Blocks until the dialog is dismissed.
            WPFUtil.ShowModalDialog(propertyDialog);
        }

        // Each extender that the dialog reports is marked dirty, so its values are treated as
        // stale.
        void dialog_PropertiesRefreshed(object sender, RefreshPropertiesArgs e)
        {
            foreach (ResourceExtender resourceExtender in e.ResourceExtenders)
            {
                resourceExtender.MarkDirty();
            }
        }
        private void propertyDialog_Closed(object sender, EventArgs e)
        {
            IVsUIShell uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            if (uiShell != null)
            {
                // -1 is DISPID_UNKNOWN, which asks the shell to refresh every property rather than
                // a single one.
                uiShell.RefreshPropertyBrowser(-1);
            }
        }

		// The shell uses this constructor, which always runs with mock set to false.
		public JazzSccProvider()
            : this(false)
        {
        }

        // Holds the most recently constructed package, because each constructor call overwrites
        // it.
        public static JazzSccProvider Instance;

		public JazzSccProvider(bool mock)
            : base()
		{
		    // Assigned first, before the client environment is configured.
		    Instance = this;

		    this.mock = mock;

            // The provider is replaced only when it is not already a
            // VisualStudioInstallRegistryProvider, so a second construction keeps the existing
            // instance. The preferences store below follows the same rule.
            if (!(ClientEnvironment.CurrentApplicationInstallRegistry is VisualStudioInstallRegistryProvider))
            {
                ClientEnvironment.CurrentApplicationInstallRegistry = new VisualStudioInstallRegistryProvider();
            }

            if (!(ClientEnvironment.CurrentApplicationPreferencesStore is VisualStudioApplicationPreferencesStore))
            {
                ClientEnvironment.CurrentApplicationPreferencesStore = new VisualStudioApplicationPreferencesStore();
            }
            
            // Reading the default logger here lets its file path be traced before anything else is
            // logged.
            Logger log = Logger.DefaultInstance;
            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "Logging messages to " + log.FilePath);
		    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentUICulture, "Entering constructor for: {0}", ToString()));

			
		}

        /// <summary>
        /// hook into the IServiceContainer to provided the following services
        /// </summary>
        private object CreateService(System.ComponentModel.Design.IServiceContainer container, Type serviceType)
        {
            // The container is compared by reference, so only this package's own container is
            // served.
            if (container != this)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ServicesPackage.CreateService called from an unexpected service container.");
                return null;
            }

            if (typeof(SSccInteractionService) == serviceType)
            {
                // A new SccInteractionService is built on every call that reaches this branch.
                return new SccInteractionService(this);
            }


            if (typeof(SSandboxToolWindowProvider) == serviceType)
            {
                // These provider service types are all implemented by the package itself, so each
                // one is answered with this.
                return this;
            }

            if (typeof(SDocumentOpenServiceProvider) == serviceType)
            {
                return this;
            }

            if (typeof(SRepositoryFileBrowserToolWindowProvider) == serviceType)
            {
                return this;
            }

            if (typeof(SChangeSummaryToolWindowProvider) == serviceType)
            {
                return this;
            }
 
            if (typeof(SChangeSetExplorerViewProvider) == serviceType)
            {
                return this;
            } 
                       
            // Unmatched types fall through to here and get null.
            RTCTrace.Msg(TraceLevel.Warning, "ServicesPackage.CreateService called for an unknown service type.");
            return null;
        }

        #region History View Stuff
        // The counter starts at zero, and the history window reference stays null until one is
        // assigned.
        private int historyToolWindowsCount = 0;
        private HistoryViewToolWindow historyViewToolWindow;
        #endregion

        #region Sandbox View Stuff
        private SandboxExplorerToolWindow sandboxToolwindow;
        #endregion

        #region Repository Browser Stuff
        private int repositoryBrowserToolWindowsCount = 0;
        #endregion

        #region ChangeSet Explorer View Stuf
        private ChangeSetExplorerToolWindow csToolWindow;
        #endregion

        #region ChangeSummaryViewToolWindow
        // Null until a change summary tool window is assigned.
        private ChangeSummaryViewToolWindow m_csvToolWindow = null;
        #endregion
    }
}
