/*
 * Offers an Unlock item with an unlock icon in the status group when the selection is non-empty
 * and consists only of lock wrappers. Every selected lock is copied in order into a list handed to
 * an UnlockLocksHandler. That handler's command and binding become the item's.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class UnlockLocksMenuContribution : MenuContribution
    {        
        public UnlockLocksMenuContribution()
        {
        }

        /// <summary>
        /// Returns without adding anything for a null or empty selection, or when any element is
        /// not a lock. Otherwise exactly one item is added.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements == null || selection.Count == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(LockWrapper)))
            {
                return;
            }

            List<LockWrapper> locks = new List<LockWrapper>(selection.SelectedElements.Length);
            foreach (LockWrapper dto in selection.SelectedElements)
            {
                locks.Add(dto);
            }

            if (locks.Count == 0) return;
            
            ContributedMenuItem unLockCommand;               
            unLockCommand = new ContributedMenuItem();
            unLockCommand.Header = FilesystemUILibraryResources.UnlockResources_Menu;
            unLockCommand.MenuGroup = MenuGroup.MENU_GROUP_STATUS;
            unLockCommand.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOCK_RESOURCE);
            unLockCommand.Relevance = 9;

            // A new handler is built on each call, so it acts on the locks selected at that
            // moment.
            UnlockLocksHandler unlockLocksHandler = new UnlockLocksHandler(selection.ParentView, locks);
            
            unLockCommand.Command = unlockLocksHandler.Command;
            unLockCommand.CommandBindings.Add(unlockLocksHandler.Binding);
            result.Add(unLockCommand);
        }
    }
}
