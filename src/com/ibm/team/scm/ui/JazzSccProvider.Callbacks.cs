using System;
using System.Collections.Generic;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.feeds;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.feeds;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This a Visual Studio package which contains the support for Jazz SCM inside of Visual Studio
	/// </summary>
    public sealed partial class JazzSccProvider : Package, IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider, IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
    {
        /// <summary>
        /// Called when an item arrives in your queue.
        /// </summary>
        /// <param name="newsItemParms"> Dictionary of parameters that was sent with the item </param>
        /// <returns> true if the item should be removed and not handled by your child or by default</returns>
        public bool Handle(Dictionary<string, string> newsItemParms) {
            /*
             * Need to open the change set that was delivered rather than the last of all change sets in the repo.
             * Also this was updated to be conditional upon category to prevent null reference
             * if this method is invoked by somebody else with another event category.
             */
            string category = newsItemParms["category"];
			// The category lookup above has no fallback, so a parameter map without "category"
			// throws before this check; the remaining keys are read only after the category is
			// accepted.
			if (CanHandle(category)) {
				string itemId = newsItemParms["itemId"];
                string uri = newsItemParms["repositoryUri"];
                // Every handled category needs both an item id and a repository; if either is
                // missing or empty, the item falls through to return false and is left for
                // children or the default handler.
                if (!String.IsNullOrEmpty(itemId) && !String.IsNullOrEmpty(uri)) {
                    switch (category) {

                        // Only the one delivered change set is shown, scoped to the workspace it
                        // was delivered to, rather than the latest change set in the repository.
                        case "com.ibm.team.scm.eventCategory.delivery": {
                            string workspaceId = newsItemParms["workspaceId"];
                            com.ibm.team.filesystem.changeset.handler.BaseHandler.ShowChangeSets(uri, workspaceId, new[] {itemId}, GetChangeSetExplorerView(), "workspace");
                            return true;
                        }

                        case "com.ibm.team.scm.eventCategory.newStream":
                        case "com.ibm.team.scm.eventCategory.deleteStream":
                        case "com.ibm.team.scm.eventCategory.stream.propertyChange":
                        case "com.ibm.team.scm.eventCategory.stream.baselineset.add":
                        case "com.ibm.team.scm.eventCategory.stream.baselineset.remove":
                        case "com.ibm.team.scm.eventCategory.stream.component.add":
                        case "com.ibm.team.scm.eventCategory.stream.component.drop":
                        case "com.ibm.team.scm.eventCategory.stream.component.replace":
                        case "com.ibm.team.scm.eventCategory.stream.lock.acquire":
                        case "com.ibm.team.scm.eventCategory.stream.lock.release": {
                            // For stream events the itemId is the stream itself, so it is read
                            // again under a workspace name; the stream is opened with an empty
                            // item id.
                            string workspaceId = newsItemParms["itemId"];
                            string workspaceItemId = string.Empty;
                            WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(uri, workspaceId, workspaceItemId, null, null, true);
                            CommandHandler open = new OpenWorkspaceCommandHandler(workspaceWrapper, null);
                            open.ExecuteCommandExplicitly(this);
                            return true;
                        }

                        case "com.ibm.team.scm.eventCategory.baselineDelivery": {
                            // For baseline deliveries the workspaceId parameter carries the
                            // component id, and it is forwarded in that role.
                            string baselineId = newsItemParms["itemId"];
                            string componentId = newsItemParms["workspaceId"];
                            OpenScmEventUtils.OpenBaselineNotification(baselineId, componentId, uri);
                            return true;
                        } 

                        default: {
                            //not handling it, so return false to let it go to our children or default
                            return false;
                        }
                    }
                }
			}
            return false;
        }
		
		/// <summary>
		/// Called when a property of the IDE has changed value.
		/// </summary>
		/// <param name="propid">id of the property</param>
		/// <param name="var">the changed value</param>
		/// <returns>success of failure from function</returns>
		public int OnShellPropertyChange(int propid, object var) {
			// When a property has changed, check for intializing to tell us
			// the that the IDE has finished initializing and the IDE window
			// has appeared.
			bool isInitializationDone = ((int) __VSSPROPID.VSSPROPID_Zombie == propid && !(bool) var);
			// VSSPROPID_Zombie turning false means the shell has finished starting, which is the
			// first point where the DTE and build events can be reached.
			if (isInitializationDone) {
				// Wire up all of our build handlers for before building
				SetupBuildHandlers();
				
				// Wire up all of our event handlers for projects
				DTE2 dte2 = GetDTE2();
				// Without a DTE the project events are not intercepted, but build handlers are
				// still set up and the advise is still removed.
				if (dte2 != null) {
                    sccService.InterceptProjectEvents(dte2);
				}

				// We are finished initializing, so no more need to be notified
				IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
				if (shellService != null) {
					// Unadvising makes this setup run once; a failing HRESULT throws here before
					// the cookie is cleared.
					ErrorHandler.ThrowOnFailure(shellService.UnadviseShellPropertyChanges(cookie));
				}
				// A zero cookie marks that no shell property advise is active any longer.
				cookie = 0;
			}
			return VSConstants.S_OK;
		}

        /// <summary>
        /// Tells the document open service to return <code>this</code>.
        /// </summary>
        /// <returns>ourselves.</returns>
        public IServiceProvider GetDocumentOpenServiceProvider()
        {
            return this;
        }

        #region Description-linking API for advise and persistence

        /// <summary>
        ///  Callback to handle link clicks from the advise UI elements
        /// </summary>
        /// <param name="sender">reference to the AmlBrowser that fired the event</param>
        /// <param name="e">The parsed information to help figure out the link.</param>
        private void AdviseDescriptionLinkClick(object sender, com.ibm.team.process.ui.teamadvisor.events.DescriptionLinkEventArgs e) {
            // A click with no arguments does nothing.
            if (e == null || e.ArgMap == null) {
                return;
            }
            // Each branch shows the pending changes window only when the matching item was found
            // and highlighted; otherwise the click is ignored.
            if (AmlConstants.CHANGESET_PARM_TAG.Equals(e.Key)) {
                string uuids;
                string comp;
                if (e.ArgMap.TryGetValue(AmlConstants.UUIDS_KEY, out uuids) && e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out comp)) {
                    PendingChangesControl control = GetPendingChangesView() as PendingChangesControl;
                    if (control != null && control.HighlightChangeSet(uuids, comp)) {
                        ShowToolWindow_PendingChangesView();
                        return;
                    }
                }
            } else if (AmlConstants.WORKSPACE_PARM_TAG.Equals(e.Key)) {
                string uri;
                if (e.ArgMap.TryGetValue(AmlConstants.WORKSPACE_KEY, out uri)) {
                    PendingChangesControl control = GetPendingChangesView() as PendingChangesControl;
                    if (control != null && control.HighlightWorkspace(uri)) {
                        ShowToolWindow_PendingChangesView();
                        return;
                    }
                }
            } else if (AmlConstants.COMPONENT_PARM_TAG.Equals(e.Key)) {
                string comp;
                if (e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out comp)) {
                    PendingChangesControl control = GetPendingChangesView() as PendingChangesControl;
                    if (control != null && control.HighlightComponent(comp)) {
                        ShowToolWindow_PendingChangesView();
                        return;
                    }
                }
            }else if (AmlConstants.VERSIONABLE_PARM_TAG.Equals(e.Key) && e.ArgMap.ContainsKey(AmlConstants.TYPE_KEY) &&
                AmlConstants.TYPE_FILE.Equals(e.ArgMap[AmlConstants.TYPE_KEY])) {
                string comp;
                string uuid;
                // The uuid key is a literal string here, unlike the other argument keys.
                if (e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out comp) && e.ArgMap.TryGetValue("uuid", out uuid)) {
                    PendingChangesControl control = GetPendingChangesView() as PendingChangesControl;
                    if (control != null) {
                        FileItemWrapper file;
                        // For files the window is shown and the local copy is opened as well.
                        if ((file = control.HighlightFile(uuid, comp)) != null) {
                            ShowToolWindow_PendingChangesView();
                            OpenLocalFileUtility util = new OpenLocalFileUtility(null, file);
                            util.StartOpenLocalFileOperation();
                        }
                    }
                }
            }
        }

        #endregion // Description-linking API for advise and persistence
        
        #region Exceptions

        /// <summary>
        /// Exceptioin for treating a resource paths as shares.
        /// </summary>
        private class ResourceNotSharedException : Exception
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Names an open, add or remove action on related artifacts.
        /// </summary>
        private enum RelatedArtifacts_Operation { OPEN, ADD, REMOVE }
        
        #endregion

    }
}
