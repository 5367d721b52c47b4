/*
 * Builds a submenu with refresh and reload entries for the current working sandbox and keeps it in
 * step with the sandbox data provider. AddMenuContribution creates the items and adds the submenu
 * and a separator to a context menu strip. The sandbox history event and ChangeMode both run
 * UpdateMenuItems, which stores the working sandbox in each item's Tag and then sets visibility.
 * Clicks read that Tag back and raise refresh or reload events on the dispatcher. The event is
 * subscribed in the constructor, so AddMenuContribution must run before the first history change,
 * because UpdateMenuItems dereferences the item fields.
 */
using System;
using System.Windows.Forms;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.explorer.notification.data;
using com.ibm.team.explorer.notification.events;
using com.ibm.team.explorer.notification.handlers;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.scm.ui;

namespace com.ibm.team.explorer.notification.menucontributions
{
    internal sealed class CurrentWorkAreaContribution
    {
        /// <summary>
        /// Every item update and click action is marshalled onto this dispatcher's thread.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;

        private readonly ShellNotificationData _notificationData;

        /// <summary>
        /// Parent item for refresh, separator and reload; hiding it together with _separator hides
        /// the whole group.
        /// </summary>
        private ToolStripItem _manageWorkArea;
        private ToolStripItem _reloadWorkArea;
        private ToolStripItem _refreshWorkArea;
        private ToolStripItem _refreshWorkAreaSeparator;
        private ToolStripItem _separator;

        /// <summary>
        /// Starts false, so the items stay hidden until ChangeMode(true) is called.
        /// </summary>
        private bool _isBasicMode;

        public CurrentWorkAreaContribution(System.Windows.Threading.Dispatcher d, ShellNotificationData notificationData)
        {
            _dispatcher = d;
            _notificationData = notificationData;

            // Each history change re-reads the working sandbox into the item Tags and recomputes
            // visibility.
            SandboxDataProvider.DefaultInstance.SandboxHistoryChanged += OnSandboxHistoryChanged;
        }

        void OnSandboxHistoryChanged(object sender, EventArgs e)
        {
            UpdateMenuItems();
        }

        public void AddMenuContribution(ContextMenuStrip strip)
        {
            _reloadWorkArea = new ToolStripMenuItem(RTCShellNotificationResources.Reload);
            _reloadWorkArea.Click += _reloadWorkArea_Click;

            _refreshWorkArea = new ToolStripMenuItem(RTCShellNotificationResources.Refresh);
            _refreshWorkArea.Click += _refreshWorkArea_Click;

            _refreshWorkAreaSeparator = new ToolStripSeparator();
            // Submenu order is Refresh, separator, Reload.
            var items = new ToolStripItem[] { _refreshWorkArea, _refreshWorkAreaSeparator, _reloadWorkArea };
            _manageWorkArea = new ToolStripMenuItem(RTCShellNotificationResources.ManageWorkArea, null, items);

            strip.Items.Add(_manageWorkArea);
            // Windows Forms turns the text "-" into a separator item.
            _separator = strip.Items.Add("-");

            // Because _isBasicMode is still false here, the new items start hidden.
            UpdateMenuItems();
        }

        private void _refreshWorkArea_Click(object sender, EventArgs e)
        {
            // BeginInvoke queues the work without waiting, so the Tag is read when the work runs,
            // not at the moment of the click.
            _dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                var sandbox = _refreshWorkArea.Tag as SandboxWorkingCopy;
                // Without a usable sandbox the click does nothing.
                if (!SandboxDataProvider.DefaultInstance.IsNullOrEmptySandbox(sandbox))
                {
                    SandboxEventHandler.OnRefreshSandboxEvent(sender, new WorkAreaEventArgs() { SandboxPath = sandbox.DisplayName });
                }
            }));
        }

        private void _reloadWorkArea_Click(object sender, EventArgs e)
        {
            _dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                var sandbox = _reloadWorkArea.Tag as SandboxWorkingCopy;
                if (!SandboxDataProvider.DefaultInstance.IsNullOrEmptySandbox(sandbox))
                {
                    SandboxEventHandler.OnReloadSandboxEvent(sender, new WorkAreaEventArgs() { SandboxPath = sandbox.DisplayName });
                }
            }));
        }

        private void UpdateMenuItems()
        {
            // Data is set before visibility, so a visible item already carries the current
            // sandbox.
            SetMenuItemData();
            SetMenuItemVisibility();
        }

        private void SetMenuItemData()
        {
            // Invoke blocks until the dispatcher runs this, and both items share the same sandbox
            // object.
            _dispatcher.Invoke(new System.Threading.ThreadStart(() =>
            {
                var sb = SandboxDataProvider.DefaultInstance.GetWorkingSandbox();
                _refreshWorkArea.Tag = sb;
                _reloadWorkArea.Tag = sb;
            }));
        }

        private void SetMenuItemVisibility()
        {
            _dispatcher.Invoke(new System.Threading.ThreadStart(() =>
            {
                // Items show only in basic mode with a non-empty working sandbox; in basic mode
                // with an empty sandbox, or in any other mode, they are hidden.
                if (_isBasicMode)
                {
                    if (SandboxDataProvider.DefaultInstance.IsEmptyWorkingSandbox())
                    {
                        ChangeMenuItemsVisibility(false);
                    }
                    else
                    {
                        ChangeMenuItemsVisibility(true);
                    }
                }
                else
                {
                    ChangeMenuItemsVisibility(false);
                }
            }));
        }

        public void ChangeMode(bool isBasicMode)
        {
            _isBasicMode = isBasicMode;
            UpdateMenuItems();
        }

        private void ChangeMenuItemsVisibility(bool visibility)
        {
            // Called from inside SetMenuItemVisibility's Invoke, this nested Invoke runs directly
            // because it is already on the dispatcher thread.
            _dispatcher.Invoke(new System.Threading.ThreadStart(() =>
            {
                _refreshWorkArea.Visible = visibility;
                _refreshWorkAreaSeparator.Visible = visibility;
                _reloadWorkArea.Visible = visibility;
                _manageWorkArea.Visible = visibility;
                _separator.Visible = visibility;
            }));
        }
    }
}
