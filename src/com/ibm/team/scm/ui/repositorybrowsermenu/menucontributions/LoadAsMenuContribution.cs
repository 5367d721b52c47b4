/*
 * Adds a Load As entry to the context menu of a file, folder or symbolic link seen in a workspace,
 * and opens the matching load wizard when it is clicked. CreateMenuItem turns the element into a
 * file or folder wrapper, and returns null when it is neither or has no workspace id. The click
 * handler checks the repository connection and fetches the item's versionable in the background
 * behind a progress dialog. It then opens the file or folder wizard with that versionable. The
 * delegates capture the wrappers and the repository, and exactly one of file and folder is
 * non-null inside them.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions
{
    /// <summary>
    /// The Load As entry of a file, folder or symbolic link of the repository file browser: opens
    /// the load wizard for that one item of its workspace. A symbolic link is loaded as a file.
    /// </summary>
    public class LoadAsMenuContribution : MenuContribution
    {
        private readonly Package package;

        public LoadAsMenuContribution(Package package)
        {
            this.package = package;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            // A symbolic link is turned into a file wrapper so it follows the file path; any
            // element that is not a ResourceWrapper becomes null.
            ResourceWrapper resource = (element is SymbolicLinkItemWrapper)
                ? ((SymbolicLinkItemWrapper)element).ConvertToFileItemWrapper()
                : element as ResourceWrapper;
            // With a null resource both casts give null, so the test below stops at its first part
            // and WorkspaceId is never read on null.
            FileItemWrapper file = resource as FileItemWrapper;
            FolderWrapper folder = resource as FolderWrapper;
            // The wizard loads from a workspace, so items seen outside one get no entry.
            if ((file == null && folder == null) || String.IsNullOrEmpty(resource.WorkspaceId))
            {
                return null;
            }

            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Header = ScmUIResources.LoadAs_Menu,
                MenuGroup = MenuGroup.WORKING_CONTEXT
            };
            menuItem.Click += delegate(object sender, RoutedEventArgs e)
            {
                DependencyObject parent = sender as DependencyObject;
                // A null repository ends the click with nothing fetched.
                ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(parent, resource.RepositoryURL);
                if (repository == null)
                {
                    return;
                }
                OperationRunner<object, ScmVersionable> runner = new OperationRunner<object, ScmVersionable>(new ProgressMonitorDialog(parent, ScmUIResources.LoadAs_Menu));
                runner.Run(
                    delegate(object nullObject, IProgressMonitor monitor)
                    {
                        if (file != null)
                        {
                            // The file test chooses the lookup; both lookups ask by the workspace,
                            // component and item id of the clicked item.
                            return ScmClient.DefaultInstance.GetFileVersionableForId(repository, "Workspace", file.WorkspaceId, file.ComponentId, file.FileItemId, false, monitor);
                        }
                        return ScmClient.DefaultInstance.GetFolderVersionableForId(repository, "Workspace", folder.WorkspaceId, folder.ComponentId, folder.FolderId, false, monitor);
                    },
                    null,
                    delegate(object nullObject, ScmVersionable versionable, bool isCancelled, Exception error)
                    {
                        // A cancelled fetch ends quietly; an error is reported and no wizard
                        // opens.
                        if (isCancelled)
                        {
                            return;
                        }
                        if (error != null)
                        {
                            ExceptionHandler.Handle(parent, ScmUIResources.LoadAs_Menu, ScmUIResources.LoadAs_Error, error);
                            return;
                        }
                        // The same file test as in the fetch picks the wizard, so a file
                        // versionable only goes to the file wizard.
                        if (file != null)
                        {
                            new LoadFileAsWizardData(parent, repository, file, versionable).Show();
                        }
                        else
                        {
                            new LoadFolderAsWizardData(parent, repository, folder, versionable).Show();
                        }
                    });
            };
            return menuItem;
        }
    }
}
