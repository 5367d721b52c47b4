using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// State shared by every wizard page. The controller stores it as WizardData, and each page
    /// casts it back to this type.
    /// </summary>
    class ConnectToProjectAreaWizardData : INotifyPropertyChanged
    {
        private List<ProjectAreaWorkingCopy> projectAreasToConnect = new List<ProjectAreaWorkingCopy>();
        private List<ProjectAreaWorkingCopy> projectAreasToDisconnect = new List<ProjectAreaWorkingCopy>();
        private bool isPreSelectedRepository = false;
        private bool isCreateNewRepository = false;
        private ListBox_RepositorySourceItem selectedRepository;
        private TeamRepositoryConnectionInfo repoConnInfo;
        public WorkerThreadObservableCollection<ListBox_RepositorySourceItem> _repositoryListSource = new WorkerThreadObservableCollection<ListBox_RepositorySourceItem>();
        private bool includeArchivedProjects;


        public ConnectToProjectAreaWizardData()
        {
            // The repository list is filled once, when this object is constructed.
            ITeamRepositoryClient processrepositoryclient = TeamPlatform.GetTeamRepositoryClient();
            List<ITeamRepository> repos = new List<ITeamRepository>(processrepositoryclient.GetTeamRepositories());

            this._repositoryListSource.Clear();

            string itemName;
            foreach (ITeamRepository it in repos)
            {
                itemName = it.ConnectionInfo.DisplayName;
                ListBox_RepositorySourceItem item = new ListBox_RepositorySourceItem(itemName, it);
                this._repositoryListSource.Add(item);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Only IncludeArchivedProjects raises this event; the other setters change state without
        /// notifying bindings.
        /// </summary>
        protected void Notify(String propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /**
         * ProjectAreaWorkingCopy objects that exist in the local repo, but not connected to the selected repo.
         * This is a list of objects to be connected to the selected repo.
         */
        public List<ProjectAreaWorkingCopy> ProjectAreasToConnect { get { return projectAreasToConnect; } }
        
        /**
         * ProjectAreaWorkingCopy objects that are connected in the local repo, but are not currently selected.
         * This is a list of object to be disconnected from the selected repo.
         */
        public List<ProjectAreaWorkingCopy> ProjectAreasToDisconnect { get { return projectAreasToDisconnect; } }
        /// <summary>
        /// This stays null until page Fn1 picks an entry, or until the pre-selected constructor or
        /// page Fn0 assigns one. Its Handle is compared against repository events to filter them.
        /// </summary>
        public ListBox_RepositorySourceItem SelectedRepository
        {
            get
            {
                return selectedRepository;
            }
            set
            {
                selectedRepository = value;
            }
        }

        public WorkerThreadObservableCollection<ListBox_RepositorySourceItem> RepositoryListSource
        { get { return this._repositoryListSource; }
        set { this._repositoryListSource = value; }}

        /// <summary>
        /// Indicates if repository is pre-selected when wizard is invoked
        /// </summary>
        public bool IsPreSelectedRepository
        {
            get { return this.isPreSelectedRepository; }
            set { this.isPreSelectedRepository = value; }
        }

        /// <summary>
        /// Indicates if new repository is created when repo is not pre-selected
        /// </summary>
        public bool IsCreateNewRepository
        {
            get { return this.isCreateNewRepository; }
            set { this.isCreateNewRepository = value; }
        }

        /// <summary>
        /// Connection info for new repository (when a new repo is created)
        /// </summary>
        public TeamRepositoryConnectionInfo NewRepositoryConnectionInfo
        {
            get { return repoConnInfo; }
            set { repoConnInfo = value; }
        }

        /// <summary>
        /// Raises PropertyChanged so bound controls refresh when this flag changes.
        /// </summary>
        public bool IncludeArchivedProjects
        {
            get 
            {
                return this.includeArchivedProjects;
            }
            set
            {
                this.includeArchivedProjects = value;
                Notify("IncludeArchivedProjects"); //$NON-NLS-0$
            }
        }

        /**
         * Add a ProjectAreaWorkingCopy to the list of ProjectAreaWorkcopies that will be connected
         * to the selected repository
         * 
         * projectArea: The ProjectAreaWorkingCopy to be queued for connecting
         **/
        public void AddProjectAreaToConnect(ProjectAreaWorkingCopy projectArea)
        {
            // Duplicates are not checked. The same working copy added twice is passed twice to
            // ConnectProjectAreas.
            this.projectAreasToConnect.Add(projectArea);
        }

        /**
         * Add a ProjectAreaWorkingCopy to the list of ProjectAreaWorkingCopies that will be disconnected
         * from the selected repository
         * 
         * projectArea: The ProjectAreaWorkingCopy to be disconnected
         **/
        public void AddProjectAreaToDisconnect(ProjectAreaWorkingCopy projectArea)
        {
            // Duplicates are not checked here either. The list goes to DisconnectProjectAreas
            // unchanged.
            this.projectAreasToDisconnect.Add(projectArea);
        }

        /**
         * Initializes or (Reinitializes) The collections of ProjectAreaWorkingCopies of the ConnectToProjectAreaWizardData instance.
         * 
         * This method should be called whenever there is a change to the selected repository so the connect and disconnect collections
         * accurately reflect the desired state.
         * */
        public void InitializeProjectAreas()
        {
            // Only the contents are cleared. Both list instances are kept, so references already
            // returned by the properties stay valid and see the emptied lists.
            this.projectAreasToConnect.Clear();
            this.projectAreasToDisconnect.Clear();
        }
    }

        /// <summary>
        /// Pairs a display label with a repository handle. The ListBox in page Fn1 shows Name. The
        /// name is fixed at construction, even though Handle can be replaced later.
        /// </summary>
        public class ListBox_RepositorySourceItem
        {
            private string name;
            private ITeamRepository handle;

            public ListBox_RepositorySourceItem(string name, ITeamRepository handle)
            {
                this.name = name;
                this.handle = handle;
            }

            public string Name { get { return this.name; } }

            public ITeamRepository Handle { get { return handle; } set { handle = value; } }
        }
}
