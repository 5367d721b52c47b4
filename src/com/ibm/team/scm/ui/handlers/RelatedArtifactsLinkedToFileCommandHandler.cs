/*
 * Lets a user add, open or remove links between a sandbox file and related artifacts. The
 * file-path entry points load the file's resource properties, stop if it is not shared, and pass
 * its repository and workspace or stream to the overloads that do the work. Adding logs in,
 * derives the project area from a stream's owner or a workspace's current flow targets, lets the
 * user pick a link type and artifacts, then posts the links as a resource property update. Opening
 * or removing starts from a dialog of selected links. Remote steps run in blocking
 * OperationRunners whose completion callbacks fill locals that are read after Run returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui.util;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.filesystem.rest.client.core;
using System.Windows.Media.Animation;
using com.ibm.team.process.ui.utils;

namespace com.ibm.team.scm.ui.handlers
{
    public class RelatedArtifactsLinkedToFileCommandHandler
    {
        /// <summary>
        /// Returns the file's properties only when the fetch finished without cancel or error and
        /// the file is shared. Every other outcome yields null, after an error message in the error
        /// and unshared cases, so callers only test for null.
        /// </summary>
        private static ResourcePropertiesDTO GetResourceProperties(string filePath, string errorTitle, Dispatcher dispatcher)
        {
            ResourcePropertiesDTO resourceProperties = null;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchingResourcesProperties);
            OperationRunner<Object, ResourcePropertiesDTO> progress = new OperationRunner<Object, ResourcePropertiesDTO>(viewer);
            // The result is set inside the completion callback, so Run must not return before that
            // callback has run; otherwise this method would return null.
            progress.IsBlocking = true;
            progress.Run(
                // RunWithProgress
                delegate(Object nullObj, IProgressMonitor monitor)
                {
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        // The whole monitor is handed to one 100-unit subtask, and the finally
                        // block closes the monitor even when the call throws.
                        return client.GetResourcePropertiesFromOSPath(filePath, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                // input
                null,
                // RunCompleted
                delegate(Object nullObj, ResourcePropertiesDTO fileProperty, bool isCancelled, Exception error)
                {
                    // A cancel returns silently and leaves resourceProperties null.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        com.ibm.team.foundation.ui.ExceptionHandler.Handle(errorTitle, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                        return;
                    }
                    // A file outside any share has nothing to link to, so it is reported by path
                    // and the result stays null.
                    if (!fileProperty.Shared)
                    {
                        com.ibm.team.foundation.ui.ExceptionHandler.Handle(errorTitle, String.Format(SCMUILibraryResources.ResourceNotSharedErrorMessage, fileProperty.Path), null);
                        return;
                    }
                    resourceProperties = fileProperty;
                }
            );
            return resourceProperties;
        }
        /// <summary>
        /// Entry point from a local file path. The share in the file's properties gives the
        /// repository id and the context item id of the workspace or stream that the file belongs
        /// to.
        /// </summary>
        public static void AddRelatedArtifactsToFile(string filePath, String sandboxPath, string errorTitle)
        {
            ResourcePropertiesDTO resourceProperties = GetResourceProperties(filePath, errorTitle, Dispatcher.CurrentDispatcher);
            if (resourceProperties == null)
            {

                return;
            }
            ITeamRepositoryClient teamRepositoryClient = TeamRepositoryClient.DefaultInstance;
            // Share.ContextItemId is passed on as the workspace item id from which the project
            // area is derived.
            ITeamRepository repository = teamRepositoryClient.GetTeamRepositoryById(resourceProperties.Share.RepositoryId);
            AddRelatedArtifactsToFile(repository, resourceProperties.Share.ContextItemId, filePath, sandboxPath, Dispatcher.CurrentDispatcher);
        }
        /// <summary>
        /// Full add flow. Each step that fails, is cancelled or finds nothing returns quietly, so a
        /// link is written only when a project area was found, the user confirmed a link type, and
        /// at least one artifact came back.
        /// </summary>
        public static void AddRelatedArtifactsToFile(ITeamRepository repository, String workspaceItemId, String filePath, String sandboxPath, Dispatcher dispatcher)
        {

            // repository is passed by ref, so the login may replace it with the instance used by
            // all later steps; a failed or declined login ends the flow.
            if (!GlobalContextUtil.LoginToRepository(ref repository, dispatcher))
            {
                return;
            }

            string projectAreaId = null;
            IFilesystemRestClient client = null;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchProjectArea);
            OperationRunner<Object, String> progress = new OperationRunner<Object, String>(viewer);
            progress.IsBlocking = true;
            progress.Run(
                // RunWithProgress
                delegate(Object input, IProgressMonitor monitor)
                {
                    ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                    // Progress is split into 20 units for getting the REST client and 80 for the
                    // project area lookup, out of the 100 begun above. The client is captured here
                    // because the link type query after Run uses it.
                    client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
                    return FetchProjectArea(repository.ConnectionInfo.RepositoryURI, workspaceItemId, client, new SubProgressMonitor(monitor, 80));
                },
                // input
                null,
                // RunCompleted
                delegate(Object input, String result, bool isCanceled, Exception exception)
                {
                    if (exception != null)
                    {
                        com.ibm.team.foundation.ui.ExceptionHandler.HandleException(SCMUILibraryResources.FetchProjectArea,
                            SCMUILibraryResources.AddRelatedArtifactsToFile_FetchProjectAreaError, exception);
                    }
                    // A null result shows a simple error message, and the check after Run then
                    // ends the flow.
                    projectAreaId = result;
                    if (projectAreaId == null)
                    {
                        com.ibm.team.foundation.ui.MessageDialog.SimpleErrorMessage(null,
                            SCMUILibraryResources.FetchProjectArea,
                            SCMUILibraryResources.AddRelatedArtifactsToFile_FetchProjectAreaError);
                    }
                }
            );
            if (projectAreaId == null)
            {
                return;
            }

            // Link types are listed with a NullProgressMonitor on the calling thread, outside any
            // progress viewer.
            FileLinkTypeInfoDTO[] allSupportedLinkTypes = client.getSupportedLinkTypes(new NullProgressMonitor());
            SelectArtifactRelationshipForLinkTypeDialog selectLinkTypeDialog =
                new SelectArtifactRelationshipForLinkTypeDialog(allSupportedLinkTypes, sandboxPath, repository);
            WPFUtil.ShowModalDialogOverridableByChildren(selectLinkTypeDialog);
            // A false or null DialogResult means the user did not confirm; GetValueOrDefault maps
            // null to false, so both cases end here.
            if (!selectLinkTypeDialog.DialogResult.GetValueOrDefault()
                || selectLinkTypeDialog.DialogResult==null)
            {
                return;
            }
            // The chosen link type, the repository, the derived project area and the global
            // context picked in the dialog together describe which artifacts OslcUtil should
            // fetch.
            OslcUtil.OslcRequest oslcRequest = new OslcUtil.OslcRequest()
            {
                LinkTypeId = selectLinkTypeDialog.SeletectItem.LinkTypeId,
                RepositoryUri = repository.ConnectionInfo.RepositoryURI,
                ProjectAreaId = projectAreaId,
                GlobalContextUri = selectLinkTypeDialog.SelectedGlobalContext,
                Dispatcher = dispatcher
            };
            List<OslcUtil.OslcDataResult> oslcDataList = null;
            
            viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchArtifacts);
            OperationRunner<Object, AssociateFileInfoDTO[]> artifactsProgress = new OperationRunner<Object, AssociateFileInfoDTO[]>(viewer);
            artifactsProgress.IsBlocking = true;
            artifactsProgress.Run(
                // RunWithProgress
                delegate(Object input, IProgressMonitor monitor)
                {
                    return OslcUtil.GetOslcRequestInfo(oslcRequest, monitor);
                },
                // input
                null,
                // RunCompleted
                delegate(Object input, AssociateFileInfoDTO[] result, bool isCanceled, Exception exception)
                {
                    // The cancel flag and the exception are passed to ProcessOslcRequestInfo
                    // rather than checked here. Whatever list it returns is what the caller sees,
                    // and a null or empty list stops the flow below.
                    oslcDataList = OslcUtil.ProcessOslcRequestInfo(oslcRequest, result, isCanceled, exception);
                }
            );
            if (oslcDataList == null || oslcDataList.Count == 0)
            {
                return;
            }
            AddOslcLinks(filePath, sandboxPath, oslcDataList, selectLinkTypeDialog.SeletectItem.LinkTypeId, dispatcher);
        }
        /// <summary>
        /// Derives a project area id from a workspace or stream: a stream maps through its owner,
        /// and a workspace maps through the streams it currently flows to. Returns null when none
        /// can be derived.
        /// </summary>
        private static string FetchProjectArea(string repositoryUrl, string workspaceItemId, IFilesystemRestClient client, IProgressMonitor monitor)
        {
            String projectAreaId = null;
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                monitor.Worked(20);
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);

                WorkspaceDetailsDTO workspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails
                    (repository, workspaceItemId, false, true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(40);
                if (workspaceDetails.Stream)//use the unique project area
                {
                    projectAreaId = GetProjectAreaForStream(workspaceDetails, new SubProgressMonitor(monitor, 50));
                }
                else
                {
                    projectAreaId = GetProjectAreaForWorkspace(workspaceDetails, new SubProgressMonitor(monitor, 50));
                }
                monitor.Worked(40);
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when a lookup throws; the
                // exception still propagates to the caller.
                monitor.Done();
            }
            return projectAreaId;
        }

        /// <summary>
        /// Turns each fetched artifact into a link addition of the single chosen link type, keyed
        /// by the artifact's link URI. All of them are posted in one update for the file's path
        /// relative to the sandbox.
        /// </summary>
        private static void AddOslcLinks(String filePath,
            string sandboxPath, 
            List<OslcUtil.OslcDataResult> oslcDataList,
            String linkTypeId,
            Dispatcher dispatcher)
        {

            List<ParamsOSLCLink> paramsOSLCLinkList = new List<ParamsOSLCLink>(oslcDataList.Count);
            foreach (OslcUtil.OslcDataResult oslcData in oslcDataList)
            {
                ParamsOSLCLink paramOSLCLink = new ParamsOSLCLink();
                paramOSLCLink.linkType = linkTypeId;
                paramOSLCLink.descLink = oslcData.LinkUri;
                paramsOSLCLinkList.Add(paramOSLCLink);
            }

            FilesystemClient client = FilesystemClient.DefaultInstance;
            // The update names the file by the sandbox path plus the path relative to it, and
            // GetResourcePropertyUpdates stores that relative path in filePath.
            string relativePath = client.GetRelativePath(filePath, sandboxPath);

            ParmsResourcePropertyUpdates updates = GetResourcePropertyUpdates(sandboxPath, relativePath);
            // Index 0 is the only change that GetResourcePropertyUpdates creates.
            updates.resourcePropertyChanges[0].oslcLinksAdditions = paramsOSLCLinkList.ToArray();

            UpdateOslcLinks(updates, sandboxPath, SCMUILibraryResources.AddOslcLinksProgress, SCMUILibraryResources.AddOslcLinks, SCMUILibraryResources.AddOslcLinksError, dispatcher);
        }
        /// <summary>
        /// Builds an update with exactly one property change for one file, and callers fill in
        /// additions or removals on that change. The filePath argument receives the path relative
        /// to the sandbox, not the OS path.
        /// </summary>
        private static ParmsResourcePropertyUpdates GetResourcePropertyUpdates(string sandboxPath, string filePath)
        {
            ParmsResourcePropertyUpdates updates = new ParmsResourcePropertyUpdates();
            updates.resourcePropertyChanges = new ParmsResourcePropertyChange[1];
            updates.resourcePropertyChanges[0] = new ParmsResourcePropertyChange();
            updates.resourcePropertyChanges[0].sandboxPath = sandboxPath;
            updates.resourcePropertyChanges[0].filePath = filePath;
            updates.invalidOSLCLinksDilemmaHandler = new ParmsInvalidOslcLinksDilemmaHandler();
            // Every update built here, whether for additions or removals, gives the same
            // "continue" answer to the invalid-OSLC-links case.
            updates.invalidOSLCLinksDilemmaHandler.generalInstruction = "continue";

            return updates;
        }
        /// <summary>
        /// Posts an update to the REST client for the sandbox. Adding and removing both use it and
        /// differ only in the update contents and in the progress, title and error texts passed in.
        /// </summary>
        private static void UpdateOslcLinks(ParmsResourcePropertyUpdates updates,
            String sandboxPath,
            String progressMessage,
            String errorTitle,
            String errorMessage,
            Dispatcher dispatcher)
        {

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<Object, ResourcePropertyChangeResultDTO> progress = new OperationRunner<Object, ResourcePropertyChangeResultDTO>(viewer);
            progress.IsBlocking = true;
            progress.Run(
                // RunWithProgress
                delegate(Object nullObject, IProgressMonitor monitor)
                {
                    // Work totals 5 units: 1 to get the sandbox's REST client and 4 for the post.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 5);
                    try
                    {
                        IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandboxPath, new SubProgressMonitor(monitor, 1));
                        return client.postResourceProperties(updates, new SubProgressMonitor(monitor, 4));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                // input
                null,
                // RunCompleted
                delegate(Object nullObject, ResourcePropertyChangeResultDTO result, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        com.ibm.team.foundation.ui.ExceptionHandler.Handle(errorTitle, errorMessage, error);
                        return;
                    }

                    // The post can succeed overall while individual links fail. Those failures get
                    // one generic error dialog, shown through dispatcher.Invoke so the WPF dialog
                    // is created on the dispatcher's thread.
                    if (result.OslcLinksFailures != null && result.OslcLinksFailures.Length > 0)
                    {
                        dispatcher.Invoke(
                            new ThreadStart(
                            delegate()
                            {
                                BasicMessageDialog dialog = new BasicMessageDialog(null, errorTitle, errorMessage,
                                                                    SystemIcons.Error, new MessageBoxResult[] { MessageBoxResult.OK }, MessageBoxResult.OK);
                                WPFUtil.ShowModalDialog(dialog);
                            }
                        ));
                    }
                }
            );
        }
        /// <summary>
        /// Maps a stream's owner to a project area id. A project area owner is looked up by UUID,
        /// and a team area owner by the project area that contains it. A null owner, any other
        /// owner type, or a lookup that finds nothing returns null.
        /// </summary>
        private static String GetProjectAreaForStream(WorkspaceDetailsDTO workspaceDetails, IProgressMonitor monitor)
        {
            if (workspaceDetails.Owner == null)
            {
                return null;
            }


            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceDetails.RepositoryURL);
                if (workspaceDetails.Owner.TypeName.Equals("com.ibm.team.process.ProjectArea"))
                {
                    ProjectAreaWorkingCopy pa = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repo, workspaceDetails.Owner.ItemId,
                        new SubProgressMonitor(monitor, 100));
                    if (pa != null)
                    {
                        return pa.DTO.ItemId;
                    }
                }
                else if (workspaceDetails.Owner.TypeName.Equals("com.ibm.team.process.TeamArea"))
                {
                    ProjectAreaWorkingCopy pa = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repo, workspaceDetails.Owner.ItemId,
                        new SubProgressMonitor(monitor, 100));
                    if (pa != null)
                    {
                        return pa.DTO.ItemId;
                    }
                }
                // Worked is reached only when no id was returned; on a match, the early return
                // still passes through finally.
                monitor.Worked(100);
            }
            finally
            {
                monitor.Done();
            }
            return null;

        }
        /// <summary>
        /// Resolves one flow target by fetching the target's workspace details; only a stream
        /// target yields a project area. A null entry or a workspace target gives null.
        /// </summary>
        private static String GetProjectAreaForWorkspaceEntry(WorkspaceFlowEntryDTO flowEntry, IProgressMonitor monitor)
        {
            String projectAreaId = null;
            try
            {
                // The null check sits inside try, so monitor.Done runs even though BeginWork was
                // never called.
                if (flowEntry == null)
                {
                    return null;
                }
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(flowEntry.RepositoryURL);

                WorkspaceDetailsDTO stream = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repo, flowEntry.WorkspaceItemId, false, false,
                                                                        new SubProgressMonitor(monitor, 60));
                monitor.Worked(60);
                if (stream.Stream)
                {
                    projectAreaId = GetProjectAreaForStream(stream, new SubProgressMonitor(monitor, 40));
                }

                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }
            return projectAreaId;
        }
        /// <summary>
        /// Picks the current outgoing and current incoming flow targets and tries the outgoing one
        /// first, falling back to the incoming one only when the outgoing gives no project area.
        /// Either may be null when no entry carries the flag.
        /// </summary>
        private static String GetProjectAreaForWorkspace(WorkspaceDetailsDTO workspaceDetails, IProgressMonitor monitor)
        {
            String projectAreaId = null;
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                WorkspaceFlowEntryDTO currentOutgoingFlow = null;
                WorkspaceFlowEntryDTO currentIncomingFlow = null;
                // If several entries carry a flag, the last one in FlowEntries wins. For example,
                // entries A (outgoing) and B (outgoing and incoming) give B as both the outgoing
                // and the incoming target.
                foreach (WorkspaceFlowEntryDTO flowEntry in workspaceDetails.FlowEntries)
                {
                    if (flowEntry.CurrentOutgoingFlow)
                    {
                        currentOutgoingFlow = flowEntry;
                    }
                    if (flowEntry.CurrentIncomingFlow)
                    {
                        currentIncomingFlow = flowEntry;
                    }
                }

                projectAreaId = GetProjectAreaForWorkspaceEntry(currentOutgoingFlow, new SubProgressMonitor(monitor, 60));
                monitor.Worked(60);
                // Example: if outgoing target X resolves to null and incoming target Y is a stream
                // owned by a team area, the id of that team area's project area is returned.
                if (projectAreaId == null)
                {
                    projectAreaId = GetProjectAreaForWorkspaceEntry(currentIncomingFlow, new SubProgressMonitor(monitor, 40));
                }

                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }
            return projectAreaId;

        }

        /// <summary>
        /// File-path entry point for opening or removing links, mirroring
        /// AddRelatedArtifactsToFile. It stops when the file's properties are null and otherwise
        /// resolves the repository from the share.
        /// </summary>
        public static void OpenOrRemoveRelatedArtifactsLinkedToFile(String filePath, string sandboxPath, bool remove, string errorTitle)
        {
            ResourcePropertiesDTO resourceProperties = GetResourceProperties(filePath, errorTitle, Dispatcher.CurrentDispatcher);
            if (resourceProperties == null)
            {

                return;
            }
            ITeamRepositoryClient teamRepositoryClient = TeamRepositoryClient.DefaultInstance;
            ITeamRepository repository = teamRepositoryClient.GetTeamRepositoryById(resourceProperties.Share.RepositoryId);
            OpenOrRemoveRelatedArtifactsLinkedToFile(repository, resourceProperties.Share.ContextItemId, filePath, sandboxPath, remove, Dispatcher.CurrentDispatcher);
        }


        /// <summary>
        /// remove selects the action. The dialog built for the file returns OslcResourceLink
        /// selections, which are either removed from the file in one update or opened one by one.
        /// </summary>
        public static void OpenOrRemoveRelatedArtifactsLinkedToFile(ITeamRepository repository, String workspaceItemId,
            String filePath, string sandboxPath, bool remove, Dispatcher dispatcher)
        {
            if (!GlobalContextUtil.LoginToRepository(ref repository, dispatcher))
            {
                return;
            }
            
            OpenOrRemoveRelatedArtifactsLinkedToFileDialog dialog =
                new OpenOrRemoveRelatedArtifactsLinkedToFileDialog(repository, sandboxPath, filePath, remove);
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);
            // Nothing happens unless the dialog was confirmed with at least one artifact selected.
            if (!dialog.DialogResult.GetValueOrDefault() || dialog.DialogResult == null 
                || dialog.SelectedArtifacts.Length == 0)
            {
                return;
            }
            GlobalContextComboData selectedGlobalContext = dialog.SelectedGlobalContext;
            if (remove)
            {
                List<ParamsOSLCLink> paramsOSLCLinkList = new List<ParamsOSLCLink>(dialog.SelectedArtifacts.Length);
                foreach(OslcResourceLink item in dialog.SelectedArtifacts)
                {
                    ParamsOSLCLink paramOSLCLink = new ParamsOSLCLink();
                    // Unlike adding, each removal uses the link's own Id as its link type, so
                    // links of different types can be removed in one update.
                    paramOSLCLink.linkType = item.Id;
                    paramOSLCLink.descLink = item.Uri;
                    paramsOSLCLinkList.Add(paramOSLCLink);
                }

                FilesystemClient client = FilesystemClient.DefaultInstance;
                string relativePath = client.GetRelativePath(filePath, sandboxPath);

                ParmsResourcePropertyUpdates updates = GetResourcePropertyUpdates(sandboxPath, relativePath);
                updates.resourcePropertyChanges[0].oslcLinksRemovals = paramsOSLCLinkList.ToArray();

                UpdateOslcLinks(updates, sandboxPath, SCMUILibraryResources.RemoveOslcLinksProgress, SCMUILibraryResources.RemoveOslcLinks, SCMUILibraryResources.RemoveOslcLinksError, dispatcher);
            }
            else//open
            {
                // Each selected link is opened separately, with the selected global context
                // appended as a query parameter when one was chosen. Example: link URI U and
                // context location L open U?oslc_config.context=L.
                foreach (OslcResourceLink item in dialog.SelectedArtifacts)
                {
                    StringBuilder sbLinkUri = new StringBuilder(item.Uri);
                    if (selectedGlobalContext != null)
                    {
                        sbLinkUri.Append("?oslc_config.context=");
                        sbLinkUri.Append(selectedGlobalContext.Context.LocationUri);
                    }
                    com.ibm.team.process.ui.utils.OpenArtifactUtil.OpenArtifact(null, sbLinkUri.ToString());
                }
            }
            
        }

       
    }
}
