using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.common.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Holds the connected project areas in memory and mirrors them in saved preferences, so the
    /// list survives restarts and follows login and logout.
    /// </summary>
    internal class ConnectedProjectAreaRegistry
    {
        // Attribute
        private List<ProjectAreaWorkingCopy> _projectAreas = new List<ProjectAreaWorkingCopy>();
        private ProcessClient _processClient;
        private ProcessPreferencesPersistenceManager _persistenceManager;

        /// <summary>
        /// Initialize needs the persistence manager and process client, so both are set before it
        /// runs.
        /// </summary>
        public ConnectedProjectAreaRegistry(ProcessClient processClient)
        {
            _persistenceManager = new ProcessPreferencesPersistenceManager();
            _processClient = processClient;
            Initialize();
        }
        // Methods
        // Adds a project area to this registry.
        // Called from the LoginTeamServerWindow
        internal void AddProjectArea(ProjectAreaWorkingCopy projArea)
        {
            //Check to ensure project area doesn't already exist in the registry
            if (_projectAreas.Any(pa => ((ProjectAreaComparer)new ProjectAreaComparer()).Equals(pa, projArea)))
                return;
            //Store to preferences
            _persistenceManager.StoreProjectArea(projArea);
            // Preferences are saved before the in-memory add; if saving throws, the area is
            // neither listed nor half-registered.
            _persistenceManager.Save();

            lock (_projectAreas) _projectAreas.Add(projArea);
        }

        // Updates the project area in registry 
        internal ProjectAreaWorkingCopy UpdateProjectAreaInRegistry(ProjectAreaWorkingCopy projectArea)
        {
            // Only the first matching entry is refreshed and returned; null means the area is not
            // in the registry and nothing is persisted.
            foreach (ProjectAreaWorkingCopy workingCopy in _projectAreas)
            {                        
                //Update the matching working copy in the registry
                if (((ProjectAreaComparer)new ProjectAreaComparer()).Equals(projectArea, workingCopy))
                {
                    RefreshProjectAreaFromJazzRepository(projectArea, workingCopy);
                    return workingCopy;
                }
            }
            return null;
        }

        //Refreshes a project area from the Jazz repository. 
        //Note: this should be called with the readLock because
        //the persistenceManager.StoreProjectArea is documented itself to be called with
        //the read lock.        
        private void RefreshProjectAreaFromJazzRepository(ProjectAreaWorkingCopy/*from repo*/ repositoryProjectArea, ProjectAreaWorkingCopy/*local*/ localProjectArea)
        {
            //Update the local copy
            localProjectArea.State = repositoryProjectArea.State;
            // The DTO is replaced before ProjectAreaDTOChanged so listeners see the new data, and
            // only then is it stored.
            localProjectArea.DTO = repositoryProjectArea.DTO;
            localProjectArea.ProjectAreaDTOChanged();
            //Finally persist it in the preferences
            _persistenceManager.StoreProjectArea(localProjectArea);
            _persistenceManager.Save();
        }

        // Removes the projectArea from the registry
        internal void RemoveProjectArea(ProjectAreaWorkingCopy projArea)
        {
            //Remove from registry
            lock (_projectAreas)
            {
                // Removes every entry that matches, so duplicates, if any, all go.
                _projectAreas.RemoveAll(existingArea =>
                {
                    if (((ProjectAreaComparer)new ProjectAreaComparer()).Equals(existingArea, projArea))
                        return true;
                    return false;
                });
            }

            //Remove from preferences
            _persistenceManager.RemoveProjectArea(projArea);
            // Preferences are updated even if no entry matched in memory.
            _persistenceManager.Save();

        }

        // Returns all projectReas of this registry. 
        internal List<ProjectAreaWorkingCopy> GetProjectAreas()
        {
            //Sort the project areas on project area name.
            _projectAreas.Sort((p1, p2) => p1.DTO.Name.CompareTo(p2.DTO.Name));
            // Sorting works in place and returns the live list itself, not a copy, so callers see
            // and can change the registry's contents.
            return _projectAreas;
        }

        // If its connectedRegistry ,reinitialize the given Project Areas
        // by reconnecting with the server.
        internal void Initialize()
        {
            // Each saved area is restored in turn; one that cannot be read from the server is
            // skipped and is not re-added.
            ProjectAreaWorkingCopy[] pas = _persistenceManager.LoadProjectAreasFromPreferences();
            for (int i = 0; i < pas.Length; i++)
            {
                InitializeProjectArea(pas[i]);
            }
        }

        // Removes all Project Areas for the given repository
        // from the registry
        internal List<ProjectAreaWorkingCopy> RemoveProjectAreas(ITeamRepository repository)
        {
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            // Matches are gathered first and removed afterwards, because RemoveProjectArea changes
            // the list being scanned.
            for (int i = 0; i < _projectAreas.Count; i++)
            {
                if (((RepositoryComparer)new RepositoryComparer()).Equals(_projectAreas[i].Parent, repository))
                {
                    projAreas.Add(_projectAreas[i]);
                }
            }
            for (int j = 0; j < projAreas.Count; j++)
            {
                RemoveProjectArea(projAreas[j]);
            }

            return projAreas;
        }

        /// <summary>
        /// Entries stay in the registry and preferences; only their state and team areas change,
        /// and the returned list holds the affected entries.
        /// </summary>
        internal List<ProjectAreaWorkingCopy> LogOutProjectAreas(ITeamRepository repository)
        {

            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy pa in _projectAreas)
            {
                if (((RepositoryComparer)new RepositoryComparer()).Equals(pa.Parent, repository))
                {
                    pa.State = ProjectAreaState.LOGGED_OUT;
                    //It is expected that logout causes all connections (sessions) 
                    //between the client and the server to terminate. Thereby
                    //any sessions previously maintained needs to be ended as well.
                    pa.teamAreas.Clear();
                    projAreas.Add(pa);
                }

            }
            return projAreas;

        }

        /// <summary>
        /// Only areas the server still returns are marked connected and returned; the others keep
        /// their current state and stay registered.
        /// </summary>
        internal List<ProjectAreaWorkingCopy> LogInProjectAreas(ITeamRepository repository)
        {
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            ProjectAreaWorkingCopy projectAreaCopy;
            foreach (ProjectAreaWorkingCopy projArea in _projectAreas)
            {
                projectAreaCopy = null;
                //Update status for the matching repository
                if (((RepositoryComparer)new RepositoryComparer()).Equals(projArea.Parent, repository))
                {
                    //Read from the jazz repository
                    try
                    {
                        // A null monitor is passed, so this read reports no progress.
                        projectAreaCopy = _processClient.GetProjectAreaByUUID(repository, projArea.DTO.ItemId, null);
                    }
                    catch (TeamRepositoryException)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not find project area with name "
                            + projArea.DisplayName + ", and UUID "
                            + projArea.DTO.ItemId + ", possibly old preference data. Not logging into project area.");
                    }

                    if (projectAreaCopy != null)
                    {
                        //Update state to connected
                        projectAreaCopy.State = ProjectAreaState.CONNECTED;

                        //Update the repository copy from the repository
                        RefreshProjectAreaFromJazzRepository(projectAreaCopy, projArea);

                        //Add
                        projAreas.Add(projArea);
                    }
                }
            }
            return projAreas;
        }

        /// <summary>
        /// Re-read project area, if the state is connected already.
        /// </summary>
        private void InitializeProjectArea(ProjectAreaWorkingCopy projArea)
        {
            // Repository must be both logged in and error-free; otherwise the area is loaded as
            // logged out without contacting the server.
            ITeamRepository _repository = projArea.Parent;

            if (_repository.State == TeamRepositoryState.LOGGED_IN && 
                _repository.ErrorState == TeamRepositoryErrorState.NO_ERROR)
            {                    
                // Read the project area from the repository
                try
                {
                    // The fetched copy replaces the local one, so the server's data is what is
                    // added to the registry.
                    projArea = _processClient.GetProjectAreaByUUID(_repository, projArea.DTO.ItemId, null);
                }
                catch (TeamRepositoryException)
                {
                    // This is mostly caused by an old preference data. Since 
                    // we cannot read it from the server, simply ignore this  
                    // project area
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not find project area with name "
                        + projArea.DisplayName + ", and UUID "
                        + projArea.DTO.ItemId + ", possibly old preference data.. Ignoring project area.");
                    return;
                }

                //Update state to connected
                projArea.State = ProjectAreaState.CONNECTED;
            }
            else
            {
                // Note: set project area to logged out
                // in case the repository is not logged in
                // this happens when all team preference 
                // have not been initialized yet
                projArea.State = ProjectAreaState.LOGGED_OUT;
            }

            //Add to registry
            AddProjectArea(projArea);

            //Raise loggedin event, and projectarea connected event
            System.Collections.Generic.List<ProjectAreaWorkingCopy> projList = new System.Collections.Generic.List<ProjectAreaWorkingCopy>();
            projList.Add(projArea);

            // Connected is raised for every restored area; LoggedIn only for those read back from
            // the server.
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(new ProjectAreaOperationEventArgs(projList));
            if (projArea.State == ProjectAreaState.CONNECTED)
            {
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projList));
            }
        }
    }
}
