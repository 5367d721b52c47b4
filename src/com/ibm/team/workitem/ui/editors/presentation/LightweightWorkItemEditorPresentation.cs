/*
 * Caches the lightweight editor layout per project area and work item type.
 * FetchEditorPresentationDetailsFromServer asks the repository for the layout, flattens the first
 * page's sections into one DetailsAttribute list and stores it. GetAttributesListForProjectArea
 * later reads that list back. Both go through the single shared instance and take the same lock,
 * so a read never sees the nested dictionaries halfway through an update. Nothing is cached until
 * a fetch has succeeded for that pair, and until then the reader gets null.
 */
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.workitem.ui.editors.presentation
{
    public class LightWeightWorkItemEditorPresentation : AbstractWorkItemEditorPresentation
    {
        //Singleton instance
        private static readonly LightWeightWorkItemEditorPresentation Instance;

        /// <summary>
        /// To access the instance of the class.
        /// </summary>
        public static LightWeightWorkItemEditorPresentation DefaultInstance
        {
            get { return Instance; }
        }

        /// <summary>
        /// The static constructor runs once, before first use, so DefaultInstance is never null and
        /// every caller shares one cache.
        /// </summary>
        static LightWeightWorkItemEditorPresentation()
        {
            Instance = new LightWeightWorkItemEditorPresentation();
        }

        /// <summary>
        /// GetAttributesListForProjectArea holds this lock while reading the cache.
        /// FetchEditorPresentationDetailsFromServer holds it while writing the cache.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Info of Editor widget details per Project area
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<DetailsAttribute>>> projectAreaToDisplayAttributes;

        /// <summary>
        /// Cache editor presentation data for all tabs.
        /// </summary>
        private readonly Dictionary<string, List<EditorTabPresentationAttribute>> projectAreaToOverviewPresentationMap;

        /// <summary>
        /// Private, so DefaultInstance is the only way to get an instance.
        /// </summary>
        private LightWeightWorkItemEditorPresentation()
        {
            projectAreaToDisplayAttributes = new Dictionary<string, Dictionary<string, List<DetailsAttribute>>>();
            projectAreaToOverviewPresentationMap = new Dictionary<string, List<EditorTabPresentationAttribute>>();
        }

        /// <summary>
        /// Needs projectArea.DTO and projectArea.Parent.ConnectionInfo to be non-null. If the
        /// repository is missing or not logged in, nothing is fetched and the cache is left as it
        /// was. The monitor is still closed by the finally block.
        /// </summary>
        public void FetchEditorPresentationDetailsFromServer(ProjectAreaWorkingCopy projectArea, string workitemTypeId, bool isReFetchTrue, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);

            ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(projectArea.Parent.ConnectionInfo.RepositoryURI);
            try
            {
                if (teamRepository != null && teamRepository.State == TeamRepositoryState.LOGGED_IN)
                {
                    IWorkItemClient client = WorkItemClient.DefaultInstance;
                    ParmsGetEditorPresentation parms = new ParmsGetEditorPresentation();
                    parms.projectAreaItemId = projectArea.DTO.ItemId;
                    parms.typeId = workitemTypeId;
                    parms.target = WorkItemEditorConstants.LightWeightEditorPresentationTarget;

                    // The lightweight target selects the lightweight layout rather than the
                    // default one, for the given project area item id and work item type.
                    EditorPresentationDTO dto = client.GetEditorPresentation(parms, teamRepository, new SubProgressMonitor(monitor, 2));
                    monitor.Worked(2);
                    // An empty or page-less reply returns early and keeps any entry cached before.
                    // The finally block still runs.
                    if (dto == null || dto.Pages == null || dto.Pages.Length < 1)
                    {
                        return;
                    }
                    // Only the first page is read, and any later pages are ignored.
                    com.ibm.team.workitem.rest.dto.PagePresentationDTO pagePresentationDTO = dto.Pages[0];
                    List<DetailsAttribute> tabAttributes = null;
                    if (pagePresentationDTO.Sections != null)
                    {
                        foreach (com.ibm.team.workitem.rest.dto.SectionPresentationDTO sectionPresentationDTO in pagePresentationDTO.Sections)
                        {
                            if (sectionPresentationDTO.Presentations != null)
                            {
                                // One list is created for the first section that has presentations,
                                // and later sections add to it. For example, with sections of
                                // 3 and 2 presentations, all 5 are cached.
                                tabAttributes = tabAttributes ?? new List<DetailsAttribute>(sectionPresentationDTO.Presentations.Length);
                                foreach (com.ibm.team.workitem.rest.dto.PresentationDTO presentation in sectionPresentationDTO.Presentations)
                                {
                                    // Presentations with an attribute id map to at most one
                                    // DetailsAttribute. Null results are dropped.
                                    if (presentation.AttributeId != null)
                                    {
                                        DetailsAttribute attr1 = GetAttributeWithProperties(presentation, false, true);
                                        if (attr1 != null)
                                        {
                                            tabAttributes.Add(attr1);
                                        }
                                    }
                                    else
                                    {
                                        // Presentations without an attribute id can expand to
                                        // several entries. All of them are appended in the order
                                        // given, after the entries before them.
                                        List<DetailsAttribute> attr = GetAttributeForNonAttributePresentation(presentation);
                                        if (attr != null && attr.Count > 0)
                                        {
                                            foreach (DetailsAttribute item in attr)
                                            {
                                                tabAttributes.Add(item);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The list is built outside the lock and only published inside it, so
                        // readers wait only for the dictionary update.
                        lock (lockObject)
                        {
                        // An empty result does not clear an older entry, so a layout that has
                        // become empty keeps returning the previous list.
                        if (tabAttributes != null && tabAttributes.Count > 0)
                        {
                            if (!projectAreaToDisplayAttributes.ContainsKey(projectArea.DTO.ItemId))
                            {
                                Dictionary<string, List<DetailsAttribute>> attributeMaps = new Dictionary<string, List<DetailsAttribute>>();
                                attributeMaps.Add(workitemTypeId, tabAttributes);
                                projectAreaToDisplayAttributes.Add(projectArea.DTO.ItemId, attributeMaps);
                            }
                            else
                            {
                                Dictionary<string, List<DetailsAttribute>> attributeMaps = projectAreaToDisplayAttributes[projectArea.DTO.ItemId];
                                // Remove followed by Add replaces the entry. Lists returned before
                                // stay valid but keep their old contents, because each fetch
                                // builds a new list.
                                if (attributeMaps.ContainsKey(workitemTypeId))
                                {
                                    attributeMaps.Remove(workitemTypeId);
                                }
                                attributeMaps.Add(workitemTypeId, tabAttributes);
                            }
                        }
                        }
                    }
                    // Only reached on the logged-in path that did not return early.
                    monitor.Worked(8);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Returns the cached list itself, not a copy, so changes a caller makes are seen by later
        /// callers. Returns null when the project area or type was never fetched, or when its fetch
        /// found nothing.
        /// </summary>
        public List<DetailsAttribute> GetAttributesListForProjectArea(ProjectAreaWorkingCopy projectArea, string workitemTypeId)
        {
            // Taken so the nested lookups cannot run while a fetch is replacing an entry.
            lock (lockObject)
            {
                if (projectAreaToDisplayAttributes.ContainsKey(projectArea.DTO.ItemId))
                {
                    Dictionary<string, List<DetailsAttribute>> attributeMaps = projectAreaToDisplayAttributes[projectArea.DTO.ItemId];
                    if (attributeMaps.ContainsKey(workitemTypeId))
                    {
                        return attributeMaps[workitemTypeId];
                    }
                }
                return null;
            }
        }
    }
}
