/*
 * Builds a submenu listing up to ten most-recently-used sandboxes, with a disabled placeholder
 * shown when the list is empty, and rebuilds the list whenever the sandbox provider reports a
 * history change. AddMenuContribution creates the placeholder and submenu on the dispatcher. The
 * history handler removes the old entries, RecomputeWorkAreaMenuItems disposes them and builds new
 * ones from GetMRUSandboxes, and the handler adds those back. Each entry carries its sandbox in
 * Tag, and clicking it raises a set-sandbox event with the display name. ChangeMode stores the
 * mode and shows the group only in basic mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.explorer.notification.data;
using com.ibm.team.explorer.notification.events;
using com.ibm.team.explorer.notification.handlers;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.explorer.utils;


namespace com.ibm.team.explorer.notification.menucontributions
{
    internal sealed class WorkAreaMenuContribution
    {
        private readonly Dispatcher _dispatcher;
        private readonly ShellNotificationData _notificationData;

        private ToolStripItem _exploreWorkArea;
        /// <summary>
        /// Only the sandbox entries currently in the submenu; the placeholder is held separately.
        /// The list is replaced wholesale on each recompute.
        /// </summary>
        private List<ToolStripItem> _mruWorkAreas;
        private ToolStripItem _noWorkAreas;
        private ToolStripItem _separator;

        private bool _isBasicMode;
        /// <summary>
        /// Upper bound on sandbox entries shown.
        /// </summary>
        private static readonly int MAX_SANDBOXES = 10;

        public WorkAreaMenuContribution(Dispatcher d, ShellNotificationData notificationData)
        {
            _dispatcher = d;
            _notificationData = notificationData;
            _mruWorkAreas = new List<ToolStripItem>();

            SandboxDataProvider.DefaultInstance.SandboxHistoryChanged += SandboxHistoryChangedHandler;
        }

        private void SandboxHistoryChangedHandler(object sender, EventArgs eventArgs)
        {
            var exploreWorkAreaMenuItem = _exploreWorkArea as ToolStripMenuItem;
            // Returns when AddMenuContribution has not run yet or the submenu was disposed, so a
            // missing or dead menu is never touched.
            if (exploreWorkAreaMenuItem == null || exploreWorkAreaMenuItem.IsDisposed)
            {
                return;
            }

            // Runs synchronously on the dispatcher; any error is traced and not rethrown.
            _dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                try
                {
                    // The old entries must leave the submenu before Recompute replaces the list's
                    // contents, or they could no longer be found.
                    foreach (var item in _mruWorkAreas)
                    {
                        exploreWorkAreaMenuItem.DropDownItems.Remove(item);
                    }
                    RecomputeWorkAreaMenuItems();
                    // New entries are appended after the placeholder, which stays first.
                    exploreWorkAreaMenuItem.DropDownItems.AddRange(_mruWorkAreas.ToArray());
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "error updating work area menu items");
                    RTCTrace.Exception(ex);
                }
            }));
        }

        public void AddMenuContribution(ContextMenuStrip strip)
        {
            _dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                try
                {
                    // Disabled, so the placeholder cannot be clicked.
                    _noWorkAreas = new ToolStripMenuItem(RTCShellNotificationResources.NoWorkAreas)
                    {
                        Enabled = false
                    };
                    var items = new List<ToolStripItem>() { _noWorkAreas };
                    // Needs _noWorkAreas assigned first, since Recompute sets its visibility.
                    RecomputeWorkAreaMenuItems();
                    items.AddRange(_mruWorkAreas);
                    _exploreWorkArea = new ToolStripMenuItem(RTCShellNotificationResources.OpenWorkAreas, null, items.ToArray());
                    strip.Items.Add(_exploreWorkArea);
                    _separator = strip.Items.Add("-");
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "error updating work area menu items");
                    RTCTrace.Exception(ex);
                }
            }));
        }

        private void RecomputeWorkAreaMenuItems()
        {
            // dispose all current display items
            foreach (var item in _mruWorkAreas)
            {
                // Old entries are disposed before the list is cleared, because after that nothing
                // references them.
                item.Dispose();
            }
            _mruWorkAreas.Clear();
            _mruWorkAreas.AddRange(GetMRUWorkAreaMenuItems());
            // The placeholder shows only when no sandbox entry was built.
            _noWorkAreas.Visible = (_mruWorkAreas.Count == 0);
        }

        private IList<ToolStripItem> GetMRUWorkAreaMenuItems()
        {
            // Menu order follows the order of this list.
            var list = SandboxDataProvider.DefaultInstance.GetMRUSandboxes();
            var items = new List<ToolStripItem>();

            var i = 0;
            foreach (var item in list)
            {
                // Sandboxes with a null or empty display name are skipped and do not count toward
                // the cap.
                if (!string.IsNullOrEmpty(item.DisplayName))
                 {
                    var menuItemText = item.DisplayName;
                    // Names over 100 characters become the first 99 plus "...", so a 150-character
                    // name shows 102 characters; a 100-character name is shown whole, and the
                    // tooltip always has the full name.
                    if (item.DisplayName.Length > 100)
                    {
                        menuItemText = item.DisplayName.Substring(0, 99);
                        menuItemText += "...";
                    }
                     var menuItem = new ToolStripMenuItem(menuItemText) {ToolTipText = item.DisplayName};
                    
                    // The working sandbox gets a distinct icon.
                    if (SandboxDataProvider.DefaultInstance.IsWorkingSandbox(item))
                    {
                        menuItem.Image = ExplorerImageCollection.GetImage("set-sandbox-menu.ico");
                    }
                    else
                    {
                        menuItem.Image = ExplorerImageCollection.GetImage("sandbox_obj.gif");
                    }
                    menuItem.Tag = item;
                    menuItem.Click += SandboxMenuItemClick;
                    items.Add(menuItem);

                    // Only added entries are counted, so the loop stops after the tenth one.
                    i++;
                    if (i >= MAX_SANDBOXES)
                        break;
                }
            }

            return items;
        }

        /// <summary>
        /// If the sender or Tag is not the expected type, the null dereference throws, and the
        /// exception is only traced.
        /// </summary>
        private static void SandboxMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                var menuItem = sender as ToolStripItem;
                var sandbox = menuItem.Tag as SandboxWorkingCopy;
                SandboxEventHandler.OnSetSandboxEvent(sender, new WorkAreaEventArgs() { SandboxPath = sandbox.DisplayName });
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        public void ChangeMode(bool isBasicMode)
        {
            _isBasicMode = isBasicMode;
            SetMenuItemsVisibility();
        }

        public void SetMenuItemsVisibility()
        {
            // In basic mode the placeholder reappears only when there are no entries.
            if (_isBasicMode)
            {
                _noWorkAreas.Visible = (_mruWorkAreas.Count == 0);
                ChangeMenuItemsVisibility(true);
            }
            else
            {
                _noWorkAreas.Visible = false;
                ChangeMenuItemsVisibility(false);
            }
        }

        /// <summary>
        /// Toggles the submenu, its entries and the separator; the placeholder's visibility is left
        /// to the callers.
        /// </summary>
        public void ChangeMenuItemsVisibility(bool visibility)
        {
            _exploreWorkArea.Visible = visibility;
            foreach (var item in _mruWorkAreas)
            {
                item.Visible = visibility;
            }
            _separator.Visible = visibility;
        }
    }
}
