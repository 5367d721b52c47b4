/*
 * Static helpers that wrap filesystem REST client calls in progress-monitor bookkeeping. The usual
 * path is to obtain a client, allocate a server-side input with SetupForOpen or SetupForCompare,
 * and keep the returned ID. That ID is then passed to GetComponent, GetStructuralChanges,
 * GetChangedComponent and GetInputName, and finally to DeallocateCE to release the input. Most
 * wrappers begin work on the monitor, hand a SubProgressMonitor to the service call, and call Done
 * in a finally block, so the monitor is finished even when the call throws and the exception
 * propagates. GetChangeSets also fills in OSLC links that it fetches separately from the
 * repository's SCM rich-client REST service.
 */
using com.ibm.team.filesystem.client;
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.rest;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using Ext = com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using ParmsGetChangeSets = com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets;

namespace com.ibm.team.filesystem.ui.data
{
    public static class ChangeSetExplorerUtil
    {       
        /// <summary>
        /// Begins 20 units and hands a 10-unit sub-monitor to GetFileSystemRestClient, which
        /// finishes only that sub-monitor; the caller's monitor is not marked done here.
        /// </summary>
        public static IFilesystemRestClient GetClient(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingClient, 20);
            return GetFileSystemRestClient(new SubProgressMonitor(monitor, 10));
        }

