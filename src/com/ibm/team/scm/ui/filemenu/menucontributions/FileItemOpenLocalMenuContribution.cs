/*
 * Adds an Open Local File item to a context menu when exactly one element is selected. The element
 * may be a sandbox item, a file item, or a symbolic link converted to a file item; directories and
 * any other type add nothing. A FileItemOpenLocalHandler built from the resolved element supplies
 * the execute and can-execute logic through a command binding attached to the menu item.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.filemenu.handlers;
using com.ibm.team.filesystem.client;
using System.Windows.Automation;

namespace com.ibm.team.scm.ui.filemenu.menucontributions
{
    class FileItemOpenLocalMenuContribution : MenuContribution
    {
        public FileItemOpenLocalMenuContribution() : base()
        {
        }

        public override void CreateMenuItems(Selection selections, ICollection<ContributedMenuItem> result)
        {
            // Null, empty or multi-element selections add no item.
            if (selections == null || selections.Count != 1)
            {
                return;
            }

            var fileItem = (FileItemWrapper)null;
            var sandboxItem = (SandboxItemWrapper)null;
            if (selections.SelectedElements[0] is SandboxItemWrapper)
            {
                sandboxItem = (selections.SelectedElements[0] as SandboxItemWrapper);
                // Sandbox directories are skipped; only files get the open entry.
                if (sandboxItem.Handle is System.IO.DirectoryInfo)
                {
                    return;
                }
                fileItem = SandboxItemWrapperConverter.GetFileItemWraper(selections.SelectedElements[0] as SandboxItemWrapper);
            }
            else if (selections.SelectedElements[0] is FileItemWrapper)
            {
                fileItem = (selections.SelectedElements[0] as FileItemWrapper);
            }
            else if (selections.SelectedElements[0] is SymbolicLinkItemWrapper)
            {
                fileItem = (selections.SelectedElements[0] as SymbolicLinkItemWrapper).ConvertToFileItemWrapper();
            }


            FileItemOpenLocalHandler handlerInst = null;
            // A sandbox item takes precedence. The handler gets its local full path rather than
            // the converted file item, so fileItem is ignored on this path.
            if (sandboxItem != null)
            {
                handlerInst = new FileItemOpenLocalHandler(sandboxItem.Handle.FullName, selections.ParentView);
            }
            else if (fileItem != null)
            {
                handlerInst = new FileItemOpenLocalHandler(fileItem, selections.ParentView);
            }
            else
            {
                // Any other element type leaves both variables null, and no item is added.
                return;
            }

            // The binding is carried by the menu item itself, which ties OpenLocalFile to this
            // handler instance for this item.
            CommandBinding cb = new CommandBinding(ShowFileCommands.OpenLocalFile, handlerInst.CmdExecuted, handlerInst.CmdCanExecute);
            ContributedMenuItem mi = new ContributedMenuItem();
            mi.Command = ShowFileCommands.OpenLocalFile;
            mi.Header = com.ibm.team.scm.ui.ScmUILibraryCommonMessages.OpenLocalFile;
            mi.CommandBindings.Add(cb);
            mi.MenuGroup = MenuGroup.Open;
            mi.Relevance = 6; // this must appear above FileItemOpenRemoteMenuContribution
            // The automation ID lets UI Automation clients find the item regardless of the
            // localized header.
            AutomationProperties.SetAutomationId(mi, "RtcNet_OpenLocalFileMenu");
            result.Add(mi);
        }
    }
}
