/*
 * Adds a show-history menu item for sandbox files, but not for directories. For a file it converts
 * the wrapper to a file wrapper. It then picks a handler by whether the item is a symbolic link,
 * and returns a menu item carrying that handler's command binding.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.filesystem.common.wrappers;
using System.IO;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class SandboxItemHistoryMenuContribution : MenuContribution
    {
        private readonly IHistoryViewPackage historyViewPackage;

        public SandboxItemHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            var wrapper = element as SandboxItemWrapper;
            System.IO.FileSystemInfo info = wrapper.Handle;
            if (info is System.IO.DirectoryInfo)
            {
                return null;
            }
            // A null result from the converter also means no menu item.
            var fileWrapper = SandboxItemWrapperConverter.GetFileItemWraper(wrapper);
            if (fileWrapper != null)
            {
                // ChangeSetSymlinkHandler must derive from FileHistoryHandler to fit this
                // variable. It is used only for symbolic links.
                FileHistoryHandler handler = (!wrapper.IsSymLink) ? new FileHistoryHandler(historyViewPackage, fileWrapper) :
                    new ChangeSetSymlinkHandler(historyViewPackage, fileWrapper);
                // The item is placed in the first open-item group with relevance 9.
                return new ContributedMenuItem()
                {
                    Command = HistoryCommands.ShowHistoryView,
                    Header = HistoryCommands.ShowHistoryView.Text,
                    CommandBindings = { handler.Binding },
                    MenuGroup = MenuGroup.OpenItemGroup1,
                    Relevance = 9,
                    Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/"),
                };

            }
            return null;
        }

    }
}
