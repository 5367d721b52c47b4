/*
 * Static helpers that wrap the filesystem REST client calls a change explorer needs. One call
 * obtains a client. Another sets up an explorer input, for opening change sets or comparing two
 * contexts, and returns its id. Further calls query components, structural changes, baselines and
 * the input name by that id, and DeallocateCE frees the input. Most wrappers follow one pattern:
 * begin work on the caller's monitor, pass a SubProgressMonitor to the single service call, and
 * call Done in a finally block. GetChangeSets also fills in missing OSLC links by querying the
 * repository's rich client service in batches. SaveChangeLog asks the user for options, builds the
 * request with SetChangeLogParms, fetches the log through an OperationRunner, and then shows a
 * message, copies the log to the clipboard or writes it to a file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.changeset.util
{
    /// <summary>
    /// A collection of helper methods for getting data from the FS service.
    /// </summary>
    public static class ChangeSetExplorerUtil
    {
        /// <summary>
        /// Get the FS client
        /// </summary>
        /// <param name="monitor">progress</param>
        /// <returns>the client</returns>
        public static IFilesystemRestClient GetClient(IProgressMonitor monitor)
        {
            // Reserves 20 units on the caller's monitor and hands a 10-unit sub-monitor to the
            // overload without a local file area, so the returned client has no workspace context.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.FetchingClient, 20);

            return GetFileSystemRestClient(new SubProgressMonitor(monitor, 10));
        }

        /// <summary>
        /// Get the FS client
        /// </summary>
        /// <param name="localFileArea">Path - if not null the client will have workspace context</param>
        /// <param name="monitor">progress</param>
        /// <returns>the client</returns>
        public static IFilesystemRestClient GetFileSystemRestClient(string localFileArea, IProgressMonitor monitor)
        {
            // ProgressMonitorUtil.BeginWork returns the monitor to use from here on, and it
            // replaces the parameter. All 10 units go to the single service call through a
            // SubProgressMonitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.FetchingClient, 10);

            IFilesystemRestClient result = null;
            try
            {
                // If the manager throws, the exception propagates to the caller after the finally
                // block below has closed the monitor.
                result = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(localFileArea, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                // Done runs in finally so progress is closed whether the lookup succeeds or
                // throws.
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Get the FS client
        /// </summary>
        /// <param name="monitor">progress</param>
        /// <returns>the client</returns>
        public static IFilesystemRestClient GetFileSystemRestClient(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.FetchingClient, 10);

            IFilesystemRestClient result = null;
            try
            {
                // Same as the overload above, but no local file area is passed to the manager.
                result = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Sets up the change explorer for viewing a single set of changesets
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="rURL">Repository URL</param>
        /// <param name="changeSetIDs">ChangeSet item IDS</param>
        /// <param name="monitor">Progress</param>
        /// <returns>the open ce id</returns>
        public static string SetupForOpen(IFilesystemRestClient client, string rURL, string[] changeSetIDs, IProgressMonitor monitor)
        {
            // The id returned here is the value the other CE queries take as inputId, and the
            // value DeallocateCE takes to release the input.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforOpen, 10);
            string uuid = null;
            try
            {
                ParmsOpenCE parms = new ParmsOpenCE();
                parms.repositoryUrl = rURL;
                parms.changeSetItemIds = changeSetIDs;
                // Only the repository URL and change set item ids are sent. Every other field of
                // ParmsOpenCE keeps its default.
                uuid = client.postOpenCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return uuid;
        }

        /// <summary>
        /// Sets up the change explorer for comparing two sets of folder hierarchies
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="contextA">Source Context</param>
        /// <param name="contextB">Target Context</param>
        /// <param name="componentID">Component ID</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The compare CE</returns>
        public static string SetupForCompare(IFilesystemRestClient client, ParmsContext contextA, ParmsContext contextB, string componentID, IProgressMonitor monitor)
        {
            // Passing null for componentIDs leaves includedComponents unset in the compare
            // request.
            return SetupForCompare(client, contextA, contextB, componentID, null, monitor);
        }

        /// <summary>
        /// Sets up the change explorer for comparing two sets of folder hierarchies
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="contextA">Source Context</param>
        /// <param name="contextB">Target Context</param>
        /// <param name="componentID">Component ID</param>
        /// <param name="componentIDs">Component IDs</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The compare CE</returns>
        public static string SetupForCompare(
                IFilesystemRestClient client,
                ParmsContext contextA,
                ParmsContext contextB,
                string componentID,
                string[] componentIDs,
                IProgressMonitor monitor)
        {
            // context1 and context2 receive contextA and contextB in that order, so swapping the
            // arguments swaps the source and target of the comparison.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforCompare, 10);
            string uuid = null;
            try
            {
                ParmsCompareCE parms = new ParmsCompareCE();
                parms.context1 = contextA;
                parms.context2 = contextB;
                parms.component = componentID;
                // A null array and an empty array both leave includedComponents unset, so an empty
                // array is never sent as an explicit, empty component filter.
                if (componentIDs != null && componentIDs.Length > 0)
                {
                    parms.includedComponents = componentIDs;
                }
                // The returned id identifies the compare input and must be passed to DeallocateCE
                // when the explorer no longer needs it.
                uuid = client.postCompareCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return uuid;
        }

        /// <summary>
        /// Removes the given CE from memory
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="uuid">UUID</param>
        /// <param name="monitor">Progress</param>
        public static void DeallocateCE(IFilesystemRestClient client, string uuid, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.InitializingExplorer, 10);
            try
            {
                // A null uuid skips the service call. Deallocating after a setup that failed and
                // left the id null only opens and closes progress.
                if (uuid != null)
                {
                    ParmsDeallocateCE parms = new ParmsDeallocateCE();
                    parms.inputID = uuid;
                    // After this call the uuid should not be used for further CE queries such as
                    // GetComponent or GetStructuralChanges.
                    client.postDeallocateCE(parms, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                monitor.Done();
            }
        }






        /// <summary>
        /// Get the list of components that are in the conflicting changesets
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="uuid">UUID</param>
        /// <param name="isIncoming">Direction filter</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The component dtos</returns>
        public static CESyncDTO GetComponent(IFilesystemRestClient client, string uuid, bool isIncoming, IProgressMonitor monitor)
        {
            // Sends the input id and direction only. isIncoming picks which side of the input the
            // components are read from.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingComponents, 10);
            CESyncDTO components = null;
            try
            {
                ParmsGetComponentsCE parms = new ParmsGetComponentsCE();
                parms.inputId = uuid;
                parms.incoming = isIncoming;
                // The DTO comes back unchanged, and it is null only if the client returns null.
                components = client.getComponentsCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return components;
        }

        /// <summary>
        /// Get all the structural changes for the change explorer
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="uuid">UUID</param>
        /// <param name="isIncoming">Direction filter</param>
        /// <param name="componentID">Component ID</param>
        /// <param name="settings">Additional filters</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The change sets and versionables</returns>
        public static ChangeSetSyncDTO GetStructuralChanges(IFilesystemRestClient client, string uuid, bool isIncoming, string componentID, ParmsResolveChangeSet settings, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingStructuralChanges, 10);
            ChangeSetSyncDTO allChanges = null;
            try
            {
                // settings is passed through as given. A caller can build it with
                // GetParmsResolveChangeSet to control the context and whether changes and folders
                // are included.
                ParmsGetStructuralChangesCE parms = new ParmsGetStructuralChangesCE
                {
                    inputId = uuid,
                    incoming = isIncoming,
                    componentItemId = componentID,
                    settings = settings
                };
                // The result is returned as the client gives it, with no post-processing, unlike
                // GetChangeSets.
                allChanges = client.getStructuralChangesCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return allChanges;
        }

        /// <summary>
        /// Get the changed component data for a given top level item
        /// </summary>
        /// <param name="client">FS client</param>
        /// <param name="uuid">own uuid</param>
        /// <param name="isIncoming">Direction filter</param>
        /// <param name="componetID">changed component id</param>
        /// <param name="monitor">Progress</param>
        /// <returns>comparable data for the given changed component</returns>
        public static CEComponentSyncDTO GetChangedComponent(
                IFilesystemRestClient client,
                string uuid,
                bool isIncoming,
                string componetID,
                IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingComponents, 10);
            CEComponentSyncDTO componentChanges = null;
            try
            {
                // Targets a single component of the input, identified by componetID, in the chosen
                // direction.
                ParmsGetChangedComponentCE parms = new ParmsGetChangedComponentCE();
                parms.componentItemId = componetID;
                parms.inputId = uuid;
                parms.incoming = isIncoming;
                componentChanges = client.getChangedComponentCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return componentChanges;
        }


        /// <summary>
        /// Get changesets
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="parms">Parameters</param>
        /// <param name="monitor">Progress</param>
        /// <returns>changesets correspondng to the given selection</returns>
        public static ChangeSetSyncDTO[] GetChangeSets(IFilesystemRestClient client, ParmsGetChangeSets parms, IProgressMonitor monitor)
        {
            // Progress is split into 10-unit steps: the fetch through a sub-monitor, a Worked call
            // after it, the link lookup through a sub-monitor, and a final Worked call once links
            // are merged.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 30);
            ChangeSetSyncDTO[] changeSets = null;
            try
            {
                changeSets = client.getChangeSets(parms, new SubProgressMonitor(monitor, 10));
                monitor.Worked(10);

                // A null result from the client skips link enrichment, and null is returned to the
                // caller.
                if (changeSets != null)
                {
                    // Collects every returned change set id in response order, including ids of
                    // change sets that already carry links.
                    List<string> list = new List<string>(changeSets.Length);
                    foreach (ChangeSetSyncDTO changeSet in changeSets)
                    {
                        list.Add(changeSet.ChangeSetItemId);
                    }

                    // Links are looked up in the repository named by parms.repositoryUrl, which
                    // must be the repository the change sets came from for the ids to match.
                    IDictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]> links = GetOSLCLinks(list.ToArray(), parms.repositoryUrl, new SubProgressMonitor(monitor, 10));
                    if (links != null)
                    {
                        foreach (ChangeSetSyncDTO changeSet in changeSets)
                        {
                            // Only change sets with no links of their own are filled in. Links
                            // already present on a DTO are kept as they are.
                            if (changeSet.OslcLinks == null)
                            {
                                com.ibm.team.scm.rich.rest.dto.ScmOslcLink[] oslcLinks;
                                // Ids absent from the dictionary, because the repository returned
                                // no links or no entry for them, leave OslcLinks null.
                                if (links.TryGetValue(changeSet.ChangeSetItemId, out oslcLinks) && oslcLinks != null)
                                {
                                    // Each repository link is copied field by field into a new
                                    // OslcLinkDTO in the same order. TargetComment becomes
                                    // LocalDescription.
                                    OslcLinkDTO[] newOslcLinks = new OslcLinkDTO[oslcLinks.Length];
                                    for (int i = 0; i < oslcLinks.Length; ++i)
                                    {
                                        newOslcLinks[i] = new OslcLinkDTO
                                        {
                                            LinkTypeId = oslcLinks[i].LinkTypeId,
                                            TargetContentType = oslcLinks[i].TargetContentType,
                                            TargetExtraInfo = oslcLinks[i].TargetExtraInfo,
                                            TargetUri = oslcLinks[i].TargetUri,
                                            LocalDescription = oslcLinks[i].TargetComment
                                        };
                                    }
                                    changeSet.OslcLinks = newOslcLinks;
                                }
                            }
                        }
                    }
                    monitor.Worked(10);
                }
            }
            finally
            {
                monitor.Done();
            }
            return changeSets;
        }

        /// <summary>
        /// Get the related oslc links for the given changesets.
        /// </summary>
        /// <param name="changeSetIDs">the changesets</param>
        /// <param name="repositoryURL">the repository URL</param>
        /// <param name="monitor">Progress</param>
        /// <returns>the oslc links keyed by changeset item id</returns>
        private static IDictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]> GetOSLCLinks(string[] changeSetIDs, string repositoryURL, IProgressMonitor monitor)
        {
            // The dictionary starts empty and is returned even when no batch yields any links, so
            // callers see an empty map rather than null.
            var result = new Dictionary<string, com.ibm.team.scm.rich.rest.dto.ScmOslcLink[]>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 70);
            // The same value, 50, is passed to Util.GetSmallLists along with the ids and used as
            // the progress budget shared among the lists it returns.
            int work = 50;
            List<List<string>> smallerLists = Util.GetSmallLists(new List<string>(changeSetIDs), work);
            try
            {
                // The connection is found by repository URL, and every batch below goes through
                // the rich client REST service of that one repository.
                var connection = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);

                var sm = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(connection);
                var scmRichClientService = sm.GetModeledRestServiceInterface<com.ibm.team.scm.common.rest.IScmRichClientRestService>();
                // Integer division spreads the budget over the lists. With 3 lists each gets 50 /
                // 3 = 16 units. Math.Max keeps the divisor at least 1 if no lists come back.
                int oneWork = work / Math.Max(smallerLists.Count, 1);
                foreach (var list in smallerLists)
                {
                    // Requests only links: excludeChanges is true and includeReasons false, so the
                    // responses stay small.
                    var getChangeSetsParameters = new com.ibm.team.scm.common.rest.ParmsGetChangeSets { changeSetItemIds = list.ToArray(), includeOslcLinks = true, includeReasons = false, excludeChanges = true };
                    // Each batch is a separate service call. An exception in any batch leaves the
                    // loop, runs Done and propagates, and links gathered so far are not returned.
                    var results = scmRichClientService.getChangeSets(getChangeSetsParameters, new SubProgressMonitor(monitor, oneWork));
                    if (results != null && results.ChangeSets != null)
                    {
                        foreach (var changeSet in results.ChangeSets)
                        {
                            // Change sets with null links are skipped and never become keys. For a
                            // duplicate item id the first entry seen is kept and later ones are
                            // ignored.
                            if (changeSet.OslcLinks != null && !result.ContainsKey(changeSet.ItemId))
                            {
                                result.Add(changeSet.ItemId, changeSet.OslcLinks);
                            }
                        }
                    }
                    // Besides the sub-monitor given to the call, each batch also reports oneWork
                    // directly on this monitor.
                    monitor.Worked(oneWork);
                }
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Check if any of the selected changesets has related changesets
        /// </summary>
        /// <param name="repositoryUrl">The url for the repository</param>
        /// <param name="changeSetIds">The selected changesets</param>
        /// <param name="monitor">to track progress</param>
        /// <returns>true if any has predecessor or sucessor</returns>
        public static bool HasRelatedChangeSets(string repositoryUrl, string[] changeSetIds, IProgressMonitor monitor)
        {
            // BeginWork is called on the monitor itself, so a null monitor throws here. The other
            // helpers go through ProgressMonitorUtil.BeginWork instead.
            monitor.BeginWork(ChangeSetExplorerResources.LoadingChangeSets, 10);
            try
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.repositoryUrl = repositoryUrl;
                parms.changeSetItemIds = changeSetIds;
                // includeLinked asks for linked change sets as well, and the settings turn off
                // changes, folders and OSLC links because only the DTO count and source ids
                // matter.
                parms.includeLinked = true;
                parms.settings = new ParmsResolveChangeSet()
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false,
                    includeOslcLinks = false
                };
                ChangeSetSyncDTO[] dtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs(
                        parms, new SubProgressMonitor(monitor, 8));
                // A null result or a count that differs from the request is treated as related.
                // For example, 2 ids requested and 3 DTOs returned means a linked change set came
                // back.
                if (dtos == null || dtos.Length != changeSetIds.Length)
                {
                    return true;
                }
                foreach (ChangeSetSyncDTO dto in dtos)
                {
                    // A DTO whose OriginalSource has a SourceId also counts as related, and the
                    // method returns at the first such DTO.
                    if (dto.OriginalSource != null && dto.OriginalSource.SourceId != null)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached only when the counts match and no DTO has a source id.
            return false;
        }



        /// <summary>
        /// Get the baselines for the change explorer.
        /// </summary>
        /// <param name="client">FS client</param>
        /// <param name="parms">parameters</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The baselines DTO</returns>
        public static CEBaselineSyncDTO GetBaselines(IFilesystemRestClient client, ParmsGetBaselineChangesCE parms, IProgressMonitor monitor)
        {
            // This overload queries baseline changes of an explorer input through
            // ParmsGetBaselineChangesCE. The overload below lists baselines through
            // ParmsGetBaselines.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingBaselines, 10);
            CEBaselineSyncDTO baselines = null;
            try
            {
                // parms is sent unchanged, so the caller sets the input id and any other fields.
                baselines = client.getBaselineChangesCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return baselines;
        }

        /// <summary>
        /// Get a list of the baselines
        /// </summary>
        /// <param name="client">FS client</param>
        /// <param name="parms">parameters</param>
        /// <param name="monitor">Progress</param>
        /// <returns>The baselines</returns>
        public static GetBaselinesDTO GetBaselines(IFilesystemRestClient client, ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingBaselines, 10);
            GetBaselinesDTO baselines = null;
            try
            {
                // Like the overload above, but it calls getBaselines and returns a
                // GetBaselinesDTO.
                baselines = client.getBaselines(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return baselines;
        }

        /// <summary>
        /// Get the item name for the source of the input
        /// </summary>
        /// <param name="client">FS Client</param>
        /// <param name="inputId">the input uuid</param>
        /// <param name="monitor">Progress</param>
        /// <returns>Source Input Name</returns>
        public static string GetInputName(IFilesystemRestClient client, string inputId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.FetchingInput, 10);

            string input = null;
            try
            {
                ParmsInputNameCE parms = new ParmsInputNameCE();
                parms.inputID = inputId;
                // The monitor returned by BeginWork is passed straight to the service call instead
                // of a SubProgressMonitor, and Done below closes that same monitor.
                input = client.getInputNameCE(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
            return input;

        }

        /// <summary>
        /// Get the ParmsResolveChangeSet that was created and displayed in the ClientSettingsDialog.
        /// </summary>
        /// <param name="context">OPTIONAL: Can be null if matching components don't matter.</param>
        /// <param name="includeFoldersInChangeLists">include folders in the changeset dtos (just 'true' for the get change sets FS service call)</param>
        /// <param name="includeChanges">whether or not to include file changes in the changeset dtos</param>
        /// <param name="fileStatesPath">not used</param>
        /// <returns>all the resolving settings</returns>
        public static ParmsResolveChangeSet GetParmsResolveChangeSet(ParmsContext context,
                bool includeFoldersInChangeLists,
                bool includeChanges, string fileStatesPath)
        {
            // Only context and the two flags are set. Every other field, such as includeOslcLinks,
            // keeps its default.
            ParmsResolveChangeSet parmsResolveChangeSet = new ParmsResolveChangeSet()
            {
                context = context,
                includeChanges = includeChanges,
                includeFoldersInChangeLists = includeFoldersInChangeLists,
            };

            return parmsResolveChangeSet;
        }


        /// <summary>
        /// Get the ParmsContext that was created and displayed in the ClientSettingsDialog.
        /// </summary>
        /// <param name="itemID">The itemId of the start of the context.  Is Required</param>
        /// <param name="repositoryURL">The url for the repository
        /// (https://repo.example:[port]/[context-root]/repo/). Is Required</param>
        /// <param name="type">The type of object we are getting.</param>
        /// <returns>all the context settings</returns>
        public static ParmsContext GetParmsContext(string itemID,
                string repositoryURL,
                string type)
        {
            // Builds the context from the three values as given, with no checks for null or for
            // URL format.
            ParmsContext parmsContext = new ParmsContext()
            {
                itemId = itemID,
                repositoryUrl = repositoryURL,
                type = type,
            };

            return parmsContext;
        }



        /// <summary>
        /// Save the change log after getting user inputs on how they would like
        /// the change log to be formated.
        ///
        /// </summary>
        /// <param name="progressViewer">For the progress monitor</param>
        /// <param name="inputUUID">the uuid to use for the change log</param>
        public static void SaveChangeLog(IProgressViewer progressViewer, string inputUUID)
        {
            // The options dialog is modal, and nothing else happens unless DialogResult is true.
            // DialogResult is a nullable bool, so both false and null cancel.
            SaveChangeLogOptionsView view = new SaveChangeLogOptionsView();
            WPFUtil.ShowModalDialog(view);
            if (view.DialogResult == true)
            {
                // Both delegates below read userSelection directly. The selection argument passed
                // to them is the same object.
                ChangeLogParms userSelection = view.ChangeLogOptions.Parms;
                OperationRunner<ChangeLogParms, string> runner = new OperationRunner<ChangeLogParms, string>(progressViewer);
                // The first delegate produces the change log string, and the second receives that
                // result together with the cancellation flag and any error.
                runner.Run(delegate(ChangeLogParms selection, IProgressMonitor monitor)
                {
                    // The runner supplies the monitor. Done in finally closes it whether or not
                    // the fetch throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SaveChangeLog, 10);
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    try
                    {
                        // Parameters are built from the input id and the user's choices before the
                        // service call.
                        ParmsChangeLogCE parms = SetChangeLogParms(inputUUID, userSelection);
                        return client.getChangeLogString(parms, new SubProgressMonitor(monitor, 40));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                userSelection,
                delegate(ChangeLogParms selection, string result, bool isCancelled, Exception error)
                {
                    // On cancellation nothing is shown, copied or written.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        // Fetch errors go to ExceptionHandler under the SaveChangeLog title, and
                        // no output is produced.
                        ExceptionHandler.HandleException(ChangeSetExplorerResources.SaveChangeLog, ChangeSetExplorerResources.ErrorFetchingChangeLog, error);
                    }
                    else
                    {
                        String changeLogString = (String)result;
                        // A null or empty log means there is nothing to report. A message is shown
                        // for Incoming or Outgoing. For Both the dialog stays null and nothing is
                        // shown.
                        if (String.IsNullOrEmpty(changeLogString))
                        {
                            BasicMessageDialog dialog = null;
                            switch (userSelection.ShowTargets)
                            {
                                case ChangeLogParms.FlowDirection.Incoming:
                                    dialog = new BasicMessageDialog(null, ChangeSetExplorerResources.NoIncoming,
                                    ChangeSetExplorerResources.NoIncomingMessage, System.Drawing.SystemIcons.Information,
                                    BasicMessageDialog.OK, MessageBoxResult.OK);
                                    break;
                                case ChangeLogParms.FlowDirection.Outgoing:
                                    dialog = new BasicMessageDialog(null, ChangeSetExplorerResources.NoOutgoing,
                                    ChangeSetExplorerResources.NoOutgoingMessage, System.Drawing.SystemIcons.Information,
                                    BasicMessageDialog.OK, MessageBoxResult.OK);
                                    break;
                            }
                            if (dialog != null)
                            {
                                WPFUtil.ShowModalDialog(dialog);
                            }
                        }
                        else if (userSelection.SaveToClipboard)
                        {
                            // The clipboard takes precedence: when SaveToClipboard is set,
                            // AreaLocation is ignored even if it is filled in.
                            Clipboard.SetText(changeLogString);
                        }
                        else if (userSelection.AreaLocation != null)
                        {
                            // The StreamWriter(string) constructor creates the file or overwrites
                            // an existing one, and Close flushes the text to disk.
                            System.IO.StreamWriter file = new System.IO.StreamWriter(userSelection.AreaLocation);
                            file.Write(changeLogString);
                            file.Close();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Sets up the change log parameters for the given user selection.
        ///
        /// </summary>
        /// <param name="inputUUID">the inputs uuid</param>
        /// <param name="userSelection">the user selections</param>
        /// <returns>set up parmameters</returns>
        public static ParmsChangeLogCE SetChangeLogParms(String inputUUID, ChangeLogParms userSelection)
        {
            // Maps the dialog options onto the change log request. Each show-detail flag is forced
            // false when its parent section is excluded.
            ParmsChangeLogCE result = new ParmsChangeLogCE();
            result.inputID = inputUUID;
            result.includeComponents = userSelection.IncludeComponents;
            result.includeBaselines = userSelection.IncludeBaselines;
            // For example, IncludeBaselines false with IncludeBaselinesCreator true gives
            // showBaselineCreator false, because the ternary checks includeBaselines, which was
            // set on the line above.
            result.showBaselineCreator = result.includeBaselines ? userSelection.IncludeBaselinesCreator : false;
            result.showBaselineCreationDate = result.includeBaselines ? userSelection.IncludeBaselinesCreationDate : false;
            result.includeChangeSets = userSelection.IncludeChangeSets;
            result.showChangeSetCreator = result.includeChangeSets ? userSelection.IncludeChangeSetsCreator : false;
            result.showChangeSetCreationDate = result.includeChangeSets ? userSelection.IncludeChangeSetsCreationDate : false;
            // One option, ShowChildWorkItems, drives both the work item and the OSLC link display
            // under change sets.
            result.showChangeSetWorkItems = userSelection.ShowChildWorkItems;
            result.showChangeSetOslcLinks = userSelection.ShowChildWorkItems;
            // Likewise, IncludeWorkItems sets both includeWorkItems and includeOslcLinks.
            result.includeWorkItems = userSelection.IncludeWorkItems;
            result.includeOslcLinks = userSelection.IncludeWorkItems;
            // IncludeFSChanges drives showVersionables, includeVersionIdentifiers and
            // includePaths. showVersionIDs simply mirrors showVersionables.
            result.showVersionables = userSelection.IncludeFSChanges;
            result.includeVersionIdentifiers = userSelection.IncludeFSChanges;
            result.showVersionIDs = result.showVersionables ? true : false;
            result.showFullVersionIDs = result.showVersionables ? userSelection.IncludeVersionIds : false;
            result.includePaths = userSelection.IncludeFSChanges;
            // includePaths and showVersionables both come from IncludeFSChanges, so this
            // assignment gives showFullVersionIDs the same value as the one above.
            result.showFullVersionIDs = result.includePaths ? userSelection.IncludeVersionIds : false;
            result.pruneEmptyDirections = userSelection.HideEmptyDirections;
            result.pruneUnchangedComponents = userSelection.HideUnchangedComps;
            result.outputInCSV = userSelection.OutputInCSV;

            // Turns the re-root depth into the string the service expects. Disabled sends null,
            // and any value not listed leaves the field at its default.
            switch (userSelection.ReRootDepth)
            {
                case Depth.Disabled:
                    result.workitemRerootDepth = null;
                    break;
                case Depth.Root:
                    result.workitemRerootDepth = "clentry_root";
                    break;
                case Depth.FlowDirections:
                    result.workitemRerootDepth = "clentry_direction";
                    break;
                case Depth.Components:
                    result.workitemRerootDepth = "clentry_component";
                    break;
                case Depth.Baselines:
                    result.workitemRerootDepth = "clentry_baseline";
                    break;
            }
            // Contributor name and date formats are passed through exactly as the dialog supplies
            // them.
            result.contribFormat = userSelection.ContributorName;
            result.dateFormat = userSelection.Date;
            // A single direction hides direction nodes. Both also turns on showDirectionNodes and
            // includeDirection, which the single-direction cases leave at their defaults.
            switch (userSelection.ShowTargets)
            {
                case ChangeLogParms.FlowDirection.Incoming:
                    result.flowDirection = "incoming";
                    result.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Outgoing:
                    result.flowDirection = "outgoing";
                    result.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Both:
                    result.flowDirection = "incoming_outgoing";
                    result.showDirectionNodes = true;
                    result.includeDirection = true;
                    break;
            }
            // Item ids are set last and do not depend on any other option.
            result.showItemIDs = userSelection.IncludeItemIds;
            return result;
        }
    }
}
