/*
 * Opens the solution and project dialog for the currently loaded sandbox. The enablement check,
 * the execution and the error message each read the copy file area from SyncCache at the time they
 * run, so the command always follows whichever sandbox is loaded at that moment rather than a
 * value cached in the handler.
 */
using System;

using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.common.wrappers;

using IFile = System.IO.FileInfo;



namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    internal class OpenProjectOrSolutionCommandHandler : SandboxAbstractCommandHandler
    {
        public enum CommandSource
        {
            CONTEXTMENU,
            BUTTON
        }

        public OpenProjectOrSolutionCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
        }

               
        /// <summary>
        /// The command is enabled only when a sandbox is loaded.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            
            string sandboxPath = SyncCache.Instance.GetCopyFileArea();
            // A null path and an empty path are treated the same way, so either one disables the
            // command.
            if (string.IsNullOrEmpty(sandboxPath))
            {
                return false;
            }
            return true;
        }

        public override string ActionTitle
        {
            get
            {
                return "OpenSolutionOrProjecInSandbox"; 
            }
        }


        
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // No null check is made here; the command relies on EvaluateCanExecute having found a
            // non-empty path before the command can run.
            string sandbox = SyncCache.Instance.GetCopyFileArea();
            ScmUtil.OpenSolutionAndProjectDialog(sandbox);
        }



        
        protected override string ErrorMessage
        {
            get
            {
                string sandboxPath = SyncCache.Instance.GetCopyFileArea();
                // When no sandbox is loaded, the placeholder is filled with an empty string
                // instead of a null path.
                return String.Format(SandboxExplorerResources.OPEN_PROJECT_SOLUTION_FAILED_MESSAGE, (sandboxPath!= null ?  sandboxPath : string.Empty));
            }
        }

    }
}
