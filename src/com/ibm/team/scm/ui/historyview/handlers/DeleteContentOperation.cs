/*
 * Sends one request through the filesystem REST client to delete the content of a given file
 * state. The request carries the item id, repository URL, state id and force flag. Run obtains the
 * client from FSServiceInterfaceManager, posts the parameters, and calls Done on the monitor in a
 * finally block, so this also happens when the request throws.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.scm.ui.historyview.handlers {
    class DeleteContentOperation : AbstractOperation {

        private readonly FileItemWrapper fileItem;
        private readonly String stateId;
        private readonly bool forceDelete;

        internal DeleteContentOperation(FileItemWrapper fileItem, String stateId, bool forceDelete) {
            this.fileItem = fileItem;
            this.stateId = stateId;
            this.forceDelete = forceDelete;
        }

        public override bool Run(IProgressMonitor monitor) {
            try {
                ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.DeleteContentProgressMessage, 2);

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
                ParmsDeleteContent parms = new ParmsDeleteContent() {
                    itemId = fileItem.FileItemId,
                    repositoryUrl = fileItem.RepositoryURL,
                    stateId = stateId,
                    force = forceDelete
                };
                client.postDeleteContent(parms, new SubProgressMonitor(monitor, 2));
            }
            finally {
                monitor.Done();
            }
            // A failure is reported only as an exception, which reaches the handler's
            // RunCompleted. A normal return is always true.
            return true;
        }
    }
}
