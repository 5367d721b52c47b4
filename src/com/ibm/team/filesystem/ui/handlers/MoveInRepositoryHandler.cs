/*
 * Runs a MoveInRepositoryOperation built from the source resource and whichever target the
 * constructor received, either a component and parent id or a sandbox folder. Execute starts the
 * run from code through PerformExecute. When the run fails, HandleOperationFailure reads the
 * result stored on the operation. Configurations with changes not checked in are raised once
 * through the operation's pending-changes dilemma, and unless the user cancels, the same operation
 * is rerun. Out-of-sync shares go to the out-of-sync dilemma with no rerun, and anything else
 * falls to the base class.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Web;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operations;



namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Moves a resource within the repository. One constructor targets a component and parent by
    /// id, the other a sandbox folder. Fields left unset by the chosen constructor are passed as
    /// null.
    /// </summary>
    public class MoveInRepositoryHandler : OperationCommandHandler
    {
        /// <summary>
        /// Properties of the resource being moved. Both constructors set this field.
        /// </summary>
        private ResourcePropertiesDTO sourceProperties;
        /// <summary>
        /// This field and the next two describe a repository target and are set only by the first
        /// constructor.
        /// </summary>
        private String targetComponentId;
        private String targetComponentName;
        private String targetParentId;
        /// <summary>
        /// Set only by the second constructor, and null when the first one is used.
        /// </summary>
        private String destinationSandboxFolder;

        /// <summary>
        /// Calls the parameterless base constructor, so no parent control or routed command is
        /// given here.
        /// </summary>
        public MoveInRepositoryHandler(ResourcePropertiesDTO sourceProperties, String targetComponentId, String targetComponentName, String targetParentId)
            : base()
        {
            this.sourceProperties = sourceProperties;
            this.targetComponentId = targetComponentId;
            this.targetComponentName = targetComponentName;
            this.targetParentId = targetParentId;
        }
        public MoveInRepositoryHandler(ResourcePropertiesDTO sourceProperties, String destinationSandboxFolder)
           : base()
        {
            this.sourceProperties = sourceProperties;
            this.destinationSandboxFolder = destinationSandboxFolder;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Both target forms go into the same operation, and the form the constructor did not
            // set is passed as null. The sender and the event arguments are not used.
            return new MoveInRepositoryOperation(sourceProperties, destinationSandboxFolder, targetComponentId, targetComponentName, targetParentId);
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.MOVE_IN_REPO_ACTION_NAME; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.Move_In_Repository_Failed_Message; }
        }

        /// <summary>
        /// Runs the command from code with no routed command event, so CreateOperation gets null
        /// for both sender and arguments.
        /// </summary>
        public void Execute()
        {
            PerformExecute(null, null);
        }
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            // Other operation types, and a null operation, fall to the base handling.
            MoveInRepositoryOperation moveOp =  operation as MoveInRepositoryOperation;
            if (moveOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // The result is taken from the failed operation. If there is none, the base class
            // reports the failure.
            MoveFoldersInWorkspaceResultDTO result = moveOp.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            else if (!moveOp.flagConfigurationsWithUnCheckedInChanges && result.ConfigurationsWithUncheckedInChanges != null)
            {
                // Handle returns true when the user cancels. It is not the same as a confirmation.
                bool cancelled = moveOp.PendingChangesDilemma.Handle(ParentControl, FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                   FilesystemUILibraryResources.CONFIRM_CHECKIN_MESSAGE);
                // The flag is set before the cancel check, so this operation does not ask again
                // whether or not the user cancelled.
                moveOp.flagConfigurationsWithUnCheckedInChanges = true;
                if (cancelled)
                {
                    return false;
                }
                // Reruns the same operation so the dilemma answer and the flag go with it.
                // Returning true tells the base class the failure was handled.
                RunOperationWithProgressViewer(moveOp);
                return true;
            }
            else if (result.OutOfSyncShares != null)
            {
                // The shares are passed with this control and title, and returning false ends the
                // command with no rerun.
                moveOp.OutOfSyncDilemma.Handle(ParentControl, this.ActionTitle, result.OutOfSyncShares);
                return false;
            }
            return base.HandleOperationFailure(operation);
        }
    }
}
