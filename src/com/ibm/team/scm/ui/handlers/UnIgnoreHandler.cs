using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;

using com.ibm.team.filesystem.client;

using com.ibm.team.scm.common;

using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers {
    /// <summary>
    /// This handler sets ignored to false for a given set of files and their children
    /// </summary>
    public class UnIgnoreHandler {
        /// <summary>
        /// Executes only when there is at least one non-empty relative path. Every path is resolved
        /// against the same copy file area.
        /// </summary>
        private readonly DependencyObject parentControl;

        /// <summary>
        /// list of selected paths
        /// </summary>
        private readonly List<ResourceWrapper> resourceWrappers;


        /// <summary>
        /// This handler unsets the ignore flag on a set of files
        /// </summary>
        /// <param name="parentControl">The parent UI control</param>
        /// <param name="resourceWrappers">The file system resources to unignore</param>
        public UnIgnoreHandler(DependencyObject parentControl, List<ResourceWrapper> resourceWrappers) {
            this.parentControl = parentControl;
            this.resourceWrappers = resourceWrappers;
        }

        /// <summary>
        /// Executed Method
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="eargs">The Executed Routed Event Args</param>
        /// <exception cref="Exception">On Error talking to Jazz... <see cref="Exception"/></exception>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs eargs) {

            // get copy file area root
            string copyFileRoot = SyncCache.Instance.GetCopyFileArea();

            // Using a set means a path selected twice is resolved and unignored only once.
            HashSet<string> relativePaths = new HashSet<string>();

            // collect relative paths
            string path;
            foreach (ResourceWrapper rw in resourceWrappers) {

                path = rw.RelativePath;

                if (!string.IsNullOrEmpty(path)) {
                    relativePaths.Add(path);
                }
            }

            // When every wrapper lacks a relative path, the method returns without marking the
            // event handled.
            if (relativePaths.Count == 0) {
                return;
            }

            FilesystemClient client = FilesystemClient.DefaultInstance;
            List<string> osPaths = new List<string>();
            // collect menu resource os paths
            foreach (string relPath in relativePaths) {
                // Each relative path is turned into an OS path under the copy file area root.
                osPaths.Add(client.GetOSPath(copyFileRoot, relPath, null));
            }

            // get shareroot
            string shareRoot = SandboxUtil.GetShareRoot(osPaths[0]);

            // ignore or unignore dialog
            IgnoreUnignoreUtility.Unignore(copyFileRoot, shareRoot, osPaths);

            eargs.Handled = true;
        }


        /// <summary>
        /// Can Execute Method
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Event Args</param>
        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Disabled when there is no selection or no copy file area, since CmdExecuted needs
            // that root to build OS paths.
            if (resourceWrappers == null 
                || resourceWrappers.Count == 0 || string.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()) ) {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }
    }
}
