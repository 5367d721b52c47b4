/*
 * Adds one check-in-and-associate-work-item entry to the context menu of a pending changes view
 * when every selected element is an unresolved pending-change node. The entry is offered only when
 * the selection's parent view is an AbstractPendingChangesControl, and a
 * CheckInAndAssociateWorkItemHandler built from that control, the PC node type and the selected
 * nodes supplies the command and its binding.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class CheckInAndAssociateWorkItemPcUnresolvedNodeMenuContribution : MenuContributionExtension
    {
        public CheckInAndAssociateWorkItemPcUnresolvedNodeMenuContribution() : base(typeof(PcUnresolvedNodeWrapper)) { }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcUnresolvedNodeWrapper)))
            {
                return;
            }

            AbstractPendingChangesControl pendingChangesControl = selection.ParentView as AbstractPendingChangesControl;
            if (pendingChangesControl == null)
            {
                return;
            }

            // The selected elements are copied into a typed list; an empty selection stops here
            // with no item added.
            List<PcUnresolvedNodeWrapper> nodes = new List<PcUnresolvedNodeWrapper>(selection.SelectedElements.Length);
            foreach (PcUnresolvedNodeWrapper wrapper in selection.SelectedElements)
            {
                nodes.Add(wrapper);
            }

            if (nodes.Count < 1)
            {
                return;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;
            item.MenuGroup = MenuGroup.PENDING_CHANGES_CHECKIN;
            item.Relevance = 5;

            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler((AbstractPendingChangesControl) selection.ParentView, CheckInAndAssociateWorkItemHandler.NodeType.PC, nodes);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);

            result.Add(item);
        }
    }
}
