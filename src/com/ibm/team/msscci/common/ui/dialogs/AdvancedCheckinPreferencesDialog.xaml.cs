/*
 * Dialog that edits three check-in preferences and, when given a repository, lets the user pick
 * one work item. The constructor loads the flags from the shared preference manager. It enables
 * the unlock option only while deliver is checked, and the Checked and Unchecked handlers keep
 * that pairing afterwards. With a repository, OK starts disabled and the selection control's
 * events switch it on and off; without one, the selection group is hidden. PerformAction writes
 * the flags back and exposes the first selected work item and the remember choice through the
 * read-only properties.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.msscci.resources;

namespace com.ibm.team.msscci.common.ui.dialogs
{
	/// <summary>
	/// Interaction logic for AdvancedCheckinPreferencesDialog.xaml
	/// </summary>
	public partial class AdvancedCheckinPreferencesDialog : RTCDialog
	{
		/// <summary>
		/// Stays null unless PerformAction runs with at least one selected work item; it is taken
		/// from the first entry's Id.
		/// </summary>
		public string WorkItemId { get; private set; }
		/// <summary>
		/// ItemId of that same first selected work item, otherwise null.
		/// </summary>
		public string WorkItemItemId { get; private set; }
		public bool RememberSelectedWorkItem { get; private set; }

		public AdvancedCheckinPreferencesDialog(DependencyObject parent, ITeamRepository repository)
		{
			InitializeComponent();
			
			WPFUtil.ParentToWin32Window(parent, this);

			// These only change in PerformAction, so until then callers see no selection and no
			// remember flag.
			WorkItemId = WorkItemItemId = null;
			RememberSelectedWorkItem = false;


			this.Title = string.Format("{0} {1}", JazzScmScciResourcesUtil.Advanced,JazzScmScciResourcesUtil.CheckInPreferences_Header);
			// The handlers are attached before IsChecked is loaded below. Loading a stored true
			// fires Checked, which clears unlock. The true branch at 121 then restores the stored
			// unlock value, so the order of these steps matters.
			this.checkin_DeliverChanges.Checked += new System.Windows.RoutedEventHandler(checkin_DeliverChanges_Checked);
			this.checkin_DeliverChanges.Unchecked += new System.Windows.RoutedEventHandler(checkin_DeliverChanges_Unchecked);
			this.checkinOptionGroup.Header = JazzScmScciResourcesUtil.CheckInPreferences_Header;
			this.checkin_DeliverChanges.Content=JazzScmScciResourcesUtil.CheckInPreferences_DeliverChanges;
			this.checkin_UnlockFileAfterDelivering.Content= JazzScmScciResourcesUtil.CheckInPreferences_UnlockFileAfterDelivering;
			this.associateWorkItem.Content= JazzScmScciResourcesUtil.AssociateWorkitemPreference;

			if (null != repository) 
			{
				this.wiSelectionGroup.Header = JazzScmScciResourcesUtil.Select_WorkItem;
				this.workItemSelectionUserControl.parentObject =this;
				this.workItemSelectionUserControl.multipleSelection = false;
				this.workItemSelectionUserControl.RestrictToRepository(repository);
				this.workItemSelectionUserControl.ShowRememberWorkItemSelectionBox();
				this.workItemSelectionUserControl.OnWorkItemsSelected += new System.EventHandler<EventArgs>(this.wiSelectionControl_OnWorkItemsSelected);
				this.workItemSelectionUserControl.OnWorkItemsDeselected += new System.EventHandler<EventArgs>(this.wiSelectionControl_OnWorkItemsDeselected);

				// OK stays disabled until the selection control reports a selected work item, so
				// the dialog cannot be confirmed without one.
				buttonPanel.EnableActionButton = false;
			}
			else
			{
				// Hidden keeps the group's layout space, unlike Collapsed.
				this.wiSelectionGroup.Visibility = System.Windows.Visibility.Hidden;
			}
			this.buttonPanel.PerformActionLabel = JazzScmScciResourcesUtil.OkButton;
			this.buttonPanel.CancelActionLabel = JazzScmScciResourcesUtil.Cancel;
			this.buttonPanel.SetActionHandler(this);

			checkin_DeliverChanges.IsChecked = MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverChangesOnCheckIn;
			if(checkin_DeliverChanges.IsChecked==true)
			{
				checkin_UnlockFileAfterDelivering.IsEnabled = true;
				checkin_UnlockFileAfterDelivering.IsChecked = MsScciPreferenceManager.DefaultInstance.SccPreferences.UnlockFileOnDeliver;
			}
			else
			{
				checkin_UnlockFileAfterDelivering.IsChecked = false;
				checkin_UnlockFileAfterDelivering.IsEnabled = false;
			}

			associateWorkItem.IsChecked = MsScciPreferenceManager.DefaultInstance.SccPreferences.AssociateWorkitemOnCheckIn;
		}

		public override void PerformAction()
		{
			MsScciSccPreferences prefs = MsScciPreferenceManager.DefaultInstance.SccPreferences;
			// IsChecked is bool?, so == true maps both false and null (indeterminate) to false.
			prefs.DeliverChangesOnCheckIn = (checkin_DeliverChanges.IsChecked == true);
			prefs.UnlockFileOnDeliver = (checkin_UnlockFileAfterDelivering.IsChecked == true);
			prefs.AssociateWorkitemOnCheckIn = (associateWorkItem.IsChecked == true);

			// Only index 0 is read; with an empty list WorkItemId and WorkItemItemId keep their
			// null values.
			List<WorkItemSummary> list = workItemSelectionUserControl.GetWorkItems();
			if (list.Count > 0)
			{
				WorkItemId = list[0].Id.ToString();
				WorkItemItemId = list[0].ItemId;
			}
			// Read even when no work item was selected.
			RememberSelectedWorkItem = workItemSelectionUserControl.RememberSelectedWI;
			base.PerformAction();
		}

		private void wiSelectionControl_OnWorkItemsSelected(Object sender, EventArgs e)
		{
			this.buttonPanel.EnableActionButton = true;
		}

		private void wiSelectionControl_OnWorkItemsDeselected(Object sender, EventArgs e)
		{
			this.buttonPanel.EnableActionButton = false;
		}
		private void checkin_DeliverChanges_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "AdvancedCheckinPreferencesDialog.checkin_DeliverChanges_Checked()");
			checkin_UnlockFileAfterDelivering.IsEnabled = true;
			// Re-checking deliver enables unlock but resets it to unchecked, so the user has to
			// opt in again.
			checkin_UnlockFileAfterDelivering.IsChecked = false;
		}

		private void checkin_DeliverChanges_Unchecked(object sender, System.Windows.RoutedEventArgs e)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "AdvancedCheckinPreferencesDialog.checkin_DeliverChanges_Unchecked()");
			// Unlock is cleared before being disabled, so a greyed-out box never carries true into
			// PerformAction.
			checkin_UnlockFileAfterDelivering.IsChecked = false;
			checkin_UnlockFileAfterDelivering.IsEnabled = false;
		}
	}
}
