/*
 * Adds the fixed tray-menu entries (console, explore, refresh and reload, framed by two
 * separators) to a context menu strip and routes their clicks to handlers on the RTCNotify
 * instance. ChangeMode shows or hides all six items together and relies on AddMenuContributions
 * having run first, since that is where the fields are set.
 */
using System.Windows.Forms;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.scm.ui;

namespace com.ibm.team.explorer.notification.menucontributions
{
    internal sealed class DefaultMenuContribution
    {
        /// <summary>
        /// Owner of the click handlers wired to each entry.
        /// </summary>
        private RTCNotify _notifyIcon;

        private ToolStripItem _separator1;
        private ToolStripItem _separator2;
        private ToolStripItem _refreshSandbox;
        private ToolStripItem _exploreSandbox;
        private ToolStripItem _reloadSandbox;
        private ToolStripItem _openConsole;

        public DefaultMenuContribution(RTCNotify notifyIcon)
        {
            _notifyIcon = notifyIcon;
        }

        public void AddMenuContributions(ContextMenuStrip strip)
        {
            // Strip order is console, separator, explore, refresh, reload, separator.
            _openConsole = strip.Items.Add(RTCShellNotificationResources.TEAM_CONCERT_CONSOLE);
            // Images are looked up by file name in ExplorerImageCollection; the reload entry gets
            // none.
            _openConsole.Image = (ExplorerImageCollection.GetImage("RTC.ico"));
            _openConsole.Click += _notifyIcon.openConsole_Click;

            _separator1 = strip.Items.Add("-");

            _exploreSandbox = strip.Items.Add(RTCShellNotificationResources.OPEN_COPY_FILE_AREA);
            _exploreSandbox.Image = (ExplorerImageCollection.GetImage("windows-explorer_co.gif"));
            _exploreSandbox.Click += _notifyIcon.exploreSandbox_Click;

            _refreshSandbox = strip.Items.Add(RTCShellNotificationResources.REFRESH_SANDBOX);
            _refreshSandbox.Image = (ExplorerImageCollection.GetImage("refresh-menu.ico"));
            _refreshSandbox.Click += _notifyIcon.refreshSandbox_Click;

            // The label joins the two resource strings with a single space.
            _reloadSandbox = strip.Items.Add(string.Format("{0} {1}", RTCShellNotificationResources.Reload, ScmUILibraryCommonMessages.SANDBOX));
            _reloadSandbox.Click += _notifyIcon.reloadSandbox_Click;

            _separator2 = strip.Items.Add("-");
        }

        /// <summary>
        /// No mode is stored; the argument is applied straight to every item, separators included.
        /// </summary>
        public void ChangeMode(bool visibility)
        {
            _openConsole.Visible = visibility;
            _exploreSandbox.Visible = visibility;
            _refreshSandbox.Visible = visibility;
            _reloadSandbox.Visible = visibility;
            _separator1.Visible = visibility;
            _separator2.Visible = visibility;
        }
    }
}
