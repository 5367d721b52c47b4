/*
 * Looks up the sync status of several paths within one sandbox. WorkerRun checks its inputs, then
 * fills SyncStatus with one nullable entry per path, in the same order as ResourcePaths.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.@internal;
using com.ibm.team.msscci.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.operations
{
	public class GetResourceSyncStatusOperation : BaseOperation
	{
		public String SandboxPath
		{
			get;
			set;
		}

		public String[] ResourcePaths
		{
			get;
			set;
		}

		public int Result
		{
			get;
			set;
		}

		public FilesystemClient.SyncStatus?[] SyncStatus
		{
			get;
			set;
		}

		public GetResourceSyncStatusOperation(Dispatcher dispatcher, String title, String[] resourcePaths, String sandboxPath)
			: base(dispatcher, title)
		{
			ResourcePaths = resourcePaths;
			SandboxPath = sandboxPath;
		}

		public GetResourceSyncStatusOperation(String title, String[] resourcePaths, String sandboxPath)
			: base(Dispatcher.CurrentDispatcher, title)
		{
			ResourcePaths = resourcePaths;
			SandboxPath = sandboxPath;
		}

		protected override int WorkerRun(object argument, IProgressMonitor monitor)
		{
			// Null or empty inputs are rejected before SyncStatus is allocated, so its previous
			// value stays in place.
			if (ResourcePaths == null || ResourcePaths.Length <= 0 || string.IsNullOrEmpty(SandboxPath))
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "GetResourceSyncStatusOperation.Run(): Sanity check failed");
				return OPERATION_ERR_INVALID_FILE_PATH;
			}

			int retVal = BaseOperation.OPERATION_OK;

			// Integer division splits 100 ticks over the paths. With 3 paths each gets 33, so 99
			// are reported before Done, and with more than 100 paths each gets 0.
			int ticksPerPath = (int)(100 / ResourcePaths.Length);
			SyncStatus = new FilesystemClient.SyncStatus?[ResourcePaths.Length];
			for (int i = 0; i < SyncStatus.Length; i++)
			{
				// A path whose lookup throws keeps a null entry. The loop goes on with the
				// remaining paths, but the whole run returns OPERATION_ERR_FAILED.
				SyncStatus[i] = null;
				try
				{
					monitor.Subtask = string.Format(JazzScmScciResourcesUtil.GettingSyncStatus_Subtask, ResourcePaths[i]);
					SyncStatus[i] = FilesystemClient.DefaultInstance.GetSyncStatus(SandboxPath, ResourcePaths[i], monitor);
				}
				catch (Exception ex)
				{
					RTCTrace.Exception(ex);
					retVal = OPERATION_ERR_FAILED;
				}
				monitor.Worked(ticksPerPath);

			}

			monitor.Done();
			return retVal;
		}
	}
}
