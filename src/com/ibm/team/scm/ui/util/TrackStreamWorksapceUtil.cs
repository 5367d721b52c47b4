/*
 * Starts tracking a stream or workspace by making sure a local file area exists, then activating
 * the given item in it and announcing the result. If no copy file area is cached, the user is
 * asked for a directory, which is created, and a first operation sets the sandbox path and
 * initializes the cache with it. A second operation then activates the item from the repository in
 * that file area. An event carrying the repository URI, the file area and the item id is raised
 * last.
 */
using System;
using com.ibm.team.filesystem.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows;
using com.ibm.team.scm.ui.resources;
using System.IO;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.ui.wpf;
namespace com.ibm.team.scm.ui.util
{

    class TrackStreamWorksapceUtil
    {
     
        public static void StartTracking(Object sender, DependencyObject parent, ITeamRepository repository, string itemId, bool isStream)
        {
            string fileLocation = SyncCache.Instance.GetCopyFileArea();

            if (String.IsNullOrEmpty(fileLocation))
            {
                string message = isStream ? SCMUILibraryResources.SandboxLocationMessageStream : SCMUILibraryResources.SandboxLocationMessageWorkspace;
                InputDialog dlg = new InputDialogWithBrowseButton(parent, SCMUILibraryResources.SandboxLocationTitle, message,
                        String.Empty, null);
                WPFUtil.ShowModalDialog(dlg);
                // An empty result, including a cancelled dialog, stops here before any directory
                // is created or anything is activated.
                if (String.IsNullOrEmpty(dlg.Result))
                {
                    return;
                }
                else
                { 
                    fileLocation = dlg.Result;
                    // CreateDirectory does nothing when the directory already exists, so an
                    // existing folder can be picked as well as a new one.
                    Directory.CreateDirectory(fileLocation);
                }
                IProgressViewer PV = new ProgressMonitorDialog(parent, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES);
                OperationRunner<object, object> setSandbox = new OperationRunner<object, object>(PV);
                setSandbox.IsBlocking = true;
                setSandbox.Run(delegate(object obj, IProgressMonitor monitor)
                {
                    String workspace = isStream ? SCMUILibraryResources.TrackingStream : SCMUILibraryResources.TrackingWorkspace;
                    ProgressMonitorUtil.BeginWork(monitor, workspace, 2);

                    // Load the new File Area
                    FilesystemClient.DefaultInstance.SetSandboxPath(fileLocation, new SubProgressMonitor(monitor, 1));
                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Initialize teh cache
                    SyncCache.Instance.SetCurrentCopyFileArea(fileLocation, new SubProgressMonitor(monitor, 2));
                    return null;
                }
            );


                PV.Finish(false);
            }


            // This point is reached both when a file area was already cached and after the user
            // has chosen one above.
            String message2 = isStream ? SCMUILibraryResources.TrackingStream : SCMUILibraryResources.TrackingWorkspace;
            IProgressViewer PV2 = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parent, message2);
            OperationRunner<object, object> settingSandbox = new OperationRunner<object, object>(PV2);
            settingSandbox.IsBlocking = true;
            settingSandbox.Run(delegate(object obj, IProgressMonitor monitor)
                {
                    // The item named by itemId in the given repository is activated into the local
                    // fileLocation chosen or found above.
                    FilesystemClient.DefaultInstance.Activate(fileLocation, repository, itemId, new SubProgressMonitor(monitor, 2));
                    return null;
                }
            );

            PV2.Finish(false);
            // Fire a message so the nav tree knows that there is a new File Area to navigate to
            FilesystemEventMediator.DefaultInstance.OnTrackWorkspace(sender, repository.ConnectionInfo.RepositoryURI, fileLocation, itemId);
        }


    }
}
