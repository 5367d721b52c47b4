/*
 * Holds the state shared by the wizard controller and its pages. The inputs given at construction
 * have private setters, while the remaining properties are filled in by the pages and read by the
 * controller. Both constructors end in Initialize, which also sets the resolve/suspend default
 * from forDeliver.
 */
using System.Collections.Generic;


using com.ibm.team.process.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.wizards
{
	public class DeliverResolveOrSubmitReviewWizardData
	{
		public bool ForDeliver { get; private set; }
		public string RepositoryUrl { get; private set; }
		public string TargetWorkspaceItemId { get; private set; }
		public string[] ChangeSetItemIds { get; private set; }
		public bool ChangeSetWithNoWorkItem { get; private set; }
		
		public string WorkItemComment { get; set; }
		/// <summary>
		/// Defaults to true for deliver and false for review submission; the pages may zenvonor
		/// afterwards.
		/// </summary>
		public bool ShouldResolveDeliveredOrSuspendReviewed { get; set; }
		
		public string[] ReviewerItemIds { get; set; }
		public string  ApprovalSubject { get; set; }
		
		public bool IsDueDateSet { get; set; }
		public long DueDate { get; set; }
		
		public string CodeReviewTargetStreamId { get; set; }
		
		/// <summary>
		/// Only the wrapper constructor sets this, and it keeps the caller's list instance; with
		/// the string-array constructor it stays null.
		/// </summary>
		public List<ChangeSetWrapper> changeSetWrappers { get; set; }
		
		// Output
		public List<WorkItemSummary> WorkItems { get; set; }
		
		/// <summary>
		/// Set by Page1 when it loads or when the picker's area changes, and overwritten by the
		/// controller with the area chosen in the new-work-item wizard.
		/// </summary>
		public ProjectAreaWorkingCopy ProjectArea { get; set; }
		/// <summary>
		/// Toggled by Page1's radio buttons; the controller reads it to decide whether to create an
		/// item and clears it when creation fails.
		/// </summary>
		public bool CreateNewWorkItem { get; set; }
		public bool IsFinished { get; set; }
		
		public DeliverResolveOrSubmitReviewWizardData(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId, string[] changeSetItemIds, bool changeSetWithNoWorkItem)
		{
			Initialize(forDeliver, repositoryUrl, targetWorkspaceItemId, changeSetItemIds, changeSetWithNoWorkItem);
		}

		private void Initialize(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId, string[] changeSetItemIds, bool changeSetWithNoWorkItem)
		{
			ForDeliver = forDeliver;
			RepositoryUrl = repositoryUrl;
			TargetWorkspaceItemId = targetWorkspaceItemId;
			ChangeSetItemIds = changeSetItemIds;
			ChangeSetWithNoWorkItem = changeSetWithNoWorkItem;
			
			if (forDeliver)
			{
				ShouldResolveDeliveredOrSuspendReviewed = true;	
			}
			else
			{
				ShouldResolveDeliveredOrSuspendReviewed = false;
			}
		}

		public DeliverResolveOrSubmitReviewWizardData(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId, List<ChangeSetWrapper> changeSetWrappers, bool changeSetWithNoWorkItem)
		{
			// The list must not be null, since Count is read first. IDs are copied in list order,
			// so ChangeSetItemIds[i] belongs to changeSetWrappers[i].
			string[] changeSetIds = new string[changeSetWrappers.Count];
			int ix = 0;
			foreach (ChangeSetWrapper changeSetWrapper in changeSetWrappers)
			{
				changeSetIds[ix++] = changeSetWrapper.ChangeSetId;	
			}
			this.changeSetWrappers = changeSetWrappers;
			Initialize(forDeliver, repositoryUrl, targetWorkspaceItemId, changeSetIds, changeSetWithNoWorkItem);
		}
	}
}
