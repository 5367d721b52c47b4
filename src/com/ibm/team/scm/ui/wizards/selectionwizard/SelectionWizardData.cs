/*
 * Shared state for the selection wizard's pages and controller. The candidate collections and
 * selection lists are created once and exposed through get-only properties, so pages fill and
 * clear them in place while the controller reads the same instances. The constructor builds the
 * target workspace details, a workspace/stream picker context and the component-hierarchy setting
 * from the repository. The source flags, selected items and add/replace lists are set by the pages
 * and later passed by the controller to a server call or an editor event.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    public abstract class SelectionWizardData
    {
        /// <summary>
        /// Also supplies the repository URI used when building the workspace details and reading
        /// the hierarchy setting.
        /// </summary>
        private ITeamRepository repository;

        #region Candidate components

        // First and second pages
        private WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> componentSearchResultsForBaseline = new WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem>();
        public WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> ComponentSearchResultsForBaseline
        {
            get { return componentSearchResultsForBaseline; }
        }

        private WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> filteredComponentsForBaseline = new WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem>();
        public WorkerThreadObservableCollection<ListBox_ComponentWithOwnerItem> FilteredComponentsForBaseline
        {
            get { return filteredComponentsForBaseline; }
        }

        private WorkerThreadObservableCollection<ListBox_ComponentDetailItem> allComponentsFromWS = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();
        public WorkerThreadObservableCollection<ListBox_ComponentDetailItem> AllComponentsFromWS
        {
            get { return allComponentsFromWS; }
        }

        private WorkerThreadObservableCollection<ListBox_BaselineItem> allBaselinesForComponent = new WorkerThreadObservableCollection<ListBox_BaselineItem>();
        public WorkerThreadObservableCollection<ListBox_BaselineItem> AllBaselinesForComponent
        {
            get { return allBaselinesForComponent; }
        }

        private WorkerThreadObservableCollection<ListBox_BaselineSetItem> allSnapshotsFromWS = new WorkerThreadObservableCollection<ListBox_BaselineSetItem>();
        public WorkerThreadObservableCollection<ListBox_BaselineSetItem> AllSnapshotsFromWS
        {
            get { return allSnapshotsFromWS;}
        }
        #endregion

        #region Components
        private WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem> owners = new WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem>();
        public WorkerThreadObservableCollection<ComboBox_ComponentOwnerItem> Owners
        {
            get { return owners; }
        }

        /// <summary>
        /// Components picked from a source workspace; the controller passes this list to both the
        /// server call and the editor event on the workspace path.
        /// </summary>
        private List<ComponentWorkingCopy> selectedComponents = new List<ComponentWorkingCopy>();
        public List<ComponentWorkingCopy> SelectedComponents
        {
            get { return selectedComponents; }
        }

        /// <summary>
        /// The list item whose baseline was chosen; when set, its ComponentId and Name take
        /// precedence over ComponentToReplace in the baseline operation.
        /// </summary>
        public ListBox_ComponentWithOwnerItem SelectedComponentForBaseline { get; set; }
        /// <summary>
        /// Its Handle is the baseline the controller adds, or uses for the replacement.
        /// </summary>
        public ListBox_BaselineItem SelectedBaseline { get; set; }
        public ListBox_BaselineSetItem SelectedBaselineSet { get; set; }
        #endregion

        /// <summary>
        /// Set only by subclasses; AddComponentWizardData fills summary_page_1 and title from
        /// resources depending on replace mode.
        /// </summary>
        public string summary_page_1 { get; protected set; }

        public string title { get; protected set; }

        /// <summary>
        /// The constructor sets this to false, and a subclass can turn it on together with
        /// userContribution.
        /// </summary>
        public bool hasContribution { get; protected set; }

        public UIElement userContribution { get; protected set; }

        public string radio_button_text { get; protected set; }

        public ComponentSearchCriteria SearchCriteria { get; set; }

        public ITeamRepository Repository //ACTUALLY THE WORKSPACE/STREAM REPO
        {
            get { return repository; }
        }

        // for initial search if needed
        public ITeamRepository RepositoryForSelectedComponent { get; set; }

        /// <summary>
        /// Created by the constructor for the repository; the controller toggles its
        /// IsReplaceContext when leaving the first page.
        /// </summary>
        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData { get; set; }

        private BasicWorkspaceDetails workspace;
        /// <summary>
        /// Null when the constructor got no workspace; otherwise it holds details copied from the
        /// workspace item plus the repository URI.
        /// </summary>
        public BasicWorkspaceDetails Workspace 
        { 
            get { return workspace; }
            set { workspace = value; }
        }
        /// <summary>
        /// On the workspace path its ItemId is sent to the server together with SelectedComponents.
        /// </summary>
        public BasicWorkspaceDetails SelectedWorkspace { get; set; } //  This is the selected source workspace, if applicable

        public ComponentWorkingCopy ComponentToReplace { get; set; } // This is only set when the user has initiated a replace operation

        public bool ReplaceComponent { get; set; }

        /// <summary>
        /// The controller tests SelectBaselineAsSource before SelectBaselineSetAsSource; with
        /// neither set, the source is a workspace.
        /// </summary>
        public bool SelectBaselineAsSource { get; set; }
        public bool SelectBaselineSetAsSource { get; set; }
        public bool SelectContributedAsSource { get; set; }

        private List<BaselinedComponent> baselinedComponentsFromSelectedSnapshot = new List<BaselinedComponent>();
        public List<BaselinedComponent> BaselinedComponentsFromSelectedSnapshot
        {
            get { return baselinedComponentsFromSelectedSnapshot; }
        }
       
        /// <summary>
        /// True only when SelectedComponents holds at least one item; subclasses may override it.
        /// </summary>
        public virtual bool IsComponentSelected
        {
            get
            {
                return SelectedComponents != null && SelectedComponents.Count > 0;
            }
        }

        /// <summary>
        /// Decides whether the controller's operations raise an editor event or call the server.
        /// </summary>
        public bool EditorContext { get; set; }

        private readonly List<ComponentWorkingCopy> componentsToAdd = new List<ComponentWorkingCopy>(); // Used for add and replace of a ws component
        public List<ComponentWorkingCopy> ComponentsToAdd
        {
            get { return componentsToAdd; }
        }

        /// <summary>
        /// In editor context these lists are handed to the add-and-replace editor events; the
        /// server calls shown in the controller do not receive them.
        /// </summary>
        private readonly List<ComponentWorkingCopy> componentsToReplaceAndAdd = new List<ComponentWorkingCopy>();
        public List<ComponentWorkingCopy> ComponentsToReplaceAndAdd
        {
            get { return componentsToReplaceAndAdd; }
        }

        public bool IsAddAndReplace {get; set; }

        private readonly List<BaselinedComponent> componentsToReplaceAndAddFromSnapshot = new List<BaselinedComponent>();
        public List<BaselinedComponent> ComponentsToReplaceAndAddFromSnapshot
        {
            get { return componentsToReplaceAndAddFromSnapshot; }
        }

        private readonly List<BaselinedComponent> componentsToAddFromBaseline = new List<BaselinedComponent>();
        public List<BaselinedComponent> ComponentsToAddFromBaseline
        {
            get { return componentsToAddFromBaseline; }
        }

        private readonly List<BaselinedComponent> compToReplaceAndAddFromBaseline = new List<BaselinedComponent>();
        public List<BaselinedComponent> ComponentsToReplaceAndAddFromBaseline
        {
            get { return compToReplaceAndAddFromBaseline; }
        }

        /// <summary>
        /// Defaults to true, but the constructor replaces it with the repository's
        /// component-hierarchy setting.
        /// </summary>
        private bool isHierarchicalOperation = true;
        public bool IsHierarchicalOperation
        {
            get
            {
                return isHierarchicalOperation;
            }
            set
            {
                isHierarchicalOperation = value;
            }
        }

        /// <summary>
        /// Passed unchanged into each editor event raised by the controller.
        /// </summary>
        public string eventsKey;

        /// <summary>
        /// workspace may be null, but repository may not, since its ConnectionInfo is read for the
        /// workspace details and the hierarchy setting.
        /// </summary>
        public SelectionWizardData(ITeamRepository repository, com.ibm.team.scm.Workspace workspace, string eventsKey, bool editorContext)
        {
            this.repository = repository;
            if (workspace != null)
            {
                this.workspace = new BasicWorkspaceDetails(workspace.ItemId, repository.ConnectionInfo.RepositoryURI, workspace.Name, workspace.Stream, workspace.Owner);
            }
            WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(repository, true);
            this.eventsKey = eventsKey;
            this.hasContribution = false;
            this.EditorContext = editorContext;
            this.isHierarchicalOperation = ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(repository.ConnectionInfo.RepositoryURI);
        }
    }
}
