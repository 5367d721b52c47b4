/*
 * Base for operations that send a workspace update. It holds the result and the dilemma settings
 * that subclasses copy into a ParmsWorkspaceUpdate, and a Run that applies two user preferences
 * before sending the request. The constructor builds default handlers, so a subclass only fills
 * its request and calls Run(parms, monitor).
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    public abstract class WorkspaceUpdateOperation : AbstractOperation
    {
        public bool                         flagComponentReplacementCandidates = false;
        public bool                         flagComponentFlowAdditions = false;
        public bool                         flagComponentFlowDeletions = false;
        public bool                         flagActiveChangeSetsInComponent = false;
        public bool                         flagConfigurationsWithUnCheckedInChanges = false;
        public bool                         flagMergeInGapEditor = false;
        public bool                         flagAcceptGapFillers = false;
        public bool                         flagPortInProgress = false;
        public bool                         flagComponentDisconnected = false;
        public bool                         flagNoBackupBaselinesComponents = false;
        public bool                         flagComponentInMultipleHierarchies = false;
        public bool                         flagInaccessibleComponentsNotInSeed = false;
        public bool                         flagComponentWithNWayConflicts = false;

        public WorkspaceUpdateResultDTO     Result { get; set; }
        /// <summary>
        /// Starts as the handler of a new WorkspaceUpdateDilemma. The setter can replace it, and
        /// SetDisconnectedComponentsDirection edits it in place.
        /// </summary>
        public ParmsWorkspaceUpdateDilemmaHandler    WorkspaceUpdateDilemmaHandler { get; set; }
        public PendingChangesDilemma        PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma             OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma         UpdateSandboxDilemma { get; set; }
        /// <summary>
        /// Nullable. The constructor sets it to false, and subclasses pass it into
        /// evaluateRequestOnly.
        /// </summary>
        public bool?                        EvaluateRequestOnly { get; set; }

        public WorkspaceUpdateOperation() : base()
        {
            WorkspaceUpdateDilemmaHandler = new WorkspaceUpdateDilemma().workspaceUpdateDH;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            EvaluateRequestOnly = false;

            // When the preference to hide the disconnected-component warning is on, the direction
            // starts as "continue". Otherwise it keeps whatever WorkspaceUpdateDilemma set.
            if (ScmPreferences.Instance.HideWarningForDisconnectedComponent)
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "continue";
            }
        }

        /**
         * sets the direction to be used for the workspace update dilemma
         * handling in the case of 'disconnected components'.
         * 
         * @param cancelOperation
         */
        public void SetDisconnectedComponentsDirection(bool cancelOperation)
        {
            // Overrides the preference-based direction chosen in the constructor, so it takes
            // effect only when called after construction.
            if (cancelOperation)
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "cancel";
            }
            else
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "continue";
            }
        }

        /// <summary>
        /// Overwrites autoResolve and reportDeleteDeleteConflicts with the current preferences on
        /// every call, replacing any values the caller set. Returns the update result without
        /// assigning Result.
        /// </summary>
        public WorkspaceUpdateResultDTO Run(ParmsWorkspaceUpdate parmsWorkspaceUpdate, IProgressMonitor monitor)
        {
            parmsWorkspaceUpdate.autoResolve = ScmPreferences.Instance.AutoResolveOnAccept;
            parmsWorkspaceUpdate.reportDeleteDeleteConflicts = ScmPreferences.Instance.ReportDeleteDeleteConflicts;
            return FilesystemClient.DefaultInstance.WorkspaceUpdate(parmsWorkspaceUpdate, monitor);
        }
    }
}
