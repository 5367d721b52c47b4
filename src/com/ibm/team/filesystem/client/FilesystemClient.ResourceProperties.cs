/*
 * Gives the client classes for working with a local sandbox: checks whether sync-status DTOs
 * describe folders, runs conflict-resolution and resource-property requests through the sandbox's
 * filesystem REST client, copies a remote file version into a read-only temp file, and builds
 * share requests for components. Most methods follow the same monitor pattern. They begin work
 * with a fixed number of units, hand slices of it to SubProgressMonitor instances for the client
 * lookup and the remote call, and call Done in a finally block so the monitor closes even when a
 * call throws. Resource-property lookups for one path wrap the path in a one-element array and
 * return the first result.
 */
namespace com.ibm.team.filesystem.client
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using com.ibm.team.filesystem.client.dilemma;
	using com.ibm.team.filesystem.client.resources;
	using com.ibm.team.filesystem.client.rest.parameters;
	using com.ibm.team.filesystem.rest.client.conflict;
	using com.ibm.team.filesystem.rest.client.core;
	using com.ibm.team.filesystem.rest.client.resource;
	using com.ibm.team.filesystem.rest.client.share;
	using com.ibm.team.filesystem.rest.client.sync;
	using com.ibm.team.filesystem.service.rest;
	using com.ibm.team.filesystem.service.@internal.rest;
	using com.ibm.team.foundation.core.io;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.dtos;
	using com.ibm.team.repository.client;
	using com.ibm.team.repository.client.internalimpl;
	using com.ibm.team.repository.common;
	using com.ibm.team.repository.common.exception;
	using com.ibm.team.repository.service.rest;
	using com.ibm.team.repository.service.rest.internalimpl;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.scm;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.rich.rest.dto;

	public partial class FilesystemClient
	{
		public static bool IsFolder(object syncDTO)
		{
			// The test uses exact runtime-type equality, not "is", so a subclass of one of these
			// four DTO types falls through to false. A null argument throws at the GetType call.
			if (syncDTO.GetType() == typeof(ChangeSyncDTO))
			{
				ChangeSyncDTO changeSyncDto = syncDTO as ChangeSyncDTO;
				// The comparison is ordinal and case-sensitive, so "Folder" or "FOLDER" returns
				// false.
				return string.Equals(changeSyncDto.VersionableItemType, "folder");
			}
			else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
			{
				LocalChangeSyncDTO localChangeSyncDto = syncDTO as LocalChangeSyncDTO;
				return string.Equals(localChangeSyncDto.VersionableItemType, "folder");
			}
			else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
			{
				ConflictSyncDTO conflictSyncDto = syncDTO as ConflictSyncDTO;
				return string.Equals(conflictSyncDto.VersionableItemType, "folder");
			}
			else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
			{
				LocalConflictSyncDTO localConflictSyncDto = syncDTO as LocalConflictSyncDTO;
				return string.Equals(localConflictSyncDto.VersionableItemType, "folder");
			}
			// Any other object type gives false, so callers can pass mixed sync DTOs without
			// checking them first.
			return false;
		}

		public static bool IsFileOrFolder(object syncDTO)
		{
			// True when either check accepts the DTO. IsFile is evaluated first and IsFolder only
			// runs when it returns false.
			return IsFile(syncDTO) || IsFolder(syncDTO);
		}

		#region Replacement for Filesystem Merge

		/// <summary>
		/// Of the 10 work units, 2 go to resolving the REST client for the copy file area and 8 go
		/// to the auto-resolve post itself.
		/// </summary>
		public ResolveAutoMergeResultDTO AutoResolve(string cfa, ParmsAutoMerge parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_auto_resolve, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postAutoResolve(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		public ResolveWithProposedEvaluationDTO EvaluateResolveWithProposed(string cfa, ParmsResolveWithProposed parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_with_proposed, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				// Uses the get endpoint with the same parameters that ResolveWithProposed posts,
				// so a caller can look at the evaluation before committing the resolution.
				return client.getResolveWithProposed(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		public ResolveWithProposedResultDTO ResolveWithProposed(string cfa, ParmsResolveWithProposed parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_with_proposed, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postResolveWithProposed(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		public ResolveAsMergedResultDTO ResolveAsMerged(string cfa, ParmsResolveAsMerged parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postResolveAsMerged(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}
		#endregion

		/// <summary>
		/// Returns null without touching the monitor when any required argument is empty or the
		/// repository is null. The target workspace id and target repository URI are optional here:
		/// if either is missing, both are derived from the flow target.
		/// </summary>
		public ScmVersionable GetRemoteItemInfo(ITeamRepository repository, String resourcePath,
		                                        String sandboxPath, String wsItemId, String targetWsItemId,
		                                        String targetRepositoryUri, String compItemId, String remotePath,
		                                        IProgressMonitor monitor)
		{
			if (string.IsNullOrEmpty(resourcePath) || string.IsNullOrEmpty(sandboxPath) || 
			    string.IsNullOrEmpty(wsItemId) ||
			    string.IsNullOrEmpty(compItemId) || string.IsNullOrEmpty(remotePath) ||
			    repository == null)
			{
				return null;
			}
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 20);
			if (string.IsNullOrEmpty(targetWsItemId) || string.IsNullOrEmpty(targetRepositoryUri))
			{
				bool targetIsFlowed;
				string containerItemId;
				string sourceStreamId;
				bool isScoped;
				string streamType;
				string containerWorkspaceId;
				// Both out arguments overwrite targetRepositoryUri and targetWsItemId, so a
				// supplied URI is replaced when only the workspace id was missing. The other out
				// values are discarded. This lookup uses 10 of the 20 units.
				if (!GetFlowTargetInfo(repository, resourcePath, sandboxPath, wsItemId, compItemId,
				                  out targetRepositoryUri, out targetIsFlowed, out targetWsItemId,
				                  out containerItemId, out sourceStreamId, out isScoped, out streamType, out containerWorkspaceId,
				                  new SubProgressMonitor(monitor, 10)))
				{
					// No flow target could be found, so there is no remote item to report.
					return null;
				}
			}
			ScmVersionable targetWsVersionableHandle = null;
			try
			{
				// If no repository is known for the URI, the handle stays null and null is
				// returned.
				ITeamRepository targetRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(targetRepositoryUri);
				if (targetRepository != null)
				{
					// The literal "Workspace" is passed as the context type, together with the
					// target workspace and component, to resolve remotePath. The boolean argument
					// is passed as false.
					targetWsVersionableHandle = ScmClient.DefaultInstance.GetVersionableForPath(
						targetRepository, "Workspace", targetWsItemId, compItemId,
						remotePath, false,
						new SubProgressMonitor(monitor, 10));
				}
			}
			catch (Exception e)
			{
				// Any failure while resolving the remote path is traced and turned into a null
				// result rather than thrown.
				RTCTrace.Exception(e);
				targetWsVersionableHandle = null;
			}
			finally
			{
				monitor.Done();
			}
			return targetWsVersionableHandle;
		}

		/// <summary>
		/// Picks which remote state counts as the "previous" version of the resource, downloads
		/// that state to a temp file and returns its path.
		/// </summary>
		public string GetPreviousInRepositoryFile(string copyFileArea, string resourcePath)
		{
			ResourcePropertiesDTO resourceProps = GetResourceProperties(copyFileArea, resourcePath, null);
			// An empty state id means the resource has no repository version, so the method throws
			// a formatted "not shared" error.
			if (string.IsNullOrEmpty(resourceProps.StateId))
			{
				throw new Exception(string.Format(
					FilesystemClientResources.FilesystemClient_error_resource_not_shared, resourcePath));
			}
			string remoteStateId = null;
			Object syncDto;
			var syncStatus = GetSyncStatus(copyFileArea, resourcePath, out syncDto, null);
			switch (syncStatus)
			{
				// For an outgoing change, the previous version is the state before the local
				// change.
				case SyncStatus.Outgoing:
					var changeSyncDto = syncDto as ChangeSyncDTO;
					remoteStateId = changeSyncDto.BeforeStateId;
					break;
				// For a conflict, the common ancestor of the two sides is used.
				case SyncStatus.Conflict:
					var conflictSyncDto = syncDto as ConflictSyncDTO;
					remoteStateId = conflictSyncDto.CommonAncestorVersionableStateId;
					break;
				default:
					// For every other status, the resource's current state id is used.
					remoteStateId = resourceProps.StateId;
					break;
			}
			return GetRemoteFile(copyFileArea, resourcePath, remoteStateId, null);

		}

		/// <summary>
		/// Resolves the share behind a sandbox path so that the public GetRemoteFile can be called
		/// with the repository, workspace and component ids. Only 4 of the 5 units are handed out;
		/// Done completes the rest.
		/// </summary>
		private string GetRemoteFile(string copyFileArea, string resourcePath, string stateId, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_merge_output, 5);
			try
			{
				ResourcePropertiesDTO resourceProps = GetResourceProperties(copyFileArea, resourcePath, new SubProgressMonitor(monitor, 2));
				if (resourceProps.Shared)
				{
					ShareDTO share = resourceProps.Share;
					ITeamRepositoryClient repositoryClient = TeamRepositoryClient.DefaultInstance;
					// The repository is looked up by the id stored in the share. If it is not
					// known to the client, UnknownRepositoryException is thrown with the list of
					// known repositories.
					ITeamRepository repo = repositoryClient.GetTeamRepositoryById(share.RepositoryId);
					if (repo == null)
					{
						throw new UnknownRepositoryException(share.RepositoryId, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
					}

					// Only the last path segment is used, because the public overload rejects
					// names that contain a directory separator.
					String name = PathUtil.GetFileNameFromPath(resourceProps.FullPath);
					return GetRemoteFile(repo, share.ContextItemId, share.ComponentItemId, resourceProps.ItemId, stateId, name, new SubProgressMonitor(monitor, 2));
				}
				else
				{
					throw new Exception(FilesystemClientResources.FilesystemClient_error_file_not_shared);
				}
			}
			finally
			{
				monitor.Done();
			}
		}
		/// <summary>
		/// Downloads one item state into the temp folder at
		/// .jazz/&lt;itemId+stateId&gt;/&lt;fileName&gt; and returns that path. The file is left
		/// read-only, and later calls for the same item, state and name reuse the folder.
		/// </summary>
		public string GetRemoteFile(ITeamRepository repository, string workspaceId, string componentId, string itemId, string stateId, string fileName, IProgressMonitor monitor)
		{
			// A name that contains the platform directory separator is rejected, so the file is
			// written directly inside the version folder and no subfolders are needed.
			if (fileName == null || fileName.Contains(Path.DirectorySeparatorChar.ToString()))
			{
				throw new ArgumentException(string.Format(FilesystemClientResources.FilesystemClient_error_invalid_file_name, fileName));
			}
			// The 4 units are split as 1 for the .jazz folder, 1 for the version folder and 2 for
			// the content download.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_load_remote_file, 4);
			try
			{
				monitor.Subtask = FilesystemClientResources.FilesystemClient_operation_create_temp_folder;

				// Make the base .jazz directory in the temp directory.
				string @internal = ResilientPath.Combine(Path.GetTempPath(), ".jazz");
				if (!Directory.Exists(@internal))
				{
					Directory.CreateDirectory(@internal);
				}
				monitor.Worked(1);

				// Make directory to match item and state.
				string tempDir = ResilientPath.Combine(@internal, itemId + stateId);
				if (!Directory.Exists(tempDir))
				{
					Directory.CreateDirectory(tempDir);
				}
				monitor.Worked(1);

				string tempFilePath = ResilientPath.Combine(tempDir, fileName);
				FileInfo remoteFile = new FileInfo(tempFilePath);
				// A copy left by an earlier call is read-only, so the flag is cleared before the
				// delete. Without this step the delete would fail.
				if (remoteFile.Exists)
				{
					if ((remoteFile.Attributes & FileAttributes.ReadOnly) != 0)
					{
						remoteFile.Attributes &= ~FileAttributes.ReadOnly;
					}
					try
					{
						remoteFile.Delete();
					}
					catch (Exception error)
					{
						RTCTrace.Msg(TraceLevel.Info, "Failed to delete file at path: " + tempFilePath + ": " + error.ToString());
						// If the old copy cannot be deleted, its path is returned as it is and no
						// download happens.
						return tempFilePath;
					}
				}
				if (string.IsNullOrEmpty(stateId))
				{
					// With no state there is nothing to download. Path.GetTempFileName creates and
					// returns a new empty file with a unique name directly in the temp folder, not
					// in the .jazz tree.
					return Path.GetTempFileName();
				}

				ServiceInterfaceManager @interface = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);

				IFilesystemContentService filesystemContentService = @interface.GetRemoteContentRestServiceInterface<IFilesystemContentService >();

				ParmsGetContentForFileState parms = new ParmsGetContentForFileState();
				parms.itemId = itemId;
				parms.stateId = stateId;

				byte[] content = null;
				bool versionedContentDeleted = false;
				try 
				{
					// The content service is addressed through the workspace and component that
					// the item belongs to.
					content = filesystemContentService.getContent(parms, workspaceId, componentId, new SubProgressMonitor(monitor, 2));
				}
				catch (VersionedContentDeletedException)
				{
					// The repository has deleted this version's content, so content stays null and
					// a notice is written in its place.
					versionedContentDeleted = true;
				}

				// Write remote file.
				using (FileStream fileStream = System.IO.File.Create(tempFilePath))
				{
					// File.Create truncates any existing file, so the write always starts from an
					// empty file.
					if (!versionedContentDeleted)
					{
						using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
						{
							binaryWriter.Write(content);
						}
					}
					else
					{
						// If version was deleted, write to file that it is deleted.
						using (var messageWriter = new StreamWriter(fileStream))
						{
							// The deleted-content notice becomes the file's text, so the caller
							// still gets a readable file at the expected path.
							messageWriter.Write(FilesystemClientResources.VersionedContentDeletedMessage);
						}
					}
				}

				// The FileInfo was built before the file was written, so it is refreshed first;
				// setting Attributes acts on the path, so the new file becomes read-only. The next
				// call for the same version clears this flag before deleting it.
				remoteFile.Refresh();
				remoteFile.Attributes |= FileAttributes.ReadOnly;
				return tempFilePath;

			}
			finally
			{
				monitor.Done();
			}
		}

		public ResourcePropertiesDTO GetResourceProperties(string copyFileArea, string resourcePath, IProgressMonitor monitor)
		{
			// Uses a cheaper lookup by passing computeFully as false.
			return GetResourceProperties(copyFileArea, resourcePath, false, monitor);
		}

		public ResourcePropertiesDTO[] GetResourceProperties(string copyFileArea, string[] resourcePaths, IProgressMonitor monitor)
		{
			return GetResourceProperties(copyFileArea, resourcePaths, false, monitor);
		}

		public ResourcePropertiesDTO GetResourceProperties(string copyFileArea, string resourcePath, bool computeFully, IProgressMonitor monitor)
		{
			// Wraps the path in a one-element array. Null is returned when the service gives back
			// null or an empty array.
			ResourcePropertiesDTO[] results = GetResourceProperties(copyFileArea, new String[] { resourcePath }, computeFully, monitor);
			if (results != null && results.Length > 0)
			{
				return results[0];
			}
			return null;
		}

		public ResourcePropertiesDTO[] GetResourceProperties(string copyFileArea, string[] resourcePaths, bool computeFully, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 5);
			try
			{
				// The client is resolved for the given copy file area, so every path in the array
				// must belong to that sandbox.
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				// Fetch Resource Properties	
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = resourcePaths;
				parms.computeFully = computeFully;

				// Results come back in ResourceProperties. The single-path overloads rely on this
				// and take the first entry.
				ResourcesDTO resourcesDTO = client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4));
				return resourcesDTO.ResourceProperties;
			}
			finally
			{
				monitor.Done();
			}
		}


		public ResourcePropertiesDTO GetResourcePropertiesFromOSPath( 
		                                                              string resourcePath, IProgressMonitor monitor)
		{
			ResourcePropertiesDTO[] results = GetResourcePropertiesFromOSPaths(new String[] { resourcePath }, monitor);
			if (results != null && results.Length > 0)
			{
				return results[0];
			}
			return null;
		}
		
		public ResourcePropertiesDTO[] GetResourcePropertiesFromOSPaths(string[] resourcePaths, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 5);
			try
			{
				// No copy file area is given, so the client lookup is made without one and the
				// paths are taken as operating-system paths.
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor(monitor, 1));
				// Fetch Resource Properties	
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = resourcePaths;
				parms.computeFully = false;
				
				ResourcesDTO resourcesDTO = client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4));
				return resourcesDTO.ResourceProperties;
			}
			finally
			{
				monitor.Done();
			}
		}
		

		public ResourcePropertiesDTO[] GetResourcePropertiesFromOSPaths(string copyFileArea, string[] osPaths, bool computeFully, IProgressMonitor monitor)
		{
			// The monitor is started with 8 units but only 5 are handed to sub-monitors; Done
			// accounts for the remaining 3.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 8);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				// Fetch Resource Properties	
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = osPaths;
				parms.computeFully = computeFully;

				ResourcesDTO resourcesDTO = client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4));
				return resourcesDTO.ResourceProperties;
			}
			finally
			{
				monitor.Done();
			}
		}
		

		public ResourcePropertyChangeResultDTO SetResourceProperties(string sandbox, string resourcePath, ParmsResourcePropertyChange change, InvalidMimeTypeDilemma dilemma, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_properties, 5);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));
				ParmsResourcePropertyUpdates parms = new ParmsResourcePropertyUpdates();

				// A null change is replaced by an empty one, and the sandbox and file path are
				// written into the change object the caller passed in. As a result that object is
				// modified.
				change = change ?? new ParmsResourcePropertyChange {};
				change.sandboxPath = sandbox;
				change.filePath = resourcePath;

				ParmsResourcePropertyChange[] resourcePropertyChanges = new ParmsResourcePropertyChange[] { change };
				parms.resourcePropertyChanges = resourcePropertyChanges;
				// The dilemma's instruction tells the service how to react to an invalid MIME
				// type. A null dilemma throws here, after the client has already been resolved.
				parms.invalidMimeTypeDilemmaHandler = dilemma.Instruction;

				return client.postResourceProperties(parms, new SubProgressMonitor(monitor, 4));
			}
			finally
			{
				monitor.Done();
			}
		}
		

		public ShareResultDTO ShareToNewComponent(string copyFileArea, ITeamRepository repository,
			Workspace workspace, string componentName,
		    SourceArtifactVisibility componentScope,
			bool checkInNewShareChildren, string[] shareRoots,
			ParmsJazzIgnoreRule[] ignoreRules,
			IProgressMonitor monitor)
		{
			// Convenience overload that shares directly under the new component's root folder,
			// because no parent folder id and no new folder path are given.
			return ShareToNewComponent(copyFileArea, repository, workspace, componentName, componentScope,
				checkInNewShareChildren, shareRoots, ignoreRules,
				null, null, monitor);
		}

		public ShareResultDTO ShareToNewComponent(string copyFileArea, ITeamRepository repository,
			Workspace workspace, string componentName,
			SourceArtifactVisibility componentScope,
			bool checkInNewShareChildren, string[] shareRoots,
			ParmsJazzIgnoreRule[] ignoreRules,
			string parentFolderItemId, string newFolderPath,
			IProgressMonitor monitor)
		{
			// The work is done in order: 30 units to create the component, 20 to read it back, and
			// 30 to share. The remaining 20 of the 100 units are completed by Done.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_sharing, 100);
			try
			{
				ComponentDTO componentDto;
				// The component must exist before the share request is built, because the share
				// targets it by item id.
				CreateNewComponentForWorkspace(repository, workspace, componentName, componentScope,
					out componentDto, new SubProgressMonitor(monitor, 30));

				// Re-retrieve the component - shouldn't be that expensive
				Component newComponent = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, workspace.ItemId,
						componentDto.ItemId, new SubProgressMonitor(monitor, 20));

				// Now share to existing component that we've just created
				return ShareToComponent(copyFileArea, repository, workspace.ItemId, newComponent,
						checkInNewShareChildren, shareRoots, ignoreRules, parentFolderItemId, newFolderPath,
						new SubProgressMonitor(monitor, 30));
			}
			finally
			{
				monitor.Done();
			}
		}

		public ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository,
			Workspace workspace, Component component,
			bool checkInNewShareChildren, string[] shareRoots,
			ParmsJazzIgnoreRule[] ignoreRules,
			IProgressMonitor monitor)
		{
			// Forwards the workspace's item id and passes null for both folder arguments, which
			// makes the private overload share under the component root.
			return ShareToComponent(copyFileArea, repository, workspace.ItemId, component,
				checkInNewShareChildren, shareRoots, ignoreRules,
				null, null,  monitor);
		}

		public ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository,
			Workspace workspace, Component component, bool checkInNewShareChildren, string[] shareRoots,
			ParmsJazzIgnoreRule[] ignoreRules,
			string parentFolderItemId, string newFolderPath,
			IProgressMonitor monitor)
		{
			return ShareToComponent(copyFileArea, repository, workspace.ItemId, component,
					checkInNewShareChildren, shareRoots, ignoreRules,
					parentFolderItemId, newFolderPath, monitor);
		}

		/// <summary>
		/// Builds one ParmsShareRequest and sends it through Share. The monitor is passed on
		/// without being started here.
		/// </summary>
		private ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository,
			string workspaceItemId, Component component, bool checkInNewShareChildren, string[] shareRoots,
			ParmsJazzIgnoreRule[] ignoreRules,
			string parentFolderItemId, string newFolderPath,
			IProgressMonitor monitor)
		{
			try
			{
				ParmsShareRequest parms = new ParmsShareRequest();

				parms.workspace = new ParmsWorkspace();
				parms.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				parms.workspace.workspaceItemId = workspaceItemId;
				// Use existing component
				if (!component.ItemId.Equals("new"))
				{
					parms.componentItemId = component.ItemId;
					if (parentFolderItemId != null)
					{
						// "new" as the parent folder id asks for newFolderPath to be created under
						// the component root. That path is sent with the root folder as the
						// parent.
						if (parentFolderItemId.Equals("new"))
						{
							parms.newFolderPath = newFolderPath;
							if (component.RootFolder != null)
							{
								parms.parentFolderItemId = component.RootFolder.ItemId;
							}
						}
						else
						{
							parms.parentFolderItemId = parentFolderItemId;
						}
					}
					else if (component.RootFolder != null)
					{
						// With no parent folder given, the shared items go under the component's
						// root folder when it has one.
						parms.parentFolderItemId = component.RootFolder.ItemId;
					}
				}
				// make a new component
				else
				{
					parms.componentName = component.Name;
				}

				string[] relativePaths = new string[shareRoots.Length];
				for (int i = 0; i < shareRoots.Length; i++)
				{
					var path = shareRoots[i];
					// Rooted paths are converted to paths relative to the sandbox. Paths that are
					// already relative are passed on unchanged.
					relativePaths[i] = ResilientPath.IsPathRooted(path) == true ? GetRelativePath(path, copyFileArea): path;
				}
				parms.itemsToShare = relativePaths;

				parms.sandboxPath = copyFileArea;

				parms.ignoreRules = ignoreRules;

				return Share(copyFileArea, checkInNewShareChildren, new ParmsShareRequest[] { parms }, monitor);
			}
			catch (Exception e)
			{
				// The exception is logged as a warning and rethrown with its original stack trace.
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				throw;
			}
		}
	}
}
