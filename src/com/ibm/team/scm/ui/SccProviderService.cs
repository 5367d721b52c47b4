/*
 * Connects the Visual Studio source-control, solution, project-document and running-document-table
 * callbacks to a sandbox-based file system client and its sync cache. The constructor subscribes
 * to the IDE event sources and to sync-cache events, and installs a SyncCache_VS as the current
 * cache. Status changes arrive on background threads and are marshalled to the captured UI
 * dispatcher, where they become glyph, tooltip and project-icon updates. Solution and project
 * registration fills the controlledProjects set, and most callbacks read that set before touching
 * the file system client. Share and disconnect run as progress operations whose completion
 * handlers bind or unbind projects and raise folder events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.client;
using com.ibm.team.repository.common.events;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.sync;
using System.Linq;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.images;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui {
    [GuidAttribute("A69D9113-A241-4239-9261-C3923CB03B97")]
    public class SccProviderService : IVsSccProvider, IVsSccManager2, IVsSccManagerTooltip,
       IVsSolutionEvents2, IVsSolutionEvents, IVsQueryEditQuerySave2, IVsTrackProjectDocumentsEvents2, IDisposable, IVsSccGlyphs, IVsRunningDocTableEvents, IVsSccControlNewSolution {

        /// <summary>
        /// Set only by SetActive and SetInactive. When false, AnyItemsUnderSourceControl reports
        /// nothing, and the add, remove, rename and save callbacks skip every refresh.
        /// </summary>
        private bool active = false;
        private JazzSccProvider sccProvider;
        /// <summary>
        /// Cookies returned by the Advise calls in the constructor. Dispose unadvises only when a
        /// cookie is non-zero, then zeroes it, so calling Dispose a second time does nothing.
        /// </summary>
        private uint vsSolutionEventsCookie = 0;
        private uint tpdTrackProjectDocumentsCookie = 0;

        /// <summary>
        /// Used as a set keyed by IVsHierarchy; the stored values are null or true and are never
        /// read. The solution itself is a member through the hierarchy returned for SVsSolution, so
        /// one entry can make AnyItemsUnderSourceControl report controlled items.
        /// </summary>
        private Hashtable controlledProjects = new Hashtable();
        /// <summary>
        /// Set of hierarchies flipped by ToggleOfflineStatus and queried by IsProjectOffline. It is
        /// emptied when the solution closes.
        /// </summary>
        private Hashtable offlineProjects = new Hashtable();
        /// <summary>
        /// Location used to register solution-folder projects added later. OnAfterOpenSolution
        /// copies it from loadingControlledSolutionLocation, and OnAfterCloseSolution resets it to
        /// empty.
        /// </summary>
        private string solutionLocation;
        /// <summary>
        /// Filled through the LoadingControlledSolutionLocation setter before a solution finishes
        /// opening. A non-empty value makes OnAfterOpenSolution register the solution and its
        /// folders. It is cleared after open, after merge and after close, so it applies to one
        /// open only.
        /// </summary>
        private string loadingControlledSolutionLocation = string.Empty;

        /// <summary>
        /// Written by ShareDisconnectUtility.Share on the worker inside RunShareOperation and read
        /// afterwards in DoneShareOperation to pick which workspace views to refresh.
        /// </summary>
        private bool newWorkspaceCreated = false;
        private bool newComponentCreated = false;
        private WorkspaceWorkingCopy shareToNewComponentWorkspace = null;

        /// <summary>
        /// Offset that Visual Studio supplies for the custom glyph strip. It stays 0 until
        /// GetCustomGlyphList runs, and GetSccGlyph adds a CustomSccGlyphs value to it.
        /// </summary>
        private uint customSccGlyphBaseIndex = 0;
        private ImageList customSccGlyphsImageList = null;

        private uint vsRunningDocTableEventsCookie = 0;

        /// <summary>
        /// Dispatcher of the thread that built the service. Every cross-thread callback posts
        /// through it, and Dispose nulls it so that late sync-status events are dropped.
        /// </summary>
        private Dispatcher sccProviderServiceDispatcher;

        /// <summary>
        /// True only between OnBeforeCloseSolution and the end of OnAfterCloseSolution, and exposed
        /// through IsSolutionClosing.
        /// </summary>
        private bool isSolutionClosing = false;

        /// <summary>
        /// Kept in fields so the DTE command-event objects stay referenced for as long as the
        /// service lives. Handlers attached to an unreferenced event object can be collected and
        /// stop firing.
        /// </summary>
        private EnvDTE.CommandEvents reloadProjectEvent;
        private EnvDTE.CommandEvents addNewProjectEvent;
        private EnvDTE.CommandEvents addExistingProjectEvent;
        /// <summary>
        /// Set just before the reload-project command runs and cleared by the add-new and
        /// add-existing project commands. OnAfterOpenProject skips automatic sharing while it is
        /// set, so a reloaded project is not offered for sharing again.
        /// </summary>
        private bool bReloading;

        /// <summary>
        /// Raised at the end of OnAfterCloseSolution, after all per-solution state has been reset.
        /// </summary>
        public event EventHandler AfterCloseSolution;

        /// <summary>
        /// Must be constructed on the UI thread, because Dispatcher.CurrentDispatcher is captured
        /// here and used later to marshal every background event. The three Advise calls register
        /// this object for solution, project-document and running-document-table callbacks.
        /// </summary>
        public SccProviderService(JazzSccProvider sccProvider) {
            this.sccProvider = sccProvider;
            this.sccProviderServiceDispatcher = Dispatcher.CurrentDispatcher;

            IVsSolution solution = (IVsSolution)this.sccProvider.GetService(typeof(SVsSolution));
            solution.AdviseSolutionEvents(this, out this.vsSolutionEventsCookie);

            IVsTrackProjectDocuments2 tpd = (IVsTrackProjectDocuments2)this.sccProvider.GetService(typeof(SVsTrackProjectDocuments));
            tpd.AdviseTrackProjectDocumentsEvents(this, out this.tpdTrackProjectDocumentsCookie);

            IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)this.sccProvider.GetService(typeof(SVsRunningDocumentTable));
            rdt.AdviseRunningDocTableEvents(this, out this.vsRunningDocTableEventsCookie);

            FSServiceInterfaceManager.DefaultInstance.CopyFileAreaConnected += FSServiceInterfaceManager_CopyFileAreaAdded;

            SyncEventsMediator.DefaultInstance.SyncStatusEvent += OnSyncStatusEventHandler;

            // Installs the Visual Studio flavour of the sync cache as the shared current cache,
            // with the provider as its function source. RegisterSccProject and
            // AddProjectsToSourceControl later cast CurrentSyncCache back to SyncCache_VS.
            SyncCache_VS cache = new SyncCache_VS();
            cache.ScmFunctions = sccProvider;
            SyncCache.Instance.CurrentSyncCache = cache;

            // Both events carry SandboxCorruptionEventArgs. The handlers only forward the sandbox
            // to RepairUtil on the UI thread.
            SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent += SyncCache_SandboxCorruptionEvent;
            SyncEventsMediator.DefaultInstance.SandboxMigrationEvent += SyncCache_SandboxMigrationEvent;
        }

        /// <summary>
        /// Runs when a copy file area connects, possibly off the UI thread. The provider options
        /// are read on the dispatcher at Background priority. The Completed handler then applies
        /// them, and it runs only after the read delegate has finished, so maxThreads and
        /// autoCheckin already hold the option values.
        /// </summary>
        private void FSServiceInterfaceManager_CopyFileAreaAdded(object sender, CfaEventArgs e, IProgressMonitor monitor) {
            bool autoCheckin = false;
            int maxThreads = 0;
            DispatcherOperation op = this.sccProviderServiceDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new ThreadStart(
                delegate {
                    ISccProviderOptions sccProviderOptions = this.sccProvider.GetSccProviderOptions();
                    maxThreads = sccProviderOptions.MaximumThreads;
                    ICheckinOptions checkinOptions = this.sccProvider.GetCheckinOptions();
                    autoCheckin = checkinOptions.AutoCheckin;
                }));
            // Failures while applying the settings are traced as warnings and never reach the
            // caller, so a copy file area can stay at its default thread count and check-in
            // policy.
            op.Completed += delegate(object dispsender, EventArgs dispe) {
                try {
                    FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
                    // A MaximumThreads of 0 leaves the client's thread setting unchanged. Only a
                    // non-zero value is pushed; for example, 4 sets four threads for this copy
                    // file area.
                    if (maxThreads != 0) {
                        filesystemClient.SetMaximumThreads(e.CopyFileArea, maxThreads, null);
                    }
                    filesystemClient.SetCheckinPolicy(e.CopyFileArea, autoCheckin, null);
                } catch (Exception err) {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, err.ToString());
                }
            };
        }

        /// <summary>
        /// Posted at Normal priority so that RepairUtil, which may show UI, runs on the dispatcher
        /// thread and not on the thread that raised the event.
        /// </summary>
        private void SyncCache_SandboxCorruptionEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e) {
            sccProviderServiceDispatcher.BeginInvoke(
                      DispatcherPriority.Normal,
                      new ThreadStart(
                          delegate {
                              RepairUtil.RepairRequired(e.Sandbox);
                          }));
        }

        /// <summary>
        /// Same marshalling as the corruption handler, but the sandbox is handed to the migration
        /// path.
        /// </summary>
        private void SyncCache_SandboxMigrationEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e) {
            sccProviderServiceDispatcher.BeginInvoke(
                      DispatcherPriority.Normal,
                      new ThreadStart(
                          delegate {
                              RepairUtil.MigrateRequired(e.Sandbox);
                          }));
        }

        #region IDispose

        /// <summary>
        /// Releases the three IDE subscriptions made in the constructor. The copy-file-area and
        /// sync-mediator subscriptions are left in place.
        /// </summary>
        public void Dispose() {
            if ((this.vsSolutionEventsCookie != 0)) {
                IVsSolution solution = (IVsSolution)this.sccProvider.GetService(typeof(SVsSolution));
                solution.UnadviseSolutionEvents(this.vsSolutionEventsCookie);
                this.vsSolutionEventsCookie = 0;
            }

            if ((this.tpdTrackProjectDocumentsCookie != 0)) {
                IVsTrackProjectDocuments2 tpd = (IVsTrackProjectDocuments2)this.sccProvider.GetService(typeof(SVsTrackProjectDocuments));
                tpd.UnadviseTrackProjectDocumentsEvents(this.tpdTrackProjectDocumentsCookie);
                this.tpdTrackProjectDocumentsCookie = 0;
            }

            if ((vsRunningDocTableEventsCookie != 0)) {
                IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)this.sccProvider.GetService(typeof(SVsRunningDocumentTable));
                rdt.UnadviseRunningDocTableEvents(vsRunningDocTableEventsCookie);
                vsRunningDocTableEventsCookie = 0;
            }

            // With the dispatcher null, OnSyncStatusEventHandler sees no dispatcher and posts
            // nothing further.
            sccProviderServiceDispatcher = null;
        }

        #endregion

        #region IVsSccManager2

        /// <summary>
        /// Called by Visual Studio when this provider becomes the active one. It notifies the
        /// provider and announces the "SCM" domain to DomainUpdateEventMediator listeners.
        /// </summary>
        public int SetActive() {
            RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Provider set active"));

            this.active = true;

            this.sccProvider.OnActiveStateChange();

            DomainUpdateEventMediator updateMediator = DomainUpdateEventMediator.DefaultInstance;
            updateMediator.RaiseDomainAdded("SCM");

            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Reverses SetActive, hides every tool window, and then detaches the current copy file
        /// area in the background with progress shown in the status bar.
        /// </summary>
        public int SetInactive() {
            RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Provider set inactive"));

            this.active = false;

            this.sccProvider.OnActiveStateChange();

            DomainUpdateEventMediator updateMediator = DomainUpdateEventMediator.DefaultInstance;
            updateMediator.RaiseDomainRemoved("SCM");

            sccProvider.HideAllToolWindows();

            // The runner is not marked blocking, so SetInactive returns S_OK before
            // UnsetCurrentCopyFileArea finishes. Any error is only traced in the completion
            // delegate.
            IProgressViewer viewer = new VsStatusbarProgressViewer(sccProviderServiceDispatcher, ScmUIResources.STOPPING_DAEMON);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
            runner.Run(new OperationRunner<object, object>.RunWithProgress(delegate(object nullObject, IProgressMonitor monitor) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.STOPPING_DAEMON, 10);
                    SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 10));
                    return null;
                } finally {
                    monitor.Done();
                }
            })
             , null, delegate(object nullObject, object result, bool isCancelled, Exception error) {
                 if (error != null) {
                     RTCTrace.Exception(error);
                 }
             });


            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Returns 1 only when the provider is active and at least one hierarchy, the solution
        /// included, is in controlledProjects. For example, an active provider with a controlled
        /// solution and no projects still returns 1.
        /// </summary>
        public int AnyItemsUnderSourceControl(out int pfResult) {
            if (!active) {
                pfResult = 0;
            } else {
                if (controlledProjects.Count == 0)
                    pfResult = 0;
                else
                    pfResult = 1;
            }
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Browsing for a project is not provided. The outputs are set to null and 0 before
        /// E_NOTIMPL so that the out parameters are always assigned.
        /// </summary>
        public int BrowseForProject(out string pbstrDirectory, out int pfOK) {
            pbstrDirectory = null;
            pfOK = 0;
            return ScmConstants.E_NOTIMPL;
        }

        public int CancelAfterBrowseForProject() {
            return ScmConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Always reports the provider as installed.
        /// </summary>
        public int IsInstalled(out int pbInstalled) {
            pbInstalled = 1;
            return ScmConstants.S_OK;
        }

        #endregion

        #region ILightweightSccGlyphs Members

        /// <summary>
        /// This implementation refreshes glyphs for both file and solution items based on the list returned by SyncEventsMediator.SyncStatusEvent.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        public void OnSyncStatusEventHandler(object o, SyncEventsMediator.SyncStatusEventArgs e) {
            // The field is copied to a local so that Dispose, which nulls the field, cannot make
            // it null between the check and the BeginInvoke call.
            Dispatcher dispatcher = sccProviderServiceDispatcher;
            if (dispatcher != null) {
                // Calling VS inside a background dispatcher priority solves the problem where executing this method seems to block UI interactions.
                dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.SyncStatusHandler(OnSyncStatusEventHandlerMain), o, new object[] { e });
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread and refreshes glyphs in two passes. Projects listed in
        /// pscp2Projects are fully refreshed together with the solution root icon. Each path in
        /// resourcePaths is then mapped through its SyncInfo_VS to the solution node and to every
        /// project item that holds it. Single-element arrays are reused for every GetSccGlyph call.
        /// </summary>
        public void OnSyncStatusEventHandlerMain(object o, SyncEventsMediator.SyncStatusEventArgs e) {
            string[] rgpszFullPaths = new string[1];
            VsStateIcon[] rgsiGlyphs = new VsStateIcon[1];
            uint[] rgdwSccStatus = new uint[1];

            IVsHierarchy solutionHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));

            if (e.pscp2Projects != null) { // refresh full project by sending glyph changed event with no stats
                rgpszFullPaths[0] = sccProvider.GetSolutionFileName();
                if (!string.IsNullOrEmpty(rgpszFullPaths[0])) {
                    SyncCache.Instance.GetSyncStatus(rgpszFullPaths[0]); // force creation of empty stale status; GetSccGlyph needs a non-null status
                    GetSccGlyph(1, rgpszFullPaths, rgsiGlyphs, rgdwSccStatus);
                    solutionHier.SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_StateIconIndex, rgsiGlyphs[0]);
                }
                // Each entry is cast with as to IVsSccProject2, and the call then reloads every
                // item glyph of that project.
                foreach (object solnItem in e.pscp2Projects) {
                    IVsSccProject2 pscp2Project = solnItem as IVsSccProject2;
                    SyncCache.LOG("SccProviderService.OnSyncStatusEventHandlerMain - refresh full project " + pscp2Project, TRACING.INFO);
                    pscp2Project.SccGlyphChanged(0, null, null, null);
                }
            }

            // Null paths are skipped. A path whose cached status is not a SyncInfo_VS gets no
            // update at all, because only that type carries the solution flag and the project item
            // list.
            if (e.resourcePaths != null) {
                SyncCache cache = SyncCache.Instance;
                uint[] itemid = new uint[1];
                foreach (string resource in e.resourcePaths) {
                    if (resource == null)
                        continue;
                    SyncInfo syncInfo = cache.GetSyncStatus(resource);

                    SyncInfo_VS syncInfoVS = syncInfo as SyncInfo_VS;
                    if (syncInfoVS != null) {
                        // A path flagged as the solution sets the icon of the solution root node
                        // in Solution Explorer.
                        if (syncInfoVS.Solution) {
                            rgpszFullPaths[0] = resource;
                            GetSccGlyph(1, rgpszFullPaths, rgsiGlyphs, rgdwSccStatus);
                            solutionHier.SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_StateIconIndex, rgsiGlyphs[0]);
                        }
                        // One file can be an item of several projects, so the glyph is pushed once
                        // per (hierarchy, itemid) pair. For example, a file linked into two
                        // projects produces two SccGlyphChanged calls.
                        if (syncInfoVS.vsProjectInfo != null) {
                            for (int i = 0; i < syncInfoVS.vsProjectInfo.Count; i++) {
                                rgpszFullPaths[0] = resource;
                                GetSccGlyph(1, rgpszFullPaths, rgsiGlyphs, rgdwSccStatus);
                                itemid[0] = syncInfoVS.vsProjectInfo[i].itemid;
                                IVsSccProject2 project = syncInfoVS.vsProjectInfo[i].pHier as IVsSccProject2;
                                if (project != null) {
                                    project.SccGlyphChanged(1, itemid, rgsiGlyphs, rgdwSccStatus);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first entry of each array is read or written, whatever cFiles says. Status
        /// comes from the sync cache, so rgpszFullPaths[0] must already have a status there;
        /// OnSyncStatusEventHandlerMain primes the solution path for this reason. rgdwSccStatus may
        /// be null, and the status is then skipped.
        /// </summary>
        public int GetSccGlyph(
            [In] int cFiles,
            [In] String[] rgpszFullPaths,
            [Out] VsStateIcon[] rgsiGlyphs,
            [Out] uint[] rgdwSccStatus) {

            SyncInfo info = SyncCache.Instance.GetSyncStatus(rgpszFullPaths[0]);

            // The first matching flag wins: not shared, locked, ignored, conflict, unresolved,
            // outgoing, incoming, then loaded. For example, a shared file that is both outgoing
            // and incoming shows the outgoing glyph.
            if (!info.Shared) {
                rgsiGlyphs[0] = VsStateIcon.STATEICON_BLANK;
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_NOTCONTROLLED;
            } else if (info.Locked) {
                rgsiGlyphs[0] = VsStateIcon.STATEICON_CHECKEDIN;
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else if (info.Ignored) {
                rgsiGlyphs[0] = VsStateIcon.STATEICON_EXCLUDEDFROMSCC;
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else if (info.Conflict) {
                // Custom glyphs are indexes into the strip from GetCustomGlyphList, offset by the
                // base that Visual Studio supplied. With a base of 20, Conflict (3) becomes state
                // icon 23.
                rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + ((uint)CustomSccGlyphs.Conflict));
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else if (info.Unresolved) {
                rgsiGlyphs[0] = VsStateIcon.STATEICON_EDITABLE;
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else if (info.Outgoing) {
                rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + ((uint)CustomSccGlyphs.Outgoing));
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else if (info.Incoming) {
                rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + ((uint)CustomSccGlyphs.Incoming));
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            } else {
                rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + ((uint)CustomSccGlyphs.Loaded));
                if (rgdwSccStatus != null) rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
            }
            return ScmConstants.S_OK;
        }
        #endregion

        #region IVsSccProvider

        /// <summary>
        /// Maps a bare status value to a standard icon. Only checked-out and controlled have icons;
        /// any other value, combined bits included, gives a blank icon.
        /// </summary>
        public int GetSccGlyphFromStatus(
            [In] uint dwSccStatus,
            [Out] VsStateIcon[] psiGlyph) {

            switch ((__SccStatus)dwSccStatus) {
                case __SccStatus.SCC_STATUS_CHECKEDOUT:
                    psiGlyph[0] = VsStateIcon.STATEICON_CHECKEDOUT;
                    break;

                case __SccStatus.SCC_STATUS_CONTROLLED:
                    psiGlyph[0] = VsStateIcon.STATEICON_CHECKEDIN;
                    break;

                default:
                    psiGlyph[0] = VsStateIcon.STATEICON_BLANK;
                    break;
            }
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Visual Studio calls this for the solution (null project) and for each project that
        /// stores binding data for this provider. A null pscp2Project registers the solution from
        /// its directory. Otherwise the project file's location is used. Either path makes the
        /// matching copy file area current, adds the hierarchy to controlledProjects and records
        /// the registration in the SyncCache_VS.
        /// </summary>
        public int RegisterSccProject(
            [In] IVsSccProject2 pscp2Project,
            [In] String pszSccProjectName,
            [In] String pszSccAuxPath,
            [In] String pszSccLocalPath,
            [In] String pszProvider) {

            string providerGuidString = "Jazz Source Control Provider:{B0BAC05D-2000-41D1-A6C3-704E6C1A3DE2}";
            // The provider name must equal the provider's ProviderName or the fixed string above.
            // Any other provider gets E_FAIL and nothing is registered.
            if (pszProvider.CompareTo(sccProvider.ProviderName) != 0 &&
                pszProvider.CompareTo(providerGuidString) != 0) {
                return VSConstants.E_FAIL;
            }

            SyncCache cache = SyncCache.Instance;
            SyncCache_VS cacheVS = cache.CurrentSyncCache as SyncCache_VS;

            // For the solution, the sandbox is looked up from the solution directory. When no copy
            // file area holds it, AssumeSandbox returns the parent directory, and that directory
            // is not made current.
            if (pscp2Project == null) {
                string shareDir = sccProvider.GetSolutionDirectory();
                bool exists;
                string newSandbox = AssumeSandbox(shareDir, out exists);
                bool changedSandbox = cacheVS.Sandbox == null || !ResilientPath.Equals(newSandbox, cacheVS.Sandbox);
                if (exists) {
                    cache.SetCurrentCopyFileArea(newSandbox, null);
                }
                changedSandbox = exists ? changedSandbox : false;
                cacheVS.SetSolutionPathName(sccProvider.GetSolutionFileName(), changedSandbox);

                RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Solution {0} is registering with source control - {1}, {2}, {3}, {4}", sccProvider.GetSolutionFileName(), pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider));
                IVsHierarchy hier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
                string solutionLocation = sccProvider.GetSolutionFileName();
                // The hierarchy for SVsSolution stands for the solution in controlledProjects.
                // IsProjectControlled(null) looks up the same object.
                controlledProjects[hier] = null;
            } else {
                // A project whose file name is empty gets no sandbox and no copy-file-area change,
                // but it is still added to controlledProjects and passed to the cache below.
                string fileName = sccProvider.GetProjectFileName(pscp2Project, true);
                bool supportsHardlinks = false;
                string shareDir = (string.IsNullOrEmpty(fileName) ? null : AssumeSandbox(fileName, out supportsHardlinks));
                // supportsHardlinks receives whether a copy file area was found for the project
                // file. Only then is that area made current and sandbox listening switched on or
                // off to match the preference.
                if (supportsHardlinks) {
                    cache.SetCurrentCopyFileArea(shareDir,null);

                    try {
                        // A failure to change sandbox listening is traced and does not stop
                        // registration.
                        if (FilesystemClientEnvironment.CurrentScmPreferences.ShouldEnableSandboxListening()) {
                            FilesystemClient.DefaultInstance.EnableSandboxListening(null);
                        } else {
                            FilesystemClient.DefaultInstance.DisableSandboxListening(null);
                        }
                    } catch (Exception ex) {
                        RTCTrace.Exception(ex);
                    }
                }
                RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Project {0} is registering with source control - {1}, {2}, {3}, {4}", sccProvider.GetProjectFileName(pscp2Project), pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider));
                IVsHierarchy hier = (IVsHierarchy)pscp2Project;
                controlledProjects[hier] = null;
                // The cache is given both project file name forms, the one from
                // GetProjectFileName(p) and the one from GetProjectFileName(p, true), together
                // with the raw binding strings.
                cacheVS.RegisterSccProject(pscp2Project, sccProvider.GetProjectFileName(pscp2Project), fileName, pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider);
            }

            return ScmConstants.S_OK;
        }

        /// <summary>
        /// A null pscp2Project means the solution. The result is S_OK when the hierarchy was
        /// registered and S_FALSE when it was not. The cache is told to unregister in both cases,
        /// with null passed through for the solution.
        /// </summary>
        public int UnregisterSccProject(
            [In] IVsSccProject2 pscp2Project) {
            IVsHierarchy projectHier = null;

            if (pscp2Project == null) {
                RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Solution {0} is unregistering with source control.", sccProvider.GetSolutionFileName()));
                projectHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
            } else {
                RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Project {0} is unregistering with source control.", sccProvider.GetProjectFileName(pscp2Project)));
                projectHier = (IVsHierarchy)pscp2Project;
            }

            int result = VSConstants.S_FALSE;
            if (controlledProjects.ContainsKey(projectHier)) {
                controlledProjects.Remove(projectHier);
                result = ScmConstants.S_OK;
            }

            SyncCache_VS cache = SyncCache.Instance.CurrentSyncCache as SyncCache_VS;
            cache.UnregisterSccProject(pscp2Project);

            return result;
        }

        /// <summary>
        /// Builds the tooltip for the glyph of one Solution Explorer node. A null hierarchy means
        /// the solution node, so the solution file is added to the node's files. Only the first
        /// file's status is used, and an unshared file gives an empty tooltip.
        /// </summary>
        public int GetGlyphTipText(
            [In] IVsHierarchy phierHierarchy,
            [In] uint itemidNode,
            out String pbstrTooltipText) {

            pbstrTooltipText = String.Empty;
            IList<string> files = sccProvider.GetNodeFiles(phierHierarchy, itemidNode);
            if (phierHierarchy == null)
                files.Add(sccProvider.GetSolutionFileName());
            if (files.Count == 0)
                return ScmConstants.S_OK;

            // Statuses are listed in a fixed order: lock text, conflict, unresolved, outgoing,
            // incoming, ignored. A file that is both outgoing and incoming gets the outgoing and
            // incoming texts joined by ", ".
            SyncInfo info = SyncCache.Instance.GetSyncStatus(files[0]);
            if (info.Shared) {
                IList<string> statuses = new List<string>();
                if (info.Locked) {
                    statuses.Add(info.LockInfo);
                }
                if (info.Conflict) {
                    statuses.Add(ScmUIResources.Status_Conflict);
                }
                if (info.Unresolved) {
                    statuses.Add(ScmUIResources.Status_Unresolved);
                }
                if (info.Outgoing) {
                    statuses.Add(ScmUIResources.Status_Outgoing);
                }
                if (info.Incoming) {
                    statuses.Add(ScmUIResources.Status_Incoming);
                }
                if (info.Ignored) {
                    statuses.Add(ScmUIResources.Status_Ignored);
                }

                // A shared file with no flag set shows the loaded text, matching the Loaded glyph
                // chosen in GetSccGlyph.
                if (statuses.Count == 0) {
                    pbstrTooltipText = ScmUIResources.Status_Loaded;
                } else {
                    string[] texts = new string[statuses.Count];
                    statuses.CopyTo(texts, 0);
                    pbstrTooltipText = String.Join(", ", texts);
                }
            }

            return ScmConstants.S_OK;
        }
        #endregion

        #region IVsSolutionEvents

        /// <summary>
        /// Resets every piece of per-solution state, so the next solution starts with no controlled
        /// or offline hierarchies and no pending location. SolutionHasDirtyProps is cleared because
        /// the closed solution's binding properties no longer need saving.
        /// </summary>
        public int OnAfterCloseSolution([In] object pUnkReserved) {
            controlledProjects.Clear();
            offlineProjects.Clear();
            sccProvider.SolutionHasDirtyProps = false;
            loadingControlledSolutionLocation = string.Empty;
            solutionLocation = string.Empty;

            // Subscribers see the already-cleared state. isSolutionClosing stays true until they
            // return.
            if (AfterCloseSolution != null)
                AfterCloseSolution(this, null);

            // Ends the window opened by OnBeforeCloseSolution, during which IsSolutionClosing
            // reports true.
            isSolutionClosing = false;

            return ScmConstants.S_OK;
        }

        public int OnAfterLoadProject(
            [In] IVsHierarchy pStubHierarchy,
            [In] IVsHierarchy pRealHierarchy) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Acts only on projects added to an already-controlled solution. Solution-folder projects
        /// are registered at once under solutionLocation. Other projects are shared automatically
        /// when the ShareProjects option is on, unless the reload-project command set bReloading.
        /// </summary>
        public int OnAfterOpenProject(
            [In] IVsHierarchy pHierarchy,
            [In] int fAdded) {

            //We only care about a project that is added which impacts solution controlled status, NOT simply loaded
            if (fAdded == 1) { //This block of code is only hit when for example a user adds a project to a solution.
                // NOTE: there is a carefully orchestrated load order
                // first OnAfterLoadProject, then OnAfterOpenProject, then OnAfterOpenSolution
                IVsHierarchy slnhier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
                if (IsProjectControlled(slnhier)) {      // only add to controlled projects if the solution is controlled

                    // Solution folders have no project file, so they bind directly instead of
                    // going through the share wizard.
                    if (sccProvider.IsSolutionFolderProject(pHierarchy)) {
                        IVsSccProject2 sccProject = (IVsSccProject2)pHierarchy;
                        RegisterSccProject(sccProject, solutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);
                    } else
                        if (!bReloading) {
                            ISccProviderOptions option = sccProvider.GetSccProviderOptions();


                            if (option.ShareProjects) {
                                // A new one-entry table, separate from the controlledProjects
                                // field of the same name. AddProjectsToSourceControl reads only
                                // its keys and may remove the entry if sharing fails.
                                Hashtable controlledProjects = new Hashtable();
                                if (!IsProjectControlled(pHierarchy)) {
                                    controlledProjects[pHierarchy] = true;
                                    AddProjectsToSourceControl(ref controlledProjects, false);
                                }
                            }
                        }
                }
            }
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// A location set through LoadingControlledSolutionLocation before this event causes the
        /// solution and then each solution folder to be registered. The value then moves to
        /// solutionLocation for folders added later and is cleared, so an empty value leaves
        /// solutionLocation empty.
        /// </summary>
        public int OnAfterOpenSolution(
            [In] object pUnkReserved,
            [In] int fNewSolution) {

            if (loadingControlledSolutionLocation.Length > 0) {
                List<VSITEMSELECTION> projects = new List<VSITEMSELECTION>();

                // register the solution
                RegisterSccProject(null, loadingControlledSolutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);

                // register the solution folders
                Hashtable solutionFolders = sccProvider.GetSolutionFoldersEnum();
                // Solution folders do not register themselves, so each one is registered here
                // against the same location.
                foreach (IVsHierarchy key in solutionFolders.Keys) {
                    IVsSccProject2 project = (IVsSccProject2)key;
                    RegisterSccProject(project, loadingControlledSolutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);
                }
            }

            solutionLocation = loadingControlledSolutionLocation;
            loadingControlledSolutionLocation = string.Empty;
            return ScmConstants.S_OK;
        }
        public int OnBeforeCloseProject(
            [In] IVsHierarchy pHierarchy,
            [In] int fRemoved) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Marks the solution as closing and unregisters every solution folder and then the
        /// solution. Regular projects are not unregistered here; their state is dropped when
        /// OnAfterCloseSolution clears controlledProjects.
        /// </summary>
        public int OnBeforeCloseSolution([In] object pUnkReserved) {

            isSolutionClosing = true;

            // unregister any solution folders
            Hashtable solutionFolders = sccProvider.GetSolutionFoldersEnum();
            foreach (IVsHierarchy key in solutionFolders.Keys) {
                IVsSccProject2 project = (IVsSccProject2)key;
                UnregisterSccProject(project);
            }
            // unregister the solution
            UnregisterSccProject(null);

            return ScmConstants.S_OK;
        }

        public int OnBeforeUnloadProject(
            [In] IVsHierarchy pRealHierarchy,
            [In] IVsHierarchy pStubHierarchy) {
            return ScmConstants.S_OK;
        }

        public int OnQueryCloseProject(
            [In] IVsHierarchy pHierarchy,
            [In] int fRemoving,
            [In, Out] ref int pfCancel) {
            return ScmConstants.S_OK;
        }

        public int OnQueryCloseSolution(
            [In] object pUnkReserved,
            [In, Out] ref int pfCancel) {
            return ScmConstants.S_OK;
        }

        public int OnQueryUnloadProject(
            [In] IVsHierarchy pRealHierarchy,
            [In, Out] ref int pfCancel) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// A merged solution must not register as controlled, so any pending controlled location is
        /// dropped.
        /// </summary>
        public int OnAfterMergeSolution(
            [In] object pUnkReserved) {
            loadingControlledSolutionLocation = string.Empty;
            return ScmConstants.S_OK;
        }

        #endregion

        #region IVsQueryEditQuerySave2

        /// <summary>
        /// Called before save/edit queries are performed on a batch of files.
        /// </summary>
        /// <returns></returns>
        public int BeginQuerySaveBatch() {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Called after save/edit queries are performed on a batch of files.
        /// </summary>
        public int EndQuerySaveBatch() {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// This method is called immediately after a file is reloaded. This method would only be 
        /// called for a file that can be reloaded.
        /// </summary>
        public int DeclareReloadableFile(
            [In]    string pszMkDocument,
            [In]    uint rgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// This method is called immediately after a file is reloaded. This method would only be 
        /// called for a file that can NOT be reloaded.
        /// </summary>
        public int DeclareUnreloadableFile(
            [In]    string pszMkDocument,
            [In]    uint rgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// This method queries the source control system to determine if a specified file can be reloaded. 
        /// </summary>
        public int IsReloadable(
            [In]    string pszMkDocument,
            out Int32 pbResult) {
            // Every document is reported as reloadable, and the Declare and save notifications
            // above leave all state unchanged.
            pbResult = 1;
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// OnAfterSaveUnreloadableFile is called when an unreloadable file is saved. This allows the source control system to 
        /// update the state of the file in source control if needed. If the file has been saved 
        /// under source control, this can tell the source control system to update UI, glyphs, 
        /// etc. There is no return value.
        /// </summary>
        public int OnAfterSaveUnreloadableFile(
            [In]    string pszMkDocument,
            [In]    uint rgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo) {
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Allows a source control provider to participate in the QueryEdit phase. A QueryEdit event
        /// occurs when the environment tries to edit read-only project items.
        /// </summary>
        /// <param name="rgfQueryEdit">A set of VSQueryEditFlags values</param>
        /// <param name="cFiles">The count of files.</param>
        /// <param name="rgpszMkDocuments">The array of file names.</param>
        /// <param name="rgrgf">An array of Bitwise flag values returned from a previous call to QueryEditFiles method.</param>
        /// <param name="rgFileInfo">An array of file attribute data returned from a previous call to the QueryEditFiles method.</param>
        /// <param name="pfEditVerdict">A VSQueryEditResult value that indicates the user's ability to edit the file or files.</param>
        /// <param name="prgfMoreInfo">A VSQueryEditResultFlags value that indicates whether files were edited or changed within the source control provider, or both.</param>
        /// <returns></returns>
        public int QueryEditFiles(
            [In]    uint rgfQueryEdit,
            [In]    int cFiles,
            [In]    string[] rgpszMkDocuments,
            [In]    uint[] rgrgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] rgFileInfo,
            out uint pfEditVerdict,
            out uint prgfMoreInfo) {

            // Local bit masks tested against rgfQueryEdit and OR-ed into prgfMoreInfo.
            // NOISY_PROMPT_REQUIRED and ALLOW_IN_MEMORY_EDIT have the same value but are used on
            // different words: one is added to the output and the other is tested on the input.
            const uint E_GETREADWRITEFAILED = 0x40;
            const uint E_FILEREADONLY = 0x20;
            const uint READONLY_NOT_UNDER_SCC = 0x80;
            const uint READONLY_UNDER_SCC = 0x100;
            const uint NOISY_PROMPT_REQUIRED = 0x10;
            const uint MAYBE_CHECKEDOUT = 0x1;
            const uint ALLOW_IN_MEMORY_EDIT = 0x10;
            const uint SILENT_MODE = 0x4;

            // Both outputs start at their zero values, so an empty batch (cFiles 0) is allowed
            // with no extra flags.
            pfEditVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
            prgfMoreInfo = 0;

            // In command-line mode every file may be edited, with no attribute checks and no
            // prompts.
            if (sccProvider.InCommandLineMode())
                return ScmConstants.S_OK;

            try {
                // Each file gets its own verdict and flags, and these are merged into the outputs
                // at the end of the loop. Missing files and writable files may always be edited.
                // Only read-only files go through the lock or prompt logic, which differs for
                // shared and unshared files.
                for (int i = 0; i < cFiles; i++) {
                    uint editStatus = (uint)tagVSQueryEditResult.QER_EditNotOK;
                    uint moreErrors = 0;

                    SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(rgpszMkDocuments[i]);

                    bool pathExists = File.Exists(rgpszMkDocuments[i]);

                    bool isReadOnly = false;
                    if (pathExists) {
                        isReadOnly = ((File.GetAttributes(rgpszMkDocuments[i]) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                    }

                    // A file that does not exist yet, for example a new item being created, or one
                    // that is already writable, may be edited without any source control action.
                    if (!pathExists || !isReadOnly) {
                        editStatus = (uint)tagVSQueryEditResult.QER_EditOK;
                    } else if (syncInfo.Shared) {

                        // When the caller only asks about editing in memory, a read-only shared
                        // file is refused with flags and nothing is locked or changed on disk.
                        if ((rgfQueryEdit & ALLOW_IN_MEMORY_EDIT) != 0) {
                            moreErrors = READONLY_UNDER_SCC | E_GETREADWRITEFAILED;
                        } else {
                            MessageBoxResult result = MessageBoxResult.Cancel;
                            // Silent mode, or a preference that turns off the notification before
                            // locking, treats the request as if the user picked Lock, so the lock
                            // is tried without asking.
                            if ((rgfQueryEdit & SILENT_MODE) != 0 ||
                              !ScmClient.DefaultInstance.AutoLockOptions.PromptNotifyBeforeLock) {
                                result = MessageBoxResult.Yes;
                            } else { // query user for action since prompt notify before lock is enabled
                                // The three buttons read Lock, Edit and Cancel and map to Yes, No
                                // and Cancel. Closing the dialog keeps the Cancel default passed
                                // in.
                                BasicMessageDialog dialog = new BasicMessageDialog(null, ScmUIResources.DIALOG_ACQUIRE_LOCK_TITLE, String.Format(ScmUIResources.DIALOG_ACQUIRE_LOCK_MESSAGE, rgpszMkDocuments[i]), System.Drawing.SystemIcons.Question,
                                              BasicMessageDialog.Yes_No_Cancel, result,
                                              new string[] { ScmUIResources.LOCK_BUTTON, ScmUIResources.EDIT_BUTTON, ScmUIResources.Cancel });
                                WPFUtil.ShowModalDialog(dialog);
                                result = dialog.Result;
                            }

                            // Lock path: lock the single file in the default flow target, then
                            // read the attributes again. Edit is allowed only when the lock
                            // succeeded and the file actually became writable.
                            if (result == MessageBoxResult.Yes) {
                                string lockMessage = null;
                                try {
                                    IList<string> resources = new List<string>();
                                    resources.Add(rgpszMkDocuments[i]);
                                    // lock resources
                                    bool lockSuccess = LockUnlockUtility.LockResourcesInDefaultFlowTarget(resources, true);

                                    // The read-only attribute is read again after locking because
                                    // a successful lock is expected to make the file writable. A
                                    // lock that reports success while the file stays read-only
                                    // still falls through to the error prompt.
                                    isReadOnly = ((File.GetAttributes(rgpszMkDocuments[i]) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                                    if (lockSuccess && !isReadOnly) {
                                        editStatus = (uint)tagVSQueryEditResult.QER_EditOK;
                                        moreErrors = MAYBE_CHECKEDOUT;
                                    } else {
                                        lockMessage = ScmUIResources.ERROR_LOCKING_RESOURCES;
                                    }
                                } catch (Exception ex) {
                                    lockMessage = ex.Message;
                                }

                                // Both a failed lock and an exception from the lock call lead
                                // here. The user can then edit anyway, which clears the
                                // attributes, or give up, which refuses the edit.
                                if (!string.IsNullOrEmpty(lockMessage)) {
                                    // prompt to edit
                                    MessageBoxResult editDialogResult = MessageDialog.OkCancel(
                                      ScmUIResources.DIALOG_LOCK_TITLE,
                                     string.Format(ScmUIResources.DIALOG_LOCK_MESSAGE,lockMessage),
                                      MessageBoxResult.Cancel);

                                    if (editDialogResult == MessageBoxResult.OK) {                                      
                                        editStatus = (uint)tagVSQueryEditResult.QER_EditOK;
                                        moreErrors = MAYBE_CHECKEDOUT;
                                        // Setting FileAttributes.Normal removes every attribute,
                                        // so besides read-only it also clears flags such as hidden
                                        // or archive.
                                        File.SetAttributes(rgpszMkDocuments[i], FileAttributes.Normal);
                                    } else { // either the dialog was closed or CANCEL was pressed
                                        editStatus = (uint)tagVSQueryEditResult.QER_EditNotOK;
                                        moreErrors = READONLY_UNDER_SCC | E_FILEREADONLY;
                                    }
                                }
                            } else if (result == MessageBoxResult.No) { // user chose to edit without locking
                                // Edit without locking: the read-only attribute is dropped locally
                                // and MAYBE_CHECKEDOUT is reported. No lock is taken in source
                                // control.
                                editStatus = (uint)tagVSQueryEditResult.QER_EditOK;
                                moreErrors = MAYBE_CHECKEDOUT;
                                File.SetAttributes(rgpszMkDocuments[i], FileAttributes.Normal);
                            } else { // either the dialog was closed or CANCEL was pressed
                                editStatus = (uint)tagVSQueryEditResult.QER_EditNotOK;
                                moreErrors = READONLY_UNDER_SCC | E_FILEREADONLY;
                            }
                        }

                    } else if ((pathExists && isReadOnly) != false) {  // file exists and is read only

                        // A read-only file outside source control: in-memory queries and silent
                        // mode are refused with flags, and a normal interactive query is allowed
                        // without changing the file's attributes.
                        if ((rgfQueryEdit & ALLOW_IN_MEMORY_EDIT) != 0) {
                            moreErrors = READONLY_NOT_UNDER_SCC | E_GETREADWRITEFAILED;
                        } else if ((rgfQueryEdit & SILENT_MODE) != 0) { // do not allow any editing
                            moreErrors = READONLY_NOT_UNDER_SCC | E_GETREADWRITEFAILED | NOISY_PROMPT_REQUIRED;
                        } else {
                            editStatus = (uint)tagVSQueryEditResult.QER_EditOK;
                        }

                    } else {

                        editStatus = (uint)tagVSQueryEditResult.QER_EditOK;

                    }

                    // Verdicts are OR-ed, and the OK verdict is the zero value, so one refused
                    // file makes the whole batch not OK. Example: a writable file (OK, 0) followed
                    // by a shared read-only file the user cancels gives not OK with
                    // READONLY_UNDER_SCC | E_FILEREADONLY (0x120).
                    prgfMoreInfo |= moreErrors;
                    pfEditVerdict |= editStatus;
                }
            } catch (Exception e) {
                // Any exception replaces the results gathered so far for the whole batch with not
                // OK and E_GETREADWRITEFAILED. S_OK is still returned, so the caller reads the
                // verdict and not the return code.
                pfEditVerdict = (uint)tagVSQueryEditResult.QER_EditNotOK;
                prgfMoreInfo = E_GETREADWRITEFAILED;
            }

            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Allows a source control provider to participate in the QuerySave phase. 
        /// A QuerySave event occurs when a file is saved after being edited.
        /// </summary>
        public int QuerySaveFile(
            [In]    string pszMkDocument,
            [In]    uint rgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo,
            out uint pdwQSResult) {
            // Wraps the single document in one-element arrays and forwards it. rgf is passed as
            // both the batch flags and the per-file flags.
            string[] mkDocuments = new string[] { pszMkDocument };
            uint[] rgrgf = new uint[] { rgf };

            return QuerySaveFiles(rgf, 1, mkDocuments, rgrgf, pFileInfo, out pdwQSResult);
        }

        /// <summary>
        /// Allows a source control provider to participate in the QuerySave phase. 
        /// A QuerySave event occurs when a file is saved after being edited.
        /// </summary>
        public int QuerySaveFiles(
            [In]    uint rgfQuerySave,
            [In]    int cFiles,
            [In]    string[] rgpszMkDocuments,
            [In]    uint[] rgrgf,
            [In]    VSQEQS_FILE_ATTRIBUTE_DATA[] rgFileInfo,
            out uint pdwQSResult) {
            // Saving is always allowed; no source control check runs at save time.
            pdwQSResult = (uint)tagVSQuerySaveResult.QSR_SaveOK;
            return ScmConstants.S_OK;
        }
        #endregion

        #region IVsTrackProjectDocumentsEvents2
        /// <summary>
        /// Adding files is never vetoed. E_NOTIMPL tells the caller that no per-file results were
        /// filled in.
        /// </summary>
        public int OnQueryAddFiles(
            [In] IVsProject pProject,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In] VSQUERYADDFILEFLAGS[] rgFlags,
            [Out] VSQUERYADDFILERESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSQUERYADDFILERESULTS[] rgResults) {
            return ScmConstants.E_NOTIMPL;
        }
        /// <summary>
        /// Collects the added files that belong to controlled projects implementing IVsSccProject2,
        /// asks the file system client to rescan their folders, and then refreshes the glyph of the
        /// first added document in every controlled project that contains it. E_NOTIMPL is returned
        /// even when this work has been done.
        /// </summary>
        public int OnAfterAddFilesEx(
            [In] int cProjects,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSADDFILEFLAGS[] rgFlags) {

            // determine if any items added are under source control
            IList<string> paths = new List<string>();
            for (int i = 0; i < cProjects; i++) {
                IVsSccProject2 project = rgpProjects[i] as IVsSccProject2;
                IVsHierarchy hier = rgpProjects[i] as IVsHierarchy;

                if (project != null && IsProjectControlled(hier)) {
                    // rgFirstIndices splits the flat document array by project. Project i owns
                    // entries from rgFirstIndices[i] up to rgFirstIndices[i+1], and the last
                    // project owns entries up to cFiles. Example: cFiles 5, indices {0, 3}:
                    // project 0 gets documents 0–2 and project 1 gets 3–4.
                    int firstFileIndex = rgFirstIndices[i];
                    int lastFileIndex = cFiles;
                    if (i < cProjects - 1) {
                        lastFileIndex = rgFirstIndices[i + 1];
                    }

                    for (int j = firstFileIndex; j < lastFileIndex; j++) {
                        paths.Add(rgpszMkDocuments[j]);
                    }
                }
            }

            // refresh any controlled path
            if (paths.Count > 0) {
                // The rescan is skipped while the provider is inactive, but the glyph update below
                // still runs.
                if (active) {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    string copyFileArea = client.GetCopyFileArea(paths[0]);
                    if (!string.IsNullOrEmpty(copyFileArea)) {
                        // Every collected path is rescanned through the copy file area of the
                        // first path. Folders, not files, are refreshed, so for C:\s\app\a.cs the
                        // client refreshes C:\s\app.
                        string[] dirs = new string[cFiles];
                        for (int i = 0; i < paths.Count; i++) {
                            dirs[i] = ResilientPath.GetDirectoryName(paths[i]);
                        }
                        client.RefreshResourcesInBackground(copyFileArea, dirs);
                    }
                }

                // update glyphs
                VsStateIcon[] rgsiGlyphs = new VsStateIcon[1];
                uint[] rgdwSccStatus = new uint[1];
                uint[] itemid = new uint[1];

                // The glyph is computed for rgpszMkDocuments[0] only and pushed to each controlled
                // project item that holds that file.
                IList<VSITEMSELECTION> projects = sccProvider.GetControlledProjectsInfoContainingFile(rgpszMkDocuments[0]);
                if (projects != null) {
                    for (int j = 0; j < projects.Count; j++) {
                        GetSccGlyph(1, rgpszMkDocuments, rgsiGlyphs, rgdwSccStatus);
                        itemid[0] = projects[j].itemid;
                        IVsSccProject2 project = projects[j].pHier as IVsSccProject2;
                        if (project != null) {
                            project.SccGlyphChanged(1, itemid, rgsiGlyphs, rgdwSccStatus);
                        }
                    }
                }
            }

            return ScmConstants.E_NOTIMPL;
        }
        public int OnQueryAddDirectories(
            [In] IVsProject pProject,
            [In] int cDirectories,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In] VSQUERYADDDIRECTORYFLAGS[] rgFlags,
            [Out] VSQUERYADDDIRECTORYRESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSQUERYADDDIRECTORYRESULTS[] rgResults) {
            return ScmConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Same project partitioning as OnAfterAddFilesEx, with cDirectories bounding the last
        /// project's slice. Only a background rescan follows, and no glyph update is made.
        /// </summary>
        public int OnAfterAddDirectoriesEx(
            [In] int cProjects,
            [In] int cDirectories,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSADDDIRECTORYFLAGS[] rgFlags) {

            // determine if any directories added are under source control
            IList<string> paths = new List<string>();
            for (int i = 0; i < cProjects; i++) {
                IVsSccProject2 project = rgpProjects[i] as IVsSccProject2;
                IVsHierarchy hier = rgpProjects[i] as IVsHierarchy;

                if (project != null && IsProjectControlled(hier)) {
                    int firstFileIndex = rgFirstIndices[i];
                    int lastFileIndex = cDirectories;
                    if (i < cProjects - 1) {
                        lastFileIndex = rgFirstIndices[i + 1];
                    }

                    for (int j = firstFileIndex; j < lastFileIndex; j++) {
                        paths.Add(rgpszMkDocuments[j]);
                    }
                }
            }

            // refresh any controlled path
            if (paths.Count > 0 && active) {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string copyFileArea = client.GetCopyFileArea(paths[0]);
                if (!string.IsNullOrEmpty(copyFileArea)) {
                    string[] dirs = new string[cDirectories];
                    for (int i = 0; i < paths.Count; i++) {
                        dirs[i] = ResilientPath.GetDirectoryName(paths[i]);
                    }
                    client.RefreshResourcesInBackground(copyFileArea, dirs);
                }
            }
            return ScmConstants.E_NOTIMPL;
        }
        public int OnQueryRemoveFiles(
            [In] IVsProject pProject,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In] VSQUERYREMOVEFILEFLAGS[] rgFlags,
            [Out] VSQUERYREMOVEFILERESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] VSQUERYREMOVEFILERESULTS[] rgResults) {

            // Removal is never vetoed. The summary is written without a null check, and the
            // per-file results only when the array is supplied.
            pSummaryResult[0] = VSQUERYREMOVEFILERESULTS.VSQUERYREMOVEFILERESULTS_RemoveOK;
            if (rgResults != null) {
                for (int i = 0; i < cFiles; i++) {
                    rgResults[i] = VSQUERYREMOVEFILERESULTS.VSQUERYREMOVEFILERESULTS_RemoveOK;
                }
            }

            return ScmConstants.S_OK;
        }

        public int OnAfterRemoveFiles(
            [In] int cProjects,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSREMOVEFILEFLAGS[] rgFlags) {

            // Unlike the add callbacks, removals are not filtered by controlled projects. The copy
            // file area of the first removed path is used to rescan the parent folders of every
            // removed path.
            if (active) {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string copyFileArea = client.GetCopyFileArea(rgpszMkDocuments[0]);
                if (!string.IsNullOrEmpty(copyFileArea)) {
                    string[] dirs = new string[cFiles];
                    for (int i = 0; i < cFiles; i++) {
                        dirs[i] = ResilientPath.GetDirectoryName(rgpszMkDocuments[i]);
                    }
                    client.RefreshResourcesInBackground(copyFileArea, dirs);
                }
            }
            return ScmConstants.E_NOTIMPL;
        }

        public int OnQueryRemoveDirectories(
            [In] IVsProject pProject,
            [In] int cDirectories,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In] VSQUERYREMOVEDIRECTORYFLAGS[] rgFlags,
            [Out] VSQUERYREMOVEDIRECTORYRESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSQUERYREMOVEDIRECTORYRESULTS[] rgResults) {
            return ScmConstants.E_NOTIMPL;
        }

        public int OnAfterRemoveDirectories(
            [In] int cProjects,
            [In] int cDirectories,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSREMOVEDIRECTORYFLAGS[] rgFlags) {

            // Same rescan as OnAfterRemoveFiles, applied to the parent folder of each removed
            // directory.
            if (active) {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string copyFileArea = client.GetCopyFileArea(rgpszMkDocuments[0]);
                if (!string.IsNullOrEmpty(copyFileArea)) {
                    string[] dirs = new string[cDirectories];
                    for (int i = 0; i < cDirectories; i++) {
                        dirs[i] = ResilientPath.GetDirectoryName(rgpszMkDocuments[i]);
                    }
                    client.RefreshResourcesInBackground(copyFileArea, dirs);
                }
            }
            return ScmConstants.E_NOTIMPL;
        }

        public int OnQueryRenameFiles(
            [In] IVsProject pProject,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkOldNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkNewNames,
            [In] VSQUERYRENAMEFILEFLAGS[] rgFlags,
            [Out] VSQUERYRENAMEFILERESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] VSQUERYRENAMEFILERESULTS[] rgResults) {
            return ScmConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Read-only holder that carries a rename batch from RenameWithProgress to DoRenameWork on
        /// the runner's worker. OldNames and NewNames are matched by index.
        /// </summary>
        private class RenameArguments {
            private string cfa = null;
            private IList<string> oldNames = null;
            private IList<string> newNames = null;

            public RenameArguments(string cfa, IList<string> oldNames, IList<string> newNames) {
                this.cfa = cfa;
                this.oldNames = oldNames;
                this.newNames = newNames;
            }

            public string CFA {
                get { return cfa; }
            }

            public IList<string> OldNames {
                get { return oldNames; }
            }

            public IList<string> NewNames {
                get { return newNames; }
            }
        }

        /// <summary>
        /// Wraps a single rename as one-element lists so it shares the batch path.
        /// </summary>
        private void RenameWithProgress(string copyFileArea, string oldName, string newName) {
            RenameWithProgress(copyFileArea, new string[] { oldName }, new string[] { newName });
        }

        /// <summary>
        /// The dialog blocks and cannot be cancelled, so the IDE waits until the copy file area
        /// records every move. Errors reach RenameWorkerCompleted.
        /// </summary>
        private void RenameWithProgress(string copyFileArea, IList<string> oldNames, IList<string> newNames) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog((DependencyObject)null, ScmUIResources.MOVE_TITLE);
            OperationRunner<RenameArguments, object> runner = new OperationRunner<RenameArguments, object>(dialog);
            runner.CanCancel = false;
            runner.IsBlocking = true;
            RenameArguments args = new RenameArguments(copyFileArea, oldNames, newNames);
            runner.Run(
              new OperationRunner<RenameArguments, object>.RunWithProgress(
                this.DoRenameWork),
              args,
              this.RenameWorkerCompleted);
        }

        /// <summary>
        /// Each rename gets one unit of progress. A failing rename is traced and its message
        /// collected, so later renames are still tried. All messages are then thrown together,
        /// which makes the completion handler show one warning for the batch.
        /// </summary>
        private object DoRenameWork(RenameArguments args, IProgressMonitor monitor) {
            int num = args.OldNames.Count;
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.MOVING_RESOURCES, num);
            try {
                StringBuilder sb = new StringBuilder();                
                for (int i = 0; i < num; i++) {
                    try {
                        RenameResource(args.CFA, args.OldNames[i], args.NewNames[i], new SubProgressMonitor(monitor, 1));
                    } catch (Exception ex) {
                        RTCTrace.Msg(TraceLevel.Error, ex.Message);
                        RTCTrace.Msg(TraceLevel.Verbose, ex.StackTrace);
                        sb.AppendLine(ex.Message);
                    }
                }
                // The throw sits inside the try, so the finally marks the monitor done before the
                // exception leaves.
                if (sb.Length > 0)
                    throw new Exception(sb.ToString());
            } finally {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Records a move in the copy file area once the IDE has already moved the file on disk.
        /// Nothing is done unless the new parent folder is shared. Both parents are rescanned, and
        /// then the delete of oldName and the add of newName are combined into a single move.
        /// </summary>
        private void RenameResource(string sandbox, string oldName, string newName, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
            String.Format(ScmUIResources.MOVING_OLD_NEW, oldName, newName)
            , 10);
            try {
                string newParentName = ResilientPath.GetDirectoryName(newName);
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
                ResourcePropertiesDTO newParentProps = filesystemClient.GetResourceProperties(sandbox, newParentName, new SubProgressMonitor(monitor, 1));
                // Progress is counted out of 10. Unshared parent: 1 + 9 = 10. Shared with no local
                // change: 1 + 1 + 2 + 2 + 4 = 10. A local change without an original path advances
                // only 8 of the 10 units.
                if (newParentProps.Shared) {
                    object localChange;
                    filesystemClient.GetSyncStatus(sandbox, oldName, out localChange, new SubProgressMonitor(monitor, 1));
                    LocalChangeSyncDTO localSync = localChange as LocalChangeSyncDTO;

                    string oldParentName = ResilientPath.GetDirectoryName(oldName);
                    filesystemClient.RefreshResources(sandbox, new String[] { oldParentName, newParentName }, new SubProgressMonitor(monitor, 2));

                    bool additionType = false;
                    if (localSync != null) {
                        additionType = localSync.AdditionType;
                        // When the file was already moved locally, oldName is replaced by the OS
                        // path of its original location, and that parent is rescanned. The
                        // combined move then runs from the first location to the newest one.
                        if (localSync.OriginalPath != null) {
                            oldName = filesystemClient.GetOSPath(sandbox, localSync.OriginalPath, new SubProgressMonitor(monitor, 1));
                            oldParentName = ResilientPath.GetDirectoryName(oldName);
                            filesystemClient.RefreshResource(sandbox, oldParentName, new SubProgressMonitor(monitor, 1));
                        }
                    } else {
                        monitor.Worked(2);
                    }
                    // don't move if they're the same or it is an addition
                    if (!ResilientPath.Equals(oldName, newName) && !additionType) {
                        filesystemClient.CombineDeleteAdd(sandbox, oldName, newName, new SubProgressMonitor(monitor, 4));
                    } else {
                        monitor.Worked(4);
                    }
                } else {
                    monitor.Worked(9);
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Only a generic warning is shown; the messages of the individual renames have already
        /// been traced by DoRenameWork.
        /// </summary>
        private void RenameWorkerCompleted(RenameArguments args, object result, bool isCancelled, Exception error) {

            if (error != null) {
                MessageDialog.Warn(ScmUIResources.MOVE_TITLE, ScmUIResources.COULD_NOT_MOVE);
            }
        }

        /// <summary>
        /// Turns IDE renames into moves in the copy file area. It is skipped when inactive. The
        /// copy file area comes from the solution directory, or else from the sync cache's current
        /// one. Renames whose old or new path lies outside it are ignored. S_OK is returned whether
        /// or not any move was made.
        /// </summary>
        public int OnAfterRenameFiles(
            [In] int cProjects,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkOldNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkNewNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSRENAMEFILEFLAGS[] rgFlags) {

            if (!Active)
                return ScmConstants.S_OK;

            string sandbox = sccProvider.GetSolutionDirectory();
            FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
            // A null result from the solution directory falls back to the sync cache's current
            // copy file area. If both are null, no rename is recorded.
            string copyFileArea = filesystemClient.GetCopyFileArea(sandbox);
            if (copyFileArea == null)
                copyFileArea = SyncCache.Instance.GetCopyFileArea();

            if (copyFileArea != null) {
                IList<string> oldNames = new List<string>(); IList<string> newNames = new List<string>();
                for (int i = 0; i < cFiles; i++) {
                    // Both ends must be inside the copy file area. A file moved from inside it to
                    // a path outside it is not recorded as a move.
                    if (ResilientPath.IsSameOrChildOf(rgszMkOldNames[i], copyFileArea) && ResilientPath.IsSameOrChildOf(rgszMkNewNames[i], copyFileArea)) {
                        oldNames.Add(rgszMkOldNames[i]);
                        newNames.Add(rgszMkNewNames[i]);
                    }
                }
                if (newNames.Count > 0) {
                    // A single rename is recorded when it stays in the same folder or the old
                    // folder still exists on disk. For example, moving C:\s\a\x.cs to C:\s\b\x.cs
                    // is recorded only if C:\s\a still exists.
                    if (newNames.Count == 1) {
                        string oldName = oldNames[0];
                        string newName = newNames[0];
                        // same parent or parent exists
                        if (ResilientPath.Equals(ResilientPath.GetDirectoryName(oldName), ResilientPath.GetDirectoryName(newName)) ||
                            ResilientPath.Exists(ResilientPath.GetDirectoryName(oldName))) {
                            RenameWithProgress(copyFileArea, oldName, newName);
                        }
                    } else {
                        IList<string> renameOldNames = new List<string>();
                        IList<string> renameNewNames = new List<string>();
                        for (int i = 0; i < newNames.Count; i++) {
                            string oldName = oldNames[i];
                            string newName = newNames[i];

                            bool allowRename = true;
                            // don't do children if parent needs to be renamed,
                            // since doing parent folder will cascade
                            for (int j = i + 1; j < newNames.Count; j++) {
                                // An entry is dropped when its old path is the same as, or below,
                                // the old path of a later entry, because moving that folder moves
                                // the entry too. Old names [C:\s\A\x.cs, C:\s\A] keep only C:\s\A.
                                // Earlier entries are not checked.
                                if (ResilientPath.IsSameOrChildOf(oldName, oldNames[j])) {
                                    allowRename = false;
                                    break;
                                }
                            }

                            if (allowRename) {
                                renameOldNames.Add(oldName);
                                renameNewNames.Add(newName);
                            }
                        }

                        // With several renames the parent-folder check of the single case is not
                        // applied, and the list may be empty if every entry was dropped.
                        RenameWithProgress(copyFileArea, renameOldNames, renameNewNames);
                    }
                }
            }

            return ScmConstants.S_OK;

        }

        public int OnQueryRenameDirectories(
            [In] IVsProject pProject,
            [In] int cDirs,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkOldNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkNewNames,
            [In] VSQUERYRENAMEDIRECTORYFLAGS[] rgFlags,
            [Out] VSQUERYRENAMEDIRECTORYRESULTS[] pSummaryResult,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSQUERYRENAMEDIRECTORYRESULTS[] rgResults) {
            return ScmConstants.E_NOTIMPL;
        }

        public int OnAfterRenameDirectories(
            [In] int cProjects,
            [In] int cDirs,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkOldNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgszMkNewNames,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] VSRENAMEDIRECTORYFLAGS[] rgFlags) {
            return ScmConstants.E_NOTIMPL;
        }

        public int OnAfterSccStatusChanged(
            [In] int cProjects,
            [In] int cFiles,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] IVsProject[] rgpProjects,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)] int[] rgFirstIndices,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)] string[] rgpszMkDocuments,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 1)] uint[] rgdwSccStatus) {
            return ScmConstants.E_NOTIMPL;
        }
        #endregion

        #region Properties
        public bool Active {
            get {
                return this.active;
            }
        }
        /// <summary>
        /// Write-only. It is read by OnAfterOpenSolution, so it must be set before that event.
        /// </summary>
        public string LoadingControlledSolutionLocation {
            set {
                this.loadingControlledSolutionLocation = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Null means the solution, looked up through the SVsSolution hierarchy that registration
        /// also uses as its key.
        /// </summary>
        public bool IsProjectControlled(IVsHierarchy pHier) {
            if (pHier == null) {
                pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
            }
            return controlledProjects.ContainsKey(pHier);
        }

        /// <summary>
        /// Null means the solution. The answer comes only from the set toggled by
        /// ToggleOfflineStatus.
        /// </summary>
        public bool IsProjectOffline(IVsHierarchy pHier) {
            if (pHier == null) {
                pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
            }
            return offlineProjects.ContainsKey(pHier);
        }

        /// <summary>
        /// Each call flips the hierarchy between offline and online; two calls bring it back to
        /// where it started.
        /// </summary>
        public void ToggleOfflineStatus(IVsHierarchy pHier) {
            if (pHier == null) {
                pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
            }

            if (offlineProjects.ContainsKey(pHier)) {
                offlineProjects.Remove(pHier);
            } else {
                offlineProjects[pHier] = true;
            }
        }

        public string GetTopLevelShare() {
            string cfa;
            return GetTopLevelShare(out cfa);
        }

        public string GetTopLevelShare(out string cfa) {
            string path = sccProvider.GetSolutionDirectory();
            return GetTopLevelShare(path, out cfa);
        }

        /// <summary>
        /// cfa receives the copy file area that holds path, and the share root of path inside that
        /// area is returned.
        /// </summary>
        public string GetTopLevelShare(string path, out string cfa) {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            cfa = client.GetCopyFileArea(path);

            return SandboxUtil.GetShareRoot(cfa, path);
        }

        /// <summary>
        /// Adds individual projects to source control.
        /// Multiple projects with the same share root are grouped together and shared from the common root.
        /// If the solution is not under source control and resides in the project roots, the solution too is added when sharing the projects.
        /// In this case you can also choose to independently share the solution by setting the boolean parameter as true.
        /// </summary>
        /// <param name="hashUncontrolledProjects">Hashtable of projects of type IVSHierarchy to be added</param>
        /// <param name="addSolutionToSourceControl">Boolean to enable sharing of the solution from the common root of all projects being added.</param>
        public void AddProjectsToSourceControl(ref Hashtable hashUncontrolledProjects, bool addSolutionToSourceControl) {
            // sccInteraction is used without a null check, so the interaction service must be
            // available for the share flow to run.
            ISccInteractionService sccInteraction = sccProvider.GetService(typeof(SSccInteractionService)) as ISccInteractionService;

            ICollection projects = hashUncontrolledProjects.Keys;

            //determine if element under source control
            string slndir = sccProvider.GetSolutionDirectory();
            bool supportsSharing;
            // supportsSharing here means a copy file area already holds the solution directory.
            // Otherwise sandbox is the directory above it and the user may be asked to pick one.
            string sandbox = AssumeSandbox(slndir, out supportsSharing);

            List<Pattern> ignoreList = new List<Pattern>();

            // Share roots are keyed with a path comparer so that two spellings of the same folder
            // fall into one group.
            Hashtable groups = new Hashtable(new ResilientPathComparer());
            IList<string> shareRoots = null;
            string solutionRoot = null;

            // Sharing the solution needs a sandbox first. If none exists and the user cancels the
            // location prompt, the whole operation stops. The share root of the solution directory
            // then becomes a group with no projects and the preselected root in the wizard.
            if (addSolutionToSourceControl) {
                if (!supportsSharing) {
                    if (false == sccInteraction.GetSandboxLocation(ref sandbox))
                        return;
                }

                string shareRoot = null;
                IProgressViewer viewer = sccInteraction.GetProgressViewer(ScmUIResources.SHARE_TITLE);
                OperationRunner<object, object> runner =
                    new OperationRunner<object, object>(viewer);
                runner.IsBlocking = true;
                runner.CanCancel = false;
                runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(ScmUIResources.Getting_share_root, slndir), 10);
                    try {
                        monitor.Worked(2);
                        shareRoot = SandboxUtil.GetShareRoot(sandbox, slndir, new SubProgressMonitor(monitor, 5));
                        return null;
                    } finally {
                        monitor.Worked(2);
                        monitor.Done();
                    }
                }, null, null);
                // No share root for the solution turns solution sharing off for the rest of this
                // call, and the projects are still shared.
                if (string.IsNullOrEmpty(shareRoot)) {
                    addSolutionToSourceControl = false;
                } else {
                    shareRoots = new string[] { shareRoot };
                    groups[shareRoot] = new List<IVsHierarchy>();   // contains no projects

                    solutionRoot = shareRoot;
                    ignoreList.AddRange(sccProvider.GetSolutionOnlyExcludeList(sandbox, shareRoot));
                }
            }

            //create and share in one go
            Hashtable projectNames = new Hashtable(new ResilientPathComparer()); //Need list of project names to create a single component name per distinct share root.
            // Projects without a share root are collected here and removed after the loop, because
            // removing them from the table while its Keys are being enumerated would end the
            // enumeration with an exception.
            IList<IVsHierarchy> failures = new List<IVsHierarchy>();

            // any of the non selected projects might be under source control causing us to have to prompt for a sandbox location
            bool first = false;
            // determine share roots
            foreach (IVsHierarchy key in projects) {
                IVsSccProject2 sccProject = (IVsSccProject2)key;
                string projectName = sccProvider.GetProjectFileName(sccProject, true);

                // If the user selected the solution unmanaged, a sandbox would not have been resolved up front, so we should do
                // the first unmanaged project.
                if (!supportsSharing && !addSolutionToSourceControl && !first && !string.IsNullOrEmpty(projectName)) {
                    // When neither the solution's copy file area nor solution sharing gave a
                    // sandbox, the first project with a file name chooses it, and the user may be
                    // asked for a location. Cancelling that prompt ends the whole call.
                    string projectDir = sccProvider.GetProjectDirectory(projectName);
                    sandbox = AssumeSandbox(projectDir, out supportsSharing);
                    first = true;
                    if (!supportsSharing) {
                        if (false == sccInteraction.GetSandboxLocation(ref sandbox))
                            return;                       
                    }
                }

                string shareRoot = null;
                // Each project's share root is computed in a blocking run, so shareRoot is set
                // before it is tested below. A project with an empty file name is treated as a
                // failure.
                if (!string.IsNullOrEmpty(projectName)) {
                    IProgressViewer viewer = sccInteraction.GetProgressViewer(ScmUIResources.SHARE_TITLE);
                    OperationRunner<object, object> runner =
                       new OperationRunner<object, object>(viewer);
                    runner.IsBlocking = true;
                    runner.CanCancel = false;
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.PROPERTIES_PROGRESS, 10);
                        try {
                            monitor.Worked(3);
                            shareRoot = SandboxUtil.GetShareRoot(sandbox, projectName, new SubProgressMonitor(monitor, 5));
                            return null;
                        } finally {
                            monitor.Worked(2);
                            monitor.Done();
                        }
                    }, null, null);
                }
                if (string.IsNullOrEmpty(shareRoot)) {
                    failures.Add(key);
                    continue;
                }

                // groups maps a share root to its hierarchies, and projectNames maps the same root
                // to the project file names. Two projects under C:\s\app end up in one group with
                // two names.
                IList<IVsHierarchy> projectsInRoot = new List<IVsHierarchy>();
                if (groups.ContainsKey(shareRoot)) {
                    projectsInRoot = (IList<IVsHierarchy>)groups[shareRoot];
                } else {
                    groups[shareRoot] = projectsInRoot;
                }
                projectsInRoot.Add(key);

                IList<string> projectsWithName = new List<string>();
                if (projectNames.ContainsKey(shareRoot)) {
                    projectsWithName = (IList<string>)projectNames[shareRoot];
                } else {
                    projectNames[shareRoot] = projectsWithName;
                }

                projectsWithName.Add(projectName);
            }

            //remove failures from hashUncontrolledProjects
            foreach (IVsHierarchy fail in failures) {
                // hashUncontrolledProjects is a ref argument, so the caller's table also loses the
                // projects that could not be shared.
                hashUncontrolledProjects.Remove(fail);
            }

            // nothing to share?
            if (groups.Count <= 0) {
                // Reached when the solution was not shared and no project yielded a share root.
                MessageDialog.Warn(ScmUIResources.SHARE_TITLE, ScmUIResources.NO_SHARE_ROOTS);
                return;
            }

            // exclude entire project subtrees
            foreach (string shareRoot in projectNames.Keys) {
                // The solution-only exclusions were already added for the solution's root, so they
                // are added only for other roots. Project exclusions are added for every root.
                if (solutionRoot == null || !ResilientPath.Equals(solutionRoot, shareRoot)) {
                    ignoreList.AddRange(sccProvider.GetSolutionOnlyExcludeList(sandbox, shareRoot));
                }

                IList<string> projectsWithName = (IList<string>)projectNames[shareRoot];
                ignoreList.AddRange(sccProvider.GetProjectsExcludeList(sandbox, shareRoot, projectsWithName));
            }

            //Convert Hashtable to array for wizard input
            string[] shareRootArray = new string[groups.Count];
            groups.Keys.CopyTo(shareRootArray, 0);
            Hashtable rootProperties = null;
            bool cancelled = false;
            // When a sandbox exists, roots already shared are filtered out using their properties.
            // Without one, every root counts as unshared and no root properties are passed. A
            // cancelled properties query ends the call.
            IList<string> unSharedRoots = supportsSharing ? FilterSharedRoots(sandbox, shareRootArray, out rootProperties, out cancelled) : new List<string>(shareRootArray);
            if (cancelled)
                return;

            ShareWizardInput input = new ShareWizardInput();
            input.Sandbox = sandbox;
            input.ShareRoots = shareRootArray;
            input.SelectedShareRoots = shareRoots;
            // Ignores are reviewed only when no root needs a new share.
            input.ReviewIgnores = unSharedRoots.Count == 0;
            input.DefaultIgnoreList = ignoreList;
            input.ProjectNames = projectNames;
            input.RootProperties = rootProperties;
            input.SelectedItems = sccProvider.GetProjectsForSelectedItems().ToList();
            List<string> subdirList = new List<string>();
            foreach (IList<string> projectNameList in projectNames.Values) {
                subdirList.AddRange(projectNameList);
            }
            input.SubDirectoriesList = subdirList;
            // trim it down to the parent
            for (int i = 0; i < subdirList.Count && !Directory.Exists(subdirList[i]); ++i) {
                // Entries that are not existing directories, such as project file paths, are
                // replaced by their parent folder. The loop stops at the first entry that is
                // already a directory, so entries after it are left as they are.
                input.SubDirectoriesList[i] = ResilientPath.GetDirectoryName(subdirList[i]);
            }

            ShareWizardOutput output;
            // A false result, for example from a cancelled wizard, ends the call before any
            // binding or saving.
            bool wizardResult = sccInteraction.GetWizardOutput(input, out output);
            if (!wizardResult)
                return;

            //Revise list based on what user selected
            List<string> possibleProjectRoots = new List<string>();
            // Roots are removed from unSharedRoots while a copy of it is being iterated, because
            // removing items from the list being enumerated would throw.
            possibleProjectRoots.AddRange(unSharedRoots);

            //Remove share roots that the user decided not to share
            foreach (string shareRoot in possibleProjectRoots) {
                // Roots the user cleared in the wizard are neither shared nor have their projects
                // bound.
                if (!ResilientPath.Contains(output.ShareRoots, shareRoot)) {
                    unSharedRoots.Remove(shareRoot);
                }
            }

            //Remove from hashtable
            foreach (string root in groups.Keys) {
                // Projects in groups whose root was not selected are dropped from the caller's
                // table, so they are neither bound nor registered.
                if (!output.ShareRoots.Contains(root)) {
                    if (groups.Contains(root)) {
                        IList<IVsHierarchy> projectList = (IList<IVsHierarchy>)groups[root];
                        foreach (IVsHierarchy proj in projectList) {
                            hashUncontrolledProjects.Remove(proj);
                        }
                    }
                }
            }

            // These arguments go through RunShareOperation to DoneShareOperation, which uses
            // Projects and ShareSolution to undo the binding if sharing fails.
            ShareArguments_VS args = new ShareArguments_VS();
            args.Output = output;
            args.Sandbox = sandbox;
            args.ShareSolution = addSolutionToSourceControl;
            args.ReviewIgnores = unSharedRoots.Count == 0;
            args.ShareRoots = unSharedRoots;
            args.Projects = new List<IVsHierarchy>();
            foreach (IVsHierarchy project in hashUncontrolledProjects.Keys) {
                args.Projects.Add(project);
            }

            //Update C# runtime objects.
            foreach (IVsHierarchy key in hashUncontrolledProjects.Keys) {

                IVsSccProject2 sccProject = (IVsSccProject2)key;
                // Writes placeholder binding strings and the provider name into each project,
                // which marks it as source controlled in its project file. The project is bound
                // before the share runs, and DoneShareOperation unbinds it on failure.
                sccProject.SetSccLocation("<Project Location In Database>", "<Source Control Database>", "<Local Binding Root of Project>", sccProvider.ProviderName);

                //This wasn't making it to the OnAfterLoadProject event so register it here.
                controlledProjects[key] = null;
            }

            if (addSolutionToSourceControl) {
                IVsHierarchy solutionHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
                controlledProjects[solutionHier] = null;
                // Marks the solution's binding properties dirty so the save below writes them.
                sccProvider.SolutionHasDirtyProps = true;
            }

            // Saves the solution and any dirty project bindings before the cache and the share
            // operation start.
            IVsSolution solution = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
            solution.SaveSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0);

            SyncCache cache = SyncCache.Instance;
            SyncCache_VS cacheVS = cache.CurrentSyncCache as SyncCache_VS;
            if (addSolutionToSourceControl || hashUncontrolledProjects.Keys.Count > 0) {

                string oldCopyFileArea = cache.GetCopyFileArea();
                bool needUpdateIndexes = false;
                // The cache switches copy file area only when it has none or a different one, and
                // only then does SetSolutionPathName get true to refresh its indexes.
                if (oldCopyFileArea == null || !ResilientPath.Equals(oldCopyFileArea, sandbox)) {
                    needUpdateIndexes = true;
                    IProgressViewer viewer = sccInteraction.GetProgressViewer(ScmUIResources.SHARE_TITLE);
                    OperationRunner<object, object> runner =
                       new OperationRunner<object, object>(viewer);
                    runner.IsBlocking = true;
                    runner.CanCancel = false;
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SHARING_SELECTED, 10);
                        try {
                            cache.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 10));
                            return null;
                        } finally {
                            monitor.Done();
                        }
                    }, null, null);
                }

                cacheVS.SetSolutionPathName(sccProvider.GetSolutionFileName(), needUpdateIndexes);
            }

            // Every remaining project is registered with the cache, using the same two file name
            // forms as RegisterSccProject.
            foreach (IVsHierarchy key in hashUncontrolledProjects.Keys) {
                IVsSccProject2 project = (IVsSccProject2)key;
                string projectPath = sccProvider.GetProjectFileName(project);
                controlledProjects[key] = null;
                cacheVS.RegisterSccProject(project, projectPath, sccProvider.GetProjectFileName(project, true), null, null, null, null);
            }

            if (addSolutionToSourceControl) {
                IVsHierarchy solutionHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
                string solutionLocation = sccProvider.GetSolutionFileName();
                controlledProjects[solutionHier] = null;
            }

            IProgressViewer progressViewer = sccInteraction.GetProgressViewer(ScmUIResources.SHARE_TITLE);
            OperationRunner<ShareArguments, ShareResultDTO> shareRunner =
                new OperationRunner<ShareArguments, ShareResultDTO>(progressViewer);
            // The share runner is not marked blocking, so this method can return before sharing
            // finishes. Results, rollback and events are handled in DoneShareOperation.
            shareRunner.Run(RunShareOperation, (ShareArguments)args, DoneShareOperation);
        }

        /// <summary>
        /// Share takes 90 of 100 units, and the finally adds the last 10. The created-workspace and
        /// created-component flags are written into fields for DoneShareOperation to read.
        /// </summary>
        ShareResultDTO RunShareOperation(ShareArguments args, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SHARING_SELECTED, 100);
                return ShareDisconnectUtility.Share(args, out newComponentCreated, out newWorkspaceCreated, out shareToNewComponentWorkspace, new SubProgressMonitor(monitor, 90));
            } finally {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Refreshes the affected workspace view, then either rolls the binding back or reports
        /// symbolic link problems and raises the folders-shared event. A new workspace refreshes
        /// every workspace group, and a new component refreshes only the workspace it was added to.
        /// </summary>
        void DoneShareOperation(ShareArguments args, ShareResultDTO result, bool isCancelled, Exception error) {

            if (newWorkspaceCreated) {
                RefreshMyWorkspaces();
            } else if (newComponentCreated) {
                RefreshWorkspaceWithNewComponent();
            }

            ShareArguments_VS vsargs = null;
            // Rollback happens on cancel, on an error, on reported overlaps, or when a null result
            // comes back while unshared roots were being shared (ReviewIgnores false). When every
            // root was already shared, a null result is accepted.
            if (isCancelled ||
              !args.ReviewIgnores
              && result == null
              || error != null
              || (result != null && result.ShareOverlaps != null && result.ShareOverlaps.Length != 0)) {
                try {
                    if (args is ShareArguments_VS) {
                        vsargs = args as ShareArguments_VS;
                    }
                    if (vsargs == null) {
                        throw new TeamRepositoryException(ScmUIResources.INVALID_SHARE_ARGS);
                    }

                    // Clears the bindings made before the share and then reports the cause. The
                    // return skips the folders-shared event.
                    UnbindProjects(vsargs.Projects, vsargs.ShareSolution);
                    if (error != null) {
                        ExceptionHandler.Handle(ScmUIResources.SHARE_TITLE, ScmUIResources.ERROR_SHARING, error);
                    }
                    if (result != null && result.ShareOverlaps != null && result.ShareOverlaps.Length != 0) {
                        ExceptionHandler.Handle(ScmUIResources.SHARE_TITLE, ScmUIResources.OVERLAPS_DETECTED, error);
                    }
                    return;
                } catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Warning, "SccProviderService::DoneShareOperation: error Unbinding: " + e);
                }
            }

            if (result != null) {
                // Broken or non-interoperable symbolic links are reported only after a share that
                // was not rolled back.
                if (result.CommitDilemma.BrokenLinks != null || result.CommitDilemma.NonInteroperableLinks != null) {
                    GiveSymlinkWarnings(result);
                }
            }

            // Listeners get the sandbox and the roots that were newly shared, and not every root
            // shown in the wizard.
            List<string> shareRoots = new List<string>();
            shareRoots.AddRange(args.ShareRoots);
            ScmEventMediator.DefaultInstance.OnFoldersShared(args.Sandbox, shareRoots);
        }

        /// <summary>
        /// The NeverPromptForBrokenLinks preference turns these warnings off completely.
        /// </summary>
        void GiveSymlinkWarnings(ShareResultDTO resultDto) {
            if (!ScmPreferences.Instance.NeverPromptForBrokenLinks) {
                CheckinUndoUtility.GiveSymbolicLinkRelatedWarning(resultDto.CommitDilemma.BrokenLinks, resultDto.CommitDilemma.NonInteroperableLinks);
            }
        }

        void RefreshWorkspaceWithNewComponent() {
            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
        }

        void RefreshMyWorkspaces() {
            ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
        }

        /// <summary>
        /// Disconnects projects and/or solution from source control.
        /// If the solution, or any projects not of the solution folder type, are going to be disconnected, then the root of the solution is also prompted for disconnection before proceeding.
        /// </summary>
        /// <param name="parent">Determines how to display the progress of the dissconnect operation</param>
        /// <param name="hashControlledProjects">List of projects (IVSHierarchy) to be disconnected</param>
        /// <param name="removeSolutionFromSourceControl">Boolean to also disconnect the solution from source control</param>
        public void DisconnectProjectsFromSourceControl(DependencyObject parent, ref Hashtable hashControlledProjects, bool removeSolutionFromSourceControl) {
            // Finds the sandbox from the solution directory, or from the first project when
            // neither a sandbox nor the solution is involved. It collects the share roots to
            // disconnect and asks the user about project roots that are shared. The disconnect
            // then runs in a second operation, and its completion unbinds the projects.
            string slndir = sccProvider.GetSolutionDirectory();

            //determine if element under source control
            bool supportsSharing;
            string sandbox = AssumeSandbox(slndir, out supportsSharing);

            //determine if element under source control
            IList<IVsHierarchy> projects = new List<IVsHierarchy>();
            bool first = false;
            foreach (IVsHierarchy key in hashControlledProjects.Keys) {
                IVsSccProject2 sccProject = (IVsSccProject2)key;
                string projectName = sccProvider.GetProjectFileName(sccProject, true);
                // This fallback does not prompt for a location. If the project also has no copy
                // file area, supportsSharing stays false and no share roots are collected.
                if (!supportsSharing && !removeSolutionFromSourceControl && !first && !string.IsNullOrEmpty(projectName)) {
                    string projectDir = sccProvider.GetProjectDirectory(projectName);
                    sandbox = AssumeSandbox(projectDir, out supportsSharing);
                    first = true;
                }
                projects.Add(key);
            }

            DisconnectArguments_VS args = new DisconnectArguments_VS();
            args.Projects = projects;
            args.IncludesSolution = removeSolutionFromSourceControl;
            args.Sandbox = sandbox;

            IList<string> shareRoots = new List<string>();
            List<string> addRoots = new List<string>();
            // shareRoots holds the solution root when the solution is included, plus each distinct
            // project root. addRoots holds only the project roots, which may need confirmation.
            if (supportsSharing) {

                string slnRoot = SandboxUtil.GetShareRoot(sandbox, slndir);
                if (removeSolutionFromSourceControl && !string.IsNullOrEmpty(slnRoot)) {
                    shareRoots.Add(slnRoot);
                }

                foreach (IVsHierarchy key in hashControlledProjects.Keys) {
                    IVsSccProject2 sccProject = (IVsSccProject2)key;
                    string projectName = sccProvider.GetProjectFileName(sccProject, true);
                    string shareRoot = string.IsNullOrEmpty(projectName) ? null : SandboxUtil.GetShareRoot(sandbox, projectName);
                    // ResilientPath.Contains keeps a root shared by several projects from being
                    // listed twice. A project root equal to the solution root is not added to
                    // addRoots.
                    if (!string.IsNullOrEmpty(shareRoot) && !ResilientPath.Contains(shareRoots, shareRoot)) {
                        shareRoots.Add(shareRoot);
                        addRoots.Add(shareRoot);
                    }
                }
                // if share roots are going to be removed - prompt user
            }

            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(parent as System.Windows.FrameworkElement, ScmUIResources.DISCONNECT_TITLE);
            OperationRunner<object, ResourcePropertiesDTO[]> runner = new OperationRunner<object, ResourcePropertiesDTO[]>(progressDialog);
            runner.IsBlocking = true;

            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            runner.Run(new OperationRunner<object, ResourcePropertiesDTO[]>.RunWithProgress(delegate(object nullObj, IProgressMonitor monitor) {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try {
                    // With no project roots, the worker returns null and no properties are
                    // fetched.
                    if (addRoots.Count > 0) {
                        return fsClient.GetResourceProperties(sandbox, addRoots.ToArray(), new SubProgressMonitor(monitor, 10));
                    }
                    return null;
                } finally {
                    monitor.Done();
                }
            }),
              null,
              delegate(object nullObj, ResourcePropertiesDTO[] addRootProps, bool isCancelled, Exception error) {
                  if (isCancelled)
                      return;

                  // Only project roots that are actually shared stay in addRoots. If the
                  // properties came back null, addRoots keeps every project root, so the warning
                  // lists all of them.
                  if (addRootProps != null) {
                      addRoots.Clear();
                      foreach (ResourcePropertiesDTO rProp in addRootProps) {
                          if (rProp.Shared) {
                              addRoots.Add(rProp.FullPath);
                          }
                      }
                  }

                  // present warning
                  if (addRoots.Count > 0) {
                      string[] addRootRelPaths = new string[addRoots.Count];
                      for (int i = 0; i < addRoots.Count; i++) {
                          addRootRelPaths[i] = fsClient.GetRelativePath(addRoots[i]);
                      }
                      string message = string.Join("\n", addRootRelPaths);
                      MessageBoxResult result = MessageDialog.YesNoCancel(ScmUIResources.DISCONNECT_TITLE, String.Format(ScmUIResources.DISCONNECT_WARNING, message), MessageBoxResult.Yes);
                      // Yes disconnects all roots. No keeps the project roots shared, while the
                      // projects are still unbound afterwards. Cancel ends the operation without
                      // any change.
                      switch (result) {
                          case MessageBoxResult.Yes:
                              break; // continue
                          case MessageBoxResult.No:
                              foreach (string addRoot in addRoots) {
                                  shareRoots.Remove(addRoot);
                              }
                              break;
                          case MessageBoxResult.Cancel:
                              return;
                      }
                  }

                  // The second run shares the first one's progress dialog and is started from
                  // inside its completion delegate.
                  args.ShareRoots = shareRoots;
                  OperationRunner<DisconnectArguments, object> runner2 = new OperationRunner<DisconnectArguments, object>(progressDialog);
                  runner2.Run(DoDisconnectWork, args, this.DisconnectWorkerCompleted);
              });
        }

        private object DoDisconnectWork(DisconnectArguments args, IProgressMonitor monitor) {
            return ShareDisconnectUtility.Disconnect(args, monitor);
        }

        /// <summary>
        /// A cancelled disconnect changes nothing. After an error only the error is reported and
        /// the projects stay bound. After success the bindings are cleared first and then the
        /// folders-disconnected event is raised.
        /// </summary>
        private void DisconnectWorkerCompleted(DisconnectArguments args, object result, bool isCancelled, Exception error) {
            if (isCancelled)
                return;

            if (error != null) {
                ExceptionHandler.Handle(ScmUIResources.DISCONNECT_TITLE, ScmUIResources.COULD_NOT_DISCONNECT, error);
            } else {
                try {
                    DisconnectArguments_VS vsargs = null;
                    if (args is DisconnectArguments_VS) {
                        vsargs = args as DisconnectArguments_VS;
                    }
                    if (vsargs == null) {
                        throw new TeamRepositoryException(ScmUIResources.INVALID_SHARE_ARGS);
                    }

                    UnbindProjects(vsargs.Projects, args.IncludesSolution);

                    List<string> shareRoots = new List<string>();
                    shareRoots.AddRange(args.ShareRoots);
                    ScmEventMediator.DefaultInstance.OnFoldersDisconnected(args.Sandbox, shareRoots);

                } catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Warning, "SccProviderService::DisconnectWorkerCompleted: error unbinding: " + e);
                }
            }
        }

        /// <summary>
        /// Handles the unbinding of a list of VS Hierarchy items from source control.
        /// </summary>
        /// <param name="chosenProjects">Lists the VS hierarchy items to unbind from source control.</param>
        /// <param name="includesSolution">Determines if the solution should also be unbound from source control.</param>
        public void UnbindProjects(IList<IVsHierarchy> chosenProjects, bool includesSolution) {
            //Update C# runtime objects.
            foreach (IVsHierarchy key in chosenProjects) {
                IVsSccProject2 sccProject = (IVsSccProject2)key;
                // Empty strings clear the binding stored in the project, and the unregister call
                // removes it from controlledProjects and the cache.
                sccProject.SetSccLocation(string.Empty, string.Empty, string.Empty, string.Empty);
                UnregisterSccProject(sccProject);
            }

            if (includesSolution) {
                // Marks the solution's binding properties dirty so the save below writes the
                // removal.
                sccProvider.SolutionHasDirtyProps = true;
                UnregisterSccProject(null);
            }

            IVsSolution solution = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
            solution.SaveSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0);
        }

        public void AddFileToSourceControl(string file) {

        }

        /// <summary>
        /// Saves the solution first. A non-zero result, such as a failed or cancelled save, stops
        /// the check-in.
        /// </summary>
        public void CheckinFiles(string[] files) {
            IVsSolution solution = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
            if (solution.SaveSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0) != 0) {
                return;
            }

            string sandbox;
            string sharedir = GetTopLevelShare(out sandbox);
            // Each file overwrites sharedir and sandbox, so the values of the last file are used
            // for the whole check-in. With no files, those of the solution directory are used.
            foreach (string file in files) {
                sharedir = GetTopLevelShare(file, out sandbox);
            }

            // No copy file area for the chosen path means there is nothing to check in.
            if (sandbox == null)
                return;

            CheckinUndoUtility.CheckIn(sandbox, sharedir, files, false, null);
        }

        /// <summary>
        /// Delivers the given files through the share root and sandbox of the last file, as in
        /// CheckinFiles, with two-way synchronisation of pending changes.
        /// </summary>
        public void DeliverFiles(string[] files) {
            string sandbox;
            string sharedir = GetTopLevelShare(out sandbox);
            foreach (string file in files) {
                sharedir = GetTopLevelShare(file, out sandbox);
            }

            if (sandbox == null)
                return;

            DeliverScmPreferences options
              = new DeliverScmPreferences(
                false,
                DeliverScmPreferences.PendingChangesOption.DeliverWithTwoWaySync);
            // Shows the change set picker. Returning null when the dialog is not confirmed lets
            // the deliver code tell a cancel from a selection.
            options.PickChangeSetsCallback = delegate(DeliverData deliverData) {
                DeliverChangeSetDialog dialog = new DeliverChangeSetDialog(deliverData);
                bool? result = WPFUtil.ShowModalDialog(dialog);
                if (!(result.GetValueOrDefault() && result.HasValue)) {
                    return null;
                }
                return dialog.PickedChangeSets;
            };

            // The delivery runs in the callback, so it starts only after the login step.
            DeliverFilesUtility.DoLoginBeforeDeliver(sandbox, sharedir, new ThreadStart(delegate {
                DeliverFilesUtility.Deliver(sandbox, sharedir, files, options);
            }));

        }

        /// <summary>
        /// -1 never matches a list count, so this form scans every controlled hierarchy.
        /// </summary>
        public IList<VSITEMSELECTION> GetControlledProjectsContainingFile(string file) {
            return GetControlledProjectsContainingFile(file, -1);
        }

        /// <summary>
        /// Returns one VSITEMSELECTION for each controlled hierarchy that contains file; the
        /// solution entry has itemid VSITEMID_ROOT and a null pHier. The count is checked after
        /// each hierarchy, so numberOfProjects 1 returns as soon as the first match is added, and 0
        /// or -1 never stops early.
        /// </summary>
        public IList<VSITEMSELECTION> GetControlledProjectsContainingFile(string file, int numberOfProjects) {
            IList<VSITEMSELECTION> projects = new List<VSITEMSELECTION>();

            foreach (IVsHierarchy key in controlledProjects.Keys) {
                //Evaluate for solution item
                IVsHierarchy solutionHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
                if (solutionHier == key) {
                    if (file.ToLower().CompareTo(sccProvider.GetSolutionFileName().ToLower()) == 0) {
                        VSITEMSELECTION solutionSel;
                        solutionSel.itemid = VSConstants.VSITEMID_ROOT;
                        solutionSel.pHier = null;
                        projects.Add(solutionSel);
                    }
                } else {
                    IVsProject project = key as IVsProject;
                    VSDOCUMENTPRIORITY[] rDocPriority = new VSDOCUMENTPRIORITY[1];
                    uint rItemId;
                    int rAnyMatch;

                    if (project != null) {
                        if (project.IsDocumentInProject(file, out rAnyMatch, rDocPriority, out rItemId) == ScmConstants.S_OK) {
                            if (rAnyMatch != 0) {
                                VSITEMSELECTION projSel;
                                projSel.itemid = rItemId;
                                projSel.pHier = key;
                                projects.Add(projSel);
                            }
                        }
                    }
                }

                //jump out when we have found the specified number of projects plus solution that contain the current file
                if ((projects != null) && (projects.Count == numberOfProjects)) {
                    return projects;
                }
            }

            return projects;
        }

        /// <summary>
        /// Lets other code skip work while the solution is being torn down.
        /// </summary>
        public bool IsSolutionClosing {
            get {
                return isSolutionClosing;
            }
        }

        /// <summary>
        /// The image list is built once. The BaseIndex of the first call is kept, and later calls
        /// return the same handle even if they pass another base.
        /// </summary>
        public int GetCustomGlyphList(uint BaseIndex, out IntPtr pdwImageListHandle) {
            if (customSccGlyphsImageList == null) {
                customSccGlyphBaseIndex = BaseIndex;
                customSccGlyphsImageList = new ImageList();
                // Pixels of colour 255,0,255 are drawn transparent. The strip is cut into 7×16
                // images whose order must match the CustomSccGlyphs values.
                customSccGlyphsImageList.TransparentColor = System.Drawing.Color.FromArgb(255, 0, 255);
                customSccGlyphsImageList.ImageSize = new System.Drawing.Size(7, 16);
                System.Drawing.Image strip1 = ScmUIImages.SccGlyphs;
                customSccGlyphsImageList.Images.AddStrip(strip1);
            }
            pdwImageListHandle = customSccGlyphsImageList.Handle;
            return ScmConstants.S_OK;
        }

        public int OnAfterAttributeChange(
           uint docCookie,
           uint grfAttribs) {
            return ScmConstants.S_OK;
        }

        public int OnAfterDocumentWindowHide(
           uint docCookie,
           IVsWindowFrame pFrame) {
            return ScmConstants.S_OK;
        }

        public int OnAfterFirstDocumentLock(
           uint docCookie,
           uint dwRDTLockType,
           uint dwReadLocksRemaining,
           uint dwEditLocksRemaining) {
            return ScmConstants.S_OK;
        }

        public int OnAfterSave(
           uint docCookie) {
            /*
             This is a safety method to ensure that the project is updated with a glyph
             after document save as this is currently a problem for Windows CE projects.
             */
            if (active) {
                // Looks up the saved document's path and hierarchy item in the running document
                // table. Only documents inside a copy file area and held by a controlled project
                // are rescanned.
                IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)sccProvider.GetService(typeof(SVsRunningDocumentTable));
                uint rdtFlags;
                uint readlocks;
                uint editlocks;
                string pbstrMkDocument;
                IVsHierarchy phierHier;
                uint itemidNode;
                IntPtr ppunkDocData;

                rdt.GetDocumentInfo(docCookie, out rdtFlags, out readlocks, out editlocks, out pbstrMkDocument, out phierHier, out itemidNode, out ppunkDocData);

                // refresh any controlled path
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string copyFileArea = client.GetCopyFileArea(pbstrMkDocument);
                if (!string.IsNullOrEmpty(copyFileArea)) {
                    // find if element belongs to controlled project
                    IList<VSITEMSELECTION> projectItem = GetControlledProjectsContainingFile(pbstrMkDocument);
                    // A document in a copy file area but outside every controlled project is not
                    // refreshed.
                    if (projectItem.Count > 0) {
                        // The node's files are refreshed when the hierarchy lists any. Otherwise
                        // only the saved document path is refreshed.
                        IList<string> files = sccProvider.GetNodeFiles(phierHier, itemidNode);
                        if (files.Count > 0) {
                            // refresh the directories that info is needed on
                            string[] items = new string[files.Count];
                            files.CopyTo(items, 0);
                            client.RefreshResourcesInBackground(copyFileArea, items);
                        } else {
                            client.RefreshResourceInBackground(copyFileArea, pbstrMkDocument);
                        }
                    }
                }
            }
            return ScmConstants.S_OK;
        }

        public int OnBeforeDocumentWindowShow(
           uint docCookie,
           int fFirstShow,
           IVsWindowFrame pFrame) {
            return ScmConstants.S_OK;
        }

        public int OnBeforeLastDocumentUnlock(
           uint docCookie,
           uint dwRDTLockType,
           uint dwReadLocksRemaining,
           uint dwEditLocksRemaining) {
            return ScmConstants.S_OK;
        }



        /// <summary>
        /// Shares the solution together with every loaded project that can be controlled, through
        /// the same wizard flow as individual projects.
        /// </summary>
        public int AddNewSolutionToSourceControl() {
            Hashtable controllableProjects = sccProvider.GetLoadedControllableProjectsEnum();
            AddProjectsToSourceControl(ref controllableProjects, true);
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// Text Visual Studio shows for the add-new-solution-to-source-control action.
        /// </summary>
        public int GetDisplayStringForAction(out String pbstrActionName) {
            pbstrActionName = ScmUIResources.SHARE_SOLUTION_IN_JAZZ;
            return ScmConstants.S_OK;
        }

        /// <summary>
        /// These three accessors forward to the provider's tool window views.
        /// </summary>
        public SearchView GetSearchView() {
            return sccProvider.GetSearchView();
        }

        public ChangeSetExplorerView GetChangeSetExplorerView() {
            return sccProvider.GetChangeSetExplorerView();
        }

        public AbstractPendingChangesControl GetPendingChangesView() {
            return sccProvider.GetPendingChangesView();
        }

        /// <summary>
        /// Offsets into the custom glyph strip, added to customSccGlyphBaseIndex. The order must
        /// match the images in ScmUIImages.SccGlyphs.
        /// </summary>
        private enum CustomSccGlyphs {
            Loaded = 0,
            Incoming,
            Outgoing,
            Conflict
        }

        private string AssumeSandbox(string shareDir) {
            bool exists;
            return AssumeSandbox(shareDir, out exists);
        }

        /// <summary>
        /// Returns the copy file area holding shareDir and sets exists to true. Otherwise it
        /// returns the parent of shareDir with exists false. Example: C:\w\app\app.csproj outside
        /// any copy file area gives C:\w\app.
        /// </summary>
        private string AssumeSandbox(string shareDir, out bool exists) {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            string sandbox = client.GetCopyFileArea(shareDir);
            exists = sandbox != null;
            if (!exists) {
                sandbox = ResilientPath.GetDirectoryName(shareDir);
            }
            return sandbox;
        }

        /// <summary>
        /// Fetches properties for each share root and returns those not yet shared. rootProperties
        /// maps full paths to their properties. On error or a null result, the list and the table
        /// are empty and cancelled is false.
        /// </summary>
        private IList<String> FilterSharedRoots(string sandbox, string[] shareRoots, out Hashtable rootProperties, out bool cancelled) {
            IList<string> unSharedRoots = new List<string>();
            ResourcePropertiesDTO[] retRootProperties = null;
            bool retCancelled = false;
            ISccInteractionService sccInteraction = sccProvider.GetService(typeof(SSccInteractionService)) as ISccInteractionService;
            IProgressViewer viewer = sccInteraction.GetProgressViewer(ScmUIResources.SHARE_TITLE);
            OperationRunner<object, ResourcePropertiesDTO[]> runner = new OperationRunner<object, ResourcePropertiesDTO[]>(viewer);
            runner.IsBlocking = true;
            // The results are written by the completion delegate into captured locals, which are
            // read after Run returns, with the runner set to block.
            runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try {
                    FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
                    return filesystemClient.GetResourceProperties(sandbox, shareRoots, new SubProgressMonitor(monitor, 10));
                } finally {
                    monitor.Done();
                }
            }, null, delegate(object nullObj, ResourcePropertiesDTO[] result, bool isCancelled, Exception error) {
                // A cancel is passed back so that AddProjectsToSourceControl can stop before the
                // wizard opens.
                retCancelled = isCancelled;
                if (isCancelled)
                    return;

                if (result == null || error != null) {
                    if (error != null) {
                        ExceptionHandler.Handle(ScmUIResources.SHARE_TITLE, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                    }
                    return;
                }
                retRootProperties = result;

                if (result != null) {
                    foreach (ResourcePropertiesDTO props in result) {
                        if (!props.Shared) {
                            unSharedRoots.Add(props.FullPath);
                        }
                    }
                }
            });

            // A path comparer is used so that the wizard can look up a root's properties under any
            // spelling of that path.
            rootProperties = new Hashtable(new ResilientPathComparer());
            if (retRootProperties != null) {
                foreach (ResourcePropertiesDTO props in retRootProperties) {
                    rootProperties[props.FullPath] = props;
                }
            }

            cancelled = retCancelled;
            return unSharedRoots;
        }

        /// <summary>
        /// Hooks the project commands of the IDE: reloading a project sets the reload flag, and
        /// adding a new or existing project clears it, so an added project is shared again.
        /// </summary>
        public void InterceptProjectEvents(EnvDTE80.DTE2 dte2) {
            // The three command IDs come from the standard 97 command set, whose GUID is formatted
            // with braces as the DTE lookup expects.
            string guidStd97 = VSConstants.GUID_VSStandardCommandSet97.ToString("B");
            // "Reload Project" of the Solution Explorer runs the command that loads an unloaded project.
            reloadProjectEvent = dte2.Events.get_CommandEvents(guidStd97, (int)VSConstants.VSStd97CmdID.LoadUnloadedProject);
            // Reload sets the flag, and the add-new and add-existing commands clear it, so a later
            // project add is shared again.
            reloadProjectEvent.BeforeExecute += cmd_PreReloadProject;
            addNewProjectEvent = dte2.Events.get_CommandEvents(guidStd97, (int)VSConstants.VSStd97CmdID.AddNewProject);
            addNewProjectEvent.BeforeExecute += cmd_PostReloadProject;
            addExistingProjectEvent = dte2.Events.get_CommandEvents(guidStd97, (int)VSConstants.VSStd97CmdID.AddExistingProject);
            addExistingProjectEvent.BeforeExecute += cmd_CancelReloadProject;
        }

        /// <summary>
        /// The flag stays set until one of the add-project commands runs, since nothing else clears
        /// it after the reload finishes.
        /// </summary>
        private void cmd_PreReloadProject(string guid, int id, object customIn, object customOut, ref bool cancelDefault) {
            bReloading = true;
        }

        /// <summary>
        /// Despite its name, this handler is attached to the add-new-project command, so adding a
        /// new project re-enables automatic sharing.
        /// </summary>
        private void cmd_PostReloadProject(string guid, int id, object customIn, object customOut, ref bool cancelDefault) {
            bReloading = false;
        }

        private void cmd_CancelReloadProject(string guid, int id, object customIn, object customOut, ref bool cancelDefault) {
            bReloading = false;
        }
        #endregion
    }
}
