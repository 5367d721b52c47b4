/*
 * Adds a graphical-baseline entry to a context menu when exactly one component is selected and
 * that component has both a workspace id and a repository URL. The item runs the component-history
 * command, passes the component as its parameter, and carries its own binding from a handler built
 * for that component.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class GraphicalBaselineMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                CreateComponentContextMenu((object[])selection.SelectedElements, result);
            }
        }

        private static void CreateComponentContextMenu(object[] wrappers, ICollection<ContributedMenuItem> result)
        {
            // An empty selection or one with several components gets no entry.
            if (wrappers.Length == 0 || wrappers.Length > 1)
            {
                return;
            }

            ComponentWrapper componentWrap = wrappers[0] as ComponentWrapper;
            if (componentWrap == null || componentWrap.WorkspaceId == null || componentWrap.RepositoryURL == null)
            {
                return;
            }

            GraphicalBaselineCommandHandler handler = new GraphicalBaselineCommandHandler(componentWrap);
            ContributedMenuItem graphicalBaselineMenu = new ContributedMenuItem
            {
                Command = commands.SCMUILibraryCommands.ComponentHistory,
                Header = SCMUILibraryResources.GRAPHICAL_BASELINE_MENU,
                CommandParameter = componentWrap,
                Icon = SCMImageCollection.GetImage("graphical_baselines.gif"),
                MenuGroup = MenuGroup.VIEW_OPEN,
                Relevance = 104
            };
            // The handler's binding is attached to the item itself, so the command runs against
            // this component when the item is chosen.
            graphicalBaselineMenu.CommandBindings.Add(handler.Binding);
            result.Add(graphicalBaselineMenu);
        }

    }
}
