/*
 * Builds a "show history" entry for symbolic links. CreateMenuItem returns null unless the element
 * is a SymbolicLinkItemWrapper. It converts the link to a FileItemWrapper and attaches a
 * ChangeSetSymlinkHandler built from that file to an item for the shared ShowHistoryView command.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class SymlinkHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public SymlinkHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            SymbolicLinkItemWrapper symlink = element as SymbolicLinkItemWrapper;
            if (symlink == null) {
                return null;
            }

            // The handler takes a file wrapper, so the link is converted before the handler is
            // built.
            FileItemWrapper file = symlink.ConvertToFileItemWrapper();

            // The binding on this item decides what the shared ShowHistoryView command does when
            // it runs from here.
            ChangeSetSymlinkHandler handler = new ChangeSetSymlinkHandler(historyViewPackage, file);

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
