/*
 * Turns one ShellNotificationData snapshot into the text of the popup's WPF control; the
 * constructor stores the data and fills the text blocks once, so they show the state at creation
 * time. One read of the basic-mode preference decides both the workarea-or-sandbox wording and
 * whether the current-work section appears. When a sandbox name is set, the changes line becomes a
 * hyperlink bound to the ShowPendingChanges command with that name as its parameter. Outside basic
 * mode, a current work item is shown as a link to its location, which the hyperlink handler opens
 * through the operating system.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using com.ibm.team.explorer.notification.commands;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;

namespace com.ibm.team.explorer.notification {

    /// <summary>
    /// Interaction logic for RTCShellPopupNotification.xaml
    /// </summary>
    public partial class RTCShellPopupNotification : UserControl 
    {
        private ShellNotificationData notificationData;

        /** 
         * Public constructor.
        */
        public RTCShellPopupNotification(ShellNotificationData notificationData)
		{
            // InitializeComponent creates the named text blocks, separator and image, so it must
            // run before FillinStatusMessage touches them.
            InitializeComponent();
            this.notificationData = notificationData;
            FillinStatusMessage();
        }

        /** 
         * Fill in the status messages that will be displayed in Repository and Sandbox information portions.
         * Plus also have links on changes that take the user smart places.
        */
        private void FillinStatusMessage() {

            // Read once so the sandbox text and the current-work section always agree on the mode.
            bool isBasicMode = RTCShellPreferencesManager.DefaultInstance.GetRTCShellModePreferences().IsBasicMode;

            string repositoryText;
            string sandboxText;
            string changesText;

            // Get Repository information
            if (this.notificationData.LoggedInRepositories.Count > 0) {
                string listOfRepositories = string.Empty;
                foreach (ITeamRepository repo in this.notificationData.LoggedInRepositories) {
                    // Each name is followed by a newline and four spaces so the names indent under
                    // the heading; repositories "a" and "b" give "a\n    b\n    ".
                    listOfRepositories += repo.ConnectionInfo.ShortName + "\n    ";
                }
                repositoryText = string.Format(RTCShellNotificationResources.RTC_TRAY_TEXT_REPOSITORY, listOfRepositories);
            } else {
                // An empty list gets a fixed not-connected message rather than a heading with no
                // names.
                repositoryText = RTCShellNotificationResources.RTC_TRAY_NOT_CONNECTED;
            }

            // Get Changes information
            string changesDisplayText = string.IsNullOrEmpty(this.notificationData.Changes) ? RTCShellNotificationResources.NO_CHANGES : this.notificationData.Changes;

            // Get Sandbox Information
            string sandboxName = this.notificationData.Sandbox;

            // Built in both cases; it is the displayed text only without a sandbox, but it always
            // goes into the trace.
            changesText = string.Format(RTCShellNotificationResources.RTC_TRAY_TEXT_CHANGES, changesDisplayText);
            if (!string.IsNullOrEmpty(sandboxName)) {
                sandboxText = isBasicMode ? string.Format(RTCShellNotificationResources.RTC_TRAY_TEXT_WORKAREA, sandboxName)
                    : string.Format(RTCShellNotificationResources.RTC_TRAY_TEXT_SANDBOX, sandboxName);
            }
            else {
                sandboxText = isBasicMode ? RTCShellNotificationResources.NOT_CONNECTED_TO_WORKAREA
                    : RTCShellNotificationResources.NOT_CONNECTED_TO_SANDBOX;
            }

            // Format Repository Information
            _Text_Block_Repository_Status.Text = repositoryText;
            _Text_Block_Sandbox_Status.Text = sandboxText;

            // Format Changes Information
            if (!string.IsNullOrEmpty(sandboxName)) {
                Hyperlink hp = new Hyperlink();
                hp.Command = PopupCommands.ShowPendingChanges;
                hp.CommandParameter = sandboxName;
                hp.Inlines.Add(changesDisplayText);

                // Inlines accumulate, so existing content is cleared before the heading and link
                // are added.
                _Text_Block_Changes_Status.Inlines.Clear();
                // The heading is formatted with an empty argument so the changes text appears
                // once, inside the link.
                _Text_Block_Changes_Status.Inlines.Add(string.Format(RTCShellNotificationResources.RTC_TRAY_TEXT_CHANGES, string.Empty));
                _Text_Block_Changes_Status.Inlines.Add(hp);
            }
            else {
                _Text_Block_Changes_Status.Text = changesText;
            }

            //format the current Work section
            if (isBasicMode) {
                // Basic mode collapses the separator, image and text together, so the section
                // takes no space.
                Separator_3.Visibility = System.Windows.Visibility.Collapsed;
                Current_Work_Image.Visibility = System.Windows.Visibility.Collapsed;
                _Text_Block_Current_Work_Status.Visibility = System.Windows.Visibility.Collapsed;
            } else {
                if (CurrentWorkItemManager.DefaultInstance.CurrentWorkItem != null) {
                    string curWorkItemText = string.Empty;
                    curWorkItemText = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem.Id + ":" + CurrentWorkItemManager.DefaultInstance.CurrentWorkItem.Summary;
                    Hyperlink currentWorkHyperlink = new Hyperlink();
                    // A WPF Hyperlink outside a navigation host does not navigate by itself;
                    // RequestNavigate hands the URI to Hyperlink_RequestNavigate.
                    currentWorkHyperlink.NavigateUri = new System.Uri(CurrentWorkItemManager.DefaultInstance.CurrentWorkItem.WorkItemLocation);
                    currentWorkHyperlink.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);
                    currentWorkHyperlink.Inlines.Add(curWorkItemText);

                    _Text_Block_Current_Work_Status.Inlines.Clear();
                    _Text_Block_Current_Work_Status.Inlines.Add(RTCShellNotificationResources.RTC_TRAY_TEXT_CURRENT_WORK + "\n    ");
                    _Text_Block_Current_Work_Status.Inlines.Add(currentWorkHyperlink);
                } else {
                    _Text_Block_Current_Work_Status.Text = RTCShellNotificationResources.NO_CURRENT_WORK_SELECTED;
                }
                // Set explicitly so the section shows whatever visibility the markup gave it.
                Separator_3.Visibility = System.Windows.Visibility.Visible;
                Current_Work_Image.Visibility = System.Windows.Visibility.Visible;
                _Text_Block_Current_Work_Status.Visibility = System.Windows.Visibility.Visible;
            }
            this.Visibility = System.Windows.Visibility.Visible;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Status for the tray icon is " + repositoryText + "\n" + sandboxText + "\n" + changesText);
        }

        // Helper method to work on hyperlink events.
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            // Passing the URI string to Process.Start lets the shell open it in the default
            // handler.
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }
    }
}
