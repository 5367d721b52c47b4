/*
 * Opens the history graph of one component, either in a view supplied by the client environment or
 * as a web URL in a browser. The constructors and the Component setter fill the component id,
 * name, workspace context ids and repository, or store a prebuilt URL. CreateOperation builds the
 * input from whichever form is present, chooses where to open it and opens it directly. It then
 * returns null, so no operation is handed back to the base handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.handlers
{
    public class GraphicalBaselineCommandHandler : OperationCommandHandler
    {
        private String componentId;
        private String componentName;
        /// <summary>
        /// Workspace ids used to build the graph input; without a URL, CreateOperation needs at
        /// least one of them.
        /// </summary>
        private List<String> contextIds = new List<String>();
        private ITeamRepository repository;
        /// <summary>
        /// When non-empty it selects the URL branch of CreateOperation; a URL computed there is
        /// stored here too, so later runs of the same handler take the URL branch.
        /// </summary>
        private string url = null;

        public GraphicalBaselineCommandHandler(ComponentWrapper comp)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            this.componentId = comp.ComponentId;
            this.componentName = comp.ComponentName;
            this.contextIds.Add(comp.WorkspaceId);
            // The repository is looked up by URL through the team repository client.
            repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(comp.RepositoryURL);

            OperationContext = new OperationContext();
        }

        /**
         * Added for unit tests.
         */
        protected GraphicalBaselineCommandHandler() : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            OperationContext = new OperationContext();
        }

        public GraphicalBaselineCommandHandler(String componentId, String componentName, List<String> contextIds, ITeamRepository repository)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            this.componentId = componentId;
            this.componentName = componentName;
            this.contextIds.AddRange(contextIds);
            this.repository = repository;

            OperationContext = new OperationContext();
        }

        /// <summary>
        /// Note the argument order: name first, then id. This constructor leaves contextIds empty
        /// and repository null, so only the URL drives CreateOperation.
        /// </summary>
        public GraphicalBaselineCommandHandler(String compName, String compId, String _url)
            : base(null, SCMUILibraryCommands.ComponentHistory)
        {
            this.url = _url;
            this.componentId = compId;
            this.componentName = compName;
        }

        /// <summary>
        /// Sets the component in advance, so that CommandDispatcher.DispatchCommand() can use
        /// this handler before it discovers the tree node.
        /// </summary>
        protected ComponentWrapper Component
        {
            // Adds to contextIds instead of replacing it, so setting Component twice collects both
            // workspace ids.
            set
            {
                this.componentId = value.ComponentId;
                this.componentName = value.ComponentName;
                this.contextIds.Add(value.WorkspaceId);
                this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(value.RepositoryURL);
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            bool hasUrl = !string.IsNullOrEmpty(url);
            // With neither a URL nor a context id, nothing is opened.
            if (hasUrl || (contextIds != null && contextIds.Count > 0))
            {
                bool open = true;
                GraphicalBaselineInput input = null;
                if (!hasUrl)
                {
                    input = new GraphicalBaselineInput(this.componentId, this.contextIds, this.componentName, repository);
                }
                else
                {
                    input = new GraphicalBaselineInput(componentName, url);
                }

                IGraphicalBaselineViewProvider viewProvider = ScmClientUIEnvironment.GraphicalBaselineViewProvider;
                // Without a view provider, open stays true and the graph is opened as a web URL.
                if (viewProvider != null)
                {
                    open = false;
                    // A browser is used only when the preference asks for an external browser and
                    // the client UI does not require opening the graph internally.
                    if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser && !ClientUIEnvironment.CurrentClientUIProvider.OpenGraphicalBaselineInternally)
                    {
                        // Open in external browser. Will result in a new browser session
                        open = true;
                    }

                    // Warns only in the URL case when that view is already open; Cancel aborts,
                    // any other answer continues.
                    if (hasUrl && viewProvider.IsGraphicalBaselineViewOpen(input))
                    {
                        String message = String.Format(SCMUILibraryResources.WarnOpenHistoryGraphUrl, componentName);
                        MessageBoxResult result = MessageDialog.Warn(SCMUILibraryResources.OpenHistoryGraphUrlTitle, message, MessageBoxResult.OK);
                        if (MessageBoxResult.Cancel.Equals(result))
                        {
                            return null;
                        }
                    }
                }
                if (open)
                {
                    if (!hasUrl)
                    {
                        url = GraphicalBaselineUtil.GetURL(input, false);
                    }

                    WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
                }
                else
                {
                    viewProvider.OpenGraphicalBaselineView(input);
                }

            }
            // Always null: all the work above happens synchronously, so the base handler has
            // nothing to run.
            return null;
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.GRAPHICAL_BASELINE_ACTION; }
        }

        protected override string ErrorMessage
        {
            get
            {
                return String.Format(SCMUILibraryResources.GRAPHICAL_BASELINE_FAILED_MESSAGE, componentName);
            }
        }
    }
}
