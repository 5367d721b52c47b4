using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using scm_resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using headless = com.ibm.team.scm.client.ScmClient;
using com.ibm.team.scm.rich.rest.dto;


namespace com.ibm.team.scm.ui.searchdata
{
    /// <summary>
    /// A repository entry in a chooser combo. Besides real repositories there are two placeholders
    /// with a null repository: "new" (the resource text) and "blank" (empty text). They are told
    /// apart only by the display string.
    /// </summary>
    public class RepositoryInfo : ComboData
    {
        private static readonly String NEW_REPOSITORY = scm_resources.NewRepository;//$NON-NLS-1$
        private static readonly String BLANK_REPOSITORY = "";//$NON-NLS-1$
        private ITeamRepository repository;
        private String displayString = null;
        public List<UserData> Users { get; private set; }
        public List<ComponentData> Components { get; private set; }
        private bool fetchedUserList = false;

        private readonly IProcessClient processClient;

        private Hashtable userMap = null;

        public RepositoryInfo(ITeamRepository repository)
        {
            this.repository = repository;
            this.processClient = ProcessClient.GetInstance();
            // Every real repository list starts with the "any" and "current user" or "browse"
            // entries. FillComponents clears these components away.
            this.Users = new List<UserData>(10) { UserData.AnyUser, UserData.CurrentUserNode };
            this.Components = new List<ComponentData>(10) { ComponentData.AnyComponentNode, ComponentData.BrowseComponetNode };
            this.fetchedUserList = false;
            this.userMap = new Hashtable();
            this.SetDisplayString();
            this.Icon = SetIcon();
        }


        /// <summary>
        /// Only used for BlankRepo. The name argument is ignored, and the lists and map stay null,
        /// so FillComponents must not be reached for this entry.
        /// </summary>
        private RepositoryInfo(string name)
        {
            this.repository = null;
            this.processClient = null;
            this.Users = null;
            this.Components = null;
            this.fetchedUserList = false;
            this.userMap = null;
            SetBlankDisplayString();
            this.Icon = SetIcon();
        }

        private string SetIcon()
        {
            // The icon is fixed when the object is built and refreshed only after Login, so later
            // state changes do not show.
            return "..\\" + (this.IsLoggedIn() ? ImagePool.REPOSITORY_LOGIN : ImagePool.REPOSITORY_LOGOUT);
        }

        /// <summary>
        /// log in to the repository
        /// </summary>
        /// <param name="parent"></param>
        public void Login(DependencyObject parent)
        {
            CommonLoginUtils.Login(parent, GetRepository());
            this.Icon = SetIcon();
        }

        #region work with the display name

        /// <summary>
        /// set up the string for display in the combo box
        /// </summary>
        private void SetDisplayString()
        {
            if (this.repository != null)
            {
                // Accelerator characters in the connection name are preserved so that an
                // underscore in the name is not turned into an access key.
                this.displayString = LabelUtil.PreserveAcceleratorCharacter(repository.ConnectionInfo.DisplayName);
            }
            else
            {
                this.displayString = NEW_REPOSITORY;
            }
        }

        private void SetBlankDisplayString()
        {
            this.displayString = BLANK_REPOSITORY;
        }


        public static RepositoryInfo BlankRepo
        {
            get
            {
                return new RepositoryInfo(BLANK_REPOSITORY);
            }
        }

        /// <summary>
        /// Determine whether or not this is a placeholder node
        /// </summary>
        /// <returns></returns>
        public bool IsNewRepository()
        {
            // Relies on the resource string not being equal to the blank string; if both were the
            // same, the two checks could not be told apart.
            return this.repository == null && this.displayString.Equals(NEW_REPOSITORY);
        }

        /// <summary>
        /// Determine whether or not this is a placeholder node
        /// </summary>
        /// <returns></returns>
        public bool IsBlankRepository()
        {
            return this.repository == null && this.displayString.Equals(BLANK_REPOSITORY);
        }

        /// <summary>
        /// Determine whether or not this repository is logged in or logging in
        /// </summary>
        /// <returns></returns>
        public bool IsLoggedIn()
        {
            // The placeholder checks must come first, because repository is null for both
            // placeholders.
            return (!this.IsNewRepository() &&
                !this.IsBlankRepository() &&
                (this.repository.State == TeamRepositoryState.CONNECTED_LOGGED_IN
                 || this.repository.State == TeamRepositoryState.LOGGING_IN));

        }

        /// <summary>
        /// get the display string
        /// </summary>
        public string DisplayName
        {
            get { return this.displayString; }
        }
        #endregion

        #region work with the repository
        /// <summary>
        /// get the repository
        /// </summary>
        /// <returns></returns>
        public ITeamRepository GetRepository()
        {
            return this.repository;
        }

        /// <summary>
        /// set the repository
        /// </summary>
        /// <param name="repo"></param>
        public void SetRepository(ITeamRepository repo)
        {
            // A null value is ignored; the existing repository and display string stay as they
            // were.
            if (repo != null)
            {
                this.repository = repo;
                this.SetDisplayString();
            }
        }

        /// <summary>
        /// Method to get the item id of the logged in user
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserItemId()
        {
            Contributor logged = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            if (logged != null)
            {
                return logged.ItemId;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Method to get the user id of the logged in user
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserId()
        {
            Contributor logged = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            if (logged != null)
            {
                return logged.UserId;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Method to get the name of the logged in user
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserName()
        {
            Contributor logged = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            if (logged != null)
            {
                return logged.Name;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Method that fills the list of components for this repository
        /// </summary>
        /// <param name="monitor">progress monitor</param>
        /// <param name="containerItemId">item id of the workspace to search; all components of the repository when null or empty</param>
        public void FillComponents(IProgressMonitor monitor, string containerItemId)
        {
            // Nothing happens unless logged in, so the components list keeps what it held before.
            if (this.IsLoggedIn())
            {
                // Work units: 10 for setup, 50 for the fetch, and the remainder is finished by
                // Done.
                monitor = ProgressMonitorUtil.BeginWork(monitor, scm_resources.FetchingComponents, 60);
                //First create a hashtable keyed by ItemID for unresolved contributor objects
                CreateUserMap();
                //clear out components
                this.Components.Clear();
                monitor.Worked(10);
                try
                {
                    if (string.IsNullOrEmpty(containerItemId))
                    {
                        // the Workspace item id can be null or empty, we then fetch all the component
                        List<ScmComponent> components = headless.DefaultInstance.GetAllComponentsInRepository
                            (repository, new SubProgressMonitor(monitor, 50));
                        if (components != null)
                        {
                            foreach (ScmComponent component in components)
                            {
                                this.Components.Add(new ComponentData(component, null));
                            }
                        }
                    }
                    else
                    {
                        Component[] components = headless.DefaultInstance.GetComponentsByWorkspace
                            (repository, containerItemId, new SubProgressMonitor(monitor, 50));
                        if (components != null)
                        {
                            foreach (Component component in components)
                            {
                                this.Components.Add(new ComponentData(component, null));
                            }
                        }
                    }

                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Maps each user item id to its name. Users with the same id overwrite one another.
        /// </summary>
        private void CreateUserMap()
        {
            userMap.Clear();

            foreach (UserData data in this.Users)
            {
                userMap[data.ItemID] = data.Name;
            }
        }
        #endregion
    }
}
