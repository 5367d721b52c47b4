/*
 * Code-behind for the Overview tab of a workspace or stream editor. It binds one
 * WorkspaceEditorData to the tab's controls and lets the user change the owner, visibility,
 * repository, components and flow targets. Each edit is written into the data's change sets, and
 * controller.RaisePageDirty is then called so the editor can be saved. InitializeData must run
 * after the controller-taking constructor and before any handler that reads editorData; Cleanup
 * detaches the event subscriptions it creates. Results from wizards come back through
 * ScmEventMediator and are applied only when their eventsKey matches this tab's key. External
 * rename, refresh and component events are filtered by repository and item id, and a match
 * triggers a background refresh through the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq; // needed for any  !!
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.addcomponent;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.vs.@internal.service.dto;



namespace com.ibm.team.scm.ui.editors.workspace
{
	/// <summary>
	/// Interaction logic for WorkspaceEditOverviewTab.xaml
	/// </summary>
	public partial class WorkspaceEditOverviewTab : UserControl
	{

		/// <summary>
		/// The model shared with the controller and also used as DataContext. It stays null until
		/// InitializeData runs, so every handler that dereferences it depends on that call having
		/// happened first.
		/// </summary>
		private WorkspaceEditorData editorData;
		/// <summary>
		/// Set only by the parameterized constructor. It supplies NewFlag, Loaded and
		/// IsEditorDirty, raises page-dirty notifications, and performs the background refreshes of
		/// components and flow targets.
		/// </summary>
		private WorkspaceEditViewController controller;


		/// <summary>
		/// The current time formatted as yyyyMMdd-HHmmss, taken once per instance. It is passed to
		/// the add and replace component wizards, and the three *AddedInEditor handlers compare it
		/// with e.eventsKey to act only on results from wizards this tab opened.
		/// </summary>
		private String eventsKey;

		/// <summary>
		/// Stays false until the first InitializeData. After that, later calls remove the old
		/// subscriptions before adding new ones, and repository combo selection changes are applied
		/// for existing editors.
		/// </summary>
		private bool initialized=false;
		/// <summary>
		/// Rebuilt from the list box selection on every call to refreshFlowTargetButtons. Index 0
		/// is read there when exactly one target is selected.
		/// </summary>
		private List<ListBox_FlowTargetDetailItem> selectedFlowTargets = new List<ListBox_FlowTargetDetailItem>();
		/// <summary>
		/// Rebuilt from the list box selection in OnSelectComponent. OnClickRemoveComponentButton
		/// uses it to tell which subcomponents the user picked explicitly and which would be
		/// removed only as a side effect.
		/// </summary>
		private List<ListBox_ComponentDetailItem> selectedComponents = new List<ListBox_ComponentDetailItem>();

    /// <summary>
    /// Only sets eventsKey. The controller-taking constructor chains to this one, so every instance
    /// has its key before InitializeComponent runs.
    /// </summary>
    public WorkspaceEditOverviewTab() {
      eventsKey = System.DateTime.Now.ToString("yyyyMMdd-HHmmss");
    }


		/// <summary>
		/// Set the WorkspaceEditorData in controls shown on Overview tab 
		/// and optionally update subscriptions.
		/// </summary>
		/// <param name="data">WorkspaceEditorData</param>
		internal void InitializeData(WorkspaceEditorData data) {

			// DataContext is set to the same object the handlers mutate, so the XAML bindings and
			// this code always see one set of values.
			this.DataContext = data;
			editorData = data;

			// Turns on the buttons that need no selection. Buttons that depend on a selection stay
			// off until OnSelectComponent or refreshFlowTargetButtons enables them.
			DataLoadedEnableControls();

			// For an existing editor, initialized is still false on the first call. The
			// SelectionChanged event raised by preselecting the repository here is therefore
			// ignored, and editorData.Repository and Owner are left untouched.
			FillInRepositoryData();
			FillInComponentData();
			// Installs a sort by Name on the component list's view. The flow target list gets the
			// same sort two lines below.
			Sort(_ListBox_Components);
			FillInFlowTargetData();
			Sort(_ListBox_FlowTargets);


			// Only when a new stream is being created does this select the initial repository.
			// With NewFlag set, that selection writes editorData.Repository through
			// _ComboBox_Repository_SelectionChanged.
			if (controller.NewFlag){
				SetInitialRepositoryForNewStream( editorData.InitialRepositoryForNewStream);
			}

			// Each += adds another invocation to an event. Without this removal, a second
			// InitializeData would make every mediator and collection event run its handler twice.
			if (initialized) {
				RemoveSubscriptions();
			}

			initialized = true;
			SetupSubscriptions();
			// The login button appears only for new editors, and CheckForLogin enables it only
			// when the chosen repository is not logged in.
			if (controller.NewFlag) {
			    _Button_Login.Visibility = System.Windows.Visibility.Visible;
				CheckForLogin();
			}


			// This is reset to false on every load. The add and replace component wizards set it
			// back to true when they are opened.
			editorData.LoadCheckBoxEnabled = false;
		}


		/// <summary>
		/// Dispatcher.Invoke runs the lambda synchronously on the control's UI thread, so this can
		/// be called from a background operation. The caller blocks until the panel is disabled.
		/// </summary>
		internal void DisableEditorTab() {
			if(this.Dispatcher!= null){
				this.Dispatcher.Invoke(
					System.Windows.Threading.DispatcherPriority.Normal,
					new ThreadStart( ()=>_Overview_DockPanel.IsEnabled = false)
				);
			}
		}


		/// <summary>
		/// This is the counterpart of DisableEditorTab. It re-enables the whole dock panel through
		/// the UI thread.
		/// </summary>
		internal void EnableEditorTab() {
			if(this.Dispatcher!= null){
				this.Dispatcher.Invoke(
					System.Windows.Threading.DispatcherPriority.Normal,
					new ThreadStart( ()=>_Overview_DockPanel.IsEnabled = true)
				);
			}
		}

		
		/// <summary>
		/// Refreshes the view after the bound collection changes, so the Name sort and the item
		/// templates are applied to the added or removed rows.
		/// </summary>
		private void FlowTargetListSource_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			_ListBox_FlowTargets.Items.Refresh();
		}

		private void ComponentListSource_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			_ListBox_Components.Items.Refresh();
		}

		/// <summary>
		/// Chains to the default constructor so eventsKey exists. The controller is stored before
		/// InitializeComponent builds the XAML controls.
		/// </summary>
		public WorkspaceEditOverviewTab(WorkspaceEditViewController controller) : this() {

			this.controller = controller;

			InitializeComponent();
		}


		/// <summary>
		/// Refreshes components only when this editor shows a saved stream (Workspace not null),
		/// the event's repository equals ours by RepositoryComparer, and the stream id matches
		/// ours.
		/// </summary>
		private void StreamRefreshed(object sender, StreamOperationEventArgs e) {
			if (editorData.Workspace != null){
				if (new RepositoryComparer().Equals(e.repository, editorData.Repository)){
					if (editorData.Workspace.ItemId.Equals(e.streamId)) {
						RefreshComponents();
					}
				}
			}
		}

		/// <summary>
		/// Uses the same three checks as StreamRefreshed. It then copies the new name into the
		/// workspace and updates the editor caption both through SyncCaptionName and directly
		/// through SetCaption.
		/// </summary>
		private void StreamRenamed(object sender, StreamOperationEventArgs e) {
			if (editorData.Workspace != null){
				if (new RepositoryComparer().Equals(e.stream.Repository, editorData.Repository)){
					if (editorData.Workspace.ItemId.Equals(e.stream.DTO.ItemId)) {
						editorData.Workspace.Name = e.stream.DTO.Name;
						controller.SyncCaptionName();
						controller.SetCaption(editorData.Workspace.Name);
					}
				}
			}
		}

		/// <summary>
		/// This is the workspace form of StreamRefreshed. Here the repository comes from
		/// e.workspace.Parent and the id from the workspace DTO.
		/// </summary>
		private void WorkspaceRefreshed(object sender, WorkspaceOperationEventArgs e) {
			if (editorData.Workspace != null){
				if (new RepositoryComparer().Equals(e.workspace.Parent, editorData.Repository)){
					if (editorData.Workspace.ItemId.Equals(e.workspace.DTO.ItemId)) {
						RefreshComponents();
					}
				}
			}
		}

		/// <summary>
		/// On a matching rename, this copies the new name and calls SyncCaptionName only. Unlike
		/// StreamRenamed, it does not call SetCaption.
		/// </summary>
		private void WorkspaceRenamed(object sender, WorkspaceOperationEventArgs e) {
			if (editorData.Workspace != null){
				if (new RepositoryComparer().Equals(e.workspace.Parent, editorData.Repository)){
					if (editorData.Workspace.ItemId.Equals(e.workspace.DTO.ItemId)) {
						editorData.Workspace.Name = e.workspace.DTO.Name;
						controller.SyncCaptionName();
					}
				}
			}
		}

		/// <summary>
		/// Owner and access changes carry a single component. NeedToRefreshComponents decides from
		/// that component's id whether this editor lists it.
		/// </summary>
		private void RefreshComponents(object sender, ChangeComponentOwnerOperationEventArgs e) {
			if (NeedToRefreshComponents(e.repository, e.component)) {
				RefreshComponents();
			}
		}

		private void RefreshComponents(object sender, ChangeComponentAccessOperationEventArgs e) {
			if (NeedToRefreshComponents(e.repository, e.component)) {
				RefreshComponents();
			}
		}

		/// <summary>
		/// Returns true only when the repositories match by RepositoryComparer and the component's
		/// id is in ExistingComponents. The scan stops at the first hit, and an empty list gives
		/// false.
		/// </summary>
		private bool NeedToRefreshComponents(ITeamRepository repository, ComponentWorkingCopy component) {
			bool retval = false;
			if (new RepositoryComparer().Equals(repository, editorData.Repository)) {
				List<ComponentWorkingCopy> componentList = editorData.ExistingComponents;
				foreach (ComponentWorkingCopy compWC in componentList) {
					if (compWC.ItemId.Equals(component.ItemId)) {
						retval = true;
						break;
					}
				}
			}
			return retval;
		}

		private void RefreshComponents(object sender, ComponentOperationEventArgs e) {
			// Refresh components may be triggered by a stream update or a rename of a stream
			// We don't want to refresh in that case so we recognize that the prompt is from
			// a stream refresh or rename and then return.
			if (e.optionalEditorContext) {
				// An editor-context event about this same workspace is ignored, and so is any
				// editor-context event while the editor holds unsaved changes.
				if (editorData.Workspace != null && e.workspace != null && editorData.Workspace.ItemId.Equals(e.workspace.ItemId)) {
					return;
				}
				if (controller.IsEditorDirty) {
					return;
				}
			}

			bool refreshComponents = false;


			// For each existing component, only the first non-empty list among components,
			// componentIds and componentsWithHierarchy is consulted, because each branch ends in
			// continue or break. For example, with components empty, componentIds ["A"] and
			// existing [X, A], X finds no match and continues, then A matches and breaks, so a
			// refresh follows.
			if (new RepositoryComparer().Equals(e.repository, editorData.Repository)) {
				List<ComponentWorkingCopy> componentList = editorData.ExistingComponents;
				foreach (ComponentWorkingCopy compWC in componentList) {
					if (e.components.Count > 0) {
						foreach (ComponentWorkingCopy compWC1 in e.components) {
							if (compWC.ItemId.Equals(compWC1.ItemId)) {
								refreshComponents = true;
								break;
							}
						}
						if (!refreshComponents) {
							continue;
						} else {
							break;
						}
					}
					if (e.componentIds.Count > 0) {
						foreach (String compId in e.componentIds) {
							if (compWC.ItemId.Equals(compId)) {
								refreshComponents = true;
								break;
							}
						}
						if (!refreshComponents) {
							continue;
						} else {
							break;
						}
					}
					if (e.componentsWithHierarchy.Count > 0) {
						// The hierarchy tree is flattened again for each existing component
						// checked, and each entry in the flat list is compared by ItemId.
						List<ComponentWorkingCopy> subComponentWCs = SubcomponentsUtil.ConvertComponentTreeToFlatList(e.componentsWithHierarchy);
						foreach (ComponentWorkingCopy subWC in subComponentWCs) {
							if (compWC.ItemId.Equals(subWC.ItemId)) {
								refreshComponents = true;
								break;
							}
						}
						if (refreshComponents) {
							break;
						}
					}
				}
				if (refreshComponents) {
					RefreshComponents();
				}
			}
		}

		/// <summary>
		/// RefreshComponents
		/// </summary>
		private void RefreshComponents() {
			// Runs the refresh through an OperationRunner with a hidden progress viewer. The
			// monitor is given 100 units: 10 are reported at once and 80 go to the controller's
			// refresh. Done is called in finally, so the monitor is completed even if the refresh
			// throws.
			OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
			runner.Run(
				delegate(Object input, IProgressMonitor monitor) {
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, 100);
					
					try {
						monitor.Worked(10);
						controller.RefreshWorkspaceComponents(new SubProgressMonitor(monitor, 80));
						return null;
					} finally {
						monitor.Done();
					}
				},
				new Object(),
				null
				);
		}

		/// <summary>
		/// When Workspace is null (a new, unsaved editor), the id check does not return. Any
		/// workspace's event then passes through to the dirty check and can start a refresh.
		/// </summary>
		private void FlowTargetsAdded(object sender, FlowTargetAddedEventArgs e) {
			if (editorData.Workspace != null && !editorData.Workspace.ItemId.Equals(e.workspaceItemId)) {
				return;
			}
			if (controller.IsEditorDirty) {
				return;
			}

			// Uses the same progress layout as RefreshComponents: 10 units reported, 80 given to
			// the controller's flow target refresh, and Done in finally.
			OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
			runner.Run(
				delegate(Object input, IProgressMonitor monitor) {
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_FLOWTARGETS_MESSAGE, 100);
					try {
						monitor.Worked(10);
						controller.RefreshFlowTargets(new SubProgressMonitor(monitor, 80));
						return null;
					} finally {
						monitor.Done();
					}
				},
				new Object(),
				null
			);
		}



		/// <summary>
		/// CheckForLogin
		/// </summary>
		private void CheckForLogin() {
			// Acts only for new editors. A null repository or one that is already logged in leaves
			// the button disabled.
			if (controller.NewFlag) {
				if (editorData.Repository != null && editorData.Repository.State != TeamRepositoryState.LOGGED_IN) {
					_Button_Login.IsEnabled = true;
				} else {
					_Button_Login.IsEnabled = false;
				}
			}
		}



		/// <summary>
		/// A true result means the user was told they must log in, and the caller returns early.
		/// Every action handler below starts with this check.
		/// </summary>
		private bool DisplayMessageIfNotLoggedIn() {
			return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
		}


		/// <summary>
		/// After the login attempt, the state is checked again. If login failed or was cancelled,
		/// the button stays enabled so the user can try again.
		/// </summary>
		private void OnClickLogin(Object sender, RoutedEventArgs e) {
			if (editorData != null) {
				CommonLoginUtils.Login(this, editorData.Repository);
				if (editorData.Repository.State == TeamRepositoryState.LOGGED_IN) {
					_Button_Login.IsEnabled = false;
				}
			}
		}

		private void WorkspaceDescriptionChanged(object sender, TextChangedEventArgs e) {
			// Text assigned while the tab is still loading also raises TextChanged. The Loaded
			// guard stops that initial fill from marking the editor dirty. The ?? keeps
			// Description from ever becoming null.
			if (controller.Loaded) { // don't record changes until overview tab has been loaded
				editorData.Description = _TextBox_RepositoryWorkspaceDescription.Text ?? string.Empty;
				controller.RaisePageDirty(sender, e);
			}
		}

		private void ExclusiveFileLockPatternsChanged(object sender, TextChangedEventArgs e) {
			if (controller.Loaded) { // don't record changes until overview tab has been loaded
				// Uses the same Loaded guard as the description box, here for the exclusive file
				// lock patterns text.
				editorData.ExclusiveFileLockPatterns = _TextBox_File_Patterns.Text ?? string.Empty;
				controller.RaisePageDirty(sender, e);
			}
		}


		internal void SetInitialRepositoryForNewStream(ITeamRepository teamRepository) {

			// A null repository leaves the combo box as it is.
			if (teamRepository == null){
				return;
			}

            _ComboBox_Repository.ItemsSource = editorData.RepositoryListSource;
			// The loop does not break, so if RepositoryComparer matches several entries, the last
			// one stays selected. Each assignment can raise SelectionChanged, which for a new
			// editor updates editorData.Repository and marks the page dirty.
			foreach (ComboBox_RepositorySourceItem repo in editorData.RepositoryListSource) {
				if (new RepositoryComparer().Equals(repo.Handle,teamRepository )) {
					_ComboBox_Repository.SelectedItem = repo; 
				}
			}
		}

		private void FillInRepositoryData() {
			
			_ComboBox_Repository.ItemsSource = editorData.RepositoryListSource;
			// With no current repository, or no entry matching it, the combo box is left without a
			// selection.
			if (editorData.Repository != null) {
				foreach (ComboBox_RepositorySourceItem repo in editorData.RepositoryListSource) {
					if (new RepositoryComparer().Equals(repo.Handle, editorData.Repository)) {
						_ComboBox_Repository.SelectedItem = repo; 
					}
				}
			}

			// The combo box is never editable, so the repository can only be chosen from
			// RepositoryListSource.
			_ComboBox_Repository.IsEditable = false;

		}




		internal void ShowAutoLockingControls() {

			_Auto_Locking_Group_Box.Visibility = System.Windows.Visibility.Visible;

		}




		internal void SetComponentAndFlowTargetLabels(bool isStream) {

			if (isStream) {
				_Text_Block_ComponentMessage.Text = ScmUILibrary_VSResources.STREAM_COMPONENT_MESSAGE_IN_EDITOR;
				_Text_Block_FlowTargetMessage.Text = ScmUILibrary_VSResources.STREAM_FLOW_TARGET_MESSAGE_IN_EDITOR;
			} else {
				_Text_Block_ComponentMessage.Text = ScmUILibrary_VSResources.WORKSPACE_COMPONENT_MESSAGE_IN_EDITOR;
				_Text_Block_FlowTargetMessage.Text = ScmUILibrary_VSResources.WORKSPACE_FLOW_TARGET_MESSAGE_IN_EDITOR;
			}



		}

		/// <summary>
		/// Called before data arrives. Every action button starts disabled.
		/// DataLoadedEnableControls and the two selection handlers turn them back on as their
		/// preconditions are met.
		/// </summary>
		internal void DisableControlsAtStartup() {
			_Button_Change_Visibility.IsEnabled = false;
			_Button_User_Browse.IsEnabled = false;
			_Button_ChangeComponentOwner.IsEnabled = false;
			_Button_AddComponent.IsEnabled = false;
			_Button_AddFlowTarget.IsEnabled = false;
			_Button_EditFlowTarget.IsEnabled = false;
			_Button_NewComponent.IsEnabled = false;
			_Button_RemoveComponent.IsEnabled = false;
			_Button_RemoveFlowTarget.IsEnabled = false;
			_Button_RenameComponent.IsEnabled = false;
			_Button_SetCurrentFlowTarget.IsEnabled = false;
			_Button_SetDefaultFlowTarget.IsEnabled = false;
			_Button_ShowFiles.IsEnabled = false;
			_Button_ReplaceComponent.IsEnabled = false;
			_Button_SetFlowDirection.IsEnabled = false;
		}

		private void DataLoadedEnableControls() {

            _Button_User_Browse.IsEnabled = true;
			// Changing visibility needs an owner type. When none is set yet, the button stays off
			// until OnBrowseOwnerClicked assigns an owner.
			if (getOwnerType(editorData) != null) {
				_Button_Change_Visibility.IsEnabled = true;
			}
			_Button_NewComponent.IsEnabled = true;
			_Button_AddComponent.IsEnabled = true;
			_Button_AddFlowTarget.IsEnabled = true;
			// The repository can be changed only while creating a new stream or workspace.
			if (controller.NewFlag) {
				_ComboBox_Repository.IsEnabled = true;
			}

		}


		private void OnBrowseOwnerClicked(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// Streams are owned by a project or team area. Workspaces are owned by a single
			// contributor, handled in the else branch. If the dialog returns both areas, the team
			// area wins because it is checked first.
			if (editorData.IsStream) {
				ProcessAreaPickerDialog processAreaPickDialog = new ProcessAreaPickerDialog(this.Parent, editorData.Repository, true);
				WPFUtil.ShowModalDialog(processAreaPickDialog);

				ProjectAreaWorkingCopy projWC = null;
				TeamAreaWorkingCopy teamWC = null;
				if (processAreaPickDialog.DialogResult == true) {
					projWC = processAreaPickDialog.SelectedProjectArea;
					teamWC = processAreaPickDialog.SelectedTeamArea;
				}
				if (teamWC != null) { // User decide to go with the team area as owner
					// Example: the owner was project area P and the user picks team T, so
					// OwningProjectArea is not null. The team area is then set, the project area
					// is cleared and the page is marked dirty. Picking the same team again changes
					// nothing and raises no dirty flag.
					if ((editorData.OwningProjectArea != null) || controller.NewFlag) { // We were using project area before, or new flag set so modified time was not set yet; need to update
						editorData.OwningTeamArea = teamWC;
						editorData.OwningProjectArea = null;
						controller.RaisePageDirty(sender, e);
					} else if (editorData.OwningTeamArea != null && !new TeamAreaComparer().Equals(teamWC, editorData.OwningTeamArea)) {
                        // User already selected this type of owner and made some change on the owner. Users need to save the updates
                        // before they can change the owner or save all 
						editorData.OwningTeamArea = teamWC;
						controller.RaisePageDirty(sender, e);
					}
                    // If owner change or the restriction of the visibility changed, must recalculate set of accessible process areas and such
                    // and those changes count as dirty changes in the workspace that need to be committed
					editorData.AvailableProcessAreasForVisibility.Clear();
					// The stream visibility dialog receives this list in
					// OnClickChangeVisibilityButton. A team owner offers its parent project area
					// first, then the team area itself.
					editorData.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(teamWC.Parent));
					editorData.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(teamWC));
                    // Also update visibility options automatically
					if (editorData.Visibility == null ) {
						editorData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
					}

				} else if (projWC != null) { // User decide to go project area as owner
					if ((editorData.OwningTeamArea != null) || controller.NewFlag) { // We were using team area before, or new flag set so modified time was not set yet; need to update
						editorData.OwningProjectArea = projWC;
						editorData.OwningTeamArea = null;
						controller.RaisePageDirty(sender, e);
					} else if (editorData.OwningProjectArea != null && !new ProjectAreaComparer().Equals(projWC, editorData.OwningProjectArea)) {
						// User already selected this type of owner and made some change on the owner. Users need to save the updates
						// before they can change the owner or save all 
						editorData.OwningProjectArea = projWC;
						controller.RaisePageDirty(sender, e);
					}

                    // OwningTeamArea is cleared in every project area branch, including when
                    // neither dirty condition held.
                    editorData.OwningTeamArea = null;
					editorData.AvailableProcessAreasForVisibility.Clear();
					editorData.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(projWC));
					// With a project area as owner, a team-private scope no longer has an owning
					// team, so it is replaced by the project scope, just like a missing
					// visibility.
					if (editorData.Visibility == null || editorData.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE)) {
						editorData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
					}

				}
			} else {
				ContributorSelectionDialog contributorSelectionDialog = new ContributorSelectionDialog(
					this, 
					editorData.Repository, 
					false, 
					ScmUILibrary_VSResources.SELECT_USER_TITLE, 
					ScmUILibrary_VSResources.SELECT_A_USER_FROM_LIST,
					ScmUILibrary_VSResources.SpecifyUserName_Caption);
				WPFUtil.ShowModalDialog(contributorSelectionDialog);

				if (contributorSelectionDialog.DialogResult == true) {
					List<ContributorWorkingCopy> wcs = contributorSelectionDialog.GetSelectedContributors();
					// Nothing happens unless exactly one contributor is chosen and it differs by
					// ItemId from the current owner. A private scope is set only when no
					// visibility exists yet.
					if (wcs.Count == 1 && (editorData.OwningContributor == null || !wcs[0].ItemId.Equals(editorData.OwningContributor.ItemId))) {
						editorData.OwningContributor = wcs[0];
						controller.RaisePageDirty(sender, e);
						if (editorData.Visibility == null ) {
							editorData.Visibility = VisibilityData.PRIVATE_SCOPE;
						}
					}
				}
			}
			// The visibility button is only ever enabled here, never disabled, once any owner kind
			// is set.
			if (getOwnerType(editorData) != null) {
				_Button_Change_Visibility.IsEnabled = true;
			}
		}


		private void OnClickChangeVisibilityButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// show Visibility dialog

			VisibilityData visibilityData = new VisibilityData();
			visibilityData.Repository = editorData.Repository;
			visibilityData.Visibility = editorData.Visibility;
			visibilityData.DefersToItemId = editorData.VisibilityDefersToItemID;
			visibilityData.DefersToName = editorData.VisibilityDefersToName;
			visibilityData.OwnerType = getOwnerType(editorData);
			// Streams are limited to the process areas collected when the owner was chosen.
			// Workspaces get every project area ProcessClient reports as connected for the
			// repository.
			if (editorData.IsStream) {
				visibilityData.ProcessAreasInScope.AddRange(editorData.AvailableProcessAreasForVisibility);
			} else {
				visibilityData.ProjectAreasInScope = ProcessClient.DefaultInstance.GetConnectedProjectAreas(editorData.Repository, true);
			}


			WorkspacePermissionDialog dialog = new WorkspacePermissionDialog(this.Parent, visibilityData, editorData.IsStream);
			WPFUtil.ShowModalDialog(dialog);
			if (dialog.DialogResult == true) {
				// The page is marked dirty only when a previous, non-null visibility or defers-to
				// id differs from the dialog's value. Even so, after OK all three fields are
				// copied back and VisibilityChanged is set to true.
				if ((editorData.Visibility != null && !editorData.Visibility.Equals(visibilityData.Visibility)) || (editorData.VisibilityDefersToItemID != null && !editorData.VisibilityDefersToItemID.Equals(visibilityData.DefersToItemId))) {
					controller.RaisePageDirty(sender, e);
				}
				editorData.Visibility = visibilityData.Visibility;
				editorData.VisibilityDefersToItemID = visibilityData.DefersToItemId;
				editorData.VisibilityDefersToName = visibilityData.DefersToName;
				editorData.VisibilityChanged = true;
			}

		}

		/// <summary>
		/// A contributor is checked first, then the project area, then the team area, so the first
		/// one set decides the result. Null means no owner is set.
		/// </summary>
		private string getOwnerType(WorkspaceEditorData data) {
			if (data.OwningContributor != null) {
				return FilesystemClient.CONTRIBUTOR;
			} else if (data.OwningProjectArea != null) {
				return FilesystemClient.PROJECT_AREA;
			} else if (data.OwningTeamArea != null) {
				return FilesystemClient.TEAM_AREA;
			}
			return null;
		}


		private void _ComboBox_Repository_SelectionChanged(Object sender, SelectionChangedEventArgs e) {
			if (_ComboBox_Repository.SelectedItem!= null){
				// The selection is honored only after InitializeData has finished or while
				// creating something new. The handle is compared with the default equality
				// comparer, not RepositoryComparer, so selecting the current repository again does
				// nothing.
				if (initialized || controller.NewFlag) { // if already initialized or we're creating a new stream do this
					ComboBox_RepositorySourceItem but = _ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
					if (but != null && (!EqualityComparer<ITeamRepository>.Default.Equals(editorData.Repository, but.Handle))) { // Don't fire event if nothing changed
						editorData.Repository = but.Handle;
						// A new repository invalidates the chosen owner, so Owner falls back to
						// the none text. The login button and the dirty flag are updated only for
						// new editors.
						editorData.Owner = ScmUILibrary_VSResources.OWNER_NONE;
						if (controller.NewFlag) {
							if (editorData.Repository.State != TeamRepositoryState.LOGGED_IN) {
								_Button_Login.IsEnabled = true;
							} else {
								_Button_Login.IsEnabled = false;
							}
							controller.RaisePageDirty(sender, e);
						}
					}
				}
			}
		}

		private void ListBox_Components_Loaded(Object sender, System.Windows.RoutedEventArgs e) {
		}


		private void OnSelectComponent(Object sender, RoutedEventArgs e) {
			selectedComponents.Clear();
			for (int i = 0; i < _ListBox_Components.SelectedItems.Count; i++) {
				ListBox_ComponentDetailItem componentItem = _ListBox_Components.SelectedItems[i] as ListBox_ComponentDetailItem;
				selectedComponents.Add(componentItem);

			}
			// With nothing selected, every component action is off. With several selected, only
			// Remove is on. With one selected, Remove is on, and rename, show files, change owner
			// and replace also turn on when the item is an existing component with a working copy.
			// Pending additions can therefore only be removed.
			if (_ListBox_Components.SelectedItems.Count == 0) {
				_Button_RemoveComponent.IsEnabled = false;
				_Button_RenameComponent.IsEnabled = false;
				_Button_ShowFiles.IsEnabled = false;
				_Button_ChangeComponentOwner.IsEnabled = false;
				_Button_ReplaceComponent.IsEnabled = false;
			} else if (_ListBox_Components.SelectedItems.Count == 1) {
				_Button_RemoveComponent.IsEnabled = true;
				if (_ListBox_Components.SelectedItem is ListBox_ComponentDetailItem) {
					ListBox_ComponentDetailItem lbci = ((ListBox_ComponentDetailItem)_ListBox_Components.SelectedItem) as ListBox_ComponentDetailItem;
					if ((lbci != null) && editorData.IsExistingComponent(lbci) && lbci.ComponentWorkingCopy != null) {
						_Button_RenameComponent.IsEnabled = true;
						_Button_ShowFiles.IsEnabled = true;
						_Button_ChangeComponentOwner.IsEnabled = true;
						_Button_ReplaceComponent.IsEnabled = true;
					} else {
						_Button_RenameComponent.IsEnabled = false;
						_Button_ShowFiles.IsEnabled = false;
						_Button_ChangeComponentOwner.IsEnabled = false;
						_Button_ReplaceComponent.IsEnabled = false;
					}
				}
			} else { // more than one item selected
				_Button_RemoveComponent.IsEnabled = true;
				_Button_RenameComponent.IsEnabled = false;
				_Button_ShowFiles.IsEnabled = false;
				_Button_ChangeComponentOwner.IsEnabled = false;
				_Button_ReplaceComponent.IsEnabled = false;
			}

		}

		private void OnClickNewComponentButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// CreateNewComponentInEditMode returns null when the dialog is cancelled. A name is
			// only recorded in NewComponents and shown as a pending row.
			CreateNewComponentDialog dialog = new CreateNewComponentDialog(this.Parent, true);
			String componentName = dialog.CreateNewComponentInEditMode();
			if (componentName != null) {
				editorData.ComponentChanges.NewComponents.Add(componentName);
				editorData.ComponentChanges.ComponentChangesPresent = true;
				// The row is built from the name alone, so its ComponentId is null.
				// OnClickRemoveComponentButton uses that null id to tell pending new components
				// from ones that have an id.
				ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(
					string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_TAG, componentName));
				editorData.ComponentListSource.Add(listItem);
				controller.RaisePageDirty(sender, e);
			}
			Sort(_ListBox_Components);

		}

		private void Sort(System.Windows.Controls.ListBox componentList) {
			// The descriptions are cleared before the sort is added, so calling this many times
			// keeps a single ascending sort by each item's Name property.
			SortDescription sortByNameDescription = new SortDescription("Name", ListSortDirection.Ascending);
			componentList.Items.SortDescriptions.Clear();
			componentList.Items.SortDescriptions.Add(sortByNameDescription);

		}

		private void OnClickAddComponentButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			List<String> componentIds = new List<String>();
			// We need to figure out what components are already in workspace, including new ones and ones with rename or owner changes
			foreach (ListBox_ComponentDetailItem comp in editorData.ComponentListSource) {
				if (comp.ComponentId != null) {
					componentIds.Add(comp.ComponentId);
				}
			}
			// Passing eventsKey ties the wizard's results to this tab. They come back through
			// WorkspaceComponentsAddedInEditor, SnapshotAddedInEditor or
			// BaselinedComponentAddedInEditor.
			AddComponentWizardController addComponentWiz = new AddComponentWizardController(this.Parent, editorData.Repository, editorData.Workspace, componentIds, null, false, eventsKey, true);
			addComponentWiz.Show();
			editorData.LoadCheckBoxEnabled = true;
			Sort(_ListBox_Components);
		}

		private void FillInComponentData() {
			_ListBox_Components.ItemsSource = editorData.ComponentListSource;
		}

		/// <summary>
		/// Removal happens in stages: sort the selection into rows with ids and pending names,
		/// block it if a subcomponent would lose a parent that stays, confirm any extra
		/// subcomponents pulled in by expansion, then remove the rows from the list and the ids and
		/// names from editorData. A No answer or the block returns before any row or data is
		/// removed.
		/// </summary>
		private void OnClickRemoveComponentButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// Here we only keep track of the ones that actually exist in the repository and only after in new ones
			List<String> componentIds = new List<String>();
			List<String> newNames = new List<String>(); // Used for new components that haven't been added to the repository yet
			List<ComponentWorkingCopy> newSelectedComponents = new List<ComponentWorkingCopy>();
            List<string> allExistingComponentIds = new List<string>();
            for (int i = 0; i < _ListBox_Components.SelectedItems.Count; i++) {
                var item = _ListBox_Components.SelectedItems[i];
                if (item is ListBox_ComponentDetailItem) {
                    ListBox_ComponentDetailItem lbci = item as ListBox_ComponentDetailItem;
                    editorData.ComponentChanges.ComponentChangesPresent = true; // indicates that something has changed
                    if (lbci.ComponentId != null) {
                        componentIds.Add(lbci.ComponentId);
                        if (lbci.ComponentWorkingCopy != null) {
                            newSelectedComponents.Add(lbci.ComponentWorkingCopy);
                        }
                    } else { // it is one of newly added components
                        newNames.Add(lbci.Name);
                    }
                }
            }

            // Collects the ids of every row in the list, each once, whether selected or not. The
            // parent check uses it to consider only parents that are still shown in this editor.
            for (int i = 0; i < _ListBox_Components.Items.Count; i++) {
                var item = _ListBox_Components.Items[i];
                if (item is ListBox_ComponentDetailItem) {
                    ListBox_ComponentDetailItem lbci = item as ListBox_ComponentDetailItem;
                    if (lbci.ComponentId != null && !allExistingComponentIds.Contains(lbci.ComponentId)) {
                        allExistingComponentIds.Add(lbci.ComponentId);
                    }
                }
            }

            // Expands the selected working copies to include their subcomponents. Rows for new
            // components carry no working copy, so they take no part in the hierarchy checks.
            List<HierarchicalComponentWorkingCopy> listOfComponentsToDelete = RemoveHierarchicalComponentUtil.ExpandSelectionToIncludeSubcomponents(newSelectedComponents);
            HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent;
            List<IHierarchicalComponentWorkingCopy> hierarchicallyArrangedComponents = editorData.HierarchicallyArrangedComponentsForWorkspace;
            bool isSubcomponentBeingDeletedWithoutParent = IsSubcomponentBeingDeletedWithoutParent(newSelectedComponents, allExistingComponentIds, hierarchicallyArrangedComponents, out firstDeleteCandidateWithoutParent);
            // Example: P contains C and only C is selected. C's parent P is listed but is not a
            // delete candidate, so the error names C and P, and nothing is removed.
            if (isSubcomponentBeingDeletedWithoutParent) {
                string message;
                if (firstDeleteCandidateWithoutParent != null && firstDeleteCandidateWithoutParent.ParentComponent != null) {
                    message = string.Format(ScmUILibrary_VSResources.SubcomponentDeletionWithoutParentMessage, firstDeleteCandidateWithoutParent.Name, firstDeleteCandidateWithoutParent.ParentComponent.Name);
                }
                else {
                    message = ScmUILibrary_VSResources.SubcomponentDeletionWithoutParentMessage_Generic;
                }
                MessageDialog.Error(Parent, ScmUILibrary_VSResources.CanNoDeleteComponent_Title, new MessageDetails(message));
                return;
            }

            List<HierarchicalComponentWorkingCopy> componentsToHide = new List<HierarchicalComponentWorkingCopy>();
            // The list grows beyond the selection only when expansion pulled in subcomponents.
            // Only then are undeletable ones dropped and the user asked to confirm.
            if (listOfComponentsToDelete.Count > newSelectedComponents.Count) {
                RemoveHierarchicalComponentUtil.ExcludeSubcomponentsThatCantBeDeleted(hierarchicallyArrangedComponents, listOfComponentsToDelete);
                foreach (HierarchicalComponentWorkingCopy component in listOfComponentsToDelete) {
                    // Each remaining subcomponent is hidden only if no explicitly selected row has
                    // its ItemId. Selected ones are already removed through componentIds.
                    if (!componentsToHide.Contains(component)) {
                        bool componentWasSelected = false;
                        foreach (ListBox_ComponentDetailItem selectedComponent in selectedComponents) {
                            if (selectedComponent.ComponentId != null && selectedComponent.ComponentId.Equals(component.ItemId)) {
                                componentWasSelected = true;
                                break;
                            }
                        }
                        if (!componentWasSelected) {
                            componentsToHide.Add(component);
                        }
                    }
                }


                if (componentsToHide.Count > 0) {
                    string message = CreateConfirmationMessage(selectedComponents, componentsToHide);
                    BasicMessageDialog messageDialog = new BasicMessageDialog(Parent, ScmUILibrary_VSResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle, message, System.Drawing.SystemIcons.Warning,
                            BasicMessageDialog.Yes_No, System.Windows.MessageBoxResult.No);
                    WPFUtil.ShowModalDialog(messageDialog);
                    // The dialog defaults to No. Any answer but Yes returns before any row or data
                    // is changed.
                    if (messageDialog.Result != System.Windows.MessageBoxResult.Yes) {
                        return;
                    }
                }
            }

            // Rows are removed in order: selected rows by id, pending rows by name, then
            // subcomponents that are hidden. Only the first two groups are also removed from
            // editorData.
            foreach (string id in componentIds) {
                WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, id);
            }
            foreach (string name in newNames) {
                WorkspaceEditorUtil.RemoveComponentByName(editorData.ComponentListSource, name);
            }
            foreach (HierarchicalComponentWorkingCopy component in componentsToHide) {
                WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, component.ItemId);
            }

            // Remove corresponding entries from the data that is passed to the backend 
			editorData.RemoveComponentsExistingInRepository(componentIds);
			editorData.RemoveNewComponents(newNames);
			editorData.ComponentChanges.ComponentChangesPresent = true;
			// Enable Save and Save All buttons on command toolbar
			controller.RaisePageDirty(sender, e);
		}

        /// <summary>
        /// Chooses the opening line: one selected component that has a working copy names itself
        /// and either its single subcomponent or a count of them. One selected row without a
        /// working copy gets a generic line. Several selected rows get a count of the selection.
        /// The fixed warning always comes last.
        /// </summary>
        private string CreateConfirmationMessage(IList selectedItems, List<HierarchicalComponentWorkingCopy> subcomponentsToRemove) {
            StringBuilder sb = new StringBuilder();
            if (selectedItems.Count == 1) {
                ListBox_ComponentDetailItem selectedItem = selectedItems[0] as ListBox_ComponentDetailItem;
                if (selectedItem != null && selectedItem.ComponentWorkingCopy != null) {
                    string parentComponentName = selectedItem.ComponentWorkingCopy.Name;
                    if (subcomponentsToRemove.Count == 1) {
                        string subcomponentName = subcomponentsToRemove[0].Name;
                        sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1, parentComponentName, subcomponentName));
                    } else if(subcomponentsToRemove.Count > 1) {
                        sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2, subcomponentsToRemove.Count));
                    }
                } else {
                    sb.AppendLine(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage4);
                }
            } else {
                sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3, selectedItems.Count));
            }
            // Adds a blank line between the opening and the warning only when an opening line was
            // written. With one selected component and an empty subcomponent list, no opening line
            // is produced.
            if (sb.Length > 0) {
                sb.AppendLine();
            }
            sb.AppendLine(ScmUILibrary_VSResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessage_Multiple);
            return sb.ToString();
        }

        /// <summary>
        /// Every place a selected hierarchical component occurs in the tree is checked. If an
        /// occurrence's parent is still listed in the editor and is not among the delete candidates
        /// (the selection plus all its descendants), that occurrence is reported and true is
        /// returned at once. Non-hierarchical selections and parents that are not listed never
        /// block.
        /// </summary>
        private static bool IsSubcomponentBeingDeletedWithoutParent(List<ComponentWorkingCopy> selection, List<string> allExistingComponentIds, List<IHierarchicalComponentWorkingCopy> componentTree, out HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent) {
            firstDeleteCandidateWithoutParent = null;
            List<IHierarchicalComponentWorkingCopy> deleteCandidates = FindAllDeleteCandidates(selection);
            foreach (ComponentWorkingCopy wc in selection) {
                if (wc is IHierarchicalComponentWorkingCopy) {
                    List<IHierarchicalComponentWorkingCopy> allInstances = SubcomponentsUtil.FindAllOccurencesOfSubcomponent(componentTree, wc as IHierarchicalComponentWorkingCopy);
                    foreach (IHierarchicalComponentWorkingCopy occurrence in allInstances) {
                        if (occurrence is HierarchicalComponentWorkingCopy) {
                            IHierarchicalComponentWorkingCopy parent = occurrence.ParentComponent;
                            if (parent != null && allExistingComponentIds.Contains(parent.ItemId)) {
                                bool parentIsBeingDeleted = false;
                                foreach (IHierarchicalComponentWorkingCopy candidate in deleteCandidates) {
                                    if (candidate.ItemId.Equals(parent.ItemId)) {
                                        parentIsBeingDeleted = true;
                                        break;
                                    }
                                }
                                if (!parentIsBeingDeleted) {
                                    firstDeleteCandidateWithoutParent = occurrence as HierarchicalComponentWorkingCopy;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each hierarchical selection is added, followed by its child components. The list can
        /// hold duplicates, which is harmless for the id lookups it serves.
        /// </summary>
        private static List<IHierarchicalComponentWorkingCopy> FindAllDeleteCandidates(List<ComponentWorkingCopy> selection) {
            List<IHierarchicalComponentWorkingCopy> allCandidates = new List<IHierarchicalComponentWorkingCopy>();
            foreach (ComponentWorkingCopy wc in selection) {
                if (wc is IHierarchicalComponentWorkingCopy) {
                    allCandidates.Add(wc as IHierarchicalComponentWorkingCopy);
                    allCandidates.AddRange(SubcomponentsUtil.GetAllChildComponents(wc as IHierarchicalComponentWorkingCopy, true));
                }
            }
            return allCandidates;
        }


		private void OnClickRenameComponentButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ListBox_ComponentDetailItem selectedItem = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
			if (selectedItem != null) {
				// Relies on the button being enabled only for a single existing component. For
				// such a row the working copy is not null.
				String oldname = selectedItem.ComponentWorkingCopy.Name;
				String message = ScmUILibrary_VSResources.ENTER_COMPONENT_NAME;
				InputDialog dialog = new InputDialog(this.Parent, ScmUILibrary_VSResources.RENAME_TITLE, message, oldname);
				WPFUtil.ShowModalDialog(dialog);

				if (!String.IsNullOrEmpty(dialog.Result)) {
					// The new name goes onto the working copy first. The row label is then rebuilt
					// from its DisplayName, and the copy is recorded in RenamedComponents for
					// saving.
					selectedItem.ComponentWorkingCopy.SetName(dialog.Result);
					WorkspaceEditorUtil.RenameComponent(editorData.ComponentListSource, selectedItem.ComponentId, selectedItem.ComponentWorkingCopy.DisplayName);
					editorData.AddToRenamedList(editorData.ComponentChanges.RenamedComponents, selectedItem.ComponentWorkingCopy);
				}
				editorData.ComponentChanges.ComponentChangesPresent = true;
				// Enable Save and Save All buttons on the command toolbar
				controller.RaisePageDirty(sender, e);
			}

		}

		/// <summary>
		/// OnClickShowRepositoryFilesButton
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClickShowRepositoryFilesButton(Object sender, RoutedEventArgs e) {
			// Each step of finding the file browser view returns silently if it yields null. The
			// login check happens only once a view is available.
			IRepositoryFileBrowserToolWindowProvider service = Package.GetGlobalService(typeof(SRepositoryFileBrowserToolWindowProvider)) as IRepositoryFileBrowserToolWindowProvider;
			if (service != null) {
				RepositoryFileBrowserToolWindow window = service.GetToolWindow_FileBrowser();
				if (window != null) {
					RepositoryBrowserView view = window.GetFileBrowserView();
					if (view != null) {
						if (DisplayMessageIfNotLoggedIn()) {
							return;
						}
						ListBox_ComponentDetailItem lbci = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
						if (lbci != null) {
							ComponentWorkingCopy component = lbci.ComponentWorkingCopy;
							// Wraps the editor's own workspace or stream, identified by repository
							// URI and item id, so the browser can open the selected component
							// inside it.
							WorkspaceWrapper workspace = new WorkspaceWrapper(
								editorData.Repository.ConnectionInfo.RepositoryURI,
								editorData.Workspace.ItemId,
								editorData.Workspace.Name,
								editorData.Workspace,
								null,
								editorData.IsStream
								);
							ComponentWrapper componentWrapper = null;
							if (component != null) {
								componentWrapper = new ComponentWrapper(
									workspace,
									component.ItemId,
									component.Name,
									null
									);
								ParmsRepositoryFileBrowser parms = FileBrowserHandlerUtil.ShowFileInputFromComponent(componentWrapper);
								view.LabelContent = componentWrapper.ComponentName;
								view.LoadContents(parms);
							}
						}
					}
				}
			}
		}

		private void OnClickChangeComponentOwnerButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ListBox_ComponentDetailItem lbci = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
			if (lbci != null) {
				String oldCompItemId = lbci.ComponentWorkingCopy.ItemId;
				// The working copy's Owner is reset from the matching existing component before
				// the dialog opens.
				foreach (ComponentWorkingCopy exComp in editorData.ExistingComponents) {
					if (exComp.ItemId.Equals(oldCompItemId)) {
						lbci.ComponentWorkingCopy.Owner = exComp.Owner;
					}
				}
				ComponentWorkingCopy workingCopy = lbci.ComponentWorkingCopy;
				String id = null;
				String name = null;
				String message = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;
				// The user must confirm the ownership change before the picker is shown.
				// Cancelling either dialog leaves the component unchanged.
				if (MessageDialog.OkCancel(this, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE, message, MessageBoxResult.OK) == MessageBoxResult.OK) {

					ComponentOwnerPickerDialog componentOwnerPickerDialog = new ComponentOwnerPickerDialog(
						this,
						editorData.Repository,
						true,
						workingCopy.Name
						);

					if (WPFUtil.ShowModalDialog(componentOwnerPickerDialog) == true) {
						ComponentOwnerWorkingCopy ownerWC = null;
						// The old owner id is captured before Owner is replaced further down, so
						// the change record can report both the previous and the new owner.
						string oldOwnerId = workingCopy.OwnerId; // keep what we had before so we can change report the owner change
						ComponentOwnerChange change = new ComponentOwnerChange();

						change.Component = workingCopy;
						change.OldOwnerId = oldOwnerId;


						// A contributor owner forces private visibility. A team area owner is
						// either private to that team or scoped to its parent project area. The
						// final branch, used when neither a contributor nor a team area is
						// selected, scopes to the chosen project area.
						if (componentOwnerPickerDialog.SelectedContributor != null) {
							change.OwningContributor = componentOwnerPickerDialog.SelectedContributor;
							id = change.OwningContributor.ItemId;
							name = change.OwningContributor.Name;
							ownerWC = new ComponentOwnerWorkingCopy(id, name);
							workingCopy.SetVisibility(
								new SourceArtifactVisibility(
									VisibilityData.PRIVATE_SCOPE,
									null
									)
								);
						} else if (componentOwnerPickerDialog.SelectedTeamArea != null) {
							change.OwningTeamArea = componentOwnerPickerDialog.SelectedTeamArea;
							id = change.OwningTeamArea.ItemId;
							name = change.OwningTeamArea.Name;
							ownerWC = new ComponentOwnerWorkingCopy(id, name, FilesystemClient.TEAM_AREA);
							if (componentOwnerPickerDialog.RestrictedToTeamArea) {
								workingCopy.SetVisibility(
									new SourceArtifactVisibility(
										VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE,
										id,
										name
										)
									);
							} else {
								string parentId = componentOwnerPickerDialog.SelectedTeamArea.Parent.DTO.ItemId;
								string parentName = ((ProcessAreaDTO)componentOwnerPickerDialog.SelectedTeamArea.Parent.DTO).Name;
								workingCopy.SetVisibility(
									new SourceArtifactVisibility(
										VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE,
										parentId,
										parentName
										)
									);
								ownerWC.OptionalProjectAreaName = ((ProcessAreaDTO)componentOwnerPickerDialog.SelectedTeamArea.Parent.DTO).Name;
							}
						} else {
							change.OwningProjectArea = componentOwnerPickerDialog.SelectedProjectArea;
							id = change.OwningProjectArea.DTO.ItemId;
							name = ((ProcessAreaDTO)change.OwningProjectArea.DTO).Name;
							ownerWC = new ComponentOwnerWorkingCopy(id, name, FilesystemClient.PROJECT_AREA);
							ownerWC.OptionalProjectAreaName = ((ProcessAreaDTO)componentOwnerPickerDialog.SelectedProjectArea.DTO).Name;
							workingCopy.SetVisibility(
								new SourceArtifactVisibility(
									VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE,
									componentOwnerPickerDialog.SelectedProjectArea.DTO.ItemId
									)
								);
						}
						workingCopy.Owner = ownerWC;

						// RenameComponent is reused here only to refresh the row label, now
						// showing LongDisplayName with its owner.
						WorkspaceEditorUtil.RenameComponent(editorData.ComponentListSource, workingCopy.ItemId, workingCopy.LongDisplayName);

						editorData.AddToChangeOwnerList(editorData.ComponentChanges.ComponentsThatChangedOwner, change);
						editorData.ComponentChanges.ComponentChangesPresent = true;
						controller.RaisePageDirty(sender, e);
					}
				}

			}
		}

		private void OnClickReplaceComponentButton(object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ComponentWorkingCopy componentWC = null;
			ListBox_ComponentDetailItem item = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
			// Replace works only on a single selected row. With no row selected, nothing is
			// opened.
			if (item != null) {
				componentWC = item.ComponentWorkingCopy;
			} else {
				return;
			}

			// We need to figure out what components are already in a stream, including new ones and ones with rename or owner changes
			List<string> componentIds = new List<string>();
			foreach (ListBox_ComponentDetailItem comp in editorData.ComponentListSource) {
				if (comp.ComponentId != null) {
					componentIds.Add(comp.ComponentId);
				}
			}
            // Uses the same wizard as Add, but with the component to replace and the replace flag
            // set. Results return through the same eventsKey-filtered handlers.
            AddComponentWizardController addComponentWiz = new AddComponentWizardController(this.Parent, editorData.Repository, editorData.Workspace, componentIds, componentWC, true, eventsKey, true);
			addComponentWiz.Show();
			editorData.LoadCheckBoxEnabled = true;
		}


		private void WorkspaceComponentsAddedInEditor(object sender, AddWorkspaceComponentsInEditorEventArgs e) {
			// Results from wizards opened by other editor tabs carry a different key and are
			// ignored.
			if(eventsKey.Equals(e.eventsKey)){
				List<ListBox_ComponentDetailItem> newListBoxItems = new List<ListBox_ComponentDetailItem>();
				editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;
                for (Int32 i = 0; i < e.componentsToAdd.Count; i++){
                    ComponentWorkingCopy wc = e.componentsToAdd[i];
                    String display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_TAG, wc.Name, e.seedWorkspace.Name);
					// Any row with the same id is removed before the new labelled row is queued. A
					// component already listed therefore ends up shown once, with the add label.
					WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, wc.ItemId);
					ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(display, wc.ItemId);
					newListBoxItems.Add(listItem);
				}
                for (Int32 i = 0; i < e.componentsToReplaceAndAdd.Count; i++) {
                    ComponentWorkingCopy wc = e.componentsToReplaceAndAdd[i];
                    String display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_TAG, wc.Name, e.seedWorkspace.Name);
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, wc.ItemId);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(display, wc.ItemId);
                    newListBoxItems.Add(listItem);
                }
                // The condition is true whenever replace or isAddAndReplace is set. In that case
                // the selected components and the replace-and-add components are recorded.
                // Otherwise only componentsToAdd is recorded.
                if (e.replace || (!e.replace && e.isAddAndReplace)) {
					// add selected components to the replace with the right exact same components in the workspace.
                    editorData.AddWorkspaceComponents(e.selectedComponents);
					// Add selected components from the seed as also to be replaced
                    editorData.AddWorkspaceComponents(e.componentsToReplaceAndAdd);
				} else {
                    editorData.AddWorkspaceComponents(e.componentsToAdd);
                }
				// The new rows are appended only after all removals by id. Rows created in this
				// call are therefore never removed by a later iteration of the same loops.
				if (newListBoxItems.Count > 0) {
					foreach (ListBox_ComponentDetailItem newItem in newListBoxItems) {
						editorData.ComponentListSource.Add(newItem);
					}
				}
				controller.RaisePageDirty(sender, e);
			}

		}

		private void SnapshotAddedInEditor(object sender, AddSnapshotInEditorEventArgs e) {
			if(eventsKey.Equals(e.eventsKey)){
				// The baselines are recorded before any row changes. Each component's label
				// switches to the replace wording when the whole operation is a replace or when
				// that component is in the replace-and-add list.
				editorData.AddBaselinedComponents(e.baselinedComponents);
				editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;
                for (Int32 i = 0; i < e.baselinedComponents.Count; i++){
                    BaselinedComponent bc = e.baselinedComponents[i];
                    String baselineNameIdString = string.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY, bc.BaselineId, bc.BaselineName);
                    String display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_BASELINE_TAG, bc.ComponentName, baselineNameIdString);
                    if (e.replace || e.baselinedComponentsToReplaceAndAdd.Contains(bc)) {
                        display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_BASELINE_TAG, bc.ComponentName, baselineNameIdString);
                    }
					WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, bc.ComponentId);
					ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(display, bc.ComponentId);
					editorData.ComponentListSource.Add(listItem);
				}
				controller.RaisePageDirty(sender, e);
			}
		}

		/// <summary>
		/// Builds the rows for added and replaced baselines in two passes. Old rows with the same
		/// id are removed right away, and the new rows are appended together at the end.
		/// </summary>
		private void BaselinedComponentAddedInEditor(object sender, AddBaselinedComponentInEditorEventArgs e) {
			if(eventsKey.Equals(e.eventsKey)){
				List<ListBox_ComponentDetailItem> newListBoxDetailItems = new List<ListBox_ComponentDetailItem>();
				editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;
				for (Int32 i = 0; i < e.baselinedComponentsToAdd.Count; i++){
                    BaselinedComponent bc = e.baselinedComponentsToAdd[i];
                    String baselineNameIdString = string.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY, bc.BaselineId, bc.BaselineName);
                    String display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_BASELINE_TAG, bc.ComponentName, baselineNameIdString);
					ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(display, bc.ComponentId);
					newListBoxDetailItems.Add(listItem);
					WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, bc.ComponentId);
				}
				for (Int32 i = 0; i < e.baselinedComponentsToReplaceAndAdd.Count; i++){				
                    BaselinedComponent bc = e.baselinedComponentsToReplaceAndAdd[i];
                    String baselineNameIdString = string.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY, bc.BaselineId, bc.BaselineName);
                    String display = string.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_TAG, bc.ComponentName, baselineNameIdString);
					ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(display, bc.ComponentId);
					newListBoxDetailItems.Add(listItem);
					WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, bc.ComponentId);
				}
                // For a replace, or an add and replace, only the single e.baselinedComponent is
                // recorded in editorData. Otherwise every baseline in baselinedComponentsToAdd is
                // recorded.
                if (e.replace || (!e.replace && e.isAddAndReplace)) {
					editorData.AddBaselinedComponents(new List<BaselinedComponent>() { e.baselinedComponent });
				} else {
					editorData.AddBaselinedComponents(e.baselinedComponentsToAdd);
				}
				if (newListBoxDetailItems.Count > 0) {
					foreach (ListBox_ComponentDetailItem newItem in newListBoxDetailItems) {
						editorData.ComponentListSource.Add(newItem);
					}
				}
				controller.RaisePageDirty(sender, e);
			}
		}


		private void Components_Added(object sender, ComponentOperationEventArgs e) {
			// Raised by the controller after components are added. When the load box is checked,
			// the load wizard opens for exactly the ids that were added. It requires a saved
			// workspace.
			if (editorData.Workspace != null && e.workspace.ItemId.Equals(editorData.Workspace.ItemId)) {
				if (_CheckBox_Load.IsChecked == true) {
					(new LoadWizardData(this.Parent, editorData.Repository, editorData.Workspace.ItemId, e.componentIds.ToArray(), LoadWizardData.LoadRepoOption.COMPONENT_LOAD)).Show();
				}
			}
		}

		#region FlowTargets


		private void ListBox_Flow_Targets_Loaded(Object sender, System.Windows.RoutedEventArgs e) {
		}


		private void OnSelectFlowTarget(Object sender, RoutedEventArgs e) {
			refreshFlowTargetButtons();
		}

		/// <summary>
		/// Rebuilds selectedFlowTargets and sets the button states. With several targets selected,
		/// only Remove is set, and the other buttons keep the states from the last empty or single
		/// selection.
		/// </summary>
		private void refreshFlowTargetButtons() {
			selectedFlowTargets.Clear();
			for (int i = 0; i < _ListBox_FlowTargets.SelectedItems.Count; i++) {
				ListBox_FlowTargetDetailItem flowTargetItem = _ListBox_FlowTargets.SelectedItems[i] as ListBox_FlowTargetDetailItem;
				selectedFlowTargets.Add(flowTargetItem);
			}
			if (_ListBox_FlowTargets.SelectedItems.Count == 0) {
				_Button_RemoveFlowTarget.IsEnabled = false;
				_Button_SetCurrentFlowTarget.IsEnabled = false;
				_Button_SetDefaultFlowTarget.IsEnabled = false;
				_Button_EditFlowTarget.IsEnabled = false;
				_Button_SetFlowDirection.IsEnabled = false;
			} else if (_ListBox_FlowTargets.SelectedItems.Count == 1) {
				ListBox_FlowTargetDetailItem ftd = selectedFlowTargets[0];
				_Button_RemoveFlowTarget.IsEnabled = true;

				// Set Current is offered when the target flows both ways, or when a direction it
				// flows is not yet current. For example, an incoming-only target that is already
				// the current incoming target gets the button disabled.
				if ((ftd.Handle.IncomingFlow && ftd.Handle.OutgoingFlow) || 
				    ((ftd.Handle.IncomingFlow && (!ftd.Handle.CurrentIncomingFlow)) || 
                     (ftd.Handle.OutgoingFlow && (!ftd.Handle.CurrentOutgoingFlow)))) {
					_Button_SetCurrentFlowTarget.IsEnabled = true;
				} else {
					_Button_SetCurrentFlowTarget.IsEnabled = false;
				}

				// Uses the same rule as Set Current, applied to the default incoming and outgoing
				// roles.
				if ((ftd.Handle.IncomingFlow && ftd.Handle.OutgoingFlow) ||
					((ftd.Handle.IncomingFlow && (!ftd.Handle.DefaultIncomingFlow)) ||
					 (ftd.Handle.OutgoingFlow && (!ftd.Handle.DefaultOutgoingFlow)))) {
					_Button_SetDefaultFlowTarget.IsEnabled = true;
				} else {
					_Button_SetDefaultFlowTarget.IsEnabled = false;
				}
				_Button_SetFlowDirection.IsEnabled = true;

				// Edit is offered only for targets already saved with the workspace. Ones added in
				// this session are excluded.
				if (editorData.IsExistingFlowTarget(ftd)) {
					_Button_EditFlowTarget.IsEnabled = true;
				} else {
					_Button_EditFlowTarget.IsEnabled = false;
				}
			} else {
				_Button_RemoveFlowTarget.IsEnabled = true;
			}
		}

		private void OnClickAddFlowTargetButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// The repository object is looked up again by URI through TeamPlatform, and the picker
			// searches it.
			ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(editorData.Repository.ConnectionInfo.RepositoryURI);
			WorkspaceStreamPickerDataContext workspaceStreamSearchContext = new WorkspaceStreamPickerDataContext(repository, true);
			WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this.Parent, workspaceStreamSearchContext);
			WPFUtil.ShowModalDialog(dialog);

			if (dialog.DialogResult == true) {
				BasicWorkspaceDetails basicWorkspaceDetails = null;
				if ((basicWorkspaceDetails = dialog.SelectedWorkspace) != null) {
					FlowTargetWorkingCopy flowTargetWC = new FlowTargetWorkingCopy(workspaceStreamSearchContext.SearchCriteria.Repository.ConnectionInfo.RepositoryURI, basicWorkspaceDetails.ItemId);
					flowTargetWC.Name = basicWorkspaceDetails.Name;
					flowTargetWC.IsStream = basicWorkspaceDetails.Stream;
					ListBox_FlowTargetDetailItem foundItem = WorkspaceEditorUtil.FindFlowTargetById(editorData.FlowTargetListSource, flowTargetWC.ItemId);
					// A target already listed by id only has its displayed name updated, without
					// marking the page dirty. A new target is added to the list and to the data,
					// is given any roles no other target holds, and marks the page dirty.
					if (foundItem != null) {// then this is a rename
						foundItem.Name = basicWorkspaceDetails.Name;
					} else {
						ListBox_FlowTargetDetailItem item = new ListBox_FlowTargetDetailItem(flowTargetWC);
						editorData.FlowTargetListSource.Add(item);
						editorData.AddFlowTarget(flowTargetWC);
						editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
						setDefaultAndCurrentIncomingAndOutgoing(flowTargetWC, item);
						refreshFlowTargetButtons();
						controller.RaisePageDirty(sender, e);
					}
				}
			}
            Sort(_ListBox_FlowTargets);
		}

        /// <summary>
        /// A new target takes each role (current incoming, current outgoing, default incoming,
        /// default outgoing) that no existing or scope-changed target holds. The four checks ignore
        /// the new target's own direction flags. Example: existing targets hold current and default
        /// incoming but no outgoing role, so this calls UpdateCurrentFlow(false, true) and
        /// UpdateDefaultFlow(false, true).
        /// </summary>
        private void setDefaultAndCurrentIncomingAndOutgoing(FlowTargetWorkingCopy flowTargetWC, ListBox_FlowTargetDetailItem item) {
            bool currentIncoming = false;
            bool currentOutgoing = false;
            bool defaultIncoming = false;
            bool defaultOutgoing = false;
            List<FlowTargetWorkingCopy> existingflowTargets = editorData.ExistingFlowTargets;
            List<FlowTargetWorkingCopy> changedflowTargets = editorData.FlowTargetChanges.FlowTargetScopeChanges;

            currentIncoming = existingflowTargets.Any(listItem => listItem.CurrentIncomingFlow) || changedflowTargets.Any(listItem => listItem.CurrentIncomingFlow);
            currentOutgoing = existingflowTargets.Any(listItem => listItem.CurrentOutgoingFlow) || changedflowTargets.Any(listItem => listItem.CurrentOutgoingFlow);
            defaultIncoming = existingflowTargets.Any(listItem => listItem.DefaultIncomingFlow) || changedflowTargets.Any(listItem => listItem.DefaultIncomingFlow);
            defaultOutgoing = existingflowTargets.Any(listItem => listItem.DefaultOutgoingFlow) || changedflowTargets.Any(listItem => listItem.DefaultOutgoingFlow);

            if (!currentIncoming) {
                editorData.FlowTargetChanges.NewCurrentIncomingFlowTarget = flowTargetWC;
            }
            if (!currentOutgoing) {
                editorData.FlowTargetChanges.NewCurrentOutgoingFlowTarget = flowTargetWC;
            }
            if (!defaultIncoming) {
                editorData.FlowTargetChanges.NewDefaultIncomingFlowTarget = flowTargetWC;
            }
            if (!defaultOutgoing) {
                editorData.FlowTargetChanges.NewDefaultOutgoingFlowTarget = flowTargetWC;
            }

            item.UpdateCurrentFlow(!currentIncoming, !currentOutgoing);
            item.UpdateDefaultFlow(!defaultIncoming, !defaultOutgoing);
        }

		private void OnClickRemoveFlowTargetButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// Handles are collected first and the rows removed afterwards, because removing rows
			// while walking SelectedItems would change that collection.
			List<FlowTargetWorkingCopy> flowTargetsToBeDeleted = new List<FlowTargetWorkingCopy>();
			for (int i = 0; i < _ListBox_FlowTargets.SelectedItems.Count; i++) {
				object item = _ListBox_FlowTargets.SelectedItems[i];
				if (item is ListBox_FlowTargetDetailItem) {
					ListBox_FlowTargetDetailItem ftd = item as ListBox_FlowTargetDetailItem;
					flowTargetsToBeDeleted.Add(ftd.Handle);
				}

			}
			foreach (FlowTargetWorkingCopy flowToBeDeleted in flowTargetsToBeDeleted) {
				WorkspaceEditorUtil.RemoveFlowTargetById(editorData.FlowTargetListSource, flowToBeDeleted.ItemId);
			}
			editorData.RemoveFlowTargetsFromEditorDataContext(flowTargetsToBeDeleted);
			editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
			refreshFlowTargetButtons();
			controller.RaisePageDirty(sender, e);
		}

		private void OnClickEditFlowTargetButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ListBox_FlowTargetDetailItem ftd = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
			if (ftd != null) {
				FlowTargetWorkingCopy flowTXWC = ftd.Handle;
				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(flowTXWC.RepositoryUri);
				EditFlowTargetDialog dialog = new EditFlowTargetDialog(this.Parent, repository, flowTXWC);
				if (WPFUtil.ShowModalDialog(dialog) == true) {
					// orgFTWC and flowTXWC are the same Handle object, so the scope list recorded
					// in FlowTargetScopeChanges already holds the new component ids.
					FlowTargetWorkingCopy orgFTWC = ftd.Handle;
					flowTXWC.ScopedComponentItemIds.Clear();
					flowTXWC.ScopedComponentItemIds.AddRange(dialog.SelectedComponents);
					// update changes
					editorData.FlowTargetChanges.FlowTargetScopeChanges.Add(orgFTWC);
					editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
					// Update editor data also to reflect the scope changed
					editorData.UpdateFlowTargetDetailsForTarget(flowTXWC);
					controller.RaisePageDirty(sender, e);
				}
			}
		}

		private void OnClickSetDefaultFlowTargetButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			// We set one or both are default, one item at a time
			ListBox_FlowTargetDetailItem ftdItem = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
			if (ftdItem == null) { return; }

			bool incomingFlowChanged = false;
			bool outgoingFlowChanged = false;
			bool incomingFlowDescription = false;
			bool outgoingFlowDescription = false;

			// A target that flows both ways lets the user choose the default directions in a
			// dialog, preset to its current defaults. A one-way target simply takes its only
			// direction if it does not hold it yet. Example: the target holds default incoming
			// only and the dialog returns false, true, so both directions count as changed.
			if (ftdItem.Handle.IncomingFlow && ftdItem.Handle.OutgoingFlow) {
				// If both are available as options, show a dialog box and let them choose which ones
				SelectFlowDirectionDialog dialog = new SelectFlowDirectionDialog(this.Parent, 
					ScmUILibrary_VSResources.SelectFlowDirectionDialog_DefaultFlowTitle, 
					ScmUILibrary_VSResources.SelectFlowDirectionDialog_DefaultFlowDescription, 
					ftdItem.Handle.DefaultIncomingFlow,
					ftdItem.Handle.DefaultOutgoingFlow);
				if (WPFUtil.ShowModalDialog(dialog) == false) { return; }
				incomingFlowChanged = !(ftdItem.Handle.DefaultIncomingFlow == dialog.getIncoming());
				outgoingFlowChanged = !(ftdItem.Handle.DefaultOutgoingFlow == dialog.getOutgoing());
				incomingFlowDescription = dialog.getIncoming();
				outgoingFlowDescription = dialog.getOutgoing();
			} else { // simple case, only one option, so assume that is chosen
				if (ftdItem.Handle.IncomingFlow && !ftdItem.Handle.DefaultIncomingFlow) {
					incomingFlowChanged = true;
					incomingFlowDescription = true;
					outgoingFlowDescription = ftdItem.Handle.DefaultOutgoingFlow; // doesn't change
				}
				if (ftdItem.Handle.OutgoingFlow && !ftdItem.Handle.DefaultOutgoingFlow) {
					outgoingFlowChanged = true;
					outgoingFlowDescription = true;
					incomingFlowDescription = ftdItem.Handle.DefaultIncomingFlow;  // doesn't change
				}
			}
			// Returns when no direction changed, either after the dialog or because a one-way
			// target already held its only default.
			if (!incomingFlowChanged && !outgoingFlowChanged) { return; } // nothing was selected and chosen in the dialog

			// Every other target gives up each default direction the selected target now holds.
			// Directions the selected target does not take are left alone on the others.
			foreach (ListBox_FlowTargetDetailItem flowDetailItem in editorData.FlowTargetListSource) {
				if (flowDetailItem.Handle.ItemId != ftdItem.Handle.ItemId) {
					// other targets give up a default flow that the selected target takes over
					bool defaultIncoming = (incomingFlowDescription && flowDetailItem.Handle.DefaultIncomingFlow) ? false : flowDetailItem.Handle.DefaultIncomingFlow;
					bool defaultOutgoing = (outgoingFlowDescription && flowDetailItem.Handle.DefaultOutgoingFlow) ? false : flowDetailItem.Handle.DefaultOutgoingFlow;
					flowDetailItem.UpdateDefaultFlow(defaultIncoming, defaultOutgoing);
				}
			}

			// always change selected flow in this case
			ftdItem.UpdateDefaultFlow(incomingFlowDescription, outgoingFlowDescription);

			// A direction the target takes records its Handle. A direction it gives up records a
			// working copy built from this editor's own repository URI and workspace id.
			if (incomingFlowChanged) {
				editorData.FlowTargetChanges.NewDefaultIncomingFlowTarget = incomingFlowDescription ? ftdItem.Handle : new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
				editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
			}
			if (outgoingFlowChanged) {
				editorData.FlowTargetChanges.NewDefaultOutgoingFlowTarget = outgoingFlowDescription ? ftdItem.Handle : new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
				editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
			}
			refreshFlowTargetButtons();
			controller.RaisePageDirty(sender, e);
		}

		private void OnClickSetCurrentFlowTargetButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ListBox_FlowTargetDetailItem ftdItem = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
			if (ftdItem == null) { return; }
			bool incomingFlowChanged = false;
			bool outgoingFlowChanged = false;
			bool incomingFlowDescription = false;
			bool outgoingFlowDescription = false;
			// Mirrors the default flow handler line for line, applied to the current incoming and
			// outgoing roles.
			if (ftdItem.Handle.IncomingFlow && ftdItem.Handle.OutgoingFlow) {
				SelectFlowDirectionDialog dialog = new SelectFlowDirectionDialog(this.Parent, 
					ScmUILibrary_VSResources.SelectFlowDirectionDialog_CurrentFlowTitle, 
					ScmUILibrary_VSResources.SelectFlowDirectionDialog_CurrentFlowDescription, 
					ftdItem.Handle.CurrentIncomingFlow,
					ftdItem.Handle.CurrentOutgoingFlow);
				if (WPFUtil.ShowModalDialog(dialog) == false) { return; }
				incomingFlowChanged = !(ftdItem.Handle.CurrentIncomingFlow == dialog.getIncoming());
				outgoingFlowChanged = !(ftdItem.Handle.CurrentOutgoingFlow == dialog.getOutgoing());
				incomingFlowDescription = dialog.getIncoming();
				outgoingFlowDescription = dialog.getOutgoing();
			} else { // simple case, only one option, so assume that is chosen
				if (ftdItem.Handle.IncomingFlow && !ftdItem.Handle.CurrentIncomingFlow) {
					incomingFlowChanged = true;
					incomingFlowDescription = true;
					outgoingFlowDescription = ftdItem.Handle.CurrentOutgoingFlow; // doesn't change
				}
				if (ftdItem.Handle.OutgoingFlow && !ftdItem.Handle.CurrentOutgoingFlow) {
					outgoingFlowChanged = true;
					outgoingFlowDescription = true;
					incomingFlowDescription = ftdItem.Handle.CurrentIncomingFlow;  // doesn't change
				}
			}
			// Returns when the dialog kept both current roles as they were, or when a one-way
			// target already held its only current role.
			if (!incomingFlowChanged && !outgoingFlowChanged) { return; } // nothing was selected and chosen in the dialog

			// Every other target gives up each current direction the selected target now holds.
			// Directions it does not take are left alone on the others.
			foreach (ListBox_FlowTargetDetailItem flowDetailItem in editorData.FlowTargetListSource) {
				if (flowDetailItem.Handle.ItemId != ftdItem.Handle.ItemId) {
					// other targets give up a current flow that the selected target takes over
					bool currentIncoming = (incomingFlowDescription && flowDetailItem.Handle.CurrentIncomingFlow) ? false : flowDetailItem.Handle.CurrentIncomingFlow;
					bool currentOutgoing = (outgoingFlowDescription && flowDetailItem.Handle.CurrentOutgoingFlow) ? false : flowDetailItem.Handle.CurrentOutgoingFlow;
					flowDetailItem.UpdateCurrentFlow(currentIncoming, currentOutgoing);
				}
			}
			
			// always change selected flow in this case
			ftdItem.UpdateCurrentFlow(incomingFlowDescription, outgoingFlowDescription);

			// As with defaults, a direction the target gives up records a working copy of the
			// editor's own workspace, built from its repository URI and item id.
			if (incomingFlowChanged) {
				editorData.FlowTargetChanges.NewCurrentIncomingFlowTarget = incomingFlowDescription ? ftdItem.Handle : new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
				editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
			}
			if (outgoingFlowChanged) {
				editorData.FlowTargetChanges.NewCurrentOutgoingFlowTarget = outgoingFlowDescription ? ftdItem.Handle : new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
				editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
			}
			refreshFlowTargetButtons();
			controller.RaisePageDirty(sender, e);
		}

		private void OnClickSetFlowDirectionButton(Object sender, RoutedEventArgs e) {
			if (DisplayMessageIfNotLoggedIn()) {
				return;
			}
			ListBox_FlowTargetDetailItem ftdItem = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
			if (ftdItem == null) { return; }
			SelectFlowDirectionDialog dialog = new SelectFlowDirectionDialog(this.Parent, 
				ScmUILibrary_VSResources.SelectFlowDirectionDialog_ChangeFlowTitle, 
				ScmUILibrary_VSResources.SelectFlowDirectionDialog_ChangeFlowDescription, ftdItem.Handle.IncomingFlow,
				ftdItem.Handle.OutgoingFlow);
			if (WPFUtil.ShowModalDialog(dialog) == false) { return; }
			// Both change flags are computed before UpdateFlowDirection replaces the directions on
			// the Handle.
			bool incomingChanged = !(ftdItem.Handle.IncomingFlow == dialog.getIncoming());
			bool outgoingChanged = !(ftdItem.Handle.OutgoingFlow == dialog.getOutgoing());
			ftdItem.UpdateFlowDirection(dialog.getIncoming(), dialog.getOutgoing());
			if (incomingChanged) {
				editorData.FlowTargetChanges.FlowTargetDirectionChanges.Add(ftdItem.Handle);
				editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
				// Dropping incoming flow also drops the target's current and default incoming
				// roles, while its outgoing roles keep their state.
				if (!(dialog.getIncoming())) {
					if (ftdItem.Handle.CurrentIncomingFlow) {
						ftdItem.UpdateCurrentFlow(false, ftdItem.Handle.CurrentOutgoingFlow);
					}
					if (ftdItem.Handle.DefaultIncomingFlow) {
						ftdItem.UpdateDefaultFlow(false, ftdItem.Handle.DefaultOutgoingFlow);
					}
				}
			}
			// The Handle goes into FlowTargetDirectionChanges once, even when both directions
			// changed.
			if (!incomingChanged) {
				if (outgoingChanged) {
					editorData.FlowTargetChanges.FlowTargetDirectionChanges.Add(ftdItem.Handle);
					editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
				}
			}
			// Dropping outgoing flow likewise removes the outgoing current and default roles,
			// while the incoming ones keep their state.
			if (outgoingChanged && !(dialog.getOutgoing())) {
				if (ftdItem.Handle.CurrentOutgoingFlow) {
					ftdItem.UpdateCurrentFlow(ftdItem.Handle.CurrentIncomingFlow, false);
				}
				if (ftdItem.Handle.DefaultOutgoingFlow) {
					ftdItem.UpdateDefaultFlow(ftdItem.Handle.DefaultIncomingFlow, false);
				}
			}
			refreshFlowTargetButtons();
			controller.RaisePageDirty(sender, e);
		}




		private void FillInFlowTargetData() {
			_ListBox_FlowTargets.ItemsSource = editorData.FlowTargetListSource;
		}
		#endregion FlowTargets



		// Set up subscriptions
		private void SetupSubscriptions() {
			// We need to do this just once 
			editorData.ComponentListSource.CollectionChanged += new NotifyCollectionChangedEventHandler(ComponentListSource_CollectionChanged);
			// ScmEventMediator.DefaultInstance is shared, and each += stores a delegate bound to
			// this tab. The tab therefore stays reachable and keeps reacting to events until
			// RemoveSubscriptions runs through InitializeData or Cleanup.
			editorData.FlowTargetListSource.CollectionChanged += new NotifyCollectionChangedEventHandler(FlowTargetListSource_CollectionChanged);
			controller.ComponentAddedInEditor += new EventHandler<ComponentOperationEventArgs>(Components_Added);
			// listen for changes that affect this editor
			// The event that's fired from the MergeBaselineWizard
			ScmEventMediator.DefaultInstance.BaselinedComponentAddedInEditor += new EventHandler<AddBaselinedComponentInEditorEventArgs>(BaselinedComponentAddedInEditor);

			ScmEventMediator.DefaultInstance.SnapshotAddedInEditor += new EventHandler<AddSnapshotInEditorEventArgs>(SnapshotAddedInEditor);
			// The event that's fired from the workspace->edit->manage components->add from open workspace...
			ScmEventMediator.DefaultInstance.WorkspaceComponentsAddedInEditor += new EventHandler<AddWorkspaceComponentsInEditorEventArgs>(WorkspaceComponentsAddedInEditor);

			// Delete, create and rename all use the ComponentOperationEventArgs overload of
			// RefreshComponents. Access and owner changes pick their own overloads from the
			// delegate type.
			ScmEventMediator.DefaultInstance.ComponentDeleted += new EventHandler<ComponentOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentAccessChanged += new EventHandler<ChangeComponentAccessOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentOwnerChanged += new EventHandler<ChangeComponentOwnerOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentCreated += new EventHandler<ComponentOperationEventArgs>(RefreshComponents); // for create from seed component
			ScmEventMediator.DefaultInstance.ComponentRenamed += new EventHandler<ComponentOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.WorkspaceRefreshed += new EventHandler<WorkspaceOperationEventArgs>(WorkspaceRefreshed);
			ScmEventMediator.DefaultInstance.StreamRefreshed += new EventHandler<StreamOperationEventArgs>(StreamRefreshed);
			ScmEventMediator.DefaultInstance.WorkspaceRenamed += new EventHandler<WorkspaceOperationEventArgs>(WorkspaceRenamed);
			ScmEventMediator.DefaultInstance.StreamRenamed += new EventHandler<StreamOperationEventArgs>(StreamRenamed);
			ScmEventMediator.DefaultInstance.FlowTargetsAdded += new EventHandler<FlowTargetAddedEventArgs>(FlowTargetsAdded);
		}


		/// <summary>
		/// Each -= builds a new delegate, which removes the earlier one because delegates compare
		/// equal by target and method. Removing a handler that was never added does nothing, and
		/// the null checks allow this to run before any data exists.
		/// </summary>
		private void RemoveSubscriptions() {
			if (editorData != null) {
				editorData.ComponentListSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(ComponentListSource_CollectionChanged);
				editorData.FlowTargetListSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(FlowTargetListSource_CollectionChanged);
			}
			if (controller != null) {
				controller.ComponentAddedInEditor -= new EventHandler<ComponentOperationEventArgs>(Components_Added);
			}
			// listen for changes that affect this editor
			// The event that's fired from the MergeBaselineWizard
			ScmEventMediator.DefaultInstance.BaselinedComponentAddedInEditor -= new EventHandler<AddBaselinedComponentInEditorEventArgs>(BaselinedComponentAddedInEditor);

			ScmEventMediator.DefaultInstance.SnapshotAddedInEditor -= new EventHandler<AddSnapshotInEditorEventArgs>(SnapshotAddedInEditor);
			// The event that's fired from the workspace->edit->manage components->add from open workspace...
			ScmEventMediator.DefaultInstance.WorkspaceComponentsAddedInEditor -= new EventHandler<AddWorkspaceComponentsInEditorEventArgs>(WorkspaceComponentsAddedInEditor);

			ScmEventMediator.DefaultInstance.ComponentDeleted -= new EventHandler<ComponentOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentAccessChanged -= new EventHandler<ChangeComponentAccessOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentOwnerChanged -= new EventHandler<ChangeComponentOwnerOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.ComponentCreated -= new EventHandler<ComponentOperationEventArgs>(RefreshComponents); // for create from seed component
			ScmEventMediator.DefaultInstance.ComponentRenamed -= new EventHandler<ComponentOperationEventArgs>(RefreshComponents);
			ScmEventMediator.DefaultInstance.WorkspaceRefreshed -= new EventHandler<WorkspaceOperationEventArgs>(WorkspaceRefreshed);
			ScmEventMediator.DefaultInstance.StreamRefreshed -= new EventHandler<StreamOperationEventArgs>(StreamRefreshed);
			ScmEventMediator.DefaultInstance.WorkspaceRenamed -= new EventHandler<WorkspaceOperationEventArgs>(WorkspaceRenamed);
			ScmEventMediator.DefaultInstance.StreamRenamed -= new EventHandler<StreamOperationEventArgs>(StreamRenamed);
			ScmEventMediator.DefaultInstance.FlowTargetsAdded -= new EventHandler<FlowTargetAddedEventArgs>(FlowTargetsAdded);
		}

		/// <summary>
		/// Matches by ItemId rather than by reference, so two working copies of one component count
		/// as the same.
		/// </summary>
		private static bool Contains(List<ComponentWorkingCopy> list, ComponentWorkingCopy itemToMatch) {
			foreach(ComponentWorkingCopy item in list){
				if(item.ItemId.Equals(itemToMatch.ItemId)){
					return true;
				}
			};
			return false;
		}


		/// <summary>
		/// This must be called when the tab goes away. Otherwise the shared mediator keeps invoking
		/// this tab's handlers.
		/// </summary>
		internal void Cleanup() {
			RemoveSubscriptions();
		}
	}
}
