/*
 * Adds an Open Component menu item when every selected element is a component wrapper, exactly one
 * is selected, and it is not shown in the graphical baseline view; in every other case the result
 * is left unchanged.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.menucontributions
{
	/// <summary>
	/// Used to create the various context menus for a Component.
	/// </summary>
	public class CommonComponentContextMenu : MenuContribution
    {
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
		   if (selection.AreAllOfType(typeof(ComponentWrapper)))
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

            // The cast holds because the type check above requires every selected element to be a
            // component wrapper.
            ComponentWrapper wrapper = (ComponentWrapper)selection.SelectedElements[0];

            // Components in the graphical baseline view get no Open item.
            if (wrapper.ViewHint != WrapperViewContext.GRAPHICAL_BASELINE)
            {
                if (oneSelection)
                {
                    ContributedMenuItem menuItem = new ContributedMenuItem()
                    {
                        Command = SCMUILibraryCommands.OpenComponent,
                        CommandParameter = selection.ParentView,
                        Header = ScmUIResources.OPEN_COMPONENT_MENU,
                        MenuGroup = MenuGroup.OPEN,
                        Relevance = MenuRelevance.OPEN + 3,
                        IsEnabled = oneSelection
                    };
                    // Binds the Open Component command to an editor opener for this wrapper and
                    // its parent view.
                    menuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenComponentEditorCommandBinding(wrapper, selection.ParentView));
                    result.Add(menuItem);
                }
            }
        }            
    }
}
