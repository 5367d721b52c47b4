using System.Collections.Generic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.common.events;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Instance of this class is stored in <see cref="WorkItemsSessionCacheManager"/> for each ProjectArea on which user has worked. Contains session specific data
    /// for a particular project area
    /// </summary>
    public class WorkItemsSessionCache
    {
        /// <summary>
        /// Both lists are capped at these sizes; adding to a full list evicts an existing entry.
        /// </summary>
        private const int MAX_ITERATIONS_IN_CACHE = 10;
        private const int MAX_CATEGORIES_IN_CACHE = 10;
        private ProjectAreaWorkingCopy projectArea;
        private List<UIItemDTO> mruTargets = new List<UIItemDTO>();
        private object lockTargets = new object();
        private List<UIItemDTO> mruCategories = new List<UIItemDTO>();
        private object lockCategories = new object();



        internal WorkItemsSessionCache(ProjectAreaWorkingCopy projectArea)
        {
            this.projectArea = projectArea;
        }

        /// <summary>
        /// To add Category to this cache
        /// </summary>
        /// <param name="category">Category to be added</param>
        public void AddCategory(UIItemDTO category)
        {
            lock (lockCategories)
            {
                foreach (UIItemDTO uiC in mruCategories)
                {
                    if (uiC.Id.Equals(category.Id))
                    {
                        return;
                    }
                }
                if (mruCategories.Count == MAX_CATEGORIES_IN_CACHE)
                {
                    mruCategories.RemoveAt(MAX_CATEGORIES_IN_CACHE - 1);
                }
                mruCategories.Insert(0, category);
            }
        }

        /// <summary>
        /// Follows the same rules as AddCategory but for targets, with its own lock and cap.
        /// </summary>
        public void AddTarget(UIItemDTO target)
        {
            lock (lockTargets)
            {
                foreach (UIItemDTO uiT in mruTargets)
                {
                    if (uiT.Id.Equals(target.Id))
                    {
                        return;
                    }
                }
                if (mruTargets.Count == MAX_ITERATIONS_IN_CACHE)
                {
                    mruTargets.RemoveAt(MAX_ITERATIONS_IN_CACHE - 1);
                }
                mruTargets.Insert(0, target);
            }
        }


        /// <summary>
        /// Gives the list of target <see cref="UIItemDTO"/> in cache for the particular project area
        /// </summary>
        public List<UIItemDTO> MRUTargets
        {
            get
            {
                List<UIItemDTO> targets = new List<UIItemDTO>();
                targets.AddRange(mruTargets);
                return targets;
            }
        }

        /// <summary>
        /// Gives the list of category <see cref="UIItemDTO"/> in cache for the particular project area
        /// </summary>
        public List<UIItemDTO> MRUCategories
        {
            get
            {
                List<UIItemDTO> categories = new List<UIItemDTO>();
                categories.AddRange(mruCategories);
                return categories;
            }
        }
    }

    /// <summary>
    /// Maintains <see cref="WorkItemsSessionCache"/> for all ProjectAreas
    /// </summary>
    public class WorkItemsSessionCacheManager
    {
        private static object lockInstance = new object();
        private static WorkItemsSessionCacheManager instance;

        /// <summary>
        /// Gives the singleton instance of <see cref="WorkItemsSessionCacheManager"/>
        /// <para>
        /// Registers <see cref="ProcessEventMediator.ProjectAreaLoggedOut"/> event to listen for relogins
        /// </para>
        /// </summary>
        public static WorkItemsSessionCacheManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemsSessionCacheManager();
                    }
                }
                return instance;
            }
        }

        private Dictionary<string,WorkItemsSessionCache> sessionCaches = new Dictionary<string,WorkItemsSessionCache>();

        private object lockCaches = new object();

        private WorkItemsSessionCacheManager()
        {
            // Logout and disconnect share one handler. Both drop the caches of the affected
            // project areas, so a later login starts with empty lists.
            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += new System.EventHandler<ProjectAreaOperationEventArgs>(processClient_ProjectAreaLoggedOut);
            ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += new System.EventHandler<ProjectAreaOperationEventArgs>(processClient_ProjectAreaLoggedOut);
        } 

        /// <summary>
        /// Gives the <see cref="WorkItemsSessionCache"/> for the given project area
        /// </summary>
        /// <param name="projectArea">project area whose session cache is required</param>
        /// <returns>Cache containing data stored during the session for the given project area</returns>
        public WorkItemsSessionCache GetSessionCache(ProjectAreaWorkingCopy projectArea)
        {
            lock (lockCaches)
            {
                // The key is the repository URI followed by the project area item id, so the same
                // area id on different repositories gets separate caches.
                string cacheKey = projectArea.Parent.ConnectionInfo.RepositoryURI + projectArea.DTO.ItemId;
                if (sessionCaches.ContainsKey(cacheKey))
                {
                    return sessionCaches[cacheKey];
                }
                WorkItemsSessionCache newCache = new WorkItemsSessionCache(projectArea);
                sessionCaches.Add(cacheKey, newCache);
                return sessionCaches[cacheKey];
            }
        }

        
        /// <summary>
        /// Does nothing for a null or empty list. Project areas without a cache are skipped.
        /// </summary>
        private void processClient_ProjectAreaLoggedOut(object sender, ProjectAreaOperationEventArgs e)
        {
            if ((null != e.GetProjectAreas()) && (0 != e.GetProjectAreas().Count))
            {
                lock (lockCaches)
                {
                    foreach (ProjectAreaWorkingCopy pa in e.GetProjectAreas())
                    {
                        string cacheKey = pa.Parent.ConnectionInfo.RepositoryURI + pa.DTO.ItemId;
                        if (sessionCaches.ContainsKey(cacheKey))
                        {
                            sessionCaches.Remove(cacheKey);
                        }
                    }
                }
            }
        } 
    }
}
