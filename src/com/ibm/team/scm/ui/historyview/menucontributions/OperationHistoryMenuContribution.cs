/*
 * Builds a "show operation history" entry for workspaces and components. It returns null when the
 * element is neither type, or when it is a component with no WorkspaceWrapper and no
 * DescribingDTO. Otherwise it attaches an OperationHistoryHandler made for that element to an item
 * for the shared ShowHistoryView command, with its own header and icon.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class OperationHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public OperationHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            OperationHistoryHandler handler = null;

            // The workspace case is checked first. An element that converts to WorkspaceWrapper
            // never reaches the component branch.
            WorkspaceWrapper workspace = element as WorkspaceWrapper;
            if (workspace != null)
            {
                handler = new OperationHistoryHandler(historyViewPackage, workspace);
            }
            else
            {
                ComponentWrapper component = element as ComponentWrapper;
                if (component == null)
                {
                    return null;
                }

                // ComponentHistoryMenuContribution applies the same condition, so the two entries
                // appear for the same set of components.
                if ((component.WorkspaceWrapper == null) && (component.DescribingDTO == null))
                {
                    return null;
                }

                handler = new OperationHistoryHandler(historyViewPackage, component);
            }

            // The command is the same one the file and component history entries use. Only the
            // attached handler's binding separates operation history from the others.
            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowOperationHistory_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.scm_OPEN_MENU,
                Relevance = Base.RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES + 1,
                Icon = ImagePool.GetImage("histstream.gif", "EnabledIcons/")
            };
            return menuItem;
        }
    }
}
