/*
 * Client-side wrapper over the build REST services of a repository, shared as one instance through
 * DefaultInstance. Each public call looks up a typed service proxy for the given repository
 * through RepositoryRestServiceProxy and fills in a parameter object. It then calls the service
 * and turns the returned DTOs into client wrapper objects. The class keeps no per-call state, so
 * the only ordering is within each method. Longer operations start 100 units of work on the
 * caller's progress monitor, pass SubProgressMonitor slices to nested calls, and call Done in a
 * finally block, so the monitor is closed even when a service call throws. When the service
 * returns nothing, some methods return null and others return an empty list or string; each method
 * says which below.
 */
namespace com.ibm.team.build.client {
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using Byte = System.Byte;
	using Boolean = System.Boolean;
	using Double = System.Double;
	using Int32 = System.Int32;
	using Int64 = System.Int64;
	using client = com.ibm.team.build.client;
	using com.ibm.team.repository.service.rest.internalimpl;
	using com.ibm.team.repository.service.rest;
	using com.ibm.team.repository.common;
	using com.ibm.team.build.rest;
	using com.ibm.team.build.service.rest;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.dtos.wrappers.build;
	using com.ibm.team.scm;


	public class BuildClient {
		/// <summary>
		/// The one shared instance. BuildClient declares no other fields, so every caller of
		/// DefaultInstance uses the same object without any state carried from one call to the
		/// next.
		/// </summary>
		private static readonly BuildClient instance = new BuildClient();
		public static BuildClient DefaultInstance {
			get { return instance; }
		}
		  /// <summary>
		  /// Under C# rules, an explicit static constructor stops the type from being marked
		  /// beforefieldinit. The instance field is therefore initialized when the type is first
		  /// used, not at an earlier point the runtime chooses.
		  /// </summary>
		  static BuildClient(){}
        /// <summary>
        /// Private, so DefaultInstance is the only way outside code can get a BuildClient.
        /// </summary>
        private BuildClient() {
        }

