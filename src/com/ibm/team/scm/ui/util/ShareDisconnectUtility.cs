using System;
using System.Diagnostics;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.share;

namespace com.ibm.team.scm.ui.util
{
	public class ShareDisconnectUtility
	{
		/// <summary>
		/// newWorkspaceCreated is set before the share call, so it stays true even if that call
		/// throws. shareToNewComponentWorkspace stays null unless a workspace id is known.
		/// </summary>
		public static ShareResultDTO Share(ShareArguments args, out bool newComponentCreated, out bool newWorkspaceCreated, out WorkspaceWorkingCopy shareToNewComponentWorkspace, IProgressMonitor monitor)
		{
			newComponentCreated = false;
			newWorkspaceCreated = false;
			shareToNewComponentWorkspace = null;
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SHARING_SELECTED, 100);
			ShareResultDTO result = null;
			FilesystemClient client = FilesystemClient.DefaultInstance;

			try
			{
				String sandbox = args.Sandbox;

				try
				{
					//  Is there an out-of-sync loaded workspace on this machine ?
					List<string> existingOutOfSyncs = null;
					bool areThereOutOfSyncWorkspaces = FilesystemUtil.AreThereOutOfSyncWorkspaces(
							out existingOutOfSyncs,
							new SubProgressMonitor(monitor, 5));
					if (areThereOutOfSyncWorkspaces)
					{
						// all current out of sync dialogs and exceptions take an overall list. So we pass that along.
						throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, existingOutOfSyncs);
					}

					System.Collections.Generic.IList<string> shareRoots = args.Output.ShareRoots;
					string[] shareRootsArray = new string[shareRoots.Count];
					shareRoots.CopyTo(shareRootsArray, 0);
					client.RefreshResources(sandbox, shareRootsArray, new SubProgressMonitor(monitor, 5));
				}
				catch (WorkspaceOutofSyncException)
				{
					throw;
				}
				catch (Exception e)
				{
					RTCTrace.Msg(TraceLevel.Warning, "ShareDisconnectUtility::RunShareOperation: error sharing: " + e);
				}
				
				// When reviewing ignores nothing is shared; the result stays null and only
				// progress advances.
				if (!args.ReviewIgnores)
				{
					monitor.Worked(5);
				
					string[] shareResourcesOfCurrentFlow = new String[args.ShareRoots.Count];
					args.ShareRoots.CopyTo(shareResourcesOfCurrentFlow, 0);

					string shareToNewCompWorkspaceId = null;
					Exception ex = null;

					//  Hack 1 for 347206 - A failure due to "any reason whatsoever" in any of these Share* calls can and will
					//  result in a MENLOREVIEW workspace being the active load workspace ...
					try
					{
						if (args.Output.Workspace == null)
						{
							//  New Stream + New Component
							newWorkspaceCreated = true;

							result = client.ShareToNewWorkspace(
									ref shareToNewCompWorkspaceId,
									sandbox,
									args.Output.Repository,
									args.Output.NewWorkspace,
									args.Output.SeedWorkspace,
									args.Output.Component,
									args.Output.NewComponentVisibility,
									args.CheckInNewShareChildren,
									shareResourcesOfCurrentFlow,
									(ParmsJazzIgnoreRule[])null,
									new SubProgressMonitor(monitor, 70));

							if (!String.IsNullOrEmpty(shareToNewCompWorkspaceId))
							{
								shareToNewComponentWorkspace = client.GetWorkspace(
										args.Output.Repository,
										shareToNewCompWorkspaceId,
										true,
										new SubProgressMonitor(monitor, 15));
							}
						}
						else
						{
							// we get the workspaceId right off the bat so we can use it with the activate command - which allows us to
							// prepare to return to this workspace even if something went wrong.
							shareToNewCompWorkspaceId = args.Output.Workspace.ItemId;

							//  Existing Stream new Component
							if (args.Output.Component.ItemId.Equals("new"))
							{
								string actualFolderId = null;
								string newFolderPath = null;
								if (args.Output.Folder != null)
								{
									actualFolderId = args.Output.Folder.ItemId;
									if ("new".Equals(args.Output.Folder.ItemId))
									{
										newFolderPath = args.Output.NewFolderPath;
									}
								}
								result = client.ShareToNewComponent(
										sandbox,
										args.Output.Repository,
										args.Output.Workspace,
										args.Output.Component.Name,
										args.Output.NewComponentVisibility,
										args.CheckInNewShareChildren,
										shareResourcesOfCurrentFlow,
										(ParmsJazzIgnoreRule[])null,
										actualFolderId,
										newFolderPath,
										new SubProgressMonitor(monitor, 70));

								newComponentCreated = true;
								shareToNewComponentWorkspace = client.GetWorkspace(
										args.Output.Repository,
										shareToNewCompWorkspaceId,
										true,
										new SubProgressMonitor(monitor, 15));
							}
							//  Existing Stream existing Component
							else
							{
								string folderId = null;
								string newFolderPath = null;

								if (args.Output.Folder != null)
								{
									folderId = args.Output.Folder.ItemId;
									if ("new".Equals(args.Output.Folder.ItemId))
									{
										newFolderPath = args.Output.NewFolderPath;
									}
								}

								result = client.ShareToComponent(
										sandbox,
										args.Output.Repository,
										args.Output.Workspace,
										args.Output.Component,
										args.CheckInNewShareChildren,
										shareResourcesOfCurrentFlow,
										(ParmsJazzIgnoreRule[])null,
										folderId,
										newFolderPath,
										new SubProgressMonitor(monitor, 70));
							}
						}
					}
					catch (Exception shareException)
					{
						// Held so the workspace is still reactivated before the error propagates.
						ex = shareException;
					}

					//  Here we activate the workspace again so we don't lose our place in the backend either.
					if (shareToNewCompWorkspaceId != null)
					{
						try
						{
							client.Activate(sandbox, args.Output.Repository, shareToNewCompWorkspaceId, new SubProgressMonitor(monitor, 5));
						}
						catch
						{
							//  Throw in the event this fails, unless we had an exception already, in that case we want the original exception
							if (ex == null)
							{
								throw;
							}
						}
					}

					if (ex != null)
					{
						throw ex;
					}

				}
				else
				{
					monitor.Worked(100);
				}