        /// <summary>
        /// Asks the default FSServiceInterfaceManager for a client tied to the given local file
        /// area, giving the whole 10-unit budget to the sub-monitor. If the lookup throws, client
        /// stays null, Done still runs, and the exception reaches the caller.
        /// </summary>
        public static IFilesystemRestClient GetFileSystemRestClient(string localFileArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingClient, 10);
            IFilesystemRestClient client = null;
            try
            {
                client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(localFileArea, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return client;
        }

        /// <summary>
        /// Same as the overload above, but without a local file area, so the manager chooses the
        /// client on its own.
        /// </summary>
        public static IFilesystemRestClient GetFileSystemRestClient(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingClient, 10);
            IFilesystemRestClient client = null;
            try
            {
                client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return client;
        }
        
        /// <summary>
        /// Posts the repository URL and change set item IDs and returns the string the service
        /// assigns. Later calls use that string as their inputId, and DeallocateCE uses it to
        /// release the input.
        /// </summary>
        public static string SetupForOpen(IFilesystemRestClient client, string rURL, String[] changeSetIDs, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.SettingUpCEforOpen, 10);
            string uuid = null;
            try
            {
                ParmsOpenCE parms = new ParmsOpenCE();
                parms.repositoryUrl = rURL;
                parms.changeSetItemIds = changeSetIDs;
                uuid = client.postOpenCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return uuid;
        }

        /// <summary>
        /// Passes null for componentIDs, so the compare request carries no includedComponents list.
        /// </summary>
        public static string SetupForCompare(IFilesystemRestClient client, ParmsContext contextA,
            ParmsContext contextB, String componentID, IProgressMonitor monitor)
        {
            return SetupForCompare(client, contextA, contextB, componentID, null, monitor);
        }

        public static string SetupForCompare(IFilesystemRestClient client, ParmsContext contextA,
            ParmsContext contextB,
            String componentID, 
            String[] componentIDs,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.SettingUpCEforCompare, 10);
            string uuid = null;
            try
            {
                ParmsCompareCE parms = new ParmsCompareCE();
                parms.context1 = contextA;
                parms.context2 = contextB;
                parms.component = componentID;
                // A null or empty array leaves includedComponents as the new ParmsCompareCE had
                // it, so an empty array is never sent as an explicit empty list.
                if (componentIDs != null && componentIDs.Length > 0)
                {
                    parms.includedComponents = componentIDs;
                }
                uuid = client.postCompareCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return uuid;
        }

        public static void DeallocateCE(IFilesystemRestClient client, string uuid, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.InitializingExplorer, 10);
            try
            {
                // A null uuid skips the post but still calls Done, so callers can call this
                // unconditionally, even when setup failed and left the ID null.
                if (uuid != null)
                {
                    ParmsDeallocateCE parms = new ParmsDeallocateCE();
                    parms.inputID = uuid;
                    client.postDeallocateCE(parms, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the components of an allocated input for the incoming or outgoing direction
        /// chosen by isIncoming.
        /// </summary>
        public static CESyncDTO GetComponent(IFilesystemRestClient client, string uuid, Boolean isIncoming, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingComponents, 10);
            CESyncDTO components = null;
            try
            {
                ParmsGetComponentsCE parms = new ParmsGetComponentsCE();
                parms.inputId = uuid;
                parms.incoming = isIncoming;
                components = client.getComponentsCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return components;
        }


        /// <summary>
        /// Call service to get structural Changes
        /// </summary>
        public static ChangeSetSyncDTO GetStructuralChanges(IFilesystemRestClient client, string uuid, Boolean isIncoming,
            String componentID, ParmsResolveChangeSet settings, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingStructuralChanges, 10);
            ChangeSetSyncDTO changesets = null;
            try
            {
                // The settings object is passed through unchanged; GetParmsResolveChangeSet is one
                // way to build it.
                ParmsGetStructuralChangesCE parms = new ParmsGetStructuralChangesCE(); 
                parms.inputId = uuid;
                parms.incoming = isIncoming;
                parms.componentItemId = componentID;
                parms.settings = settings;
                changesets = client.getStructuralChangesCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return changesets;
        }
    
        /// <summary>
        /// The componetID argument becomes componentItemId, narrowing the query to one component of
        /// the given input.
        /// </summary>
        public static CEComponentSyncDTO GetChangedComponent(IFilesystemRestClient client, string uuid, Boolean isIncoming,
            String componetID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingComponents, 10);
            CEComponentSyncDTO comp = null;
            try
            {
                ParmsGetChangedComponentCE parms = new ParmsGetChangedComponentCE();
                parms.componentItemId = componetID;
                parms.inputId = uuid;
                parms.incoming = isIncoming;
                comp = client.getChangedComponentCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return comp;
        }

        /// <summary>
        /// Fetches change sets, collects their IDs, looks up OSLC links for all of them in one
        /// batch request, and copies links onto change sets that came back without any. The work
        /// reported is a 10-unit sub-monitor and Worked(10) for the fetch, and a 10-unit
        /// sub-monitor and Worked(10) for the link step. The link step runs only when the first
        /// call returns a non-null array.
        /// </summary>
        public static ChangeSetSyncDTO[] GetChangeSets(IFilesystemRestClient client, ParmsGetChangeSets parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingChangeSets, 30);
            ChangeSetSyncDTO[] changesets = null;
            try
            {
                changesets = client.getChangeSets(parms, new SubProgressMonitor(monitor, 10));
                monitor.Worked(10);
                if (changesets != null)
                {
                    // IDs are collected in result order; a repeated ID is harmless because
                    // GetOSLCLinks keeps only the first entry per item ID.
                    List<String> idList = new List<string>(changesets.Length);
                    foreach (ChangeSetSyncDTO cs in changesets)
                    {
                        idList.Add(cs.ChangeSetItemId);
                    }
                    IDictionary<String, Ext.ScmOslcLink[]> oslcs = GetOSLCLinks(idList.ToArray(), parms.repositoryUrl, new SubProgressMonitor(monitor, 10));
              
                    if (oslcs != null)
                    {
                        foreach (ChangeSetSyncDTO cs in changesets)
                        {
                            Ext.ScmOslcLink[] links;
                            // Links already present on a change set are never replaced. A change
                            // set whose ID is missing from the map keeps a null OslcLinks.
                            if (cs.OslcLinks == null && oslcs.TryGetValue(cs.ChangeSetItemId, out links))
                            {
                                if (links != null)
                                {
                                    // Each SCM link becomes an OslcLinkDTO, with TargetComment
                                    // mapped to LocalDescription and the other four fields copied
                                    // by name.
                                    OslcLinkDTO[] local_links = new OslcLinkDTO[links.Length];
                                    for (int i = 0; i < links.Length; i++)
                                    {
                                        local_links[i] = new OslcLinkDTO
                                        {
                                            LinkTypeId = links[i].LinkTypeId,
                                            TargetContentType = links[i].TargetContentType,
                                            TargetExtraInfo = links[i].TargetExtraInfo,
                                            TargetUri = links[i].TargetUri,
                                            LocalDescription = links[i].TargetComment
                                        };
                                    }
                                    cs.OslcLinks = local_links;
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
            return changesets;
        }

        /// <summary>
        /// Resolves the team repository from the URL, obtains its IScmRichClientRestService proxy,
        /// and requests the given change sets with OSLC links on and reasons and changes off. It
        /// returns a map from item ID to links. When the service returns nothing, the map is empty
        /// rather than null.
        /// </summary>
        private static IDictionary<String, Ext.ScmOslcLink[]> GetOSLCLinks(String[] changeSetIDs, String repositoryURL, IProgressMonitor monitor)
        {
            Dictionary<String, Ext.ScmOslcLink[]> OSLCs = new Dictionary<string, Ext.ScmOslcLink[]>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingChangeSets, 20);
            try
            {
                ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
                IScmRichClientRestService proxy = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(teamRepository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                com.ibm.team.scm.common.rest.ParmsGetChangeSets parms = new com.ibm.team.scm.common.rest.ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIDs;
                parms.includeOslcLinks = true;
                parms.includeReasons = false;
                parms.excludeChanges = true;// Don't need to retrieving changes for the links
                monitor.Worked(5);
                Ext.ScmChangeSetList list = proxy.postGetChangeSets(parms, new SubProgressMonitor(monitor, 10));
                if (list != null && list.ChangeSets != null)
                {
                    foreach (Ext.ScmChangeSet cs in list.ChangeSets)
                    {
                        // Change sets without links are skipped. A duplicate item ID keeps the
                        // first entry, which also avoids the exception Dictionary.Add throws on an
                        // existing key.
                        if (cs.OslcLinks != null && !OSLCs.ContainsKey(cs.ItemId))
                        {
                            OSLCs.Add(cs.ItemId, cs.OslcLinks);
                        }
                    }
                }
                monitor.Worked(10);
            }
            finally
            {
                monitor.Done();
            }
            return OSLCs;
        }

        /// <summary>
        /// Returns true when the given change sets have related change sets. It requests them with
        /// includeLinked set and with changes, folders and OSLC links turned off to keep the
        /// response small. The monitor is used directly rather than through ProgressMonitorUtil, so
        /// it must not be null.
        /// </summary>
        public static Boolean HasRelatedChangeSets(String repositoryUrl, String[] changeSetIds, IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemUILibraryResources.LoadingChangeSets, 10);
            try 
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.repositoryUrl = repositoryUrl;
                parms.changeSetItemIds = changeSetIds;
                parms.includeLinked = true;
                parms.settings = new ParmsResolveChangeSet()
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false,
                    includeOslcLinks = false
                };
                
                ChangeSetSyncDTO[] changesets = FilesystemClient.DefaultInstance.GetChangeSetDTOs(
                    parms, new SubProgressMonitor(monitor, 8));
                // Linked change sets enlarge the result, so a count mismatch counts as related.
                // For example, asking for 2 IDs and getting back 3 returns true, and a null result
                // also returns true.
                if (changesets == null || changesets.Length != changeSetIds.Length)
                {
                    return true;
                }
                foreach (ChangeSetSyncDTO cs in changesets)
                {
                    // A change set whose OriginalSource carries a SourceId also counts as related,
                    // even when the counts match.
                    if (cs.OriginalSource != null && cs.OriginalSource.SourceId != null)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            
            return false;
        }
        /// <summary>
        /// Passes the caller-built ParmsGetBaselineChangesCE straight through; this overload and
        /// the next differ only by parameter type and result DTO.
        /// </summary>
        public static CEBaselineSyncDTO GetBaselines(IFilesystemRestClient client, ParmsGetBaselineChangesCE parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingBaselines, 10);
            CEBaselineSyncDTO baselines = null;
            try
            {
                baselines = client.getBaselineChangesCE(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return baselines;
        }

        /// <summary>
        /// returns a list of Baselines
        /// </summary>
        public static GetBaselinesDTO GetBaselines(IFilesystemRestClient client, ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            // The caller-built ParmsGetBaselines goes to getBaselines unchanged, with the whole
            // 10-unit budget given to the sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingBaselines, 10);
            GetBaselinesDTO baselines = null;
            try
            {
                baselines = client.getBaselines(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
            return baselines;
        }

        /// <summary>
        /// Unlike the other wrappers, this passes the monitor itself rather than a
        /// SubProgressMonitor to getInputNameCE, then calls Done on that same monitor.
        /// </summary>
        public static string GetInputName(IFilesystemRestClient client, string inputId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingInput, 10);
            String inputName = null;
            try
            {
                ParmsInputNameCE inputParms = new ParmsInputNameCE();
                inputParms.inputID = inputId;
                inputName = client.getInputNameCE(inputParms, monitor);

            }
            finally
            {
                monitor.Done();
            }
            return inputName;
        }

        /// <summary>
        /// Only context, includeChanges and includeFoldersInChangeLists are set; every other field
        /// of ParmsResolveChangeSet keeps the value its constructor gives it.
        /// </summary>
        public static ParmsResolveChangeSet GetParmsResolveChangeSet(ParmsContext context, Boolean includeFoldersInChangeLists, Boolean includeChanges, String fileStatesPath)
        {
            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.context = context;
            settings.includeChanges = includeChanges;
            settings.includeFoldersInChangeLists = includeFoldersInChangeLists;
            return settings;
        }

        /// <summary>
        /// Builds a context from an item ID, a repository URL and a type string, copying the type
        /// string as given.
        /// </summary>
        public static ParmsContext GetParmsContext(string itemID, string repositoryURL, string type)
        {
            ParmsContext context = new ParmsContext();
            context.itemId = itemID;
            context.repositoryUrl = repositoryURL;
            context.type = type;

            return context;
        }
    }
}
