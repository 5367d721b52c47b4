using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.filesystem.client.workitems;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.filesystem.workitems.rest;

namespace com.ibm.team.filesystem.client{
	
	/// <summary>
	/// Filesystem WorkItem service
	/// Supports the service interface with pre and post actions for 
	/// those commands that modify the state of the service.
	/// </summary>
	public class FilesystemWorkItemClient {
	   /// <summary>
	   /// current instance of the client interface
	   /// </summary>
		private static FilesystemWorkItemClient instance;
		
		/// <summary>
		/// default -- and only -- instance of the client interface 
		/// </summary>
		public static FilesystemWorkItemClient DefaultInstance {
			// Every caller shares this one object, and therefore also shares the lock used by
			// AddWorkItem.
			get{ return instance; }
		}
		
		static FilesystemWorkItemClient ()
		{
			// The static constructor builds the single instance before DefaultInstance is first
			// read, so that getter never returns null.
			instance = new FilesystemWorkItemClient();
		}

		/// <summary>
		/// serializes adding work items to change sets
		/// </summary>
		private object workItemLock = new object();

		/// <summary>
		/// Do not instantiate more than once!
		/// </summary>
		private FilesystemWorkItemClient() {
		}
	
		/// <summary>
		/// Add a workitem to a changeset 
		/// </summary>
		/// <param name="workspaceId">Optional - if provides the server will make an
		/// explicit check to evaluate workspace write permissions.</param> 
		public void AddWorkItem(String repositoryURL, String workspaceId, String changeSetId, String workItemItemId, IProgressMonitor monitor){
			// The monitor gets 10 units of work: 2 for obtaining the REST client and 8 for the
			// server call. If one step is reweighted, the other must change too so the total stays
			// 10.
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			IFileSystemWorkItemRestClient fswic = null;
			try {
				// Only one add runs at a time, so the fetch of the REST client and the post happen
				// as a single step per caller.
				lock (workItemLock) {
					fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
					ParmsPostChangeSetWorkItem parms = new ParmsPostChangeSetWorkItem();
					parms.repositoryUrl = repositoryURL;
					// When workspaceId is null the field is left unset, and the server then skips
					// its explicit check of workspace write permissions.
					if (workspaceId != null)
						parms.workspaceId = workspaceId;
					parms.changeSetId = changeSetId;
					parms.workItemItemId = workItemItemId;
					
					fswic.postAddWorkItem(parms, new SubProgressMonitor(monitor,8));
				}
				} catch(Exception e) {
					throw;
				} finally {
					// Done runs in every case, including when the client lookup or the post
					// throws, so the caller's monitor is always closed.
					monitor.Done();
				}
			}
	

		/// <summary>
		/// Remove a workitem to a changeset 
		/// </summary>
		/// <param name="workspaceId">Optional - if provides the server will make an
		/// explicit check to evaluate workspace write permissions.</param>
		 public void RemoveWorkItem(String repositoryURL, String workspaceId, String changeSetId, String workItemItemId, IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			IFileSystemWorkItemRestClient fswic = null;
			try {
					fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
					ParmsPostChangeSetWorkItem parms = new ParmsPostChangeSetWorkItem();
					parms.repositoryUrl = repositoryURL;
					// As in AddWorkItem, a null workspaceId leaves the write-permission check to
					// the server's default behaviour.
					if (workspaceId != null)
						parms.workspaceId = workspaceId;
					parms.workItemItemId = workItemItemId;
					parms.changeSetId = changeSetId;
					
					fswic.postRemoveWorkItem(parms, new SubProgressMonitor(monitor,8));
				} catch(Exception e) {
					throw;
				} finally {
					// Done runs whether the removal succeeds or throws.
					monitor.Done();
				}
			}
	
		/// <summary>
		/// Deliver changes and mark the work items in the workspace as 'resolved'  
		/// </summary>
		public DeliverAndResolveResultDTO DeliverAndResolve(ParmsPostDeliverAndResolve parms,
		         IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
				try {
					IFileSystemWorkItemRestClient fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
					// The result comes straight from the server. Parms are forwarded unchanged and
					// are not validated here.
					return fswic.postDeliverAndResolve(parms, new SubProgressMonitor(monitor,8));
				} finally {
					monitor.Done();
				}
			}

