/*
 * Lets the user move a shared folder to another place in the repository. The public entry point
 * puts the share directory in a one-element array and hands the login operation a delegate that
 * runs the post-login step. That step fetches the target path's resource properties behind a
 * progress dialog. For a shared resource it resolves the repository URL and the share's context
 * and component ids, checks the repository login and shows a MoveInRepositoryDialog. If the dialog
 * is accepted, a MoveInRepositoryHandler runs with the chosen component, name and target folder
 * id. GetCanonicalPath resolves symbolic links relative to a sandbox.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.util;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Utility to move a folder in a container area to a valid repository location (in a component/context).
    /// </summary>
    public class MoveInRepositoryUtility
    {
        public static void MoveResourcesInRepository(String sandbox, String sharedir)
        {
            // A null path means the share directory itself is the target; see the choice of
            // targetDir in the post-login step.
            MoveInRepositoryUtility.MoveResourcesInRepository(sandbox, sharedir, null);
        }
        
        public static void MoveResourcesInRepository(String sandbox, String sharedir, String path)
        {
            // The login operation takes an array of paths, so the single share directory is
            // wrapped in a one-element list.
            List<String> shareList = new List<String>();
            shareList.Add(sharedir);

            FilesystemUtil.DoLoginOperation(
                                                sandbox,
                                                shareList.ToArray(),
                                                FilesystemUILibraryResources.MOVE_IN_REPOSITORY_MESSAGE,
                                                new System.Threading.ThreadStart(delegate()
                                                {
                                                    // The delegate captures all three arguments, so the
                                                    // post-login step sees the same values the caller
                                                    // passed.
                                                    MoveResourcesInRepositoryPostLogin(sandbox, sharedir, path);
                                                }),
                                                true
                                            );
        }

        private static void MoveResourcesInRepositoryPostLogin(String sandbox, String sharedir, String path)
        {
            var client = FilesystemClient.DefaultInstance;

            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> operation = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(new ProgressMonitorDialog(null, FilesystemUILibraryResources.MOVE_IN_REPOSITORY_MESSAGE));
            // For example, if path is null, properties are fetched for sharedir; otherwise they
            // are fetched for path, and sharedir is used only in the failure message.
            String targetDir = (path == null) ? sharedir : path;
            operation.Run(FilesystemUtil.DoGetResourceProperties, new FilesystemUtil.GetResourcePropertiesArgs(sandbox, targetDir), delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO props, Boolean isCancelled, Exception error)
            {
                // A cancelled fetch ends quietly, with no message.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    // An out-of-sync workspace gets its own warning. Every other error goes to
                    // ExceptionHandler with a message formatted from sharedir, even when a
                    // different path was queried.
                    if (error is WorkspaceOutofSyncException)
                    {
                        FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                    }
                    else
                    {
                        ExceptionHandler.Handle(FilesystemUILibraryResources.MOVE_IN_REPOSITORY_FAILED_TITLE, String.Format(FilesystemUILibraryResources.Move_In_Repository_Failed_Message, sharedir), error);
                    }
                    return;
                }

                // If the resource is not shared, nothing happens and no message is shown.
                if (props.Shared)
                {
                    String repoUrl = client.GetRepositoryUrl(props.Share.RepositoryId);
                    String contextItemId = props.Share.ContextItemId;
                    String componentItemId = props.Share.ComponentItemId;

                    // The dialog appears only if the login check against the current dispatcher
                    // succeeds; otherwise the step returns silently.
                    if (RepositoryConnectionUtils.LoginSuccessfully(Dispatcher.CurrentDispatcher, repoUrl))
                    {
                        var dialog = new MoveInRepositoryDialog(repoUrl, contextItemId, componentItemId, props.FullPath);

                        // The result is compared with true, so a false or null dialog result both
                        // count as cancelled.
                        if (WPFUtil.ShowModalDialog(dialog) == true)
                        {
                            var selection = dialog.Selection;

                            string targetItemId;
                            // If a whole component was selected, the target is that component's
                            // root folder; otherwise it is the item id of the selected resource.
                            if (dialog.Selection.ItemType == RepositoryItemType.COMPONENT)
                            {
                                targetItemId = dialog.getRootfolder(selection.ComponentId);
                            }
                            else
                            {
                                targetItemId = dialog.SelectedResource.ItemId;
                            }

                            // The handler receives the original resource properties together with
                            // the dialog's component id, name and target item id.
                            var handler = new MoveInRepositoryHandler(props, selection.ComponentId, selection.Name, targetItemId);

                            handler.Execute();
                        }
                    }
                }
            });
        }

        /**
         * Returns the canonical form of path.  (Canonical in this case refers to symbolic link resolution as well as canonicalization).
         *
         * @param targetWithinSandbox   An out boolean parameter that gets set if the target is within the syncroot or not
         */
        public static String GetCanonicalPath(String path, out Boolean targetWithinSandbox)
        {
            // Uses the client's current sandbox as the base for resolving links.
            String sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            return GetCanonicalPath(path, sandbox, out targetWithinSandbox);
        }

        public static String GetCanonicalPath(String path, String sandbox, out Boolean targetWithinSandbox)
        {
            String canonicalPath = SymbolicLinkUtil.GetCanonicalPath(path, sandbox);
            // This is true exactly when ResilientPath.Equals finds that the resolved path differs
            // from the input. A path that resolves to itself yields false.
            targetWithinSandbox = !ResilientPath.Equals(path, canonicalPath);
            return canonicalPath;
        }
    }
}
