/*
 * WPF user control for the overview tab of a component editor: it binds its view to a
 * ComponentEditorData object and lets the user change the component's owner and visibility through
 * modal dialogs. Each accepted change replaces the working copy held in the editor data, updates
 * the shown visibility and asks the controller to mark the page dirty. It also listens to the
 * shared ScmEventMediator for rename, access and owner events about the same component raised
 * elsewhere, and refreshes through the controller. InitializeData must run before any handler
 * fires, and Cleanup detaches the event handlers.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.editors.component
{
    public partial class ComponentEditOverViewTab : UserControl
    {
        ComponentEditorData editorData;
        ComponentEditViewController controller;
        /// <summary>
        /// Timestamp of construction to the second, so two tabs built within the same second get
        /// the same value.
        /// </summary>
        string eventsKey;

        public ComponentEditOverViewTab()
        {
            this.eventsKey = DateTime.Now.ToString("yyyyMMdd-HHmmss");
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so eventsKey is set before the XAML is
        /// loaded; only this constructor calls InitializeComponent.
        /// </summary>
        public ComponentEditOverViewTab(ComponentEditViewController controller)
            : this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        void RefreshComponents()
        {
            // Passes a NullProgressMonitor, so the refresh reports no progress to the user.
            controller.RefreshComponents(new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());
        }

        /// <summary>
        /// Sets the DataContext before enabling the controls so bindings have data when they become
        /// editable. Subscriptions come last because the handlers read editorData. Each call adds
        /// another set of handlers, and each RemoveSubscriptions call removes one set.
        /// </summary>
        internal void InitializeData(ComponentEditorData data)
        {
            this.editorData = data;
            this.DataContext = this.editorData;
            this.DataLoadedEnableControls();
            ChangeVisibilityControl(data.ComponentWorkingCopy.Visibility, this.editorData.ComponentWorkingCopy.VisibilityDefersToName);
            SetupSubscriptions();
        }

        internal void DisableControlsAtStartup()
        {
            this._Details_Group_Box.IsEnabled = false;
        }

        void ComponentOwnerChanged(object sender, ChangeComponentOwnerOperationEventArgs e)
        {
            // Acts only when the event carries a component whose owner differs from the local
            // working copy and whose item id is this editor's component. The working copy is read
            // again after the refresh to redraw the visibility.
            if (e.component != null && !e.component.Owner.Equals(this.editorData.ComponentWorkingCopy.Owner) &&
            this.editorData.ComponentId.Equals(e.component.ItemId))
            {
                RefreshComponents();
                ChangeVisibilityControl(this.editorData.ComponentWorkingCopy.Visibility, this.editorData.ComponentWorkingCopy.VisibilityDefersToName);
            }
        }

        void ComponentVisibilityChanged(object sender, ChangeComponentAccessOperationEventArgs e)
        {
            // Same filter as the owner handler, but compares visibility instead of owner.
            if (e.component != null && !e.component.Visibility.Equals(this.editorData.ComponentWorkingCopy.Visibility) &&
            this.editorData.ComponentId.Equals(e.component.ItemId))
            {
                RefreshComponents();
                ChangeVisibilityControl(this.editorData.ComponentWorkingCopy.Visibility, this.editorData.ComponentWorkingCopy.VisibilityDefersToName);
            }
        }

        void DataLoadedEnableControls()
        {
            this._Details_Group_Box.IsEnabled = true;
        }

        private void _Button_User_Browse_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering _Button_User_Browse_Click");
            // Returns early when the not-logged-in message was shown.
            if (DisplayMessageIfNotLoggedIn())
                return;

            string ownerName = null;
            string alertMessage = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;

            MessageBoxResult result = com.ibm.team.foundation.ui.MessageDialog.OkCancel(this, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE, alertMessage, MessageBoxResult.OK);
            if (result == MessageBoxResult.OK)
            {
                ComponentOwnerPickerDialog dialog = new ComponentOwnerPickerDialog(this, editorData.Repository, true, editorData.ComponentName);

                SourceArtifactVisibility visibility = null;
                ComponentOwnerWorkingCopy owner = null;
                // Reaching this point sets both VisibilityChanged and OwnerChanged, even if the
                // same owner is picked again.
                if (dialog.ShowModalDialog() == true)
                {
                    var processClient = ProcessClient.DefaultInstance;
                    editorData.VisibilityChanged = true;
                    editorData.OwnerChanged = true;
                    // The old owner id must be captured here, before the working copy is replaced
                    // further down.
                    editorData.OldOwnerId = editorData.ComponentWorkingCopy.OwnerId;
                    
                    // user has selected a contributor as owner
                    if (dialog.SelectedContributor != null)
                    {
                        ContributorDTO selectedContributor = dialog.SelectedContributor;
                        editorData.NewOwnerId = selectedContributor.ItemId;
                        editorData.OwnerType = FilesystemClient.CONTRIBUTOR;
                        ownerName = selectedContributor.Name;
                        // A contributor owner always gets private scope.
                        visibility = new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null);
                        owner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownerName);
                        // Exactly one of OwningContributor, OwningTeamArea and OwningProjectArea
                        // stays non-null in each branch, which ChangeVisibilityControl relies on
                        // to pick the process areas.
                        editorData.OwningContributor = new ContributorWorkingCopy(owner.OwnerId, editorData.Repository);
                        editorData.OwningTeamArea = null;
                        editorData.OwningProjectArea = null;
                    }
                    // user has selected a team area as owner
                    else if (dialog.SelectedTeamArea != null)
                    {
                        TeamAreaWorkingCopy selectedTeamArea = dialog.SelectedTeamArea;
                        editorData.NewOwnerId = selectedTeamArea.ItemId;
                        editorData.OwnerType = FilesystemClient.TEAM_AREA;
                        ownerName = selectedTeamArea.Name;
                        owner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownerName, FilesystemClient.TEAM_AREA);
                        // Restricted team area ownership gives team-owned private scope; otherwise
                        // the component is visible at project scope through the owning process
                        // area.
                        if (dialog.RestrictedToTeamArea)
                        {
                            visibility = new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, null);
                        }
                        else
                        {
                            visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        }
                        editorData.OwningTeamArea = selectedTeamArea;
                        editorData.OwningContributor = null;
                        editorData.OwningProjectArea = null;
                    }
                    else
                    {
                        // Reached whenever neither a contributor nor a team area was selected, and
                        // reads SelectedProjectArea without a null check.
                        ProjectAreaWorkingCopy newProjectAreaOwner = dialog.SelectedProjectArea;
                        editorData.NewOwnerId = newProjectAreaOwner.DTO.ItemId;
                        editorData.OwnerType = FilesystemClient.PROJECT_AREA;
                        ownerName = newProjectAreaOwner.DTO.Name;
                        visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        owner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownerName, FilesystemClient.PROJECT_AREA);
                        editorData.OwningProjectArea = newProjectAreaOwner;
                        editorData.OwningContributor = null;
                        editorData.OwningTeamArea = null;
                    }
                    // A new working copy is built rather than changing the current one, keeping id
                    // and name but taking the chosen visibility and owner.
                    editorData.ComponentWorkingCopy = new ComponentWorkingCopy(editorData.Repository, editorData.ComponentId, editorData.ComponentName, visibility, owner);
                    controller.SetDisplayComponentVisibility(editorData.ComponentWorkingCopy.Visibility, null);                    
                    // No defers-to name is passed; for the area scopes this call refills the
                    // process areas offered to the visibility dialog, and for private scope it
                    // rewrites the display string.
                    ChangeVisibilityControl(visibility.Visibility, null);
                    controller.RaisePageDirty(sender, e);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting _Button_User_Browse_Click");
        }

        private void _Button_Change_Visibility_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering _Button_Change_Visibility_Click");
            if (DisplayMessageIfNotLoggedIn())
                return;

            ComponentWorkingCopy component = editorData.ComponentWorkingCopy;
            // The dialog edits this VisibilityData, seeded from the current working copy; its
            // fields are read back afterwards.
            VisibilityData vd = new VisibilityData();
            vd.Repository = editorData.Repository;
            vd.Visibility = component.Visibility;
            vd.DefersToItemId = component.VisibilityDefersToItemId;
            vd.DefersToName = component.VisibilityDefersToName;

            vd.OwnerType = getOwnerType(component.Owner);
            //Changed based on owner type
            if (component.Owner != null && component.Owner.ContributorOwned)
            {
                vd.ProjectAreasInScope = ProcessClient.DefaultInstance.GetConnectedProjectAreas(editorData.Repository, true);
            }
            else
            {
                vd.ProcessAreasInScope.AddRange(editorData.AvailableProcessAreasForVisibility);
            }
            ComponentPermissionDialog dialog = new ComponentPermissionDialog(this, vd);
            dialog.ShowModalDialog();

            SourceArtifactVisibility visibility;
            if (dialog.DialogResult == true)
            {
                // The change is applied only if the current visibility is non-null and differs, or
                // the current defers-to id is non-null and differs. For example, a null current
                // visibility with an unchanged defers-to id leaves the working copy untouched even
                // if the dialog returned a visibility.
                if ((component.Visibility != null && !component.Visibility.Equals(vd.Visibility)) ||
                (component.VisibilityDefersToItemId != null && !component.VisibilityDefersToItemId.Equals(vd.DefersToItemId)))
                {
                    visibility = new SourceArtifactVisibility(vd.Visibility, vd.DefersToItemId, vd.DefersToName);
                    editorData.ComponentWorkingCopy = new ComponentWorkingCopy(editorData.Repository, editorData.ComponentId,
                                editorData.ComponentName, visibility, editorData.ComponentWorkingCopy.Owner);
                    // Only VisibilityChanged is set here; OwnerChanged is left as it was.
                    editorData.VisibilityChanged = true;
                    controller.SetDisplayComponentVisibility(editorData.ComponentWorkingCopy.Visibility, vd.DefersToName);
                    controller.RaisePageDirty(sender, e);
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting _Button_Change_Visibility_Click");
        }

        /// <summary>
        /// Returns null for no owner and the contributor constant for contributor-owned ones
        /// whatever their OwnerType; otherwise OwnerType as stored.
        /// </summary>
        private string getOwnerType(ComponentOwnerWorkingCopy component)
        {
            if (component == null)
                return null;

            if (component.ContributorOwned)
            {
                return FilesystemClient.CONTRIBUTOR;
            }
            else
            {
                return component.OwnerType;
            }

        }

        /// <summary>
        /// Runs its body synchronously on the UI thread through Dispatcher.Invoke, so event
        /// handlers can call it from other threads. visibility must be non-null. For the two
        /// area-owned scopes it rebuilds AvailableProcessAreasForVisibility: a team area owner
        /// gives two entries, its parent then the team area; a project area owner gives one; with
        /// neither set the list is left as is and the display string is not touched.
        /// </summary>
        void ChangeVisibilityControl(String visibility, String defersToName)
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    if (visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) ||
                        visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        if (editorData.OwningTeamArea != null)
                        {
                            TeamAreaWorkingCopy newTeamAreaOwner = editorData.OwningTeamArea;
                            editorData.AvailableProcessAreasForVisibility.Clear();
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(newTeamAreaOwner.Parent));
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(newTeamAreaOwner));

                        }          
                        else if (editorData.OwningProjectArea != null)
                        {
                            ProjectAreaWorkingCopy newProjectAreaOwner = editorData.OwningProjectArea;
                            editorData.AvailableProcessAreasForVisibility.Clear();
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(newProjectAreaOwner));
                        }
                    }
                    else
                    {
                        // Other scopes only refresh the display text, using defersToName when
                        // given.
                        editorData.DisplayComponentVisibility = VisibilityUtils.GetDisplayStringForVisibility(visibility, defersToName);
                    }
                }));
            }            
        }

        bool DisplayMessageIfNotLoggedIn()
        {
            // True means the user was shown a not-logged-in message and the caller should stop.
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
        }

        /// <summary>
        /// Disables the whole dock panel, unlike DisableControlsAtStartup, which disables only the
        /// details group box.
        /// </summary>
        internal void DisableEditorTab()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering DisableEditorTab");
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this._Overview_DockPanel.IsEnabled = false;
                }));
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting DisableEditorTab");
        }

        internal void EnableEditorTab()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering EnableEditorTab");
            if (this.Dispatcher != null)
            {
                // Marshalled to the UI thread like the disable path, so either can be called from
                // a background thread.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    _Overview_DockPanel.IsEnabled = true;
                }));
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting EnableEditorTab");
        }
        // catch ComponentRenamed
        void ComponentRenamed(object sender, ComponentOperationEventArgs e)
        {
            // Only the first component in the event is examined, so a non-null but empty array
            // would throw here.
            if (e.components != null && !e.components[0].Name.Equals(editorData.ComponentName) &&
            editorData.ComponentId.Equals(e.components[0].ItemId))
            {
                editorData.ComponentName = e.components[0].Name;
                // Both the current and the existing name are updated, so the external rename is
                // not shown as a pending local edit before the caption is synced.
                editorData.ExistingName = e.components[0].Name;
                controller.SyncCaptionName();
            }
        }

        void SetupSubscriptions()
        {
            // The mediator is a shared instance and keeps references to these handlers, so the tab
            // stays reachable until they are removed.
            ScmEventMediator.DefaultInstance.ComponentRenamed += ComponentRenamed;
            ScmEventMediator.DefaultInstance.ComponentAccessChanged += ComponentVisibilityChanged;
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged += ComponentOwnerChanged;
        }

        void RemoveSubscriptions()
        {
            ScmEventMediator.DefaultInstance.ComponentRenamed -= ComponentRenamed;
            ScmEventMediator.DefaultInstance.ComponentAccessChanged -= ComponentVisibilityChanged;
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged -= ComponentOwnerChanged;
        }

        // to clean up resources
        internal void Cleanup()
        {
            // Must be called when the editor closes, otherwise the mediator keeps calling into
            // this tab's handlers.
            RemoveSubscriptions();
        }
    }
}
