/*
 * Runs a wizard in which the user picks where a remote version of a file comes from, then compares
 * that version. CreateNextPage decides the page order from flags on the shared
 * RemoteFileSelectionData. RunOperation, run through the base operation runner, calls
 * GetRemoteItemInfo to ask the repository's SCM REST service for the file's paths in the chosen
 * baseline or workspace. It then opens a compare editor, either against the local file or as a raw
 * change between two states. RunCompleted shows errors and stays silent on cancellation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    public class SelectRemoteFileWizardController : WizardControllerWithOperationRunner
    {
        private readonly String repoUrl;
        private readonly String componentId;
        private readonly String sandbox;
        /// <summary>
        /// Shared selection state, also registered as WizardData; the page flow and the operation
        /// read the user's choices from it.
        /// </summary>
        private RemoteFileSelectionData data;
        /// <summary>
        /// Chooses, in RunOperation, between comparing with the local file and comparing two
        /// repository states.
        /// </summary>
        private readonly bool useLocalChange;
        /// <summary>
        /// Either the path as given or, when both it and a sandbox are non-empty, that path made
        /// relative to the sandbox.
        /// </summary>
        private readonly String localFilePath;
        
        public SelectRemoteFileWizardController(DependencyObject parent,
            String repoUrl, String componentId, String selectedItemId,
            String selectedStateId, String filePath, bool useLocalChange,
            String sandbox)
            : base(parent, SCMUILibraryResources.SelectLocationDlgTitle, true)
        {
            this.repoUrl = repoUrl;
            this.componentId = componentId;
            this.sandbox = sandbox;
            this.useLocalChange = useLocalChange;
            this.localFilePath = filePath;

            // The local path is made relative to the sandbox, which can differ from the relative repo path
            // when the sandbox holds multiple contributions with a parent-child relationship.
            //
            // Example: repo contributions:
            //     some/other/component  ->  A
            //     some/other/component/foo  ->  B
            // In this case, the following ResilientPath.GetRelativePath will return "component/foo" instead of "foo" even
            // though "foo" is at the top-level of the "B" contribution with the repo path "some/other/component/foo".
            if (!String.IsNullOrEmpty(this.localFilePath) && !String.IsNullOrEmpty(sandbox))
            {
                this.localFilePath = ResilientPath.GetRelativePath(filePath, sandbox);
            }
            // The same object is assigned to WizardData, so RunCompleted returns exactly what the
            // pages worked on.
            this.data = new RemoteFileSelectionData(repoUrl, componentId,
                selectedItemId, selectedStateId);
            this.WizardData = data;
        }

        public override Page CreateFirstPage()
        {
            return new ComponentSourcePage(this);
        }

        /// <summary>
        /// For example, with SelectBaselineAsSource set, the component page leads to the baseline
        /// page, and that page matches no case and ends the flow. From the stream or workspace
        /// page, a snapshot page follows only when SelectBaselineSetAsSource is set, and null means
        /// no further page.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            if (currentPage is ComponentSourcePage)
            {
                if (data.SelectBaselineAsSource)
                {
                    return new BaselineSelectionPage(this);
                }
                return new StreamWorkspaceSelectionPage(this);
            }

            if (currentPage is StreamWorkspaceSelectionPage
                    && data.SelectBaselineSetAsSource)
            {
                return new SnapshotSlectionPage(this);
            }
            return null;
        }

        /// <summary>
        /// Returns true only when a baseline or a workspace was chosen and the path query returned.
        /// With neither chosen it returns false without calling the server, and exceptions from the
        /// service reach the caller after the monitor is closed.
        /// </summary>
        private static bool GetRemoteItemInfo(RemoteFileSelectionData data,
                IProgressMonitor _monitor)
        {
            bool success = false;
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(_monitor,
                    SCMUILibraryResources.FetchingRemoteInfo, 100);
            try
            {
                monitor.Worked(10);
                // The baseline is checked first, so a selected workspace is ignored while
                // SelectBaselineAsSource is set.
                if (data.SelectBaselineAsSource)
                {
                    // The target repository comes from the baseline's handle, which may differ
                    // from the URL given to the constructor.
                    data.TargetRepoURL = data.SelectedBaseline.Handle.RepositoryURL;                    
                    // Asks for the paths of the one source file item within this component, in the
                    // context of the chosen baseline.
                    ParmsGetPaths parms = new ParmsGetPaths
                    {                    
                        componentItemId = data.ComponentId,
                        contextItemNamespace = "com.ibm.team.scm",
                        contextItemType = "Baseline",
                        contextItemId = data.SelectedBaseline.Handle.ItemId,
                        versionableItemIds = new string[] { data.SourceVersionableItemId },
                        versionableItemNamespaces = new string[] { "com.ibm.team.filesystem" },
                        versionableItemTypes = new string[] { "FileItem" }
                    };
                    // This request gets 70 of the 100 units, after the 10 already reported.
                    data.RemoteItemData = GetService(data.TargetRepoURL).getVersionablePaths(parms, new SubProgressMonitor(monitor, 70));
                    success = true;                    
                }
                else if (data.SelectedWorkspace != null)
                {
                    // Here the context and the repository URL come from the selected workspace or
                    // stream instead.
                    data.TargetRepoURL = data.SelectedWorkspace.repositoryUrl;
                    ParmsGetPaths parms = new ParmsGetPaths {
                        componentItemId = data.ComponentId,
                        contextItemNamespace = "com.ibm.team.scm",
                        contextItemType = "Workspace",
                        contextItemId = data.SelectedWorkspace.ItemId,
                        versionableItemIds = new string[] { data.SourceVersionableItemId },
                        versionableItemNamespaces = new string[] { "com.ibm.team.filesystem" },
                        versionableItemTypes = new string[] { "FileItem" }
                    };

                    data.RemoteItemData = GetService(data.TargetRepoURL).getVersionablePaths(parms, new SubProgressMonitor(monitor, 70));
                    success = true;
                }
            }
            finally
            {
                // Closes the monitor even when the request throws.
                monitor.Done();
            }
            return success;
        }

        /// <summary>
        /// Resolves the team repository for the URL, then that repository's REST service interface
        /// manager, and returns the typed SCM service from it.
        /// </summary>
        private static IScmRichClientRestService GetService(String repositoryURL)
        {
            ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);

            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(teamRepository);
            return serviceInterfaceManager.GetModeledRestServiceInterface<IScmRichClientRestService>();
        }
        
        /// <summary>
        /// Fetches the remote item information and opens the compare editor
        /// </summary>
        /// <param name="arg">Not used</param>
        /// <param name="monitor">Progress monitor to be used for the job thread</param>
        /// <returns>null object</returns>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            IProgressMonitor subMonitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 100);
            try
            {
                subMonitor.Worked(10);
                // A compare editor opens only when the remote info was fetched; otherwise an error
                // dialog is shown.
                if (GetRemoteItemInfo(data, new SubProgressMonitor(subMonitor, 30))) 
                {
                    subMonitor.Worked(30);
                    // With useLocalChange the target state is compared with the local file;
                    // otherwise OpenOnRawChange gets both the source and the target state ids.
                    if(useLocalChange)
                    {
                        OpenCompareEditor.OpenOnChangeAndLocal(data.TargetRepoURL, sandbox,
                            data.SourceVersionableItemId, data.TargetStateId, localFilePath, new SubProgressMonitor(subMonitor, 50));                    
                    } else
                    {
                        OpenCompareEditor.OpenOnRawChange(data.TargetRepoURL, sandbox,
                            data.SourceVersionableItemId, data.TargetStateId, null, data.SourceStateId, localFilePath, new SubProgressMonitor(subMonitor, 50));
                    }

                } else
                {
                    // The null parent shows the error dialog without an owner window.
                    MessageDialog.Error(null, SCMUILibraryResources.CompareWithRemote, 
                        new MessageDetails(SCMUILibraryResources.ErrorCompareRemote));
                }
            }
            finally
            {
                subMonitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Reports the wizard as finished and hands back the shared selection data.
        /// </summary>
        protected internal void RunCompleted()
        {
            OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.Finished, WizardData));
        }

        /// <summary>
        /// Runs when the operation is complete to report a failure
        /// </summary>
        /// <param name="arg">Not used</param>
        /// <param name="result">Object resulting from RunOperation (not used)</param>
        /// <param name="isCancelled">Whether the job was cancelled</param>
        /// <param name="error">Exception that is thrown when executing this code</param>
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {            
            // A cancelled operation ends without an error dialog.
            if (isCancelled)
                return;            
            // Errors thrown in RunOperation, including those from the REST call, are shown against
            // Parent; on success nothing happens here.
            if (error != null) {
                ExceptionHandler.Handle(Parent, SCMUILibraryResources.CompareWithRemote, SCMUILibraryResources.ErrorCompareRemote, error);
            }
        }
    }
}
