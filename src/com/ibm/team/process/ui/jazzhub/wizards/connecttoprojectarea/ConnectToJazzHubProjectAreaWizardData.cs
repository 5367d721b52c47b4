using com.ibm.team.process.client.jazzhub;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.wizards.connecttoprojectarea;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    public class ConnectToJazzHubProjectAreaWizardData : INotifyPropertyChanged
    {
        //Which JazzHub connection was selected
        public ListBox_JazzHubConnectionSourceItem SelectedJazzHubConnection { get; set; }

        bool errorFetchingProjects = false;

        public bool NavigateToViewEditConnectionProperties { get; set; }
        public bool JazzHubRepositoryPropertiesNeedToChange { get; set; }
        public com.ibm.team.repository.common.jazzhub.JazzHubConnectionInfo NewJazzHubConnectionInfo { get; set; }

        //Project area working copies selected by the user to be connected to their JazzHub project areas
        List<ProjectAreaWorkingCopy> projectAreasToConnect = new List<ProjectAreaWorkingCopy>();

        //Project areas that should be disconnected from this connection
        List<ProjectAreaRepositoryInfo> projectAreasToDisconnect = new List<ProjectAreaRepositoryInfo>();

        //Project areas returned by JazzHub that match the user's collection name search
        List<ProjectAreaRepositoryInfo> jazzHubProjects = new List<ProjectAreaRepositoryInfo>();

        /// <summary>
        /// Returns the backing list itself, not a copy, so callers that zenvonor change the
        /// wizard's state directly. The other list properties behave the same way.
        /// </summary>
        public List<ProjectAreaWorkingCopy> ProjectAreasToConnect
        {
            get { return projectAreasToConnect; }
        }

        public List<ProjectAreaRepositoryInfo> ProjectAreasToDisconnect
        {
            get { return projectAreasToDisconnect; }
        }

        public List<ProjectAreaRepositoryInfo> JazzHubProjectAreas
        {
            get { return jazzHubProjects; }
        }

        public bool ErrorFetchingProjects
        {
            get { return errorFetchingProjects; }
            set { errorFetchingProjects = value; }
        }

        public bool JazzHubConnectionInUse { get; set; }

        public ConnectToJazzHubProjectAreaWizardData()
        {
            temporaryjazzHubProjectsSelected = new List<ProjectAreaRepositoryInfo>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            if ((this.PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// There is no duplicate or null check here or in AddProjectAreaToDisconnect, so adding the
        /// same item twice leaves two entries.
        /// </summary>
        public void AddProjectAreaToConnect(ProjectAreaWorkingCopy projectArea)
        {
            projectAreasToConnect.Add(projectArea);
        }

        public void AddProjectAreaToDisconnect(ProjectAreaRepositoryInfo projectArea)
        {
            projectAreasToDisconnect.Add(projectArea);
        }

        /// <summary>
        /// Clears in place rather than assigning new lists, so anyone holding the lists from
        /// ProjectAreasToConnect or ProjectAreasToDisconnect keeps seeing the current contents. The
        /// found projects and the saved temporary selection are left untouched.
        /// </summary>
        public void InitializeProjectAreas()
        {
            projectAreasToConnect.Clear();
            projectAreasToDisconnect.Clear();
        }

        //This is a temporary list we create so that we can revert to it if the user navigates back to this page and changes other selections for their search
        List<ProjectAreaRepositoryInfo> temporaryjazzHubProjectsSelected = new List<ProjectAreaRepositoryInfo>();

        /// <summary>
        /// This list is never cleared here, so a saved selection is still there when the user
        /// returns to the search page.
        /// </summary>
        public List<ProjectAreaRepositoryInfo> TemporaryUserSelectedJazzHubProjects
        {
            get { return temporaryjazzHubProjectsSelected; }
        }
    }
}
