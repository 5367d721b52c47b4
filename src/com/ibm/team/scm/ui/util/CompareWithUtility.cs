/*
 * Runs two UI comparisons for one local file: against its previous state and against a remote
 * version. Each public entry point finds the sandbox from the file when none is given, then runs
 * an asynchronous login. After login, a second step fetches resource properties through an
 * operation runner that shows a progress dialog. Its completion callback stops on cancellation,
 * reports errors, and continues only for shared resources whose repository connection validates or
 * logs in. The previous-state path then calls FilesystemUtil.CompareWithProgress, and the remote
 * path opens a wizard for choosing the remote file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.ui.authentication;
using System.Drawing;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui;
using System.Windows.Threading;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;

namespace com.ibm.team.scm.ui.util
{
    public class CompareWithUtility
    {
		public static void Compare(String currentFile)
		{
			FilesystemClient client = FilesystemClient.DefaultInstance;
		    // The sandbox passed on is whatever GetCopyFileArea returns for the file.
		    // ComparePostLogin looks it up again if that value is null or empty.
		    string sandbox = client.GetCopyFileArea(currentFile);
		    Compare(sandbox, currentFile);
		}

		public static void Compare(String sandbox, String currentFile)
		{		    
			List<String> files = new List<String>();
			files.Add(currentFile);
			// The login operation takes an array of files, so the single path is wrapped in one.
			// ComparePostLogin runs only as the continuation delegate, with the asynch flag set.
			FilesystemUtil.DoLoginOperation(sandbox, files.ToArray(), SCMUILibraryResources.CompareWithPrevious, (System.Threading.ThreadStart)delegate
			{
				ComparePostLogin(sandbox, currentFile);
			}, true /* asynch */);
		}

		private static void ComparePostLogin(String sandbox, String currentFile)
		{
			FilesystemClient client = FilesystemClient.DefaultInstance;
			// A null or empty sandbox from the two-argument overload is replaced here, before the
			// property lookup uses it.
			if (String.IsNullOrEmpty(sandbox))
			{
				sandbox = client.GetCopyFileArea(currentFile);
			}
			ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);
			OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> getRepositoryURIOperation = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressDialog);
			getRepositoryURIOperation.Run(
                FilesystemUtil.DoGetResourceProperties, new FilesystemUtil.GetResourcePropertiesArgs(sandbox, currentFile, true),
				delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
				 {
				 	if (isCancelled)
				 	{
				 		return;
				 	}
				 	if (error != null)
				 	{
				 		// An out-of-sync workspace gets its own warning. Every other error goes to
				 		// the generic handler with the resource-properties message. Both cases end
				 		// the callback.
				 		if (error is com.ibm.team.filesystem.common.exceptions.WorkspaceOutofSyncException) {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as com.ibm.team.filesystem.common.exceptions.WorkspaceOutofSyncException);
   				 		} else {
				 		   ExceptionHandler.Handle(SCMUILibraryResources.CompareWithPrevious, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
				 		}
				 		return;
				 	}
                    // A null PermissionsContext counts as accessible. Only an explicit
                    // inaccessible context shows the error dialog and stops.
                    if (properties.PermissionsContext != null && !properties.PermissionsContext.Accessible)
					{
						BasicMessageDialogWithDetails messagewithDetails = new BasicMessageDialogWithDetails(null, SCMUILibraryResources.CompareWithPrevious, new MessageDetails(SCMUILibraryResources.AccessPermission_CompareInaccessibleFile, MessageId.CRRTC8539E), SystemIcons.Error, BasicMessageDialog.OK, System.Windows.MessageBoxResult.OK);
						WPFUtil.ShowModalDialog(messagewithDetails);
						return; 
					}
				 	try
				 	{
				 		// Files that are not shared fall through silently, and no comparison is
				 		// made.
				 		if (properties.Shared)
				 		{
				 			ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(
                                Dispatcher.CurrentDispatcher, FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId));
							// A null repository means the connection could not be validated, so
							// the comparison is skipped.
							if (repo != null)
							{
					 			FilesystemUtil.CompareWithProgress(sandbox, currentFile);
							}
				 		}
				 	}
				 	catch (Exception e)
				 	{
				 		// Failures here are only traced as warnings together with the file path.
				 		// Nothing is shown to the user.
				 		RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error comparing with previous, for file " + currentFile);
                        RTCTrace.Exception(e);
                    }
				 }
			 );
		}
		
		public static void CompareWithRemote(String currentFile)
		{
			FilesystemClient client = FilesystemClient.DefaultInstance;
			string sandbox = client.GetCopyFileArea(currentFile);
			CompareWithRemote(sandbox, currentFile);
		}

        public static void CompareWithRemote(String sandbox, String currentFile)
		{
			List<String> files = new List<String>();
			files.Add(currentFile);
			FilesystemUtil.DoLoginOperation(sandbox, files.ToArray(), SCMUILibraryResources.CompareWithRemote, (System.Threading.ThreadStart)delegate
			{
				CompareWithRemotePostLogin(sandbox, currentFile);
			}, true /* asynch */);
		}

		private static void CompareWithRemotePostLogin(String sandbox, String currentFile)
		{
			FilesystemClient client = FilesystemClient.DefaultInstance;
			ResourcePropertyData propData = null;
			ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);
			OperationRunner<object, ResourcePropertyData> remotePropsRetrieveOp = new OperationRunner<object, ResourcePropertyData>(progressDialog);
			remotePropsRetrieveOp.IsBlocking = true;
			remotePropsRetrieveOp.Run(delegate(object nullObject, IProgressMonitor monitor)
			{
				// The monitor gets 100 units: 30 are reported before the fetch and 50 are handed
				// to the sub-monitor for it. Done in the finally block closes the monitor even
				// when the fetch throws.
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROPERTIES_PROGRESS, 100);
				try
				{
					monitor.Worked(30);
					return ResourcePropertyData.GetResourceProperties(currentFile, sandbox, true, new SubProgressMonitor(monitor, 50));
				}
				finally
				{
					monitor.Done();
				}
			}, null,
			    delegate(object nulObject, ResourcePropertyData result, bool isCancelled, Exception error) 
				{
					// The error check runs before the null-result check, so an error that arrives
					// with a null result is still reported to the user.
					if (isCancelled)
				 	{
				 		return;
				 	}
				 	if (error != null)
				 	{
				 		ExceptionHandler.Handle(SCMUILibraryResources.CompareWithRemote, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
				 		return;
				 	}
				 	// A null result with no error means there is nothing to compare, so the
				 	// callback returns without any message.
				 	if (result == null)
				 	{
				 		return;
				 	}
				 	propData = result;
				 	try
				 	{
				 		// Login is confirmed against the resource's repository URI before the
				 		// wizard opens. An unshared file or a failed login ends here.
				 		if (propData.IsShared && RepositoryConnectionUtils.LoginSuccessfully(
                                Dispatcher.CurrentDispatcher, propData.RepositoryURI))
				 		{
				 			// Passes no parent, with local compare enabled, and keeps the sandbox
				 			// for the wizard.
				 			CompareWithRemote(null, propData.RepositoryURI, propData.ComponentId, propData.ItemId, propData.StateId, currentFile, true, sandbox);
				 		}
				 	}
				 	catch (Exception e)
				 	{
				 		RTCTrace.Exception(e);
				 	}
			    }
			);
		}

		/// <summary>
		/// Builds the remote-file selection wizard and shows it. Any exception from building or
		/// showing it is only traced.
		/// </summary>
		public static void CompareWithRemote(DependencyObject parent, string repositoryURI, string compId, string itemId, string stateId, string localFilePath, bool useLocalCompare, string sandbox)
		{
			try
			{
			    SelectRemoteFileWizardController wizardController = 
			        new SelectRemoteFileWizardController(parent, repositoryURI, compId, itemId, stateId, localFilePath, useLocalCompare, sandbox);
			    wizardController.Show();
			}
			catch (Exception e)
			{
				RTCTrace.Exception(e);
			}
		}
    }
}
