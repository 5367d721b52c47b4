/*
 * Decides whether a sandbox file differs from its remote state and, unless only a quick check is
 * wanted, opens a compare editor on it. WorkerRun first validates the repository connections for
 * the path. It then asks the sync cache for outgoing, incoming and unresolved changes for the
 * item, and any non-empty result sets IsDifferent. For a full diff it fetches the remote
 * versionable's state id and opens a comparison of that state against the local file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.@internal;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.msscci.operations
{
	public class DiffOperation : BaseOperation
	{
		public bool IsDifferent
		{
			get;
			private set;
		}

		/// <summary>
		/// When true, WorkerRun only sets IsDifferent and never opens the compare editor.
		/// </summary>
		public bool m_quickDiff;
		public String m_resourcePath;

		public DiffOperation(Dispatcher dispatcher, String title, String resourcePath, bool quickDiff)
			: base(dispatcher, title)
		{
			m_quickDiff = quickDiff;
			m_resourcePath = resourcePath;
		}

		public DiffOperation(String title, String resourcePath, bool quickDiff)
			: base(Dispatcher.CurrentDispatcher, title)
		{
			m_quickDiff = quickDiff;
			m_resourcePath = resourcePath;
		}

		protected override int WorkerRun(object argument, IProgressMonitor monitor)
		{
			int retVal = BaseOperation.OPERATION_OK;

			// A null or empty path fails before any progress work begins, and IsDifferent is left
			// unchanged.
			if (string.IsNullOrEmpty(m_resourcePath))
			{
				return OPERATION_ERR_FAILED;
			}

			// The monitor is given 100 ticks. The sub-monitors below take 10, 10, 10, 10, 30 and
			// 10, so a full diff reports 80 of them before Done.
			monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 100);

			try
			{
				ResourcePropertyData resourceProperty = null;
				ITeamRepository targetRepo = null;
				ITeamRepository remoteRepo = null;
				bool repoConnected = true;

				// 10%
				if (!MsscciUtil.ValidateRepositoryConnections(TheDispatcher, m_resourcePath, SessionDataCache.SandboxPath, true, out resourceProperty, ref repoConnected, out targetRepo, out remoteRepo, out retVal, new SubProgressMonitor(monitor, 10)))
				{
					// On failure, validation supplies the return code, so the caller sees its
					// specific error.
					return retVal;
				}

				this.IsDifferent = false;

                OutgoingFileSyncInformation[] outFileInfos = null;
                SyncCache.Instance.GetChangesetDataForOutgoingFiles(new String[] { resourceProperty.ItemId }, out outFileInfos, new SubProgressMonitor(monitor, 10));

				IncomingFileSyncInformation[] Infos = null;
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new String[] { resourceProperty.FullPath }, new String[] { resourceProperty.ItemId }, out Infos, new SubProgressMonitor(monitor, 10));


                List<string> unchangedFilePaths = null;
				List<string> changedFilePaths = null;
				
                SyncCache.Instance.GetUnresolvedChangesDataById(new String[] { resourceProperty.ItemId }, out unchangedFilePaths, out changedFilePaths, new SubProgressMonitor(monitor, 10));

				// For example, a file with only an unresolved local edit has a non-empty
				// changedFilePaths and is reported as different even with no incoming or outgoing
				// change sets.
				if (outFileInfos != null && outFileInfos.Length > 0 || Infos != null && Infos.Length > 0 || unchangedFilePaths != null && unchangedFilePaths.Count > 0 || changedFilePaths != null && changedFilePaths.Count > 0)
				{
					// different
					this.IsDifferent = true;
				}

				// 1. check if there's any changes between local and remote
				// 2. open compare editor if there's changes and it's capable to do so
				if (retVal == BaseOperation.OPERATION_OK && this.IsDifferent && ! m_quickDiff)
				{
					// get remote state ID
					String remoteStateId = null;
					// 30%
					com.ibm.team.scm.rich.rest.dto.ScmVersionable remoteVersionableDTO = FilesystemClient.DefaultInstance.GetRemoteItemInfo(remoteRepo, m_resourcePath, SessionDataCache.SandboxPath, resourceProperty.WorkspaceId, resourceProperty.TargetWorkspaceId, resourceProperty.TargetRepositoryURI, resourceProperty.ComponentId, resourceProperty.RemotePath, new SubProgressMonitor(monitor, 30));
					// Without a remote versionable there is no state id to compare against, so the
					// operation returns the invalid-path code.
					if( remoteVersionableDTO == null || remoteVersionableDTO.Versionable == null )
					{
						return OPERATION_ERR_INVALID_FILE_PATH;
					}
					else
					{
						remoteStateId = remoteVersionableDTO.Versionable.StateId;

						OpenCompareEditor.OpenOnChangeAndLocal(resourceProperty.TargetRepositoryURI, SessionDataCache.SandboxPath, resourceProperty.ItemId, remoteStateId, resourceProperty.LocalFullPath, new SubProgressMonitor(monitor, 10));
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are traced, not rethrown, and retVal is returned as it stood when the
				// exception occurred, after the monitor is completed.
				RTCTrace.Exception(ex);
			}
			finally
			{
				monitor.Done();
			}

			return retVal;
		}
	}
}
