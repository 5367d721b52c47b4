using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The sandboxes the user has worked in, most recent first, kept in the sandbox history
    /// preferences: the sandbox explorer lists them grouped by the day they were last used. The
    /// per-sandbox settings of the history (flow target display, pending changes filter) are read
    /// and written here too.
    /// </summary>
    public class SandboxHistoryManager
    {
        private static readonly object lockInstance = new object();
        private static SandboxHistoryManager instance;

        private readonly object lockHistory = new object();
        private readonly SandboxHistoryPersistenceManager persistenceManager;
        private List<SandboxWorkingCopy> historyItems;

        /// <summary>
        /// Raised when removing a sandbox has emptied the group of its day.
        /// </summary>
        public event EventHandler AllSandboxHistoryNodesRemovedForAGroup;

        /// <summary>
        /// The history is loaded from the store when the instance is created.
        /// </summary>
        private SandboxHistoryManager()
        {
            persistenceManager = SandboxHistoryPersistenceManager.DefaultInstance;
            historyItems = persistenceManager.GetSandboxHistory();
        }

        public static SandboxHistoryManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxHistoryManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Puts the sandbox at the front of the history with the time it was used, in place of an
        /// earlier entry for the same folder, and stores it.
        /// </summary>
        public void AddHistoryEntry(SandboxWorkingCopy sandbox)
        {
            if (sandbox == null)
            {
                return;
            }
            lock (lockHistory)
            {
                historyItems.RemoveAll(item => ResilientPath.Equals(item.DisplayName, sandbox.DisplayName));
                historyItems.Insert(0, sandbox);
            }
            try
            {
                persistenceManager.StoreSandboxHistoryEntry(sandbox);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "SandboxHistoryManager: the history entry could not be stored - " + e);
            }
        }

        /// <summary>
        /// Forgets the sandbox. When no sandbox of its day is left, AllSandboxHistoryNodesRemovedForAGroup
        /// is raised.
        /// </summary>
        public void RemoveHistoryEntry(SandboxWorkingCopy sandbox)
        {
            if (sandbox == null)
            {
                return;
            }
            bool groupEmptied;
            lock (lockHistory)
            {
                int day = GetAccessedDaysNumber(sandbox.LastUsedTime);
                historyItems.RemoveAll(item => ResilientPath.Equals(item.DisplayName, sandbox.DisplayName));
                groupEmptied = !historyItems.Exists(item => GetGroup(GetAccessedDaysNumber(item.LastUsedTime)) == GetGroup(day));
            }
            try
            {
                persistenceManager.RemoveSandboxHistoryEntry(sandbox);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "SandboxHistoryManager: the history entry could not be removed - " + e);
            }
            if (groupEmptied)
            {
                EventHandler handler = AllSandboxHistoryNodesRemovedForAGroup;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The sandboxes grouped by how many days ago they were last used: 0 today, 1 yesterday,
        /// 2, 3 and 4 days ago, and 5 for anything older. Empty groups are left out.
        /// </summary>
        public Dictionary<int, List<SandboxWorkingCopy>> GetMapOnDays()
        {
            Dictionary<int, List<SandboxWorkingCopy>> map = new Dictionary<int, List<SandboxWorkingCopy>>();
            lock (lockHistory)
            {
                foreach (SandboxWorkingCopy item in historyItems)
                {
                    int group = GetGroup(GetAccessedDaysNumber(item.LastUsedTime));
                    List<SandboxWorkingCopy> items;
                    if (!map.TryGetValue(group, out items))
                    {
                        items = new List<SandboxWorkingCopy>();
                        map.Add(group, items);
                    }
                    items.Add(item);
                }
            }
            return map;
        }

        /// <summary>
        /// Whether the pending changes of the sandbox show all flow targets.
        /// </summary>
        public bool GetShowFlowTargetsForSandbox(string sandbox)
        {
            return persistenceManager.GetShowFlowTargetsForSandbox(sandbox);
        }

        public void SetShowFlowTargetsForSandbox(string sandbox, bool showAllFlowTargets)
        {
            persistenceManager.SetShowFlowTargetsForSandbox(sandbox, showAllFlowTargets);
        }

        /// <summary>
        /// The pending changes filter stored for the sandbox.
        /// </summary>
        public FilterStorageData GetFilterDataForSandbox(string sandbox)
        {
            return persistenceManager.GetFilterDataForSandbox(sandbox);
        }

        private static int GetGroup(int days)
        {
            return (days < 0 || days > 4) ? 5 : days;
        }

        /// <summary>
        /// How many days (in UTC) before today the time stamp lies; the stamp is the decimal text
        /// of DateTime.ToBinary. A stamp that can't be read counts as older than any group.
        /// </summary>
        private static int GetAccessedDaysNumber(string timeStamp)
        {
            long binary;
            if (!long.TryParse(timeStamp, out binary))
            {
                return int.MaxValue;
            }
            DateTime used = DateTime.FromBinary(binary).ToUniversalTime().Date;
            return (int)(DateTime.UtcNow.Date - used).TotalDays;
        }
    }
}
