/*
 * Adds an Annotate context-menu item when exactly one file is selected, either a local sandbox
 * item or a file item wrapper. Sandbox items are converted to file item wrappers that inherit the
 * item's view hint, and directories are excluded. The item is offered only when the client knows
 * the file's repository and the wrapper has a context id. Whether the file counts as remote comes
 * from the view hint, or, for other hints, from whether its component is loaded in the sync cache.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using Microsoft.VisualStudio.Shell;
using System.IO;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.menucontributions
{
	/// <summary>
	/// Used to provide the Annotate context menu item on local or remote files
	/// </summary>
	public class AnnotateMenuContribution : MenuContribution
    {
        private readonly Package package;
        public AnnotateMenuContribution(Package package)
        {
            this.package = package;
        }

        override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Annotate works on a single file; null, empty or multiple selections add nothing.
            if (selection == null || selection.Count != 1) return;

            FileItemWrapper fileItemWrapper = null;
            bool isRegularFile = true;
            if (selection.SelectedElements[0] is SandboxItemWrapper)
            {
                FileSystemInfo fsInfo = (selection.SelectedElements[0] as SandboxItemWrapper).Handle;
                if (fsInfo is DirectoryInfo) return;

                SandboxItemWrapper item = selection.SelectedElements[0] as SandboxItemWrapper;
                fileItemWrapper = SandboxItemWrapperConverter.GetFileItemWraper(item);
                if (fileItemWrapper != null)
                {
                    // Copying the view hint lets IsRemoteFile classify the file by the view the
                    // sandbox item was shown in.
                    fileItemWrapper.ViewHint = ((Wrapper)item).ViewHint;
                }

                // Symbolic links and non-file entries are passed to the handler as not regular
                // files; remote file items keep the default of true.
                isRegularFile = !item.IsSymLink && item.IsFile;
            }
            else
            {
                fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
            }


            if (fileItemWrapper != null)
            {
                ITeamRepository repo = GetRepository(fileItemWrapper);
                if (repo == null)
                {
                    return;
                }

                // A wrapper without a context id gets no menu item.
                if (string.IsNullOrEmpty(fileItemWrapper.ContextId))
                {
                   return;
                }

                bool isRemoteFile = IsRemoteFile(fileItemWrapper);

                AnnotateCommandHandler handler = new AnnotateCommandHandler(selection.ParentView, fileItemWrapper, repo, isRemoteFile, isRegularFile);
                CommandBinding binding = new CommandBinding(ScmUICommands.Annotate, handler.CmdExecuted, handler.CmdCanExecute);
                ContributedMenuItem menuItem = new ContributedMenuItem()
                {
                    Command = ScmUICommands.Annotate,
                    Header = ScmUIResources.Annotate_Menu
                };
                menuItem.CommandBindings.Add(binding);
                menuItem.MenuGroup = MenuGroup.WORKING_CONTEXT;
                menuItem.Relevance = 9;
                result.Add(menuItem);
            }
        }
        
        /// <summary>
        /// Outgoing and unresolved changes count as local, while incoming, conflict, remote change
        /// set, history and repository-file views count as remote. Any other hint is remote unless
        /// the wrapper has a workspace id whose component the sync cache reports as loaded.
        /// </summary>
        private static bool IsRemoteFile(FileItemWrapper wrapper)
        {
            switch (wrapper.ViewHint)
            {
                case WrapperViewContext.PENDING_OUTGOING :
                case WrapperViewContext.UNRESOLVED :
                   return false;

                case WrapperViewContext.PENDING_INCOMING :
                case WrapperViewContext.PENDING_CONFLICTS:
                case WrapperViewContext.REMOTE_CHANGESET :
                case WrapperViewContext.HISTORY :
                case WrapperViewContext.REPOSITORY_FILES :
                   return true;
            }         
                        
            return !(wrapper.WorkspaceId != null && SyncCache.Instance.IsLoadedComponent(wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId));
            
        }

        private ITeamRepository GetRepository(FileItemWrapper wrapper)
        {
            // Looks the repository up by the wrapper's URL; a null result makes CreateMenuItems
            // skip the item.
            return TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
        }
    }
}