		/// <summary>
		/// This and the six getters below share one pattern. Each asks RepositoryRestServiceProxy
		/// for the repository's ServiceInterfaceManager and requests one typed interface from it.
		/// This class keeps no reference to the result, so each public method resolves its service
		/// again from the repository it is passed.
		/// </summary>
		private static IBuildSystemRestService GetBuildService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildRestServiceInterface<IBuildSystemRestService>();
		}
		/// <summary>
		/// Service used for every write in this class: build state changes, tags and moves of
		/// definitions or folders.
		/// </summary>
		private static IBuildResultPutService  GetBuildResultPutService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildResultPutServiceInterface<IBuildResultPutService >();
		}
		private static IBuildResultDeleteService  GetBuildResultDeleteService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildResultDeleteServiceInterface<IBuildResultDeleteService >();
		}

		private static IBuildRequestCheckService  GetBuildRequestCheckService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildRequestCheckServiceInterface<IBuildRequestCheckService >();
		}

		/// <summary>
		/// Streaming download proxy, used only by the GetContent overload that reports bytes
		/// through a monitor and reporter. GetContentService, further down, instead returns whole
		/// byte arrays.
		/// </summary>
		private static IBuildFileContentRestService  GetBuildContentService(ITeamRepository repository) {
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetContentDownloadProxy<IBuildFileContentRestService >();
		}
		private static IBuildResultContributionService GetBuildResultContributionService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildResultContributionServiceInterface<IBuildResultContributionService>();
		}
		private static IBuildSystemUrlService GetBuildURLService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetBuildUrlServiceInterface<IBuildSystemUrlService>();
		}
		private static IBuildContentRestService GetContentService(ITeamRepository repository) { 
			com.ibm.team.repository.service.rest.ServiceInterfaceManager proxy = 
				RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			return proxy.GetResourceContentInterface<IBuildContentRestService>();
		}

		/// <summary>
		/// Cancelling is a plain state update: the put request carries the state string "CANCELED"
		/// for the given result uuid, and no other field of BuildStateParms is set.
		/// </summary>
		public void CancelBuild(ITeamRepository repository, String resultUUID) { 
            IBuildResultPutService service = GetBuildResultPutService(repository);
            BuildStateParms restParms = new BuildStateParms(); 
            restParms.buildState = "CANCELED";
            service.putBuildResult(resultUUID, restParms);
		} 
		/// <summary>
		/// Same put request as CancelBuild, but with the state "INCOMPLETE". An abandoned build is
		/// therefore reported as incomplete rather than as cancelled.
		/// </summary>
		public void AbandonBuild(ITeamRepository repository, String resultUUID) { 
            IBuildResultPutService service = GetBuildResultPutService(repository);
            BuildStateParms restParms = new BuildStateParms(); 
            restParms.buildState = "INCOMPLETE";
            service.putBuildResult(resultUUID, restParms);
		} 

		/// <summary>
		/// Deletes by uuid through the dedicated delete service. Nothing is fetched first, so the
		/// repository is not checked for the result before the request goes out.
		/// </summary>
		public void DeleteBuildResult(ITeamRepository repository, String resultUUID) { 
            IBuildResultDeleteService service = GetBuildResultDeleteService(repository);
            service.deleteBuildResult(resultUUID);
		} 
        /// <summary>
        /// Returns the service's check DTO for the definition as it comes, with no wrapping or null
        /// handling.
        /// </summary>
        public BuildRequestCheckingResultDTO BuildRequestCheck(ITeamRepository repository, String definitionUUID) { 
            IBuildRequestCheckService service = GetBuildRequestCheckService(repository);
            BuildRequestCheckingResultDTO result = service.getRequestCheck(definitionUUID);
            return result;
		} 
		  
		/// <summary>
		/// Sends the tags with deleteAllowed fixed at false. Tagging through this method therefore
		/// always sends false for that flag as well. UpdateBuildResult sends the same request with
		/// a flag the caller chooses.
		/// </summary>
		public void TagBuildResult(ITeamRepository repository, String resultUUID, String tags) { 
            IBuildResultPutService service = GetBuildResultPutService(repository);
            BuildTagParms propParms = new BuildTagParms();
            propParms.tags = tags;
            propParms.deleteAllowed = false;
            service.putBuildTag(resultUUID, propParms);
		} 
		/// <summary>
		/// Same request as TagBuildResult, except that the caller supplies deleteAllowed instead of
		/// it being fixed at false.
		/// </summary>
		public void UpdateBuildResult(ITeamRepository repository, String resultUUID, String tags,Boolean deleteAllowed)  { 
            IBuildResultPutService service = GetBuildResultPutService(repository);
            BuildTagParms propParms = new BuildTagParms();
            propParms.tags = tags;
            propParms.deleteAllowed = deleteAllowed;
            service.putBuildTag(resultUUID, propParms);
		} 

        /// <summary>
        /// Single-id convenience over the list overload. The uuid is wrapped in a one-element list
        /// and that call gets 90 of this monitor's 100 units. The first wrapper is returned, or
        /// null when the service returned no status record for the definition.
        /// </summary>
        public client.wrappers.BuildDefinitionStatusWrapper GetBuildDefinitionStatusRecordsInReducedProfile(ITeamRepository repository, String buildDefinitionUUID, IProgressMonitor monitor) { 
        	try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				List<String> buildDefinitionUuids = new List<String>{buildDefinitionUUID};
        		IList<client.wrappers.BuildDefinitionStatusWrapper> list = GetBuildDefinitionStatusRecordsInReducedProfile(repository, buildDefinitionUuids, new SubProgressMonitor(monitor, 90));
		        if (list.Count > 0) {
		            return list[0];
		        }
		        return null;
			} finally {
				monitor.Done();
			}
        }

        /// <summary>
        /// Fetches reduced-profile status records for many definitions in batches of at most 50
        /// uuids, one service call per batch. All results go into one list, in the order the
        /// service returns them batch by batch. An empty input list skips the loop and returns an
        /// empty list.
        /// </summary>
        public IList<client.wrappers.BuildDefinitionStatusWrapper> GetBuildDefinitionStatusRecordsInReducedProfile(ITeamRepository repository, IList<String> buildDefinitionUuids, IProgressMonitor monitor) { 
        	try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
	        	int count = 0;
	        	int total = buildDefinitionUuids.Count;
	        	List<client.wrappers.BuildDefinitionStatusWrapper> retval = new List<client.wrappers.BuildDefinitionStatusWrapper>();
	        	while (count < buildDefinitionUuids.Count) {
	        		// don't ask more than 50 at a time
	        		int innerCount = total < 50 ? total + count - 1 : count + 50 - 1 ;
		        	List<String> bdUuids = new List<String>();
	                for (int i = count; i <= innerCount; i++) {
	                    bdUuids.Add(buildDefinitionUuids[i]);
	                }
	                IBuildSystemRestService service = GetBuildService(repository);
	                BuildDefinitionStatusRecordParm parms = new BuildDefinitionStatusRecordParm();
	                parms.uuid = bdUuids.ToArray();
	                parms.profile = "REDUCED";
	                // The service is resolved and the parameter object built again for every
	                // batch. The profile string "REDUCED" asks for the reduced form of each status
	                // record.
	                BuildDefinitionStatusRecordDTOArray statusArray = service.getdefinitionstatusrecords(parms); 
                    foreach (BuildDefinitionStatusRecordDTO bdsr in statusArray.StatusRecords) {
                        // Each wrapper gets the definition's Id, its ItemId read through a cast to
                        // Item, and the status of its last completed build.
                        retval.Add(new client.wrappers.BuildDefinitionStatusWrapper( bdsr.BuildDefinition.Id, ((com.ibm.team.repository.Item) bdsr.BuildDefinition).ItemId, bdsr.LastCompletedBuildStatus));
                    }
					// Five units per batch. With the 90-unit slice passed by the single-id
					// overload, one batch of one uuid reports 5 units before Done closes the
					// monitor.
					monitor.Worked(5);
					// Moves the start of the next batch past the last index used and subtracts the
					// uuids just sent, which keeps the two counters in step for the next pass of
					// the innerCount formula.
					count = innerCount + 1;
					total = total - bdUuids.Count;
	        	}
	        	return retval;        	
			} finally {
				monitor.Done();
			}        	
        }

		/// <summary>
		/// Lists the root level of a project area's build tree. The request includes child team
		/// areas and process area handles, the response is counted as 80 units of work, and
		/// GetDefinitionAndFolderWrappers splits the returned name pairs into definition wrappers
		/// and folder wrappers through the two out parameters.
		/// </summary>
		public void GetTopLevelDefinitions(ITeamRepository repository, String projectAreaUUID, out IEnumerable<client.wrappers.BuildDefinitionWrapper> buildDefinitions, out IEnumerable<client.wrappers.BuildFolderWrapper> buildFolders, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				// The repository URI is read once and stamped into every wrapper built from this
				// response.
				String repositoryUrl = repository.ConnectionInfo.RepositoryURI;				
				IBuildSystemRestService service = GetBuildService(repository);
                BuildDefinitionParms propParms = new BuildDefinitionParms();
                propParms.projectAreaUUID = projectAreaUUID;
                propParms.includeChildTeamAreas = true;
                propParms.includeProcessAreaHandles = true;
                BuildItemNamePairDTOArray buildItemNamePairs = service.getchildren(propParms);
				monitor.Worked(80);
				GetDefinitionAndFolderWrappers(repositoryUrl, projectAreaUUID, buildItemNamePairs, out buildDefinitions, out buildFolders);
			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Same request shape as GetTopLevelDefinitions, but it goes to the contribution service's
		/// getChildren with the folder uuid, so only that folder's direct children come back. No
		/// work is reported between BeginWork and Done.
		/// </summary>
		public void GetChildrenOfBuildFolder(ITeamRepository repository, String projectAreaUuid, String buildFolderUuid, out IEnumerable<client.wrappers.BuildDefinitionWrapper> buildDefinitions, out IEnumerable<client.wrappers.BuildFolderWrapper> buildFolders, IProgressMonitor monitor) { 		
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				String repositoryUrl = repository.ConnectionInfo.RepositoryURI;                			
                
				IBuildResultContributionService service = GetBuildResultContributionService(repository);
                BuildDefinitionParms propParms = new BuildDefinitionParms();
                propParms.projectAreaUUID = projectAreaUuid;
                propParms.includeChildTeamAreas = true;
                propParms.includeProcessAreaHandles = true;
                BuildItemNamePairDTOArray buildItemNamePairs = service.getChildren(buildFolderUuid,propParms);
				GetDefinitionAndFolderWrappers(repositoryUrl, projectAreaUuid, buildItemNamePairs, out buildDefinitions, out buildFolders);
			} finally {
				monitor.Done();
			}
		}
		/// <summary>
		/// Splits a list of item/name pairs into definition and folder wrappers. Each wrapper gets
		/// the repository URL, the pair's name, the item's id, the project area uuid passed in, and
		/// the id of the pair's process area.
		/// </summary>
		private void GetDefinitionAndFolderWrappers(String repositoryUrl, String projectAreaUUID, BuildItemNamePairDTOArray buildItemNamePairs, out IEnumerable<client.wrappers.BuildDefinitionWrapper> buildDefinitions, out IEnumerable<client.wrappers.BuildFolderWrapper> buildFolders) {
			List<client.wrappers.BuildDefinitionWrapper> buildDefinitionsList = new List<client.wrappers.BuildDefinitionWrapper>();
			List<client.wrappers.BuildFolderWrapper> buildFoldersList = new List<client.wrappers.BuildFolderWrapper>();
			// Out parameters must be assigned before any return. Setting empty arrays first means
			// the two early returns below hand back empty arrays, not null, when the response or
			// its Children is null.
			buildDefinitions = buildDefinitionsList.ToArray();
			buildFolders = buildFoldersList.ToArray();
			if (buildItemNamePairs==null) {return;}
			if (buildItemNamePairs.Children == null) {return;}
			foreach (BuildItemNamePairDTO itemWrapper in buildItemNamePairs.Children) {
				// The item is classified by its runtime type. The two checks are separate ifs, and
				// a pair whose item is neither a BuildDefinition nor a BuildFolder is skipped.
				if (itemWrapper.Item is BuildDefinition) {
					// ProcessArea is read from every kept pair without a null check, so each
					// definition or folder pair in the response is expected to carry its process
					// area.
					client.wrappers.BuildDefinitionWrapper buildDefinitionWrapper = new client.wrappers.BuildDefinitionWrapper(repositoryUrl, itemWrapper.Name, itemWrapper.Item.ItemId, projectAreaUUID, itemWrapper.ProcessArea.ItemId);
					buildDefinitionsList.Add(buildDefinitionWrapper);
				}
				if (itemWrapper.Item is BuildFolder) {
					client.wrappers.BuildFolderWrapper buildFolderWrapper = new client.wrappers.BuildFolderWrapper(repositoryUrl, itemWrapper.Name, itemWrapper.Item.ItemId, projectAreaUUID, itemWrapper.ProcessArea.ItemId);
					buildFoldersList.Add(buildFolderWrapper);
				}
			}
			// The lists are copied into arrays, so callers get fixed arrays rather than the lists
			// built here.
			buildDefinitions = buildDefinitionsList.ToArray();
            buildFolders = buildFoldersList.ToArray();
		}

		/// <summary>
		/// Builds the folder path of a folder. The ancestors the service returns are split as
		/// usual, any definitions among them are dropped, and the ancestor folders plus the folder
		/// itself go into the path wrapper. The project area comes from the wrapper passed in, not
		/// from the response.
		/// </summary>
		public client.wrappers.BuildFolderPathWrapper GetAncestors(ITeamRepository repository, client.wrappers.BuildFolderWrapper wrapper, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				String repositoryUrl = repository.ConnectionInfo.RepositoryURI;				

				IBuildResultContributionService service = GetBuildResultContributionService(repository);
                BuildItemNamePairDTOArray buildItemNamePairs = service.getBuildFolderAncestors(wrapper.ItemId);
				IEnumerable<client.wrappers.BuildFolderWrapper> folderWrapper;
				IEnumerable<client.wrappers.BuildDefinitionWrapper> definitionWrapper;
				GetDefinitionAndFolderWrappers(repositoryUrl, wrapper.OwningProjectArea, buildItemNamePairs, out definitionWrapper, out folderWrapper);
				return new client.wrappers.BuildFolderPathWrapper(folderWrapper, wrapper);
			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Definition counterpart of the folder GetAncestors. The ancestor folders of the
		/// definition and the definition wrapper itself form the returned path, and definitions in
		/// the response are dropped in the same way.
		/// </summary>
		public client.wrappers.BuildDefinitionPathWrapper GetAncestors(ITeamRepository repository, client.wrappers.BuildDefinitionWrapper wrapper, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				String repositoryUrl = repository.ConnectionInfo.RepositoryURI;				
				
				IBuildResultContributionService service = GetBuildResultContributionService(repository);
                BuildItemNamePairDTOArray buildItemNamePairs = service.getBuildDefinitionAncestors(wrapper.ItemId);
				IEnumerable<client.wrappers.BuildFolderWrapper> folderWrapper;
				IEnumerable<client.wrappers.BuildDefinitionWrapper> definitionWrapper;
				GetDefinitionAndFolderWrappers(repositoryUrl, wrapper.OwningProjectArea, buildItemNamePairs, out definitionWrapper, out folderWrapper);
				return new client.wrappers.BuildDefinitionPathWrapper(folderWrapper, wrapper);
			} finally {
				monitor.Done();
			}
		}
 
		
		/// <summary>
		/// Moving a definition first fetches it, because the move item has to carry its ItemId,
		/// TypeName and current StateId, and the wrapper holds only the ItemId. The fetch counts as
		/// 30 units, and the put is sent to the target folder's id.
		/// </summary>
		public void MoveBuildDefinition(ITeamRepository repository, client.wrappers.BuildDefinitionWrapper buildDefinitionWrapperToMove, client.wrappers.BuildFolderWrapper buildFolderWrapperTarget, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

				BuildDefinition buildDefinitionSource = GetBuildDefinition(repository, buildDefinitionWrapperToMove.ItemId);
				monitor.Worked(30);

				BuildItemMoveParms moveParms = new BuildItemMoveParms{items = new BuildMoveItem[]{new BuildMoveItem(buildDefinitionSource.ItemId, buildDefinitionSource.TypeName, buildDefinitionSource.StateId)}};
				IBuildResultPutService service = GetBuildResultPutService(repository);
                service.putBuildFolder(buildFolderWrapperTarget.ItemId,moveParms);
			} finally {
				monitor.Done();
			}
		}
		/// <summary>
		/// Same fetch and move item as MoveBuildDefinition. The put goes to the uncategorized
		/// endpoint, which takes no target folder id.
		/// </summary>
		public void MoveBuildDefinitionToUncategorized(ITeamRepository repository, client.wrappers.BuildDefinitionWrapper buildDefinitionWrapperToMove, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

				BuildDefinition buildDefinitionSource = GetBuildDefinition(repository, buildDefinitionWrapperToMove.ItemId);
				monitor.Worked(30);
				monitor.Worked(30);

				BuildItemMoveParms moveParms = new BuildItemMoveParms{items = new BuildMoveItem[]{new BuildMoveItem(buildDefinitionSource.ItemId, buildDefinitionSource.TypeName, buildDefinitionSource.StateId)}};
				IBuildResultPutService service = GetBuildResultPutService(repository);
                service.putBuildFolderUncategorized(moveParms);
			} finally {
				monitor.Done();
			}
		}
		/// <summary>
		/// Folder counterpart of MoveBuildDefinitionToUncategorized. GetBuildFolder supplies the
		/// folder's current TypeName and StateId for the move item.
		/// </summary>
		public void MoveBuildFolderToUncategorized(ITeamRepository repository, client.wrappers.BuildFolderWrapper buildFolderWrapperToMove, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

				BuildFolder buildFolderSource = GetBuildFolder(repository,  buildFolderWrapperToMove.ItemId);
				monitor.Worked(30);

				BuildItemMoveParms moveParms = new BuildItemMoveParms{items = new BuildMoveItem[]{new BuildMoveItem(buildFolderSource.ItemId, buildFolderSource.TypeName, buildFolderSource.StateId)}};
				IBuildResultPutService service = GetBuildResultPutService(repository);
                service.putBuildFolderUncategorized(moveParms);
			} finally {
				monitor.Done();
			}
		}
        /// <summary>
        /// Moves one folder under another. The source folder is fetched for its state, and the put
        /// goes to the target folder's id with a single move item.
        /// </summary>
        public void MoveBuildFolder(ITeamRepository repository, client.wrappers.BuildFolderWrapper buildFolderWrapperToMove, client.wrappers.BuildFolderWrapper buildFolderWrapperTarget, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

				BuildFolder buildFolderSource = GetBuildFolder(repository,  buildFolderWrapperToMove.ItemId);
				monitor.Worked(30);

				BuildItemMoveParms moveParms = new BuildItemMoveParms{items = new BuildMoveItem[]{new BuildMoveItem(buildFolderSource.ItemId, buildFolderSource.TypeName, buildFolderSource.StateId)}};
				IBuildResultPutService service = GetBuildResultPutService(repository);
                service.putBuildFolder(buildFolderWrapperTarget.ItemId, moveParms);
			} finally {
				monitor.Done();
			}
		}
  
		/// <summary>
		/// Fetches the full folder item by uuid through the URL service and returns it unchanged.
		/// </summary>
		public BuildFolder GetBuildFolder(ITeamRepository repository, String folderUuid) { 
			IBuildSystemUrlService service = GetBuildURLService(repository);
            BuildFolderParms parms = new BuildFolderParms();
            parms.folderUuid = folderUuid;
            BuildFolder folder = service.getBuildFolder(parms);
			return folder;
		}
        
        /******************************************************************************
         * * Build Engine related functions
         */
        public List<client.wrappers.BuildEngineWrapper> GetEngines(ITeamRepository repository, String projectAreaUUID) {
            // Stays null unless the service returns at least one engine record. Callers get null,
            // not an empty list, when the project area has no engines.
            List<client.wrappers.BuildEngineWrapper> wrappers = null;
            
            String repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            IBuildSystemRestService service  = GetBuildService(repository);
            // Engine status records for the whole project area, asked for in the reduced profile.
            BuildEngineStatusRecordsParm parms =  new BuildEngineStatusRecordsParm { projectAreaUUID = projectAreaUUID, profile = "REDUCED" };
            BuildEngineStatusRecordsDTO dto = service.getenginestatusrecords( parms);            
            
 		    if (dto != null) {
		        if (dto.EngineStatusRecords != null) {
			        if (dto.EngineStatusRecords.Length > 0) {
				        wrappers = new List<client.wrappers.BuildEngineWrapper>(dto.EngineStatusRecords.Length);
				        foreach (BuildEngineStatusRecordDTO record in dto.EngineStatusRecords) {
				           // A record without an engine is skipped, but the list was already sized
				           // from the full record count.
				           if (record.BuildEngine != null) {
                               client.wrappers.BuildEngineWrapper buildEngineWrapper = new client.wrappers.BuildEngineWrapper(repositoryUrl);
							   buildEngineWrapper.OwningProjectArea = projectAreaUUID;
							   buildEngineWrapper.Id = record.BuildEngine.Id;
							   buildEngineWrapper.ItemId = record.BuildEngine.ItemId;
							   buildEngineWrapper.OwningProcessArea = record.BuildEngine.ProcessArea.ItemId;
				               // The first matching case sets the status: an inactive engine is
				               // INACTIVE, then an exceeded monitoring threshold gives WARNING,
				               // then any in-progress build gives BUSY. For example, an active
				               // engine over its threshold with two builds running is WARNING. An
				               // active, idle engine within its threshold gets no status set here.
				               if (!record.BuildEngine.Active) {
								    buildEngineWrapper.EngineStatus = client.wrappers.BuildEngineStatusType.INACTIVE;
				               } else if (record.MonitoringThresholdExceeded) {
				                   buildEngineWrapper.EngineStatus = client.wrappers.BuildEngineStatusType.WARNING;
				               } else if (record.InProgressBuilds != null && record.InProgressBuilds.Length > 0) {
				                   buildEngineWrapper.EngineStatus = client.wrappers.BuildEngineStatusType.BUSY;
				               }
				               wrappers.Add(buildEngineWrapper);
				           }
				        }
			        }
				}
			}
			return wrappers;
        }

		/**
		 * Initially returning the reduced profile. 
		 */		
		public List<client.wrappers.BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, String uuId, bool isDefintion)  {
			// The flag decides whether uuId is sent as the definition uuid or as the engine uuid.
			// Both paths pass a null result-uuid filter and the "REDUCED" profile to
			// GetBuildResults.
			if (isDefintion) {
				return GetBuildResultsRecordeForDefinition(repository, uuId,"REDUCED");
			} else {
				return GetBuildResultsRecordsForEngine(repository, uuId,"REDUCED");
			}
		}
		/**
		 * Initially returning the reduced profile. 
		 */		
		public List<client.wrappers.BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, String uuId, String[] resultuuids)  {
			// Treats uuId as a definition uuid. Only the given result uuids are asked for.
			return GetBuildResultsWithReducedProfile(repository,uuId,resultuuids, true);
		}
		/**
		 * Initially returning the reduced profile. 
		 */		
		public List<client.wrappers.BuildResultWrapper> GetBuildResultsWithReducedProfile(ITeamRepository repository, String uuId, String[] resultuuids, bool isDefintion)  {
            // A null or empty uuid array returns null without calling the service, so an empty
            // filter never turns into an unfiltered query.
            if (resultuuids!=null && resultuuids.Length>0) {
                   return GetBuildResults(repository,uuId, resultuuids,"REDUCED", isDefintion);
            }
            return null;
		}
		
		/**
		 * returns a list of BuildResults.
		  */
        public List<client.wrappers.BuildResultWrapper> GetBuildResultItemIds(ITeamRepository repository, String definitionUUID, bool isDefintion) {
            // Unlike the methods above, these paths call getresults and keep only each result's
            // ItemId. The returned wrappers hold the repository URI and ItemId, and their other
            // fields are left unset.
            if (isDefintion) {
                   return GetBuildResultsForDefinition(repository, definitionUUID,"REDUCED");
            } else { 
                   return GetBuildResultsForEngine(repository, definitionUUID,"REDUCED");
            }
        }
		
		
		/// <summary>
		/// Returns null, not an empty list, when the response, its array, or the array's length is
		/// empty. Each result becomes a wrapper carrying only its ItemId.
		/// </summary>
		private static List<client.wrappers.BuildResultWrapper> GetBuildResultsForDefinition(ITeamRepository repository, String definitionUUID, String profileType) {
		   List<client.wrappers.BuildResultWrapper> wrappers = null;
            
		   IBuildSystemRestService service = GetBuildService(repository);
           
		   BuildResultsParms parms = new BuildResultsParms {definitionUUID= definitionUUID, profile = profileType};
           
            BuildResultArray queueDTOs =  service.getresults(parms);            
            if (queueDTOs != null) {
                if (queueDTOs.BuildResults != null) {
                    if (queueDTOs.BuildResults.Length > 0) {
                        wrappers = new List<client.wrappers.BuildResultWrapper>(queueDTOs.BuildResults.Length);
                        foreach (BuildResult resultHandle in queueDTOs.BuildResults) {
							client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
                        	bldResultWrapper.ItemId = resultHandle.ItemId;
							wrappers.Add(bldResultWrapper);

                        }
                    }
                }
            }
            return wrappers;
        }
		/// <summary>
		/// Identical to GetBuildResultsForDefinition, except that the uuid fills engineUUID instead
		/// of definitionUUID.
		/// </summary>
		private static List<client.wrappers.BuildResultWrapper> GetBuildResultsForEngine(ITeamRepository repository, String engineUUID, String profileType) {
		   List<client.wrappers.BuildResultWrapper> wrappers = null;
            
		   IBuildSystemRestService service = GetBuildService(repository);
           
           BuildResultsParms parms = new BuildResultsParms {engineUUID= engineUUID, profile = profileType};
            BuildResultArray queueDTOs =  service.getresults(parms);
            if (queueDTOs != null) {
                if (queueDTOs.BuildResults != null) {
                    if (queueDTOs.BuildResults.Length > 0) {
                        wrappers = new List<client.wrappers.BuildResultWrapper>(queueDTOs.BuildResults.Length);
                        foreach (BuildResult resultHandle in queueDTOs.BuildResults) {
							client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
                        	bldResultWrapper.ItemId = resultHandle.ItemId;
							wrappers.Add(bldResultWrapper);

                        }
                    }
                }
            }
            return wrappers;
        }
		
		/**
		 * Initially returning the reduced profile. 
		 */		
		private static List<client.wrappers.BuildResultWrapper> GetBuildResultsRecordeForDefinition(ITeamRepository repository, String definitionUUID, String profileType) {
		  // Passing null for the result uuids leaves the uuid filter unset in the request. The
		  // four-argument overload then treats the uuid as a definition uuid.
		  return GetBuildResults(repository, definitionUUID, null, profileType);
		}
		/**
		 * Initially returning the reduced profile. 
		 */		
		private static List<client.wrappers.BuildResultWrapper> GetBuildResultsRecordsForEngine(ITeamRepository repository, String engineUUID, String profileType) {
		  // Engine form: same null filter, with the definition flag false so the uuid goes into
		  // engineUUID.
		  return GetBuildResults(repository, engineUUID, null, profileType, false);
		}

		/**
		 * Initially returning the reduced profile. 
		 */		
		public static List<client.wrappers.BuildResultWrapper> GetBuildResults(ITeamRepository repository, String definitionUUID, String[] resultuuids, String profileType) {
		  return GetBuildResults(repository, definitionUUID,resultuuids, profileType, true);
		}


        /// <summary>
        /// The core result-record query. Exactly one of definitionUUID or engineUUID is set, the
        /// optional result uuid filter and the profile are added, and each returned record is
        /// expanded through FillResultWrapper. Returns null when no records come back.
        /// </summary>
        public static List<client.wrappers.BuildResultWrapper> GetBuildResults(ITeamRepository repository, String uuId, String[] resultuuids, String profileType, bool isDefitinion) {
		   List<client.wrappers.BuildResultWrapper> wrappers = null;
		   BuildResultsRecordsParms parms = new BuildResultsRecordsParms();
		   if (isDefitinion) {
		       parms.definitionUUID = uuId;
		   } else { 
		       parms.engineUUID = uuId;
		   }
		   parms.uuid = resultuuids;
		   parms.profile = profileType;
		   BuildResultRecordDTOArray resultRecords = GetBuildService(repository).getresultrecords(parms);
            if (resultRecords != null) {
                if (resultRecords.ResultRecords != null) {
                    if (resultRecords.ResultRecords.Length > 0) {
                        wrappers = new List<client.wrappers.BuildResultWrapper>(resultRecords.ResultRecords.Length);
                        foreach (BuildResultRecordDTO record in resultRecords.ResultRecords) {
							client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
							wrappers.Add(FillResultWrapper(bldResultWrapper,record));
                        }
                    }
                }
            }
            return wrappers;
        }

		/// <summary>
		/// Wraps presentation contribution DTOs. The type id comes from each DTO's inner
		/// Contribution and ContentURI is copied from the DTO itself. Null entries are skipped, and
		/// a null array gives an empty list rather than null.
		/// </summary>
		public static List<client.wrappers.BuildResultContributionWrapper> GetBuildResultContributions(ITeamRepository repository, BuildResultContributionDTO[] contributions) {
			List<client.wrappers.BuildResultContributionWrapper> buildResultContributions = new List<client.wrappers.BuildResultContributionWrapper>();
			if (contributions != null) {
				foreach (BuildResultContributionDTO contributionWrapper in contributions) {
					if (contributionWrapper != null) {
		            	client.wrappers.BuildResultContributionWrapper buildResultContributionWrapper = CreateBuildResultContributionWrapper(repository.ConnectionInfo.RepositoryURI, contributionWrapper.Contribution.ExtendedContributionTypeId, contributionWrapper.Contribution);
		            	buildResultContributionWrapper.ContentURI = contributionWrapper.ContentUri;
						buildResultContributions.Add(buildResultContributionWrapper);
					}
				}
			}
			return buildResultContributions;
		}
		


		
	
        /// <summary>
        /// Keeps the wrappers whose type id equals contributionTypeId, in input order. Ten units
        /// are reported per item whether it matches or not, so the first ten items use up the 100
        /// units. A null input gives an empty list.
        /// </summary>
        public List<client.wrappers.BuildResultContributionWrapper> FilterBuildResultContributions(System.Collections.Generic.IEnumerable<client.wrappers.BuildResultContributionWrapper> br_contribWrappersFrom, String contributionTypeId, IProgressMonitor monitor) { 
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, "Filtering contributions...", 100);
                List<client.wrappers.BuildResultContributionWrapper> br_contribWrappersTo = new List<client.wrappers.BuildResultContributionWrapper>();
                if (br_contribWrappersFrom != null) {
                   foreach (client.wrappers.BuildResultContributionWrapper contribution in br_contribWrappersFrom) {
                          // In C#, == on two strings compares their values. Null entries are
                          // skipped without counting as matches.
                          if (contribution != null && contribution.ContributionTypeId == contributionTypeId) {
                                br_contribWrappersTo.Add(contribution);
                          }
				          monitor.Worked(10);
                    }         
                }          
                return br_contribWrappersTo;   
			} finally {
				monitor.Done();
			}
		} 

			/**
		 * Returns null if the contributionTypeID is not found. 
		 */ 
		public client.wrappers.BuildResultContributionWrapper  GetBuildContribution(ITeamRepository repository, String contributionItemId, String contributionTypeID) {
		  // The id names a contributions container, not a single contribution. The container is
		  // fetched and the first contribution whose extended type id equals contributionTypeID is
		  // wrapped. The method returns null when the container or a matching contribution is
		  // missing.
		  IBuildSystemUrlService service = GetBuildURLService(repository);
          BuildResultContributionParms parms = new BuildResultContributionParms();
          parms.contributionsID = contributionItemId;
          BuildResultContributions contributions = service.getBuildResultContributions(parms);
	      client.wrappers.BuildResultContributionWrapper buildResultContributionWrappers = null;
		      if (contributions != null) {
		          BuildResultContribution contribution = GetBuildResultContribution(contributions.Contributions, contributionTypeID);
		          if (contribution != null) {
		              buildResultContributionWrappers = CreateBuildResultContributionWrapper(repository.ConnectionInfo.RepositoryURI, contributionTypeID, contribution );
		          }
		      }
	      return buildResultContributionWrappers;
		}
		/// <summary>
		/// Turns missing parts into defaults. A missing ExtendedContribution gives a null item id,
		/// missing ExtendedContributionData gives a null content id and length 0, and a null
		/// component name becomes String.Empty. The type id is the one passed in and is not read
		/// from the contribution.
		/// </summary>
		private static client.wrappers.BuildResultContributionWrapper CreateBuildResultContributionWrapper(String RepositoryURI, String contributionTypeID, BuildResultContribution contribution) { 
		    client.wrappers.BuildResultContributionWrapper  wrapper;
  	          wrapper = new client.wrappers.BuildResultContributionWrapper(RepositoryURI, 
      		                                                                      contributionTypeID, 
      		                                                                      (contribution.ExtendedContribution!=null) ? contribution.ExtendedContribution.ItemId: null, 
      		                                                                      (contribution.ExtendedContributionData!=null) ? contribution.ExtendedContributionData.ContentId: null, 
      		                                                                      (contribution.ExtendedContributionData!=null) ? contribution.ExtendedContributionData.ContentLength : 0, 
      		                                                                      contribution.Label, 
      		                                                                      (contribution.ComponentName!=null) ? contribution.ComponentName : String.Empty, 
      		                                                                      contribution.TimeTaken, 
      		                                                                      contribution.ExtendedContributionProperties);
	        return wrapper; 
		}
		
	   /**
		 * Takes a list of build result contributions to return the snapshot wrapper. 
		 */
		public client.wrappers.BuildSnapshotWrapper GetBuildSnapshotWrapper(ITeamRepository repository, System.Collections.Generic.IEnumerable<client.wrappers.BuildResultContributionWrapper> contributions, IProgressMonitor monitor)  {
			// Builds the snapshot wrapper from wrappers already loaded, without any service call.
			// Eighty units go to finding snapshot contributions, and only the first match is used.
			// Ten more go to finding the build workspace contribution, whose item id becomes the
			// owning workspace. With no snapshot the method returns null and the workspace is not
			// looked up.
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, "Fetching build snapshot...", 100);
				client.wrappers.BuildSnapshotWrapper snapshotWrapper = null;
				List<client.wrappers.BuildResultContributionWrapper> wrappers = FilterBuildResultContributions(contributions, BuildResultContributionType.SNAPSHOT, new SubProgressMonitor(monitor, 80));
				if (wrappers != null && wrappers.Count >= 1 && wrappers[0] != null) {
					snapshotWrapper = new client.wrappers.BuildSnapshotWrapper(repository.ConnectionInfo.RepositoryURI, BuildResultContributionType.SNAPSHOT, 
		                                                               wrappers[0].ItemId, wrappers[0].ContentId, 
		                                                               wrappers[0].ContentLength, wrappers[0].Label, wrappers[0].TimeTaken);
					wrappers = FilterBuildResultContributions(contributions, BuildResultContributionType.BUILD_WORKSPACE, new SubProgressMonitor(monitor, 10));
					if (wrappers != null && wrappers.Count >= 1 && wrappers[0] != null) {
						snapshotWrapper.OwningWorkspaceItemId = wrappers[0].ItemId;
		           }
					monitor.Worked(10);
		        } 
		        return snapshotWrapper;
			} finally {
				monitor.Done();
			}		    
		}
	  
        /// <summary>
        /// Service-based counterpart of the method above: itemId names the contributions container
        /// to fetch. Missing extended data gives a null item id or content id and a length of 0 in
        /// the snapshot wrapper.
        /// </summary>
        public client.wrappers.BuildSnapshotWrapper GetBuildSnapshotWrapper(ITeamRepository repository, String itemId)  {
            IBuildSystemUrlService urlservice = GetBuildURLService(repository);
            BuildResultContributionParms parms = new BuildResultContributionParms();
            parms.contributionsID = itemId;
            BuildResultContributions contributions = urlservice.getBuildResultContributions(parms);
            client.wrappers.BuildSnapshotWrapper snapshotWrapper = null;
            if (contributions != null) {
                BuildResultContribution contributionSnapshot = GetBuildResultContribution( contributions.Contributions, BuildResultContributionType.SNAPSHOT);
                if (contributionSnapshot != null) {
                      snapshotWrapper = new client.wrappers.BuildSnapshotWrapper(repository.ConnectionInfo.RepositoryURI, BuildResultContributionType.SNAPSHOT, 
                                                                     (contributionSnapshot.ExtendedContribution!=null) ? contributionSnapshot.ExtendedContribution.ItemId : null, 
                                                                     (contributionSnapshot.ExtendedContributionData!=null) ? contributionSnapshot.ExtendedContributionData.ContentId : null, 
                                                                     (contributionSnapshot.ExtendedContributionData!=null) ? contributionSnapshot.ExtendedContributionData.ContentLength : 0, 
                                                                     contributionSnapshot.Label, 
                                                                     contributionSnapshot.TimeTaken);
                }
                // The workspace contribution is looked up even when no snapshot was found, but its
                // item id is stored only when a snapshot wrapper exists. Without a snapshot the
                // method returns null.
                BuildResultContribution contribution = GetBuildResultContribution( contributions.Contributions, BuildResultContributionType.BUILD_WORKSPACE);
                if (contribution != null) {
                    if (contribution.ExtendedContribution != null) {
                        if (snapshotWrapper != null) {
                              snapshotWrapper.OwningWorkspaceItemId = contribution.ExtendedContribution.ItemId;
                        }
                    }
                }                
            }
            return snapshotWrapper;
        }
        
		/// <summary>
		/// Loads a result's presentation with 85 units and fills a new wrapper from it with the
		/// remaining 15. FillResultWrapper may make another service call there for the full
		/// contribution list.
		/// </summary>
		public client.wrappers.BuildResultWrapper GetBuildResultWrapper(ITeamRepository repository, String itemId, IProgressMonitor monitor) {
        	try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
          		// A null repository returns null right after BeginWork. The finally block still
          		// calls Done on the monitor.
          		if (repository == null) { return null; }
	            // DefaultInstance is the only instance there is, so this call goes to the same
	            // object.
	            BuildResultPresentationDTO dto = DefaultInstance.GetResultPresentation(repository, itemId, new SubProgressMonitor(monitor, 85));
				client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
				FillResultWrapper(repository, bldResultWrapper, dto, new SubProgressMonitor(monitor, 15));
				return bldResultWrapper;
			} finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Returns the item id of the first build workspace contribution in the container. It is
		/// null when the container, that contribution, or its extended contribution is missing.
		/// </summary>
		public String GetBuildWorkspace(ITeamRepository repository, String itemId)  {
            String workspaceUUiD = null;
			IBuildSystemUrlService urlservice = GetBuildURLService(repository);
            BuildResultContributionParms parms = new BuildResultContributionParms();
            parms.contributionsID = itemId;
            BuildResultContributions contributions = urlservice.getBuildResultContributions(parms);
		      if (contributions != null) {
		          BuildResultContribution contribution = GetBuildResultContribution( contributions.Contributions, BuildResultContributionType.BUILD_WORKSPACE);
		          if (contribution != null) {
		              if (contribution.ExtendedContribution != null) {
		                  workspaceUUiD = contribution.ExtendedContribution.ItemId; 
		              }
		          }
		       }   		
		       return workspaceUUiD;
		}
		
		/// <summary>
		/// Fetches the snapshot as a BaselineSet by its item id and returns it unchanged.
		/// </summary>
		public BaselineSet GetBuildSnapshot(ITeamRepository repository, String snapshotItemID) { 
			IBuildSystemUrlService service = GetBuildURLService(repository);
            BuildSnapshotParms parms = new BuildSnapshotParms();
            parms.snapshotItemID = snapshotItemID;
		    BaselineSet snapshot =  service.getBuildSnapshot(parms);
			return snapshot;
		}

		/**
		 * Submits a build request. 
		 * This populates the object containing properties that are sent to the service.
		 */ 
	    public void PostBuildRequest( ITeamRepository repository, String buildDefinitionId, Boolean personalBuild, List<client.wrappers.BuildPropertyData> newModifiedProperties, List<client.wrappers.BuildPropertyData> removedProperties) {
		    // Submits a request for the definition in one post. The properties to add or change
		    // and the ones to remove are converted by GetBuildRequestParms.
		    IBuildSystemRestService service = GetBuildService(repository);
            service.postrequests(GetBuildRequestParms(buildDefinitionId, personalBuild, newModifiedProperties, removedProperties));
		}
        
        /// <summary>
        /// Every request built here sets allowDuplicateRequests to true. Both property lists are
        /// read through Count in GetProperties, so callers pass empty lists rather than null when
        /// there is nothing to send.
        /// </summary>
        private static BuildRequestParms GetBuildRequestParms(String definitionID, Boolean personalBuild,List<client.wrappers.BuildPropertyData> newModifiedProperties, List<client.wrappers.BuildPropertyData> removedProperties) { 
            BuildRequestParms parms = new BuildRequestParms();
            parms.requestData = new BuildRequestData {
                definition= definitionID,
                allowDuplicateRequests = true,
                personalBuild = personalBuild,
                newOrModifiedProperties = GetProperties(newModifiedProperties), 
                deletedProperties =GetProperties(removedProperties) 
            };
            return parms;
        }

		/*****************************************
		 * methods to get build result data.  
		 */
		
		public List<client.wrappers.BuildPropertyData> getBuildPropertiesFromDefinition(ITeamRepository repository, String buildDefUUID) { 
              // Copies the definition's properties into wrappers in their stored order. Properties
              // is iterated directly, while the result-based variant below checks it for null
              // first.
              BuildDefinition buildDefinition = DefaultInstance.GetBuildDefinition(repository, buildDefUUID);
              BuildProperty[] buildProperties = buildDefinition.Properties; 		
			  List<client.wrappers.BuildPropertyData> wrappers = new List<client.wrappers.BuildPropertyData>();
			  foreach (BuildProperty buildPropertyDTO in buildProperties) {
					client.wrappers.BuildPropertyData buildPropertyWrapper = new client.wrappers.BuildPropertyData(buildPropertyDTO.Name, buildPropertyDTO.Value, buildPropertyDTO.Description, buildPropertyDTO.Hidden , buildPropertyDTO.Kind, buildPropertyDTO.GenericEditAllowed, buildPropertyDTO.Required);
					wrappers.Add(buildPropertyWrapper);
			  }
			  return wrappers;			
		}
		


        /// <summary>
        /// Eighty units go to loading the presentation, which is then read through its
        /// BuildResultRecordDTO view to collect the properties.
        /// </summary>
        public List<client.wrappers.BuildPropertyData> GetBuildPropertiesFromResult(ITeamRepository repository, String buildResultUUID, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
	            BuildResultPresentationDTO dto = DefaultInstance.GetResultPresentation(repository, buildResultUUID, new SubProgressMonitor(monitor, 80));
	            return GetBuildPropertiesFromResult((BuildResultRecordDTO) dto);
		     } finally {
				monitor.Done();
			}
        }
         
        /// <summary>
        /// Concatenates the definition-instance properties of every build request in the record.
        /// Duplicates are kept, so two requests with three properties each give six wrappers. Null
        /// requests, and requests with no definition instance or no properties, are skipped.
        /// </summary>
        public static List<client.wrappers.BuildPropertyData> GetBuildPropertiesFromResult(BuildResultRecordDTO resultDTO)  {
			List<client.wrappers.BuildPropertyData> wrappers = new List<client.wrappers.BuildPropertyData>();
			if (resultDTO.BuildRequests == null) { return wrappers ; }
			foreach (BuildRequest buildRequestDTO in resultDTO.BuildRequests) {
				if (buildRequestDTO != null) { 
				  if (buildRequestDTO.BuildDefinitionInstance == null) { continue ; }
				  BuildProperty[] buildProperties = buildRequestDTO.BuildDefinitionInstance.Properties; 
				  if (buildProperties == null) { continue; }
				  foreach (BuildProperty buildPropertyDTO in buildProperties) {
					client.wrappers.BuildPropertyData buildPropertyWrapper = new client.wrappers.BuildPropertyData(buildPropertyDTO.Name, buildPropertyDTO.Value, buildPropertyDTO.Description, buildPropertyDTO.Hidden , buildPropertyDTO.Kind, buildPropertyDTO.GenericEditAllowed, buildPropertyDTO.Required);
					wrappers.Add(buildPropertyWrapper);
				  }
				}
			}
			return wrappers;
		}
		
		
		
		
		/// <summary>
		/// Produces one request entry per wrapper in the same order. The value sent is the
		/// wrapper's InternalValue, together with its description, kind and the required, hidden
		/// and generic-edit flags.
		/// </summary>
		private static BuildReqPropertyData[] GetProperties(List<client.wrappers.BuildPropertyData> properties)  {
			BuildReqPropertyData[] buildReqPropertyDatas = new BuildReqPropertyData[properties.Count];
			for (int i = 0; i < properties.Count; i++) {
				buildReqPropertyDatas[i] = new BuildReqPropertyData { name= properties[i].Name, value= properties[i].InternalValue, description=properties[i].Description, genericEditAllowed= properties[i].GenericEditAllowed, kind=properties[i].Kind, required= properties[i].Required, hidden = properties[i].Hidden };
			}
			return buildReqPropertyDatas;
		}
		
				/**
		 * Fetches the current queue. 
		 */
		public List<client.wrappers.BuildResultWrapper> GetBuildQueue(ITeamRepository repository, String projectAreaUUID) {
			// Returns null when the project area's queue is empty. Otherwise every reduced record
			// is expanded through FillResultWrapper.
			List<client.wrappers.BuildResultWrapper> wrappers = null;
			IBuildSystemRestService service = GetBuildService(repository);
			BuildQueueParm parms = new BuildQueueParm() {projectAreaUUID = projectAreaUUID, profile = "REDUCED" };
			BuildResultRecordDTOArray queueDTOs = service.getqueue(parms); 
			if (queueDTOs != null) {
				if (queueDTOs.ResultRecords != null) {
				    if (queueDTOs.ResultRecords.Length > 0) {
				        wrappers = new List<client.wrappers.BuildResultWrapper>(queueDTOs.ResultRecords.Length);
					    foreach (BuildResultRecordDTO record in queueDTOs.ResultRecords) {
						    client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
							wrappers.Add(FillResultWrapper(bldResultWrapper,record));
				        }
				    }
		        }
		    }
		    return wrappers;
		}

		/**
		 * Fetches the current activity. 
		 */
		public List<client.wrappers.BuildResultWrapper> GetBuildActivity(ITeamRepository repository, String buildEngineUUID) {
			// Uses the same getqueue call as GetBuildQueue, but with an engine-scoped
			// BuildActivityParm, so only that engine's records come back. Returns null when there
			// are none.
			List<client.wrappers.BuildResultWrapper> wrappers = null;
			IBuildSystemRestService service = GetBuildService(repository);
			BuildActivityParm parms = new BuildActivityParm() {engineUUID = buildEngineUUID, profile = "REDUCED" };
			BuildResultRecordDTOArray recordArray = service.getqueue(parms); 
 			if (recordArray != null) {
				if (recordArray.ResultRecords != null) {
				    if (recordArray.ResultRecords.Length > 0) {
				        wrappers = new List<client.wrappers.BuildResultWrapper>(recordArray.ResultRecords.Length);
					    foreach (BuildResultRecordDTO record in recordArray.ResultRecords) {
						    client.wrappers.BuildResultWrapper bldResultWrapper = new client.wrappers.BuildResultWrapper(repository.ConnectionInfo.RepositoryURI);
							wrappers.Add(FillResultWrapper(bldResultWrapper,record));
				        }
				    }
		        }
		    }
		    return wrappers;
		}
		
		
		/// <summary>
		/// Returns the presentation DTO unchanged. The monitor is only begun and finished; no work
		/// units are reported in between.
		/// </summary>
		public BuildResultPresentationDTO GetResultPresentation(ITeamRepository repository, String resultUUID, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
			    IBuildSystemUrlService service = GetBuildURLService(repository);
                BuildResultPresentationParms parms = new BuildResultPresentationParms();
                parms.buildResultUUID = resultUUID;
                return service.getBuildResultPresentation(parms);
			} finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Fetches the full definition item by uuid through the URL service and returns it
		/// unchanged.
		/// </summary>
		public BuildDefinition GetBuildDefinition(ITeamRepository repository, String definitionUUID) { 
			IBuildSystemUrlService service = GetBuildURLService(repository);
            BuildDefintionParms parms = new BuildDefintionParms();
            parms.defintionUUID = definitionUUID;
			return service.getDefiniton(parms);
		}

		/////////////////
		// getWorkItems
		////
		
        public List<String> GetWorkItemsIncludedInBuild(ITeamRepository repository, String resultUUID, IProgressMonitor monitor) {
			// Returns the values of properties whose name equals the Url constant, taken from
			// contributions of the included-work-items type. Ninety-five units go to loading the
			// presentation. A missing presentation or contribution list gives an empty list.
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

				List<String> workItemIds = new List<String>(1);
	            BuildResultPresentationDTO buildResultPresentation = GetResultPresentation(repository, resultUUID, new SubProgressMonitor(monitor, 95));
				if (buildResultPresentation != null) {
					if (buildResultPresentation.Contributions != null) {
						workItemIds.AddRange(GetBuildResultContribution(buildResultPresentation.Contributions, BuildResultContributionType.IncludedWorkitems, BuildResultContributionType.Url));
					}
				}
				return workItemIds;
			} finally {
				monitor.Done();
			}
		}   
               
        /// <summary>
        /// Same as GetWorkItemsIncludedInBuild, but it reads contributions of the
        /// reported-work-items type and gives 90 units to the fetch.
        /// </summary>
        public List<String> GetWorkItemsReportedInBuild(ITeamRepository repository , String resultUUID, IProgressMonitor monitor)  {
        	try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
	            List<String> wiIDs = new List<String>(1);
	            BuildResultPresentationDTO buildResultPresentation = GetResultPresentation(repository, resultUUID, new SubProgressMonitor(monitor, 90));
				if (buildResultPresentation != null) {
					if (buildResultPresentation.Contributions != null) {
						wiIDs.AddRange(GetBuildResultContribution(buildResultPresentation.Contributions, BuildResultContributionType.ReportedWorkitems, BuildResultContributionType.Url));
					}
	            }
	            return wiIDs;
			} finally {
				monitor.Done();
			}        
        }
		
        /// <summary>
        /// Decodes the content as UTF-8 and splits it on '\n' only. For example, "a\r\nb\n" gives
        /// "a\r", "b" and a final empty string. Null or zero-length content returns null rather
        /// than an empty array.
        /// </summary>
        public String[] GetContent(ITeamRepository repository, String contentItemId) {
		    byte[] byteArr = GetContentService(repository).getcontent(contentItemId);
		    String test = null;
            if (byteArr != null && byteArr.Length > 0) {
                test = Encoding.UTF8.GetString(byteArr);
            }
            if (!String.IsNullOrEmpty(test)) {
                return test.Split('\n');
            }
		      return null;
        }
        
        /// <summary>
        /// Streams the content through the download proxy. The monitor and the byte reporter are
        /// passed through unchanged.
        /// </summary>
        public void GetContent(ITeamRepository repository , String contentId, IProgressMonitor monitor, IBytesReporter reporter) { 
            GetBuildContentService(repository).getcontent(contentId,monitor,reporter);
        }
         
		/// <summary>
		/// Same download and decoding as GetContent, but the text is returned whole, and missing
		/// content gives String.Empty instead of null.
		/// </summary>
		public String GetContentString(ITeamRepository repository, String contentItemId) {
		    byte[] byteArr = GetContentService(repository).getcontent(contentItemId);
            String test = String.Empty;
            if(byteArr != null && byteArr.Length > 0) {
		        test = Encoding.UTF8.GetString(byteArr);
            }
            return test;
		}

		
		/// <summary>
		/// Copies a result record into the wrapper and returns the same wrapper, so calls can be
		/// chained into Add. Result fields are copied only when BuildResult is present, and
		/// definition and engine fields only when those parts are present.
		/// </summary>
		private static client.wrappers.BuildResultWrapper FillResultWrapper(client.wrappers.BuildResultWrapper bldResultWrapper, BuildResultRecordDTO resultRecord) {
			if (resultRecord.BuildResult != null) {
	            bldResultWrapper.BuildState = resultRecord.BuildResult.BuildState;
                bldResultWrapper.BuildStatus = resultRecord.BuildResult.BuildStatus;
                bldResultWrapper.Label = resultRecord.BuildResult.Label;
                bldResultWrapper.Tags = resultRecord.BuildResult.Tags;
				bldResultWrapper.StartTime = resultRecord.BuildResult.BuildStartTime;
				// The estimated completion comes from the record's BuildAverageData, read whenever
				// BuildResult is present.
				bldResultWrapper.EstimatedCompletion = resultRecord.BuildAverageData.AverageBuildTimeTaken;
				bldResultWrapper.Duration = resultRecord.BuildResult.BuildTimeTaken;
				bldResultWrapper.ItemId = resultRecord.BuildResult.ItemId;
				bldResultWrapper.PersonalBuild = resultRecord.BuildResult.PersonalBuild;
	            if (resultRecord.BuildResult.BuildResultContributions != null) {
					bldResultWrapper.BuildResultContributionsItemId =resultRecord.BuildResult.BuildResultContributions.ItemId;
				}
	            if (resultRecord.BuildResult.BuildActivities != null) {
	                bldResultWrapper.BuildActivityId = resultRecord.BuildResult.BuildActivities.ItemId;
				}
			}
			if (resultRecord.BuildDefinition != null) {
                    bldResultWrapper.BuildDefinitonItemId = resultRecord.BuildDefinition.ItemId;
                    bldResultWrapper.BuildDefinitonId = resultRecord.BuildDefinition.Id;
				    // The owning project area comes from the definition's context. The engine's
				    // context below fills it only when the definition gave none.
				    bldResultWrapper.OwningProjectAreaUUID = resultRecord.BuildDefinition.ContextId;
			}
			if (resultRecord.BuildEngine != null) {
				bldResultWrapper.BuildEngineItemId = resultRecord.BuildEngine.ItemId;
				bldResultWrapper.BuildEngineId = resultRecord.BuildEngine.Id;
				if (String.IsNullOrEmpty(bldResultWrapper.OwningProjectAreaUUID)) {
					bldResultWrapper.OwningProjectAreaUUID = resultRecord.BuildEngine.ContextId;
				}
			} 
			bldResultWrapper.IsScheduledBuild = resultRecord.ScheduledBuild;
			if (resultRecord.Requestor != null) {
                bldResultWrapper.Requestor = resultRecord.Requestor.Name;
            } 
                // Negative progress values are clamped to zero, so -1 becomes 0 while 40 stays 40.
                bldResultWrapper.PercentComplete = Math.Max(resultRecord.PercentComplete, 0);
			if (resultRecord.CurrentBuildActivities != null) {
				// The current activity label is whichever current activity started last, worked
				// out by GetCurrentActivity.
				bldResultWrapper.CurrentActivity = GetCurrentActivity(resultRecord.CurrentBuildActivities);
			}
			if (resultRecord.BuildResult != null) {
				bldResultWrapper.DeleteAllowed = resultRecord.BuildResult.DeleteAllowed;  
			}
			
			// History is set from the record's build count. Request properties are then rebuilt
			// from the record on every fill.
			bldResultWrapper.History = resultRecord.BuildCount;
            bldResultWrapper.BuildResultProperties = GetBuildPropertiesFromResult(resultRecord) ;
			return bldResultWrapper;
		}
		
		/// <summary>
		/// Fills the common fields from the record view first (20 units), then stores the
		/// presentation's own contributions. When the result names a contributions container, the
		/// full contribution list is fetched and wrapped separately.
		/// </summary>
		private static client.wrappers.BuildResultWrapper FillResultWrapper(ITeamRepository repository, client.wrappers.BuildResultWrapper bldResultWrapper, BuildResultPresentationDTO resultRecord, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				FillResultWrapper(bldResultWrapper, (BuildResultRecordDTO) resultRecord);
				monitor.Worked(20);
				// Always replaced, and an empty list when the presentation has no contributions,
				// because GetBuildResultContributions never returns null.
				bldResultWrapper.PresentationBuildResultContributionWrappers = GetBuildResultContributions(repository, resultRecord.Contributions);
				if (resultRecord.BuildResult != null) {
					if (resultRecord.BuildResult.BuildResultContributions != null) {
						if (resultRecord.BuildResult.BuildResultContributions.ItemId != null) {
							// The container is fetched only when its item id is non-empty.
							// Otherwise BuildResultContributionWrappers keeps whatever the wrapper
							// already held.
							if (!String.IsNullOrEmpty(resultRecord.BuildResult.BuildResultContributions.ItemId)) {
			                    IBuildSystemUrlService urlservice = GetBuildURLService(repository);
								BuildResultContributionParms parms = new BuildResultContributionParms();
					            parms.contributionsID = resultRecord.BuildResult.BuildResultContributions.ItemId;
					            BuildResultContributions contributions = urlservice.getBuildResultContributions(parms);
								// A new list replaces any earlier one before filling, so an empty
								// or null container leaves an empty list.
								bldResultWrapper.BuildResultContributionWrappers = new List<client.wrappers.BuildResultContributionWrapper>();
								if (contributions != null) {
									if (contributions.Contributions != null) {
										foreach (BuildResultContribution buildResultContributionDTO in contributions.Contributions) {
											if (buildResultContributionDTO != null) {
												client.wrappers.BuildResultContributionWrapper wrapper = CreateBuildResultContributionWrapper(repository.ConnectionInfo.RepositoryURI, buildResultContributionDTO.ExtendedContributionTypeId, buildResultContributionDTO);
												bldResultWrapper.BuildResultContributionWrappers.Add(wrapper);
												// Five units per wrapped contribution. After 16
												// contributions the 80 units left after the record
												// fill are used up.
												monitor.Worked(5);
											}
										}
									}
								}
							}
						}
					}
				}
				return bldResultWrapper;
			} finally {
				monitor.Done();
			}
		}
				
		/// <summary>
		/// Returns the label of the activity with the greatest StartTime; with equal start times
		/// the first one found wins. For start times 100, 250 and 200 the label of the 250 activity
		/// is returned. Null or empty input gives null.
		/// </summary>
		private static String GetCurrentActivity(System.Collections.Generic.IEnumerable<BuildActivity> activities) {
			long largest = -1L;
			String curActivity = null;
			if (activities != null) {
				foreach (BuildActivity act in activities) {
					if (largest < act.StartTime){
						largest = act.StartTime;
						curActivity = act.Label;
					}					
				}
			}
			return curActivity;
		}

		/// <summary>
		/// Returns the first contribution whose extended type id equals id. The method returns null
		/// when none match or the sequence is null, and the id is compared with Equals on the id
		/// passed in.
		/// </summary>
		private static BuildResultContribution GetBuildResultContribution(System.Collections.Generic.IEnumerable<BuildResultContribution> contributions, String id) { 
			if (contributions != null) {
				foreach (BuildResultContribution br in contributions) {
				    if (id.Equals(br.ExtendedContributionTypeId)) {
				          return br;
				        }
				    }
				}
			return null;
		}
		
		/// <summary>
		/// Collects the values of properties named propId from contributions whose extended type id
		/// equals id, in encounter order. Contributions without an inner Contribution or without
		/// properties are skipped, and the result is never null.
		/// </summary>
		private static List<String> GetBuildResultContribution(System.Collections.Generic.IEnumerable<BuildResultContributionDTO> contributions, String id, String propId) { 
			List<String> worItemIds = new List<String>(1);
			if (contributions != null) {
				foreach (BuildResultContributionDTO br in contributions) {
				    if (br.Contribution != null) {
				        if (br.Contribution.ExtendedContributionProperties != null) {
						    if (id.Equals(br.Contribution.ExtendedContributionTypeId)) {
						        foreach (ContributionProperty prop in br.Contribution.ExtendedContributionProperties) {
						          if (propId.Equals(prop.Name)) {
						              worItemIds.Add(prop.Value);
						          }
						        }
						    }
						}
				    }
				}
			}
			return worItemIds;
		}
		
		/// <summary>
		/// Wraps each activity DTO in service order, copying its id, label, start time, time taken,
		/// parent id and completion flag.
		/// </summary>
		public List<client.wrappers.BuildActivityWrapper> GetBuildResultActivityWrappers(ITeamRepository repository, String buildResultActivitiesUUID, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, "Fetching activity data", 100);
				IBuildResultContributionService service = GetBuildResultContributionService(repository);
				BuildActivityDTOArray activityDTOArray = service.getActivities(buildResultActivitiesUUID);
				List<client.wrappers.BuildActivityWrapper> activityWrappers = new List<client.wrappers.BuildActivityWrapper>();
				if (activityDTOArray != null) {
					if (activityDTOArray.Activities != null) {
						// Each activity reports 100 divided by the activity count, using integer
						// division. For 3 activities that is 33 each, 99 in total. The 5 only
						// stands when the array is empty, and then the loop does not run.
						int iterator = 5;
						 if (activityDTOArray.Activities.Length > 0) {
						     iterator = 100 / activityDTOArray.Activities.Length;
						 }
						foreach (BuildActivityDTO activityDTO in activityDTOArray.Activities) {
							client.wrappers.BuildActivityWrapper wrapper = new client.wrappers.BuildActivityWrapper(activityDTO.Id, activityDTO.Label, activityDTO.StartTime, activityDTO.TimeTaken, activityDTO.ParentId, activityDTO.Complete);
							activityWrappers.Add(wrapper);
							monitor.Worked(iterator);
						}
					}
				}
				return activityWrappers;
			} finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Builds one wrapper per test component that has a BuildResult. Each wrapper gets the ids
		/// and summed time of the suite contributions whose component name matches, plus the
		/// component's own test, error and failure counts. A null result id or null response gives
		/// an empty list.
		/// </summary>
		public List<client.wrappers.tests.JUnitTestComponentWrapper> GetBuildResultJUnitTestComponents(ITeamRepository repository, String buildResultItemId, List<client.wrappers.BuildResultContributionWrapper> wrappers, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
			    List<client.wrappers.tests.JUnitTestComponentWrapper> jUnitTestComponentWrappers = new List<client.wrappers.tests.JUnitTestComponentWrapper>();
			    if (buildResultItemId == null) { return jUnitTestComponentWrappers; }
			    IBuildResultContributionService service = GetBuildResultContributionService(repository);
			    BuildTestComponentDTOArray components = service.getComponents(buildResultItemId);
			    if (components == null) { return jUnitTestComponentWrappers; }
				foreach (JUnitComponentDTO component in components.Components) {
					if (component.BuildResult != null) {
						List<String> itemIds = new List<String>();
						long totalTime = 0;
						// Matching uses the raw component name. The contribution wrappers hold
						// String.Empty where the source had no component name, so they match a
						// component named with an empty string but not one with a null name.
						foreach (client.wrappers.BuildResultContributionWrapper contrib in wrappers) {
							if (contrib.ComponentName.Equals(component.Name)) {
								if (contrib.ContributionTypeId.Equals(BuildResultContributionType.Junittestsuite)) {
									itemIds.Add(contrib.ItemId);
									totalTime += contrib.TimeTaken;
								}
							}
						}
						// Five units per component with a build result, so 20 such components use
						// up the 100 units.
						monitor.Worked(5);
						// The display name becomes "no component" for a null or empty name. This
						// happens after matching, so it does not affect which contributions were
						// collected.
						String sComponentName = component.Name;
						if (sComponentName == null) {
						    sComponentName = "no component";
						} else if (sComponentName.Equals(String.Empty)) {
						    sComponentName = "no component";
						}
						client.wrappers.tests.JUnitTestComponentWrapper testComponentWrapper = new client.wrappers.tests.JUnitTestComponentWrapper(itemIds, sComponentName, component.TestCount, component.ErrorCount, component.FailureCount, totalTime);
						jUnitTestComponentWrappers.Add(testComponentWrapper);
					}
				}
				return jUnitTestComponentWrappers;
			} finally {
				monitor.Done();
			}
		}
		/// <summary>
		/// Fetches each suite contribution by id, one URL-service call per non-null id. Each suite
		/// found is wrapped with its class name, counts and the ids of its test classes. A null id
		/// list returns an empty list before the monitor is begun.
		/// </summary>
		public List<client.wrappers.tests.JUnitTestSuiteContributionWrapper> GetBuildResultJUnitTestSuiteContributions(ITeamRepository repository, List<String> junitTestContributionIds, IProgressMonitor monitor)  {
			try {
			    List<client.wrappers.tests.JUnitTestSuiteContributionWrapper> jUnitTestSuiteContributionWrapper = new List<client.wrappers.tests.JUnitTestSuiteContributionWrapper>();
			    if (junitTestContributionIds == null) { return jUnitTestSuiteContributionWrapper; }
			    // The work total is at least 100, and the id count when that is larger, so the
			    // step below never overruns the monitor. For example, 150 ids give a total of 150
			    // at 1 unit each.
			    int total = junitTestContributionIds.Count > 100 ?  junitTestContributionIds.Count : 100;
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, total);
			    int iterator = 1;
			    if (junitTestContributionIds.Count < 100) {
			            // Below 100 ids each one reports 100 divided by the count, using integer
			            // division, with a minimum of 1. For example, 30 ids give 3 units each, 90
			            // in total.
			            iterator = junitTestContributionIds.Count > 0 ? 100 / junitTestContributionIds.Count : 5;
			            if (iterator == 0) { iterator = 1; }
			    } else {
			           iterator = 1;
			    }
				foreach (String itemId in junitTestContributionIds) {
					if (itemId != null) {
						IBuildSystemUrlService urlService = GetBuildURLService(repository);
			            BuildResultJUnitContributionParams buildResultJUnitContributionParams = new BuildResultJUnitContributionParams();
			            buildResultJUnitContributionParams.JUnitContributionUUID = itemId;
					    JUnitTestSuiteContribution dto = urlService.getJUnitTestSuiteContribution(buildResultJUnitContributionParams);
				        // Progress is reported after each fetch, whether or not the service
				        // returned a suite.
				        monitor.Worked(iterator);
						if (dto != null) {
							List<String> testClassitemIds = new List<String>();
							if (dto.TestClasses != null) {
								foreach (IJUnitTestClassHandle classTestHandle in dto.TestClasses) {
									testClassitemIds.Add(classTestHandle.ItemId);
								}
							}
							// The two String.Empty arguments are passed as constants; this method
							// fills no text for those fields.
							client.wrappers.tests.JUnitTestSuiteContributionWrapper  wrapper = new client.wrappers.tests.JUnitTestSuiteContributionWrapper(itemId, dto.TestSuiteClassName, String.Empty, dto.TestCount, dto.FailureCount, dto.ErrorCount, String.Empty, testClassitemIds);
							jUnitTestSuiteContributionWrapper.Add(wrapper);
						}
					}
				}
				return jUnitTestSuiteContributionWrapper;
			} finally {
				monitor.Done();
			}
		}
		/// <summary>
		/// Fetches each test class by id and wraps it with its test cases in the order the service
		/// returns them. The result list is created before the try block and returned after it, so
		/// the finally block runs before the list is handed back.
		/// </summary>
		public List<client.wrappers.tests.JUnitTestClassWrapper> GetBuildResultJUnitTestClassWrappers(ITeamRepository repository, List<String> testClassItemIds, IProgressMonitor monitor)  {
			List<client.wrappers.tests.JUnitTestClassWrapper> jUnitTestClassWrappers = new List<client.wrappers.tests.JUnitTestClassWrapper>();
			try {
				// A null id list returns the empty list before BeginWork, so Done runs on the
				// monitor as the caller passed it.
				if (testClassItemIds == null) { return jUnitTestClassWrappers; }
			    int total = testClassItemIds.Count > 100 ?  testClassItemIds.Count : 100;
				monitor = ProgressMonitorUtil.BeginWork(monitor,String.Empty, total);
			    int iterator = 1;
			    if (testClassItemIds.Count < 100) {
			            iterator = testClassItemIds.Count > 0 ? 100 / testClassItemIds.Count : 5;
			            if (iterator == 0 ) { iterator = 1; }
			    } else {
			           iterator = 1;
			    }
				foreach (String itemId in testClassItemIds) {
					if (itemId != null) {
						IBuildSystemUrlService urlService = GetBuildURLService(repository);
			            BuildResultJUnitTestClassParams buildResultJUnitTestClassParams = new BuildResultJUnitTestClassParams();
			            buildResultJUnitTestClassParams.JUnitTestClassUUID = itemId;
            					 JUnitTestClass dto = urlService.getJUnitTestClass(buildResultJUnitTestClassParams);
						if (dto != null) {
							List<client.wrappers.tests.JUnitTestCaseWrapper> wrappers = new List<client.wrappers.tests.JUnitTestCaseWrapper>();
							if (dto.TestCases != null) {
								foreach (JUnitTestCase test in dto.TestCases) {
									// Both values are content ids of the stored failure and error
									// data, not the text itself. Each is String.Empty when that
									// data is absent.
									String detailsURL = test.FailureData != null ? test.FailureData.ContentId : String.Empty;
									String errorMessage = test.ErrorData != null ? test.ErrorData.ContentId: String.Empty;
									client.wrappers.tests.JUnitTestCaseWrapper testCaseWrapper = new client.wrappers.tests.JUnitTestCaseWrapper(test.Name, test.ClassName, test.Failure, test.Error, test.TimeTaken, test.Ordinal, detailsURL, errorMessage);
									wrappers.Add(testCaseWrapper);
								}
							}
							// The class item id is read through a cast to Item, as for the
							// definition ids in the status records.
							client.wrappers.tests.JUnitTestClassWrapper wrapper = new client.wrappers.tests.JUnitTestClassWrapper(((com.ibm.team.repository.Item) dto).ItemId, dto.ClassName, dto.TestCount, dto.FailureCount, dto.ErrorCount, dto.TimeTaken, dto.Ordinal, wrappers);
							jUnitTestClassWrappers.Add(wrapper);
				        	// Progress is counted only for classes that were actually returned, so
				        	// missing classes leave the monitor short of its total.
				        	monitor.Worked(iterator);
						}
					}
				}
			} finally {
				monitor.Done();
			}
			return jUnitTestClassWrappers;
		}
		

        /// <summary>
        /// Groups compile contributions by component name. Errors and warnings are summed per
        /// component and each contribution wrapper is kept under its component. Fifty units go to
        /// the fetch and fifty are spread over the contributions. Missing input or an empty
        /// response gives an empty list.
        /// </summary>
        public List<client.wrappers.compilation.CompileComponentWrapper> GetBuildResultCompileContributionWrappers(ITeamRepository repository, String buildResultContributionId, IProgressMonitor monitor)  {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, "Fetching compile contributions...", 100);
				List<client.wrappers.compilation.CompileComponentWrapper> wrappers = new List<client.wrappers.compilation.CompileComponentWrapper>();
				// Returning here happens inside the try block, so the finally block still calls
				// Done.
				if (repository == null || buildResultContributionId == null) { return wrappers; }
				System.Collections.Generic.Dictionary<String, client.wrappers.compilation.CompileComponentWrapper> hashWrappers = new System.Collections.Generic.Dictionary<String, client.wrappers.compilation.CompileComponentWrapper>();		
				    IBuildResultContributionService service = GetBuildResultContributionService(repository);
					BuildCompileContributionDTOArray buildCompileContributionDTOArray = service.getContributions(buildResultContributionId);
					monitor.Worked(50);
					if (buildCompileContributionDTOArray == null) { return wrappers; }
					CompileContributionDTO[] compileContributions = buildCompileContributionDTOArray.Contributions; 
					if (compileContributions == null) { return wrappers; }
					int iterator = 1;
					if (compileContributions.Length > 0) {
					    // Each contribution reports 50 divided by the count, using integer
					    // division. For 4 contributions that is 12 each; with more than 50
					    // contributions the step is 0 and the count stops advancing.
					    iterator = 50 / compileContributions.Length;
					}
					foreach (CompileContributionDTO compileContribution in compileContributions) {
						if (compileContribution != null) {
							client.wrappers.compilation.CompileComponentWrapper compileComponentWrapper = null;
							// Do not remove as the name MUST be unique for the hash.
							String sComponentName = String.Empty;
							// A null name and an empty name both become "no component", so such
							// contributions share one dictionary entry rather than splitting into
							// two.
							if (compileContribution.ComponentName == null) {
							    sComponentName = "no component";
							} else if (compileContribution.ComponentName.Equals(String.Empty)) {
							    sComponentName = "no component";
							} else {
							    sComponentName = compileContribution.ComponentName;
							}
							client.wrappers.compilation.CompileContributionWrapper compileContributionWrapper = new client.wrappers.compilation.CompileContributionWrapper(((com.ibm.team.repository.IItemHandle)compileContribution.CompileContribution).ItemId, compileContribution.Label, compileContribution.ErrorCount, compileContribution.WarningCount, compileContribution.HasErrorData, compileContribution.HasWarningData);
							// The first contribution of a component creates its wrapper with that
							// contribution's counts, and later ones add to it. For example,
							// contributions with 2 and 3 errors in one component give a component
							// error count of 5.
							if (hashWrappers.TryGetValue(sComponentName, out compileComponentWrapper)) {
								compileComponentWrapper.ErrorCount += compileContribution.ErrorCount;
								compileComponentWrapper.WarningCount += compileContribution.WarningCount;
								compileComponentWrapper.CompileContributionWrappers.Add(compileContributionWrapper);
							} else {
								List<client.wrappers.compilation.CompileContributionWrapper> updatedCompileContributionWrappers = new List<client.wrappers.compilation.CompileContributionWrapper>();
								updatedCompileContributionWrappers.Add(compileContributionWrapper);
								compileComponentWrapper = new client.wrappers.compilation.CompileComponentWrapper(updatedCompileContributionWrappers, sComponentName, compileContribution.ErrorCount, compileContribution.WarningCount);
								hashWrappers.Add(sComponentName, compileComponentWrapper);
							}
			    		 	monitor.Worked(iterator);
						}
					}
					// Components are returned in the dictionary's enumeration order; the code
					// applies no sorting.
					foreach (client.wrappers.compilation.CompileComponentWrapper componentWrapper in hashWrappers.Values) {
						wrappers.Add(componentWrapper);
					}
				return wrappers;
			} finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Loads the packages of every compile contribution and concatenates them in contribution
		/// order. Each contribution gets a 5-unit slice, so 20 contributions account for all 100
		/// units.
		/// </summary>
		public List<client.wrappers.compilation.CompilePackageWrapper> GetBuildResultCompilePackagesFromContributions(ITeamRepository repository, List<client.wrappers.compilation.CompileContributionWrapper> compileContributionWrappers, IProgressMonitor monitor) {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				List<client.wrappers.compilation.CompilePackageWrapper> wrappers = new List<client.wrappers.compilation.CompilePackageWrapper>();
				if (repository == null || compileContributionWrappers == null) { return wrappers; }
                foreach (client.wrappers.compilation.CompileContributionWrapper compileWrapper  in compileContributionWrappers) {
				      // Package ids come from CompilePackageItemIds, which holds ids only after
				      // UpdateCompileContributionWrappers has filled it.
				      List<client.wrappers.compilation.CompilePackageWrapper> packageList = GetBuildResultCompilePackages(repository, compileWrapper.CompilePackageItemIds, new SubProgressMonitor(monitor, 5));
					  wrappers.AddRange(packageList);
			    }     
				return wrappers;
			} finally {
				monitor.Done();
			}
		}


		/// <summary>
		/// Completes wrappers already built by GetBuildResultCompileContributionWrappers. For each
		/// one the full contribution is fetched, and its package ids, error text and warning text
		/// are written back through Update. Wrappers whose contribution cannot be fetched are left
		/// unchanged.
		/// </summary>
		public void UpdateCompileContributionWrappers(ITeamRepository repository, List<client.wrappers.compilation.CompileContributionWrapper> compileContributionWrappers, IProgressMonitor monitor) {
			try {
				if (compileContributionWrappers == null) { return;}
				// Each wrapper reports 100 divided by the count, using integer division, with a
				// minimum of 1. For example, 3 wrappers report 33 each and 200 wrappers report 1
				// each.
				int iterator = compileContributionWrappers.Count > 0 ? 100 / compileContributionWrappers.Count : 5;
				if (iterator == 0) { iterator = 1; }
				monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				foreach (client.wrappers.compilation.CompileContributionWrapper compileContributionWrapper  in compileContributionWrappers) {
					IBuildSystemUrlService urlService = GetBuildURLService(repository);
		            BuildResultCompileContributionParams  buildResultCompileContributionParams = new BuildResultCompileContributionParams();
		            buildResultCompileContributionParams.CompilationContributionUUID = compileContributionWrapper.ItemId;
					CompileContribution compileContribution = urlService.getCompileContribution(buildResultCompileContributionParams);
					monitor.Worked(iterator);
					if (compileContribution != null) {
                        List<String> packageItemIds = GetCompilePackageItemIds(compileContribution.CompilePackages);
						String errorString = String.Empty;
						String warningString = String.Empty;
						// Error text is downloaded only when the wrapper's flag says error data
						// exists and the contribution has an error content handle. Otherwise it
						// stays String.Empty; warnings follow the same rule below.
						if (compileContributionWrapper.HasErrorData) {
							if (compileContribution.Errors != null) {
								errorString = GetContentString(repository, compileContribution.Errors.ContentId);
							}
						}
						if (compileContributionWrapper.HasWarningData) {
							if (compileContribution.Warnings != null) {
								warningString = GetContentString(repository, compileContribution.Warnings.ContentId);
							}
						}
						// Update receives the package ids and both strings, with an empty string
						// where no text was fetched.
						compileContributionWrapper.Update(packageItemIds, errorString, warningString);
					}							
			    }
			} finally {
				monitor.Done();
			}
		}


		/// <summary>
		/// Fetches each package by id and wraps its counts, name and sources, with five units per
		/// package found. Sub-packages are not fetched here; only their ids are kept, so a caller
		/// can load them with another call to this method.
		/// </summary>
		public List<client.wrappers.compilation.CompilePackageWrapper> GetBuildResultCompilePackages(ITeamRepository repository, List<String> compilePackageIds, IProgressMonitor monitor) {
			try {
			   List<client.wrappers.compilation.CompilePackageWrapper> wrappers = new List<client.wrappers.compilation.CompilePackageWrapper>();
			   if (compilePackageIds == null) { return wrappers; }                     
               monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
				foreach (String compilePackageid in compilePackageIds) {
					if (compilePackageid != null) {
						IBuildSystemUrlService urlService = GetBuildURLService(repository);
			            BuildResultCompilePackageParams  buildResultCompilePackageParams = new BuildResultCompilePackageParams();
			            buildResultCompilePackageParams.CompilePackageUUID = compilePackageid;
					    CompilePackage dto = urlService.getCompilePackage(buildResultCompilePackageParams);
					    if (dto != null) { 
							// GetCompilePackageItemIds turns the sub-package handles into ids,
							// skipping null handles and null ids.
							client.wrappers.compilation.CompilePackageWrapper wrapper = new client.wrappers.compilation.CompilePackageWrapper(dto.ErrorCount , dto.WarningCount, dto.PackageName, dto.CompileSources, GetCompilePackageItemIds(dto.SubCompilePackages));
			             	wrappers.Add(wrapper);
					        monitor.Worked(5);
					     }
			    	  }
			    }
			 return wrappers;
			} finally {
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Turns handles into item ids, dropping null handles and handles without an id. A null
		/// array gives an empty list.
		/// </summary>
		private List<String> GetCompilePackageItemIds(ICompilePackageHandle[] handles) {
			List<String> ids = new List<String>();
			if (handles == null) { return ids; }
			foreach (ICompilePackageHandle handle in handles) {
				if (handle != null && handle.ItemId != null) {
				   ids.Add(handle.ItemId);
				}
			}
			return ids;
		}
		
	}

}
