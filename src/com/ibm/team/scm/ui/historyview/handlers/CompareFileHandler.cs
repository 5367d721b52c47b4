/*
 * Compares two states of one file from the history view. CompareFileStatesHandler holds the file,
 * two state ids and optional labels, and hands them to a CompareFileStateWithOtherOperation when
 * the command runs. The operation resolves the repository and fetches the versionable for the
 * first state through the SCM REST service to learn its path. It then acquires a copy file area
 * and opens the compare editor on both raw states. CompareFileData only holds a change set id,
 * state id, label and path hint.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class CompareFileData
    {
        public CompareFileData(string changesetId, string stateId, string label, string pathHint)
        {
            ChangesetId = changesetId;
            StateId = stateId;
            Label = label;
            PathHint = pathHint;
        }

        public string ChangesetId { get; set; }
        public string StateId { get; set; }
        public string Label { get; set; }
        public string PathHint { get; set; }
    }
	
    public class CompareFileStatesHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        /// <summary>
        /// The operation reads indexes 0 and 1, so two ids are needed.
        /// </summary>
        private readonly string[] changeSetStateIds;
        private readonly string[] labels;
        
        public CompareFileStatesHandler(DependencyObject parent, FileItemWrapper input, string[] changeSetStateIds, string[] labels) :
            base(parent, com.ibm.team.scm.ui.historyview.commands.HistoryCommands.CompareWithOther)
        {
            this.input = input;
            this.changeSetStateIds = changeSetStateIds;
            this.labels = labels;
        }

		/// <summary>
		/// Without labels, the compare editor receives null for both sides.
		/// </summary>
		public CompareFileStatesHandler(DependencyObject parent, FileItemWrapper input, string[] changeSetStateIds) :
            this(parent, input, changeSetStateIds, null)
		{
		}

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.CompareWithOther; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.CompareFileWithOtherBinding_error; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareFileStateWithOtherOperation(input, changeSetStateIds, labels);
        }

    }


    internal class CompareFileStateWithOtherOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly string[] changeSetStateIds;
        private readonly string[] labels;

		public CompareFileStateWithOtherOperation(FileItemWrapper fileItem, string[] changeSetStateIds, string[] labels)
        {
            this.fileItem = fileItem;
            this.changeSetStateIds = changeSetStateIds;
            this.labels = labels;
        }

        public CompareFileStateWithOtherOperation(FileItemWrapper fileItem, string[] changeSetStateIds) :
            this(fileItem, changeSetStateIds, null)
        {
        }

        /// <summary>
        /// Throws UnknownRepositoryException for an unknown repository URL, and an exception with a
        /// resource message when the first state yields no versionable. Otherwise it returns true,
        /// including when no copy file area was acquired and nothing was opened.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.CompareFileWithOtherBinding_operation_description, 8);
			try
			{
                string repositoryUri = this.fileItem.RepositoryURL;
	            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUri);
				if (repository == null)
				{
					throw new UnknownRepositoryException(repositoryUri, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
				}
	            monitor.Worked(1);

	            IScmRestService scmRestService = GetScmRestService(repository);
	            String fileItemState = "com.ibm.team.filesystem.FileItem/" + fileItem.FileItemId + '/' + changeSetStateIds[0];
	            // The wrapper's workspace and component scope the versionable lookup.
	            ParmsGetVersionable parms = new ParmsGetVersionable() { workspaceItemId = this.fileItem.WorkspaceId, componentItemId = this.fileItem.ComponentId, oid = fileItemState };
                VersionableDTO restVersionableDTO = scmRestService.getVersionable(parms, new SubProgressMonitor(monitor, 3));

                ProgressMonitorUtil.CheckCancel(monitor);
                if(restVersionableDTO == null)
                {
                    throw new System.Exception(ScmUIHistoryViewResources.CompareFileWithOtherOperation_error_no_state_for_first);
                }

                // Create Temp-File to compare
                String cfaUri = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));

                if (cfaUri != null)
				{
                    String label1 = null;
                    String label2 = null;
                    // Labels are used only as a pair; any other length leaves both null.
                    if (labels != null && labels.Length == 2)
                    {
                        label1 = labels[0];
                        label2 = labels[1];
                    }

                    // The path read from the first state is passed for both sides of the compare.
                    OpenCompareEditor.OpenOnRawChange(repositoryUri, cfaUri, this.fileItem.FileItemId, changeSetStateIds[0], restVersionableDTO.Path, changeSetStateIds[1], restVersionableDTO.Path, label1, label2, new SubProgressMonitor(monitor, 6));
                }
			}
			finally
			{
				monitor.Done();
			}
            return true;
        }

        /// <summary>
        /// Resolves the modeled SCM REST interface for this repository through the shared proxy.
        /// </summary>
        private IScmRestService GetScmRestService(ITeamRepository repository)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository);
            
            return serviceInterfaceManager
                .GetModeledRestServiceInterface<IScmRestService>();
        }
   }
}
