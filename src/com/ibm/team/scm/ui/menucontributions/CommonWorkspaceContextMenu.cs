/*
 * Builds the context menu for a single workspace or stream wrapper: Open (except in the graphical
 * baseline view), Duplicate and Copy URL, each bound to a command handler for that wrapper.
 * Selections containing anything other than workspace wrappers, or more than one element, add
 * nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
	/// <summary>
	/// Used to create the various context menus for a Workspace.
	/// </summary>
	public class CommonWorkspaceContextMenu : MenuContribution
    {
       
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
		   if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
			{
                  CreateContextMenu(selection, result);
			}            
		}

 
        //-----------------------
        // Context Menu
        //-----------------------    
        private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
        {
            bool oneSelection = (selection.Count == 1);

            WorkspaceWrapper wrapper = (WorkspaceWrapper)selection.SelectedElements[0];

            // Workspaces shown in the graphical baseline view get no Open item but still get
            // Duplicate and Copy URL.
            if (wrapper.ViewHint != WrapperViewContext.GRAPHICAL_BASELINE)
            {
                // Open Editor
                if (oneSelection)
                {
                    ContributedMenuItem menuItem = new ContributedMenuItem();
                    menuItem.Command = SCMUILibraryCommands.OpenWorkspace;
                    menuItem.CommandParameter = selection.ParentView;
                    menuItem.Header = ScmUIResources.OPEN_WORKSPACE_MENU;
                    menuItem.MenuGroup = MenuGroup.OPEN;
                    menuItem.Relevance = MenuRelevance.OPEN + 3;
                    // Always true here, since this code runs only for a single selection.
                    menuItem.IsEnabled = oneSelection;
                    menuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenWorkspaceCommandBinding(wrapper, selection.ParentView));
                    result.Add(menuItem);
                }
            }

            if (oneSelection)
            {
                // Duplicate Workspace
                ContributedMenuItem duplicateMenuItem = new ContributedMenuItem();
                // Streams and workspaces use different command ids but share the same duplicate
                // binding.
                duplicateMenuItem.Command = wrapper.IsStream ? SCMUILibraryCommands.DuplicateStream : SCMUILibraryCommands.DuplicateWorkspace;
                duplicateMenuItem.CommandParameter = selection.ParentView;
                duplicateMenuItem.Header = ScmUIResources.DUPLICATE_MENU;
                duplicateMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDuplicateWorkspaceCommandBinding(wrapper, selection.ParentView));
                duplicateMenuItem.MenuGroup = MenuGroup.MODIFY;
                duplicateMenuItem.IsEnabled = oneSelection;
                duplicateMenuItem.Relevance = MenuRelevance.MODIFY + 30;
                result.Add(duplicateMenuItem);

                ContributedMenuItem copyURLMenuItem = new ContributedMenuItem();
                // WPF then aligns the item's rendering to device pixels.
                copyURLMenuItem.SnapsToDevicePixels = true;
                copyURLMenuItem.Header = ScmUIResources.CopyUrl_Menu;
                copyURLMenuItem.MenuGroup = MenuGroup.URL;
                copyURLMenuItem.Relevance = MenuRelevance.URL;
                // Unlike the other items, the command parameter here is the wrapper itself rather
                // than the parent view.
                copyURLMenuItem.CommandParameter = wrapper;									
				copyURLMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateCopyUrlCommandBinding(wrapper, selection.ParentView));			   
                copyURLMenuItem.Command = SCMUILibraryCommands.CopyUrl;
                copyURLMenuItem.IsEnabled = true;
                result.Add(copyURLMenuItem);

            }
        }        
    }
}
