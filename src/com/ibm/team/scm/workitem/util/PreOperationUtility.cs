/*
 * Runs the checks shared by the deliver and share flows before the real operation starts. A
 * background operation reads resource properties for each folder, and its completion callback
 * decides which callback runs next. If no folder is shared, NoSharedPropertiesMethod runs. If
 * every repository of a shared folder is logged in, PostRunMethod runs. Otherwise a message lists
 * the repositories that are not connected. Both callbacks are started with DynamicInvoke and no
 * arguments, so each must take no parameters.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.filesystem.rest.client.resource;
using System.Windows;
using com.ibm.team.repository.common;
using System.Linq.Expressions;
using System.Text;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Handles common preoperations before delivering or sharing.
    /// </summary>
    internal class PreOperationUtility
    {
        /// <summary>
        /// The same with the two steps given as lambdas or anonymous methods.
        /// </summary>
        public static void PreOperationLogin(DependencyObject parent, string sandbox, string[] sharedirArray, Action NoSharedPropertiesMethod, Action PostRunMethod)
        {
            // The casts to Delegate select the Delegate overload; without them this call would
            // bind to this same overload and recurse.
            PreOperationLogin(parent, sandbox, sharedirArray, (Delegate)NoSharedPropertiesMethod, (Delegate)PostRunMethod);
        }

        /// <summary>
        /// The same with no parent window for the progress dialog.
        /// </summary>
        public static void PreOperationLogin(string sandbox, string[] sharedirArray, Action NoSharedPropertiesMethod, Action PostRunMethod)
        {
            PreOperationLogin(null, sandbox, sharedirArray, (Delegate)NoSharedPropertiesMethod, (Delegate)PostRunMethod);
        }

        /// <summary>
        /// Both callbacks are run only from the completion callback, after the property lookup has
        /// finished. At most one of them runs on each call.
        /// </summary>
        public static void PreOperationLogin(DependencyObject parent, string sandbox, string[] sharedirArray, Delegate NoSharedPropertiesMethod, Delegate PostRunMethod)
        {
            var progressDialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll);
            var operationRunner = new OperationRunner<object, ResourcePropertiesDTO[]>(progressDialog) { IsBlocking = true, CanCancel = true };

            operationRunner.Run(
                delegate (Object inparm, IProgressMonitor monitor)
                {
                    ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Getting_Resouce_information, 100);
                    // Builds one lookup argument per folder, in the order given in sharedirArray.
                    var args = new FilesystemUtil.GetResourcePropertiesArgs[sharedirArray.Length];
                    var i = 0;
                    foreach (var sharedir in sharedirArray)
                    {
                        args[i] = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir);
                        i++;
                    }
                    // 20 units are reported for building the arguments, and the remaining 80 go to
                    // the property fetch.
                    monitor.Worked(20);
                    return FilesystemUtil.DoGetResourceProperties(args, new SubProgressMonitor(monitor, 80));
                },
                new Object(),  // inparms
                delegate (Object inparm, ResourcePropertiesDTO[] properties, bool isCancelled, Exception error)
                {
                    if (isCancelled) return;

                    if (error != null)
                    {
                        // An out-of-sync workspace gets its own warning instead of the generic
                        // error dialog.
                        if (error is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                            return;
                        }
                        ExceptionHandler.Handle(
                            ScmWorkItemLibraryResources.DeliverAll,
                            ScmWorkItemLibraryResources.DeliverError,
                            error);
                        return;
                    }
                    List<ResourcePropertiesDTO> sharedProperties = new List<ResourcePropertiesDTO>();
                    // Collects only the properties whose Shared flag is set; unshared folders play
                    // no further part.
                    Delegate action = new Action(() =>
                    {
                        foreach (var property in properties)
                        {
                            if (property.Shared)
                            {
                                sharedProperties.Add(property);
                            }
                        }
                    });
                    action.DynamicInvoke();

                    // When no folder is shared, the flow ends here and the login check is skipped.
                    if (sharedProperties.Count == 0)
                    {
                        NoSharedPropertiesMethod.DynamicInvoke();
                        return;
                    }

                    // The progress dialog's dispatcher is passed on so connection checks can use
                    // the UI thread.
                    var disconnectedRepos = GetDisconnectedRepos(progressDialog.Dispatcher, sharedProperties);

                    if (disconnectedRepos.Count == 0)
                    {
                        PostRunMethod.DynamicInvoke();
                        return;
                    }
                    else
                        ShowDisconnectedReposMessage(disconnectedRepos);
                }
            );
        }

        private static void ShowDisconnectedReposMessage(IEnumerable<string> disconnectedRepos)
        {
            var sb = new StringBuilder();
            // The leading blank line puts the repository list below the sentence in the formatted
            // message. For example, two URLs become a blank line followed by one URL per line.
            sb.AppendLine();
            foreach(string repoName in disconnectedRepos)
            {
                sb.AppendLine(repoName);
            }

            string message = String.Format(ScmWorkItemLibraryResources.REPOSITORIES_NOT_CONNECTED, sb.ToString());
            MessageDialog.Info(ScmWorkItemLibraryResources.DeliverChanges, message);
        }

        /// <summary>
        /// Returns the URL of each shared resource whose repository is not logged in. A repository
        /// behind several shared folders is listed once per folder.
        /// </summary>
        private static IList<string> GetDisconnectedRepos(System.Windows.Threading.Dispatcher d, IEnumerable<ResourcePropertiesDTO> sharedProperties)
        {
            List<string> disconnectedRepos = new List<string>();
            foreach(ResourcePropertiesDTO props in sharedProperties)
            {
                // The share's repository ID is turned into a URL, which is used both for the
                // connection check and for the message text.
                var relativePath = FilesystemClient.DefaultInstance.GetRepositoryUrl(props.Share.RepositoryId);
                var repository = com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.ValidateRepositoryConnection(d, relativePath);
                if (!com.ibm.team.process.ui.authentication.CommonLoginUtils.IsRepoLoggedIn(repository))
                    disconnectedRepos.Add(relativePath);
            }

            return disconnectedRepos;
        }
    }
}
