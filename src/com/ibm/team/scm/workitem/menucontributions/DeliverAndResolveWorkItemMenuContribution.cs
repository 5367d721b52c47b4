/*
 * Offers a Deliver and Resolve Work Item menu item for change sets selected in a Pending Changes
 * view. CreateMenuItems returns without adding anything if any element is not a ChangeSetWrapper,
 * if the parent view is not an AbstractPendingChangesControl, if no change sets are selected, or
 * if the first change set belongs to the change completion control. Otherwise it builds a
 * DeliverAndResolveWorkItemHandler from the view and the change-set list. The new item, placed in
 * the TEAM_CHOICES group, takes its command and binding from that handler.
 */
using System.Collections.Generic;
using System.Collections;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.common.wrapper;
using System.Windows.Automation;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.scm.workitem.menucontributions;
using System.Windows;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the <b>Deliver and Resolve Work Item</b> contribution
    /// </summary>
    public class DeliverAndResolveWorkItemMenuContribution : MenuContributionExtension
    {
        public DeliverAndResolveWorkItemMenuContribution() :
            base(typeof(ChangeSetWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {

            // we only care if everything is a change set
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
                return;

            // Only care about selections in Pending Changes
            AbstractPendingChangesControl pendingChangesView = selection.ParentView as AbstractPendingChangesControl;
            // Change sets shown outside Pending Changes get no item.
            if (pendingChangesView == null)
            {
                return;
            }

            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // The typed loop variable casts each element, and it is the AreAllOfType check above
            // that keeps this cast from throwing.
            foreach (ChangeSetWrapper wrapper in selection.SelectedElements)
            {
                changeSets.Add(wrapper);
            }
            // An empty selection adds nothing.
            if (changeSets.Count == 0)
            {
                return;
            }

            // not offered for change sets shown in the change completion control
            if (changeSets[0].ViewHint == com.ibm.team.foundation.core.wrappers.WrapperViewContext.CHANGE_COMPLETION_CONTROl)
            {
                // This is decided from the first change set alone. If its ViewHint is the change
                // completion control, no item is added, whatever the other selected change sets
                // carry.
                return;
            }

            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu;
            // Relevance 9 places the item within TEAM_CHOICES, not in the SCM group used by the
            // check-in items.
            menu.MenuGroup = MenuGroup.TEAM_CHOICES;
            menu.Relevance = 9;

            // a command handler that works for ChangeSetWrappers
            DeliverAndResolveWorkItemHandler handler = new DeliverAndResolveWorkItemHandler(pendingChangesView, changeSets);
            // The command and its binding come from the same handler, so invoking the item runs
            // that handler against the change sets captured here.
            menu.Command = handler.Command;
            menu.CommandBindings.Add(handler.Binding);
            result.Add(menu);
        }
    }
}
