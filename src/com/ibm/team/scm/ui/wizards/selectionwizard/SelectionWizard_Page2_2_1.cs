/*
 * Lists the components of the workspace or stream chosen on the previous page so the user can pick
 * some to finish the wizard. The constructor clears the shared component list and starts a
 * blocking fetch under a progress dialog. That fetch reads the workspace's components with their
 * hierarchy, builds the nested tree, flattens it and sorts it by name, then refills the list on
 * the page's dispatcher. The completion callback only acts on cancellation or error, clearing the
 * list and disabling Finish. Selection changes copy the chosen working copies into the wizard
 * data, and Finish passes that data to the controller's before-operation step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
	public partial class SelectionWizard_Page2_2_1 : RTCPage
	{
		private SelectionWizardData data;

		public SelectionWizard_Page2_2_1(SelectionWizardController controller) : base()
		{
			Controller = controller;
			data = (Controller.WizardData as SelectionWizardData);
			this.InitializeComponent();
			ButtonPanel.SetNavigationHandler(this);

			DataContext = this.data;
			// Next stays off because this page ends the wizard through Finish once a component is
			// chosen.
			ButtonPanel.EnableNextButton = false;
			// Cleared before the fetch so components from a previously chosen workspace are never
			// shown while loading.
			data.AllComponentsFromWS.Clear();			
			GetComponentsForSelection();

		}
		
		void GetComponentsForSelection() {
			//Control resources
			ProgressMonitorDialog dialog = new ProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
			OperationRunner<com.ibm.team.repository.common.ITeamRepository, object> runner = new OperationRunner<com.ibm.team.repository.common.ITeamRepository, object>(dialog);
			
			runner.IsBlocking = true;
			
			runner.Run((repository, monitor) => {
				// Progress is split as 10 + 60 (component fetch) + 20 (workspace fetch) + 10 (in
				// finally) = 100, matching the total given here.
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
				monitor.Worked(10);
				try {
					///Get Components
					List<ComponentHierarchyDTO> jsonHierarchy;
					List<WorkspaceComponentDTO> jsonComps = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(
						data.WorkspaceStreamPickerData.SearchCriteria.Repository,
						data.SelectedWorkspace.ItemId, 
						out jsonHierarchy, 
						new SubProgressMonitor(monitor, 60));
				
					///Nest Components
					BasicWorkspaceDetails details = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;
					// Uses the repository URL from the picker's selected workspace details,
					// whereas the component fetch above uses the search criteria repository and
					// data.SelectedWorkspace.
					ITeamRepository jazzRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(details.repositoryUrl);
					WorkspaceDTO wsDTO = ScmClient.DefaultInstance.GetWorkspace(jazzRepo, details.ItemId, new SubProgressMonitor(monitor, 20));
					Workspace ws = null;
					// If the workspace lookup returns null, ws stays null and is still passed to
					// the hierarchy builder.
					if (wsDTO != null) {
						ws = wsDTO.Workspace;
					}
					
					///Load nested tree with info from jazz
					List<IHierarchicalComponentWorkingCopy> rootCompHier = SubcomponentsUtil.CreateComponentHierarchy(
						repository,
						ws,
						jsonComps, 
						jsonHierarchy);
					
					///Flatten the tree
					List<ComponentWorkingCopy> compList = SubcomponentsUtil.ConvertComponentTreeToFlatList(rootCompHier);
					///SORT SORT
					if (compList != null && compList.Count > 1)
						compList.Sort(delegate(ComponentWorkingCopy comp1, ComponentWorkingCopy comp2)
						{
							// Case-insensitive ordinal order, so "alpha" sorts before "Beta" even
							// though uppercase letters come first in plain ordinal comparison.
							return string.Compare(comp1.Name, comp2.Name, StringComparison.OrdinalIgnoreCase);
						});

					///Update the UI
					UpdateComponentSource uiUpdater = () => {data.AllComponentsFromWS.Clear();
						if (compList.Count > 0) {
							ListBox_ComponentDetailItem item;
							foreach (ComponentWorkingCopy comp in compList) {
								item = new ListBox_ComponentDetailItem(comp);
								data.AllComponentsFromWS.Add(item);
							}
						}
					};
					// Invoke runs the update on the page's dispatcher and waits for it, since the
					// bound collection must be changed on the UI thread.
					this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, uiUpdater);
				} finally {
					monitor.Worked(10);
					monitor.Done();
				}
				// The result is unused; the completion callback only checks for cancellation and
				// errors.
				return null;
			}, data.WorkspaceStreamPickerData.SearchCriteria.Repository, GetComponentsComplete);
		}
		
		private delegate void UpdateComponentSource();
		
		/// <summary>
		/// On success nothing is left to do here, because the list was already filled from the
		/// worker lambda.
		/// </summary>
		private void GetComponentsComplete(ITeamRepository repository, object result, bool isCancelled, Exception error) {
			try {
				if (isCancelled || error != null) {
					UpdateComponentSource uiUpdater = () => {data.AllComponentsFromWS.Clear();
						ButtonPanel.EnableFinishButton = false;
					};
					this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, uiUpdater);
					if (error != null) {
						ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, error);
						ButtonPanel.EnableFinishButton = false;
					}
				
				}
			} catch (Exception x) {
				// Failures while reporting an error are only traced as warnings, so the callback
				// never throws back into the runner.
				RTCTrace.Msg(TraceLevel.Warning,"AddComponent_Page2_2_1::GetComponentsComplete: error "+ x);
			}
		}
		
		/// <summary>
		/// SelectedComponents is rebuilt from scratch on every change, so it always mirrors the
		/// list box; Finish is enabled exactly when at least one item is selected.
		/// </summary>
		private void ListBox_Components_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			data.SelectedComponents.Clear();
			for (int i = 0; i < ListBox_Components.SelectedItems.Count; ++i)
			{
				ListBox_ComponentDetailItem item = ListBox_Components.SelectedItems[i] as ListBox_ComponentDetailItem;
				data.SelectedComponents.Add(item.ComponentWorkingCopy);
			}
			
			if (ListBox_Components.SelectedItems.Count == 0)
			{
				ButtonPanel.EnableFinishButton = false;
			}
			else
			{
				ButtonPanel.EnableFinishButton = true;
			}
		}

		public override void Finish()
		{
			OperationRunner<SelectionWizardData, bool> runner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
			runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
		}
	}
}
