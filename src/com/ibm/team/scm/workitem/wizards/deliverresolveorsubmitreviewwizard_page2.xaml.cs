/*
 * Wizard page that gathers the last options before change sets are either delivered and their work
 * items resolved, or submitted for review: the resolve/suspend checkbox, a work item comment,
 * reviewers, a review subject and an optional due date. The constructor reads the shared wizard
 * data. In review mode it starts InitializeCodeReview on an OperationRunner, which collects the
 * work item IDs and checks their editor presentations for a code review presentation. If one is
 * found, it fetches each work item's target stream into codeReviewTargetStream, and the completion
 * callback then shows the stream group. Adding or removing reviewers and picking a stream all end
 * in updateFinishButtonEnablement. Finish copies the choices back into the wizard data and returns
 * OK to the controller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using WizardResult = com.ibm.team.foundation.ui.wizards.WizardResult;
using WizardReturnEventArgs = com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs;

namespace com.ibm.team.scm.workitem.wizards
{
	/// <summary>
	/// Interaction logic for DeliverResolveOrSubmitReviewWizard_Page2.xaml
	/// </summary>
	public partial class DeliverResolveOrSubmitReviewWizard_Page2 : RTCPage
	{
		/// <summary>
		/// Holds the per-work-item target streams found in the background, plus the default and
		/// user-picked streams. It stays empty in deliver mode, so getTargetStream then returns
		/// null.
		/// </summary>
		private CodeReviewTargetStream codeReviewTargetStream = new CodeReviewTargetStream();

		private readonly DependencyObject parentControl;
		/// <summary>
		/// Wizard-wide state shared with the other pages. Finish and GoBack write back into it.
		/// </summary>
		private DeliverResolveOrSubmitReviewWizardData data;
		private ITeamRepository repository;

		/// <summary>
		/// Bound to the reviewers list box. reviewersSet mirrors its ItemIds so the same
		/// contributor is never added twice.
		/// </summary>
		private WorkerThreadObservableCollection<Reviewer> reviewers;
		private HashSet<string> reviewersSet;

		/// <summary>
		/// Epoch reference for GetDueDate, which turns the picked date into milliseconds since this
		/// instant.
		/// </summary>
		private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		public DeliverResolveOrSubmitReviewWizard_Page2(DependencyObject parent, string title, WizardController wizardController) : base(title, wizardController)
		{
			InitializeComponent();
			parentControl=parent;
			// data must be set before SetResourceStrings, the repository lookup and
			// InitializeCodeReview, since all of them read it.
			data = Controller.WizardData as DeliverResolveOrSubmitReviewWizardData;
			reviewers = new WorkerThreadObservableCollection<Reviewer>();
			reviewersSet = new HashSet<string>();
			
			ListBox_Reviewers.DataContext = reviewers;		
			dueDatePicker.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryUrl);

			SetResourceStrings();
            
			CheckBox_ResolveOrSuspend.IsChecked = data.ShouldResolveDeliveredOrSuspendReviewed;

			ButtonPanel.SetNavigationHandler(this);			
			if (!data.ForDeliver)
			{
				// Only the review flow needs the code review target stream. Deliver mode skips the
				// background fetch entirely.
				InitializeCodeReview();
			}			
			Loaded+=OnLoaded;
		}

		private void SetResourceStrings()
		{
			// ForDeliver chooses between the deliver-and-resolve wording and the submit-for-review
			// wording for the shared controls.
			if (data.ForDeliver)
			{
				TopStackPanel.PanelName = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_PannelName;
				TopStackPanel.PanelSummary = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_PannelSummary;
				CheckBox_ResolveOrSuspend.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems;
				TextBox_ReviewSubject.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBox_ReviewSubject;
			}
			else
			{
				TopStackPanel.PanelName = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_PannelName;
				TopStackPanel.PanelSummary = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_PannelSummary;
				CheckBox_ResolveOrSuspend.Content = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets;
				TextBox_ReviewSubject.Text = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_TextBox_ReviewSubject;
			}

			TextBlock_AddComment.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBlock_AddComment;
			GroupBox_Review.Header = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_GroupBox_Review;
			TextBlock_ReviewMessage.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBlock_ReviewMessage;
			Button_AddReviewer.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_Button_AddReviewer;
			Button_RemoveReviewer.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_Button_RemoveReviewer;
			TextBlock_ReviewSubject.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBlock_ReviewSubject;
		}

		private void InitializeCodeReview()
		{
			// The status viewer is attached to the parent control so progress and errors for the
			// background fetch show there.
			IProgressViewer sv = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parentControl, WorkItemUIResourceUtil.SubmitForCodeReview_GroupName);
			OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(sv);
			runner.Run(
				delegate(Object opInput, IProgressMonitor monitor)
				{
					try
					{
						// The target streams are fetched only when at least one work item has a
						// code review presentation. Each of the two steps gets half of the
						// progress.
						HashSet<string> workItemIds = getWorkItemIdsSet();
						bool codeReviewPresent = checkCodeReviewInPresentation(
							workItemIds,
							new SubProgressMonitor(monitor, 50));
						if (codeReviewPresent)
						{
							getCodeReviewTargetStream(workItemIds, new SubProgressMonitor(monitor, 50));
						}
					}
					finally
					{
						// Done runs in finally so the monitor completes even when a step throws,
						// and the error then reaches the completion callback.
						monitor.Done();
					}
					return null;
				},
				null,
				delegate(Object opInput, Object result, bool cancelled, Exception error)
				{
					// On cancel or error the stream group is left as it is, so
					// codeReviewTargetStream stays empty and no stream is required for Finish.
					if (cancelled)
					{
						return;
					}
					if (error != null)
					{
						ExceptionHandler.HandleException(
							WorkItemUIResourceUtil.SubmitForCodeReview_FetchingCodeReviewOption,
							WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingCodeReviewOption,
							error);
						return;
					}
					SetCodeReviewGroup();
				}
			);
		}

		private void SetCodeReviewGroup()
		{
			// Presence means the map has at least one entry. That happens only when the
			// presentation check passed and at least one per-item stream fetch did not throw.
			if (codeReviewTargetStream.isCodeReviewPresentationPresent())
			{
				GroupBox_SelectStream.Header = WorkItemUIResourceUtil.SubmitForCodeReview_GroupName;
				TextBlock_TargetStreamLabel.Text = WorkItemUIResourceUtil.SubmitForCodeReview_TargetStreamLabel;
				Button_SelectStream.Content = WorkItemUIResourceUtil.SubmitForCodeReview_SelectStreamButton;
				GroupBox_SelectStream.Visibility = Visibility.Visible;
				((Window)Parent).MinHeight = 600;
				((Window)Parent).MinWidth = 600;
				if (codeReviewTargetStream.isMultipleTargetStream())
				{
					TextBlock_MultipleTargetStream.Text = WorkItemUIResourceUtil.SubmitForCodeReview_MultipleTargetStreamsWarning;
					StackPanel_MultipleTargetStream.Visibility = Visibility.Visible;
				}
				else
				{
					StackPanel_MultipleTargetStream.Visibility = Visibility.Collapsed;
				}
				// Shows the same stream that Finish will submit. It falls back to the "none" label
				// when neither a per-item nor a default stream exists.
				TargetStream targetStream = codeReviewTargetStream.getTargetStream();
				if (targetStream != null)
				{
					TextBlock_TargetStream.Text = targetStream.streamName;
				}
				else
				{
					TextBlock_TargetStream.Text = WorkItemUIResourceUtil.SubmitForCodeReview_TargetStreamNoneLabel;
				}
			}
		}

		private HashSet<string> getWorkItemIdsSet()
		{
			HashSet<string> workItemIds = new HashSet<string>();
			// Work items chosen in the wizard take precedence. When WorkItems is non-null but
			// empty, the change sets' linked work items are not consulted and an empty set is
			// returned.
			if (data.WorkItems != null)
			{
				foreach (WorkItemSummary wis in data.WorkItems)
				{
					workItemIds.Add(wis.ItemId);
				}
			}
			else if (data.changeSetWrappers != null)
			{
				foreach (ChangeSetWrapper csw in data.changeSetWrappers)
				{
					foreach (WorkItemDataInChangeset wid in csw.WorkItems)
					{
						workItemIds.Add(wid.WorkItemItemId);
					}
				}
			}
			return workItemIds;
		}

        private void getCodeReviewTargetStream(HashSet<string> workItemIds, IProgressMonitor topMonitor)
        {
			IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, WorkItemUIResourceUtil.SubmitForCodeReview_FetchingTargetStream, 100);
			Workspace targetWorkspace = getWorkspace(data.TargetWorkspaceItemId, new SubProgressMonitor(monitor, 10));
			// The default stream is recorded only when the delivery target is itself a stream. A
			// plain workspace leaves the default as null.
			if (targetWorkspace.Stream)
			{
				codeReviewTargetStream.setDefaultTargetStream(targetWorkspace.ItemId, targetWorkspace.Name);
			}
			if (workItemIds != null && workItemIds.Count > 0)
			{
				foreach (string workItem in workItemIds)
				{
					try
					{
						// For example, with 7 work items each fetch gets 90 / 7 = 12 units of
						// work, so 84 of the 90 are reported. A null result is still stored, which
						// records that the work item has a review presentation but no stream.
						ScmWorkspace stream = FilesystemWorkItemClient.DefaultInstance.getCodeReviewTargetStream(
							data.RepositoryUrl,
							workItem,
							new SubProgressMonitor(monitor, (90 / workItemIds.Count)));
						// addTargetStream uses Dictionary.Add, which throws on a duplicate key.
						// The HashSet input guarantees each ID appears once.
						codeReviewTargetStream.addTargetStream(workItem, stream != null ? new TargetStream(stream.ItemId, stream.Name) : null);
					}
					catch (Exception e)
					{
						// A failed fetch is only logged, and that work item gets no map entry. If
						// every fetch fails, the presentation is treated as absent.
						RTCTrace.Msg(TraceLevel.Warning, WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingTargetStream+e);
					}
				}
			}
		}

		private Workspace getWorkspace(string itemId, IProgressMonitor monitor)
		{
			return FilesystemClient.DefaultInstance.GetWorkspace(repository, itemId, monitor);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Back stays enabled only when the flow came from change sets with no work item. In
			// review mode Finish starts disabled until updateFinishButtonEnablement allows it.
			if (!data.ChangeSetWithNoWorkItem)
				ButtonPanel.EnableBackButton = false;
			if (!data.ForDeliver)
				ButtonPanel.EnableFinishButton = false;
			// A due date only makes sense for a review with reviewers, so the picker follows the
			// reviewer count.
			dueDatePicker.Enabled = reviewers.Count > 0;
			updateFinishButtonEnablement();
		}

		private void OnAddReviewer(object sender, RoutedEventArgs e)
		{
			ContributorSelectionDialog csd = new ContributorSelectionDialog(
				this,
				repository,
				true,
				ScmWorkItemLibraryResources.OpenUsers,
				ScmWorkItemLibraryResources.ChooseUsersAsReviewers,
				"");

			WPFUtil.ShowModalDialog(csd);

			// DialogResult is a nullable bool. Closing the dialog without confirming leaves it
			// false or null, and no reviewers are added.
			if (csd.DialogResult == true)
			{
				List<ContributorWorkingCopy> selectedContributors = csd.GetSelectedContributors();
				foreach (ContributorWorkingCopy contributor in selectedContributors)
				{
					// Contributors already in the list are skipped by ItemId, which keeps
					// reviewers and reviewersSet in step.
					if (!reviewersSet.Contains(contributor.ItemId))
					{
						reviewers.Add(new Reviewer(contributor.ItemId, contributor.Name));
						reviewersSet.Add(contributor.ItemId);
					}
				}
			}

			dueDatePicker.Enabled = reviewers.Count > 0;
			updateFinishButtonEnablement();
		}
		
		private void updateFinishButtonEnablement()
		{
			// In deliver mode this method changes nothing, so the Finish state set elsewhere is
			// kept.
			if (!data.ForDeliver)
			{
				ButtonPanel.EnableFinishButton = false;
				if (reviewers.Count > 0)
				{
					// When review presentation is not present for any work item, no target stream is needed.
					// When review presentation is present for at least one work item, the submit Review button
					// is enabled only when a target stream is available.
					if (!codeReviewTargetStream.isCodeReviewPresentationPresent() ||
						codeReviewTargetStream.getTargetStream() != null)
					{
						ButtonPanel.EnableFinishButton = true;
					}
				}
			}
		}

		private void OnSelectStream(object sender, RoutedEventArgs e)
		{
			// The picker is configured through three flags, whose meanings are given in the
			// trailing comments.
			WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(
						repository,
						false, //readonlyOption
						true, // streamOption
						false);// systemOption

			WorkspaceStreamPickerDialog wspdialog = new WorkspaceStreamPickerDialog(this, context);

			WPFUtil.ShowModalDialog(wspdialog);
			
			// A confirmed pick becomes currentTargetStream, which getTargetStream prefers over
			// every computed stream.
			if (wspdialog.DialogResult == true)
			{
				if (wspdialog.SelectedWorkspace != null)
				{
					BasicWorkspaceDetails workspaceDetails=	wspdialog.SelectedWorkspace;

					TextBlock_TargetStream.Text = workspaceDetails.Name;
					codeReviewTargetStream.setCurrentTargetStream(workspaceDetails.ItemId, workspaceDetails.Name);
				}
			}
			updateFinishButtonEnablement();
		}

		// returns true if code review presentation is present in atleast one of the workitems
		// else returns false
		private bool checkCodeReviewInPresentation(HashSet<string> workItemIds, IProgressMonitor topMonitor)
		{
			// An empty or null set skips all fetches and returns false. Each work item gets 100 /
			// Count units of progress, for example 33 each for 3 items.
			if (workItemIds != null && workItemIds.Count > 0)
			{
				IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(
					topMonitor, WorkItemUIResourceUtil.SubmitForCodeReview_FetchingCodeReviewOption, 100);
				foreach (string workItemId in workItemIds)
				{
					try
					{
						EditorPresentationDTO pagePresentation = WorkItemClient.DefaultInstance.GetEditorPresentation(
							workItemId,
							repository,
							new SubProgressMonitor(monitor, 100 / workItemIds.Count));
						// Pages, sections and presentations may each be null, so every level is
						// checked before it is iterated.
						if (pagePresentation != null && pagePresentation.Pages != null)
						{
							foreach (PagePresentationDTO page in pagePresentation.Pages)
							{
								if (page.Sections != null)
								{
									foreach (SectionPresentationDTO section in page.Sections)
									{
										if (section.Presentations != null)
										{
											foreach (PresentationDTO presentation in section.Presentations)
											{
												if (presentation.PresentationId.Equals("com.ibm.team.filesystem.kind.codeReview"))
												{
													// Returns at the first match without fetching the
													// remaining work items' presentations.
													return true;
												}
											}
										}
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						// A failure for one work item is logged and the loop moves on to the next,
						// so one unreachable item does not stop the check.
						RTCTrace.Msg(TraceLevel.Warning, WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingCodeReviewOption + e);
					}
				}
			}
			return false;
		}

		private void OnRemoveReviewer(object sender, RoutedEventArgs e)
		{
			if (ListBox_Reviewers.SelectedItems != null)
			{
				// Selected items are copied first, because removing from reviewers while
				// enumerating SelectedItems would change the collection being iterated.
				List<Reviewer> removedReviewers = new List<Reviewer>(ListBox_Reviewers.SelectedItems.Count);
				foreach (Object o in ListBox_Reviewers.SelectedItems)
				{
					removedReviewers.Add(o as Reviewer);
				}
				for (int i = 0; i < removedReviewers.Count; ++i)
				{
					reviewers.Remove(removedReviewers[i]);
					reviewersSet.Remove(removedReviewers[i].ItemId);
				}
			}

			dueDatePicker.Enabled = reviewers.Count > 0;
			updateFinishButtonEnablement();
		}

		public override void GoBack()
		{
			// Clears the work item choices made on the earlier page before returning to it.
			data.WorkItems = new List<WorkItemSummary>();
			data.ProjectArea = null;
			data.CreateNewWorkItem = false;
			base.GoBack();
		}

		public override void Finish()
		{
			data.IsFinished = true;
			// IsChecked is a nullable bool, so an indeterminate state counts as unchecked.
			data.ShouldResolveDeliveredOrSuspendReviewed = CheckBox_ResolveOrSuspend.IsChecked == true;
			data.WorkItemComment = TextBox_WorkItemComment.Text;
			// Reviewer IDs, subject and due date are written only when there is at least one
			// reviewer. With none, those fields keep their previous values.
			if (reviewers != null && reviewers.Count > 0)
			{
				data.ReviewerItemIds = new string[reviewers.Count];
				int reviewerCount = 0;
				foreach (Reviewer reviewer in reviewers)
				{
					data.ReviewerItemIds[reviewerCount++] = reviewer.ItemId;
				}
				data.ApprovalSubject = TextBox_ReviewSubject.Text;
				if (dueDatePicker.Checked)
				{
					data.IsDueDateSet = true;
					data.DueDate = GetDueDate();
				}
				else
				{
					data.IsDueDateSet = false;
				}
			}

			// The target stream is written whenever one resolves, whether it is user-picked, per
			// work item or default. In deliver mode it is null, so CodeReviewTargetStreamId is
			// left untouched.
			TargetStream targetStream = codeReviewTargetStream.getTargetStream();
			if (targetStream != null)
			{
				data.CodeReviewTargetStreamId = targetStream.streamId;
			}

			Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.OK, data));
		}

		private long GetDueDate()
		{
			DateTime dateValue = dueDatePicker.Value.Date;
			// Uses noon local time on the picked day before converting to UTC. For example, in a
			// zone at UTC+0 a day N whole days after the epoch gives N × 86,400,000 + 43,200,000
			// ms.
			DateTime dueDate = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, 12, 0, 0).ToUniversalTime();
			long dueDateMS = (long)dueDate.Subtract(date1970).TotalMilliseconds;
			return dueDateMS;
		}

		private class Reviewer
		{
			public Reviewer(string itemId, string name)
			{
				ItemId = itemId;
				Name = name;
			}

			/// <summary>
			/// A new BitmapImage is built from the image pool URI on every read.
			/// </summary>
			public static System.Windows.Media.Imaging.BitmapImage UserIcon
			{
				get
				{
					Uri u = WorkItemImagePool.GetImageUri("user_obj.gif", "Navigator/");
					return new System.Windows.Media.Imaging.BitmapImage(u);
				}
			}
			public string ItemId { get; set; }
			public string Name { get; set; }
		}		

		private class TargetStream
		{
			public string streamId;
			public string streamName;
			public TargetStream(string streamId, string streamName)
			{
				this.streamId = streamId;
				this.streamName = streamName;
			}
		}

		// It handles following cases and selects target stream for code review accordingly
		// 1. Review presentation is not present : no target stream is recorded for any work item.
		// 2. User has selected a target stream using the picker : the selected stream is used.
		// 3. No target stream is defined for any work item : the default target stream is used.
		// 4. Same target stream is defined for all work items : that target stream is used.
		// 5. Different target streams are defined for the work items : the default target stream is used.
		private class CodeReviewTargetStream
		{
			/// <summary>
			/// Keys are work item IDs. A null value means that work item has a review presentation
			/// but no stream of its own.
			/// </summary>
			private Dictionary<string, TargetStream> wiIdToStream = new Dictionary<string, TargetStream>();
			public TargetStream currentTargetStream { get; set; }
			public TargetStream defaultTargetStream { get; set; }

			//returns true if streams are different for work items
			//returns false if streams are same for work items
			public bool isMultipleTargetStream()
			{
				// Null entries are ignored. For example, {A, null, A} gives false and {A, B} gives
				// true, whatever the enumeration order.
				string streamId = null;
				foreach (TargetStream stream in wiIdToStream.Values)
				{
					if (stream != null)
					{
						if (streamId != null && !streamId.Equals(stream.streamId))
						{
							return true;
						}
						streamId = stream.streamId;
					}
				}
				return false;
			}

			// retrieves a target stream which is not null
			public TargetStream hasTargetStream()
			{
				// Returns the first non-null stream in dictionary enumeration order. When
				// isMultipleTargetStream is false, every non-null value shares the same streamId,
				// so the order does not matter.
				foreach (TargetStream stream in wiIdToStream.Values)
				{
					if (stream != null)
						return stream;
				}
				return null;
			}

			public TargetStream getTargetStream()
			{
				// The checks run in priority order: the picked stream, then the default when
				// streams conflict, then the single shared stream, and finally the default, which
				// may itself be null.
				if (currentTargetStream != null)
				{
					return currentTargetStream;
				}
				if (isMultipleTargetStream())
				{
					return defaultTargetStream;
				}
				TargetStream stream = hasTargetStream();
				if (stream == null)
				{
					return defaultTargetStream;
				}
				return stream;
			}

			public void addTargetStream(string workItemId, TargetStream stream)
			{
				wiIdToStream.Add(workItemId, stream);
			}

			public bool isCodeReviewPresentationPresent()
			{
				return wiIdToStream.Count > 0;
			}

			public void setDefaultTargetStream(string streamItemId, string streamName)
			{
				defaultTargetStream = new TargetStream(streamItemId, streamName);
			}

			public void setCurrentTargetStream(string streamItemId, string streamName)
			{
				currentTargetStream = new TargetStream(streamItemId, streamName);
			}
		}
	}
}
