/*
 * Wires Visual Studio menu commands, build events and interface calls to the source-control tool
 * windows and editors, plus daemon start-up and package teardown. Most window accessors follow one
 * pattern: FindToolWindow by type and instance id, check that the pane and its Frame exist, throw
 * if not, then call Frame.Show through ErrorHandler.ThrowOnFailure. Port editor, search and
 * history windows can have several instances; counter fields hold the next free id, lookups scan
 * ids below the counter to reuse a window, and creation takes the counter's value and then
 * advances it. The BeforeQueryStatus handlers enable their command only while sccService.Active is
 * true.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.options;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.portui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.foundation.ui.search;
using System.Windows.Threading;
using com.ibm.team.scm.ui.filebrowser;
using SCMResources = com.ibm.team.scm.ui.resources.ScmUIResources;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.events;
using com.ibm.team.scm.common.events;
using com.ibm.team.feeds;
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.preferences;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.scm.ui.editors.graphicalbaseline;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.embeddedwebui;
using System.Windows.Automation.Peers;
using System.Windows.Forms;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Security.Authentication;

using IScmFunctions = com.ibm.team.filesystem.client.IScmFunctions;
using SandboxWorkspaceActivityEventArgs = com.ibm.team.filesystem.common.events.SandboxWorkspaceActivityEventArgs;

namespace com.ibm.team.scm.ui
{
    public sealed partial class JazzSccProvider : Package,
        IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions,
        IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner,
		IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider,
        IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
    {
        #region Properties

        /// <summary>
        /// Read-only exposure of the strProviderName field; nothing is computed here.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return strProviderName;
            }
        }

        #endregion

        #region Events

        #region Settings And Options
        /// <summary>
        /// Query-status handler for the LCS editor command; the as-cast means a sender that is not
        /// an OleMenuCommand leaves the command state untouched.
        /// </summary>
        private void CanOpenLCSEditor(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (null != command)
            {
                command.Enabled = this.sccService.Active;
            }
        }

        /// <summary>
        /// The package does not open the editor itself; it raises the LCS-open notification on the
        /// shared ScmEventMediator and lets its listeners act.
        /// </summary>
        private void OpenLCSEditor(object sender, EventArgs e)
        {
            ScmEventMediator.DefaultInstance.OnLCSOpen();
        }

        /// <summary>
        /// Runs for every build regardless of Scope and Action, collecting the current error list
        /// from the solution build output and forwarding it to the build event mediator.
        /// </summary>
        public void BuildEvents_OnBuildDone(EnvDTE.vsBuildScope Scope, EnvDTE.vsBuildAction Action)
        {
            com.ibm.team.foundation.core.events.SolutionBuildEventMediator.DefaultInstance.OnBuildDone(SolutionBuildOutputUtil.GetErrorList());
        }

        // Held so the COM event source stays alive while the handler is attached.
        private EnvDTE.BuildEvents buildEvents;

        /// <summary>
        /// If no DTE2 is available nothing is attached and build-done notifications are never
        /// forwarded; the BuildEvents object is stored in the field before the handler is added.
        /// </summary>
        private void SetupBuildHandlers()
        {
            EnvDTE80.DTE2 dte2 = GetDTE2();
            if (dte2 != null)
            {
                buildEvents = dte2.Events.BuildEvents;
                buildEvents.OnBuildDone += BuildEvents_OnBuildDone;
            }
        }

        /// <summary>
        /// Returns null when the DTE service is absent or its Application is not a DTE2, so callers
        /// must handle null.
        /// </summary>
        private EnvDTE80.DTE2 GetDTE2()
        {
            EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte == null)
            {
                return null;
            }
            return dte.Application as EnvDTE80.DTE2;
        }

        /// <summary>
        /// Handles the daemon's not-logged-in notice by asking the filesystem client which
        /// repositories to log out from and calling Logout on each; the NullProgressMonitor means
        /// no progress is reported for the query.
        /// </summary>
        private void OnDaemonNotLoggedIn(object sender, EventArgs e)
        {
            List<ITeamRepository> notLoggedIn = FilesystemClient.DefaultInstance.GetRepositoriesToLogoutFrom(new NullProgressMonitor());
            foreach (ITeamRepository repo in notLoggedIn)
            {
                repo.Logout();
            }
        }
        
        /// <summary>
        /// Runs daemon start-up through an OperationRunner whose progress goes to the status bar;
        /// the viewer captures Dispatcher.CurrentDispatcher, the dispatcher of whichever thread
        /// calls this method.
        /// </summary>
        private void StartDaemon()
        {
            VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, CommonMessages.ERROR_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer); 

            runner.Run(delegate(Object repository, IProgressMonitor monitor)
            {
                // One unit of work is begun under the STARTING_DAEMON label, and requesting the
                // filesystem REST client is that unit; the finally block ends the monitor even
                // when the request throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMResources.STARTING_DAEMON, 1);
                try
                {
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);
                }
                finally
                {
                    monitor.Done();
                }
                // The runner is typed object to object, so the work returns null and is started
                // with null for both remaining arguments.
                return null;
            }, null, null);
        }

        #region IDisposable Members

		/// <summary>
		/// Logs entry at Warning level, disposes sccService only if it was created, then disposes
		/// the extender, and only afterwards calls the base Package disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format(CultureInfo.CurrentUICulture, "Entering Dispose() of: {0}", this.ToString()));

            if (sccService != null)
			{
                sccService.Dispose();
            }

			DisposeExtender();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Deliberately empty: an active-state change requires no work here.
        /// </summary>
        public void OnActiveStateChange()
        {
        }

        #endregion
        #endregion

        #region Pending Changes

        /// <summary>
        /// Enables the Pending Changes command only while the source-control service is active.
        /// </summary>
        private void PendingChanges_BeforeQueryStatus(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Enabled = this.sccService.Active;
        }


        /// <summary>
        /// Menu handler that discards its arguments and shows the Pending Changes window.
        /// </summary>
        private void ShowToolWindow_PendingChangesView(object sender, EventArgs e)
        {
            ShowToolWindow_PendingChangesView();
        }

        /// <summary>
        /// Looks up instance 0 without creating it, so callers can query the view without forcing
        /// the window open; returns null when the pane or its frame does not exist yet.
        /// </summary>
        public AbstractPendingChangesControl GetPendingChangesView()
        {
            ToolWindowPane window = this.FindToolWindow(typeof(PendingChangesToolWindow), 0, false);
            if (window == null || window.Frame == null)
            {
                return null;
            }

            return ((PendingChangesToolWindow)window).PendingChangesView;
        }

        /// <summary>
		/// This function creates the tool window if it doesn't exist, and then shows it. If we
		/// are visible all this function will do is to give the window focus.
		/// </summary>
		/// <returns> PendingChangesToolWindow </returns>
        public PendingChangesToolWindow ShowToolWindow_PendingChangesView()
		{
			// Pending Changes is a single-instance window, always id 0; passing true creates it on
			// first use.
			ToolWindowPane window = this.FindToolWindow(typeof (PendingChangesToolWindow), 0, true);
			if ((null == window) || (null == window.Frame))
			{
				throw new COMException(SCMResources.CanNotCreateWindow);
			}

			IVsWindowFrame frame = (IVsWindowFrame) window.Frame;
			// ThrowOnFailure turns a failing HRESULT from Show into an exception instead of
			// silently ignoring it.
			ErrorHandler.ThrowOnFailure(frame.Show());
			return ((PendingChangesToolWindow) window);
		}

        /// <summary>
        /// Starting to track a sandbox workspace brings the Pending Changes window forward.
        /// </summary>
        private void OnTrackWorkspace(Object sender, SandboxWorkspaceActivityEventArgs e)
        {
            ShowToolWindow_PendingChangesView();
        }

        /// <summary>
        /// Explicit interface implementation that routes to the same show method and discards the
        /// returned window.
        /// </summary>
        void IPendingChangesViewProvider.ShowPendingChangesToolWindow()
        {
            ShowToolWindow_PendingChangesView();
        }

        #endregion

        #region Port Editor

        /// <summary>
        /// Scans ids 0 to numPortEditorToolWindowCreated minus one for a live, not disposed pane
        /// whose TabbedPortEditor Input equals input; for example, with the counter at 3 and a
        /// match at id 1, window 1 is shown and returned. With no match and create false, it throws
        /// COMException rather than returning null.
        /// </summary>
        public PortEditorToolWindow GetPortEditorToolWindow(PortEditorInput input, bool create)
        {
            ToolWindowPane portEditorWindow = null;

            //Need to find the port editor toolwindow that has the corresponding input
            for (int index = 0; index < numPortEditorToolWindowCreated; index++)
            {
                ToolWindowPane window = this.FindToolWindow(typeof(PortEditorToolWindow), index, false);
                if ((window != null) && (window.Frame != null) && (window is PortEditorToolWindow))
                {
                    PortEditorToolWindow ceWindow = window as PortEditorToolWindow;
                    // Panes whose controller is null or whose window was disposed are skipped, so
                    // a closed editor is never reused for the same input.
                    com.ibm.team.filesystem.ui.portui.TabbedPortEditor controller = ceWindow.GetPortEditorControl();
                    if ((controller != null) &&
                        (!ceWindow.IsToolWindowDisposed) &&
                        (input.Equals(controller.Input)))
                    {
                        //This is the window we want
                        portEditorWindow = window;
                        break;
                    }
                }
            }


            //We didn't find an existing editor

            //See if we should create a new one
            if (null == portEditorWindow)
            {
                if (create)
                {
                    // Post-increment: with the counter at 3 the new pane gets id 3 and the counter
                    // becomes 4, so later scans include it.
                    portEditorWindow = this.FindToolWindow(typeof(PortEditorToolWindow), numPortEditorToolWindowCreated++, true);
                }
            }

            // A found window is shown too, so even a lookup with create false brings the matching
            // editor to the front.
            if ((null == portEditorWindow) || (null == portEditorWindow.Frame) || (!(portEditorWindow is PortEditorToolWindow)))
            {
                throw new COMException(SCMResources.CanNotCreateWindow);
            }

            IVsWindowFrame frame = (IVsWindowFrame)portEditorWindow.Frame;
            ErrorHandler.ThrowOnFailure(frame.Show());
            return ((PortEditorToolWindow)portEditorWindow);
        }

        /// <summary>
        /// Unlike GetPortEditorToolWindow this never throws; any failure from Show is logged at
        /// Warning level (type name, message, stack trace) and reported as false.
        /// </summary>
        private bool ShowToolWindow_PortEditor(ToolWindowPane window)
        {
            bool fShown = false;
            if (window != null && window.Frame != null)
            {
                try
                {
                    IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
                    ErrorHandler.ThrowOnFailure(frame.Show());
                    fShown = true;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("{0} thrown", e.GetType().Name));
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.StackTrace);
                }
            }

            return fShown;
        }

        /// <summary>
        /// Passes create true, so a port editor is opened for input if none exists yet, and its
        /// tabbed editor control is returned.
        /// </summary>
        public com.ibm.team.filesystem.ui.portui.TabbedPortEditor GetPortEditorView(PortEditorInput input)
        {
            ToolWindowPane window = GetPortEditorToolWindow(input, true);
            if ((window == null) || (window.Frame == null))
            {
                return null;
            }

            return ((PortEditorToolWindow)window).GetPortEditorControl();
        }

        /// <summary>
        /// Looks up without creating; when no editor matches, GetPortEditorToolWindow throws and
        /// the catch block logs the failure at Info level, so closing an editor that is not open
        /// has no other effect.
        /// </summary>
        public void ClosePortEditor(PortEditorInput input)
        {
            try
            {
                ToolWindowPane window = GetPortEditorToolWindow(input, false);
                if ((window == null) || (window.Frame == null))
                {
                    //Do nothing
                    return;
                }

                //Close the window (if it still exists, and handle being run from a background thread)
                IVsWindowFrame windowFrame = window.Frame as IVsWindowFrame;
                if (windowFrame != null)
                {
                    // The frame is closed first, then the pane is disposed; the disposed flag is
                    // what makes GetPortEditorToolWindow skip this pane on later scans.
                    windowFrame.CloseFrame(65792u);
                }

                //Release any resources normally held by the tool window
                ((PortEditorToolWindow)window).Dispose();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to programatically close the Port Editor for input: " + e);
            }
        }

        #endregion Port Editor

        #region Graphical Baseline



        /// <summary>
        /// Editors are keyed by "graph" followed by the component id, giving one graphical baseline
        /// editor per component. An existing editor is refreshed with the new input and shown;
        /// otherwise the input is set before CreateSimpleEditor so the editor is built with it.
        /// </summary>
        public void OpenGraphicalBaselineView(GraphicalBaselineInput input)
        {
            bool exists;
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(null, "graph" + input.ComponentId, out exists, GraphicalBaselineEditViewControllerFactory.DefaultInstance);
            if (exists)
            {
                controller.RefreshContext(input);
                controller.ShowEditor();
            }
            else
            {
                controller.SetEditorData(input);
                controller.CreateSimpleEditor();
            }
        }
        /// <summary>
        /// Uses the same "graph" plus component id key and returns only the exists flag from
        /// GetController; the returned controller is ignored.
        /// </summary>
        public bool IsGraphicalBaselineViewOpen(GraphicalBaselineInput input)
        {
            bool exists;
            RtcEditorManager.DefaultInstance.GetController(null, "graph" + input.ComponentId, out exists, GraphicalBaselineEditViewControllerFactory.DefaultInstance);
            return exists;
        }

        /// <summary>
        /// Creates a new ScriptingMediatorObject on every call; nothing is cached or reused.
        /// </summary>
        public EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj)
        {
            return new ScriptingMediatorObject(input, webBrowser, obj);
        }

        #endregion Graphical Baseline

        #region Search

        /// <summary>
        /// Menu handler that opens or reuses a search window and ignores the result.
        /// </summary>
        private void ShowToolWindow_SearchView(object sender, EventArgs e)
        {
            GetToolWindow_SearchView();
        }

        /// <summary>
        /// Reuses the first unpinned search window whose frame IsVisible returns S_OK (0), meaning
        /// it is shown, and brings it forward; only when none qualifies is a new pane created.
        /// </summary>
        public JazzSearchToolWindow GetToolWindow_SearchView()
        {
            //Before we try to create any searches, let's find if one is already open and currently not in use.
            for (int i = 0; i < numJazzSearchToolWindowsCreated; i++)
            {
                ToolWindowPane window = this.FindToolWindow(typeof(JazzSearchToolWindow), i, false);
                if ((null != window) && (null != window.Frame) && (window is JazzSearchToolWindow))
                {
                    if (!(((JazzSearchToolWindow)window).IsPinned))
                    {
                        if (((IVsWindowFrame)window.Frame).IsVisible() == 0)
                        {                           
                            IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
                            ErrorHandler.ThrowOnFailure(frame.Show());

                            return (JazzSearchToolWindow) window;
                        }
                    }
                }
            }

            //none open to use
            ToolWindowPane thisWindow = this.FindToolWindow(typeof(JazzSearchToolWindow), numJazzSearchToolWindowsCreated++, true);
            if ((null == thisWindow) || (!(thisWindow is JazzSearchToolWindow)) || (null == thisWindow.Frame))
            {
                throw new COMException(SCMResources.CanNotCreateWindow);
            }
            IVsWindowFrame toolWindowFrame = (IVsWindowFrame)thisWindow.Frame;
            ErrorHandler.ThrowOnFailure(toolWindowFrame.Show());

            return (JazzSearchToolWindow) thisWindow;
        }

		#endregion
		
        #region History View

        /// <summary>
        /// Menu handler that opens the history window with no input.
        /// </summary>
        private void ShowToolWindow_HistoryView(object sender, EventArgs e)
        {
            GetToolWindow_HistoryView(null);
        }

        public HistoryView GetHistoryView()
        {
            return GetHistoryView(null);
        }
        /// <summary>
        /// GetToolWindow_HistoryView throws rather than returning null, so this either returns the
        /// view of a shown window or throws.
        /// </summary>
        public HistoryView GetHistoryView(IHistoryInput input)
        {
            return GetToolWindow_HistoryView(input).GetHistoryView();
        }
        
        /// <summary>
        /// First picks or creates the window suited to input, then asks its view to display that
        /// input's history.
        /// </summary>
        public void ShowHistory(IHistoryInput input)
        {
            HistoryView historyView = GetHistoryView(input);
            if (historyView != null)
            {
                historyView.ShowHistory(input);
            }
        }
		
        /// <summary>
        /// Enables the History command only while the source-control service is active.
        /// </summary>
        private void HistoryView_BeforeQueryStatus(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Enabled = this.sccService.Active;
        }

		/// <summary>
		/// Among existing shown history windows, one with the same input wins; otherwise the first
		/// unpinned one is kept as a fallback, and a new pane is created only if neither exists.
		/// Example: with the count at 2, pane 0 pinned and pane 1 unpinned, both with other input,
		/// pane 1 is reused; if both were pinned, pane 2 is created and the count becomes 3.
		/// </summary>
		public HistoryViewToolWindow GetToolWindow_HistoryView(IHistoryInput input)
        {
            ToolWindowPane thisWindow = null;
            HistoryViewToolWindow freeHistoryViewToolWindow = null;

            for (int i = 0; i < historyToolWindowsCount; i++)
            {
                ToolWindowPane window = this.FindToolWindow(typeof(HistoryViewToolWindow), i, false);
                if ((null != window) && (null != window.Frame) && (window is HistoryViewToolWindow))
                {
                    if ((((IVsWindowFrame)window.Frame).IsVisible() == 0))
                    {
                        HistoryViewToolWindow historyViewToolWindow = (HistoryViewToolWindow)window;
                        // A window with matching input is taken even if pinned, so showing the
                        // same history again never opens a duplicate.
                        if (historyViewToolWindow.HasSameInput(input))
                        {
                            thisWindow = window;
                            break;
                        }
                        else if ((freeHistoryViewToolWindow == null) && !historyViewToolWindow.IsPinned)
                        {
                            freeHistoryViewToolWindow = historyViewToolWindow;
                        }
                    }
                }
            }

            if (thisWindow == null)
            {
                thisWindow = freeHistoryViewToolWindow ??
                    this.FindToolWindow(typeof(HistoryViewToolWindow), historyToolWindowsCount++, true);
            }

            if (!(thisWindow is HistoryViewToolWindow) || (thisWindow.Frame == null))
            {
                // Throws a different resource message, CanNotCreateWindow1, from the other
                // accessors.
                throw new COMException(SCMResources.CanNotCreateWindow1);
            }

            // The chosen window is also stored in the historyViewToolWindow field, overwriting any
            // earlier one.
            historyViewToolWindow = (HistoryViewToolWindow) thisWindow;
            // always ensure that the window is visible (i.e. a pinned HistoryView had
            // been closed by the user and needs to be reopened as result of the show history
            // action).
            IVsWindowFrame frame = (IVsWindowFrame)thisWindow.Frame;
            ErrorHandler.ThrowOnFailure(frame.Show());

            return historyViewToolWindow;

        }
       
        #endregion

        #region Changeset Explorer View

        /// <summary>
        /// Single-instance window at id 0; failure raises NotSupportedException rather than the
        /// COMException used by the other accessors.
        /// </summary>
        private void ShowToolWindow_ChangeSetExplorerView(object sender, EventArgs e)
        {
            ToolWindowPane window = this.FindToolWindow(typeof(ChangeSetExplorerToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new System.NotSupportedException(SCMResources.CanNotCreateWindow);
            }
            IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(frame.Show());
        }

		/// <summary>
		/// Enables the change set explorer command only while the source-control service is active.
		/// </summary>
		private void ChangeExplorer_BeforeQueryStatus(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Enabled = this.sccService.Active;
        }


        #endregion

        #region Change Summary View

        /// <summary>
        /// Same single-instance pattern as the change set explorer, also throwing
        /// NotSupportedException when the window cannot be created.
        /// </summary>
        private void ShowToolWindow_ChangeSummaryView(object sender, EventArgs e)
        {
            ToolWindowPane window = this.FindToolWindow(typeof(ChangeSummaryViewToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new System.NotSupportedException(SCMResources.CanNotCreateWindow);
            }
            IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(frame.Show());
        }

        /// <summary>
        /// Enables the Change Summary command only while the source-control service is active.
        /// </summary>
        private void ChangeSummaryView_BeforeQueryStatus(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Enabled = this.sccService.Active;
        }
        #endregion

        #region SandboxExplorer View

        /// <summary>
        /// Creates the single Sandbox Explorer pane (id 0) on first use, stores it in
        /// sandboxToolwindow, and shows it before returning; failures throw COMException.
        /// </summary>
        public SandboxExplorerToolWindow GetSandboxExplorerToolWindow()
        {
            ToolWindowPane window = this.FindToolWindow(typeof(SandboxExplorerToolWindow), 0, true);
            
            if ((null == window) || (!(window is SandboxExplorerToolWindow)) || (null == window.Frame))
            {
                throw new COMException(SCMResources.CanNotCreateWindow);
            }
            sandboxToolwindow = (SandboxExplorerToolWindow)window;
            IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(frame.Show());
            return sandboxToolwindow;
        }

        /// <summary>
        /// Menu entry point for the Sandbox Explorer; the returned window is discarded.
        /// </summary>
        public void ShowToolWindow_SandboxExplorer(object sender, EventArgs e)
        {
			GetSandboxExplorerToolWindow();
        }

		/// <summary>
		/// Interface entry point for ISandboxToolWindowProvider, doing the same as the menu
		/// handler.
		/// </summary>
		public void ShowSandboxExplorerToolWindow() {
            GetSandboxExplorerToolWindow();
		}

        /// <summary>
        /// Enables the Sandbox Explorer command only while the source-control service is active.
        /// </summary>
        private void SandboxExplorer_BeforeQueryStatus(Object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Enabled = this.sccService.Active;
        }

        #endregion

        #region Repository File Browser View

        /// <summary>
        /// This function is a private function which, can be used to show the Repository File Browser.
        /// </summary>
        private void ShowToolWindow_FileBrowser(Object sender, EventArgs e)
        {
            // Delegates with a null argument; sender and event data are not used.
            GetToolWindow_FileBrowser(null);
        }

        #endregion
        #endregion
    }
}
