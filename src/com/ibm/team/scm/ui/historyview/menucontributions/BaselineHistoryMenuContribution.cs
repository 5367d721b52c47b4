/*
 * Builds a "show baselines" menu entry for components. CreateMenuItem returns null for any element
 * that is not a ComponentWrapper. For a component it creates a BaselineHistoryHandler and attaches
 * that handler's binding to an item for the ShowBaselines command, with the baseline icon.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class BaselineHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public BaselineHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            ComponentWrapper component = element as ComponentWrapper;
            if (component == null)
            {
                return null;
            }

            BaselineHistoryHandler handler = new BaselineHistoryHandler(historyViewPackage, component);

            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Command = HistoryCommands.ShowBaselines,
                Header = ScmUIHistoryViewResources.ShowBaselines_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.scm_OPEN_MENU,
                Relevance = Base.RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES,
                Icon = ImagePool.GetImage("baseline_obj.gif", "Objects/")
            };
            return menuItem;
        }
    }
}
