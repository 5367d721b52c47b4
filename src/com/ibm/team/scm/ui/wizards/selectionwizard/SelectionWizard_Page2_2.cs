using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
	public partial class SelectionWizard_Page2_2 : RTCPage
	{
		private SelectionWizardData data;
		private SelectionWizardGoNextValidator Validator;

		public SelectionWizard_Page2_2(SelectionWizardController controller) : this(controller, new SelectionWizardGoNextValidator())
		{
		}

		/// <summary>
		/// The validator is passed in so callers can supply their own; the other constructor uses
		/// the default one.
		/// </summary>
		public SelectionWizard_Page2_2(SelectionWizardController controller, SelectionWizardGoNextValidator validator) : base()
		{
			this.Controller = controller;
			this.data = Controller.WizardData as SelectionWizardData;
			this.InitializeComponent();
			
			if (data.ReplaceComponent) {
				TopStackPanel.PanelSummary = SCMUILibraryResources.SELECT_A_WORKSPACE_OR_STREAM_SUMMARY;
				// This title can be overwritten just below when a title is set.
				WindowTitle = data.title;
			}

			this.Validator = validator;
			// The validator needs this page before Finish calls Validate.
			this.Validator.SetWizadPageToValidate(this);
			
			if (data != null && !string.IsNullOrEmpty(data.title)) {
				WindowTitle = data.title;
			}

			DataContext = this.data;
			
			ButtonPanel.SetNavigationHandler(this);

			// we have to wait till here because there is a cycle in the constructors: we need
			// to create the pages in order to set up the controller, and we need the controller
			// to set up the pages...
			if (data.WorkspaceStreamPickerData != null) {
				// The current workspace is added to the exclusion list so it cannot be picked as
				// its own source or target.
				if (data.WorkspaceStreamPickerData.TobeExcludedItemIds == null) {
					data.WorkspaceStreamPickerData.TobeExcludedItemIds = new List<string>();
				}
				if (data.Workspace != null) {
					data.WorkspaceStreamPickerData.TobeExcludedItemIds.Add(data.Workspace.ItemId);
				}
			}
			Picker.InitPicker(data.WorkspaceStreamPickerData);
			
			Picker.WorkspaceStreamDoubleClicked += PerformOpenWorkspaceStream;
			Picker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
			Picker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
		}
		
		/// <summary>
		/// A double click finishes at once when a component is selected or a replace is running,
		/// otherwise moves to the next page; an invalid workspace does nothing unless a baseline
		/// set is being chosen.
		/// </summary>
		private void PerformOpenWorkspaceStream (object sender, System.EventArgs e) {
			// Get the selected item
			data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
			if (data.SelectedWorkspace != null) {

				if (((SelectionWizardController)Controller).IsValidWorkspace() || data.SelectBaselineSetAsSource) {
					if (data.SelectBaselineSetAsSource == false) {
					//Don't go next if we're trying to select a baseline set
						if (data.IsComponentSelected || data.ReplaceComponent) {
							Finish();
							return;
						}
					}
					NavigationService.Navigate(Controller.CreateNextPage(this));
				}
			}
		}
		
		/// <summary>
		/// Enables only one of Finish or Next, matching what a double click on the same item would
		/// do; the choice is checked again on Finish.
		/// </summary>
		private void PerformWorkspaceStreamSelected (object sender, System.EventArgs e) {
			data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
			if (data.SelectedWorkspace != null) {
				// We need to double check the validity when user presses finish next and next anyway
				TopStackPanel.ClearError();

				if (data.SelectBaselineSetAsSource == false) {
				//Don't go next if we're trying to select a baseline set
					if (data.IsComponentSelected || data.ReplaceComponent) {
						ButtonPanel.EnableFinishButton = true;
						return;	
					}
				}
				ButtonPanel.EnableNextButton = true;
			}
		}
		
		/// <summary>
		/// Clearing the selection disables both buttons, so nothing can continue without a
		/// workspace or stream.
		/// </summary>
		private void PerformWorkspaceStreamUnselected (object sender, System.EventArgs e) {
			// We need to double check the validity when user presses finish next and finish anyway
			TopStackPanel.ClearError();
			
			data.SelectedWorkspace = null;
			
			ButtonPanel.EnableNextButton = false;
			ButtonPanel.EnableFinishButton = false;
		}

		/// <summary>
		/// For a replace the validator runs first; a failure shows its message, disables Finish and
		/// stops the operation.
		/// </summary>
		public override void Finish()
		{
			bool finish = true;
			if (data.ReplaceComponent) {
				
				string errmsg;
				if (!Validator.Validate(out errmsg)) {
					TopStackPanel.OnError(errmsg);
					finish = false;
					ButtonPanel.EnableFinishButton = false;
				}
				else {
					TopStackPanel.ClearError();
					ButtonPanel.EnableFinishButton = true;
				}
				
				//Store selected hierarchical value
				data.IsHierarchicalOperation = Picker.IsHierarchicalReplace;
			}
			
			if (finish) {
				OperationRunner<SelectionWizardData, bool> runner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
				runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
			}
		}
	}
}
