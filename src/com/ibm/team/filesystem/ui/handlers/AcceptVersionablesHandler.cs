/*
 * Accepts incoming change sets for a chosen list of versionables in a sandbox. PerformExecute logs
 * in first and hands DoAccept over as the continuation. DoAccept runs a blocking, cancellable
 * background step that collects incoming change set data and the unresolved local changes of the
 * affected components. A completion callback then asks the user to confirm, depending on client
 * mode and conflict preferences. It builds a WorkspaceUpdateByAcceptOperation from the confirmed
 * change sets and runs it, and RunCompleted warns about conflicts once the run succeeds. The two
 * callbacks share locals that the background step writes and the completion step reads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers {
    /// <summary>
    /// Handler for accepting a fixed set of versionables; the base is built with a null first
    /// argument and the pending-changes accept command.
    /// </summary>
    public sealed class AcceptVersionablesHandler : WorkspaceUpdateByAcceptHandler {

        /// <summary>
        /// Holds the conflict-check switches, the prompts for unresolved changes and the
        /// pending-changes option used when the accept runs.
        /// </summary>
        private readonly AcceptScmPreferences _acceptScmPrefs;
        private readonly string _sandbox = string.Empty;
        private readonly string _shareDir = string.Empty;
        /// <summary>
        /// Versionable paths in the sandbox; they are used for the id lookup, the component lookup,
        /// PreAcceptChanges and the final conflict warning.
        /// </summary>
        private readonly List<string> _versionables = new List<string>();

        /// <summary>
        /// AddRange copies the items into the handler's own list, so later changes to
        /// parms.versionables do not reach it.
        /// </summary>
        public AcceptVersionablesHandler(AcceptParameters parms) : base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand) {
            _sandbox = parms.sandbox;
            _shareDir = parms.shareDir;
            _versionables.AddRange(parms.versionables);
            _acceptScmPrefs = parms.acceptScmPrefs;
        }

        #region Implementation of AbstractHandler

        /// <summary>
        /// Returns null; the accept operation is built later, in DoAccept's completion callback.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            return null;
        }

        /// <summary>
        /// DoAccept is passed as the ThreadStart continuation to run after login to the sandbox's
        /// repository.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea) {
            AcceptFilesUtility.DoLoginBeforeAccept(_sandbox, _shareDir, new System.Threading.ThreadStart(DoAccept));
        }

        private void DoAccept() {
            // These locals are captured by both lambdas: the background step fills them and the
            // completion callback reads them.
            List<UnresolvedFileSyncInfo> existingUnresolvedFiles = null;
            List<UnresolvedFileSyncInfo> newUnresolvedFiles = null;
            IncomingFileSyncInformation[] incomingFileSyncInfos = null;
            bool doesNewUnresolvedConflictWithIncoming = false;

            // IsBlocking and CanCancel make the progress dialog modal and let the user stop the
            // gathering step.
            new OperationRunner<object, AcceptData>(new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.ACCEPT_TITLE)) { IsBlocking = true, CanCancel = true }.
                Run((object nullObj, IProgressMonitor monitor) => {
                    try {
                    if (_versionables != null && _versionables.Count > 0) {
                        // The monitor is scaled to 100 units, and the sub-monitors below take 70,
                        // 30 and 10 of them.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.ACCEPT_FILES, 100);

                        List<ChangeSetArtifact> changeSetArtifacts;
                        bool affectsMoreThanInput;
                        PrepareChangesetArtifacts(out incomingFileSyncInfos, out changeSetArtifacts,
                                                        out affectsMoreThanInput, new SubProgressMonitor(monitor, 70));

                        // Run after the change set lookup, so incomingFileSyncInfos is ready for
                        // the conflict test that follows.
                        GetUnresolvedFilesForComponent(out existingUnresolvedFiles, out newUnresolvedFiles,
                                                            new SubProgressMonitor(monitor, 30));

                        // True when a newly added unresolved file overlaps an incoming change; the
                        // completion step uses it only together with CheckForConflictWithNewFiles.
                        doesNewUnresolvedConflictWithIncoming = FilesystemUtil.DoesUnresolvedConflictWithIncoming(
                            _sandbox, newUnresolvedFiles, incomingFileSyncInfos, new SubProgressMonitor(monitor, 10));

                        // A fresh AcceptParameters is built from the fields; the change set
                        // artifacts found above are then attached to the returned data.
                        AcceptData data = AcceptFilesUtility.PreAcceptChanges(
                            new AcceptParameters { versionables = _versionables, sandbox = _sandbox, shareDir = _shareDir, acceptScmPrefs = _acceptScmPrefs }, monitor);
                        data.ChangesetArtifacts = changeSetArtifacts;

                        return data;
                    }
                } finally {
                    // Done runs on the normal return, on the empty-list path and when an exception
                    // passes through.
                    monitor.Done();
                }
                // Reached only when there are no versionables, so the completion callback receives
                // null data.
                return null;
                }, null,
                new OperationRunner<object, AcceptData>.RunCompleted(
                    (object nullObj1, AcceptData data, bool isCancelled, Exception error) => {
                        // A cancelled run ends silently, while an error is reported under the
                        // accept title before returning.
                        if (isCancelled) {
                            return;
                        }

                        if (error != null) {
                            ExceptionHandler.Handle(ScmUILibraryCommonMessages.ACCEPT_TITLE,
                                ScmUILibraryCommonMessages.ERROR_GETTING_CHANGESETINFO, error);
                            return;
                        }

                        // show a dialog that informs that the submit of one or more incoming multi-part changesets will result
                        // in the submit of more files than there are selected versionables for accept.
                        if (ClientEnvironment.ClientContext == ClientContext.MINGLE_PLUGIN &&
                            ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BASIC)) {
                            // In this mode no picker is shown; a No answer aborts, and
                            // fileSyncData keeps the value PreAcceptChanges set.
                            if (data.AffectsMoreThanInput) {
                                if (MessageDialog.YesNo(ScmUILibraryCommonMessages.ACCEPT_TITLE,
                                        ScmUILibraryCommonMessages.Accept_More_Than_Selected_Warning, MessageBoxResult.No) == MessageBoxResult.No) {
                                    return;
                                }
                            }
                        } else {
                            // The dialog result is a nullable bool; only true yields the picked
                            // change sets, and false or null gives null.
                            AcceptChangeSetDialog d = new AcceptChangeSetDialog(data);
                            IncomingFileSyncInformation[] userPickedIncomingChangeSets = WPFUtil.ShowModalDialogOverridableByChildren(d) == true ? d.PickedIncomingChangeSets : null;

                            // The conflict prompts run only after the user confirms a pick; any
                            // answer other than OK aborts the accept.
                            if (userPickedIncomingChangeSets != null) {
                                if (existingUnresolvedFiles != null && existingUnresolvedFiles.Count > 0 &&
                                     _acceptScmPrefs.CheckForConflictWithExistingFiles) {
                                    MessageBoxResult ret = _acceptScmPrefs.ExistingUnresolvedChangesAction(existingUnresolvedFiles);
                                    if (!ret.Equals(MessageBoxResult.OK)) {
                                        return;
                                    }
                                }

                                if ((newUnresolvedFiles != null && newUnresolvedFiles.Count > 0) &&
                                    doesNewUnresolvedConflictWithIncoming && _acceptScmPrefs.CheckForConflictWithNewFiles) {
                                    MessageBoxResult ret = _acceptScmPrefs.NewUnresolvedChangesAction(newUnresolvedFiles);
                                    if (!ret.Equals(MessageBoxResult.OK)) {
                                        return;
                                    }
                                }
                            }
                            // Stores the picked change sets, or null when the dialog was not
                            // confirmed.
                            data.fileSyncData = userPickedIncomingChangeSets;
                        }

                        // Artifacts are rebuilt from fileSyncData, and only a non-empty list leads
                        // to a workspace update.
                        List<ChangeSetArtifact> changesetArtifacts = FileSyncInfoUtil.CreateChangeSetArtifacts(_sandbox, data.fileSyncData);
                        if (changesetArtifacts.Count > 0) {
                            // Only change set artifacts are passed; the workspace, component and
                            // baseline lists are empty.
                            WorkspaceUpdateByAcceptOperation operation = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(),
                                new List<ComponentArtifact>(), new List<BaselineArtifact>(), changesetArtifacts);

                            string pendingOption = null;
                            // CONTINUE maps to "continue" and NO to "no"; any other option leaves
                            // null, so the dilemma's instruction is not overwritten.
                            switch (_acceptScmPrefs.Option) {
                                case AcceptScmPreferences.PendingChangesOption.CONTINUE:
                                    pendingOption = "continue"; break;
                                case AcceptScmPreferences.PendingChangesOption.NO:
                                    pendingOption = "no"; break;
                            }
                            if (operation.PendingChangesDilemma != null &&
                                 operation.PendingChangesDilemma.Instruction != null && pendingOption != null) operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = pendingOption;

                            // PreRun decides whether the operation starts; it then runs with a
                            // progress viewer, and RunCompleted follows.
                            if (PreRun(operation)) RunOperationWithProgressViewer(operation);
                        }
                    }));
        }

        /// <summary>
        /// Groups the versionables' components by context, fetches their unresolved changes and
        /// splits them into added files (new) and all others (existing).
        /// </summary>
        private void GetUnresolvedFilesForComponent(out List<UnresolvedFileSyncInfo> existingUnresolvedFiles, out List<UnresolvedFileSyncInfo> newUnresolvedFiles,
                                                        IProgressMonitor monitor) {
            try {
                existingUnresolvedFiles = new List<UnresolvedFileSyncInfo>();
                newUnresolvedFiles = new List<UnresolvedFileSyncInfo>();

                // With both checks off, both lists are returned empty, never null.
                if (!_acceptScmPrefs.CheckForConflictWithExistingFiles && !_acceptScmPrefs.CheckForConflictWithNewFiles) {
                    return;
                }

                List<FilesystemUtil.GetResourcePropertiesArgs> getResPropsArgs = new List<FilesystemUtil.GetResourcePropertiesArgs>();
                Dictionary<string, IList<string>> compsByContext = new Dictionary<string, IList<string>>(); // key == context id, value == component id list
                foreach (string v in _versionables) {
                    FilesystemUtil.GetResourcePropertiesArgs curArgs = new FilesystemUtil.GetResourcePropertiesArgs(_sandbox, v);
                    getResPropsArgs.Add(curArgs);
                }

                // One properties request per versionable path, resolved in a single call.
                ResourcePropertiesDTO[] res = FilesystemUtil.DoGetResourceProperties(getResPropsArgs.ToArray(), new SubProgressMonitor(monitor, 20));
                foreach (ResourcePropertiesDTO resProps in res) {
                    if (resProps.Share != null) {
                        IList<string> comps = null;

                        // The first time a workspace context appears it gets a new list; otherwise
                        // its existing list is fetched.
                        if (resProps.Share.IsWorkspaceContext && !compsByContext.ContainsKey(resProps.Share.ContextItemId)) {
                            comps = new List<string>();
                        } else {
                            comps = compsByContext[resProps.Share.ContextItemId];
                        }

                        // Component ids are kept unique per context; for example, two files of
                        // component C in workspace W give W mapped to [C].
                        if (!comps.Contains(resProps.Share.ComponentItemId)) {
                            comps.Add(resProps.Share.ComponentItemId);
                        }
                        // Writes the list back so a newly created list is stored under its
                        // context.
                        compsByContext[resProps.Share.ContextItemId] = comps;
                    }
                }

                UnresolvedFileSyncInfo[] unresolved = null;
                SyncCache.Instance.GetUnresolvedChangesDataForComponents(compsByContext, out unresolved, new SubProgressMonitor(monitor, 5));

                // The added flag decides the bucket: added files go to the new list and every
                // other unresolved entry to the existing list.
                foreach (UnresolvedFileSyncInfo u in unresolved) {
                    if (u.added) {
                        newUnresolvedFiles.Add(u);
                    } else {
                        existingUnresolvedFiles.Add(u);
                    }
                }
                
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Resolves the item ids of the paths, fetches the incoming change sets touching them,
        /// turns those into artifacts and reports whether the change sets reach more items than
        /// were selected.
        /// </summary>
        private void PrepareChangesetArtifacts(out IncomingFileSyncInformation[] incomingFileSyncInfos,
                                                out List<ChangeSetArtifact> changeSetArtifacts,
                                                out bool affectsMoreThanInput, IProgressMonitor monitor) {

            try {
                string[] versionablePaths = _versionables.ToArray();

                string[] versionableItemIds = null;
                // Starts empty; the cache sets it through the out argument.
                incomingFileSyncInfos = new IncomingFileSyncInformation[0];
                // Ids come back for the same paths and are passed alongside them to the cache.
                versionableItemIds = FilesystemUtil.GetVersionableIds(_sandbox, versionablePaths, new SubProgressMonitor(monitor, 30));
                SyncCache.Instance.GetChangesetDataForIncomingFiles(versionablePaths, versionableItemIds,
                                                                    out incomingFileSyncInfos, new SubProgressMonitor(monitor, 30));

                changeSetArtifacts = FileSyncInfoUtil.CreateChangeSetArtifacts(_sandbox, incomingFileSyncInfos);

                // Compares the ids touched by the incoming change sets with the selected ids to
                // set affectsMoreThanInput.
                affectsMoreThanInput = AcceptFilesUtility.DoIncomingChangeSetsHaveMoreVersionableIds(
                    new SubProgressMonitor(monitor, 10), incomingFileSyncInfos, versionableItemIds);
            } finally {
                monitor.Done();
            }
        }
        #endregion

        /// <summary>
        /// The base handling runs first; the conflict warning is shown only when the operation
        /// succeeded without cancellation or error.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error) {
            base.RunCompleted(operation, result, cancelled, error);
            if (result && !cancelled && error == null) {
                // in case some of the accepted files appear as conflicted
                FilesystemUtil.WarnOnConflict(_versionables.ToArray(), _sandbox);
            }
        }
    }
}
