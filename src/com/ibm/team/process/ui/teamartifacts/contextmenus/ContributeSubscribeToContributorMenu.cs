/*
 * Adds one menu entry for subscribing to a contributor's events, but only when exactly one
 * contributor is selected; a new handler object is built for each request, holding the contributor
 * and parent view, and its execute and can-execute methods back the command bound on the item.
 */
using com.ibm.team.foundation.ui.registry;
using System.Windows.Input;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class ContributeSubscribeToContributorMenu : MenuContribution
    {
        public override void CreateMenuItems(com.ibm.team.foundation.ui.registry.Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            if (selection == null) return;
            // Null, empty and multiple selections add nothing to result.
            if (selection.Count != 1) return;

            ContributorWrapper contributor = selection.SelectedElements[0] as ContributorWrapper;
            if (contributor == null) return;

            // The handler carries the contributor itself, which is why the item sets no
            // CommandParameter.
            SubscribeToContributorEventsHandler publishHandler = new SubscribeToContributorEventsHandler(contributor, selection.ParentView);
            CommandBinding publishCommand = new CommandBinding(TeamArtifactCommands.SubscribeToContributorEvent,
                new ExecutedRoutedEventHandler(publishHandler.CmdExecuted), new CanExecuteRoutedEventHandler(publishHandler.CmdCanExecute));

            ContributedMenuItem itemPublish = new ContributedMenuItem();
            itemPublish.Command = TeamArtifactCommands.SubscribeToContributorEvent;
            itemPublish.Header = TeamArtifactsResources.SUBSCRIBE_TO_CONTRIBUTOR_EVENTS_MENU;
            itemPublish.CommandBindings.Add(publishCommand);
            itemPublish.MenuGroup = MenuGroup.EDIT;
            // Uses the same relevance, 20, and EDIT group as the team-event subscription item.
            itemPublish.Relevance = 20;
            result.Add(itemPublish);
        }
    }
}
