/*
 * Looks up display names for users, project areas and team areas by item id. GetUserDetails
 * fetches contributor names in one call and returns them as a map from id to name. GetName reads
 * from a caller-owned name map and fetches project and team areas on a miss, storing each name it
 * resolves. Contributor names are never fetched by GetName, so a Contributor id is found only if
 * the caller filled the map first, for example from GetUserDetails. Any name that cannot be
 * resolved comes back as the Unknown resource.
 */
namespace com.ibm.team.filesystem.ui.searchdata {
    
    
    /// <summary>
    /// Responsible for all the stirng conversions needed for workspaces and change sets.
    /// 
    /// Based off the common search engine's searchData.QueryUtils
    /// </summary>
    public class CommonUtil {
        
        internal const string TEAM_AREA = "com.ibm.team.process.TeamArea";
        
        internal const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        
        internal const string CONTRIBUTOR = "com.ibm.team.repository.Contributor";

        /// <summary>
        /// The full progress monitor is handed to the fetch. The result is an empty map when the
        /// fetch returns nothing, and the first name wins when an id is repeated. userItemId must
        /// not be null, because its Count sizes the dictionary.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, string> GetUserDetails(com.ibm.team.repository.common.ITeamRepository repository, System.Collections.Generic.List<string> userItemId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.FetchingUserList, 100);
            try
            {
                com.ibm.team.scm.rich.rest.dto.ScmContributorList contributorList = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetUserDetails(repository, userItemId, monitor);
                System.Collections.Generic.IDictionary<string, string> result = new System.Collections.Generic.Dictionary<string, string>(userItemId.Count);
                if ((contributorList != null))
                {
                    foreach (com.ibm.team.scm.rich.rest.dto.ScmContributor contributor in contributorList.Contributors)
                    {
                        if ((result.ContainsKey(contributor.ItemId) == false))
                        {
                            result[contributor.ItemId] = contributor.Name;
                        }
                    }
                }
                return result;
            }
            finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// nameMap acts as a cache and is changed in place. It must not be null for the project
        /// area, team area and contributor cases. The default case ignores it and always returns
        /// Unknown.
        /// </summary>
        public static string GetName(string itemId, OwnerType ownerType, com.ibm.team.repository.common.ITeamRepository repository, System.Collections.Generic.IDictionary<string, string> nameMap) {
            string toReturn;
            switch (ownerType) {
                case OwnerType.ProjectArea:
                    if ((false == nameMap.TryGetValue(itemId, out toReturn)))
                    {
                        com.ibm.team.process.common.ProjectAreaWorkingCopy area = com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance().GetProjectAreaByUUID(repository, itemId, null);
                        
                        if ((area != null) 
                                    && (area.DTO != null))
                        {
                            // Only successful lookups are cached. A failed lookup returns Unknown
                            // without storing it, so the next call for the same id tries the
                            // server again.
                            toReturn =  area.DTO.Name;
                            nameMap[itemId] = toReturn;
                        }
                        else
                        {
                            toReturn = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Unknown;
                        }
                    }
                    break;
                case OwnerType.TeamArea:
                    if ((false == nameMap.TryGetValue(itemId, out toReturn)))
                    {
                        com.ibm.team.vs.@internal.service.dto.TeamAreaDTO area = com.ibm.team.process.client.internalimpl.ProcessClient.GetInstance().GetTeamAreaByUUID(repository, itemId, null);
                        // A team area found without a development line still counts as unknown,
                        // because its name alone is not used.
                        if ((area != null) 
                                    && (area.DevelopmentLine != null))
                        {
                            // The name is followed by the development line label in brackets. For
                            // example, the name "Dev" and the label "Main" give "Dev[Main]".
                            toReturn = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}[{1}]", area.Name, area.DevelopmentLine.Label);
                            nameMap[itemId] = toReturn;
                        }
                        else
                        {
                            toReturn = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Unknown;
                        }
                    }
                    break;
                case OwnerType.Contributor:
                    // Nothing is fetched here. An id the caller did not put in the map returns
                    // Unknown.
                    if ((false == nameMap.TryGetValue(itemId, out toReturn)))
                    {
                        toReturn = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Unknown;
                    }
                    break;
                default:
                    toReturn = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Unknown;
                    break;
            }
            return toReturn;
        }
    }
}
