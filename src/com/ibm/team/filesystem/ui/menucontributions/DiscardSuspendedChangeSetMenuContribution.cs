/*
 * Offers a discard entry for a selection made only of change sets that are all user-suspended.
 * CreateMenuItems checks, in order, that the selection is non-empty, that every element is a
 * change set, that each change set has the suspended context, and finally validate's check on the
 * parent view. Any failure adds nothing. The entry's initial Command is replaced by the handler's
 * command, so the added binding, built from the same handler, executes it on the collected change
 * sets.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>
    /// Context Menu contributions for Discard All command on the selected Suspend ChangeSet nodes
    /// </summary>
    public class DiscardSuspendedChangeSetMenuContribution : MenuContribution
    {
        public DiscardSuspendedChangeSetMenuContribution()
            : base()
        {
        }

        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {


            // A null or empty selection produces no entry.
            if (selection.SelectedElements == null || ((object[])selection.SelectedElements).Length == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            // Menu should apply only onthe change sets. 
            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>();

            // Because AreAllOfType has already passed, every element is added; the type test only
            // guards the cast.
            foreach (object freeForm in (object[])selection.SelectedElements)
            {
                if (freeForm is ChangeSetWrapper)
                {
                    changeSets.Add(freeForm as ChangeSetWrapper);
                }
            }

            foreach (ChangeSetWrapper cs in changeSets)
            {
                // A missing context hint counts as not suspended. One unsuspended or unhinted
                // change set hides the entry.
                WrapperContext? context = cs.ContextHint;
                if (!(context.HasValue && context == WrapperContext.UserSuspended))
                {
                    return;
                }
            }

            if (validate(selection))
            {
                // The Command set here is overwritten with the handler's command below, while the
                // Header keeps the provider command's text.
                var cschangesMenuItem = new ContributedMenuItem
                {
                    Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardSuspendedChangeSetsCommand,
                    Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardSuspendedChangeSetsCommand.Text,
                    Icon = FilesystemImageCollection.GetImage("images\\clear.gif"),
                    MenuGroup = MenuGroup.SubmitChanges,
                    Relevance = 8,
                };

                // The handler receives null when the parent view is not an
                // AbstractPendingChangesControl.
                var commandHandler = new DiscardSuspendedChangeSetHandler(selection.ParentView as AbstractPendingChangesControl, changeSets);
                cschangesMenuItem.Command = commandHandler.Command;
                cschangesMenuItem.CommandBindings.Add(commandHandler.Binding);
                AutomationProperties.SetAutomationId(cschangesMenuItem, "RtcNetFS_DiscardSuspendedChangeSetMenu");
                result.Add(cschangesMenuItem);
            }
        }

        /// <summary>
        /// Validates whether the menu should be shown or not based on context of selection
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        private bool validate(Selection selection)
        {
            //Scanning the parent /common navigator window
            if (selection.ParentView as AbstractPendingChangesControl != null)
            {
                // In a pending changes control, any selection that reached this point is accepted.
                return true;
            }
            //Scanning the RTC navigator window
            if (selection.ParentView as CustomTreeView != null)
            {
                // In a CustomTreeView, every selected component changes bucket must sit under a
                // component. One bucket whose parent handle is anything else hides the entry;
                // selected items of other kinds are ignored.
                foreach (object wrapObj in (((CustomTreeView)selection.ParentView).GetSelectedItems()))
                {
                    if (wrapObj is ScmTreeItem)
                    {
                        ScmTreeItem selectedItem = wrapObj as ScmTreeItem;
                        if (selectedItem.Type == ScmTreeItemType.ComponentChangesBucket)
                        {
                            if (!(selectedItem.Parent.Handle is ComponentWrapper))
                            {
                                return false;
                            }

                        }
                    }
                }
                return true;
            }
            // Any other kind of parent view gets no entry.
            return false;
        }
    }
}
