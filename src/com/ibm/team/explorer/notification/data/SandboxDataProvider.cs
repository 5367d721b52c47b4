/*
 * Tells the tray menu which sandbox is the working one and which were used before, and signals
 * when either may have changed. One lazily created instance subscribes in its constructor to the
 * filesystem mediator's connect and disconnect events and to the history manager's event for a
 * group's history nodes being removed. It relays each of these as SandboxHistoryChanged with empty
 * arguments. The history comes from the history manager's day map, the working sandbox comes from
 * the sync cache, and sandboxes are matched by display name.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.explorer.notification.data
{
    /// <summary>
    /// The sandboxes (work areas) the tray menu offers: the working sandbox and the recently used
    /// ones, most recent first. SandboxHistoryChanged is raised when the working sandbox or the
    /// history changes.
    /// </summary>
    internal sealed class SandboxDataProvider
    {
        /// <summary>
        /// Guards lazy creation so that racing first reads build one instance and the constructor's
        /// subscriptions happen once.
        /// </summary>
        private static readonly object LockObj = new object();
        private static SandboxDataProvider _instance;

        public event EventHandler SandboxHistoryChanged;

        public static SandboxDataProvider DefaultInstance
        {
            get
            {
                lock (LockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new SandboxDataProvider();
                    }
                    return _instance;
                }
            }
        }

        private SandboxDataProvider()
        {
            FilesystemEventMediator.DefaultInstance.SandboxConnected += OnSandboxChanged;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += OnSandboxChanged;
            SandboxHistoryManager.DefaultInstance.AllSandboxHistoryNodesRemovedForAGroup += OnHistoryChanged;
        }

        /// <summary>
        /// The connect or disconnect arguments are dropped, so listeners learn only that something
        /// changed and must read the data again.
        /// </summary>
        private void OnSandboxChanged(object sender, SandboxEventArgs e)
        {
            OnHistoryChanged(sender, e);
        }

        private void OnHistoryChanged(object sender, EventArgs e)
        {
            // Copying the delegate first means that a listener removed between the check and the
            // call cannot leave a null to invoke.
            EventHandler handler = SandboxHistoryChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The sandboxes of the history, most recently used first.
        /// </summary>
        public IList<SandboxWorkingCopy> GetMRUSandboxes()
        {
            List<SandboxWorkingCopy> result = new List<SandboxWorkingCopy>();
            Dictionary<int, List<SandboxWorkingCopy>> map = SandboxHistoryManager.DefaultInstance.GetMapOnDays();
            List<int> days = new List<int>(map.Keys);
            // Day keys go in ascending order, and each day's list keeps the manager's order; for
            // keys 3, 0 and 1 the lists of 0, 1 and 3 follow each other. An empty map gives an
            // empty list, and a sandbox listed under two days appears twice.
            days.Sort();
            foreach (int day in days)
            {
                result.AddRange(map[day]);
            }
            return result;
        }

        /// <summary>
        /// The sandbox the client works in now, or null.
        /// </summary>
        public SandboxWorkingCopy GetWorkingSandbox()
        {
            return SyncCache.Instance.CurrentSandbox;
        }

        public bool IsWorkingSandbox(SandboxWorkingCopy sandbox)
        {
            SandboxWorkingCopy working = GetWorkingSandbox();
            // False when either side is null or has no display name, so two unnamed sandboxes
            // never count as the same.
            return !IsNullOrEmptySandbox(sandbox) && !IsNullOrEmptySandbox(working)
                && ResilientPath.Equals(working.DisplayName, sandbox.DisplayName);
        }

        public bool IsNullOrEmptySandbox(SandboxWorkingCopy sandbox)
        {
            return sandbox == null || string.IsNullOrEmpty(sandbox.DisplayName);
        }

        public bool IsEmptyWorkingSandbox()
        {
            return IsNullOrEmptySandbox(GetWorkingSandbox());
        }
    }
}
