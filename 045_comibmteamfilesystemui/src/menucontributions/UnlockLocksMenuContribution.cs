/*
 * Offers one Unlock item on the context menu, and only when every selected element is a lock. The
 * collected locks go to an unlock handler, which supplies the item's command and binding.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class UnlockLocksMenuContribution : MenuContribution
    {
        public UnlockLocksMenuContribution()
        { }

        override public void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // A missing element array and an empty selection both produce no item.
            if (selection.SelectedElements == null || selection.Count == 0) return;
            if (!selection.AreAllOfType(typeof(LockWrapper))) return;
            List<LockWrapper> locks = new List<LockWrapper>(selection.SelectedElements.Length);
            // The type check above is what lets this loop cast each element to LockWrapper.
            foreach (LockWrapper lw in selection.SelectedElements)
            {
                locks.Add(lw);
            }
            if (locks.Count == 0) return;
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = FilesystemUIResources.UnlockResources_Menu;
            menuItem.MenuGroup = MenuGroup.Action;
            menuItem.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOCK_RESOURCE);
            menuItem.Relevance = 9;
            // A new handler is built on each menu request, so the item acts on the locks selected
            // when the menu opened.
            UnlockLocksHandler unlockHandler = new UnlockLocksHandler(selection.ParentView, locks);
            menuItem.Command = unlockHandler.Command;
            menuItem.CommandBindings.Add(unlockHandler.Binding);
            result.Add(menuItem);
        }
    }
}
