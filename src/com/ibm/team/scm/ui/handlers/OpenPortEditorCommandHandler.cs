using System;
using System.Linq;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// The command handler to open the port editor
    /// </summary>
    public class OpenPortEditorCommandHandler : CommandHandler
    {
        private TreeView parent = null;
        private ComponentWrapper ComponentWrapper { get; set; }

        /// <summary>
        /// OpenPortEditorCommandHandler constructor
        /// </summary>
        public OpenPortEditorCommandHandler(TreeView parentUi, ComponentWrapper component) : base(parentUi, new RoutedUICommand())
        {
            this.parent = parentUi;
            this.ComponentWrapper = component;
        }
        
        /// <summary>
        /// Returns a menu item that should be contributed to a context menu
        /// for port controls.
        /// </summary>
        /// <returns>the contributed menu item</returns>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Command = this.Command;
            menu.Header = SCMUILibraryResources.PortAction_OpenGapEditor;
            menu.CommandBindings.Add(this.Binding);
            menu.Icon = SCMImageCollection.GetImage("port_obj.gif");
            menu.MenuGroup = default(MenuGroup);
            // Relevance orders this entry among the other contributed items in the context menu.
            menu.Relevance = 6;
            return menu;
        }
        
        /// <summary>
        /// Tells whether the port menu should be shown or not.  The menu should
        /// only be shown for components that are loaded and have pending changes
        /// or accept queue size greater than 0.
        /// </summary>
        /// <param name="component">to test</param>
        /// <returns>true iff the component is loaded and has pending changes or accept queue</returns>
        static public bool ShouldContributeMenuItem(ComponentWrapper component)
        {
            // Stays false when the sync view is missing, the workspace is not in it, or the
            // component is not loaded, so the menu item is hidden rather than failing.
            bool result = false;
            SyncViewDTO syncview = SyncCache.Instance.GetSyncView();
            if (syncview != null && syncview.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO ws in syncview.Workspaces)
                {
                    // Matching is by item id, so two components with the same name in different
                    // workspaces are kept apart.
                    if (ws.WorkspaceItemId.Equals(component.WorkspaceId))
                    {
                        foreach (ComponentSyncDTO comp in ws.Components)
                        {
                            if (comp.ComponentItemId.Equals(component.ComponentId))
                            {
                                if (comp.Loaded)
                                {
                                    // Either a current patch or a non-empty accept queue is
                                    // enough; a loaded component with neither gets no menu item.
                                    if (comp.CurrentPatch != null || comp.AcceptQueueSize > 0)
                                    {
                                        result = true;
                                        // This break leaves only the inner component loop; the
                                        // outer workspace loop keeps running, which cannot change
                                        // a result that is already true.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        #region Implementation of abstract methods from CommandHandler
        /// <inheritdoc/>
        override public string ActionTitle 
        { 
            get { return SCMUILibraryResources.PortAction_OpenGapEditor; }
        }
        /// <inheritdoc/>
        protected override string ErrorMessage 
        { 
            get { return SCMUILibraryResources.PortErrorMessage_UnableToOpenEditor; }
        }
        /// <inheritdoc/>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The merge context is read again at execute time instead of being cached, because it
            // may have gone away since the enablement check ran.
            IMergeGapOperationContext context = MergeGapOperationContextProvider.Instance.Context;
            if (context != null)
            {
                context.OpenPortEditor(this.parent, this.ComponentWrapper);
            }
        }

        /// <inheritdoc/>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command stays disabled until a merge context exists, whatever component is
            // selected.
            return MergeGapOperationContextProvider.Instance.Context != null;
        }
        #endregion Implementation of abstract methods from CommandHandler
    }
}
