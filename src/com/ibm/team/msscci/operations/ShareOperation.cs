/*
 * Shares content through ShareDisconnectUtility.Share and then post-processes the change sets that
 * the share committed. After a successful share, each committed change set has its comment set,
 * and a work item may be associated depending on a preference. The new-component, new-workspace,
 * workspace and change set results are published through read-only properties only when the share
 * validated and committed at least one change set. WorkerCompleted shows any advises found from
 * the exception; otherwise it defers to the base class.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.@internal;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.ui.dialogs;
using com.ibm.team.msscci.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// Share operation
    /// </summary>
    public class ShareOperation : BaseOperation
    {
        /// <summary>
        /// Share codes start at -70, separate from other operations' ranges.
        /// </summary>
        public static readonly int SHARE_ERR_BASE = -70;

        public static readonly int SHARE_ERR_ASSOCIATEWI_FAILED = SHARE_ERR_BASE;

        /// <summary>
        /// These four properties are filled only after a validated share that committed change
        /// sets; otherwise they keep earlier values, except ChangeSetsCommitted, which WorkerRun
        /// resets.
        /// </summary>
        public bool NewComponentCreated { get; private set; }
        public bool NewWorkspaceCreated { get; private set; }
        public WorkspaceWorkingCopy WorkspaceWorkingCopy { get; private set; }

        public String[] ChangeSetsCommitted { get; private set; }

        // ----------------------------------------------------------------------
        // Member Variables
        // ----------------------------------------------------------------------
        private ShareArguments m_shareArgs;
        private String m_comment;
        private SessionDataCache m_sessionData;     

        // ----------------------------------------------------------------------
        /// Constructs the operation
        // ----------------------------------------------------------------------
        public ShareOperation(Dispatcher dispatcher, string title, SessionDataCache sessionData, ShareArguments shareArgs, String comment)
            : base(dispatcher, title)
        {
            m_sessionData = sessionData;
            m_shareArgs = shareArgs;
            // A null comment becomes empty so it can be passed on without a null check.
            m_comment= (comment == null) ? string.Empty : comment;
        }

        // ----------------------------------------------------------------------
        /// Performs the actual share operation
        // ----------------------------------------------------------------------
        protected override int WorkerRun(object argument, IProgressMonitor monitor)
        {
            // Both the session data and the share arguments are required; the operation fails
            // before starting progress work.
            if ((m_sessionData == null) || (m_shareArgs == null))
            {
                RTCTrace.Msg(TraceLevel.Error, "ShareOperation.Run(): Sanity check failed");
                return OPERATION_ERR_FAILED;
            }                        
            int operationResult = OPERATION_OK;
            monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.ShareMessage, 100);
                        
            // Do share and give 50% of the progress monitor to share
            bool newComponentCreated = false;
            bool newWorkspaceCreated = false;
            WorkspaceWorkingCopy workspaceWorkingCopy = null;
            // Clearing the result first means a failed share leaves ChangeSetsCommitted null
            // instead of holding an earlier run's ids.
            ChangeSetsCommitted = null;
            com.ibm.team.filesystem.rest.client.share.ShareResultDTO shareResult =
                ShareDisconnectUtility.Share(m_shareArgs, out newComponentCreated,out newWorkspaceCreated, out workspaceWorkingCopy, new SubProgressMonitor(monitor, 50));

            // ValidatePostShare sets operationResult; any result other than OPERATION_OK skips the
            // post-processing below.
            if (!MsscciUtil.ValidatePostShare(shareResult, out operationResult))
            {
                TraceLogUtil.TraceError("Error occurred during sharing the files");
            }

            if ((operationResult == OPERATION_OK) && (shareResult.ChangeSetsCommitted != null) && (shareResult.ChangeSetsCommitted.Length > 0))
            {                                
                NewComponentCreated = newComponentCreated;
                NewWorkspaceCreated = newWorkspaceCreated;
                WorkspaceWorkingCopy = workspaceWorkingCopy;

                ChangeSetsCommitted = shareResult.ChangeSetsCommitted;

                // The remaining 50 units are split evenly across the committed change sets using
                // integer division; for example, 3 change sets give 50 / 3 = 16 units each.
                int progressChunk = (shareResult.ChangeSetsCommitted.Length > 0) ? 50 / shareResult.ChangeSetsCommitted.Length : 1; 
                foreach (String changeSetIDCommitted in shareResult.ChangeSetsCommitted)
                {
                    string repositoryURI = m_shareArgs.Output.Repository.ConnectionInfo.RepositoryURI;
                    // An association failure records -70 but does not stop the loop, so comments
                    // are still set on every committed change set.
                    if (MsScciPreferenceManager.DefaultInstance.SccPreferences.AssociateWorkitemOnCheckIn)
                    {
                        RTCTrace.Msg(TraceLevel.Verbose, "ShareOperation.Run(): Preference Checkin.AssociateWI = True");
                        //Associate Work Item to Change Set using the commit message as comment in change set provided by share.
                        if (!MsscciUtil.AssociateWorkItem(TheDispatcher, repositoryURI, shareResult.ChangeSetsCommitted, m_comment, null, null, null, m_sessionData, new SubProgressMonitor(monitor, 50)))
                        {
                            TraceLogUtil.TraceWarning("ShareOperation.Run(): Error associating WI to the change-set");
                            operationResult = SHARE_ERR_ASSOCIATEWI_FAILED;
                        }
                    }

                    // set comment the Jazz Way
                    FilesystemClient.DefaultInstance.SetChangeSetComment(m_shareArgs.Output.Repository.ConnectionInfo.RepositoryURI, changeSetIDCommitted, MsscciUtil.GetCommentFromCommentStr(m_comment), new SubProgressMonitor(monitor, progressChunk));
                }
            }

            monitor.Done();
            return operationResult;
        }

        // ----------------------------------------------------------------------
        /// Returns the title of the operation
        // ----------------------------------------------------------------------
        protected override String OperationTitle
        {
            get
            {
                return JazzScmScciResourcesUtil.ShareMessage;
            }
        }

        // ----------------------------------------------------------------------
        /// Called when the operation has completed - checks for and display any advises generated
        // ----------------------------------------------------------------------
        protected override void WorkerCompleted(object argument, int result, bool wasCancelled, Exception exception)
        {
            // Advises take priority: when any are found, they are shown instead of the base
            // completion handling.
            OperationData[] advises = MsscciUtil.GetAdvises(exception, OperationTitle);         
            if (advises != null)
            {
                MsScciDialogForAdvises dlg = new MsScciDialogForAdvises(null, JazzScmScciResourcesUtil.ShareMessage);
                dlg.ShowAdvises(SessionDataCache.SandboxPath, advises);
            }
            else
            {
                base.WorkerCompleted(argument, result, wasCancelled, exception);
            }
        }
    }
}
