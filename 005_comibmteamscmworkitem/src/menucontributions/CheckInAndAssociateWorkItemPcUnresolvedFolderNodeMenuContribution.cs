/*
 * Offers one context-menu item for checking in unresolved folders from a pending-changes view and
 * associating a work item with them. CreateMenuItems checks that every selected element is a
 * PcUnresolvedFolderNodeWrapper and that the parent view is a pending-changes control. It collects
 * the folders and passes them to a CheckInAndAssociateWorkItemHandler in folder mode, and the item
 * takes that handler's command and binding.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.workitem.commands;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Contextual menus on "Unresolved folders" of Pending Changes explorer.
    /// 
    /// Menu 1 : Check in And Associate Work Item ...
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// Passes PcUnresolvedFolderNodeWrapper to the base class as the element type this
        /// extension is built for.
        /// </summary>
        public CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution()
            : base(typeof(PcUnresolvedFolderNodeWrapper))
        {
        }

        #region MenuContributions

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcUnresolvedFolderNodeWrapper)))
            {
                return;
            }

            // Only a pending-changes control can be handed to the handler, so selections shown in
            // other views get no item.
            AbstractPendingChangesControl parentView = selection.ParentView as AbstractPendingChangesControl;
            if (parentView == null)
            {
                return;
            }

            List<PcUnresolvedFolderNodeWrapper> parents = new List<PcUnresolvedFolderNodeWrapper>(selection.SelectedElements.Length);
            // Unlike the unresolved-file contribution, no per-element hint is checked here: every
            // selected folder is taken as it is, and the cast relies on the type check above.
            foreach (PcUnresolvedFolderNodeWrapper wrapper in selection.SelectedElements)
            {
                parents.Add(wrapper);
            }

            // An empty selection ends here with no item.
            if (parents.Count == 0)
            {
                return;
            }

            // Create "Check in And Associate Work Item" menu item
            ContributedMenuItem item = new ContributedMenuItem
            {
                Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu,
                MenuGroup = MenuGroup.REPO_WORKSPACE_PENDING_CHANGES,
                Relevance = 5
            };
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(parentView, CheckInAndAssociateWorkItemHandler.NodeType.FOLDER, parents);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);

            result.Add(item);
        }
        #endregion MenuContributions
    }
}
