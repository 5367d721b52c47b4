/*
 * Adds a Lock item to the context menu of a component: it is offered only when every selected
 * element is a ComponentWrapper, exactly one is selected, and that component is shown in the
 * components view. The item's command binding comes from a LockComponentCommandHandler built for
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
	///  Context Menu contribution, for locking components from ComponentsView
	/// </summary>
	public class LockComponentMenuContribution : MenuContribution
	{
		#region Public Methods
		/// <summary>
		///  Create locking menu based on the element selected in the tree.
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
			// True only for a single selection; with several components selected no lock item is
			// added.
			bool multi = selection.Count == 1;
			ComponentWrapper wrapper = (ComponentWrapper)selection.SelectedElements[0];
			// Components shown in any other view get no lock item.
			if (WrapperViewContext.COMPONENTS_VIEW.Equals(wrapper.ViewHint))
			{
					if (multi)
					{
						ContributedMenuItem lockItem = new ContributedMenuItem
						{
							Command = SCMUILibraryCommands.LockComponent,
							CommandParameter = selection.ParentView,
							Header = ScmUIResources.LOCK_MENU,
							MenuGroup = MenuGroup.STATE,
							Relevance = GroupRelevance.NEW,
							IsEnabled = true,
							Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE)
						};
						// A new handler is made on every menu build, and its Binding ties the
						// LockComponent command to this view and component.
						LockComponentCommandHandler lockComponentCommandHandler = new LockComponentCommandHandler(selection.ParentView, wrapper);
#pragma warning disable 612
						lockItem.CommandBindings.Add(lockComponentCommandHandler.Binding);
#pragma warning restore 612
						result.Add(lockItem);
					}
				}			
		}
		#endregion
	}
}
