/*
 * Builds a "show history" menu entry for components. It returns null when the element is not a
 * ComponentWrapper, or when the component has neither a WorkspaceWrapper nor a DescribingDTO.
 * Otherwise it attaches a ComponentHistoryHandler's binding to an item for the shared
 * ShowHistoryView command.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class ComponentHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public ComponentHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            ComponentWrapper thisComponent = element as ComponentWrapper;
            if (thisComponent == null)
            {
                return null;
            }

            // dynamic loaded components do not apply currently
            if ((thisComponent.WorkspaceWrapper == null) && (thisComponent.DescribingDTO == null))
            {
                // Returning null means no entry is offered for this element at all. A disabled
                // entry is not shown instead.
                return null;
            }

            // Every menu item gets its own handler. The handler's binding, not the command,
            // decides that this component's history is what opens.
            ComponentHistoryHandler handler = new ComponentHistoryHandler(historyViewPackage, thisComponent);

            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowHistory_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.scm_OPEN_MENU,
                Relevance = Base.RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES + 1,
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/")
            };
            return menuItem;
        }
    }
}
