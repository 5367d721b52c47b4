/*
 * Offers a Check-In and Associate Work Item menu item for unresolved folder nodes, but only inside
 * a Pending Changes view. CreateMenuItems passes through four gates in order: every element must
 * be a PcUnresolvedFolderNodeWrapper, the parent view must be an AbstractPendingChangesControl,
 * the wrappers are copied into a list, and that list must not be empty. A
 * CheckInAndAssociateWorkItemHandler is then built with the view, the folder node type and the
 * list. The menu item takes both its command and its binding from that handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.process.common;
using com.ibm.team.scm.common.events;
using System.Windows.Automation;
using com.ibm.team.workitem.common.wrapper;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the <b>Check-In and Associate Work Item</b> contribution
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution : MenuContributionExtension
    {
        public CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution() :
            base(typeof(PcUnresolvedFolderNodeWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Checked before the foreach below, whose typed loop variable casts each element and
            // would throw InvalidCastException on an element of another type.
            if (!selection.AreAllOfType(typeof(PcUnresolvedFolderNodeWrapper)))
            {
                return;
            }

            // Only care about selections in Pending Changes
            AbstractPendingChangesControl pendingChangesView = selection.ParentView as AbstractPendingChangesControl;
            // A selection shown anywhere other than a Pending Changes control gets no item.
            if (pendingChangesView == null)
            {
                return;
            }

            // convert selection items back from Object[] to List<PcUnresolvedFolderNodeWrapper>
            List<PcUnresolvedFolderNodeWrapper> selectedFolders = new List<PcUnresolvedFolderNodeWrapper>(selection.SelectedElements.Length);
            foreach (PcUnresolvedFolderNodeWrapper wrapper in selection.SelectedElements)
            {
                selectedFolders.Add(wrapper);
            }
            // An empty selection ends here without adding an item.
            if (selectedFolders.Count == 0)
            {
                return;
            }

            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;

            menu.MenuGroup = MenuGroup.SCM;
            // Relevance 5 within the SCM group is the same placement used for the file-node
            // variant of this item.
            menu.Relevance = 5;

            // The node type tells the shared handler that it has folder nodes rather than file
            // changes. Taking both Command and Binding from the one handler keeps the command
            // paired with the code that runs it.
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(pendingChangesView, CheckInAndAssociateWorkItemHandler.NodeType.UNRESOLVED_FOLDER_NODE, selectedFolders);
            menu.Command = handler.Command;
            menu.CommandBindings.Add(handler.Binding);
            result.Add(menu);
        }
    }
}
