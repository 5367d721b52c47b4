/*
 * Defines the shared shape of the change set explorer's command handlers and helpers for showing
 * change sets in a view. Subclasses supply execute and can-execute callbacks and the repository
 * and workspace they act on. The static ShowChangeSets helpers pack a repository, context and
 * change set IDs into a ChangeSetConfigInput and hand it to a ChangeSetExplorerView.
 */
using com.ibm.team.foundation.ui.handlers;
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.data;

namespace com.ibm.team.filesystem.changeset.handler
{
    abstract public class BaseHandler
    {

        public abstract void CmdExecuted(object sender, ExecutedRoutedEventArgs args);

        public abstract void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args);

        protected abstract string GetRepositoryURL();

        protected abstract string GetWorkspaceID();

        /// <summary>
        /// Shortcut overload that always opens with ChangeSetConfigInput.OpenMode.Open and forwards
        /// everything else unchanged.
        /// </summary>
        public static void ShowChangeSets(string repositoryURL, String workspaceID, string[] changeSetIDs, ChangeSetExplorerView view, string contextIdType = "workspace")
        {
            ShowChangeSets(repositoryURL, workspaceID, changeSetIDs, ChangeSetConfigInput.OpenMode.Open, view, contextIdType);
        }


        public static void ShowChangeSets(string repositoryURL, string workspaceID, string[] changeSetIDs, ChangeSetConfigInput.OpenMode mode, ChangeSetExplorerView view, string contextIdType = "workspace")
        {
            // With a null view the call does nothing and builds no input.
            if (view != null)
            {
                // The parameter default only covers an omitted argument, so an explicit null is
                // mapped to "workspace" here as well.
                if(contextIdType == null)
                {
                    contextIdType = "workspace";
                }
                // IsInComing is always false on input built here.
                var viewInput = new ChangeSetConfigInput
                {
                    RepositoryURL = repositoryURL,
                    ContextID = workspaceID,
                    ContextIDType = contextIdType,
                    ChangeSetIDs = changeSetIDs,
                    IsInComing = false,
                    Mode = mode
                };
                view.ShowChangeSets(viewInput);
            }
        }
    }
}
