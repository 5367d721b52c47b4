/*
 * Builds the entries of a project-area picker, either as menu items or as combo-box items, and
 * writes the user's pick back into shared state. Entries come from the connected project areas,
 * optionally limited to one repository. When there are no project areas and repository fallback is
 * on, the connected repositories are listed instead. Each entry is a WorkItemMenuWrapper bound to
 * Menu_Click or Combo_Select. That handler swaps the selected icon, then either sets the default
 * project area on ConnectedProjectAreas.DefaultInstance and calls the overridable
 * ProjectAreaSelected hook, or remembers a picked repository. The constructor subscribes to
 * default-project-area changes, and Cleanup removes that subscription; until then the shared
 * instance holds a reference to this menu.
 */
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using System.Windows.Controls;
using System;
using DefaultProjectAreaChangedEventHandler = com.ibm.team.workitem.ui.projectareaselection.ConnectedProjectAreas.DefaultProjectAreaChangedEventHandler;
namespace com.ibm.team.workitem.ui.projectareaselection {
    /// <summary>
    /// Each instance keeps its own restriction, flags and selected entry, but every instance reads
    /// and writes the same default project area through ConnectedProjectAreas.DefaultInstance.
    /// </summary>
    public class ProjectAreaSelectionMenu {
        /// <summary>
        /// Shared source of the default project area. It is read by GetProjectArea and
        /// GetEnablement and written by both selection handlers.
        /// </summary>
        private readonly ConnectedProjectAreas projectAreas;
        /// <summary>
        /// Repository used when no project area applies. It is refreshed by GetTeamRepository,
        /// reset while building a repository list, and set when a repository entry is picked.
        /// </summary>
        private ITeamRepository currentRepository;
        /// <summary>
        /// When true, an empty project-area list makes the builders list repositories, and
        /// GetEnablement accepts any connected repository in place of a default project area.
        /// </summary>
        private readonly bool repositoryFallback;
        /// <summary>
        /// Null means all repositories. Otherwise project-area lookups and lists are scoped to this
        /// repository.
        /// </summary>
        private ITeamRepository restrictingRepository;
        /// <summary>
        /// When true and a default exists, the menu is only enabled if there is more than one
        /// project area to switch between.
        /// </summary>
        private bool inactiveOnDefault;
        private bool enableNotLoggedIn;
        /// <summary>
        /// Entry currently showing the selected icon. When a list is built, the last entry that
        /// matches the selection wins. The handlers compare against it to know which icon to switch
        /// off.
        /// </summary>
        private WorkItemMenuWrapper menuItemSelected;
        /// <summary>
        /// An event to indicate that this project area menu's enablement
        /// may have changed.
        /// </summary>
        public event System.EventHandler UpdateEnablement;
        /// <summary>
        /// Repository fallback is off, so with no project areas the lists stay empty and the menu
        /// is disabled.
        /// </summary>
        public ProjectAreaSelectionMenu()
            : this(false) {
        }
        /// <summary>
        /// The subscription made here stays in place until Cleanup is called.
        /// </summary>
        public ProjectAreaSelectionMenu(bool repositoryFallback) {
            this.repositoryFallback = repositoryFallback;
            this.projectAreas = ConnectedProjectAreas.DefaultInstance;
            // register this project area menu to changes about the default project
            // area since this enablement of this menu and things like work item menu
            // queries depend heavily on what the default project area is
            this.projectAreas.DefaultProjectAreaChanged += new DefaultProjectAreaChangedEventHandler(projectAreas_DefaultProjectAreaChanged);
            
        }
        /// <summary>
        /// Returns the default project area or its fallback, scoped to restrictingRepository when
        /// one is set.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectArea() {
            if ((this.restrictingRepository == null)) {
                return projectAreas.GetDefaultProjectAreaFallBack();
            }
            else {
                return projectAreas.GetDefaultProjectAreaFallBack(this.restrictingRepository);
            }
        }
        /// <summary>
        /// Same as GetProjectArea(), but passes includeLoggedOut through to the lookup.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectArea(bool includeLoggedOut) {
            if ((this.restrictingRepository == null)) {
                return projectAreas.GetDefaultProjectAreaFallBack(includeLoggedOut);
            }
            else {
                return projectAreas.GetDefaultProjectAreaFallBack(this.restrictingRepository, includeLoggedOut);
            }
        }
        /// <summary>
        /// A project area's Parent repository takes priority. Otherwise the cached
        /// currentRepository is reused only while it is still CONNECTED. If it is not, it is
        /// replaced by the first connected repository, and the result can be null when none is
        /// connected.
        /// </summary>
        public ITeamRepository GetTeamRepository() {
            ProjectAreaWorkingCopy projectArea = GetProjectArea();
            if ((projectArea != null)) {
                return projectArea.Parent;
            }
            else if ((this.currentRepository == null || this.currentRepository.State != TeamRepositoryState.CONNECTED)) {
                this.currentRepository = ProjectAreaSelectionMenu.GetDefaultTeamRepository();
            }
            return currentRepository;
        }
        /// <summary>
        /// Checks the unrestricted default, not GetProjectArea. Example: with a default set and
        /// inactiveOnDefault true, one connected project area gives false and two give true. With
        /// no default, the result is true only if fallback is on and GetTeamRepository finds a
        /// repository.
        /// </summary>
        public bool GetEnablement() {
            bool enablement = true;
            if ((this.projectAreas.GetDefaultProjectAreaFallBack() == null)) {
                enablement = (this.repositoryFallback && (GetTeamRepository() != null));
            }
            else if (inactiveOnDefault) {
                enablement = (GetConnectedProjectAreas().Count > 1);
            }
            return enablement;
        }
        /// <summary>
        /// Returns false when there is no default. Otherwise it compares with ProjectAreaComparer
        /// rather than by reference, so a different working-copy object for the same area still
        /// counts as selected.
        /// </summary>
        public bool IsSelected(ProjectAreaWorkingCopy projectArea) {
            ProjectAreaWorkingCopy defaultProjectArea = GetProjectArea();
            if ((defaultProjectArea == null)) {
                return false;
            }
            return new ProjectAreaComparer().Equals(defaultProjectArea, projectArea);
        }
        /// <summary>
        /// Takes effect on the next GetProjectArea call and the next list build. Passing null
        /// removes the restriction.
        /// </summary>
        public void RestrictToRepository(ITeamRepository repository) {
            this.restrictingRepository = repository;
        }
        public void SetInactiveOnDefault(bool inactive) {
            this.inactiveOnDefault = inactive;
        }
        public void SetEnableNotLoggedIn(bool enable) {
            this.enableNotLoggedIn = enable;
        }
        /// <summary>
        /// Three outcomes are possible: a repository list, a project-area list, or an empty
        /// collection. UpdateEnablement is raised in every case, even when the menu is empty.
        /// </summary>
        public ObservableCollection<WorkItemMenuWrapper> GetWorkItemMenuWrappers() {
            // if no project areas, default to repository if any and only if default is enabled
            
            // First build the set of project areas to show, and the label for each (names will either
            // be project area names, if all unique, or project area names prefixed by server if duplicates exist).
            List<ProjectAreaWorkingCopy> projectAreaList = GetConnectedProjectAreas();
            ObservableCollection<WorkItemMenuWrapper> workItemMenu = new ObservableCollection<WorkItemMenuWrapper>();
            // First of all check if a repository has been specified to query
            if (((projectAreaList.Count == 0) 
                        && repositoryFallback)) {
                ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
                // A single repository gives no entries here, so there is no choice to offer. The
                // menu then stays empty.
                if (((repositories != null) 
                            && (repositories.Length > 1))) {
                    // There is multiple repositories and "no project area was picked
                    // already"
                    currentRepository = GetDefaultTeamRepository();
                    foreach (ITeamRepository repo in repositories) {
                        bool selected = (new RepositoryComparer().Equals(currentRepository, repo));
                        string displayName = repo.ConnectionInfo.Name;
                        Image icon = GetIcon(repo, selected);
                        WorkItemMenuWrapper item = new WorkItemMenuWrapper(repo, displayName, icon, new RoutedEventHandler(Menu_Click));
                        workItemMenu.Add(item);
                        if (selected) {
                            menuItemSelected = item;
                        }
                    }
                }
            }
            else if ((projectAreaList.Count >= 1)) {
                // ok we have picked project areas already so add them to the menu
                projectAreaList.Sort(new global::com.ibm.team.workitem.ui.utils.comparer.ProjectAreaNameComparer());
                // Counts how often each plain name occurs so that duplicate names can be told
                // apart in the second pass.
                Dictionary<string, int> uniqueNameCount = new Dictionary<string, int>();
                foreach (ProjectAreaWorkingCopy paWorkingCopy in projectAreaList) {
                    if ((uniqueNameCount != null && uniqueNameCount.ContainsKey(paWorkingCopy.DTO.Name))) {
                        uniqueNameCount[paWorkingCopy.DTO.Name] = (uniqueNameCount[paWorkingCopy.DTO.Name] + 1);
                    }
                    else {
                        uniqueNameCount.Add(paWorkingCopy.DTO.Name, 1);
                    }
                }
                foreach (ProjectAreaWorkingCopy projectArea in projectAreaList) {
                    bool selected = IsSelected(projectArea);
                    string displayName = projectArea.DTO.Name;
                    Image icon = GetIcon(projectArea, selected);
                    // Example: two areas named "Dev" on different servers both get their
                    // DisplayName, while a lone "Test" keeps its plain DTO name.
                    if ((uniqueNameCount != null
                                && (uniqueNameCount.ContainsKey(projectArea.DTO.Name) && (uniqueNameCount[projectArea.DTO.Name] > 1)))) {
                        displayName = projectArea.DisplayName;
                    }
                    WorkItemMenuWrapper item = new WorkItemMenuWrapper(projectArea, displayName, icon, new RoutedEventHandler(Menu_Click));
                    workItemMenu.Add(item);
                    if (selected) {
                        menuItemSelected = item;
                    }
                }
            }
            // Let everyone know the enablement (and possibly scope) of this
            // menu may have changed
            RaiseUpdateEnablementEvent();
            return workItemMenu;
        }
        /// <summary>
        /// Follows the same flow as GetWorkItemMenuWrappers, with two differences: entries are
        /// bound to Combo_Select, and labels always use DisplayName with no duplicate counting.
        /// </summary>
        public ObservableCollection<WorkItemMenuWrapper> GetWorkItemComboWrappers() {
            // if no project areas, default to repository if any and only if default is enabled
            
            // First build the set of project areas to show, and the label for each (names will either
            // be project area names, if all unique, or project area names prefixed by server if duplicates exist).
            List<ProjectAreaWorkingCopy> projectAreaList = GetConnectedProjectAreas();
            ObservableCollection<WorkItemMenuWrapper> workItemCombo = new ObservableCollection<WorkItemMenuWrapper>();
            // First of all check if a repository has been specified to query
            if (((projectAreaList.Count == 0) 
                        && repositoryFallback)) {
                ITeamRepository[] repositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
                if (((repositories != null) 
                            && (repositories.Length > 1))) {
                    // There is multiple repositories and "no project area was picked
                    // already"
                    currentRepository = GetDefaultTeamRepository();
                    foreach (ITeamRepository repo in repositories) {
                        bool selected = (new RepositoryComparer().Equals(currentRepository, repo));
                        string displayName = repo.ConnectionInfo.Name;
                        Image icon = GetIcon(repo, selected);
                        WorkItemMenuWrapper item = new WorkItemMenuWrapper(repo, displayName, icon, new RoutedEventHandler(Combo_Select));
                        workItemCombo.Add(item);
                        if (selected) {
                            menuItemSelected = item;
                        }
                    }
                }
            }
            else if ((projectAreaList.Count >= 1)) {
                // ok we have picked project areas already so add them to the combo box
                projectAreaList.Sort(new global::com.ibm.team.workitem.ui.utils.comparer.ProjectAreaNameComparer());
                foreach (ProjectAreaWorkingCopy projectArea in projectAreaList) {
                    bool selected = IsSelected(projectArea);
                    string displayName = projectArea.DisplayName;
                    // An empty DisplayName falls back to the plain DTO name so that no combo entry
                    // has a blank label.
                    if ((global::System.String.Empty.Equals(displayName))) {
                        displayName = projectArea.DTO.Name;
                    }
                    Image icon = GetIcon(projectArea, selected);
                    WorkItemMenuWrapper item = new WorkItemMenuWrapper(projectArea, displayName, icon, new RoutedEventHandler(Combo_Select));
                    workItemCombo.Add(item);
                    if (selected) {
                        menuItemSelected = item;
                    }
                }
            }
            // Let everyone know the enablement (and possibly scope) of this
            // menu may have changed
            RaiseUpdateEnablementEvent();
            return workItemCombo;
        }
        
        /// <summary>
        /// Called after a picked project area has already been set as the default. Subclasses
        /// override it to react to the new choice.
        /// </summary>
        protected virtual void ProjectAreaSelected(ProjectAreaWorkingCopy projectArea) {
        }
        
        /// <summary>
        /// Raises UpdateEnablement so listeners can call GetEnablement again after a login or
        /// logout.
        /// </summary>
        public virtual void UpdateConnectionStatus() {
            // Let everyone know the enablement (and possibly scope) of this
            // menu may have changed
            RaiseUpdateEnablementEvent();
        }
        
        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method. This releases the shared instance's reference to this menu.
        /// </summary>
        public virtual void Cleanup() {
            // be sure to unregister to project area changes
            this.projectAreas.DefaultProjectAreaChanged -= new DefaultProjectAreaChangedEventHandler(projectAreas_DefaultProjectAreaChanged);
            
        }
        
        /// <summary>
        /// Does nothing here. Subclasses override it to react to default changes made anywhere,
        /// including by other menus.
        /// </summary>
        protected virtual void projectAreas_DefaultProjectAreaChanged(ProjectAreaWorkingCopy before, ProjectAreaWorkingCopy after) {
        }
        
        /// <summary>
        /// The wrapper is read from the MenuItem's Header. Icons are swapped only when a different
        /// entry was already marked as selected.
        /// </summary>
        private void Menu_Click(object sender, RoutedEventArgs e) {
            MenuItem source = (MenuItem)(e.OriginalSource);
            if ((source.Header is WorkItemMenuWrapper)) {
                WorkItemMenuWrapper menuWrapper = (WorkItemMenuWrapper)source.Header;
                if ((menuItemSelected != null && menuItemSelected != menuWrapper)) {
                    menuItemSelected.Icon = GetIcon(menuItemSelected.DescribingObject, false);
                    menuWrapper.Icon = GetIcon(menuWrapper.DescribingObject, true);
                    menuItemSelected = menuWrapper;
                }
                // Only project-area picks change the shared default. A repository pick updates
                // currentRepository and leaves the default project area unchanged.
                if ((menuWrapper.DescribingObject is ProjectAreaWorkingCopy)) {
                    ProjectAreaWorkingCopy projectArea = (ProjectAreaWorkingCopy)menuWrapper.DescribingObject;
                    projectAreas.SetDefaultProjectArea(projectArea);
                    ProjectAreaSelected(projectArea);
                }
                else if ((menuWrapper.DescribingObject is ITeamRepository)) {
                    ITeamRepository repo = (ITeamRepository)menuWrapper.DescribingObject;
                    this.currentRepository = repo;
                }
            }
        }

        /// <summary>
        /// Works like Menu_Click, but reads the wrapper from the ComboBox's SelectedItem instead of
        /// a menu header.
        /// </summary>
        private void Combo_Select(object sender, RoutedEventArgs e) {
            ComboBox source = (ComboBox)(e.OriginalSource);
            if ((source.SelectedItem is WorkItemMenuWrapper)) {
                WorkItemMenuWrapper menuWrapper = (WorkItemMenuWrapper)source.SelectedItem;
                if ((menuItemSelected != null && menuItemSelected != menuWrapper)) {
                    menuItemSelected.Icon = GetIcon(menuItemSelected.DescribingObject, false);
                    menuWrapper.Icon = GetIcon(menuWrapper.DescribingObject, true);
                    menuItemSelected = menuWrapper;
                }
                if ((menuWrapper.DescribingObject is ProjectAreaWorkingCopy)) {
                    ProjectAreaWorkingCopy projectArea = (ProjectAreaWorkingCopy)menuWrapper.DescribingObject;
                    projectAreas.SetDefaultProjectArea(projectArea);
                    ProjectAreaSelected(projectArea);
                }
                else if ((menuWrapper.DescribingObject is ITeamRepository)) {
                    ITeamRepository repo = (ITeamRepository)menuWrapper.DescribingObject;
                    this.currentRepository = repo;
                }
            }
        }
        
        /// <summary>
        /// Returns the first repository, in client order, whose state is CONNECTED, or null if
        /// there is none.
        /// </summary>
        private static ITeamRepository GetDefaultTeamRepository() {
            ITeamRepository[] connectedRepositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            if (((connectedRepositories != null) 
                        && (connectedRepositories.Length > 0))) {
                foreach (ITeamRepository repo in connectedRepositories) {
                    if ((repo.State == TeamRepositoryState.CONNECTED)) {
                        return repo;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Asks ProjectAreaPicker for all connected project areas, using the repository overload
        /// when a restriction is set.
        /// </summary>
        private List<ProjectAreaWorkingCopy> GetConnectedProjectAreas() {
            List<ProjectAreaWorkingCopy> projectAreaList = null;
            if ((this.restrictingRepository != null)) {
                projectAreaList = global::com.ibm.team.workitem.ui.projectareaselection.ProjectAreaPicker.GetAllConnectedProjectAreas(this.restrictingRepository, false);
            }
            else {
                projectAreaList = global::com.ibm.team.workitem.ui.projectareaselection.ProjectAreaPicker.GetAllConnectedProjectAreas(false);
            }
            return projectAreaList;
        }
        
        /// <summary>
        /// Project areas and repositories share the same two images, chosen by whether the entry is
        /// selected. Any other object gets an empty file name.
        /// </summary>
        private static Image GetIcon(object describingObject, bool selected) {
            string iconFile = string.Empty;
            if ((describingObject is ProjectAreaWorkingCopy)) {
                iconFile = (selected ? "project-area-sel.gif" : "project-area-not-sel.gif");
            }
            else if ((describingObject is ITeamRepository)) {
                iconFile = (selected ? "project-area-sel.gif" : "project-area-not-sel.gif");
            }
            return global::com.ibm.team.workitem.ui.WorkItemImagePool.GetImage(iconFile, "Dialog/");
        }
        /// <summary>
        /// Raises the <see cref="UpdateEnablement"/> event.
        /// </summary>
        private void RaiseUpdateEnablementEvent() {
            // Copying the event to a local variable keeps the null check and the call on the same
            // delegate, even if a handler unsubscribes in between.
            System.EventHandler handler = this.UpdateEnablement;
            if ((handler != null)) {
                handler(this, new System.EventArgs());
            }
        }
    }
}
