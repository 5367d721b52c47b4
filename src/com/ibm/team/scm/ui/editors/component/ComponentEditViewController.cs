/*
 * Drives an editor for one source-control component: it shows a name caption and an overview tab,
 * loads the component's name, owner and visibility from the repository, and saves changes to them.
 * SetEditorData stores the shared ComponentEditorData and its id. LayoutEditor builds the caption
 * and tab from that data, so it must run after SetEditorData. FetchEditDataOperation and
 * SetComponentDetails fill the data from the server, and DisplayInitialEditData passes it to the
 * tab. RunSaveOperation sends pending name, owner and visibility changes and reloads the details.
 * DoPostSave then reports errors or raises change events, resets the change flags and clears the
 * dirty state.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.editors.component
{
    //Controller for the Component Editor
    public class ComponentEditViewController : RtcEditViewController
    {
        /// <summary>
        /// State shared with the overview tab and caption. This class clears the OwnerChanged and
        /// VisibilityChanged flags after a save but never sets them to true.
        /// </summary>
        private ComponentEditorData data;
        /// <summary>
        /// Created in LayoutEditor and null before then, which is why Cleanup checks it for null.
        /// </summary>
        private ComponentEditOverViewTab tabControl;
        private TabbedEditorDefaultCaption captionControl;
        /// <summary>
        /// Backing field for EditedArtifactId, filled from data.ComponentId in SetEditorData.
        /// </summary>
        private string componentId;
        /// <summary>
        /// Set to false when RunSaveOperation starts and to true once the server save has returned
        /// or was not needed. DoPostSave reads it to decide whether to close the editor on a
        /// permission error.
        /// </summary>
        private bool saveSucceeded;
        public event EventHandler<ComponentOperationEventArgs> ComponentAddedInEditor;

        /// <summary>
        /// Passes false for newArtifact, so the editor opens an existing component.
        /// </summary>
        public ComponentEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId)
            : base(parent, uniqueFileName, uniqueDocumentId, false)
        {
        }

        public ComponentEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        /// <summary>
        /// Copies the caption text into data.ComponentName. RunSaveOperation later compares that
        /// value with ExistingName to decide whether the component was renamed.
        /// </summary>
        private void ComponentNameChanged(object sender, EventArgs e)
        {
            data.ComponentName = captionControl.ItemName;
            RaisePageDirty(sender, e);
        }

        /// <summary>
        /// The id of the edited component, set from data.ComponentId whenever SetEditorData
        /// receives valid data.
        /// </summary>
        protected override string EditedArtifactId
        {
            get
            {
                return componentId;
            }
            set
            {
                componentId = value;
            }
        }

        /// <summary>
        /// Writes the stored name back into the caption without marking a clean editor as modified.
        /// The dirty flag is read before the assignment and forced back to false only if it was
        /// false. Any dirtying caused by the caption update is undone, while an editor that was
        /// already dirty stays dirty.
        /// </summary>
        public void SyncCaptionName()
        {
            bool isDirty = editor.Dirty;
            captionControl.ItemName = data.ComponentName;
            if (!isDirty)
            {
                editor.Dirty = false;
            }
        }

        /// <summary>
        /// Refreshes the editor caption from GetCaption, then hands the shared data object to the
        /// overview tab.
        /// </summary>
        private void SetOverviewTabData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering GetOverviewTabData");
            SetCaption(GetCaption());
            tabControl.InitializeData(data);
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting GetOverviewTabData");
        }

        /// <summary>
        /// The 'as' cast turns any object that is not a ComponentEditorData into null and leaves
        /// EditedArtifactId unchanged. Later methods use data without null checks, so a valid
        /// ComponentEditorData must be supplied before layout.
        /// </summary>
        public override void SetEditorData(object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetEditorData");
            this.data = editorData as ComponentEditorData;
            if (data != null)
            {
                this.EditedArtifactId = data.ComponentId;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetEditorData");
        }

        protected override void InitializeBeforeLoad()
        {
        }

        /// <summary>
        /// Creates the overview tab and the name caption, hooks the caption's change event and adds
        /// the tab.
        /// </summary>
        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the component editor");
            tabControl = new ComponentEditOverViewTab(this);

            // A null name becomes an empty string so the caption gets a real value. As a result,
            // GetCaption returns that empty string, not the loading message, until
            // SetComponentDetails fills in the name.
            if (data.ComponentName == null)
            {
                data.ComponentName = String.Empty;
            }
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.ComponentName);
            // Cleanup removes a new delegate for the same method and target, and .NET delegate
            // equality lets that removal detach this handler.
            captionControl.CaptionChangedEvent += new EventHandler<EventArgs>(ComponentNameChanged);

            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);

            // The tab stays disabled until FetchEditDataOperation reaches EnableEditorTab after a
            // successful load.
            tabControl.DisableControlsAtStartup();
            RTCTrace.Msg(TraceLevel.Info, "Done laying out the component editor");
        }

        /// <summary>
        /// For an existing component, the default info panel shows the loaded name. For a new
        /// artifact this step is skipped, and the tab is filled either way.
        /// </summary>
        protected override void DisplayInitialEditData()
        {
            if (!NewFlag)
            {
                editor.UpdateDefaultInfoPanel(data.ComponentName);
            }
            SetOverviewTabData();
        }

        /// <summary>
        /// Returns the component name when one is set, even an empty one. The loading message
        /// appears only while the name is still null.
        /// </summary>
        public override string GetCaption()
        {
            if (data.ComponentName != null)
            {
                return data.ComponentName;
            }
            return CommonMessages.LOADING_MESSAGE;
        }

        /// <summary>
        /// Loads the component for display, reporting progress against 100 units. It always returns
        /// null. If the repository is missing or not connected, it returns before EnableEditorTab,
        /// so the tab stays disabled. An exception from the server calls passes through the finally
        /// block, which still completes the monitor.
        /// </summary>
        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering FetchEditDataOperation");
            string scmOperationLabel = ScmUILibrary_VSResources.LOAD_COMPONENT_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, scmOperationLabel, 100);
            try
            {
                monitor.Worked(10);
                if (data.Repository == null || data.Repository.State != TeamRepositoryState.CONNECTED)
                {
                    // Any Authentication or Connection failure would be caught and displayed by the editor itself.
                    return null;
                }
                ScmClient scmClient = ScmClient.DefaultInstance;
                ScmComponent2 scmComponent = scmClient.GetComponent2ById(data.Repository, data.ComponentId, new SubProgressMonitor(monitor, 40));
                // Records the owner as the server has it now. DoPostSave passes this value to
                // OnComponentOwnerChanged as the previous owner and updates it after each save.
                data.OldOwnerId = scmComponent.Owner.ItemId;

                // Fetches the component again, along with its owner and visibility details, and
                // fills the shared data.
                SetComponentDetails(new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            // Reached only when the load neither returned early nor threw, so the tab becomes
            // editable only after data has arrived.
            tabControl.EnableEditorTab();
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting FetchEditDataOperation");
            return null;
        }

        /// <summary>
        /// Maps the server's read-scope string to a SourceArtifactVisibility carrying the
        /// deferred-to id, for six known scopes. Any other string returns null, which then goes
        /// into the ComponentWorkingCopy. Because Equals is called on componentVisibility, that
        /// argument must not be null. For example, PUBLIC_SCOPE with a null id yields a visibility
        /// of PUBLIC_SCOPE with no deferred-to item.
        /// </summary>
        private SourceArtifactVisibility GetSourceArtifactVisibility(string componentVisibility, String deferedToItemId)
        {
            SourceArtifactVisibility visibility = null;

            if (componentVisibility.Equals(VisibilityData.PRIVATE_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.PUBLIC_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE, deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                visibility = new SourceArtifactVisibility(VisibilityData.ACCESS_GROUP_SCOPE, deferedToItemId);
            }
            return visibility;
        }

        /// <summary>
        /// Sets the label the user sees for a scope. The resolved owner name is added in
        /// parentheses only for the contributor-owned project scope and the access-group scope. For
        /// example, ACCESS_GROUP_SCOPE with "Builders" gives "label (Builders)". A null name, or
        /// any other scope, gives the bare label. An unrecognized scope leaves the previous
        /// DisplayComponentVisibility in place.
        /// </summary>
        internal void SetDisplayComponentVisibility(string componentVisibility, string deferredToName)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetDisplayComponentVisibility");
            if (componentVisibility.Equals(VisibilityData.PRIVATE_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PRIVATE_SCOPE;
            }
            else if (componentVisibility.Equals(VisibilityData.PUBLIC_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PUBLIC_SCOPE;
            }
            else if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PROJECT_SCOPED;
                if (deferredToName != null)
                {
                    data.DisplayComponentVisibility = String.Format("{0} ({1})", data.DisplayComponentVisibility, deferredToName);
                }
            }
            else if (componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PROJECT_SCOPED;
            }
            else if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.TEAM_SCOPED;
            }
            else if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.ACCESS_GROUP_SCOPED;
                if (deferredToName != null)
                {
                    data.DisplayComponentVisibility = String.Format("{0} ({1})", data.DisplayComponentVisibility, deferredToName);
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetDisplayComponentVisibility");
        }

        /// <summary>
        /// Turns the deferred-to id into a readable name, chooses the lookup by scope kind, then
        /// stores both the visibility and its display label. Work is split into 10 units, 80 units
        /// for the lookup, and 10 units.
        /// </summary>
        private void FetchComponentVisibility(string componentVisibility, string defersToItemId, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetDisplayComponentVisibilityWithScope");
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENT_VISIBILITY, 100);
            try
            {
                monitor.Worked(10);

                // A null id leaves the name null. A non-null id starts as the "unknown" label,
                // which remains if the lookup throws, returns nothing, or the scope matches none
                // of the three branches.
                string deferredToName = null;
                if (defersToItemId != null)
                {
                    deferredToName = ScmUILibrary_VSResources.UNKNOWN_VISIBILITY;
                    IProcessClient processClient = ProcessClient.DefaultInstance;

                    // For both project-scope kinds, the id refers to a project area, and that
                    // area's DTO name is used.
                    if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) ||
                        componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
                    {
                        try
                        {
                            ProjectAreaWorkingCopy pa = processClient.GetProjectAreaByUUID(data.Repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (pa != null)
                            {
                                deferredToName = ((ProcessAreaDTO)pa.DTO).Name;
                            }
                        }
                        catch (Exception e)
                        {
                            //deferredToName remains Unknown.
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching project area in FetchComponentVisibility. " + e);
                        }
                    }
                    else if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        try
                        {
                            TeamAreaDTO team = processClient.GetTeamAreaByUUID(data.Repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (team != null)
                            {
                                deferredToName = team.Name;
                            }
                        }
                        catch (Exception e)
                        {
                            //deferredToName remains Unknown.
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching team area in FetchComponentVisibility. " + e);
                        }
                    }
                    else if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        try
                        {
                            List<String> accessGroupIds = new List<string> { defersToItemId };
                            // Requests access groups for a one-element id list and uses the name
                            // of the first group returned.
                            ScmAccessGroupList groupList = ScmClient.DefaultInstance.GetAccessGroups(data.Repository, accessGroupIds, null, new SubProgressMonitor(monitor, 80));
                            if (groupList != null && groupList.AccessGroups != null && groupList.AccessGroups.Length > 0)
                            {
                                deferredToName = groupList.AccessGroups[0].Name;
                            }
                        }
                        catch (Exception e)
                        {
                            //deferredToName remains Unknown.
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching access group in FetchComponentVisibility. " + e);
                        }
                    }
                }

                // Replaces the visibility that SetComponentDetails built from the id alone with
                // one that also carries the resolved name. ComponentWorkingCopy must already
                // exist, which SetComponentDetails ensures before calling this method.
                data.ComponentWorkingCopy.SetVisibility(new SourceArtifactVisibility(componentVisibility, defersToItemId, deferredToName));
                SetDisplayComponentVisibility(componentVisibility, deferredToName);
                monitor.Worked(10);

            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetDisplayComponentVisibilityWithScope");
                monitor.Done();
            }
        }

        /// <summary>
        /// Rebuilds the shared data from the server, reporting progress against 200 units. It reads
        /// the component's name and read scope, then uses a second lookup to learn what kind of
        /// item owns the component. From that it sets the owning project area, team area or
        /// contributor and rebuilds the working copy and visibility label. If the component comes
        /// back null, the data is left as it was. If the owner lookup returns null, the working
        /// copy is not rebuilt.
        /// </summary>
        internal void SetComponentDetails(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetComponentDetails");

            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 200);
            try
            {
                monitor.Worked(20);
                ScmClient scmClient = ScmClient.DefaultInstance;
                IProcessClient processClient = ProcessClient.DefaultInstance;

                ScmComponent2 componentDTO = scmClient.GetComponent2ById(data.Repository, data.ComponentId, new SubProgressMonitor(monitor, 40));
                monitor.Worked(40);
                if (componentDTO != null)
                {
                    String currentOwner = componentDTO.Owner.ItemId;
                    // Opening a component. At this point both the existing and the current name will be same
                    data.ComponentName = componentDTO.Name;
                    // ExistingName is the baseline for the rename check in RunSaveOperation.
                    // Because this method also runs after a save, the next save compares against
                    // the newly saved name.
                    data.ExistingName = componentDTO.Name;
                    // Without a ReadDefersTo reference, the deferred id is null, so the visibility
                    // label is shown without any name lookup.
                    String definedToItemId = (componentDTO.ReadDefersTo != null) ? componentDTO.ReadDefersTo.ItemId : null;
                    SourceArtifactVisibility visibility = GetSourceArtifactVisibility(componentDTO.ReadScope, definedToItemId);

                    ComponentDTO cmpDTO = scmClient.getComponentDTOByComparingComponentId(data.Repository, data.ComponentId, currentOwner, new SubProgressMonitor(monitor, 60));
                    monitor.Worked(60);
                    if (cmpDTO != null)
                    {
                        Auditable objectOwner = cmpDTO.Owner;
                        ComponentOwnerWorkingCopy owner = null;

                        // The runtime type of the owner object picks the branch. If it matches
                        // none of the three types, owner stays null in the working copy.
                        if (objectOwner is ProjectArea)
                        {
                            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(data.Repository, currentOwner, new SubProgressMonitor(monitor, 40));
                            owner = new ComponentOwnerWorkingCopy(currentOwner, projectArea.DisplayName, ScmClient.PROJECT_AREA);

                            data.OwningProjectArea = projectArea;
                            data.OwningTeamArea = null;
                            data.OwningContributor = null;
                            // The list of process areas offered for visibility is rebuilt here. A
                            // project-area owner offers only that project area, while a team-area
                            // owner offers its project area and the team area.
                            data.AvailableProcessAreasForVisibility.Clear();
                            data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                            monitor.Worked(40);
                        }
                        else if (objectOwner is TeamArea)
                        {
                            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaForTeamArea(data.Repository, currentOwner, new SubProgressMonitor(monitor, 20));
                            monitor.Worked(20);
                            TeamAreaDTO teamAreaDTO = processClient.GetTeamAreaByUUID(data.Repository, currentOwner, new SubProgressMonitor(monitor, 20));
                            // The owner and OwningTeamArea are assigned only when the team area
                            // lookup returns a result.
                            if (teamAreaDTO != null)
                            {
                                data.OwningTeamArea = new TeamAreaWorkingCopy(projectArea, teamAreaDTO.ItemId, teamAreaDTO.Name, teamAreaDTO.Archived);
                                owner = new ComponentOwnerWorkingCopy(currentOwner, teamAreaDTO.Name, ScmClient.TEAM_AREA);
                            }
                            data.OwningContributor = null;
                            data.OwningProjectArea = null;
                            data.AvailableProcessAreasForVisibility.Clear();
                            data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                            data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(data.OwningTeamArea));
                            monitor.Worked(20);
                        }
                        else if (objectOwner is Contributor)
                        {
                            // A contributor owner clears both process-area fields. The list of
                            // process areas for visibility is not changed in this branch.
                            ContributorWorkingCopy contributor = AdminClient.DefaultInstance.GetContributorByUUID(data.Repository, currentOwner, new SubProgressMonitor(monitor, 40));
                            data.OwningContributor = contributor;
                            owner = new ComponentOwnerWorkingCopy(currentOwner, contributor.Name);
                            data.OwningProjectArea = null;
                            data.OwningTeamArea = null;
                            monitor.Worked(40);
                        }
                        // Replaces the working copy on each call, combining the current name, the
                        // mapped visibility and the resolved owner.
                        data.ComponentWorkingCopy = new ComponentWorkingCopy(data.Repository, data.ComponentId, data.ComponentName, visibility, owner);


                        // A deferred-to id needs a lookup so its name can be displayed. Without
                        // one, only the scope label is set.
                        if (data.ComponentWorkingCopy.VisibilityDefersToItemId != null)
                        {
                            FetchComponentVisibility(data.ComponentWorkingCopy.Visibility, data.ComponentWorkingCopy.VisibilityDefersToItemId, new SubProgressMonitor(monitor, 20));
                        }
                        else
                        {
                            SetDisplayComponentVisibility(data.ComponentWorkingCopy.Visibility, null);
                        }
                        monitor.Worked(20);
                    }
                    else
                    {
                        monitor.Worked(120);
                    }
                }

                monitor.Worked(20);
            }
            finally
            {
                monitor.Done();
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetComponentDetails");
        }

        /// <summary>
        /// Sends pending edits to the server and reloads the details, reporting progress against
        /// 100 units. saveSucceeded is reset first, so an exception from SaveComponent leaves it
        /// false for DoPostSave. The tab is disabled during the save, and DoPostSave enables it
        /// again.
        /// </summary>
        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering RunSaveOperation");

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(CommonMessages.Saving_Message, data.ComponentName), 100);
            try
            {
                monitor.Worked(10);
                saveSucceeded = false;
                tabControl.DisableEditorTab();
                // object.Equals also handles null names. For example, with ExistingName "Core" and
                // ComponentName "Core2", IsComponentNameChanged becomes true.
                if (!object.Equals(data.ComponentName, data.ExistingName))
                {
                    data.IsComponentNameChanged = true;
                }
                else
                {
                   data.IsComponentNameChanged = false;
                }

                // The server is called only when the name, owner or visibility changed. The call
                // sends the new owner id and type, plus the visibility and deferred-to id held in
                // the working copy.
                if (data.OwnerChanged || data.VisibilityChanged || data.IsComponentNameChanged)
                {
                    // Make the Save call
                    FilesystemClient.DefaultInstance.SaveComponent(data.Repository, data.ComponentId, 
                        data.ComponentName, data.IsComponentNameChanged, data.NewOwnerId, 
                        data.OwnerType, data.ComponentWorkingCopy.Visibility,
                        data.ComponentWorkingCopy.VisibilityDefersToItemId, new SubProgressMonitor(monitor, 30));

                    if (data.OwnerChanged)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Changed component owner to " + data.ComponentWorkingCopy.Owner.OwnerName);
                    }

                    if (data.VisibilityChanged)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Changed component visibility to: " + data.ComponentWorkingCopy.DisplayVisibility);
                    }

                    if(data.IsComponentNameChanged)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Changed component name to: " + data.ComponentName);
                    }
                    monitor.Worked(30);
                }
                else
                {
                    // With nothing to send, the editor is marked clean. DoPostSave then sees Dirty
                    // as false and skips event firing and flag resets.
                    editor.Dirty = false;
                }

                // Set before the reload, so a failure in SetComponentDetails still counts as a
                // save the server accepted.
                saveSucceeded = true;
                // The reload sets ExistingName to the saved name and rebuilds the owner fields
                // that DoPostSave reads.
                SetComponentDetails(new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                return null; // there is no return value
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting RunSaveOperation");
                monitor.Worked(20);
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs after RunSaveOperation. On an error it either warns about lost permission or
        /// reports the failure and leaves the editor ready for a retry. On success it raises owner,
        /// visibility and rename events, records the new owner and clears the change flags. Any
        /// exception thrown here is caught and only traced at Info level.
        /// </summary>
        protected override void DoPostSave(object arg, object result, Boolean isCancelled, Exception error)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering DoPostSave");

            try
            {
                if (error != null)
                {
                    // Any error other than a permission error is reported, and the editor is
                    // left dirty with the tab enabled so the save can be retried.
                    if (error is TeamRepositoryException && (error as TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.PermissionDeniedException"))
                    {
                        // A true saveSucceeded means the server accepted the change, so the
                        // permission error came from the reload. The editor closes before the
                        // warning. Otherwise the editor stays open.
                        if (saveSucceeded)
                        {
                            CloseEditor();
                        }
                        MessageDialog.Warn(editor, ScmUILibrary_VSResources.Component_Permission_Changed_Visibility_Error_Title,
                            ScmUILibrary_VSResources.Component_Permission_Changed_Visibility_Error);
                        RTCTrace.Msg(TraceLevel.Warning, "Error editing component " + error);
                    }
                    else
                    {
                        //The save failed, so lets set the editor dirty flag for retrying operation.
                        editor.Dirty = true;
                        tabControl.EnableEditorTab();
                        String errorTitle = ScmUILibrary_VSResources.Save_Component_Failed_Title;
                        String errorMessage = String.Format(ScmUILibrary_VSResources.Save_Component_Failed_Message, data.ComponentName);
                        ExceptionHandler.Handle(Parent, errorTitle, errorMessage, error);
                    }
                }
                else
                {
                    // Dirty is still true here only when RunSaveOperation actually sent changes,
                    // because a save with no changes cleared it.
                    if (editor.Dirty)
                    {
                        // Commit if the save was succesful
                        SetCaption((data.ComponentName));

                        // Works out the item the component now defers to, from the reloaded owner:
                        // a contributor first, then a team area, then the project area. For a team
                        // area T in project P, the id is T's and the parent id is P's. For a
                        // project-area owner, both the id and the parent id are the project
                        // area's.
                        if (data.OwnerChanged || data.VisibilityChanged)
                        {
                            String defersToItemId = null;
                            String defersToName = null;
                            bool isDefersToContributor = false;
                            String teamAreaParentId = null;

                            if (data.OwningContributor != null)
                            {
                                defersToItemId = data.OwningContributor.ItemId;
                                defersToName = data.OwningContributor.Name;
                                isDefersToContributor = true;
                            }
                            else
                            {
                                if (data.OwningTeamArea != null)
                                {
                                    defersToItemId = data.OwningTeamArea.ItemId;
                                    defersToName = data.OwningTeamArea.Name;
                                    teamAreaParentId = ((RepoItemDTO)data.OwningTeamArea.Parent.DTO).ItemId;
                                }
                                else
                                {
                                    defersToItemId = ((RepoItemDTO)data.OwningProjectArea.DTO).ItemId;
                                    defersToName = ((ProcessAreaDTO)data.OwningProjectArea.DTO).Name;
                                    teamAreaParentId = ((RepoItemDTO)data.OwningProjectArea.DTO).ItemId;
                                }
                            }

                            // Fire out the appropriate events
                            if(data.VisibilityChanged && (!data.OwnerChanged))
                            {
                                // Only visibility changed.
                                ScmEventMediator.DefaultInstance.OnComponentAccessChanged(Parent, data.Repository, data.ComponentWorkingCopy,
                                    data.ComponentWorkingCopy.Visibility, data.ComponentWorkingCopy.VisibilityDefersToItemId);
                            }
                            else
                            {
                                // Owner changed or both changed
                                ScmEventMediator.DefaultInstance.OnComponentOwnerChanged(Parent, data.Repository, data.ComponentWorkingCopy, data.OldOwnerId,
                                    defersToItemId, defersToName, isDefersToContributor, teamAreaParentId, true);
                            }
                                                        
                        }
                        // The rename event carries the working copy in a one-element list. The
                        // flag is cleared afterwards so the next save recomputes it.
                        if(data.IsComponentNameChanged)
                        {
                           ScmEventMediator.DefaultInstance.OnComponentRenamed(Parent, data.Repository, null, new List<ComponentWorkingCopy> { data.ComponentWorkingCopy }, true);
                           data.IsComponentNameChanged = false;
                        }
                        // Stores the current owner as the previous owner, so the next owner-change
                        // event reports the correct starting point.
                        if (data.OwningTeamArea != null)
                        {
                            data.OldOwnerId = data.OwningTeamArea.ItemId;
                        }
                        else if (data.OwningProjectArea != null)
                        {
                            data.OldOwnerId = ((RepoItemDTO)data.OwningProjectArea.DTO).ItemId;
                        }
                        else if (data.OwningContributor != null)
                        {
                            data.OldOwnerId = data.OwningContributor.ItemId;
                        }
                        // Clearing the flags means a later save with no new edits skips the server
                        // call.
                        data.OwnerChanged = false;
                        data.VisibilityChanged = false;
                    }
                    // Re-enables the tab that RunSaveOperation disabled.
                    tabControl.EnableEditorTab();
                    editor.Dirty = false; // Any section that requires a save will set this dirty flag to true.
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception running DoPostSave " + e);
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting DoPostSave");
            }
        }

        /// <summary>
        /// Reloads all component details, with the reload counted as 100 units of the caller's
        /// monitor.
        /// </summary>
        internal void RefreshComponents(IProgressMonitor monitor)
        {
            SetComponentDetails(new SubProgressMonitor(monitor, 100));
        }

        /// <summary>
        /// Detaches the caption handler and cleans up the tab before the base class cleans up.
        /// Either control may be null if layout never ran.
        /// </summary>
        protected override void Cleanup()
        {
            if (captionControl != null)
            {
                captionControl.CaptionChangedEvent -= new EventHandler<EventArgs>(ComponentNameChanged);
            }

            if(tabControl != null)
            {
                tabControl.Cleanup();
            }
            base.Cleanup();
        }
    }
}
