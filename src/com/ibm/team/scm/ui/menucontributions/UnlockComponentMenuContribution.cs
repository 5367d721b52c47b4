/*
 * Adds an Unlock item to the context menu of a component, under the same conditions as the Lock
 * item: every selected element is a ComponentWrapper, exactly one is selected, and it is shown in
 * the components view. The command binding comes from an UnlockComponentCommandHandler built for
 * the parent view and the selected component.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.handlers;
namespace com.ibm.team.scm.ui.menucontributions
{
	/// <summary>
	///  Context Menu contribution, for unlocking components from ComponentsView
	/// </summary>
	public class UnlockComponentMenuContribution : MenuContribution
	{
    #region Public Methods

        /// <summary>
        ///  Create unlocking menu based on the element selected in the tree.
        /// </summary>
        /// <param name="selection">current selection</param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                CreateContextMenu(selection,result);
            }
        }
    #endregion

    #region Private Methods
        /// <summary>
        /// Create context menu for component wrapper 
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
        {
			// True only when a single element is selected; a multi-element selection gets no
			// unlock item.
			bool multi = selection.Count == 1;
            // The cast relies on CreateMenuItems having checked the type of every selected
            // element.
            ComponentWrapper wrapper = (ComponentWrapper)selection.SelectedElements[0];            
			if (WrapperViewContext.COMPONENTS_VIEW.Equals(wrapper.ViewHint))
			{
				if (multi)
				{
					// Relevance is NEW - 1, one below the lock item's NEW, within the same STATE
					// group.
					ContributedMenuItem unlockItem = new ContributedMenuItem
					{
						Command = SCMUILibraryCommands.UnlockComponent,
						CommandParameter = selection.ParentView,
						Header = ScmUIResources.UNLOCK_MENU,
						MenuGroup = MenuGroup.STATE,
						Relevance = GroupRelevance.NEW-1,
						IsEnabled = true,
						Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_UNLOCK_RESOURCE)
					};
					// A new handler is made per menu build, and its Binding ties the
					// UnlockComponent command to this view and component.
					UnlockComponentCommandHandler unlockComponentCommandHandler = new UnlockComponentCommandHandler(selection.ParentView, wrapper);
#pragma warning disable 612
					unlockItem.CommandBindings.Add(unlockComponentCommandHandler.Binding);
#pragma warning restore 612
					result.Add(unlockItem);
				}
			}			
        }
    #endregion
	}
}
