using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.explorer.notification.events;
using com.ibm.team.explorer.notification.handlers;
using com.ibm.team.explorer.notification.menucontributions;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.notification {
    /// <summary>
    /// The tray icon of the shell integration: a hidden form that owns the notification icon, its
    /// context menu and the status popup. A click on the icon opens the popup with the repository,
    /// sandbox and changes; its menu holds the console, sandbox, work area and current work items,
    /// shown by mode of operation.
    /// </summary>
    public class RTCNotify : Form {
        // The longest text a tray icon tooltip takes.
        private const int MaxTooltipLength = 63;

        private readonly ShellNotificationData _notificationData;
        private readonly NotifyIcon _notifyIcon;
        private readonly ContextMenuStrip _contextMenu;
        private readonly DefaultMenuContribution _defaultMenu;
        private readonly WorkAreaMenuContribution _workAreaMenu;
        private readonly CurrentWorkAreaContribution _currentWorkAreaMenu;
        private readonly CurrentWorkItemMenuContribution _currentWorkItemMenu;
        private NotificationData _lastNotification;

        public RTCNotify(ShellNotificationData notificationData) {
            _notificationData = notificationData;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Text = RTCShellNotificationResources.RTC;

            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            _contextMenu = new ContextMenuStrip();
            _currentWorkItemMenu = new CurrentWorkItemMenuContribution(dispatcher, notificationData);
            _currentWorkItemMenu.AddContextMenuItems(_contextMenu);
            _defaultMenu = new DefaultMenuContribution(this);
            _defaultMenu.AddMenuContributions(_contextMenu);
            _workAreaMenu = new WorkAreaMenuContribution(dispatcher, notificationData);
            _workAreaMenu.AddMenuContribution(_contextMenu);
            _currentWorkAreaMenu = new CurrentWorkAreaContribution(dispatcher, notificationData);
            _currentWorkAreaMenu.AddMenuContribution(_contextMenu);

            _notifyIcon = new NotifyIcon();
            WrapperIcon icon = ExplorerImageCollection.GetIcon(ImageCollection.RtcIcon);
            if (icon != null) {
                _notifyIcon.Icon = icon.Ico;
            }
            _notifyIcon.ContextMenuStrip = _contextMenu;
            _notifyIcon.MouseClick += NotifyIconMouseClick;
            _notifyIcon.BalloonTipClicked += NotifyIconBalloonTipClicked;
            _notifyIcon.Visible = true;

            ChangeMode(ClientEnvironment.ModeOfOperation);
            ShellModeEventsMediator.DefaultInstance.ModeChangeEvent += OnModeChange;
            RecalculateNotifyTooltip();
        }

        /// <summary>
        /// Shows or hides the menu items for the mode: the console and sandbox items and the
        /// current work item outside basic mode, the work areas in basic mode.
        /// </summary>
        private void ChangeMode(ModeOfOperation mode) {
            bool isBasicMode = mode.Equals(ModeOfOperation.Basic);
            _defaultMenu.ChangeMode(!isBasicMode);
            _currentWorkItemMenu.ChangeMode(mode);
            _workAreaMenu.ChangeMode(isBasicMode);
            _currentWorkAreaMenu.ChangeMode(isBasicMode);
            RecalculateNotifyTooltip();
        }

        private void OnModeChange(object sender, ShellModeEventArgs e) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new Action(() => ChangeMode(e.Mode)));
            } else {
                ChangeMode(e.Mode);
            }
        }

        /// <summary>
        /// Sets the tooltip of the tray icon from the notification data: the connected repository,
        /// the sandbox (the workspace in basic mode) and its changes.
        /// </summary>
        public void RecalculateNotifyTooltip() {
            _notifyIcon.Text = Shorten(GetTooltipText());
        }

        internal string GetTooltipText() {
            if (_notificationData.LoggedInRepositories.Count == 0) {
                return RTCShellNotificationResources.RTC_TRAY_NOT_CONNECTED;
            }
            StringBuilder text = new StringBuilder();
            ITeamRepository repository = _notificationData.LoggedInRepositories[0];
            text.Append(RTCShellNotificationResources.RTC_TRAY_TEXT_REPOSITORY).Append(repository.ConnectionInfo.RepositoryURI);
            bool isBasicMode = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic);
            text.Append("\n").Append(isBasicMode ? RTCShellNotificationResources.RTC_TRAY_TEXT_WORKAREA : RTCShellNotificationResources.RTC_TRAY_TEXT_SANDBOX);
            if (string.IsNullOrEmpty(_notificationData.Sandbox)) {
                text.Append(isBasicMode ? RTCShellNotificationResources.NO_CURRENT_WORKAREA : RTCShellNotificationResources.NO_CURRENT_SANDBOX);
            } else {
                text.Append(_notificationData.Sandbox);
                text.Append("\n").Append(_notificationData.Changes);
            }
            return text.ToString();
        }

        private static string Shorten(string text) {
            return text.Length <= MaxTooltipLength ? text : text.Substring(0, MaxTooltipLength - 3) + "...";
        }

        /// <summary>
        /// Shows the notification in a balloon beside the tray icon; a click on the balloon runs
        /// the notification's click handler when it asks for one.
        /// </summary>
        public void ShowMessageInBallon(NotificationData data) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new Action(() => ShowMessageInBallon(data)));
                return;
            }
            _lastNotification = data;
            _notifyIcon.ShowBalloonTip(10000, data.Title ?? RTCShellNotificationResources.RTC, data.Message ?? string.Empty, ToolTipIcon.Info);
        }

        private void NotifyIconBalloonTipClicked(object sender, EventArgs e) {
            NotificationData data = _lastNotification;
            if (data != null && data.HandleClick && data.ClickHandler != null) {
                data.ClickHandler();
            }
        }

        /// <summary>
        /// A left click opens the status popup beside the icon.
        /// </summary>
        private void NotifyIconMouseClick(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left) {
                return;
            }
            try {
                _notificationData.RefreshChanges();
                RecalculateNotifyTooltip();
                RTCShellPopupForm popup = new RTCShellPopupForm(Control.MousePosition, _notificationData);
                popup.Show();
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, "RTCNotify: Error showing the status popup " + ex);
            }
        }

        internal void openConsole_Click(object sender, EventArgs e) {
            ControlPanelEventHandler.OnOpenRTCShellEvent(sender, e);
        }

        /// <summary>
        /// Opens the folder of the current sandbox in the file explorer.
        /// </summary>
        internal void exploreSandbox_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(_notificationData.Sandbox)) {
                return;
            }
            try {
                Process.Start("explorer.exe", "\"" + _notificationData.Sandbox + "\"");
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, RTCShellNotificationResources.ERROR_EXPLORING_SANDBOX + " " + ex);
            }
        }

        internal void refreshSandbox_Click(object sender, EventArgs e) {
            SandboxEventHandler.OnRefreshSandboxEvent(sender, new WorkAreaEventArgs() { SandboxPath = _notificationData.Sandbox });
        }

        internal void reloadSandbox_Click(object sender, EventArgs e) {
            SandboxEventHandler.OnReloadSandboxEvent(sender, new WorkAreaEventArgs() { SandboxPath = _notificationData.Sandbox });
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                ShellModeEventsMediator.DefaultInstance.ModeChangeEvent -= OnModeChange;
                _currentWorkItemMenu.Dispose();
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
                _contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
