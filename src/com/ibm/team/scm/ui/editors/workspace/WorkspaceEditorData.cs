using System;
using System.Collections.Generic;
#pragma warning disable 1591
using System.ComponentModel;
using System.Diagnostics;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.editors.workspace
{
    /// <summary>
    /// this class is used to keep all the data that might be needed to create or edit a Stream/Workspace
    /// </summary>
    internal class WorkspaceEditorData : INotifyPropertyChanged
	{
		#region Fields

        private ITeamRepository repository;
        private WorkspaceDetailsDTO workspaceDetails;
        private string workspaceName;
        private string description;
        private Uri ownerIcon;
        private Uri ownerOverlay;
        private string owner;
        private string visibility;
        private string displayWorkspaceVisibility;
        private string visibilityDefersToItemID;
        private string visibilityDefersToName;
        private bool loadCheckBoxEnabled;
        private ProjectAreaWorkingCopy owningProjectArea;
        private TeamAreaWorkingCopy owningTeamArea;
        private ContributorWorkingCopy owningContributor;
        private object oldOwner;
        private ComponentEditChanges componentChanges;
        private FlowTargetEditChanges flowTargetChanges;
        private string exclusiveFileLockPatterns;

        /// <summary>
        /// Refilled by FillInComponentDetails; IsExistingComponent and
        /// RemoveComponentsExistingInRepository compare against it.
        /// </summary>
        List<ComponentWorkingCopy> existingComponents = new List<ComponentWorkingCopy>();
        private List<FlowTargetWorkingCopy> existingFlowTargets = new List<FlowTargetWorkingCopy>();
        private Dictionary<string, ComponentOwnerWorkingCopy> componentOwners = new Dictionary<string, ComponentOwnerWorkingCopy>();

        public WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> FlowTargetListSource = new WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem>();

        public WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentListSource = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();

        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();

        public List<com.ibm.team.scm.common.VisibilityProcessArea> AvailableProcessAreasForVisibility = new List<com.ibm.team.scm.common.VisibilityProcessArea>();

        private readonly List<IHierarchicalComponentWorkingCopy> hierarcalCompList = new List<IHierarchicalComponentWorkingCopy>();

        #endregion

		public ITeamRepository InitialRepositoryForNewStream { get; set; }
        
        /// <summary>
        /// a handle to the repository where the the workspace to edit resides
        /// </summary>
        public ITeamRepository Repository
        {
            get { return this.repository; }
            set { this.repository = value; }
        }
        /// <summary>
        /// a copy of the Workspace object that we are interested in
        /// </summary>
        public Workspace Workspace { get; set; }
        /// <summary>
        /// the dto that contains all the information we need about a workspace
        /// </summary>
        public WorkspaceDetailsDTO WorkspaceDetails
        {
            get { return workspaceDetails; }
            set
            {
                workspaceDetails = value;
                // A null value throws TeamRepositoryException with the not-found message. A
                // non-null DTO must carry a ReadScope, which is read below without a check.
                if (workspaceDetails == null)
                {
                    throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                }
                IsStream = workspaceDetails.Stream;
                WorkspaceName = workspaceDetails.Name;
                Description = workspaceDetails.Description;
                // VisibilityDefersToName is not taken from the DTO, so the display string built
                // here uses whatever name is held at this point. Each setter below raises its own
                // PropertyChanged.
                Visibility = workspaceDetails.ReadScope.ReadScope;
                // A null DefersTo yields a null item id.
                VisibilityDefersToItemID = (workspaceDetails.ReadScope.DefersTo == null) ? null : workspaceDetails.ReadScope.DefersTo.ItemId;
                WorkspaceId = workspaceDetails.ItemId;
                ExclusiveFileLockPatterns = workspaceDetails.ExclusiveFileLockPatterns;
            }
        }

        /// <summary>
        /// flag denoting if this workspace is a stream or not
        /// </summary>
        public bool IsStream { get; set; }
        /// <summary>
        /// the itemid of the workspace we want to edit
        /// </summary>
        public string WorkspaceId { get; set; }
        /// <summary>
        /// the name of the workspace stream to edit
        /// </summary>
        public string WorkspaceName
        {
            get { return this.workspaceName; }
            set
            {
                this.workspaceName = value;
                Notify("WorkspaceName");
            }
        }
        /// <summary>
        /// the description of the workspace to edit
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                Notify("Description");
            }
        }
        /// <summary>
        /// the icon of the owner of the workspace - contributor or process area
        /// </summary>
        public Uri OwnerIcon
        {
            get { return this.ownerIcon; }
            set
            {
                this.ownerIcon = value;
                Notify("OwnerIcon");
            }
        }
        /// <summary>
        /// the overlay to be used with the owner icon when the owner of the stream is a contributor
        /// </summary>
        public Uri OwnerOverlay
        {
            get { return this.ownerOverlay; }
            set
            {
                this.ownerOverlay = value;
                Notify("OwnerOverlay");
            }
        }
        /// <summary>
        /// the name of the owner
        /// </summary>
        public String Owner
        {
            get { return this.owner; }
            set
            {
                this.owner = value;
                Notify("Owner");
                // Set on every assignment, including the no-owner text the constructors assign and
                // the assignments made by the owning area and contributor setters. Nothing in this
                // class sets it back to false.
                OwnerChanged = true;

            }
        }
        /// <summary>
        /// boolean to remind us that we have set the owner to a new value
        /// </summary>
        public bool OwnerChanged { get; set; }
        /// <summary>
        /// boolean to remind us that we have set the visibility on the stream to a new value
        /// </summary>
        public bool VisibilityChanged { get; set; }
        /// <summary>
        /// the visibility of the stream
        /// </summary>
        public string Visibility
        {
            get { return this.visibility; }
            set
            {
                this.visibility = value;
                Notify("Visibility");
                // Both Visibility and VisibilityDefersToName rebuild the display string, so it
                // stays current whichever of the two is assigned last.
                DisplayWorkspaceVisibility = VisibilityUtils.GetDisplayStringForVisibility(Visibility, VisibilityDefersToName);

            }
        }
        /// <summary>
        /// Derived value: a direct assignment is overwritten the next time Visibility or
        /// VisibilityDefersToName changes.
        /// </summary>
        public string DisplayWorkspaceVisibility
        {
            get { return this.displayWorkspaceVisibility; }
            set
            {
                this.displayWorkspaceVisibility = value;
                Notify("DisplayWorkspaceVisibility");
            }
        }

        /// <summary>
        /// if the visbility defers, this stored the itemid of the process area in which the stream is visible
        /// </summary>
        public string VisibilityDefersToItemID
        {
            get { return this.visibilityDefersToItemID; }
            set
            {
                visibilityDefersToItemID = value;
                Notify("VisibilityDefersToItemID");
            }
        }

        /// <summary>
        /// if the visibility defers, this stores the name of the process area in which the stream is visible
        /// </summary>
        public string VisibilityDefersToName
        {
            get { return this.visibilityDefersToName; }
            set
            {
                visibilityDefersToName = value;
                Notify("VisibilityDefersToName");
                // Mirrors the Visibility setter. VisibilityDefersToItemID does not refresh the
                // display string; only the name takes part in it.
                DisplayWorkspaceVisibility = VisibilityUtils.GetDisplayStringForVisibility(Visibility, VisibilityDefersToName);
            }
        }

        /// <summary>
        /// keep track whether the load checkbox should be enabled - we should not allow a stream creator to be able to set this field
        /// as this decidess if a new workspace will actually be loaded into the eclipse projects
        /// </summary>
        public bool LoadCheckBoxEnabled
        {
            get { return loadCheckBoxEnabled; }
            set
            {
                // Initialize and ClearChanges both set this to false, so the checkbox starts
                // disabled.
                this.loadCheckBoxEnabled = value; Notify("LoadCheckBoxEnabled");
            }
        }

        /// <summary>
        /// a working copy pointer to the project area that owns this stream
        /// </summary>
        public ProjectAreaWorkingCopy OwningProjectArea
        {
            get { return this.owningProjectArea; }
            set
            {
                this.owningProjectArea = value;
                // A null area only stores null; the icon and Owner keep their previous values.
                if (this.owningProjectArea != null)
                {
                    this.OwnerIcon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
                    this.Owner = owningProjectArea.DTO.Name;
                }
            }
        }

        /// <summary>
        /// a working copy pointer to the team area that owns this stream
        /// </summary>
        public TeamAreaWorkingCopy OwningTeamArea
        {
            get { return this.owningTeamArea; }
            set
            {
                this.owningTeamArea = value;
                if (this.owningTeamArea != null)
                {
                    this.OwnerIcon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
                    this.Owner = owningTeamArea.Name;
                }
            }
        }

        /// <summary>
        /// a working copy pointer to the contributor that owns this stream
        /// </summary>
        public ContributorWorkingCopy OwningContributor
        {
            get { return this.owningContributor; }
            set
            {
                this.owningContributor = value;
                // Unlike the area setters this one has no null check, so assigning null throws
                // NullReferenceException when the name is read.
                this.OwnerIcon = SCMImageCollection.GetImageUri("presence_offline.gif");
                this.OwnerOverlay = SCMImageCollection.GetImageUri("user_ovr.gif");
                this.Owner = owningContributor.Name;
            }
        }

        /// <summary>
        /// to be used when show changes is clicked so that we can use that to compare the new owner with the earlier one
        /// could be an object of type TeamAreaWorkingCopy, projectAreaWorkingCopy or ContributorWorkingCopy
        /// </summary>
        public object OldOwner
        {
            get { return this.oldOwner; }
            set { this.oldOwner = value; }
        }

        
        /// <summary>
        /// the componentChanges we have made to this stream/workspace
        /// </summary>
        public ComponentEditChanges ComponentChanges
        {
            get
            {
                return this.componentChanges;
            }
            set
            {
                this.componentChanges = value;
            }
        }

        /// <summary>
        /// the flowtarget changes we have made to this stream/workspace
        /// </summary>
        public FlowTargetEditChanges FlowTargetChanges
        {
            get
            {
                return this.flowTargetChanges;
            }
            set
            {
                this.flowTargetChanges = value;
            }
        }

        /// <summary>
        /// the list of components that are existing in this stream/workspace when we first load it
        /// </summary>
        public List<ComponentWorkingCopy> ExistingComponents { get { return existingComponents; } }

        /// <summary>
        /// the list of flowtargets that are existing in this stream/workspace when we first load it
        /// </summary>
        public List<FlowTargetWorkingCopy> ExistingFlowTargets { get { return existingFlowTargets; } }

        /// <summary>
        /// the dictionary of component id to componentowner object which will be used when we save the changes we have made.
        /// </summary>
        public Dictionary<string, ComponentOwnerWorkingCopy> ComponentOwners { get { return componentOwners; } }

        /// <summary>
        /// the patterns for exclusive file locking
        /// </summary>
        public string ExclusiveFileLockPatterns
        {
            get { return exclusiveFileLockPatterns; }
            set
            {
                exclusiveFileLockPatterns = value;
                Notify("ExclusiveFileLockPatterns");

            }
        }
        /// <summary>
        /// the components of the workspace arranged hierarchically - fed directly into UI elements
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> HierarchicallyArrangedComponentsForWorkspace { get { return hierarcalCompList; } }

        /// <summary>
        /// create a new instance of the data that we will be using to load the information about the expected stream
        /// </summary>
        /// <param name="repository">a handle to the iteam repository where the stream resides</param>
        /// <param name="workspaceId">the itemid of the workspace whose information we want to load</param>
        /// <param name="workspaceName">name of the stream or workspace that we want to load the data for</param>
        /// <param name="isStream">flag to indicate if we want to get the information about a stream or a workspace</param>
        internal WorkspaceEditorData(ITeamRepository repository, string workspaceId, String workspaceName, bool isStream)
        {
            Repository = repository;
            WorkspaceId = workspaceId;
            IsStream = isStream;
            WorkspaceName = workspaceName;
            // The no-owner text goes through the Owner setter, so OwnerChanged is already true
            // when construction finishes.
            Owner = ScmUILibrary_VSResources.OWNER_NONE;
            Initialize();
        }
        /// <summary>
        /// create a new instance of the data that we will be using to create a new stream/workspace
        /// </summary>
        /// <param name="isStream">flag to indicate if we want to create a new stream or a new workspace</param>
        internal WorkspaceEditorData(bool isStream)
        {
            IsStream = isStream;
            Owner = ScmUILibrary_VSResources.OWNER_NONE;
            Initialize();
        }

        /// <summary>
        /// init the data structures for editing the stream/workspace
        /// </summary>
        private void Initialize()
        {
            // Fresh change sets mean nothing pending survives construction.
            this.componentChanges = new ComponentEditChanges();
            this.flowTargetChanges = new FlowTargetEditChanges();
            //we should not allow the person to create a stream to load, only allow if they are editing an existing stream
            this.LoadCheckBoxEnabled = false;
            //make sure you start with an empty component owner hashmap.
            this.ComponentOwners.Clear();
            this.RepositoryListSource.Clear();
            // Every connected repository becomes a combo-box entry labelled with its connection
            // display name. The Clear above keeps a repeated call from duplicating entries.
            List<ITeamRepository> repos= new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            foreach (ITeamRepository repo in repos)
            {
                String repoName = repo.ConnectionInfo.DisplayName;
                ComboBox_RepositorySourceItem sourceItem = new ComboBox_RepositorySourceItem(repoName, repo);
                RepositoryListSource.Add(sourceItem);
            }
            this.AvailableProcessAreasForVisibility.Clear();
        }
        /// <summary>
        /// clear the changes - to be used when the reload button is selected
        /// </summary>
        internal void ClearChanges()
        {
           // Only the pending change sets and the load flag are reset. ExistingComponents,
           // ExistingFlowTargets, ComponentOwners, the bound list sources, OwnerChanged and
           // VisibilityChanged are left as they are.
           this.componentChanges = new ComponentEditChanges();
           this.flowTargetChanges = new FlowTargetEditChanges();
           this.LoadCheckBoxEnabled = false;
        }

        /// <summary>
        /// update the flow target details part of the editor after a successful save
        /// </summary>
        /// <param name="flowTarget"></param>
        internal void UpdateFlowTargetDetailsForTarget(FlowTargetWorkingCopy flowTarget)
        {
            // The given target's ItemId is compared with the Handle of items that already count as
            // existing; newly added items are skipped.
            bool found = false;
            List<FlowTargetWorkingCopy> existingFlowTargets = this.existingFlowTargets;
            
            foreach (ListBox_FlowTargetDetailItem existing in FlowTargetListSource)
            {
                if (IsExistingFlowTarget(existing))
                {
                    foreach (FlowTargetWorkingCopy temp in existingFlowTargets)
                    {
                        if (existing.Handle != null && flowTarget.ItemId.Equals(existing.Handle.ItemId))
                        {
                            found = true;
                            existing.Handle = temp;
                            existing.Name = temp.DisplayName;
                            ListBox_FlowTargetDetailItem newitem = new ListBox_FlowTargetDetailItem(flowTarget);
                            // Removing from FlowTargetListSource while the outer foreach walks it
                            // only works because both loops are left right after this change.
                            // Advancing the enumerator of a changed collection throws
                            // InvalidOperationException. The replacement item is appended, so the
                            // entry moves to the end of the list.
                            FlowTargetListSource.Remove(existing);
                            FlowTargetListSource.Add(newitem);
                            break;
                        }
                    }
                    // Leaves the outer loop over FlowTargetListSource before its enumerator moves
                    // on, since that list may have just been changed.
                    if (found) break;
                }
            }
            if (!found)
            {
                // A target that is not found is only traced at error level; no exception reaches
                // the caller.
                RTCTrace.Msg(TraceLevel.Error, "We could not find the entry " + flowTarget.DisplayName + "in the ExistingFlowTargets for updation - UpdateFlowTargetDetailsForTarget");
            }
        }

        /// <summary>
        /// update the flow target details part of the editor after a successful save
        /// this updates the details of what flow compatible targets we expect this one to use and that it has changed
        /// </summary>
        internal void UpdateFlowTargetDetails()
        {

            List<FlowTargetWorkingCopy> existingFlowTargets = this.existingFlowTargets;
            List<ListBox_FlowTargetDetailItem> to_remove = new List<ListBox_FlowTargetDetailItem>();
            
            foreach (ListBox_FlowTargetDetailItem existingDetailedItem in FlowTargetListSource)
            {
                // An item whose Handle matches no existing target is dropped: every item when
                // the existing list is empty, and any item with a null Handle.
                bool flowDetailsFound = false;
                foreach (FlowTargetWorkingCopy temp in existingFlowTargets)
                {
                    if (existingDetailedItem.Handle != null && temp.ItemId.Equals(existingDetailedItem.Handle.ItemId))
                    {
                        flowDetailsFound = true;
                        existingDetailedItem.Handle = temp;
                        //the name could be changed by someone else - and that needs to get updated here
                        existingDetailedItem.Name = temp.DisplayName;
                        existingDetailedItem.UpdateCurrentFlow(temp.CurrentIncomingFlow, temp.CurrentOutgoingFlow);
                        existingDetailedItem.UpdateDefaultFlow(temp.DefaultIncomingFlow, temp.DefaultOutgoingFlow);
                        existingDetailedItem.UpdateFlowDirection(temp.IncomingFlow, temp.OutgoingFlow);
                        break;
                    }
                }
                if (!flowDetailsFound)
                {
                    to_remove.Add(existingDetailedItem);
                }
            }
            // Removal waits until after the first pass because FlowTargetListSource cannot be
            // changed while that pass enumerates it.
            foreach (ListBox_FlowTargetDetailItem dead_item in to_remove)
            {
                this.FlowTargetListSource.Remove(dead_item);
            }
            // The second pass appends an item for each existing target not yet shown. After both
            // passes every existing target has an entry, and no entry is left whose Handle id is
            // unknown.
            if (existingFlowTargets != null && existingFlowTargets.Count != 0)
            {
                foreach (FlowTargetWorkingCopy temp in existingFlowTargets)
                {
                    bool flowDetailsFound = false;
                    foreach (ListBox_FlowTargetDetailItem existingDetailedItem in FlowTargetListSource)
                    {
                        if (existingDetailedItem.Handle != null && temp.ItemId.Equals(existingDetailedItem.Handle.ItemId))
                        {
                            flowDetailsFound = true;
                            break;
                        }
                    }
                    if (!flowDetailsFound)
                    {
                        ListBox_FlowTargetDetailItem detaileditem = new ListBox_FlowTargetDetailItem(temp);
                        FlowTargetListSource.Add(detaileditem);
                    }
                }
            }
        }

        /// <summary>
        /// updates the list of components that is used by the editor to display this information as a flat list(in the ComponentsRightClickContextMenu.xaml.cs)
        /// and also as a tree in the Components Pane.
        /// /// </summary>
        internal void FillInComponentDetails()
        {
            // Make sure we are starting from a known state
            this.ExistingComponents.Clear();
            this.HierarchicallyArrangedComponentsForWorkspace.Clear();

            // WorkspaceDetails must have been assigned before this call; it is read here without a
            // null check.
            WorkspaceComponentDTO[] wsComponentDTOs = this.WorkspaceDetails.Components;

            if (wsComponentDTOs != null && wsComponentDTOs.Length != 0)
            {
             // The tree is built from the DTOs and their hierarchy and then flattened, so
             // ExistingComponents holds subcomponents as well as top-level ones.
             HierarchicallyArrangedComponentsForWorkspace.AddRange(SubcomponentsUtil.CreateComponentHierarchy(this.repository, this.Workspace, wsComponentDTOs, WorkspaceDetails.ComponentHierarchies));
             List<ComponentWorkingCopy> completeFlatComponentList = SubcomponentsUtil.ConvertComponentTreeToFlatList(this.HierarchicallyArrangedComponentsForWorkspace);
             foreach (ComponentWorkingCopy comp in completeFlatComponentList)
             {
                 ExistingComponents.Add(comp);

                 bool found = false;
                // A matching list item is updated in place rather than replaced. The bound item
                // stays the same object and only its working copy and owner overlays are
                // refreshed.
                foreach (ListBox_ComponentDetailItem compItem in ComponentListSource)
                {
                    if (comp.ItemId.Equals(compItem.ComponentId))
                    {
                        found = true;
                        compItem.ComponentWorkingCopy = comp;
                        compItem.SetOwnerOverlays();
                        break;
                    }
                }
                if (!found)
                {
                    ListBox_ComponentDetailItem compItem = new ListBox_ComponentDetailItem(comp,comp.LongDisplayName);
                    ComponentListSource.Add(compItem);
                }
            }
            }
            //remove components that we might have added recently...remove
            List<ListBox_ComponentDetailItem> to_remove = new List<ListBox_ComponentDetailItem>();
            // This pass and the trace below run whether or not the details report any component;
            // with none, ComponentListSource is emptied.
            foreach (ListBox_ComponentDetailItem compItem in ComponentListSource)
            {
                bool found = false;
                foreach (ComponentWorkingCopy comp in ExistingComponents)
                {
                    if (comp.ItemId.Equals(compItem.ComponentId))
                    {
                        // Refreshing the name here picks up a changed LongDisplayName for items
                        // that were already listed.
                        compItem.ComponentWorkingCopy = comp;
                        compItem.Name = comp.LongDisplayName;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    to_remove.Add(compItem);
                }
            }
            foreach (ListBox_ComponentDetailItem compItem in to_remove)
            {
                ComponentListSource.Remove(compItem);
            }
            RTCTrace.Msg(TraceLevel.Verbose,"Number of components now is "+ComponentListSource.Count);
        }

		#region INotifyPropertyChanged Members
        /// <summary>
        /// needed for any changes to the bindings of the fields in the data object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// if a property changes such that we want to alert other listeners about this
        /// we call this method so that the observers can do what they want
        /// </summary>
        /// <param name="propName"></param>
        protected void Notify(string propName)
        {
            // Without listeners there is no delegate to invoke, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        /// <summary>
        /// drops pending scope changes for the given flow targets and marks the existing ones to be removed when we save
        /// </summary>
        internal void RemoveFlowTargetsFromEditorDataContext(List<FlowTargetWorkingCopy> flowTargetsToRemove)
        {
            foreach (FlowTargetWorkingCopy flowTargetToRemove in flowTargetsToRemove)
            {
                FlowTargetWorkingCopy flowTargetInChanges = null;
                foreach (FlowTargetWorkingCopy flowTarget in this.FlowTargetChanges.FlowTargetScopeChanges)
                {
                    if (flowTargetToRemove.ItemId.Equals(flowTarget.ItemId))
                    {
                        flowTargetInChanges = flowTarget;
                        break;
                    }
                }
                // A target that was only pending is dropped here and needs nothing more.
                if (flowTargetInChanges != null)
                {
                    this.FlowTargetChanges.FlowTargetScopeChanges.Remove(flowTargetInChanges);
                }
                // Only targets present when the editor loaded are queued for removal on save.
                foreach (FlowTargetWorkingCopy existingFlowTarget in this.ExistingFlowTargets)
                {
                    if (existingFlowTarget.ItemId.Equals(flowTargetToRemove.ItemId))
                    {
                        this.FlowTargetChanges.FlowTargetsToRemove.Add(existingFlowTarget);
                    }
                }
            }
        }
        /// <summary>
        /// updates the list of components that we want to remove - so that when we save, we get them to be really removed from the workspace
        /// </summary>
        internal void RemoveComponentsExistingInRepository(List<String> componentIds)
        {
            
            foreach (string componentId in componentIds)
            {
                ComponentWorkingCopy compToRemoveFromChanges = null;
                foreach (ComponentWorkingCopy comp in (this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace))
                {
                    if (componentId.Equals(comp.ItemId))
                    {
                        compToRemoveFromChanges = comp;
                        break;
                    }
                }
                // A pending add from another workspace is undone first. The baselined pending list
                // is searched only when no such add exists.
                if (compToRemoveFromChanges != null)
                {
                    this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(compToRemoveFromChanges);
                }
                else
                {
                    //check if it exists in the baselined component list and remove it if so
                    BaselinedComponent baselinedCompToRemove = null;
                    // This loop has no break, so when several baselined entries share the id, the
                    // last one found is the one removed.
                    foreach (BaselinedComponent component in (this.ComponentChanges.BaselinedComponentsToBeAdded))
                    {
                        if (componentId.Equals(component.ComponentId))
                        {
                            baselinedCompToRemove = component;
                        }
                    }
                    if (baselinedCompToRemove != null)
                    {
                        this.ComponentChanges.BaselinedComponentsToBeAdded.Remove(baselinedCompToRemove);
                    }
                }
                // Components loaded with the workspace are queued for deletion on save. Any
                // pending rename of them is dropped so the save does not also rename a component
                // it deletes.
                foreach (ComponentWorkingCopy exComponent in ExistingComponents)
                {
                    if (exComponent.ItemId.Equals(componentId))
                    {
                        this.ComponentChanges.ComponentsToBeDeleted.Add(exComponent);
                        if (ComponentChanges.RenamedComponents.Contains(exComponent))
                        {
                            ComponentChanges.RenamedComponents.Remove(exComponent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// we look at the componentChanges for the workspace .if we have previously marked them to be newly added to the workspace and not yet saved on the repository
        /// we have to remove those names and make sure the save does not add them since we do not want that to happen
        /// </summary>
        /// <param name="newNames"></param>
        internal void RemoveNewComponents(List<String> newNames)
        {
            List<String> toRemove = new List<string>();
            foreach (String newName in newNames)
            {
                foreach (String newComp in ComponentChanges.NewComponents)
                {
                    // newNames holds display labels, so each pending name is wrapped with the
                    // COMPONENT_TO_ADD_TAG format before comparing. Only the first match per label
                    // is taken.
                    if (newName.Equals(string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_TAG, newComp)))
                    {
                        toRemove.Add(newComp);
                        break;
                    }
                }
            }
            // Removal waits until the scan is done because NewComponents is enumerated above.
            foreach (String newComp in toRemove)
            {
                ComponentChanges.NewComponents.Remove(newComp);
            }

        }
        /// <summary>
        /// mark the components selected to be added to the stream , for adding to the repository when we save
        /// </summary>
        /// <param name="selectedComponents">the WorkspaceComponentDTO's representing the component sselected by the person in the UI</param>
        internal void AddWorkspaceComponents(List<ComponentWorkingCopy> selectedComponents)
        {
            // Pending adds with the same ItemId are dropped from both add lists before the
            // selection is appended. A component is then pending in only one of the two lists, and
            // the latest choice wins. Example: a component queued as baselined and then picked
            // from a workspace ends up only in ComponentsToBeAddedFromAnotherWorkspace.
            List<ComponentWorkingCopy> toRemove = new List<ComponentWorkingCopy>();
            foreach (ComponentWorkingCopy element in selectedComponents)
            {
                foreach (ComponentWorkingCopy comp in this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace)
                {
                    if (element.ItemId.Equals(comp.ItemId))
                    {
                        toRemove.Add(comp);
                    }
                }
            }
            foreach (ComponentWorkingCopy comp in toRemove)
            {
                this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(comp);
            }
            {
                List<BaselinedComponent> compsToRemove = new List<BaselinedComponent>();
                foreach (ComponentWorkingCopy element in selectedComponents)
                {
                    foreach (BaselinedComponent component in this.ComponentChanges.BaselinedComponentsToBeAdded)
                    {
                        if (element.ItemId.Equals(component.ComponentId))
                        {
                            compsToRemove.Add(component);
                         }
                    }
                }
                foreach (BaselinedComponent component in compsToRemove)
                {
                    this.ComponentChanges.BaselinedComponentsToBeAdded.Remove(component);
                }
                // Appending comes after the matching scans. If it came first, the selected
                // components would match themselves and be removed again.
                this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.AddRange(selectedComponents);
            }
        }
        /// <summary>
        /// add a baseline component from the repository to the list of components getting added to the stream
        /// </summary>
        /// <param name="selectedComponents"></param>
        internal void AddBaselinedComponents(List<BaselinedComponent> selectedComponents)
        {
            // Mirror of AddWorkspaceComponents, matched on ComponentId. After this call the
            // selection is pending only in BaselinedComponentsToBeAdded.
            List<ComponentWorkingCopy> toRemove = new List<ComponentWorkingCopy>();
            foreach (BaselinedComponent element in selectedComponents)
            {
                foreach (ComponentWorkingCopy comp in this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace)
                {
                    if (element.ComponentId.Equals(comp.ItemId))
                    {
                        toRemove.Add(comp);
                    }
                }
            }
            foreach (ComponentWorkingCopy comp in toRemove)
            {
                this.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(comp);
            }
            {
                List<BaselinedComponent> compsToRemove = new List<BaselinedComponent>();
                foreach (BaselinedComponent element in selectedComponents)
                {
                    foreach (BaselinedComponent component in this.ComponentChanges.BaselinedComponentsToBeAdded)
                    {
                        if (element.ComponentId.Equals(component.ComponentId))
                        {
                            compsToRemove.Add(component);
                        }
                    }
                }
                foreach (BaselinedComponent component in compsToRemove)
                {
                    this.ComponentChanges.BaselinedComponentsToBeAdded.Remove(component);
                }
                this.ComponentChanges.BaselinedComponentsToBeAdded.AddRange(selectedComponents);
            }
            
        }

        /// <summary>
        /// we need to know if a component already existed in the repository,or was newly added to the workspace
        /// </summary>
        /// <param name="comp">the WorkspaceComponentDTO that is representing a component in the workspace</param>
        /// <returns>a boolean to tell us if we found this componend in the original list when we opened this workspace/stream</returns>
        internal bool IsExistingComponent(ListBox_ComponentDetailItem comp)
        {
            // A null id is never treated as an existing component.
            if (comp.ComponentId == null)
            {
                return false;
            }
            foreach (ComponentWorkingCopy compTemp in ExistingComponents)
            {
                if (compTemp.ItemId.Equals(comp.ComponentId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// we need to know if a flow target existed in the repository before we open the editor or if it was newly created 
        /// </summary>
        /// <param name="flow">the detailed item that we have</param>
        /// <returns>a boolean to know if this was already found in the original list of flow targets when we opened the editor</returns>
        internal bool IsExistingFlowTarget(ListBox_FlowTargetDetailItem flow)
        {
            // An item without a Handle counts as newly added.
            if (flow.Handle == null)
            {
                return false;
            }
            foreach (FlowTargetWorkingCopy flowTemp in ExistingFlowTargets)
            {
                if (flowTemp.ItemId.Equals(flow.Handle.ItemId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// use this method to collapse erroneous changes into one change
        /// since we do not want to really add the information which says assign ownership to this and t his
        /// so we call this method to combine them into one owner/change/list so that they will really matter once we reset the owner edit changes
        /// on the componentEditChanges.OwnershipChanges when we save the changes.
        /// </summary>
        /// <param name="changes"></param>
        /// <param name="compChange"></param>
        internal void AddToChangeOwnerList(List<ComponentOwnerChange> changes, ComponentOwnerChange compChange)
        {
            // Keeps at most one owner change per component id. An earlier change for the same
            // component is replaced, and the new one goes to the end. Example: A to X followed by
            // A to Y leaves only A to Y. Removing the first match is enough while every change is
            // added through this method.
            ComponentOwnerChange ownerChangeToRemove = null;
            foreach (ComponentOwnerChange change in changes)
            {
                if (change.Component.ItemId.Equals(compChange.Component.ItemId))
                {
                    ownerChangeToRemove= change;
                    break;
                }
            }
            if (ownerChangeToRemove != null)
            {
                changes.Remove(ownerChangeToRemove);
            }

            changes.Add(compChange);
        }

        /// <summary>
        /// Same replace-and-append rule for renames, keyed by ItemId, so only the latest working
        /// copy of a renamed component is kept for the save.
        /// </summary>
        internal void AddToRenamedList(List<ComponentWorkingCopy> changes, ComponentWorkingCopy component)
        {
            ComponentWorkingCopy ownerChangeToRemove = null;
            foreach (ComponentWorkingCopy change in changes)
            {
                if (change.ItemId.Equals(component.ItemId))
                {
                    ownerChangeToRemove = change;
                    break;
                }
            }
            if (ownerChangeToRemove != null)
            {
                changes.Remove(ownerChangeToRemove);
            }

            changes.Add(component);
        }
        /// <summary>
        /// use this method to collapse erroneous changes into one change
        /// since we do not want to really add the information which says remove this and to add this
        /// </summary>
        /// <param name="change"></param>
        public void AddFlowTarget(FlowTargetWorkingCopy change)
        {
            // Same replace-and-append rule for flow target scope changes: the newest change for an
            // ItemId replaces any earlier one.
            FlowTargetWorkingCopy flowToRemove = null;
            foreach (FlowTargetWorkingCopy flow in FlowTargetChanges.FlowTargetScopeChanges)
            {
                if (change.ItemId.Equals(flow.ItemId))
                {
                    flowToRemove = flow;
                    break;
                }
            }
            if (flowToRemove != null)
            {
                FlowTargetChanges.FlowTargetScopeChanges.Remove(flowToRemove);
            }

            FlowTargetChanges.FlowTargetScopeChanges.Add(change);
        }
    }
}
