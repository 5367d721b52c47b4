/*
 * Delivers selected sandbox files in two phases, run through an OperationRunner behind a progress
 * dialog. Deliver copies the dilemma handlers and options into a DeliverParameters.
 * PreDeliverChanges resolves the files to versionable ids, fetches their outgoing change sets and
 * resource properties, and packs them into a DeliverData. DeliverWithDilemmas receives that
 * result; it stops on cancel, on error or when there is no flow target, lets the optional picker
 * narrow the change sets, and hands them to FilesystemUtil.DeliverFiles. DoLoginBeforeDeliver is a
 * separate entry point that runs a callback only once the sandbox's repository is shared and
 * logged in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util
{
    /* -----------------------------------------
     * Routines to help with deliver
     * ----------------------------------------- */
    public class DeliverFilesUtility
    {
        /// <summary>
        /// Dilemmas must be non-null because its handlers are read at once; the
        /// PickChangeSetsCallback in options is consulted only after the pre-deliver step finishes.
        /// </summary>
        public static void Deliver(String sandbox, String sharedir, String[] versionables, DeliverDilemmas dilemmas, DeliverScmPreferences options)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            DeliverParameters parms = new DeliverParameters();
            parms.sandbox = sandbox;
            parms.versionables = versionables;
            parms.deliverDilemmaHandler = dilemmas.deliverDilemmaHandler;
            parms.pendingChangesDilemmaHandler = dilemmas.pendingChangesDilemmaHandler;
            parms.outOfSyncInstructions = dilemmas.outOfSyncInstructions;
            parms.sandboxUpdateDilemmaHandler = dilemmas.sandboxUpdateDilemmaHandler;
            parms.deliveryRequiresHistoryReorderingDilemmaHandler = dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler;
            parms.options = options;

            // DeliverWithDilemmas reads the handlers back out of the DeliverParameters it
            // receives, so every handler DeliverFiles needs has to be copied in above.
            OperationRunner<DeliverParameters, DeliverData> runner = new OperationRunner<DeliverParameters, DeliverData>(monitorDialog);
            runner.Run(PreDeliverChanges, parms, DeliverWithDilemmas);
        }

        public static void Deliver(String sandbox, String sharedir, String[] versionables, DeliverScmPreferences options)
        {
            // Takes every handler from DeliverDilemmas.GetDefaultDeliverDilemmas.
            Deliver(sandbox, sharedir, versionables, DeliverDilemmas.GetDefaultDeliverDilemmas(), options);
        }

        public static DeliverData PreDeliverChanges(String sandbox, String[] versionables, DeliverScmPreferences options, IProgressMonitor monitor)
        {
            // No dilemma handlers are set, which is enough here because PreDeliverChanges reads
            // only sandbox and versionables.
            return PreDeliverChanges(new DeliverParameters
            {
                sandbox = sandbox,
                versionables = versionables,
                options = options,
            }, monitor);
        }

        /// <summary>
        /// Returns null when no versionables are given. When any step throws, the exception is
        /// traced and then passed on to the caller.
        /// </summary>
        public static DeliverData PreDeliverChanges(DeliverParameters parms, IProgressMonitor monitor)
        {
            // Null or empty versionables skip all work, including BeginWork and Done, and yield
            // null, which DeliverWithDilemmas treats as nothing to do.
            if (parms.versionables != null && parms.versionables.Length > 0)
            {
                try
                {
                    // BeginWork returns the monitor to use from here on; because of the
                    // reassignment, the finally block calls Done on that monitor.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);

                    // These ids are the input set later compared with the files in the change
                    // sets.
                    String[] inVersionableIds = FilesystemUtil.GetVersionableIds(parms.sandbox, parms.versionables, new SubProgressMonitor(monitor, 20));

                    OutgoingFileSyncInformation[] changeSetDataArray;
                    // The change sets come from the SyncCache singleton through the out parameter.
                    SyncCache.Instance.GetChangesetDataForOutgoingFiles(inVersionableIds, out changeSetDataArray, new SubProgressMonitor(monitor, 20));

                    DeliverData deliverData = new DeliverData();
                    deliverData.resourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(parms.sandbox, parms.versionables, new SubProgressMonitor(monitor, 20));
                    deliverData.outgoingChangeSetInformation = changeSetDataArray;
                    // True when the change sets touch files beyond the selected ones: for example,
                    // selecting file a whose change set also changes b.
                    deliverData.AffectsMoreThanInput = DoChangeSetsHaveMoreVersionableIds(new SubProgressMonitor(monitor, 20), changeSetDataArray, inVersionableIds);

                    monitor.Worked(30);
                    return deliverData;
                }
                catch (Exception ex)
                {
                    RTCTrace.Exception(ex);
                    // A bare throw rethrows with the original stack trace after tracing, so the
                    // caller still sees the failure.
                    throw;
                }
                finally
                {
                    monitor.Done();
                }
            }
            return null;
        }

        private static void DeliverWithDilemmas(DeliverParameters parms, DeliverData deliverData, bool isCancelled, Exception error)
        {
            // Cancel is checked before error, so a cancelled run never shows the error dialog.
            if (isCancelled)
            {
                return;
            }

            // something not right
            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                return;
            }

            // Null arrives when no versionables were given.
            if (deliverData == null)
            {
                return;
            }
            
            // if there is no flow targets at all then just return
            bool targetFound = false;
            // An empty change-set array leaves targetFound false and leads to the no-flow-target
            // message.
            foreach (OutgoingFileSyncInformation data in deliverData.outgoingChangeSetInformation)
            {

                // A change set counts only when its target id is non-empty and differs from its
                // source: source A with target B counts, while source A with target A, null or
                // empty does not.
                if (!String.IsNullOrEmpty(data.targetWorkspaceId) && !data.sourceWorkspaceId.Equals(data.targetWorkspaceId))
                {
                    targetFound = true;
                    break;
                }
            }

            if (!targetFound)
            {
                MessageDialog.Info(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.DELIVER_NOFLOWTARGET);
                return;
            }

            // The callback may replace the change-set list; returning null aborts silently, while
            // an empty array is still passed to DeliverFiles.
            ChangeSetsPicker callback = parms.options.PickChangeSetsCallback;
            if (callback != null)
            {
                OutgoingFileSyncInformation[] pickedChangeSets = callback(deliverData);
                if (pickedChangeSets == null)
                {
                    return;
                }
                deliverData.outgoingChangeSetInformation = pickedChangeSets;
            }
            // Only the possibly narrowed change-set list is delivered; resourceProperties and
            // AffectsMoreThanInput are not passed on.
            FilesystemUtil.DeliverFiles(parms.sandbox, parms.deliverDilemmaHandler, parms.pendingChangesDilemmaHandler, parms.outOfSyncInstructions, parms.sandboxUpdateDilemmaHandler, parms.deliveryRequiresHistoryReorderingDilemmaHandler, deliverData.outgoingChangeSetInformation);
        }

        /// <summary>
        /// Checks if the versionable ids in versionableIdsArray are a proper subset of the versionable ids in the change sets of changeSetDataArray
        /// </summary>
        private static bool DoChangeSetsHaveMoreVersionableIds(IProgressMonitor monitor, OutgoingFileSyncInformation[] changeSetDataArray, String[] versionableIdsArray)
        {
            // The flattened list keeps duplicates when several change sets touch one file; the
            // input ids are copied into a List and passed first, with the change-set ids second.
            try
            {
                List<String> changeSetVersionableIds = new List<string>();
                foreach (OutgoingFileSyncInformation data in changeSetDataArray)
                {
                    changeSetVersionableIds.AddRange(data.versionableIds);
                }
                monitor.Worked(30);

                List<String> versionableIdList = new List<string>();
                foreach (String versionableId in versionableIdsArray)
                {
                    versionableIdList.Add(versionableId);
                }
                monitor.Worked(30);

                if (FilesystemUtil.IsProperSubSetOf(versionableIdList, changeSetVersionableIds))
                {
                    return true;
                }
                return false;
            }
            finally
            {
                // Done runs in finally, so the sub monitor is closed even when a step above
                // throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Invokes PostLogin only when the sandbox path is shared and its repository reports logged
        /// in; in every other case nothing further happens.
        /// </summary>
        public static void DoLoginBeforeDeliver(String sandbox, String sharedir, Delegate PostLogin)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(monitorDialog);
            runner.Run(FilesystemUtil.DoGetResourceProperties, new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir), delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
            {
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.DELIVER_FAILED, error);
                    return;
                }

                // An unshared path ends here without invoking PostLogin or showing a message.
                if (properties.Shared)
                {
                    String repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                    // Dispatcher.CurrentDispatcher is the dispatcher of the thread running this
                    // completion callback.
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, repositoryUrl);
                    if (CommonLoginUtils.IsRepoLoggedIn(repository))
                    {
                        // DynamicInvoke(null) passes no arguments, so PostLogin must be a
                        // parameterless delegate or the call throws.
                        PostLogin.DynamicInvoke(null);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Output of PreDeliverChanges; DeliverWithDilemmas may overwrite outgoingChangeSetInformation
    /// with the picker's choice.
    /// </summary>
    public class DeliverData
    {
        public ResourcePropertiesDTO[] resourceProperties;
        public OutgoingFileSyncInformation[] outgoingChangeSetInformation;
        public bool AffectsMoreThanInput;
    }

    /// <summary>
    /// Carried from Deliver through both runner steps; DeliverWithDilemmas reads
    /// options.PickChangeSetsCallback, so options must be non-null once a flow target is found.
    /// </summary>
    public class DeliverParameters
    {
        public String sandbox;
        public String[] versionables;
        public ParmsDeliverDilemmaHandler deliverDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;
        public DeliverScmPreferences options;
    }
}
