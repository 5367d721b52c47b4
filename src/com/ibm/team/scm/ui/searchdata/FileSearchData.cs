/*
 * Runs a file-name search inside one workspace or stream and fills an observable list with one
 * FileViewObject per matching file or symbolic link. Compute drives GetFiles, which loads the
 * workspace and builds the name-pattern query in createVersionalChildren. It then fetches version
 * identifiers for every hit in one batch through getAllVersionablesMap, caches locks per
 * component, and converts each folder entry with createViewObject. The LockedItemsCache created
 * during that pass is shared with every result object, which reads its lock state from it.
 * SearchEntries is cleared at the start of each run, so it holds only the latest results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.repository;
using com.ibm.team.scm;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.searchdata
{
    public class FileSearchData : ISearchInput
    {
        private readonly string id;
        private readonly string rURL;
        /// <summary>
        /// SearchEntries returns this same instance, so bound views observe each Clear and Add that
        /// GetFiles makes on it.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();
        private readonly ParmsFileSearchCriteria searchCriteria;
        private readonly ITeamRepository repository;


        /// <summary>
        /// Null until GetFiles finds the workspace. It is replaced on each run and handed to every
        /// FileViewObject built in that run, which consult it for lock display.
        /// </summary>
        public LockedRepositoryItemsCache LockedItemsCache;

        public FileSearchData(string id, ParmsFileSearchCriteria searchCriteria, ITeamRepository repository)
        {
            this.id = id;
            // The repository URI is captured once here and used later when GetWorkspaceWrapper
            // builds the workspace wrapper.
            this.rURL = repository.ConnectionInfo.RepositoryURI;
            this.searchCriteria = searchCriteria;
            this.repository = repository;
        }

        public string Description
        {
            get
            {
                // The id given at construction serves as the search's description.
                return id;
            }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get
            {
                return resultCollection;
            }
        }

        /// <summary>
        /// Allocates 70 ticks: 10 are reported at once and 50 go to GetFiles. The cancel check here
        /// runs only after GetFiles returns.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor,
                SCMUILibraryResources.FetchingFiles, 70);
            monitor.Worked(10);
            GetFiles(new SubProgressMonitor(monitor, 50));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private void GetFiles(IProgressMonitor topMonitor)
        {
            // Because the list is cleared first, a run that fails part-way leaves only the entries
            // added before the failure.
            resultCollection.Clear();
            // The 100 ticks split as 10 for loading the workspace, 30 for the name search, 10 for
            // version identifiers and 50 shared among the component reports.
            IProgressMonitor parentMonitor = ProgressMonitorUtil.BeginWork(topMonitor, SCMUILibraryResources.FetchingFiles, 100);
            try
            {
                ScmClient client = ScmClient.DefaultInstance;
                WorkspaceDTO workspace = client.GetWorkspace(repository, searchCriteria.locationItemId, new SubProgressMonitor(parentMonitor, 10));

                // If the workspace cannot be loaded, nothing is added and the collection stays
                // empty.
                if (workspace != null)
                {
                    LockedItemsCache = new LockedRepositoryItemsCache(repository, workspace.Workspace.ItemId);

                    // The workspace handle, typed as "Workspace", is the context item the
                    // name-pattern search runs in.
                    ItemHandle context = new ItemHandle();
                    context.StateId = workspace.Workspace.StateId;
                    context.ItemId = workspace.Workspace.ItemId;
                    context.TypeName = "Workspace";
                    ParmsGetWorkspaceFindVersionablesByNamePattern childrenParms = createVersionalChildren(workspace, context);
                    ScmComponentFolderEntryReportList entryReport = client.getWorkspaceFindVersionablesByNamePattern(repository,
                        childrenParms, new SubProgressMonitor(parentMonitor, 30));

                    // A null report, or one with no folder entry reports, adds nothing.
                    if (entryReport != null && entryReport.FolderEntryReports != null && entryReport.FolderEntryReports.Length > 0)
                    {
                        // Identifiers for all hits are fetched in one request before the loop, and
                        // each entry then looks up its own by state ID.
                        Dictionary<string, ScmVersionableIdentifier> versionsToStateIdMap =getAllVersionablesMap(entryReport.FolderEntryReports, client,  new SubProgressMonitor(parentMonitor, 10));
                        foreach (ScmComponentFolderEntryReport entries in entryReport.FolderEntryReports)
                        {
                            if (entries.Entries != null)
                            {
                                // Locks are cached for a component before its entries are
                                // converted, because createViewObject calls updateForLock, which
                                // reads this cache. Integer division shares the 50 ticks: with
                                // three reports, each gets 16.
                                LockedItemsCache.CacheLocksForComponent(entries.ComponentItemId, new SubProgressMonitor(parentMonitor, 50 / entryReport.FolderEntryReports.Length));
                                foreach (ScmFolderEntry entry in entries.Entries)
                                {
                                    // entry.Key, the entry's full path, becomes the displayed
                                    // Path; getVersionable also takes the item name from it.
                                    resultCollection.Add(createViewObject(entry, workspace, getComponent(workspace, entries.ComponentItemId), entry.Key, versionsToStateIdMap[entry.Value.StateId]));

                                }
                            }
                        }
                    }
                }
                ProgressMonitorUtil.CheckCancel(parentMonitor);
            }
            catch (Exception e)
            {
                // The error is traced and then rethrown with its original stack, so the caller
                // still sees the failure. The finally block closes the monitor in both cases.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FileSearchData::GetFiles: error " + e);
                throw;
            }
            finally
            {
                parentMonitor.Done();
            }
        }

        /// <summary>
        /// Collects the state ID of every entry across all reports, sends them in one
        /// postGetVersionableIdentifiers call, and returns the results keyed by state ID. A null
        /// response, or one with no identifiers, yields an empty map.
        /// </summary>
        private Dictionary<string, ScmVersionableIdentifier> getAllVersionablesMap(ScmComponentFolderEntryReport[] entryReport, ScmClient scmClient,  IProgressMonitor monitor)
        {
            ParmsGetVersionableIdentifiers getVersionablesParms = new ParmsGetVersionableIdentifiers();
            Dictionary<string, ScmVersionableIdentifier> stateIdVersionsMap = new Dictionary<string, ScmVersionableIdentifier>();
            List<string> uids = new List<string>();
            foreach (ScmComponentFolderEntryReport entries in entryReport)
            {
                if (entries.Entries != null)
                {

                    foreach (ScmFolderEntry entry in entries.Entries)
                    {
                        uids.Add(entry.Value.StateId);
                    }

                }
            }
            getVersionablesParms.versionableStateIds =
                uids.Select(e => e.ToString()).ToArray();

            ScmVersionableIdentifierList versions = scmClient.postGetVersionableIdentifiers(repository, getVersionablesParms, new SubProgressMonitor(monitor, 10));
            if (versions != null && versions.VersionableIdentifiers.Length > 0)
            {
                foreach (ScmVersionableIdentifier entry in versions.VersionableIdentifiers)
                {
                    // Dictionary.Add throws ArgumentException if two returned identifiers share a
                    // StateId.
                    stateIdVersionsMap.Add(entry.StateId, entry);
                }
            }
            return stateIdVersionsMap;
        }

        /// <summary>
        /// Builds the find-by-name request with the workspace as context item. The component list
        /// is the single component in the criteria or, when that is null, every component of the
        /// workspace. Name pattern, case sensitivity and result cap come straight from the
        /// criteria.
        /// </summary>
        private ParmsGetWorkspaceFindVersionablesByNamePattern createVersionalChildren(WorkspaceDTO workspace, ItemHandle contextItem)
        {
            ParmsGetWorkspaceFindVersionablesByNamePattern parms = new ParmsGetWorkspaceFindVersionablesByNamePattern();
            parms.contextItemId = contextItem.ItemId;
            parms.contextItemType = contextItem.TypeName;
            parms.contextItemNamespace = "com.ibm.team.scm";
            List<string> components = new List<string>();
            if (searchCriteria.componentItemId == null)
            {
                foreach (Component component in workspace.Components)
                {
                    components.Add(component.ItemId);
                }
            }
            else
            {
                components.Add(searchCriteria.componentItemId);
            }

            parms.componentItemIds = components.ToArray();
            parms.namePattern = searchCriteria.name;
            parms.isNamePatternCaseSensitive = searchCriteria.isNameCaseSensitive;
            parms.maxResult = searchCriteria.length;

            return parms;
        }

        /// <summary>
        /// Searches linearly by ItemId and returns null when no component of the workspace matches.
        /// </summary>
        private Component getComponent(WorkspaceDTO workspace, String componentId)
        {
            foreach (Component component in workspace.Components)
            {
                if (component.ItemId.Equals(componentId))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the exact type name com.ibm.team.filesystem.FileItem yields a FILE object; any
        /// other type name is built as a SYM_LINK. updateForLock runs after the initializer because
        /// it reads ItemId, which comes from the FileItem or SymLinkItem the initializer sets.
        /// </summary>
        private FileViewObject createViewObject(ScmFolderEntry entry, WorkspaceDTO workspace, Component component, string path, ScmVersionableIdentifier versionableIdentifiers)
        {
            if (entry.Value.TypeName.Equals("com.ibm.team.filesystem.FileItem"))
            {
                ComponentWrapper compWrapper = GetComponentWrapper(workspace.Workspace, component);
                var version = new FileViewObject(repository, entry, compWrapper, FileViewObject.ItemType.FILE, workspace.Workspace.Stream, LockedItemsCache)
                {
                    FileItem = getVersionable(entry) as FileItem,
                    FileName = (getVersionable(entry) as FileItem).Name,
                    LocationName = workspace.Workspace.Name,
                    Component = component.Name,
                    Path = path,
                    workspaceId = workspace.Workspace.ItemId,
                    VersionDto = versionableIdentifiers,
                };
                version.updateForLock();
                return version;
            }
            else
            {
                ComponentWrapper compWrapper = GetComponentWrapper(workspace.Workspace, component);
                var version = new FileViewObject(repository, entry, compWrapper, FileViewObject.ItemType.SYM_LINK, workspace.Workspace.Stream, LockedItemsCache)
                {
                    SymLinkItem = getVersionable(entry) as SymbolicLink,
                    FileName = (getVersionable(entry) as SymbolicLink).Name,
                    LocationName = workspace.Workspace.Name,
                    Component = component.Name,
                    Path = path,
                    workspaceId = workspace.Workspace.ItemId,
                    VersionDto = versionableIdentifiers
                };
                version.updateForLock();
                return version;
            }
        }

        /// <summary>
        /// Builds a client-side FileItem or SymbolicLink from the entry's value, using the same
        /// type-name test as createViewObject.
        /// </summary>
        private Versionable getVersionable(ScmFolderEntry entry)
        {
            Versionable versionable;

            if (entry.Value.TypeName.Equals("com.ibm.team.filesystem.FileItem"))
            {
                versionable = new FileItem();
            }
            else
            {
                versionable = new SymbolicLink();
            }

            versionable.StateId = entry.Value.StateId;
            versionable.TypeName = entry.Value.TypeName;
            versionable.ItemId = entry.Value.ItemId;
            string key = entry.Key;
            // The name is the text after the last slash of the key. For example, "src/a/b.txt" has
            // its last slash at index 5 and gives "b.txt". A key with no slash gives -1 + 1 = 0,
            // so the whole key is used.
            versionable.Name = key.Substring((entry.Key.LastIndexOf("/")) + 1);

            return versionable;
        }

        /// <summary>
        /// Looks for the component's sync DTO in the workspace wrapper's describing DTO when that
        /// is a WorkspaceSyncDTO. If none matches, the wrapper is still built with a null sync DTO.
        /// The context type comes from the search criteria.
        /// </summary>
        private ComponentWrapper GetComponentWrapper(Workspace workspace, Component component)
        {
            WorkspaceWrapper wspw = GetWorkspaceWrapper(workspace);
            var workspaceDTO = wspw.DescribingDTO as WorkspaceSyncDTO;
            ComponentSyncDTO compSyncDTO = null;
            if (workspaceDTO != null && workspaceDTO.Components != null)
            {
                foreach (var syncComponentDTO in workspaceDTO.Components)
                {
                    if (component.ItemId.Equals(syncComponentDTO.ComponentItemId))
                    {
                        compSyncDTO = syncComponentDTO;
                        break;
                    }
                }
            }
            ComponentWrapper compWrapper = new ComponentWrapper(wspw, component.ItemId, component.Name, compSyncDTO, searchCriteria.contextType);
            compWrapper.ViewHint = WrapperViewContext.TASK;
            return compWrapper;
        }

        /// <summary>
        /// Returns null when the criteria name no location. Otherwise it builds a new wrapper on
        /// each call from the criteria's location ID and the captured repository URI.
        /// </summary>
        private WorkspaceWrapper GetWorkspaceWrapper(Workspace workspace)
        {
            if (searchCriteria.locationItemId == null)
            {
                return null;
            }
            WorkspaceWrapper wspw = new WorkspaceWrapper(this.rURL, searchCriteria.locationItemId, workspace.Name, workspace, null, workspace.Stream);
            wspw.ViewHint = WrapperViewContext.TASK;
            return wspw;
        }
    }

}
