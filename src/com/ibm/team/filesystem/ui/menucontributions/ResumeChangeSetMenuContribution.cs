/*
 * Offers a Resume entry when every selected element is a user-suspended change set. The collected
 * change sets go to a ResumeChangeSetHandler whose command and binding are attached to the entry.
 * The first change set without the suspended hint cancels the entry.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.common.wrappers;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class ResumeChangeSetMenuContribution : MenuContribution
    {
        public ResumeChangeSetMenuContribution()
            : base()
        {

        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements == null || ((object[])selection.SelectedElements).Length == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>();
            // Starts true and is cleared by the first change set lacking the UserSuspended hint.
            // The loop then breaks, so changeSets is complete only when this flag stays true.
            bool suspended = true;
            foreach (object freeForm in (object[])selection.SelectedElements)
            {
                if (freeForm is ChangeSetWrapper)
                {
                    WrapperContext? context = (freeForm as ChangeSetWrapper).ContextHint;
                    if (!(context.HasValue && context == WrapperContext.UserSuspended))
                    {
                        suspended = false;
                        break;
                    }

                    // Added only after its context check passes, so the list never holds an
                    // unsuspended change set.
                    changeSets.Add(freeForm as ChangeSetWrapper);
                }
            }

            if (suspended)
            {
                // This Command is overwritten by the handler's command below; only the Header text
                // comes from the provider command.
                var cschangesMenuItem = new ContributedMenuItem
                {
                    Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand,
                    Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand.Text,
                    Icon = FilesystemImageCollection.GetImage("images\\stepreturn_co.gif"),
                    MenuGroup = MenuGroup.SubmitChanges,
                    Relevance = 9
                };

                // The handler receives null when the parent view is not an
                // AbstractPendingChangesControl.
                var commandHandler = new ResumeChangeSetHandler(selection.ParentView as AbstractPendingChangesControl, changeSets);
                cschangesMenuItem.Command = commandHandler.Command;
                cschangesMenuItem.CommandBindings.Add(commandHandler.Binding);
                AutomationProperties.SetAutomationId(cschangesMenuItem, "RtcNetFS_ResumeChangeSetCommentMenu");
                result.Add(cschangesMenuItem);
            }
        }
    }
}
