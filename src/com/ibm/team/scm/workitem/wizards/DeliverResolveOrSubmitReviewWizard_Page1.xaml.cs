/*
 * Page where the user either picks existing work items or chooses to create a new one. When
 * loaded, it looks up the project area owning the target workspace in a blocking operation. It
 * then gives that area to the selection control, or, failing that, restricts the control to the
 * repository. Events from the selection control update data.WorkItems, data.ProjectArea and
 * whether Next is enabled. The radio buttons toggle data.CreateNewWorkItem and the picker, and the
 * controller's CreateNextPage acts on these values.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.workitem.ui.dialogs.workitemselection;

using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using System.Diagnostics;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.wizards
{
	public partial class DeliverResolveOrSubmitReviewWizard_Page1 : RTCPage
	{
	    readonly DependencyObject parentControl;
		private DeliverResolveOrSubmitReviewWizardData data;
                
		/// <summary>
		/// Read live from the selection control, so it reflects the latest area set there rather
		/// than a cached value.
		/// </summary>
		ProjectAreaWorkingCopy projectArea
		{
			get 
			{ 
				return workItemSelectionUserControl.ProjectArea;
			}
		}
		
		/// <summary>
		/// The controller passes true for multiSelection in both places it builds this page.
		/// </summary>
		public DeliverResolveOrSubmitReviewWizard_Page1(DependencyObject parent, string title, WizardController wizardController, bool multiSelection)
			: base(title, wizardController)
		{
			this.InitializeComponent();
            parentControl = parent;
			// The cast yields the shared data instance the controller published; any other
			// WizardData type would give null here.
			data = Controller.WizardData as DeliverResolveOrSubmitReviewWizardData;

            workItemSelectionUserControl.parentObject = parent;
			workItemSelectionUserControl.multipleSelection = multiSelection;
			
			this.SetResourceStrings();
			
			this.ButtonPanel.SetNavigationHandler(this);
			
			// WPF can raise Loaded more than once, and each time the project-area lookup and the
			// data.ProjectArea assignment run again.
			this.Loaded += new RoutedEventHandler(OnLoaded);
				
			workItemSelectionUserControl.OnSearchCompleted += new EventHandler<EventArgs>(this.SelectionControl_OnSearchCompleted);
			workItemSelectionUserControl.OnWorkItemsSelected += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemsSelected);
			workItemSelectionUserControl.OnWorkItemsDeselected += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemsDeselected);
			workItemSelectionUserControl.OnWorkItemDoubleClicked += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemDoubleClicked);
			workItemSelectionUserControl.OnChangeProjectArea += new EventHandler<EventArgs>(this.SelectionControl_OnChangeProjectArea); 
            }
						
		private void SetResourceStrings()
		{
			this.TopStackPanel.PanelName = WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_PannelName;
			this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_PannelSummary;
			this.RadioButton_CreateNew.Content = " " + WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_RadioButton_CreateNew;
			this.RadioButton_SelectExisting.Content = " " + WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_RadioButton_SelectExisting;
		}
		
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			IProgressViewer progressViewer = new ProgressMonitorDialog(this, Title);
			OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            // The code after Run reads projArea, which the delegate assigns, so it relies on the
            // run blocking until the lookup finishes.
            runner.IsBlocking = true;
            ProjectAreaWorkingCopy projArea = null;
			runner.Run(delegate(object input, IProgressMonitor monitor)
			    {
			        projArea = ScmWorkItemUtil.GetOwnerProjectArea(data.RepositoryUrl, data.TargetWorkspaceItemId,
			                                                       monitor);
			        return null;
			    }, null,
				delegate(object input, object output, bool isCancelled, Exception error)
				{
					// On cancel or error projArea stays null, so the code below falls back to
					// restricting the control to the repository.
					if (isCancelled)
					{
						return;
					}

					if (error != null)
					{
						// The error is only traced; the user sees the not-connected message below
						// if no area results.
						RTCTrace.Msg(TraceLevel.Error, "Could not retrieve project area details.");
					}				
				});

			if(projArea != null)
			{
				workItemSelectionUserControl.SetProjectArea(projArea);
			}
			else
			{
				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryUrl);
				workItemSelectionUserControl.RestrictToRepository(repository);
			}

            // Checks the control's area rather than projArea, since the repository restriction may
            // or may not leave an area set; when none is set, data.ProjectArea is left unchanged.
            if (projectArea == null)
		    {
                MessageDialog.Info(this, Title, WorkItemUIResourceUtil.SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA);
		        return;
		    }

            data.ProjectArea = projectArea;
		}
		
		private void SelectionControl_OnSearchCompleted(object sender, EventArgs e)
		{
			foundDescription.Text = workItemSelectionUserControl.GetSearchResultDescription();							
			List<WorkItemSummary> workItems = workItemSelectionUserControl.GetWorkItems();
			// Next is enabled when the search found any items or create mode is on, even before
			// anything is selected.
			ButtonPanel.EnableNextButton = (((workItems != null) && (workItems.Count > 0)) || data.CreateNewWorkItem);
		}

		private void SelectionControl_OnWorkItemsSelected(object sender, EventArgs e)
		{
			data.WorkItems = workItemSelectionUserControl.GetWorkItems();
			// Each selection replaces data.WorkItems with the control's current list, and Next
			// stays off when that list is null or empty.
			ButtonPanel.EnableNextButton = ((data.WorkItems != null) && (data.WorkItems.Count > 0));
		}
		
		private void SelectionControl_OnWorkItemsDeselected(object sender, EventArgs e)
		{
			ButtonPanel.EnableNextButton = false;
		}
		
		private void SelectionControl_OnWorkItemDoubleClicked(object sender, EventArgs e)
		{
			data.WorkItems = workItemSelectionUserControl.GetWorkItems();
			// Double-click copies the selection and advances at once, without waiting for the Next
			// button.
			this.GoNext();
		}
		
		
		private void SelectionControl_OnChangeProjectArea(object sender, EventArgs e)
		{
			data.ProjectArea = workItemSelectionUserControl.ProjectArea;
		}
		
		/// <summary>
		/// In create mode, Next depends only on the control reporting a connected project area, and
		/// the picker is disabled. In select mode, the picker is re-enabled and Next stays off
		/// until a selection event turns it on.
		/// </summary>
		private void OptionSelected(object sender, RoutedEventArgs e)
		{
			if (RadioButton_CreateNew.IsChecked == true)
			{
				data.CreateNewWorkItem = true;
				if(workItemSelectionUserControl.CheckConnectedProjectArea())
				{
					ButtonPanel.EnableNextButton = true;
				}											
                else
                {	
                    ButtonPanel.EnableNextButton = false;
                }
                workItemSelectionUserControl.EnableWorkItemPicker(false);
			}
			else if (RadioButton_SelectExisting.IsChecked == true)
			{
				workItemSelectionUserControl.EnableWorkItemPicker(true);
				// data.WorkItems is not cleared here, so a selection made before switching modes
				// stays in the data.
				data.CreateNewWorkItem = false;
				ButtonPanel.EnableNextButton =  false;
			}
		}
	}
}
