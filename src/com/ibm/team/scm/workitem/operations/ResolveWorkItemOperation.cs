/*
 * Resolves a batch of work items through the work item client and keeps the server's per-item
 * reports. Run first gathers each wrapper's WorkItemSyncDTO and checks that all wrappers name the
 * same repository URL. It then resolves that repository and sends the whole batch in one
 * ResolveWorkItems call. A mix of repositories, a missing repository or a missing client makes Run
 * return false before anything is resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.filesystem.ui.util;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;

namespace com.ibm.team.scm.workitem.operations
{
    /**
     * Client Side operation to manage work item.
     *
     */
    public class ResolveWorkItemOperation : AbstractOperation
    {
        private readonly List<PcWorkItemWrapper> workItemWrappers;


        #region Result

        /// <summary>
        /// Reports returned by ResolveWorkItems. Set only when Run reaches the server call;
        /// otherwise it keeps its previous value.
        /// </summary>
        public List<OperationReportDTO> Result { get; set; }

        #endregion

        #region Constructor

        public ResolveWorkItemOperation(List<PcWorkItemWrapper> workItemWrappers) :
                   base()
        {
            this.workItemWrappers = workItemWrappers;
        }
        #endregion

        #region IOperation implementation

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.ResolvingWorkitems , 10);
            // Sized to the wrapper count, since each wrapper adds exactly one DTO.
            List<WorkItemSyncDTO> workitemSyncDTOList = new List<WorkItemSyncDTO>(workItemWrappers.Count);

            try
            {
                String repositoryURL = null;
                foreach (PcWorkItemWrapper workItem in workItemWrappers)
                {
                    String wUrl = workItem.RepositoryURL;
                    // The first wrapper's URL becomes the reference that every later wrapper must
                    // equal, case-sensitively.
                    if (repositoryURL == null)
                    {
                        repositoryURL = wUrl;
                    }
                    else if (!repositoryURL.Equals((String)wUrl))
                    {
                        // different repository
                        return false;
                    }
                    workitemSyncDTOList.Add(workItem.WorkItemSyncDTO);
                }

                // Only the single shared repository is looked up, once for the whole batch.
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                if (repository == null || workItemClient == null)
                {
                    return false;
                }
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // Ten units in total: 2 for the checks above and 8 for the server call.
                Result = workItemClient.ResolveWorkItems(workitemSyncDTOList, repository,
                                                        new SubProgressMonitor(monitor, 8));
                    
                // True means the call completed. Failures of individual items show up only in the
                // Result reports.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion
    }
}
