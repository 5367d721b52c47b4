/*
 * Offers a Check in And Associate Work Item context-menu item for generic unresolved nodes in a
 * pending-changes view. CreateMenuItems requires every selected element to be a
 * PcUnresolvedNodeWrapper and the parent view to be a pending-changes control. It then passes all
 * selected nodes to a CheckInAndAssociateWorkItemHandler in node mode, and the item takes that
 * handler's command and binding.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Contextual menus for unresolved nodes.
    /// 
    /// Menu 1 : Check in And Associate Work Item ...
    /// </summary>
    public class SimpleCheckInAndAssociateUnresolvedNodeMenuContribution : MenuContribution
    {
        #region MenuContributions

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcUnresolvedNodeWrapper)))
            {
                return;
            }

            // Any other parent view, or none at all, means no item, since the handler needs the
            // pending-changes control.
            AbstractPendingChangesControl parentView = selection.ParentView as AbstractPendingChangesControl;
            if (parentView == null)
            {
                return;
            }

            List<PcUnresolvedNodeWrapper> parents = new List<PcUnresolvedNodeWrapper>(selection.SelectedElements.Length);
            // Every selected node is taken without further filtering; the cast relies on the type
            // check above.
            foreach (PcUnresolvedNodeWrapper wrapper in selection.SelectedElements)
            {
                parents.Add(wrapper);
            }

            // An empty selection yields no item.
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
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(parentView, CheckInAndAssociateWorkItemHandler.NodeType.NODE, parents);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);

            result.Add(item);
        }
        #endregion MenuContributions
    }
}
