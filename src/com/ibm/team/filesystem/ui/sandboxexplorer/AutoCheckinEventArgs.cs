/*
 * Carries an automatic check-in's result: the current sandbox's display name, read once at
 * construction, and a copy of the path-to-change map.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    using System;
    using System.Collections.Generic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.ui;

    /// <summary>
    /// Event arguments sent to listeners when an automatic check-in completes.
    /// </summary>
    public sealed class AutoCheckinEventArgs : EventArgs
    {
        public readonly Dictionary<string, UnresolvedFileSyncInfo> _changes = new Dictionary<string, UnresolvedFileSyncInfo>();
        public readonly string _sandbox;

        public AutoCheckinEventArgs(IDictionary<string, UnresolvedFileSyncInfo> changes)
        {
            _sandbox = SyncCache.Instance.CurrentSandbox.DisplayName;
            // Null input leaves _changes empty; otherwise entries go into a dictionary with the
            // default key comparer, so later edits to the caller's map don't show here.
            if (changes == null)
                return;

            foreach (var path in changes.Keys)
            {
                _changes[path] = changes[path];
            }            
        }
    }
}
