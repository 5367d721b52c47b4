/*
 * Client-side actions for change sets, baselines, snapshots, ignore rules, workspaces and streams,
 * each forwarded to the filesystem REST service. Most methods open the caller's progress monitor
 * with a fixed budget of work and obtain an IFilesystemRestClient from
 * FSServiceInterfaceManager.DefaultInstance. Some pick the client for a copy file area, others use
 * the default client. They then post a parameter object and return the service's DTO, calling
 * monitor.Done in a finally block so the monitor is closed even when the call throws. The
 * workspace and stream creation overloads turn Component lists into item-id lists and delegate to
 * broader CreateWorkspace or CreateStream overloads.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using TraceLevel = System.Diagnostics.TraceLevel;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.filesystem.client {
	/**
	 * Provides a singleton that the UI uses for all client actions e.g. Load, Checkin, Update, etc.
	 */
	public partial class FilesystemClient {
	
	/// <summary>
	/// Delivers using the parameters in parms through the REST client bound to the copy file area
	/// cfa, and returns the service's DeliverResultDTO unchanged.
	/// </summary>
	public DeliverResultDTO Deliver(string cfa
, ParmsDeliver parms
, IProgressMonitor monitor
) {
			// BeginWork replaces monitor with one sized at 10 units: 2 go to obtaining the client
			// and 8 to the REST post, so a finished call reports 2 + 8 = 10.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, 10);
			try {
				// The client is looked up per call rather than cached, so each action uses
				// whatever client the manager currently holds for cfa.
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return scmService.postDeliver(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				// Runs on success and on any exception from the lookup or the post, so the monitor
				// is always completed and the exception still reaches the caller.
				monitor.Done();
			}
		}

		/// <summary>
		/// Same 2/8 pattern as Deliver, posting a suspend request for the change sets described by
		/// parms against the client for cfa.
		/// </summary>
		public SuspendResultDTO SuspendChangeSets(string cfa
, ParmsSuspendChangeSets parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_suspend_change_sets, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return scmService.postSuspendChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Resumes previously suspended change sets through the client for cfa; the result DTO is
		/// passed back as-is.
		/// </summary>
		public ResumeResultDTO ResumeChangeSets(string cfa
, ParmsResumeChangeSets parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resume_suspended_change_sets, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return scmService.postResumeChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Takes no copy file area, so the client comes from the manager's overload that needs only
		/// a progress monitor.
		/// </summary>
		public DiscardResultDTO DiscardChangeSets(ParmsDiscardChangeSets parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_discard_change_sets, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return scmService.postDiscardChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Returns nothing; whatever postRemoveSuspendedChangeSets produces is discarded. It
		/// reports progress under the same label as DiscardChangeSets.
		/// </summary>
		public void DiscardSuspendedChangeSets(string cfa
, ParmsRemoveSuspendedChangeSets parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_discard_change_sets, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				scmService.postRemoveSuspendedChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Reversal is sent as an accept-as-patch request: it calls the same postAcceptAsPatch as
		/// AcceptAsPatch but uses the default client and its own progress label.
		/// </summary>
		public AcceptAsPatchDTO ReverseChangeSets(ParmsAcceptAsPatch parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ReverseChangeSetOperation_operation_description, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return scmService.postAcceptAsPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Creates baselines through the default client and returns the service's
		/// CreateBaselineResultDTO.
		/// </summary>
		public CreateBaselineResultDTO CreateBaselines(ParmsCreateBaselines parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_base_lines, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return scmService.postCreateBaselines(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// A snapshot is created with the service's create-baseline-set call, so the result is a
		/// CreateBaselineSetResultDTO.
		/// </summary>
		public CreateBaselineSetResultDTO CreateSnapshot(ParmsCreateBaselineSet parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_snapshot, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return scmService.postCreateBaselineSet(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Completes change sets through the client for cfa; any result from the post is ignored.
		/// </summary>
		public void CompleteChangeSets(string cfa
, ParmsCompleteChangeSets parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_complete_change_sets, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				scmService.postCompleteChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts a workspace update through the default client and returns the
		/// WorkspaceUpdateResultDTO.
		/// </summary>
		public WorkspaceUpdateResultDTO WorkspaceUpdate(ParmsWorkspaceUpdate parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_workspace, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return scmService.postWorkspaceUpdate(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}


		/// <summary>
		/// Updates a sandbox subfolder through the default client; the post's result is not
		/// returned.
		/// </summary>
		public void UpdateWorkspaceSandboxSubfolder(ParmsWorkspaceSandboxSubfolder parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_subfolder, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				scmService.postWorkspaceSandboxSubfolder(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Updates a baseline through the default client; the post's result is not returned.
		/// </summary>
		public void UpdateBaseline(ParmsUpdateBaseline parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_baseline, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				scmService.postUpdateBaseline(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Unlike ReverseChangeSets, this uses the client bound to cfa, though both send the same
		/// ParmsAcceptAsPatch request.
		/// </summary>
		public AcceptAsPatchDTO AcceptAsPatch(string cfa
, ParmsAcceptAsPatch parms
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_accept_as_patch, 10);
			try {
				IFilesystemRestClient scmService = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return scmService.postAcceptAsPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Convenience overload that reports only the rules for the given paths themselves, with
		/// recurseIntoSubdirectories passed as false.
		/// </summary>
		public IgnoreRuleDTO[] GetIgnorePatterns(string copyFileArea
, string[] paths
, IProgressMonitor monitor
) {
			return GetIgnorePatterns(copyFileArea, paths, false, monitor);
		}

		public IgnoreRuleDTO[] GetIgnorePatterns(string copyFileArea
, string[] paths
, bool recurseIntoSubdirectories
, IProgressMonitor monitor
) {
			// Budget of 10 split evenly: 5 for the client lookup and 5 for the getIgnorePatterns
			// call.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_ignore_pattern, 10);
			try {

				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));
				ParmsIgnoreLocationList parms = new ParmsIgnoreLocationList();
				
				// Rooted paths are rewritten relative to copyFileArea before sending, and
				// sandboxRoot is set to the same area. The entries are replaced in the caller's
				// own array, so the caller sees relative paths afterwards. A null paths array
				// throws here.
				for (int i = 0; i < paths.Length; i++) {
					if (ResilientPath.IsPathRooted(paths[i]) == true) {
						paths[i] = GetRelativePath(paths[i], copyFileArea);
					}	
				}
				
				parms.paths = paths;
				parms.recurseIntoSubdirectories = recurseIntoSubdirectories;
				parms.sandboxRoot = copyFileArea;
				
				// Returns only the Rules array from the response.
				IgnoreRulesDTO dto = service.getIgnorePatterns(parms, new SubProgressMonitor(monitor, 5));
				return dto.Rules;
			}
			catch ( com.ibm.team.repository.TeamRepositoryException e)
			{
				// TeamRepositoryException is logged as a warning and rethrown with throw; so the
				// original stack trace is kept. Other exception types pass through without
				// logging.
				RTCTrace.Msg ( TraceLevel.Warning, "Exception occured while ignoring patterns: \n" );
				RTCTrace.Msg ( TraceLevel.Warning, e.ToString() );
				throw;
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Overload that takes the repository URI from repository.ConnectionInfo and the id from
		/// workspace.ItemId; a null repository or workspace throws before any progress is reported.
		/// </summary>
		public void AddIgnorePatterns(string copyFileArea
, ITeamRepository repository
, Workspace workspace
, ParmsJazzIgnoreRule[] rules
, IProgressMonitor monitor
)
		{
			AddIgnorePatterns(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspace.ItemId, rules, monitor);
		}

		/// <summary>
		/// Same 5/5 progress split as GetIgnorePatterns. Every exception is traced at warning level
		/// and rethrown, not only repository exceptions.
		/// </summary>
		public void AddIgnorePatterns(string copyFileArea, string repositoryUrl, string workspaceItemId, ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_add_ignore_pattern, 10);
			try {
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));
				// The request names the workspace by repository URL and item id rather than by
				// copy file area; the area only selects which client is used.
				ParmsIgnoreRuleList parms = CreateIgnoreRuleList(repositoryUrl, workspaceItemId, rules);
				service.postAddIgnorePatterns(parms, new SubProgressMonitor(monitor, 5));
			}
			catch(Exception e)
			{
				RTCTrace.Msg ( TraceLevel.Warning, e.ToString() );
				throw;
			}
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Mirror of the AddIgnorePatterns overload, resolving URI and workspace id before
		/// delegating.
		/// </summary>
		public void RemoveIgnorePatterns(string copyFileArea
, ITeamRepository repository
, Workspace workspace
, ParmsJazzIgnoreRule[] rules
, IProgressMonitor monitor
) {
			RemoveIgnorePatterns(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspace.ItemId, rules, monitor);
		}

		/// <summary>
		/// Same shape as AddIgnorePatterns but posts a removal; the request is built by the shared
		/// CreateIgnoreRuleList helper.
		/// </summary>
		public void RemoveIgnorePatterns(string copyFileArea
, string repositoryUrl
, string workspaceItemId
, ParmsJazzIgnoreRule[] rules
, IProgressMonitor monitor
) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_remove_ignore_pattern, 10);
			try {
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));
				ParmsIgnoreRuleList parms = CreateIgnoreRuleList(repositoryUrl, workspaceItemId, rules);
				service.postRemoveIgnorePatterns( parms, new SubProgressMonitor(monitor, 5));
			}
			catch(Exception e)
			{
				RTCTrace.Msg ( TraceLevel.Warning, e.ToString() );
				throw;
			}
			finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Builds the shared request for adding and removing ignore rules: a new ParmsWorkspace
		/// holding the URL and item id, plus the rules array passed by reference, not copied.
		/// </summary>
		private ParmsIgnoreRuleList CreateIgnoreRuleList(string repositoryUrl, string workspaceItemId, ParmsJazzIgnoreRule[] rules)
		{
			ParmsIgnoreRuleList parms = new ParmsIgnoreRuleList();
			parms.workspace = new ParmsWorkspace();
			parms.workspace.repositoryUrl = repositoryUrl;
			parms.workspace.workspaceItemId =  workspaceItemId;
			parms.rules = rules;
			return parms;
		}

		public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, Workspace seedWorkspace
, List<Component> components
, IProgressMonitor monitor
) {
			// Uses repository as its own component source by passing it a second time as
			// sourceRepository.
			return CreateWorkspace(repository, workspaceName, workspaceDescription, seedWorkspace, repository, components, monitor);
		}

		public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, Workspace seedWorkspace
, ITeamRepository sourceRepository
, List<Component> components
, IProgressMonitor monitor
) {

			// Components are reduced to their ItemId strings for the broader overload; a null list
			// throws NullReferenceException in the foreach.
			List<string> componentItemIds = new List<string>();
			foreach (Component component in components) {
				componentItemIds.Add(component.ItemId);
			}
			// Passes false and three nulls for the flag, owner and visibility slots, and false for
			// the final flag.
			return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, null, seedWorkspace, sourceRepository, componentItemIds, false, monitor);
		}

		/// <summary>
		/// Creates a workspace seeded from a history reference instead of an existing workspace,
		/// then reads it back as a working copy.
		/// </summary>
		public WorkspaceWorkingCopy CreateWorkspaceFromHistory(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, ParmsHistoryReference seed
, IProgressMonitor monitor
) {
			String operationDescription = String.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
			// Budget of 100: 10 for the client, 70 for the create post and 20 for fetching the new
			// workspace.
			monitor = ProgressMonitorUtil.BeginWork(monitor, operationDescription, 100);
			try {
				// create the workspace
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
				ParmsPostWorkspaceFromHistoryReference parms = new ParmsPostWorkspaceFromHistoryReference();
				parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				parms.name = workspaceName;
				// A null description is not copied, so parms.description keeps whatever default
				// the parameter object has.
				if (workspaceDescription != null)
				{
					parms.description = workspaceDescription;
				}
				parms.seed = seed;
				WorkspaceDetailsDTO result = service.postWorkspaceFromHistoryReference(parms, new SubProgressMonitor(monitor, 70));

				// The returned working copy is loaded fresh using the item id from the create
				// result, so it reflects the server's state.
				return GetWorkspace(repository, result.ItemId, true, new SubProgressMonitor(monitor, 20));
			}			
			finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Same as the component-list overload but forwards visibility instead of null in the
		/// visibility slot.
		/// </summary>
		public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, VisibilityData visibility
, Workspace seedWorkspace
, ITeamRepository sourceRepository
, List<Component> components
, IProgressMonitor monitor
) {
			List<string> componentItemIds = new List<string>();
			foreach (Component component in components) {
				componentItemIds.Add(component.ItemId);
			}
			return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, visibility, seedWorkspace, sourceRepository, componentItemIds, false, monitor);
		}

		/// <summary>
		/// Takes component item ids directly, so no conversion is done; repository again serves as
		/// the source repository.
		/// </summary>
		public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, Workspace seedWorkspace
, List<string> components
, IProgressMonitor monitor
) {
			return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, null, seedWorkspace, repository, components, false, monitor);
		}

		/// <summary>
		/// Passes an empty component-id list and true for the final flag where the CreateWorkspace
		/// overloads pass false, with repository as both target and source.
		/// </summary>
		public WorkspaceWorkingCopy DuplicateWorkspace(ITeamRepository repository
			, string workspaceName
			, string workspaceDescription
			, VisibilityData visibility
			, Workspace seedWorkspace
			, IProgressMonitor monitor
		)
		{
			return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, visibility, seedWorkspace, repository, new List<string>(), true, monitor);
		}

		/// <summary>
		/// Converts components to item ids and calls the broader CreateStream, passing true for the
		/// first flag and false for the one before exclusiveFileLockPatterns.
		/// </summary>
		public StreamWorkingCopy CreateStream(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, string ownerId
, string ownerType
, Workspace seedWorkspace
, List<Component> components
, ITeamRepository ComponentSourceRepository
, string exclusiveFileLockPatterns
, IProgressMonitor monitor
) {

			List<string> componentItemIds = new List<string>();
			foreach (Component component in components) {
				componentItemIds.Add(component.ItemId);
			}
			return CreateStream(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, seedWorkspace, componentItemIds, ComponentSourceRepository, false, exclusiveFileLockPatterns, monitor);
		}

		public StreamWorkingCopy CreateStream(ITeamRepository repository
, string workspaceName
, string workspaceDescription
, string ownerId
, string ownerType
, Workspace seedWorkspace
, List<Component> components
, string exclusiveFileLockPatterns
, IProgressMonitor monitor
) {
			// Delegates with repository supplied as ComponentSourceRepository, so components are
			// taken from the same repository the stream is created in.
			return CreateStream(repository, workspaceName, workspaceDescription, ownerId, ownerType, seedWorkspace, components, repository, exclusiveFileLockPatterns, monitor);
		}
		
		/// <summary>
		/// Copies a stream from a seed workspace in sourceRepo into repository, taking the seed's
		/// components and exclusive file lock patterns from the source side.
		/// </summary>
		public StreamWorkingCopy DuplicateStream(ITeamRepository sourceRepo
, ITeamRepository repository
, string workspaceName
, string workspaceDescription
, string ownerId
, string ownerType
, Workspace seedWorkspace
, IProgressMonitor monitor
) {
			String operationDescription = String.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
			// Budget of 120: 10 up front, 25 for components, 25 for details, 50 for creation and
			// 10 in the finally block, giving 10 + 25 + 25 + 50 + 10 = 120.
			monitor = ProgressMonitorUtil.BeginWork(monitor, operationDescription, 120);
			try {
				monitor.Worked(10);
				
				// Component ids are read from the seed workspace in sourceRepo, not from the
				// target repository.
				List<WorkspaceComponentDTO> components = GetComponentsForWorkspace(sourceRepo, seedWorkspace.ItemId, new SubProgressMonitor(monitor, 25));
				List<String> componentIds = new List<string>();
				foreach (WorkspaceComponentDTO dto in components)
				{
					componentIds.Add(dto.ItemId);
				}
				
				// Details are fetched without loaded or empty components; only
				// ExclusiveFileLockPatterns is used, so the new stream inherits the seed's lock
				// patterns.
				WorkspaceDetailsDTO details = GetWorkspaceDetails(
					sourceRepo, 
					seedWorkspace.ItemId, 
					false, /* includeLoadedComponents */ 
					false, /* includeEmptyComponents */
					new SubProgressMonitor(monitor, 25)
				);
				
				
				// Uses the same flag values as the component-list CreateStream overload, with
				// sourceRepo as the component source.
				return CreateStream(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, seedWorkspace, componentIds, sourceRepo, false, details.ExclusiveFileLockPatterns, new SubProgressMonitor(monitor, 50));
			}			
			finally {
				// The closing 10 units are reported even when an earlier step throws, just before
				// Done.
				monitor.Worked(10);
				monitor.Done();
			}
		}
}
}
