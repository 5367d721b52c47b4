/*
 * Builds a "show history" menu entry for files. CreateMenuItem returns null unless the element is
 * a FileItemWrapper. For a file it attaches a FileHistoryHandler's binding to an item for the
 * shared ShowHistoryView command.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class FileHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public FileHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            FileItemWrapper file = element as FileItemWrapper;
            if (file == null)
            {
                return null;
            }

            // The file and component entries share one command, so the binding attached to each
            // item decides which history the command opens.
            FileHistoryHandler handler = new FileHistoryHandler(historyViewPackage, file);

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