		/// <summary>
		/// Publish the changes in the workspace; this will associate all outgoing changes to the provided 
		/// set of work items.
		/// </summary>
		public SubmitForReviewResultDTO SubmitForReview(ParmsPostSubmitForReview parms,
		                                                   IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			try {
				IFileSystemWorkItemRestClient fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
				// Parms are forwarded unchanged, so the set of work items to associate must
				// already be filled in by the caller.
				return fswic.postSubmitForReview(parms, new SubProgressMonitor(monitor,8));
			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Request all changesets attached to a given workitem, limiting the search to a list of changesets
		/// for a given repository.
		/// </summary>
     	public WorkItemHierarchyRootDTO ChangesetsforWorkItem(String repositoryURL,
     	    List<String> workItemIds, List<String> changesetids, IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			try {
				IFileSystemWorkItemRestClient fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
				
				ParmsWorkItemHierarchy parms = new ParmsWorkItemHierarchy();
				parms.repositoryUrl = repositoryURL;
				parms.searchDepth = -1;
				// A null or empty list leaves workItems unset, so the query is not limited to any
				// work item.
				if(workItemIds!=null && workItemIds.Count>0){
					parms.workItems = new ParmsWorkItem[workItemIds.Count];
					List<ParmsWorkItem> listItems = new List<ParmsWorkItem>();
					foreach (String workItemId in workItemIds) {
						ParmsWorkItem workItem = new ParmsWorkItem();
						// Every entry is tagged with the same repositoryURL, so all ids in one
						// call must belong to that repository.
						workItem.repositoryUri = repositoryURL;
						workItem.workItemId = workItemId;
						listItems.Add(workItem);
					}
					parms.workItems = listItems.ToArray();
				}
				// A null or empty list leaves changeSets unset, so the search is not limited to
				// any change set.
				if(changesetids!=null && changesetids.Count>0){
					parms.changeSets = new ParmsChangeSet[changesetids.Count];
					List<ParmsChangeSet> listItems = new List<ParmsChangeSet>();
					foreach (String changesetid in changesetids) {
						ParmsChangeSet changeset = new ParmsChangeSet();
						// Change sets share the single repositoryURL as well. Ids from another
						// repository cannot be mixed into one call.
						changeset.repositoryUrl = repositoryURL;
						changeset.changeSetItemId = changesetid;
						listItems.Add(changeset);
					}
					parms.changeSets = listItems.ToArray();
				}
				
				WorkItemHierarchyRootDTO result =  fswic.getWorkItemHierarchy(parms, new SubProgressMonitor(monitor,8));
				return result;
			} finally {
				monitor.Done();
			}
     	}
     	
     	
  		/// <summary>
  		/// This commands triggers a local sync of the workitem cache with the data
  		/// from the server. 
  		/// </summary>
  		/// <param name="repositoryUrl">repository url ("https://"...)</param> 
  		/// <param name="workitemIds">list of workitems</param>
  		/// <param name="monitor">progress monitor</param>
  		public void RefreshWorkitemInSyncCache(String repositoryUrl, String[] workitemIds,
  		       IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			try {
				IFileSystemWorkItemRestClient fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
				ParmsRefreshItems parms = new ParmsRefreshItems();
				parms.repositoryUrl = repositoryUrl;
				// The array is passed through as given. A null or empty array is not checked on
				// the client.
				parms.workItemIds = workitemIds;
				
				fswic.postRefreshWorkItems(parms, new SubProgressMonitor(monitor,8));
			} finally {
				monitor.Done();
			}
  		}
  		
  		/// <summary>
  		/// Retrieve the code review target stream for a given workitem. The stream is either provided
  		/// as a part of the work item or as a project stream.
  		/// </summary>
  		/// <param name="repositoryUrl">repository url ("https://"...)</param>
  		/// <param name="workItemId">work item id</param>
  		/// <param name="monitor">progress monitor</param>
  		public ScmWorkspace getCodeReviewTargetStream(String repositoryUrl, String workItemId,
  		     IProgressMonitor monitor){
			monitor= ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			try {
				IFileSystemWorkItemRestClient fswic = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient(new SubProgressMonitor(monitor,2));
				ParmsGetCodeReviewTargetStream parms = new ParmsGetCodeReviewTargetStream();
				parms.repositoryUrl = repositoryUrl;
				parms.workItemId = workItemId;
				
				// The server decides whether the stream comes from the work item itself or from
				// the project.
				return fswic.getCodeReviewTargetStream(parms, 
						new SubProgressMonitor(monitor,8));
			} finally {
				monitor.Done();
			}
  		}
  		
		
	}
}
