/*
 * Offers a Transfer Locks item in the status group when the selection is non-empty and made only
 * of lock wrappers. The locks are copied into a list and passed to a TransferLocksHandler, whose
 * command and binding are copied onto the item. Unlike the unlock item, this one has no icon.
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
    public class TransferLocksMenuContribution : MenuContribution
    {
        
        public TransferLocksMenuContribution()
        {
        }

        /// <summary>
        /// If either guard fails, or the list ends up empty, result is left unchanged and the menu
        /// simply lacks this item.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            if (selection.SelectedElements == null || selection.Count == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(LockWrapper)))
            {
                return;
            }

            List<LockWrapper> locks = new List<LockWrapper>(selection.SelectedElements.Length);
            // The list keeps selection order and includes every selected lock.
            foreach (LockWrapper dto in selection.SelectedElements)
            {
                locks.Add(dto);
            }

            if (locks.Count == 0) return;
            
            ContributedMenuItem transferLocksCommand;               
            transferLocksCommand = new ContributedMenuItem();
            transferLocksCommand.Header = FilesystemUILibraryResources.TransferLocks_Menu;
            transferLocksCommand.MenuGroup = MenuGroup.MENU_GROUP_STATUS;
            transferLocksCommand.Relevance = 9;

            TransferLocksHandler transferLocksHandler = new TransferLocksHandler(selection.ParentView, locks);
            
            transferLocksCommand.Command = transferLocksHandler.Command;
            transferLocksCommand.CommandBindings.Add(transferLocksHandler.Binding);
            result.Add(transferLocksCommand);
        }
    }
}
