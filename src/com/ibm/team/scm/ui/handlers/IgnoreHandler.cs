/*
 * Sends ignore rules for the selected resources of the sync cache copy-file area to the file
 * system client. CmdExecuted collects distinct relative paths, and addToIgnore chooses how rules
 * are built. When true, the user picks patterns in IgnoreListWindow. When false, a Yes/No
 * confirmation is shown and one directory-local rule is made per path. The rules go to an
 * OperationRunner, which calls Ignore with a progress monitor and then reports the outcome to
 * RunCompleted. CmdCanExecute enables the command only when there are wrappers and a copy-file
 * area.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.handlers
{
    public class IgnoreHandler
    {
        private readonly DependencyObject parentControl;
        private readonly List<ResourceWrapper> resourceWrappers;
        private readonly bool addToIgnore;

        public IgnoreHandler(DependencyObject parentControl, List<ResourceWrapper> resourceWrappers, bool addToIgnore)
        {
            this.parentControl = parentControl;
            this.resourceWrappers = resourceWrappers;
            this.addToIgnore = addToIgnore;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs eargs)
        {
            // show progress
            IProgressViewer viewer = new ProgressMonitorDialog(parentControl,
                com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreTitle);

            // get configuration and path
            try
            {
                // get syncCache directory
                string syncCacheDirectory = SyncCache.Instance.GetCopyFileArea();

                // get path
                HashSet<string> paths = new HashSet<string>();
                // The HashSet drops repeated relative paths, and wrappers with a null or empty
                // path are skipped. If none remain, the return exits before eargs.Handled is set.
                foreach (ResourceWrapper wrapper in resourceWrappers)
                {
                    string path = wrapper.RelativePath;

                    if (!string.IsNullOrEmpty(path))
                        paths.Add(path);

                }

                if (paths.Count == 0)
                {
                    return;
                }
                    

                ParmsJazzIgnoreRule[] rules = new ParmsJazzIgnoreRule[0];
                if (addToIgnore)
                {
                    // get default patterns
                    FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                    string[] osPaths = new string[paths.Count];
                    int k = 0;

                    foreach(string path in paths)
                    {
                        // Each sandbox-relative path becomes an OS path under the sync cache
                        // directory for the dialog.
                        osPaths[k++] = fsClient.GetOSPath(syncCacheDirectory, path, null);
                    }

                    // Walks up from the first OS path until its parent is the sync cache
                    // directory. For example, root C:\cache and C:\cache\proj\src\a.txt give
                    // C:\cache\proj\src, then C:\cache\proj, and stop there.
                    string proposedIgnorePath = osPaths[0];
                    while (ResilientPath.GetDirectoryName(proposedIgnorePath) != syncCacheDirectory)
                        proposedIgnorePath = ResilientPath.GetDirectoryName(proposedIgnorePath);

                    // open ignore dialog
                    IgnoreListWindow diag = new IgnoreListWindow(syncCacheDirectory, proposedIgnorePath, osPaths);

                    WPFUtil.ParentToWin32Window(diag);
                    WPFUtil.ShowModalDialog(diag);

                    // DialogResult is a nullable bool, so anything but true (cancel or close)
                    // returns without sending rules and without setting Handled.
                    if (diag.DialogResult != true)
                    {
                        return;
                    }

                    IList<Pattern> patterns = diag.NewPatterns;
                    IList<string> ignoredFiles = diag.IgnoredFiles;
                    rules = new ParmsJazzIgnoreRule[patterns.Count];
                    int i = 0;
                    foreach (Pattern pattern in patterns)
                    {
                        ParmsJazzIgnoreRule rule = new ParmsJazzIgnoreRule();
                        // Each chosen pattern becomes one rule rooted at the sync cache directory,
                        // keeping the pattern's location, scope and name.
                        rule.sandboxRoot = syncCacheDirectory;
                        rule.directoryPath = pattern.Location;
                        rule.scope = pattern.Scope;
                        rule.pattern = pattern.Name;
                        rules[i++] = rule;
                    }
                }
                else
                {
                    // confirm
                    if (!ConfirmIgnoreOnce())
                    {
                        return;
                    }

                    rules = new ParmsJazzIgnoreRule[paths.Count];
                    int ir = 0;
                    foreach (string path in paths)
                    {
                        ParmsJazzIgnoreRule rule = new ParmsJazzIgnoreRule();
                        rule.sandboxRoot = syncCacheDirectory;
                        // Each path becomes a rule for that one name in its own folder. For
                        // example, path a/b/c.txt gives directoryPath a/b, pattern c.txt, scope
                        // directory-local.
                        rule.directoryPath = ResilientPath.GetDirectoryName(path);
                        rule.scope = "directory-local";
                        rule.pattern = ResilientPath.GetFileName(path);
                        rules[ir++] = rule;
                    }
                }
                // set the patterns
                OperationRunner<ParmsJazzIgnoreRule[], object> r = new OperationRunner<ParmsJazzIgnoreRule[], object>(viewer);
                // The viewer created at the top is the progress UI for this run; Ignore does the
                // work and RunCompleted receives the outcome.
                r.Run(Ignore, rules, RunCompleted);
            }
            catch (System.Exception e)
            {
                // Errors while preparing rules are reported with the ignore title and failure
                // message, and Handled is still set below.
                ExceptionHandler.Handle(com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreTitle, com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreFailed, e);
            }
            eargs.Handled = true;
        }

        /// <summary>
        /// The Yes/No prompt defaults to No, and only an explicit Yes lets the rules be built.
        /// </summary>
        private bool ConfirmIgnoreOnce()
        {
            // continue warning
            MessageBoxResult result = MessageDialog.YesNo(com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreWarningTitle,
                com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreWarningMessage, MessageBoxResult.No);

            if (result == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Progress is split into 10 units: 2 after reading the context, and 8 handed to
        /// AddIgnorePatterns through a SubProgressMonitor. CheckCancel lets a cancel stop the run
        /// before any rule is sent, and Done runs in finally even if the call throws.
        /// </summary>
        private object Ignore(ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreProgress, 10);
            try
            {
                // get syncCache directory
                string syncCacheDirectory = SyncCache.Instance.GetCopyFileArea();
 
                // The repository URL and workspace id come from the first wrapper only and are
                // applied to every rule in the batch.
                string repoUri = resourceWrappers[0].RepositoryURL;

                string workspaceUuid = resourceWrappers[0].WorkspaceId;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // set the patterns
                FilesystemClient client = FilesystemClient.DefaultInstance;
                client.AddIgnorePatterns(syncCacheDirectory, repoUri, workspaceUuid, rules, new SubProgressMonitor(monitor, 8));

               
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// A cancelled run ends silently; otherwise only an exception is reported, using the same
        /// title and message as CmdExecuted.
        /// </summary>
        private void RunCompleted(object input, object result, bool isCancelled, System.Exception exception)
        {
            if (isCancelled)
            {
                return;
            }
            if (exception != null)
            {
                ExceptionHandler.Handle(com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreTitle, com.ibm.team.scm.ui.resources.SCMUILibraryResources.IgnoreFailed, exception);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when there are no wrappers or the copy-file area is null or empty, because
            // the rule root and the repository/workspace both come from these.
            if (resourceWrappers == null || resourceWrappers.Count == 0 || string.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }
    }
}
