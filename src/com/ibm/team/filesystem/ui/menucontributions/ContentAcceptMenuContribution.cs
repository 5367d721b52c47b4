/*
 * Offers an Accept item in the secondary group for a selection made up only of change set wrappers
 * shown as incoming change sets. If any selected wrapper belongs to the outgoing view or another
 * context, no item is offered at all. The handler receives the filtered wrappers together with the
 * selection's parent view.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class ContentAcceptMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            // Filter the selection based on view hint and context hint
            // Content accept request should not be made in contexts 
            // where actulal "Accept" is supported
            List<ChangeSetWrapper> filteredSelection = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // A single disqualifying wrapper ends the whole method rather than being skipped, so
            // mixed selections get no item.
            foreach (ChangeSetWrapper changesetWrapper in selection.SelectedElements)
            {
                if (changesetWrapper.ViewHint == com.ibm.team.foundation.core.wrappers.WrapperViewContext.OUTGOING_CHANGESETS)
                    return;

                if (changesetWrapper.ContextHint != com.ibm.team.foundation.core.wrappers.WrapperContext.INCOMING_CHANGESET)
                    return;

                filteredSelection.Add(changesetWrapper);
            }

            // Reached with an empty list only when the selection itself has no elements.
            if (filteredSelection.Count == 0)
                return;

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResources.Accept_Menu;
            item.MenuGroup = MenuGroup.SECONDARY;
            item.Icon = FilesystemImageCollection.GetImage("images\\accept_action.gif");
            item.Relevance = 5;
            ContentAcceptHandler handler = new ContentAcceptHandler(selection.ParentView, filteredSelection);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            AutomationProperties.SetAutomationId(item, "RtcNetFS_ContentAcceptMenu");
            result.Add(item);
        }
    }
}
