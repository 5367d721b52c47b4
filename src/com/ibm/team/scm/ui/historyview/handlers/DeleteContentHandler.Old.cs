/*
 * Deletes the stored content of one file state when the history view's Delete Content command
 * runs. The handler keeps the file wrapper and state id and creates a DeleteContentOperation when
 * executed. The operation sends one deleteContent request to the filesystem REST service for that
 * file item and state, reporting progress over four units.
 */
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    ///<summary>
    /// Implements what happens when the user selects Delete Content on a file history entry.
    ///</summary>
    public class DeleteContentHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        private readonly String stateId;

		public DeleteContentHandler(DependencyObject parent, FileItemWrapper input, String stateId) :
            base(parent, com.ibm.team.scm.ui.historyview.commands.HistoryCommands.DeleteContent)
		{
            this.input = input;
            this.stateId = stateId;
		}

        public override string ActionTitle
		{
            get
            {
                return ScmUILibraryCommonMessages.DeleteContent;
			}
		}

		protected override string ErrorMessage
		{
            get
            {
                return ScmUIHistoryViewResources.DeleteContentBinding_error;
            }
		}

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
	    {
            return new DeleteContentOperation(input, stateId);
	    }
	}

    internal class DeleteContentOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly String stateId;
		public DeleteContentOperation(FileItemWrapper fileItem, String stateId)
        {
            this.fileItem = fileItem;
            this.stateId = stateId;
        }

        /// <summary>
        /// Returns true when the request returns without throwing; the monitor is ended on both
        /// paths.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.DeleteContentBinding_operation_description, 4);
			try
			{
				monitor.Worked(1);
                // Get the Serviceinterface for the repository
                ServiceInterfaceManager manager =
                    RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(fileItem.TeamRepository);
                // Get the RESTInterface
                com.ibm.team.filesystem.rest.IFilesystemRichClientRestService myRestService =
                    com.ibm.team.scm.rich.rest.client.@internal.impl.FilesystemClientService.DefaultInstance
                        .GetFileSystemRestService(fileItem.TeamRepository);
                com.ibm.team.filesystem.rest.ParmsDeleteContent parms =
                    new com.ibm.team.filesystem.rest.ParmsDeleteContent()
                    {
                        fileItemId = fileItem.FileItemId,
                        fileItemStateId = stateId
                    };

                ContentStatusDTO statusDto = myRestService.deleteContent(parms, new SubProgressMonitor(monitor, 3));

                // Cancellation is checked only after the request has been sent.
                ProgressMonitorUtil.CheckCancel(monitor);

            }
			finally
			{
				monitor.Done();
			}
            return true;
        }
    }
}
