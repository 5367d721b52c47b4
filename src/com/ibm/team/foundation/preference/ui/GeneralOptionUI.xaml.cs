/*
 * WPF content of the general options page. On open it copies the notification and auto-subscribe
 * flags from the current preference provider, and the current-work flag from WorkItemPreferences,
 * into fields and check boxes. The check-box handlers keep those fields in step with the user's
 * clicks. OnSave compares each field with the stored value and, only where they differ, writes the
 * new value and raises the matching CoreEventsMediator event. Security preferences are initialized
 * on open and saved on every save, and the clear button raises a history-clear event.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.preference.pages;
using System.Windows;
using com.ibm.team.foundation.preference.data;
using com.ibm.team.foundation.core.preferences.args;
using com.ibm.team.foundation.core.events;

namespace com.ibm.team.foundation.preference.ui
{
    public partial class GeneralOptionUI : OptionPageUserControl
    {
        private WebBrowserOptionPage webBrowserOptionPage;
        /// <summary>
        /// These fields hold the pending values and are overwritten from the stored preferences
        /// each time InitializeUIOnOpen runs.
        /// </summary>
        private bool enableNotification = false;
        private bool enableCurrentWork = false;
        private bool subscribeWorkItemOnComment = false;
        public GeneralOptionUI()
        {
            InitializeComponent();
        }

        private void OnClickClearButton(object sender, System.EventArgs e)
        {
            CoreEventsMediator.DefaultInstance.OnClearHistory();
        }

        public override void InitializeUIOnOpen()
        {
            enableNotification = ClientEnvironment.CurrentPreferenceProvider.EnableNotification;
            showAlertCheckBox.IsChecked = enableNotification;

            enableCurrentWork = WorkItemPreferences.Instance.EnableCurrentWork;
            EnableCurrentWorkCheckBox.IsChecked = enableCurrentWork;

            subscribeWorkItemOnComment = ClientEnvironment.CurrentPreferenceProvider.AutoSubscribeOnComment;
            WorkitemSubscriptionOnComment.IsChecked = subscribeWorkItemOnComment;

            SecurityPreferencesControl.Initialize();
        }

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
            this.webBrowserOptionPage = optionPage as WebBrowserOptionPage;
        }

        public override bool OnSave()
        {
            // Example: notification was true on open and the user unchecks the box, so the field
            // is false. False differs from true, so the value is stored and the event carries the
            // unchecked state. Unchecking and then re-checking leaves the field true, and nothing
            // is raised.
            if (this.enableNotification != ClientEnvironment.CurrentPreferenceProvider.EnableNotification)
            {
                // Save in Preference
                ClientEnvironment.CurrentPreferenceProvider.EnableNotification = enableNotification;
                // Notify to all Viewlet
				EventArgs eventArgs = new EnableNotificationEventArgs() { IsNotificationEnabled = showAlertCheckBox.IsChecked };
                CoreEventsMediator.DefaultInstance.OnNotificationPreferenceChanged(eventArgs);
            }

            if (this.enableCurrentWork != WorkItemPreferences.Instance.EnableCurrentWork)
            {
                // Save in Preference
                WorkItemPreferences.Instance.EnableCurrentWork = enableCurrentWork;
                // Notify to all Viewlet and plan's start/stop button
                EventArgs eventArgs = new CurrentWorkPreferenceEventArgs() { IsCurrentWorkEnabled = EnableCurrentWorkCheckBox.IsChecked };
                CoreEventsMediator.DefaultInstance.OnCurrentWorkPreferenceChanged(eventArgs);
            }

            if (this.subscribeWorkItemOnComment != ClientEnvironment.CurrentPreferenceProvider.AutoSubscribeOnComment)
            {
                // Save in Preference
                ClientEnvironment.CurrentPreferenceProvider.AutoSubscribeOnComment = subscribeWorkItemOnComment;
                // Notify to all Viewlet
                EventArgs eventArgs = new WorkItemEditorPreferenceEventArgs() { IsSubscribeOnCommentEnabled = WorkitemSubscriptionOnComment.IsChecked };
                CoreEventsMediator.DefaultInstance.OnSubscribeWorkItemPreferenceChanged(eventArgs);
            }

            SecurityPreferencesControl.Save();
            // Always true, so this page never cancels the Apply in TeamConcertOptionPage.
            return true;
        }

        private void OnCheckBoxStatusChange(object sender, RoutedEventArgs e)
        {
            this.enableNotification = showAlertCheckBox.IsChecked.Value;
        }

        private void OnEnableCurrentWorkStatusChange(object sender, RoutedEventArgs e)
        {
            enableCurrentWork = EnableCurrentWorkCheckBox.IsChecked.Value;
        }

        private void OnWorkitemSubscriptionOnCommentChange(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) check state counts as false here.
            subscribeWorkItemOnComment = WorkitemSubscriptionOnComment.IsChecked.HasValue && WorkitemSubscriptionOnComment.IsChecked.Value;
        }
    }
}
