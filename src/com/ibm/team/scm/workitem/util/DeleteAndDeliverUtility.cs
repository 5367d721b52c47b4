/*
 * Deletes the given top-level folders from a sandbox inside a blocking, cancellable progress
 * dialog. After a successful delete, it shows an informational message built from resource strings
 * about delivering from Pending Changes. Delivery is not started here. Cancellation or an error
 * skips the message, and an error shows an error dialog instead.
 */
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.util
{
    public class DeleteAndDeliverUtility
    {
        /// Deletes the top level folders and tells the user to deliver them.
        /// The paths.
        /// The relative Paths.
        /// The sandbox path.
        public static void DeleteAndDeliverTopLevelShares(string sandbox, IList<string> paths, IList<string> relativePaths)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,
                                   "DeleteAndDeliverTopLevelShares : Enter");

            var progressDialog = new ProgressMonitorDialog(null, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeleteResources);
            // Blocking and cancellable, like the other runners. The completion callback is the
            // only place where the outcome is reported to the user.
            OperationRunner<Object,Object> deleteResourcesRunner = new OperationRunner<Object,Object>(progressDialog) {IsBlocking=true, CanCancel=true};
            deleteResourcesRunner.Run(new OperationRunner<Object,Object>.RunWithProgress((obj, monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor,
                        com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeleteResourcesInProgress, 100);
                    
                    // Folders are identified by relativePaths only. The progress dialog is passed
                    // as _parent so any UI raised during the delete can be owned by it.
                    var param = new DeleteTopLevelFolderUtility.DeleteParameters
                                    {
                                        _parent = progressDialog, 
                                        _topLevelFolders = new List<string>(), _sandbox = sandbox
                                    };
                    // relativePaths is copied into a new list rather than being shared with the
                    // parameter object.
                    param._topLevelFolders.AddRange(relativePaths);
                    
                    // The whole 100-unit budget goes to the delete call.
                    DeleteTopLevelFolderUtility.DeleteTopLevelFolderFromSandbox(param, 
                        new SubProgressMonitor(monitor, 100));
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }), null, 
                new OperationRunner<Object,Object>.RunCompleted((obj1, obj2, isCancelled, exp) => {
                                      // A cancelled delete shows neither an error nor the delivery
                                      // message.
                                      if (isCancelled)
                                          return;
                                     // On failure, the error dialog replaces the delivery message
                                     // and the callback returns.
                                     if (exp != null) {
                                         com.ibm.team.foundation.ui.ExceptionHandler.HandleException(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeleteResources,
                                          com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeleteResourcesError, exp);
                                     return;
                                     }
                                      StringBuilder sb = new StringBuilder();

                                        sb.Append(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeliverUsePC);
                                        // Navigation instructions go on a new line, and only when
                                        // the environment says the user needs help finding Pending
                                        // Changes.
                                        if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
                                        {
                                            sb.AppendLine();
                                            sb.Append(FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION);
                                        }
                                        MessageDialog.Info(ScmUILibraryCommonMessages.DELIVER_TITLE, sb.ToString());
                                  }));
        }
    }
}
