using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Reverses change sets into a pending patch, provided every affected component is loaded in
    /// the sandbox.
    /// </summary>
    public class ReverseChangeSetHandler : OperationCommandHandler
    {
        /*
         * The URL of the repository of the changesets which are to be reversed.
         */
        private readonly String repositoryURL;
        private string[] changeSetIds;
        private string[] componentIds;

        public ReverseChangeSetHandler(DependencyObject parent, String repositoryURL, ChangeSetWrapper[] changesetWrappers)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReverseChangeSetsCommand)
        {
            this.repositoryURL = repositoryURL;
            GetIDsFromWrappers(changesetWrappers);
        }

        /*
         * Extract the IDs of the changesets and their containing component
         * from the given changeset wrappers.
         */
        private void GetIDsFromWrappers(ChangeSetWrapper[] changesetWrappers) 
        {
            if (changesetWrappers != null)
            {
                changeSetIds = new String[changesetWrappers.Length];
                componentIds = new String[changesetWrappers.Length];
                for (int i = 0; i < changesetWrappers.Length; i++)
                {
                    changeSetIds[i] = changesetWrappers[i].ChangeSetId;
                    componentIds[i] = changesetWrappers[i].ComponentId;
                }
            }
        }

        public override String ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.ReverseChangeSetHandler_title;
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ReverseChangeSetHandler_general_error_message;
            }
        }

        public override Boolean PreRun(AbstractOperation operation)
        {
            // Refusing here stops the operation before it is created or run. The user gets an info
            // message instead.
            if (!ValidateSandbox())
            {
                MessageDialog.Info(ActionTitle, FilesystemUILibraryResources.NoMatchingComponentsMessage);
                return false;
            }
            return true;
        }

        /*
         * Check whether the current sandbox (synchronization view) contains all components
         * as described in the changesets that we are trying to reverse. If some components
         * are missing we inform the user that they should be loaded before reversing the changesets.
         */
        private bool ValidateSandbox()
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            // A missing sync view, or no component ids at all, counts as invalid, so reversing
            // nothing is refused.
            if (syncView == null || syncView.Workspaces == null || componentIds == null || componentIds.Length == 0)
            {
                return false;
            }

            List<string> loadedComponents = new List<string>();

            // Populate the list with components that are loaded in the synchronization view
            // and are from the same repository as the one containing the changesets.
            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                // Only components from the change sets' own repository count. The same component
                // id loaded from another repository does not satisfy the check.
                if (repositoryURL.Equals(workspace.RepositoryUrl) && workspace.Components != null)
                {

                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.Loaded)
                        {
                            loadedComponents.Add(component.ComponentItemId);
                        }
                    }
                }
            }

            // Check if there is at least one changeset whose component
            // is not contained in the list with the loaded components
            foreach (string componentId in componentIds) 
            {
                if(!loadedComponents.Contains(componentId))
                {
                    return false;
                }
            }
            return true;
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            return new ReverseChangeSetOperation(repositoryURL, changeSetIds);
        }

        protected override void RunCompleted(AbstractOperation operation, Boolean result, Boolean cancelled, Exception error)
        {
            // On cancel or error, only the base handling runs: no preference change, no refresh,
            // no prompt.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            // Turns on showing pending patches before raising the sync event, so the refresh
            // displays the new patch.
            ScmPreferences.Instance.ShowPendingPatchedInPC = true;
            SyncCache.Instance.RaiseSyncViewEvent();

            // Only inform the user about the new patch in the Pending Changes view
            // when the SCM preferences ask for it.
            if (ScmPreferences.Instance.PromptWhenNewPatchAddedInPC) 
            {
                DoNotAskAgainCheckbox doNotAskAgainCheckbox = new DoNotAskAgainCheckbox(ScmPreferences.Instance.GetNewPatchAddedIntoPCPrefsStoreName, FilesystemUILibraryResources.ReverseChangeSetHandler_prompt_again_message);
                BasicMessageDialog newPatchCreatedMessage = new BasicMessageDialog(ParentControl, ActionTitle, 
                    FilesystemUILibraryResources.ReverseChangeSetHandler_prompt_message, System.Drawing.SystemIcons.Information, 
                    BasicMessageDialog.OK, MessageBoxResult.OK);

                newPatchCreatedMessage.SetDialogContent(doNotAskAgainCheckbox.CreateDialogContent());

                WPFUtil.ShowModalDialog(newPatchCreatedMessage);
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Always enabled. Validation is deferred to PreRun, where the user can be told why it
        /// fails.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }
    }
}
