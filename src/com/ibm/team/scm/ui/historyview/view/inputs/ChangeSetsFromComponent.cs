/*
 * Supplies the history view with the change sets of one component, read from the server through
 * ScmClient. ComputeResult picks which workspace or stream to query, fetches the component's
 * history, then loads that history's context to build a title that says whether the context is a
 * stream or a workspace. IsEqual matches two inputs by component and repository, while Equals also
 * requires the same workspace id.
 */
using System;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
	/// <summary>
	/// Holds change set entries to show for a specified component.
	/// </summary>
	public class ChangeSetsFromComponent : ChangeSetResultInput
	{
		/// <summary>
		/// The wrapper names the component, its workspace and its repository; every later query and
		/// comparison reads those values from it.
		/// </summary>
		public ChangeSetsFromComponent(ComponentWrapper wrapper)
            : base(wrapper)
        {
		}

        #region IHistoryInput

        /// <summary>
        /// Component history lists change sets as they were added to the component, so who added
        /// each one and when are both shown; the per-file input turns both columns off.
        /// </summary>
        public override bool ShowAddedByColumn
        {
            get
            {
                return true;
            }
        }

        public override bool ShowDateAddedColum
        {
            get
            {
                return true;
            }
        }
	
		#endregion

		#region ChangeSetResultInput

        /// <summary>
        /// The wrapper is expected to be a ComponentWrapper. Both server calls run inside one
        /// five-unit task, and the task is closed in the finally block even when a call throws.
        /// </summary>
        protected override ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository, out ComponentWrapper componentWrapper, out string description, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            ComponentWrapper componentWrap = wrapper as ComponentWrapper;

            // Five units split as four for the history query and one for the workspace lookup,
            // matching the two SubProgressMonitor sizes below.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, 
                ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, 5);
            try
            {
                string wsItemId = componentWrap.WorkspaceId;
                // The describing DTO is a ComponentSyncDTO only for some wrappers; for any other
                // type the cast gives null and the workspace id is kept.
                ComponentSyncDTO component = componentWrap.DescribingDTO as ComponentSyncDTO;

                // When the component was listed from a different repository than the one being
                // queried, and the sync data names an incoming target, the history is read from
                // that target instead. For example, if the wrapper's URL is repo A, the query goes
                // to repo B and the target id is T, then T is used in place of WorkspaceId.
                if (component != null && !componentWrap.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI) && !String.IsNullOrEmpty(component.TargetIncomingWorkspaceItemId))
                {
                    wsItemId = component.TargetIncomingWorkspaceItemId;
                }

                ScmClient scmClient = ScmClient.DefaultInstance;
                ScmComponentHistory componentHistory = scmClient.GetComponentHistory(repository, wsItemId, componentWrap.ComponentId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 4));
                // The history's context id, not wsItemId, is looked up, so the title names the
                // workspace or stream that the server actually used.
                WorkspaceDTO workspace = scmClient.GetWorkspace(repository, componentHistory.Context.ItemId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                // Streams and workspaces get different title formats; both take the component name
                // and the context name.
                if (workspace.Workspace.Stream)
                {
                    description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromComponent_description_stream, componentWrap.ComponentName, workspace.Workspace.Name);
                }
                else
                {
                    description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromComponent_description, componentWrap.ComponentName, workspace.Workspace.Name);
                }
                // The same wrapper is handed back unchanged as the output component.
                componentWrapper = componentWrap;
                return componentHistory.HistoryEntries;
            }
            finally
            {
                monitor.Done();
            }
        }

		#endregion

        #region Equals

        /// <summary>
        /// Looser than Equals: the workspace id is ignored, so the same component seen through
        /// different workspaces in one repository counts as the same input.
        /// </summary>
        public override bool IsEqual(IHistoryInput input)
        {
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromComponent)
            {
                ChangeSetsFromComponent fileInput = (ChangeSetsFromComponent)input;
                ComponentWrapper wrap = this.Wrapper as ComponentWrapper;
                ComponentWrapper inputWrap = fileInput.Wrapper as ComponentWrapper;
                if (inputWrap == null || wrap == null)
                {
                    return false;
                }
                return wrap.ComponentId.Equals(inputWrap.ComponentId) && wrap.RepositoryURL.Equals(inputWrap.RepositoryURL);
            }
            return false;
        }

        /// <summary>
        /// Adds the workspace id to the checks in IsEqual. Any object that is not a
        /// ChangeSetsFromComponent, or whose wrapper is not a ComponentWrapper, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            IHistoryInput input = obj as IHistoryInput;
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromComponent)
            {
                ChangeSetsFromComponent fileInput = (ChangeSetsFromComponent)input;
                ComponentWrapper wrap = this.Wrapper as ComponentWrapper;
                ComponentWrapper inputWrap = fileInput.Wrapper as ComponentWrapper;
                if (inputWrap == null || wrap == null)
                {
                    return false;
                }
                return wrap.ComponentId.Equals(inputWrap.ComponentId) && wrap.RepositoryURL.Equals(inputWrap.RepositoryURL) && wrap.WorkspaceId.Equals(inputWrap.WorkspaceId);
            }
            return false;
        }

        #endregion
	}
}
