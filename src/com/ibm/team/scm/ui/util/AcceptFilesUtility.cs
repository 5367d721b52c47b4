/*
 * Accepts incoming changes for the selected files and folders of a sandbox in two stages, each run
 * through an OperationRunner with a progress dialog. DoLoginBeforeAccept first reads the sandbox's
 * share properties. It calls back into the accept only if the sandbox is shared and its repository
 * is logged in. The accept then runs PreAcceptChanges on a worker to gather incoming change set
 * data, resource properties, and whether the change sets touch more than the selection. A
 * completion handler then passes that data to FilesystemUtil. The dilemma variant also forwards
 * dilemma handlers and may ask the user before accepting extra changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util {
    /// <summary>
    /// Result of PreAcceptChanges, handed to the completion handlers.
    /// </summary>
    internal class AcceptData {
        public IncomingFileSyncInformation[] fileSyncData;
        /// <summary>
        /// True when the incoming change sets touch versionables outside the selection. Only the
        /// dilemma path reads it.
        /// </summary>
        public bool AffectsMoreThanInput;
        public ResourcePropertiesDTO[] resourceProperties;
        public List<com.ibm.team.filesystem.client.operations.ChangeSetArtifact> ChangesetArtifacts;
    }

    /// <summary>
    /// Inputs for both accept paths. The plain path fills only sandbox, shareDir, versionables and
    /// acceptScmPrefs, and leaves the dilemma handlers null.
    /// </summary>
    public class AcceptParameters {
        public String sandbox;
        public String shareDir;
        public IList<String> versionables;
        public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemma;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemma;
        public ParmsOutOfSyncInstructions outOfSyncInstructionsDilemma;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemma;
        public AcceptScmPreferences acceptScmPrefs;
    }

    /// <summary>
    /// File operation: Accept files and folders. The accept itself is carried out through
    /// the common filesystem utilities in FilesystemUtil.
    /// </summary>
    public class AcceptFilesUtility {

        /// <summary>
        /// The accept runs only from the post-login callback. The lambda captures the arguments
        /// until that callback fires.
        /// </summary>
        public static void Accept(String sandbox, String sharedir, String[] versionables, AcceptScmPreferences acceptScmPrefs) {
            DoLoginBeforeAccept(sandbox, sharedir,
                 new ThreadStart(() => {
                     AcceptWithProgress(sandbox, sharedir, versionables, acceptScmPrefs);
                 })
             );
        }

        /// <summary>
        /// The same login-first flow, but it ends in the dilemma-aware accept.
        /// </summary>
        public static void AcceptWithDilemmas(AcceptParameters parms) {
            DoLoginBeforeAccept(parms.sandbox, parms.shareDir,
                new ThreadStart(() => {
                    AcceptWithDilemmasProgress(parms);
                })
            );
        }

        /// <summary>
        /// Wraps the arguments in AcceptParameters; the string array fills the IList versionables
        /// field.
        /// </summary>
        internal static void AcceptWithProgress(String sandbox, String sharedir, String[] versionables, AcceptScmPreferences acceptScmPrefs) {
            ProgressMonitorDialog monitor = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            AcceptParameters parms = new AcceptParameters() {
                sandbox = sandbox,
                shareDir = sharedir,
                versionables = versionables,
                acceptScmPrefs = acceptScmPrefs
            };
            OperationRunner<AcceptParameters, AcceptData> runner = new OperationRunner<AcceptParameters, AcceptData>(monitor);

            runner.Run(
                new OperationRunner<AcceptParameters, AcceptData>.RunWithProgress(PreAcceptChanges),
                parms,
                new OperationRunner<AcceptParameters, AcceptData>.RunCompleted(Accept)
            );
        }

        /// <summary>
        /// Same flow as AcceptWithProgress, but its completion goes to AcceptWithDilemmas, which
        /// may ask the user before accepting.
        /// </summary>
        internal static void AcceptWithDilemmasProgress(AcceptParameters parms) {
            ProgressMonitorDialog monitor = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<AcceptParameters, AcceptData> runner = new OperationRunner<AcceptParameters, AcceptData>(monitor);

            runner.Run(
                new OperationRunner<AcceptParameters, AcceptData>.RunWithProgress(PreAcceptChanges),
                parms,
                new OperationRunner<AcceptParameters, AcceptData>.RunCompleted(AcceptWithDilemmas)
            );
        }

        /// <summary>
        /// Returns null when no versionables are given; the completion handlers then do nothing.
        /// </summary>
        internal static AcceptData PreAcceptChanges(AcceptParameters parms, IProgressMonitor monitor) {
            // With null or empty versionables nothing is resolved, the monitor is never begun, and
            // the completion handlers skip the accept.
            if (parms.versionables != null && parms.versionables.Count > 0) {
                
                try {
                    // Progress is split 30 for resolving ids, 30 for incoming change set data, 5 for
                    // the files' properties, 30 for the comparison and 5 at the end, out of 100.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);

                    String[] versionableIds = FilesystemUtil.GetVersionableIds(parms.sandbox, parms.versionables, new SubProgressMonitor(monitor, 30));
                    IncomingFileSyncInformation[] fileSyncData = new IncomingFileSyncInformation[0];

                    // find out if there's more change sets to accept when starting off with the specified versionables
                    SyncCache.Instance.GetChangesetDataForIncomingFiles(parms.versionables, versionableIds, out fileSyncData, new SubProgressMonitor(monitor, 30));
                
                    AcceptData acceptdata = new AcceptData() {
                        fileSyncData = fileSyncData,
                        AffectsMoreThanInput = false
                     };
                    // The IList is copied into an array for the properties call.
                    acceptdata.resourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(parms.sandbox, new List<String>(parms.versionables).ToArray(), new SubProgressMonitor(monitor, 5));
                    
                    acceptdata.AffectsMoreThanInput = DoIncomingChangeSetsHaveMoreVersionableIds(new SubProgressMonitor(monitor, 30), acceptdata.fileSyncData, versionableIds);
                    return acceptdata;                    
                }
                finally {
                    // Runs even when a step throws, so the monitor is always finished. The
                    // exception still propagates and reaches the completion handler as its error.
                    monitor.Worked(5);
                    monitor.Done();
                }
            }
            return null;
        }

        /// <summary>
        /// PostLogin is invoked through DynamicInvoke with no arguments, so it must be
        /// parameterless, like the ThreadStart delegates passed in here. A cancelled lookup does
        /// nothing. An out-of-sync workspace gets its own warning instead of the general error
        /// dialog. An unshared sandbox ends silently.
        /// </summary>
        public static void DoLoginBeforeAccept(String sandbox, String sharedir, System.Delegate PostLogin) {
            ProgressMonitorDialog monitor = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner
                = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(monitor);
            runner.Run(
                new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunWithProgress(FilesystemUtil.DoGetResourceProperties),
                new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunCompleted(
                        (args, properties, isCancelled, error) => {
                            if (isCancelled) {
                                return;
                            }
                            if (error != null)
                            {
                                if (error is WorkspaceOutofSyncException) {
                                    FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                                    return;
                                }
                                ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ACCEPT_FAILED, error);
                                return;
                            }
                            // Only a shared sandbox has a repository to validate and log into.
                            if (properties.Shared) {
                                string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                                ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(
                                                    System.Windows.Threading.Dispatcher.CurrentDispatcher, repoUrl);
                                
                                if (CommonLoginUtils.IsRepoLoggedIn(repo)) {
                                    PostLogin.DynamicInvoke();
                                } // currently if you cancel the login or can't login, show nothing, don't do anything.
                            }
                            return;
                        }
                    )
             );
        }
        
        /// <summary>
        /// Determines whether the incoming change sets touch more versionables
        /// than the given set of versionable ids.
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="incomingChangeSetDataArray">incoming change set data information</param>
        /// <param name="versionableIdsArray"></param>
        public static Boolean DoIncomingChangeSetsHaveMoreVersionableIds(IProgressMonitor monitor, IncomingFileSyncInformation[] incomingChangeSetDataArray, String[] versionableIdsArray) {
            // Work begins before the null checks, so the finally always calls Done. Null input
            // gives false. The monitor gets 30 plus 30 of its 100 units.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
            
            try {
                if (versionableIdsArray == null ||  incomingChangeSetDataArray == null) {
                    return false;
                }

                List<String> incomingChangeSetsVidList = new List<String>();
                foreach (IncomingFileSyncInformation fileSyncInfo in incomingChangeSetDataArray) {
                    // Ids from every change set go into one list; duplicates are kept when several
                    // change sets touch the same versionable.
                    incomingChangeSetsVidList.AddRange(fileSyncInfo.versionableIds);
                }
                monitor.Worked(30);
                
                List<String> availableFilesVidList = new List<String>();
                foreach (String vid in versionableIdsArray) {
                    availableFilesVidList.Add(vid);
                }
                monitor.Worked(30);

                // The answer is whatever FilesystemUtil.IsProperSubSetOf reports for the given ids
                // against the collected incoming ids.
                if (FilesystemUtil.IsProperSubSetOf(availableFilesVidList, incomingChangeSetsVidList)) {
                    // incomingChangeSetVIDs has more values than versionableids   
                    return true;
                }
                return false;
            }
            finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the plain path. Cancel does nothing, and an error shows the resource
        /// properties message. Null data, from an empty selection, skips the accept.
        /// </summary>
        private static void Accept(AcceptParameters parms, AcceptData data, Boolean isCancelled, Exception error) {
            if (isCancelled)
                return;

            if (error != null) {
                ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
            }
            else if (data != null) {
                FilesystemUtil.AcceptFiles(parms.sandbox, parms.versionables, data.fileSyncData);
            }
        }

        private static void AcceptWithDilemmas(AcceptParameters parms, AcceptData data, Boolean isCancelled, Exception error) {
            if (isCancelled)
                return;

            if (error != null) {
                ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
            }
            else if (data != null) {
                // Accepting is the default. The user is asked only when the change sets reach
                // beyond the selection and the WarnForExtraFiles preference is set, with No as the
                // default button. Any answer other than No accepts.
                Boolean acceptYesNo = true;
                // confirm to apply normal operation on extra changesets
                if (data.AffectsMoreThanInput && parms.acceptScmPrefs.WarnForExtraFiles) {
                    MessageBoxResult answer = MessageDialog.YesNo(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.Accept_More_Than_Selected_Warning, MessageBoxResult.No);
                    acceptYesNo = answer != MessageBoxResult.No;
                }
                if (acceptYesNo) {
                    FilesystemUtil.AcceptWithDilemmas(parms.sandbox, parms.versionables, data.fileSyncData,
                                            parms.workspaceUpdateDilemma, parms.pendingChangesDilemma, parms.outOfSyncInstructionsDilemma,
                                            parms.sandboxUpdateDilemma);
                }
            }
        }
    }
}
