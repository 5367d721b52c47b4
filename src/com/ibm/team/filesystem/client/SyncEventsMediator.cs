using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Process-wide hub through which the sync cache tells views about the current copy file
    /// area: the sync view, the status of paths and projects, scheduled refreshes, loaded and
    /// dirty components, flow targets and sandbox corruption. Each handler runs on the raising
    /// thread; one failing handler is traced and does not stop the others.
    /// </summary>
    public class SyncEventsMediator
    {
        public class SyncViewEventArgs : EventArgs
        {
            /// <summary>
            /// The copy file area the sync view is for.
            /// </summary>
            public String CFA { get; private set; }

            /// <summary>
            /// The new sync view; null when the copy file area is unset or not yet read.
            /// </summary>
            public SyncViewDTO SyncViewDTO { get; private set; }

            public SyncViewEventArgs(String cfa, SyncViewDTO syncViewDTO)
            {
                this.CFA = cfa;
                this.SyncViewDTO = syncViewDTO;
            }
        }

        public class SyncStatusEventArgs : EventArgs
        {
            /// <summary>
            /// Paths whose status changed (relative to the copy file area), or null.
            /// </summary>
            public readonly List<String> resourcePaths;

            /// <summary>
            /// Projects whose every node must be refreshed, or null.
            /// </summary>
            public readonly List<Object> pscp2Projects;

            /// <summary>
            /// The paths that were ignored before an ignore refresh, or null.
            /// </summary>
            public readonly List<String> ignoredResources;

            /// <summary>
            /// True when the lock decorations must be read again.
            /// </summary>
            public readonly bool updateLocks;

            public SyncStatusEventArgs(List<String> resourcePaths, List<Object> pscp2Projects, List<String> ignoredResources, bool updateLocks)
            {
                this.resourcePaths = resourcePaths;
                this.pscp2Projects = pscp2Projects;
                this.ignoredResources = ignoredResources;
                this.updateLocks = updateLocks;
            }
        }

        public class ScheduledUpdatesEventArgs : EventArgs
        {
            public String CFA { get; private set; }

            /// <summary>
            /// A refresh of the sync view is queued.
            /// </summary>
            public bool SyncView { get; private set; }

            /// <summary>
            /// A refresh of the ignored resources is queued.
            /// </summary>
            public bool IgnoredResources { get; private set; }

            /// <summary>
            /// A refresh of the locked resources is queued.
            /// </summary>
            public bool LockedResources { get; private set; }

            public ScheduledUpdatesEventArgs(String cfa, bool syncView, bool ignoredResources, bool lockedResources)
            {
                this.CFA = cfa;
                this.SyncView = syncView;
                this.IgnoredResources = ignoredResources;
                this.LockedResources = lockedResources;
            }
        }

        public class LoadedComponentsEventArgs : EventArgs
        {
            public String CFA { get; private set; }

            /// <summary>
            /// Every component now loaded in the copy file area; empty when it was unset.
            /// </summary>
            public List<LoadedComponent> LoadedComponents { get; private set; }

            public LoadedComponentsEventArgs(String cfa, List<LoadedComponent> loadedComponents)
            {
                this.CFA = cfa;
                this.LoadedComponents = loadedComponents;
            }
        }

        public class DirtyComponentsEventArgs : EventArgs
        {
            public String CFA { get; private set; }

            /// <summary>
            /// Components with incoming or outgoing changes, in the loaded workspace and in its
            /// incoming flow target.
            /// </summary>
            public List<LoadedComponent> DirtyComponents { get; private set; }

            /// <summary>
            /// The loaded workspaces the components come from.
            /// </summary>
            public List<WorkspaceWrapper> ComponentSourceList { get; private set; }

            /// <summary>
            /// The flow targets of the loaded workspaces and components.
            /// </summary>
            public List<TargetWorkspace> ComponentTargetList { get; private set; }

            public DirtyComponentsEventArgs(String cfa, List<LoadedComponent> dirtyComponents, List<WorkspaceWrapper> componentSourceList, List<TargetWorkspace> componentTargetList)
            {
                this.CFA = cfa;
                this.DirtyComponents = dirtyComponents;
                this.ComponentSourceList = componentSourceList;
                this.ComponentTargetList = componentTargetList;
            }
        }

        public class SyncTargetsChangedEventArgs : EventArgs
        {
            public String CFA { get; private set; }

            public List<TargetWorkspace> TargetWorkspaces { get; private set; }

            public SyncTargetsChangedEventArgs(String cfa, List<TargetWorkspace> targetWorkspaces)
            {
                this.CFA = cfa;
                this.TargetWorkspaces = targetWorkspaces;
            }
        }

        public class SandboxCorruptionEventArgs : EventArgs
        {
            public String Sandbox { get; private set; }

            public SandboxCorruptionEventArgs(String sandbox)
            {
                this.Sandbox = sandbox;
            }
        }

        public delegate void SyncViewHandler(Object sender, SyncViewEventArgs e);
        public delegate void SyncStatusHandler(Object sender, SyncStatusEventArgs e);
        public delegate void ScheduledUpdatesHandler(Object sender, ScheduledUpdatesEventArgs e);
        public delegate void LoadedComponentsHandler(Object sender, LoadedComponentsEventArgs e);
        public delegate void DirtyComponentsHandler(Object sender, DirtyComponentsEventArgs e);
        public delegate void SyncTargetsChangedHandler(Object sender, SyncTargetsChangedEventArgs e);
        public delegate void SandboxCorruptionHandler(Object sender, SandboxCorruptionEventArgs e);

        public event SyncViewHandler SyncViewEvent;
        public event SyncStatusHandler SyncStatusEvent;
        public event ScheduledUpdatesHandler ScheduledUpdatesEvent;
        public event LoadedComponentsHandler LoadedComponentsEvent;
        public event DirtyComponentsHandler DirtyComponentsEvent;
        public event SyncTargetsChangedHandler SyncTargetsChangedEvent;
        public event SandboxCorruptionHandler SandboxCorruptionEvent;
        public event SandboxCorruptionHandler SandboxMigrationEvent;

        private static readonly SyncEventsMediator instance = new SyncEventsMediator();

        private readonly Object lockLastSyncView = new Object();
        private bool syncViewRaised = false;
        private SyncViewDTO lastSyncView = null;

        private SyncEventsMediator() { }

        public static SyncEventsMediator DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raises the sync view event unless the given sync view is the one raised last (two nulls
        /// count as the same). Returns whether it was raised.
        /// </summary>
        public bool RaiseSyncViewEvent(Object sender, String cfa, SyncViewDTO syncView)
        {
            lock (lockLastSyncView)
            {
                if (syncViewRaised && Object.ReferenceEquals(lastSyncView, syncView))
                {
                    return false;
                }
                syncViewRaised = true;
                lastSyncView = syncView;
            }
            Raise(SyncViewEvent, sender, new SyncViewEventArgs(cfa, syncView));
            return true;
        }

        public void RaiseSyncStatusEvent(Object sender, List<String> resourcePaths, List<Object> pscp2Projects, bool updateLocks)
        {
            RaiseSyncStatusEvent(sender, resourcePaths, pscp2Projects, null, updateLocks);
        }

        public void RaiseSyncStatusEvent(Object sender, List<String> resourcePaths, List<Object> pscp2Projects, List<String> ignoredResources, bool updateLocks)
        {
            Raise(SyncStatusEvent, sender, new SyncStatusEventArgs(resourcePaths, pscp2Projects, ignoredResources, updateLocks));
        }

        public void RaiseScheduledUpdatesEvent(Object sender, String cfa, bool syncView, bool ignoredResources, bool lockedResources)
        {
            Raise(ScheduledUpdatesEvent, sender, new ScheduledUpdatesEventArgs(cfa, syncView, ignoredResources, lockedResources));
        }

        public void RaiseLoadedComponentsEvent(Object sender, String cfa, List<LoadedComponent> loadedComponents)
        {
            Raise(LoadedComponentsEvent, sender, new LoadedComponentsEventArgs(cfa, loadedComponents));
        }

        public void RaiseDirtyComponentsEvent(Object sender, String cfa, List<LoadedComponent> dirtyComponents, List<WorkspaceWrapper> componentSourceList, List<TargetWorkspace> componentTargetList)
        {
            Raise(DirtyComponentsEvent, sender, new DirtyComponentsEventArgs(cfa, dirtyComponents, componentSourceList, componentTargetList));
        }

        public void RaiseSyncTargetsChangedEvent(String cfa, List<TargetWorkspace> targetWorkspaces)
        {
            Raise(SyncTargetsChangedEvent, this, new SyncTargetsChangedEventArgs(cfa, targetWorkspaces));
        }

        public void RaiseSandboxCorruptionEvent(Object sender, String sandbox)
        {
            Raise(SandboxCorruptionEvent, sender, new SandboxCorruptionEventArgs(sandbox));
        }

        public void RaiseSandboxMigrationEvent(Object sender, String sandbox)
        {
            Raise(SandboxMigrationEvent, sender, new SandboxCorruptionEventArgs(sandbox));
        }

        private static void Raise(Delegate handlers, Object sender, EventArgs e)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(sender, e);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "SyncEventsMediator: a handler of " + e.GetType().Name + " failed: " + ex);
                }
            }
        }
    }
}
