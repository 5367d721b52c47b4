/*
 * Holds the choices shared by the new workspace wizard pages and controller: the seed (stream,
 * workspace, snapshot or baseline IDs), repositories, name, description, visibility, components
 * and page flags. Some setters have side effects, so the order of assignment matters.
 * TargetRepository also overwrites MyRepository, a non-null SeedStream turns on the components
 * page, and ConfigurationData builds Visibility from whatever MyRepository holds at that moment.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.rich.rest.dto;


namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public class NewWorkspaceWizardData
    {
        /// <summary>
        /// The list instance never changes; pages change it in place through the Components getter.
        /// </summary>
        private List<Component> components = new List<Component>();

        /// <summary>
        /// Components default to private visibility unless a controller sets another scope.
        /// </summary>
        private String componentsVisibility = VisibilityData.PRIVATE_SCOPE;

        private bool showWorkspaceSourcePage;
        private bool showComponentsPage;

        // always seeds
        private ITeamRepository myRepository;
        private ITeamRepository targetRepository;

        // at least one of stream, workspace or baseline is seeded.
        private StreamWorkingCopy seedStream;
        private WorkspaceWorkingCopy seedWorkspace;
        private BaselineSet seedBaselineSet;
        private readonly List<String> seedBaselineIds = new List<string>();

        private bool isDuplicating;

        //The Boolean for the Load.
        private bool load;
        //The DTO where we keep the new workspace configuration settings coming from the previous pages if there is a match
        //between the create dialog and the data we have available.
        private ScmNewWorkspaceConfigurationData configData;
        private VisibilityData visibility;

        public string ComponentsVisibility
        {
            get { return componentsVisibility; }
            set { componentsVisibility = value; }
        }

        public ITeamRepository MyRepository
        {
            get { return myRepository; }
            set { myRepository = value; }
        }

        public ITeamRepository TargetRepository
        {
            get { return targetRepository; }
            set 
            { 
                targetRepository = value; 
                // Setting a target repository replaces the source repository too, so MyRepository
                // must be set after TargetRepository when the two differ.
                MyRepository = value;
            }
        }

        public StreamWorkingCopy SeedStream
        {
            get { return seedStream; }
            set
            {
                seedStream = value;
                // Assigning null leaves the components page flag as it was.
                if (seedStream != null)
                {
                    showComponentsPage = true;
                }
            }
        }

        public WorkspaceWorkingCopy SeedWorkspace
        {
            get { return seedWorkspace; }
            set { seedWorkspace = value; }
        }

        public BaselineSet SeedBaselineSet
        {
            get { return seedBaselineSet; }
            set { seedBaselineSet = value; }
        }

        public string WorkspaceName { get; set; }

        public string WorkspaceDescription { get; set; }
        public List<Component> Components
        {
            get { return components; }
        }
        /// <summary>
        /// Read-only reference; callers fill or clear this list in place, never replace it.
        /// </summary>
        public List<String> SeedBaselineIds
        {
            get { return seedBaselineIds; }
        }

        public bool ShowWorkspaceSourcePage
        {
            get { return showWorkspaceSourcePage; }
            set { showWorkspaceSourcePage = value; }
        }

        public bool ShowComponentsPage
        {
            get { return showComponentsPage; }
            set { showComponentsPage = value; }
        }

        public bool ShowSnapshotSearchPage { get; set; }

        public bool IsDuplicating
        {
            get { return isDuplicating; }
            set { isDuplicating = value; }
        }
        
        public bool Load
        {
            get { return load; }
            set { load = value; }
        }

        public ScmNewWorkspaceConfigurationData ConfigurationData
        {
            get { return configData; }
            set
            {
                configData = value;
                // A null configuration, or one without a read scope, keeps the previous Visibility
                // unchanged.
                if (configData == null || configData.ReadScope == null)
                {
                    return;
                }

                visibility = new VisibilityData()
                {
                    Visibility = configData.ReadScope,
                    OwnerType = FilesystemClient.CONTRIBUTOR
                };
                // Uses the repository set at this moment, so MyRepository should be assigned
                // before ConfigurationData.
                visibility.Repository = myRepository;

                // Deferral is copied only when the configuration names an item to defer to.
                if (configData.ReadDefersTo != null)
                {
                    visibility.DefersToItemId = configData.ReadDefersTo.ItemId;
                }
            }
        }

        public VisibilityData Visibility
        {
            get { return visibility; }
            set { visibility = value; }
        }
    }
}