				return result;
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Disconnects only roots the sandbox reports as shared; returns null when there are none,
		/// or no roots at all.
		/// </summary>
		public static com.ibm.team.filesystem.rest.client.load.UnLoadResultDTO Disconnect(DisconnectArguments args, IProgressMonitor monitor)
		{
			com.ibm.team.filesystem.rest.client.load.UnLoadResultDTO result = null;

			// Either 2 + 5 + 5 or 2 + 10 units, so every path totals 12.
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DISCONNECTING_PROJECTS, 12);

			try
			{
				FilesystemClient client = FilesystemClient.DefaultInstance;

				//  Is there an out-of-sync loaded workspace on this machine ?
				List<string> existingOutOfSyncs = null;
				bool areThereOutOfSyncWorkspaces = FilesystemUtil.AreThereOutOfSyncWorkspaces(
						out existingOutOfSyncs,
						new SubProgressMonitor(monitor, 2));
				if (areThereOutOfSyncWorkspaces)
				{
					// all current out of sync dialogs and exceptions take an overall list. So we pass that along.
					throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, existingOutOfSyncs);
				}

				if (args.ShareRoots.Count > 0)
				{
					string[] shareRootsArray = new string[args.ShareRoots.Count];
					args.ShareRoots.CopyTo(shareRootsArray, 0);

					com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO[] dtos = 
							client.GetResourceProperties(args.Sandbox, shareRootsArray, new SubProgressMonitor(monitor, 5));

					IList < string> loadRootsList = new List<string>();
					foreach (var resourceProperties in dtos)
					{
						if (resourceProperties.Shared)
						{
							loadRootsList.Add(resourceProperties.FullPath);
						}
					}
					if (loadRootsList.Count > 0)
					{
						string[] loadRootsResArray = new String[loadRootsList.Count];
						loadRootsList.CopyTo(loadRootsResArray, 0);
						result = client.DisconnectProjects(args.Sandbox, loadRootsResArray, new SubProgressMonitor(monitor, 5));
					}
					else
					{
						monitor.Worked(5);
					}
				}
				else
				{
					monitor.Worked(10);
				}
			}
			finally
			{
				monitor.Done();
			}

			return result;
		}
	}
}
