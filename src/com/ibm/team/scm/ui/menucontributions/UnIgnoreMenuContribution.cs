/*
 * Offers a "remove from ignore" item for a selection made up only of resource wrappers. Every
 * element must be shown in a LIST view, come from an EXPLORE or SYNC context, have a parent
 * directory and be ignored in SyncCache. A single failing element suppresses the item entirely. If
 * the elements span workspaces or any belongs to an unloaded component, the item is shown
 * disabled. Otherwise its command is bound to an UnIgnoreHandler over the collected wrappers.
 */
namespace com.ibm.team.scm.ui.menucontributions
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Automation;
    using System.Windows.Input;

    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.handlers;
    using com.ibm.team.scm.ui.resources;

    public class UnIgnoreMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection,
            ICollection<ContributedMenuItem> result)
        {
            // An empty selection adds nothing, which also keeps SelectedElements[0] below safe to
            // read.
            if (selection.SelectedElements.Length == 0)
            {
                return;
            }
            if (!selection.AreAllOfType(typeof(ResourceWrapper)))
            {
                return;
            }

            List<ResourceWrapper> resourceWrappers = new List<ResourceWrapper>(selection.SelectedElements.Length);

            bool crossComponentCheck = false;
            bool unLoadedComponentCheck = false;
            // The first element's workspace id is the reference that every other element is
            // compared against.
            String curWid = (selection.SelectedElements[0] as ResourceWrapper).WorkspaceId;

            foreach (ResourceWrapper element in selection.SelectedElements)
            {
                //check whether this menu contribution can handle this wrapper    
                if (element.ViewHint != WrapperViewContext.LIST ||
                    element.ContextHint != WrapperContext.EXPLORE && element.ContextHint != WrapperContext.SYNC ||
                    string.IsNullOrEmpty(ResilientPath.GetDirectoryName(element.RelativePath)))
                {
                    return;
                }

                string relativeParent = ResilientPath.GetResilientPath(ResilientPath.GetDirectoryName(element.RelativePath));
                // Any element not currently ignored according to SyncCache suppresses the item.
                if (string.IsNullOrEmpty(relativeParent) || !SyncCache.Instance.IsIgnored(element.RelativePath))
                {
                    return;
                }

                // Only a ComponentSyncDTO with Loaded false marks the selection as touching an
                // unloaded component. Other DTO types leave the flag alone.
                if (element.ComponentWrapper != null 
                    && element.ComponentWrapper.DescribingDTO is ComponentSyncDTO 
                    && !(element.ComponentWrapper.DescribingDTO as ComponentSyncDTO).Loaded)
                {
                    unLoadedComponentCheck = true;
                }

                //Check whether there is cross workspace case
                if (!curWid.Equals(element.WorkspaceId))
                {
                    crossComponentCheck = true;
                }

                resourceWrappers.Add(element);

            }//end of foreach loop

            if (resourceWrappers.Count == 0)
            {
                return;
            }

            ContributedMenuItem contribItem = new ContributedMenuItem()
            {
                Header = SCMUILibraryResources.RemoveFromIgnore_Menu, //$NON-NLS-1$
                MenuGroup = MenuGroup.FIRST,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.REMOVE_IGNORELIST_OVR),
                Relevance = 9
            };

            // A disabled item gets no command or binding, so it cannot be run.
            if (crossComponentCheck || unLoadedComponentCheck)
            {
                contribItem.IsEnabled = false;
            }
            else
            {
                // The binding supplies both the execute and can-execute callbacks from the handler
                // built over the collected wrappers.
                UnIgnoreHandler handler = new UnIgnoreHandler(selection.ParentView, resourceWrappers);
                CommandBinding cb = new CommandBinding(com.ibm.team.scm.ui.commands.SCMUILibraryCommands.RemoveFromIgnore,
                    handler.CmdExecuted, handler.CmdCanExecute);
                contribItem.Command = com.ibm.team.scm.ui.commands.SCMUILibraryCommands.RemoveFromIgnore;
                contribItem.CommandBindings.Add(cb);
            }
            // Gives the item a fixed automation id so UI automation can find it.
            AutomationProperties.SetAutomationId(contribItem, "RtcNetSCM_UnIgnoreMenu");// $NON-NLS-1$
            result.Add(contribItem);

        }

    }
}
