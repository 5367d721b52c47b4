/*
 * Contributes two quick-access items, Ignore and Add to Ignore, for a selection made only of
 * resource wrappers from the repository view in tree or stack-trace context. Each wrapper must
 * have a resolvable parent directory and must not already be ignored in the sync cache. A single
 * failing wrapper suppresses both items. Both items are disabled when the selection spans
 * workspaces or touches a component that is not loaded. Otherwise each item gets an IgnoreHandler
 * over the collected list, with false for Ignore and true for Add to Ignore.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class IgnoreMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements.Length == 0)
            {
                return;
            }
            if (!selection.AreAllOfType(typeof(ResourceWrapper)))
            {
                return;
            }

            List<ResourceWrapper> resourceList = new List<ResourceWrapper>(selection.SelectedElements.Length);
            bool containsComponentResources = false;
            bool spansMultipleWorkspaces = false;
            // The first wrapper's workspace is the reference that every other wrapper is compared
            // with to detect a selection across several workspaces.
            string wsItemId = ((ResourceWrapper)selection.SelectedElements[0]).WorkspaceId;
            foreach (ResourceWrapper resourceWrap in selection.SelectedElements)
            {
                if (resourceWrap.ViewHint != WrapperViewContext.REPOSITORY)
                {
                    return;
                }
                if (resourceWrap.ContextHint != WrapperContext.STACKTRACE && resourceWrap.ContextHint != WrapperContext.TREE)
                {
                    return;
                }
                // A resource with no parent directory, such as one at a component root, gives no
                // menu at all.
                string dirName = ResilientPath.GetDirectoryName(resourceWrap.RelativePath);
                if (String.IsNullOrEmpty(dirName)) return;

                dirName = ResilientPath.GetResilientPath(dirName);
                if (String.IsNullOrEmpty(dirName)) return;

                // One resource that is already ignored suppresses both items for the whole
                // selection.
                if (SyncCache.Instance.IsIgnored(resourceWrap.RelativePath)) return;

                // Only a component whose sync DTO reports Loaded as false marks the selection;
                // wrappers with no component or a different DTO type pass.
                if (resourceWrap.ComponentWrapper != null && resourceWrap.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO != null)
                {
                    if ((resourceWrap.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO).Loaded == false)
                    {
                        containsComponentResources = true;
                    }
                }
                if (!wsItemId.Equals(resourceWrap.WorkspaceId))
                {
                    spansMultipleWorkspaces = true;
                }
                resourceList.Add(resourceWrap);
            }
            if (resourceList.Count == 0)
            {
                return;
            }

            ContributedMenuItem removeFromIgnoreMenu = new ContributedMenuItem
            {
                Header = SCMUILibraryResources.Ignore_Menu,
                MenuGroup = MenuGroup.QUICK_ACCESS,
                Relevance = 9
            };

            ContributedMenuItem addToIgnoreMenu = new ContributedMenuItem
            {
                Header = SCMUILibraryResources.AddToIgnore_Menu,
                MenuGroup = MenuGroup.QUICK_ACCESS,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ADD_TO_IGNORELIST_OVR),
                Relevance = 8
            };

            // The items are still shown when disabled, so the user can see the commands exist
            // without being able to run them.
            if (spansMultipleWorkspaces || containsComponentResources)
            {
                removeFromIgnoreMenu.IsEnabled = false;
                addToIgnoreMenu.IsEnabled = false;
            }
            else
            {
                // The same resource list backs both handlers; only the boolean flag differs
                // between them.
                IgnoreHandler removeFromIgnoreHandler = new IgnoreHandler(selection.ParentView, resourceList, false);
                CommandBinding removeFromIgnoreBinding = new CommandBinding(
                    SCMUILibraryCommands.Ignore,
                    removeFromIgnoreHandler.CmdExecuted,
                    removeFromIgnoreHandler.CmdCanExecute);

                removeFromIgnoreMenu.Command = SCMUILibraryCommands.Ignore;
                removeFromIgnoreMenu.CommandBindings.Add(removeFromIgnoreBinding);

                IgnoreHandler addToIgnoreHandler = new IgnoreHandler(selection.ParentView, resourceList, true);
                CommandBinding addToIgnoreBinding = new CommandBinding(
                    SCMUILibraryCommands.AddToIgnore,
                    addToIgnoreHandler.CmdExecuted,
                    addToIgnoreHandler.CmdCanExecute);

                addToIgnoreMenu.Command = SCMUILibraryCommands.AddToIgnore;
                addToIgnoreMenu.CommandBindings.Add(addToIgnoreBinding);
            }

            // Both items are added together, in the same state, whenever the checks above pass.
            result.Add(removeFromIgnoreMenu);
            result.Add(addToIgnoreMenu);
        }
    }
}
