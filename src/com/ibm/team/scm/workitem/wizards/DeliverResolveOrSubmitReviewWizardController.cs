/*
 * Runs a wizard that attaches work items to the change sets being delivered or submitted for
 * review. One data object is kept in a field and also published as WizardData, so the controller
 * and every page read and write the same instance. The first page depends on whether the change
 * sets lack a work item: Page1 for picking or creating one, otherwise Page2 directly.
 * CreateNextPage runs after Page1. It may open the new-work-item dialogs, then moves to Page2 if
 * at least one work item is held, and otherwise raises OnReturn with FINISH and returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.wizards.newworkitem;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.dialogs;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.workitem.ui;

namespace com.ibm.team.scm.workitem.wizards
{
	public class DeliverResolveOrSubmitReviewWizardController : WizardController
	{
		/// <summary>
		/// The same instance is assigned to WizardData, which the pages cast back to this type, so
		/// changes made by pages are visible here.
		/// </summary>
		private DeliverResolveOrSubmitReviewWizardData data;
		
		public DeliverResolveOrSubmitReviewWizardController(bool forDeliver, DependencyObject control, string title, string repositoryUrl, string targetWorkspaceItemId, string[] changeSetItemIds, bool changeSetWithNoWorkItem)
			: base(control, title)
		{
			data = new DeliverResolveOrSubmitReviewWizardData(forDeliver, repositoryUrl, targetWorkspaceItemId, changeSetItemIds, changeSetWithNoWorkItem);
			WizardData = data;
		}
		
		/// <summary>
		/// This overload hands the wrappers to the data object, which derives the change set IDs
		/// from them in list order.
		/// </summary>
		public DeliverResolveOrSubmitReviewWizardController(bool forDeliver, DependencyObject control, string title, string repositoryUrl, string targetWorkspaceItemId, List<ChangeSetWrapper> changeSetWrappers, bool changeSetWithNoWorkItem)
			: base(control, title)
		{
			data = new DeliverResolveOrSubmitReviewWizardData(forDeliver, repositoryUrl, targetWorkspaceItemId, changeSetWrappers, changeSetWithNoWorkItem);
			WizardData = data;
		}
		
		public override Page CreateFirstPage()
		{
			// Change sets without a work item must get one first; the trailing true turns on
			// multiple selection in Page1's picker.
			if (data.ChangeSetWithNoWorkItem)
			{
				return new DeliverResolveOrSubmitReviewWizard_Page1(Parent, DialogTitle, this, true);
			}	
			return new DeliverResolveOrSubmitReviewWizard_Page2(Parent, DialogTitle, this);
			
		}
		
		/// <summary>
		/// In create mode WorkItems is replaced with a fresh list, so any selection made earlier on
		/// Page1 is discarded.
		/// </summary>
		public override Page CreateNextPage(Page currentPage)
		{
			if (data.CreateNewWorkItem)
			{
				try
				{
					data.WorkItems = new List<WorkItemSummary>();
					WorkItemSummary newWorkItemSummary = CreateNewWorkItem(data.ProjectArea);
					// Null means either creation dialog was cancelled; the list stays empty and
					// control falls through to finishing the wizard.
					if (newWorkItemSummary != null)
					{
						data.WorkItems.Add(newWorkItemSummary);
					}
				}
				catch (Exception e)
				{
					// On any failure, including the project-area exception thrown by
					// CreateNewWorkItem, the create state is reset and Page1 is shown again so the
					// user can choose anew.
					ExceptionHandler.HandleException(Parent, DialogTitle, WorkItemUIResourceUtil.ERROR_WorkItemCreationFailed, e);
					data.WorkItems = new List<WorkItemSummary>();
					data.ProjectArea = null;
					data.CreateNewWorkItem = false;
					return new DeliverResolveOrSubmitReviewWizard_Page1(Parent, DialogTitle, this, true);					
				}
			}
			if (data.WorkItems.Count > 0)
			{
				// The chosen or created items are recorded in the selector's history before moving
				// on.
				com.ibm.team.workitem.ui.dialogs.workitemselection.WorkItemSelector.AddToHistory(data.WorkItems);
				return new DeliverResolveOrSubmitReviewWizard_Page2(Parent, DialogTitle, this);
			}
			else
			{
				// With no work items, the wizard ends with a FINISH result carrying the data, and
				// null is returned as there is no next page.
				OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
			}
			return null;
		}

        /// <summary>
        /// Works in two modal steps: NewWorkItemWizardMain chooses the project area and type,
        /// starting from the given area, and the lightweight dialog fills in and creates the item.
        /// The area chosen in the first step overwrites data.ProjectArea. Returns null if either
        /// dialog is not accepted or if the provider supplies no window.
        /// </summary>
        private WorkItemSummary CreateNewWorkItem(ProjectAreaWorkingCopy ProjectArea)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryUrl);
            //Using the wizard for creating new work item - as it allows to specify the project area , which should be the same as the owning project area of the code review
            NewWorkItemWizardMain newWIWizardMain = new NewWorkItemWizardMain(Parent, repository, ProjectArea);

            WorkItemType workItemType = null;
            WPFUtil.ShowModalDialog(newWIWizardMain);
            // DialogResult is a nullable bool, so only an explicit true continues; closing the
            // window (null) or cancelling (false) both return null.
            if (newWIWizardMain.DialogResult == true)
            {
                data.ProjectArea = newWIWizardMain.ProjectArea;
                workItemType = newWIWizardMain.Type;
            }
            else
            {
                return null;
            }

            //We have now acquired both project area and work item type - ready for work item creation
            LightweightWorkItemCreationContext creationContext = new LightweightWorkItemCreationContext(data.ProjectArea);
            if (!creationContext.IsProjectAreaSet)
            {
                throw new Exception(WorkItemUIResourceUtil.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL);
            }

            // The chosen type is passed as a DTO holding its identifier and display name, marked
            // not archived.
            creationContext.WorkItemType = new UIItemDTO()
            {
                Id = workItemType.Identifier,
                Label = workItemType.DisplayName,
                IsArchived = false
            };

            ILightWeightWorkitemUIProvider lightWeightWorkItemUIProvider = LightWeightWorkitemHelper.LightWeightWorkitemUIProvider;
            Window lightWeightWorkitemCreationWindow = lightWeightWorkItemUIProvider.GetLightWeightWorkitemCreationDialog(Parent, creationContext);
            if(lightWeightWorkitemCreationWindow != null)
            {
                WPFUtil.ShowModalDialogOverridableByChildren(lightWeightWorkitemCreationWindow);
                if (lightWeightWorkitemCreationWindow.DialogResult == true)
                {
                    // The created summary is read back from the provider only after its dialog was
                    // accepted.
                    return lightWeightWorkItemUIProvider.CreatedWorkItem;
                }
            }

            return null;
        }

	}
}
