using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Process = com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Class to provide persistence for process related user preferences like selected filters.
    /// The class provides APIs to load and save user preferences.
    /// </summary>
    public class ProcessPreferencesPersistenceManager : AbstractPersistenceManager
    {
        //constants
        private string fileName;
        /// <summary>
        /// Preference file used by the internal constructor. The other constructor lets callers
        /// choose a different file.
        /// </summary>
        private string DEFAULT_PROCESS_PREFS = "process.prefs";
        private string CONNECTEDPROJECTAREA = "connectedprojectarea";
        private string REPOSITORYURI = "repositoryuri";
        private string PROJECTAREAID = "projectareaid";
        private string NAME = "name";
        private string COLON = ":";
        /// <summary>
        /// Preference type under which the team artifacts filter choice is stored as a single
        /// entry.
        /// </summary>
        private string TEAMARTIFACTSFILTER = "tanfilter";
        private string FILTERTYPE = "type";
        /// <summary>
        /// Each repository entry of this type holds one child entry per unchecked process area in
        /// the custom filter.
        /// </summary>
        private string REPOSITORY = "repository";
        private string PARENTPA = "parentpa";
        private string PROCESSAREA = "processarea";
        private UserPreferences processPreferences;

        #region Constructors
        internal ProcessPreferencesPersistenceManager()
        {
            this.fileName = DEFAULT_PROCESS_PREFS;
            this.InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            // Preferences load when the object is built, so every later read sees the file
            // contents as of construction plus any changes made in memory since.
            this.processPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        public ProcessPreferencesPersistenceManager(string fileName)
        {
            this.fileName = fileName;
            this.InitializePreferences(fileName);
        }

        #endregion
        #region ProjectAreaWorkingCopy persistence
        /// <summary>
        /// Loads the project areas stored in user's preference
        /// </summary>
        /// <returns>list of connected project areas</returns>
        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences()
        {
            ITeamRepositoryClient repositoryClient = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient();
            return this._LoadProjectAreasFromPreferences(repositoryClient);
        }
        #region UnUsedMethod
        /// <summary>
        /// Loads the project areas stored in user's preference to which current user has access
        /// </summary>
        /// <param name="repositoryClient">the repository client through which access is being checked</param>
        /// <returns>the list of project areas to which user has access</returns>
        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
            return this._LoadProjectAreasFromPreferences(repositoryClient);
        }
        #endregion
        #region TAN filter persitence
        /// <summary>
        /// Returns ALL when nothing is stored or the stored type is not "0", "1" or "2". Only the
        /// first stored filter entry is read.
        /// </summary>
        public TAFilterType GetTeamArtifactsFilterType()
        {
            UserPreference[] prefs = this.processPreferences.GetPreferences(TEAMARTIFACTSFILTER);

            if (prefs.Length == 0)
                return TAFilterType.ALL;

            String type = prefs[0].Get(FILTERTYPE);

            TAFilterType filterType = TAFilterType.ALL;
            switch (type)
            {
                case "0":
                    filterType = TAFilterType.ALL;
                    break;
                case "1":
                    filterType = TAFilterType.MYTEAM;
                    break;
                case "2":
                    filterType = TAFilterType.CUSTOM;
                    break;
            }
            return filterType;
        }

        /// <summary>
        /// Groups unchecked process areas by repository id. Every FilterProcessArea built here has
        /// State false, since only unchecked items are stored. Returns an empty dictionary, never
        /// null.
        /// </summary>
        public Dictionary<String, List<FilterProcessArea>> GetTANCustomFilterGroupedProcessAreas()
        {
            UserPreference[] repoPrefs = this.processPreferences.GetPreferences(REPOSITORY);
            Dictionary<String, List<FilterProcessArea>> ret = new Dictionary<String, List<FilterProcessArea>>();


            if (repoPrefs.Length == 0)
                return ret;


            foreach (var repoPref in repoPrefs)
            {
                String repo;
                UserPreference[] paPrefs;


                repo = repoPref.Id;

                paPrefs = repoPref.GetAllChildPreferences();

                foreach (var paPref in paPrefs)
                {
                    if (paPref.Type.Equals(PROCESSAREA))
                    {
                        // A repository key is added only once it has at least one process area
                        // child, so repositories with no such children do not appear in the
                        // result.
                        if (!ret.ContainsKey(repo))
                        {
                            ret.Add(repo, new List<FilterProcessArea>());
                        }
                        List<FilterProcessArea> procAreaList = null;

                        ret.TryGetValue(repo, out procAreaList);
                        procAreaList.Add(new FilterProcessArea(repo, paPref.Get(PARENTPA), paPref.Id, false));
                    }
                }
            }
            return ret;

        }

        /// <summary>
        /// Gets the list of filter process areas.
        /// </summary>
        /// <returns>the list of unchecked process areas as a stored in the user preference</returns>
        public List<String> GetTANCustomFilterProcessAreas()
        {
            UserPreference[] repoPrefs = this.processPreferences.GetPreferences(REPOSITORY);
            List<string> ret = new List<string>();



            if (repoPrefs.Length == 0)
                return null;

            foreach (var repoPref in repoPrefs)
            {

                UserPreference[] paPrefs;


                paPrefs = repoPref.GetAllChildPreferences();

                foreach (var paPref in paPrefs)
                {
                    if (paPref.Type.Equals(PROCESSAREA))
                    {
                        ret.Add(paPref.Id);
                    }
                }
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// Loads project area settings from user preferences.
        /// </summary>
        /// <returns>the list of connected project areas</returns>
        private ProjectAreaWorkingCopy[] _LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
            UserPreference[] prefs = this.processPreferences.GetPreferences(CONNECTEDPROJECTAREA);
            bool allPrefsKeyContainsProjectAreaId = true;
            IList<ProjectAreaWorkingCopy> retVal = new List<ProjectAreaWorkingCopy>();
            for (int i = 0; i < prefs.Length; i++)
            {
                String uri = prefs[i].Get(REPOSITORYURI);
                ITeamRepository teamRepository = repositoryClient.GetTeamRepository(uri);
                if (teamRepository != null)
                {
                    Process projectArea = new Process();
                    projectArea.ItemId = prefs[i].Get(PROJECTAREAID);

                    // Entries without a stored project area id come from the older format, where
                    // the entry key itself was the id.
                    if (projectArea.ItemId == null)
                    {
                        //For compatiblity with previous version of persitence where the key was the project area id
                        projectArea.ItemId = prefs[i].Id;
                        allPrefsKeyContainsProjectAreaId = false;
                    }

                    projectArea.Name = prefs[i].Get(NAME);

                    ProjectAreaWorkingCopy copy = new ProjectAreaWorkingCopy(teamRepository, projectArea);
                    retVal.Add(copy);
                }
            }

            // When any entry used the older format, all preferences are cleared and rewritten in
            // the current format, then saved. Clearing removes every preference in the file,
            // including filter entries, and drops entries whose repository did not resolve above.
            if (!allPrefsKeyContainsProjectAreaId)
            {
                this.processPreferences.ClearPreferences();
                foreach (ProjectAreaWorkingCopy paWorkingCopy in retVal)
                {
                    this.StoreProjectArea(paWorkingCopy);
                }
                this.Save();
            }
            return retVal.ToArray();

        }
        /// <summary>
        /// Store the projectArea setting in the user preferences
        /// </summary>
        /// <param name="projectArea">the project area to be stored</param>
        internal void StoreProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // Entries are keyed by repository URI and project area id, so storing the same project
            // area again updates its entry rather than adding a duplicate.
            UserPreference attributesPref = new UserPreference(CONNECTEDPROJECTAREA, this.GetKey(projectArea));
            attributesPref.Put(NAME, projectArea.DTO.Name);
            attributesPref.Put(PROJECTAREAID, projectArea.DTO.ItemId);
            attributesPref.Put(REPOSITORYURI, projectArea.Parent.ConnectionInfo.RepositoryURI);
            this.processPreferences.UpdatePreference(attributesPref);
        }



        /// <summary>
        /// Maps ALL to "0", MYTEAM to "1" and any other value to "2", matching the codes read back
        /// by GetTeamArtifactsFilterType. Changes stay in memory until Save is called.
        /// </summary>
        public void StoreTAFilter(TAFilterType filterType, Dictionary<String, List<FilterProcessArea>> processItemIds)
        {
            String type = filterType.Equals(TAFilterType.ALL) ? "0" : filterType.Equals(TAFilterType.MYTEAM) ? "1" : "2";

            UserPreference filterPref = new UserPreference(TEAMARTIFACTSFILTER);
            filterPref.Put(FILTERTYPE, type);

            processPreferences.UpdatePreference(filterPref);

            if (filterType.Equals(TAFilterType.CUSTOM))
            {
                //Add the process areas only if the filter is custom

                if (processItemIds != null)
                {
                    // Each repository entry is rebuilt from the given list, so it holds only the
                    // process areas passed in this call that have State false.
                    foreach (String repo in processItemIds.Keys)
                    {
                        UserPreference repoPref = new UserPreference(REPOSITORY, repo);

                        List<FilterProcessArea> paList = null;
                        processItemIds.TryGetValue(repo, out paList);

                        foreach (FilterProcessArea pa in paList)
                        {
                            if (pa.State.Equals(false))
                            {
                                //store only unchecked items
                                UserPreference paPref = new UserPreference(PROCESSAREA, pa.ProcessAreaId);
                                paPref.Put(PARENTPA, pa.ProjectAreaId);
                                repoPref.AddChildPreference(paPref);
                            }
                        }
                        this.processPreferences.UpdatePreference(repoPref);
                    }
                }
            }
        }
        /// <summary>
        /// Removes the stored settings of the passed project area.
        /// </summary>
        /// <param name="projectArea">the project area to be removed</param>
        internal void RemoveProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // Removes the connection entry and then any filter entries that belong to this project
            // area in its repository.
            this.processPreferences.RemovePreference(CONNECTEDPROJECTAREA, this.GetKey(projectArea));
            this.RemoveTANFilterPreference(projectArea);
        }

        private void RemoveTANFilterPreference(ProjectAreaWorkingCopy projectArea)
        {
            // Filter entries are keyed by repository id, while connection entries are keyed by
            // repository URI.
            String repoId = projectArea.Parent.RepositoryId;
            UserPreference repoPrefs = this.processPreferences.GetPreferences(REPOSITORY, repoId);
            if (repoPrefs == null)
                return;

            List<UserPreference> purgeList = new List<UserPreference>();
            UserPreference[] paPrefs = repoPrefs.GetAllChildPreferences();
            int totalChildren = paPrefs.Length;
            foreach (var paPref in paPrefs)
            {
                if (paPref.Type.Equals(PROCESSAREA) && paPref.Get(PARENTPA).Equals(projectArea.DTO.ItemId))
                {
                    purgeList.Add(paPref);
                }
            }

            // If every child of the repository entry belongs to this project area, the whole
            // repository entry is removed instead of leaving it empty.
            if ((purgeList.Count > 0) && (purgeList.Count.Equals(totalChildren)))
            {
                //if the purge list contains same number of nodes then remove the repository preference
                this.processPreferences.RemovePreference(repoPrefs);
                return;
            }

            foreach (UserPreference pref in purgeList)
            {//remove the process areas of the particular repository and project which are unchecked
                repoPrefs.RemoveChildPreference(pref);
            }
        }
        /// <summary>
        /// Gets the key for a project area.
        /// The key is a combination of the project repository uri and project area id
        /// So that the same project area setting cannot be stored again.
        /// </summary>
        /// <param name="projectArea">the project area whose key is to be returned</param>
        /// <returns>a string which represents the stored key</returns>
        private string GetKey(ProjectAreaWorkingCopy projectArea)
        {
            return projectArea.Parent.ConnectionInfo.RepositoryURI + this.COLON + projectArea.DTO.ItemId;
        }

        public void DeletePreferences()
        {
            processPreferences.DeletePreferences();
        }
        #endregion
        /// <summary>
        /// Saves the project area settings to the user prefrences
        /// </summary>
        public override void Save()
        {
            // Writes every change made in memory to the preference file; nothing is persisted
            // before this call.
            processPreferences.Save();
        }
    }
}
