/*
 * Shows the baseline hierarchy for the selected baseline and lets the user choose whether a
 * component replace should also replace that hierarchy. On each page load, the checkbox is synced
 * from the wizard data, and the hierarchy is refetched only when the selected baseline differs
 * from the one already shown. Unchecking the box clears the hierarchical flag and steps back one
 * page. Finish saves the choice as a preference for replace operations only, then hands the shared
 * wizard data to the controller's before-operation step without a visible progress dialog.
 */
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
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common.preferences;


namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
	public partial class SelectionWizard_Page2_1_2 : RTCPage
	{
		public SelectionWizard_Page2_1_2(SelectionWizardController controller) : base()
		{
			this.Controller = controller;
			this.data = Controller.WizardData as SelectionWizardData;
			this.InitializeComponent();
			
			if (data != null && !string.IsNullOrEmpty(data.title)) {
				WindowTitle = data.title;
			}
			
			ButtonPanel.SetNavigationHandler(this);

			checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
			//If ReplaceComponent - visible, else collapse
			checkbox_replaceHierarchy.Visibility = data.ReplaceComponent ? Visibility.Visible : Visibility.Collapsed;
			this.Loaded += OnPageLoad;
		}
		private SelectionWizardData data;
		/// <summary>
		/// Handle of the baseline whose hierarchy is on screen, or null when nothing is shown; it
		/// lets OnPageLoad skip a refetch when the user returns without changing the baseline.
		/// </summary>
		private BaselineDTO showingHierarchyForBaseline = null;
		/// <summary>
		/// Runs each time Loaded fires, so returning to this page re-syncs it with any baseline or
		/// flag changed on other pages.
		/// </summary>
		private void OnPageLoad(object sender, RoutedEventArgs e)
		{
			checkbox_replaceHierarchy.IsChecked = data.IsHierarchicalOperation;
			
			// A selected baseline that matches the cached handle is left as is; a null selection
			// clears the view and the cache.
			if (data.SelectedBaseline != null && NotShowingHierarchyForSelectedBaseline())
			{
				baselineHierarchyUserControl.FetchBaselineHierarchy(data.RepositoryForSelectedComponent.ConnectionInfo.RepositoryURI, data.SelectedBaseline.Handle.ItemId);
				showingHierarchyForBaseline = data.SelectedBaseline.Handle;
			}
			else if (data.SelectedBaseline == null) {
				
				baselineHierarchyUserControl.ClearResultSection();
				showingHierarchyForBaseline = null;
			}
		}
		
		private void OnPreferenceChanged(object sender, RoutedEventArgs e) {
			// A null (indeterminate) IsChecked becomes false through GetValueOrDefault, so the
			// hierarchical flag is only set for an explicit check.
			bool IsChecked = (checkbox_replaceHierarchy.IsChecked.GetValueOrDefault() && checkbox_replaceHierarchy.IsChecked.HasValue);	//Easier this way
			data.IsHierarchicalOperation = IsChecked;
			//Go back one page
			if (!IsChecked) {
				GoBack();
			}
		}
		
		private bool NotShowingHierarchyForSelectedBaseline() {
			if (showingHierarchyForBaseline == null) {
				return true;
			}
			// Compares item ids rather than handle references, so a new handle object for the same
			// baseline does not trigger a refetch.
			return (!data.SelectedBaseline.Handle.ItemId.Equals(showingHierarchyForBaseline.ItemId));
		}
	
		public override void Finish()
		{
			// The hierarchy preference is only written when replacing; for other operations the
			// stored preference keeps its current value.
			if (data.ReplaceComponent) {
				ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.IsHierarchicalOperation;
			}

			OperationRunner<SelectionWizardData, bool> runner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
			runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
		}
	}
}
