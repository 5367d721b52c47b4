using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.client.operations
{
    /// <summary>
    /// Acquires locks an operation reported, once the user agreed.
    /// </summary>
    public static class LockOperation
    {
        /// <summary>
        /// Asks whether to take the locks on the files the reports name, unless the saved resume
        /// option already answers, and saves an answer the user asks to remember. When the answer
        /// is yes it locks them in the background with a progress dialog; a failure is reported to
        /// the user.
        /// </summary>
        public static void PromptAndAcquireLocks(DependencyObject parent, StreamLockReportDTO[] locks, Boolean toRelease, string message)
        {
            IAutoLockOptions options = ScmClient.DefaultInstance.AutoLockOptions;
            string action = options.ResumeLockedAction;
            List<LockWrapper> toAcquire = AutoLockUtil.PromptForLocks(parent, locks, toRelease, message, ref action);
            if (options.ResumeLockedAction != action)
            {
                options.ResumeLockedAction = action;
                options.Save();
            }
            if (toAcquire == null || toAcquire.Count == 0)
            {
                return;
            }

            OperationRunner<List<LockWrapper>, bool> runner = new OperationRunner<List<LockWrapper>, bool>(new ProgressMonitorDialog(parent, message));
            runner.Run(
                delegate(List<LockWrapper> wrappers, IProgressMonitor monitor)
                {
                    return new LockResourcesOperation(wrappers).Run(monitor);
                },
                toAcquire,
                delegate(List<LockWrapper> wrappers, bool result, bool isCancelled, Exception error)
                {
                    if (error != null)
                    {
                        ExceptionHandler.Handle(parent, message, error.Message, error);
                    }
                });
        }
    }
}
