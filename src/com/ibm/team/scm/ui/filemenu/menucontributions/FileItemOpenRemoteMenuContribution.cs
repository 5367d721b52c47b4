/*
 * Adds an Open Remote File item to a context menu for a single selected file. Sandbox items are
 * converted to file items, with directories skipped; any other element is used only if it casts to
 * FileItemWrapper. The resolved item and an exceptLocalHistory flag go to a
 * FileItemOpenRemoteHandler, whose methods back the command binding on the item.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.filemenu.handlers;
using System.Windows.Automation;

namespace com.ibm.team.scm.ui.filemenu.menucontributions
{
    class FileItemOpenRemoteMenuContribution : MenuContribution
    {
        public FileItemOpenRemoteMenuContribution() : base()
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection == null || selection.Count != 1)
            {
                return;
            }

            var fileItem = (FileItemWrapper)null;
            // Stays true for non-sandbox selections. For sandbox items it is true only for real
            // files that are not symbolic links, so a symlink sandbox item yields false.
            var exceptLocalHistory = true;
            if (selection.SelectedElements[0] is SandboxItemWrapper)
            {
                var sandboxItem = selection.SelectedElements[0] as SandboxItemWrapper;
                if (sandboxItem.Handle is System.IO.DirectoryInfo)
                {
                    return;
                }
                fileItem = SandboxItemWrapperConverter.GetFileItemWraper(selection.SelectedElements[0] as SandboxItemWrapper);
                exceptLocalHistory = !sandboxItem.IsSymLink && sandboxItem.IsFile;
            }
            else
            {
                // The as cast gives null for other element types, and the check below then rejects
                // them.
                fileItem = (selection.SelectedElements[0] as FileItemWrapper);
            }
            // Also catches a sandbox conversion that yields no file item.
            if (fileItem == null)
            {
                return;
            }

            FileItemOpenRemoteHandler handlerInst = new FileItemOpenRemoteHandler(fileItem, selection.ParentView, exceptLocalHistory);

            CommandBinding cb = new CommandBinding(ShowFileCommands.OpenRemoteFile, handlerInst.CmdExecuted, handlerInst.CmdCanExecute);
            ContributedMenuItem mi = new ContributedMenuItem();
            mi.Command = ShowFileCommands.OpenRemoteFile;
            mi.Header = com.ibm.team.scm.ui.ScmUILibraryCommonMessages.OpenRemoteFile;
            mi.CommandBindings.Add(cb);
            mi.MenuGroup = MenuGroup.Open;
            // Relevance 5 places this entry below the local open entry, which uses 6.
            mi.Relevance = 5;
            AutomationProperties.SetAutomationId(mi, "RtcNet_OpenRemoteFileMenu");
            result.Add(mi);
        }
    }
}
