/*
 * Caches one sandbox's sync state, as reported by a daemon, and answers status, ignore, lock and
 * change queries about it. SetCurrentCopyFileArea attaches notification handlers whose events add
 * JobKind values to a pending set through ScheduleUpdate. One delayed OperationRunner then calls
 * Callback, which drains that set into Update. Update refreshes ignored resources, locks and the
 * sync view in that order and raises mediator events for the results. Shared fields are guarded by
 * lock(this) or swapped whole by reference. UnsetCurrentCopyFileArea detaches the handlers, waits
 * for the runner to clear, resets the caches and disconnects, while most Get methods fetch a fresh
 * view from the daemon directly.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using StringComparer = System.StringComparer;
using Object = System.Object;

using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.resources;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Implements ISyncCache for a single current sandbox. Initialize and UnsetCurrentCopyFileArea
    /// reset different subsets of the fields. Initialize keeps the loaded, dirty and target sets.
    /// The unset keeps CurrentSandbox, isSolutionShared, the repository and the dirty and target
    /// sets. Each path therefore leaves some state from the previous sandbox in place, and a
    /// maintainer adding a field must decide which reset should handle it.
    /// </summary>
    public class SyncCache_Common: ISyncCache
    {
        /// <summary>
        /// Threshold that LOG compares each message level against. Because it is a constant, it
        /// applies to every instance and cannot be changed at run time; moving it changes which of
        /// the routine messages in this class reach the trace output.
        /// </summary>
        public const TRACING TRACE = TRACING.events;

        /// <summary>
        /// Component id to that component's sync DTO, using the default case-sensitive comparer.
        /// UpdateSyncViewDTO adds every component it sees, loaded or not. GetComponentName,
        /// IsComponentNotLocal and GetLoadedComponent read it without taking the lock.
        /// UnsetCurrentCopyFileArea replaces it with a new dictionary and Initialize clears it in
        /// place.
        /// </summary>
        private Dictionary<String, ComponentSyncDTO> componentId2DTOMap = new Dictionary<String, ComponentSyncDTO>();
        /// <summary>
        /// Pending refresh kinds waiting for the next background run. ScheduleUpdate adds to it,
        /// Callback copies and empties it, UnsetCurrentCopyFileArea empties it, and the IsScheduled
        /// methods read it, all while holding lock(this).
        /// </summary>
        private HashSet<JobKind> queue = new HashSet<JobKind>();
        /// <summary>
        /// Sandbox-relative path to the status flags built by the last sync-view refresh. The
        /// case-insensitive comparer lets a caller's path find the daemon's entry even when the
        /// letter case differs. GetSyncStatus reads it, and UpdateSyncViewDTO replaces the whole
        /// dictionary instead of editing it.
        /// </summary>
        protected Dictionary<String, SyncInfo> path2SyncData = new Dictionary<String, SyncInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Path to the set of project objects registered at that path, case-insensitive like
        /// path2SyncData. Apart from being cleared or replaced on reset, it is only read in this
        /// class and always under lock(this): its keys become the roots of the ignored-resources
        /// query, and its values are flattened into the project lists sent with refresh events.
        /// </summary>
        protected Dictionary<String, HashSet<object>> path2Projects = new Dictionary<String, HashSet<object>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Sandbox-relative folder paths that the daemon reports as ignored. IsIgnored treats each
        /// entry as a prefix of the path being tested. The set uses the default case-sensitive
        /// comparer, unlike the path dictionaries, and each ignored-resources refresh replaces it
        /// by reference.
        /// </summary>
        private HashSet<String> ignoredFolders = new HashSet<String>();
        /// <summary>
        /// Sandbox-relative file paths reported as ignored, matched exactly by IsIgnored with the
        /// default case-sensitive comparer. It is replaced together with ignoredFolders, so a
        /// reader that copies both references gets data from one refresh.
        /// </summary>
        private HashSet<String> ignoredFiles = new HashSet<String>();
        /// <summary>
        /// One LoadedComponent per repository URL, workspace id and component id whose component
        /// DTO reports Loaded in the cached view. UpdateLoadedComponents swaps in a rebuilt set
        /// only when the contents differ. The IsLoaded and GetLoaded methods read it under the
        /// lock.
        /// </summary>
        private HashSet<LoadedComponent> loadedComponents = new HashSet<LoadedComponent>();
        /// <summary>
        /// Components whose workspace is not at its local baseline, plus entries keyed by the
        /// incoming target workspace when that target is not at its incoming baseline.
        /// UpdateDirtyComponents rebuilds it from each sync view, and GetDirtyComponents copies it
        /// out.
        /// </summary>
        private HashSet<LoadedComponent> dirtyComponents = new HashSet<LoadedComponent>();
        /// <summary>
        /// Distinct incoming and outgoing flow targets named by the workspaces and components in
        /// the cached view. Each rebuild is compared with it as a set, so the targets-changed event
        /// fires only when the contents really differ.
        /// </summary>
        private HashSet<TargetWorkspace> targetWorkspaces = new HashSet<TargetWorkspace>();

        /// <summary>
        /// Last plain sync view fetched by UpdateSyncViewDTO. It is null before the first refresh
        /// and after an unset or Initialize. Many lookups, including GetItemId, GetVersionableName
        /// and the flow-target checks, read it directly, without the lock and without a daemon
        /// call.
        /// </summary>
        private SyncViewDTO syncViewDTO;
        /// <summary>
        /// Description text of the cached sync view. UpdateSyncViewDTO sets it when the daemon
        /// returns exactly one description item, and it is cleared when a null sync view event
        /// reports a change.
        /// </summary>
        private String syncViewDescription;

        /// <summary>
        /// Working-copy object built from the sandbox path near the end of SetCurrentCopyFileArea
        /// and handed to FilesystemEventMediator.OnSandboxConnected. Initialize sets it to null,
        /// while UnsetCurrentCopyFileArea leaves it unchanged.
        /// </summary>
        public SandboxWorkingCopy CurrentSandbox { get; private set; }
       
        /// <summary>
        /// Control the adding or removing of a sandbox corruption listener for the current 
        /// SyncToBe daemon.
        /// </summary>
        /// <param name="addListener">True to add a listener, false to remove it.</param>
        /// <param name="monitor">A progress monitor.</param>
        private void AddSandboxCorruptionListener(bool addListener, IProgressMonitor monitor)
        {
            // Every exception from the registration call is swallowed, including a failure to
            // reach the daemon, so neither SetCurrentCopyFileArea nor UnsetCurrentCopyFileArea is
            // interrupted by it. Nothing is traced, so a failed registration leaves no record
            // here.
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                // Registers or unregisters with the default client for the current Sandbox, under
                // the same notification name that SetCurrentCopyFileArea maps to
                // OnSandboxCorruptionEvent. Sandbox must be set when this runs: the set method
                // calls it after assigning Sandbox, and the unset method calls it before clearing
                // Sandbox.
                client.RegisterCorruptionListener(Sandbox,
                    "SandboxCorruptionNotification",
                    addListener,
                    monitor);

            }
            catch
            {                
            }
        }
                
        /// <summary>
        /// Receive a sandbox corruption event.
        /// </summary>
        private void OnSandboxCorruptionEvent(object sender, NotificationEventArgs args)
        {
            // The notification is cast with "as"; a migration request takes precedence over a
            // corruption flag when both are set.
            LOG("SyncCache.OnSandboxCorruptionEvent - raw sandbox corruption event received from daemon", TRACING.events);

            RestCorruptCopyFileAreaEvent corruption = args.notification as RestCorruptCopyFileAreaEvent;

            if (corruption.needsMigration)
            {
                // Both branches pass the backing field, which holds the same value as the Sandbox
                // property, so listeners learn which sandbox the flag belongs to.
                SyncEventsMediator.DefaultInstance.RaiseSandboxMigrationEvent(this, this.sandbox);
            }
            else if (corruption.isCorrupt)
            {
                SyncEventsMediator.DefaultInstance.RaiseSandboxCorruptionEvent(this, this.sandbox);
            }
        }

        /// <summary>
        /// Static and shared by every instance. A larger value folds more notifications into each
        /// background run but leaves the cache stale for longer. A smaller value starts refreshes
        /// sooner and folds fewer notifications together.
        /// </summary>
        private static readonly int DelayMilliseconds = 1000;
        /// <summary>
        /// Exposes the repository chosen through Set_LCSDefaultRepository. The getter returns the
        /// field as it is, so the result is null after Initialize until a URL is set again.
        /// </summary>
        public ITeamRepository LCS_DefaultRepository
		{
            get { return repository; }

			private set { repository = value; }
		}

        /// <summary>
        /// Backing field for LCS_DefaultRepository. UnsetCurrentCopyFileArea does not touch it, so
        /// the chosen repository survives a sandbox switch; only Initialize clears it.
        /// </summary>
        private ITeamRepository repository;

        /// <summary>
        /// current sandbox
        /// </summary>
        public String Sandbox
        {
            // The setter also pushes the value into FilesystemClient.CurrentSandbox. Assigning the
            // backing field directly, as Initialize does, skips that step.
            get { return sandbox; }
            private set
            {
                sandbox = value;
                FilesystemClient.DefaultInstance.CurrentSandbox = sandbox;
            }
        }
        /// <summary>
        /// Backing field for Sandbox. Several methods read it directly, such as IsShared, the path
        /// combining in AreThereAdditionsUnderFolderPath and the contribute-log registration, and
        /// they see the same value as the property.
        /// </summary>
        private String sandbox;

        /// <summary>
        /// Runner for the current or pending background refresh. ScheduleUpdate creates one only
        /// while the field is null, Callback's finally block sets it back to null, and
        /// UnsetCurrentCopyFileArea polls it until it is null, which is how the unset waits for a
        /// run to finish.
        /// </summary>
        private OperationRunner<object, object> operationRunner;

        /// <summary>
        /// Solution file path made relative to the sandbox by SetSolutionPathName. GetSyncStatus
        /// compares it with the requested relative path to add the solution flags; null means no
        /// solution is recorded.
        /// </summary>
        protected String relativeSolutionPathName;

        /// <summary>
        /// Becomes true the first time SetSolutionPathName records a path. Together with
        /// relativeSolutionPathName, it lets a repeat call with the same path return early.
        /// Initialize resets it, but UnsetCurrentCopyFileArea does not.
        /// </summary>
        protected bool isSolutionShared;

        /// <summary>
        /// Returns the set the field holds now, not a copy. A later ignored-resources refresh
        /// assigns a new set to the field, so a caller that keeps this reference goes on seeing the
        /// older contents. Initialize, by contrast, clears the current set in place.
        /// </summary>
        public HashSet<String> IgnoredFolders
        {
            get { return ignoredFolders; }
        }


        /// <summary>
        /// Behaves like IgnoredFolders, for files: the current set is returned by reference, and it
        /// becomes stale once a refresh swaps in a new set.
        /// </summary>
        public HashSet<String> IgnoredFiles
        {
            get { return ignoredFiles; }
        }


        /// <summary>
        /// The field initialisers create every collection, so lookups work on a new instance at
        /// once. Nothing is connected until SetCurrentCopyFileArea is called.
        /// </summary>
        public SyncCache_Common()
        {
        }

        /// <summary>
        /// initialize cache 
        /// </summary>
        public void Initialize()
        {
            // Resets the instance for reuse. Most dictionaries and ignore sets are cleared rather
            // than replaced, so references handed out earlier see them emptied. Nothing here takes
            // the lock or removes listeners from the notification channel.
            CurrentSandbox = null;
            syncViewDTO = null;
            syncViewDescription = null;
            componentId2DTOMap.Clear();
            sandbox = null;
            // Dropping the reference does not cancel a run already scheduled on the runner. That
            // run still executes, and its Update returns early because the sandbox field was set
            // to null just above.
            operationRunner = null;
            // A new set is assigned here, whereas the other collections in this method are cleared
            // in place.
            queue = new HashSet<JobKind>();
            path2SyncData.Clear();
            path2Projects.Clear();
            IgnoredFolders.Clear();
            IgnoredFiles.Clear();
            relativeSolutionPathName = null;
            isSolutionShared = false;
            // The repository is reset here, whereas UnsetCurrentCopyFileArea keeps it.
            this.repository = null;
        }




        /// <summary>
        /// LOG
        /// </summary>
        /// <param name="msg"></param>
        public static void LOG(String msg, TRACING level)
        {
            // Messages are written only when their level is at or above TRACE (events); the many
            // calls with TRACING.all are filtered by this comparison.
            if (level >= TRACE)
            {
                // Every message is written at Info level, whatever TRACING level was passed; the
                // level only decides whether the message is written at all.
                RTCTrace.Msg(TraceLevel.Info, msg);
            }
        }


        /// <summary>
        /// GetSyncView
        /// </summary>
        /// <returns></returns>
        public SyncViewDTO GetSyncView()
        {
            return syncViewDTO;
        }


        /// <summary>
        /// GetSyncViewDescription
        /// </summary>
        /// <returns></returns>
        public String GetSyncViewDescription()
        {
            // Reflects the last refresh. It is null when the daemon returned no description item
            // or more than one, and also after a null sync view event that the mediator reports as
            // a change.
            return syncViewDescription;
        }

        /// <summary>
        /// Builds a readable summary of the pending changes of the current sandbox.
        /// </summary>
        /// <returns></returns>
        public String GetSandboxSyncStatus()
        {
            // All the work runs inside this try, so a failure in the daemon query or in formatting
            // is traced as an error and null is returned. Callers therefore get one of three
            // results: the built text, the no-pending-changes text, or null.
            try
            {
                // Each line ends with a newline and four spaces of indentation. The separator
                // follows every non-empty line, including the last one, so the result ends with it
                // whenever any count is positive.
                String lineSeparator = "\n    ";
                String space = " ";

                // The counts come from a fresh daemon query for the current Sandbox rather than
                // from syncViewDTO, so they are available before the first background refresh
                // finishes. If the query fails, the catch below turns the failure into a null
                // result.
                SyncStatusDTO syncStatus = FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(Sandbox);
                int collisions = syncStatus.NCollision;
                int componentChanges = syncStatus.NComponentChanges;
                int conflicts = syncStatus.NConflict;
                int incoming = syncStatus.NIncoming;
                int incomingBaselines = syncStatus.NIncomingBaselines;
                // NLocal counts the unresolved local changes; they start the first line, followed
                // by conflicts.
                int unresolved = syncStatus.NLocal;
                int outgoing = syncStatus.NOutgoing;
                int outgoingBaselines = syncStatus.NOutgoingBaselines;

                // Lines appear in a fixed order: unresolved and conflicts, outgoing and outgoing
                // baselines, incoming with collisions and incoming baselines, then component
                // changes. Example: outgoing 2, outgoing baselines 1 and every other count 0 give
                // the OUTGOING_CHANGES text formatted with 2, the comma separator, a space,
                // ONE_OUTGOING_BASELINE, and then the line separator.
                StringBuilder status = new StringBuilder();

                // Within a line, the comma goes only between items that are present. For example,
                // 0 unresolved and 2 conflicts gives just the conflicts text, with no leading
                // comma.
                if (unresolved > 0)
                {
                    AddUnresolvedStatus(unresolved, status);
                    if (conflicts > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(space);
                        AddConflictStatus(status, conflicts);
                    }
                    status.Append(lineSeparator);
                }
                else if (conflicts > 0)
                {
                    AddConflictStatus(status, conflicts);
                    status.Append(lineSeparator);
                }

                if (outgoing > 0)
                {
                    // The outgoing line follows the same pattern as the first line: a leading
                    // item, an optional second item after a comma and a space, and a separator
                    // only when something was written.
                    AddOutgoingStatus(status, outgoing);
                    if (outgoingBaselines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(space);
                        AddOutgoingBaselineStatus(status, outgoingBaselines);
                    }
                    status.Append(lineSeparator);
                }
                else if (outgoingBaselines > 0)
                {
                    AddOutgoingBaselineStatus(status, outgoingBaselines);
                    status.Append(lineSeparator);
                }

                // Collisions and incoming baselines share the incoming line even when there are no
                // incoming changes, which is why this branch is nested three ways.
                if (incoming > 0)
                {
                    // Example: incoming 1, collisions 3 and incoming baselines 0 give
                    // ONE_INCOMING_CHANGE, the comma and a space, then POTENTIAL_CONFLICTS
                    // formatted with 3, and then the separator.
                    AddIncomingStatus(status, incoming);
                    if (collisions > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(space);
                        AddCollisionStatus(status, collisions);
                    }
                    if (incomingBaselines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(space);
                        AddIncomingBaselineStatus(status, incomingBaselines);
                    }
                    status.Append(lineSeparator);
                }
                else if (collisions > 0)
                {
                    AddCollisionStatus(status, collisions);
                    if (incomingBaselines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(space);
                        AddIncomingBaselineStatus(status, incomingBaselines);
                    }
                    status.Append(lineSeparator);
                }
                else if (incomingBaselines > 0)
                {
                    // Incoming baselines still get a line of their own when there are no incoming
                    // changes and no collisions.
                    AddIncomingBaselineStatus(status, incomingBaselines);
                    status.Append(lineSeparator);
                }

                if (componentChanges > 0)
                {
                    // Component changes always take a line of their own and come last.
                    AddCompChangeStatusStatus(status, componentChanges);
                    status.Append(lineSeparator);
                }

                String result = status.ToString();
                // The builder stays empty only when every count is zero or negative, because each
                // helper appends nothing for those values. The no-pending-changes resource text is
                // then returned instead of an empty string.
                if (String.IsNullOrEmpty(result))
                {
                    return FilesystemClientResources.NO_PENDING_CHANGES;
                }
                return result;
            }
            catch (System.Exception e)
            {
                // The exception text is added to the trace message, and the caller receives null
                // instead of the exception.
                RTCTrace.Msg(TraceLevel.Error, "error getting sandbox sync status " + e);
                return null;
            }
        }

        /// <summary>
        /// The per-kind helpers all use the singular resource for 1 and the formatted plural for
        /// more than 1. They append nothing for zero or negative counts.
        /// </summary>
        private void AddCompChangeStatusStatus(StringBuilder status, int compChanges)
        {
            if (compChanges == 1)
            {
                status.Append(FilesystemClientResources.ONE_COMPONENT_CHANGE);
            }
            else if (compChanges > 1)
            {
                status.Append(String.Format(FilesystemClientResources.COMPONENT_CHANGES, compChanges));
            }
        }

        private void AddConflictStatus(StringBuilder status, int conflicts)
        {
            if (conflicts == 1)
            {
                status.Append(FilesystemClientResources.ONE_CONFLICT);
            }
            else if (conflicts > 1)
            {
                status.Append(String.Format(FilesystemClientResources.CONFLICTS, conflicts));
            }
        }

        private void AddCollisionStatus(StringBuilder status, int collisions)
        {
            if (collisions == 1)
            {
                status.Append(FilesystemClientResources.ONE_POTENTIAL_CONFLICT);
            }
            else if (collisions > 1)
            {
                status.Append(String.Format(FilesystemClientResources.POTENTIAL_CONFLICTS, collisions));
            }
        }

        private void AddOutgoingBaselineStatus(StringBuilder status, int outgoingBaseines)
        {
            if (outgoingBaseines == 1)
            {
                status.Append(FilesystemClientResources.ONE_OUTGOING_BASELINE);
            }
            else if (outgoingBaseines > 1)
            {
                status.Append(String.Format(FilesystemClientResources.OUTGOING_BASELINES, outgoingBaseines));
            }
        }

        private void AddOutgoingStatus(StringBuilder status, int outgoing)
        {
            if (outgoing == 1)
            {
                status.Append(FilesystemClientResources.ONE_OUTGOING_CHANGE);
            }
            else if (outgoing > 1)
            {
                status.Append(String.Format(FilesystemClientResources.OUTGOING_CHANGES, outgoing));
            }
        }

        /// <summary>
        /// Unlike the other helpers, this one takes the count first and the builder second.
        /// </summary>
        private void AddUnresolvedStatus(int unresolved, StringBuilder status)
        {
            if (unresolved == 1)
            {
                status.Append(FilesystemClientResources.ONE_LOCAL);
            }
            else if (unresolved > 1)
            {
                status.Append(String.Format(FilesystemClientResources.LOCAL, unresolved));
            }
        }

        private void AddIncomingBaselineStatus(StringBuilder status, int incomingBaselines)
        {
            if (incomingBaselines == 1)
            {
                status.Append(FilesystemClientResources.ONE_INCOMING_BASELINE);
            }
            else if (incomingBaselines > 1)
            {
                status.Append(String.Format(FilesystemClientResources.INCOMING_BASELINES, incomingBaselines));
            }
        }

        private void AddIncomingStatus(StringBuilder status, int incoming)
        {
            if (incoming == 1)
            {
                status.Append(FilesystemClientResources.ONE_INCOMING_CHANGE);
            }
            else if (incoming > 1)
            {
                status.Append(String.Format(FilesystemClientResources.INCOMING_CHANGES, incoming));
            }
        }



        /// <summary>
        /// GetCopyFileArea() 
        /// </summary>
        /// <returns></returns>
        public String GetCopyFileArea()
        {
            // Returns the same value as the Sandbox property, or null when no sandbox is attached.
            return Sandbox;
        }

        /// <summary>
        /// GetDefaultRepository
        /// </summary>
        /// <returns></returns>
        public ITeamRepository Get_LCSDefaultRepository()
        {
            // Returns the repository chosen by Set_LCSDefaultRepository, or null after Initialize.
            return LCS_DefaultRepository;
        }

        /// <summary>
        /// Set_LCSDefaultRepository
        /// </summary>
        /// <param name="repositoryUrl"></param>
        public void Set_LCSDefaultRepository(String repositoryUrl)
        {
            // Resolves the URL through the default team repository client and stores the result.
            // The field changes even while a sandbox is attached, and nothing else in this class
            // is refreshed because of it.
            this.repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
        }

        /// <summary>
        /// Switch the sandbox connection.
        /// </summary>
        public void SetCurrentCopyFileArea(String copyFileArea, IProgressMonitor monitor)
        {
            // The progress label depends only on the client's mode of operation. The unset and
            // reset methods make the same choice, each with its own resource strings.
            String operation = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ? FilesystemClientResources.SyncCache_operation_set_workarea : FilesystemClientResources.SyncCache_operation_set_cfa;

            // Five units: one for the unset or the Worked call that replaces it, one for the
            // notification channel, one for the corruption registration, and one after the events.
            // Done in the finally block completes the fifth.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, 5);

            try
            {
                // Re-selecting the same sandbox does nothing, compared case-insensitively like the
                // path maps. This avoids a disconnect and reconnect cycle.
                if (String.Equals(copyFileArea, Sandbox, StringComparison.OrdinalIgnoreCase))
                    return;

                // Logged at TRACING.all, so it appears only when the threshold lets that level
                // through.
                LOG("SyncCache_Common.SetCurrentCopyFileArea - switching from " + Sandbox + " to " + copyFileArea, TRACING.all);

                // Any previous sandbox is fully detached first, including the wait for its
                // background run. Without this the lock block below would throw "Sandbox already
                // set".
                if (Sandbox != null)
                {
                    // This one-unit sub-monitor covers the whole unset, which begins its own seven
                    // units inside it and waits for any background run to finish.
                    UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    // With no previous sandbox, the unit reserved for the unset is marked as done
                    // straight away.
                    monitor.Worked(1);
                }

                lock (this)
                {
                    // The check is repeated under the lock because another thread may have set a
                    // sandbox after the unset above released it.
                    if (!(Sandbox == null))
                    {
                        // Thrown inside the lock; the outer finally still completes the monitor.
                        throw new ArgumentException("Sandbox already set to " + Sandbox);
                    }

                    // When both the argument and Sandbox are null, the early return above is taken
                    // instead. When a sandbox was set and the argument is null, that sandbox has
                    // already been disconnected by the time this exception is thrown.
                    if (copyFileArea == null)
                    {
                        throw new ArgumentException("Sandbox must not be null");
                    }

                    // Sandbox is assigned before the listeners are attached. The handlers all
                    // return early when Sandbox is null, so setting it afterwards could drop
                    // notifications that arrive immediately.
                    Sandbox = copyFileArea;


                    // Each daemon notification kind is mapped to a handler. Most handlers only
                    // enqueue a JobKind, so a burst of notifications collapses into one debounced
                    // update.
                    IClientNotificationChannel channel = FSServiceInterfaceManager.DefaultInstance.GetNotificationChannel(copyFileArea, new SubProgressMonitor(monitor, 1));
                    // Listener names are plain strings. UnsetCurrentCopyFileArea removes listeners
                    // by the same names, so a name changed here must also be changed there.
                    channel.AddListener("SyncViewDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnRefreshSyncViewEvent));
                    channel.AddListener("NewChangeSetDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnNewChangeSetCreatedEvent));
                    channel.AddListener("IgnoredResourcesDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnRefreshIgnoredResourcesEvent));
                    channel.AddListener("LockedResourcesDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnLockedResourcesEvent));
                    // Accept-queue notifications do not go through the job queue. Their handler
                    // refreshes the ports cache directly, in the background.
                    channel.AddListener("AcceptQueueDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnUpdatePortsEvent));
                    // The corruption notification is both listened for on the channel and
                    // registered with the client just below. UnsetCurrentCopyFileArea undoes both
                    // steps.
                    channel.AddListener("SandboxCorruptionNotification", new EventHandler<NotificationEventArgs>(OnSandboxCorruptionEvent));

                    /*
                     * Register for sandbox corruption events.
                     */
                    AddSandboxCorruptionListener(true, new SubProgressMonitor(monitor, 1));

                    /*
                     * register an event listener for the contribute log boolean state.
                     */
                    try
                    {
                        // Reading Instance forces ContributeLogPaths to initialise before the
                        // static registration below. Any failure is only traced, so the sandbox
                        // switch still completes.
                        var contributeLogPaths = ContributeLogPaths.Instance;
                        // The registration reads the backing field, which the property assignment
                        // above has already set to the new sandbox path.
                        ContributeLogPaths.registerEventListener(sandbox);
                    }
                    catch (System.Exception e)
                    {
                        // The failure is only traced, so the rest of the sandbox switch still
                        // runs.
                        RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + e);
                    }
                }

                // send a SyncViewEvent with null to make sure that all the listeners are in a known (unset) state
                bool syncDTOChanged = SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, Sandbox, null);
                // The mediator's return value decides whether the old description is dropped. If
                // it reports no change, the previous description text stays in place.
                if (syncDTOChanged)
                {
                    this.syncViewDescription = null;
                }

                // Projects are copied under the lock and the event is raised outside it, which
                // keeps listener callbacks from running while the cache is locked.
                List<Object> projects = null;
                lock (this)
                {
                    // Every registered project, from every path, is copied into one flat list
                    // while the lock is held.
                    projects = new List<Object>();
                    foreach (HashSet<Object> eolProjectsPerPath in path2Projects.Values)
                    {
                        projects.AddRange(eolProjectsPerPath);
                    }
                }

                // When no projects are registered, no event is sent. Otherwise the list of project
                // objects is passed instead of paths, so listeners refresh the decorations of
                // whole projects.
                if (projects.Count > 0)
                {
                    LOG("SyncCache_Common.SetCurrentCopyFileArea - Sending SyncStatusEvent to refresh " + projects.Count + " project(s)", TRACING.events);
                    SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projects, true);
                }

                // If this check ends the method, the sandbox and its listeners stay attached,
                // while CurrentSandbox, the connected notification and the initial update below
                // are skipped.
                ProgressMonitorUtil.CheckCancel(monitor);

                // Accounts for the fourth of the five progress units begun at the start.
                monitor.Worked(1);

                /*
                 * Set the sandbox working copy, including the CFA
                 * version, for the synctobe daemon.
                 */
                CurrentSandbox = new SandboxWorkingCopy(Sandbox);

                /*
                 * Register this sandbox with the sandbox context, because we are
                 * connecting to it.
                 */
                FilesystemEventMediator.DefaultInstance.OnSandboxConnected(CurrentSandbox);

                // The first load of all three data sets is queued together, so one background run
                // fetches ignored, locked and sync-view data.
                ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO, JobKind.LockedResourcesDTO, JobKind.SyncViewDTO });
            }
            finally
            {
                // Done runs on every exit, including the early return for an unchanged sandbox and
                // the argument exceptions thrown inside the lock.
                monitor.Done();
            }
        }


        /// <summary>
        /// Finds the target item id of a local change by full path within one workspace and
        /// component. The match is the change's SandboxPath concatenated with its Path, with '/'
        /// turned into the platform separator, and the comparison is exact and case-sensitive.
        /// Returns the empty string when nothing matches.
        /// </summary>
        public String GetItemId(String workspaceId, String componentId, String path)
        {
            // The value returned when no change matches, so callers always get a string from this
            // method, never null.
            String itemId = String.Empty;
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                for (int i = 0; i < syncViewDTO.Workspaces.Length; i++)
                {
                    // Workspace ids are compared with ==, which is ordinal and case-sensitive. The
                    // loop does not stop at the first workspace whose id matches, so a later
                    // workspace with the same id is searched too when the first has no match.
                    if (syncViewDTO.Workspaces[i].WorkspaceItemId == workspaceId)
                    {
                        if (syncViewDTO.Workspaces[i].Components != null)
                        {
                            for (int j = 0; j < syncViewDTO.Workspaces[i].Components.Length; j++)
                            {
                                if (syncViewDTO.Workspaces[i].Components[j].ComponentItemId == componentId)
                                {
                                    // Only unresolved local changes are searched; the component's
                                    // conflicts and change sets play no part in this lookup.
                                    if (syncViewDTO.Workspaces[i].Components[j].Unresolved != null)
                                    {
                                        for (int k = 0; k < syncViewDTO.Workspaces[i].Components[j].Unresolved.Length; k++)
                                        {
                                            if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges == null)
                                            {
                                                continue;
                                            }

                                            for (int m = 0; m < syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges.Length; m++)
                                            {
                                                // No separator is inserted between SandboxPath and
                                                // the converted Path. Example on Windows: a
                                                // SandboxPath of X and a Path of /p/a.cs give
                                                // X\p\a.cs, which must equal the given path exactly,
                                                // letter case included.
                                                if (path ==
                                                    (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges[m].SandboxPath +
                                                     syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges[m].Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar))
                                                   )
                                                {
                                                    // The first match wins and returns straight away
                                                    // with the change's target item id.
                                                    itemId = syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges[m].TargetVersionableItemId;
                                                    return itemId;
                                                }
                                            }

                                        }


                                    }

                                }
                            }


                        }

                    }

                }
            }
            return itemId;
        }
        /// <summary>
        /// Clear the current sandbox.
        /// </summary>
        public void UnsetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            // The label is chosen the same way as in SetCurrentCopyFileArea, using the disconnect
            // resource strings.
            String operation = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ? FilesystemClientResources.SyncCache_operation_disconnect_workarea : FilesystemClientResources.SyncCache_operation_disconnect_cfa;

            // Seven units: one for the channel, one for the corruption unregistration, one after
            // the wait, one after the events, and three for the daemon disconnect.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, 7);

            try
            {
                LOG("SyncCache_Common.UnsetCurrentCopyFileArea " + Sandbox, TRACING.all);

                // The listener teardown is done under the same lock that SetCurrentCopyFileArea
                // uses to attach listeners, so a switch cannot interleave an attach with a detach.
                lock (this)
                {
                    // if CFA is already unset, do nothing
                    if (String.IsNullOrEmpty(Sandbox))
                    {
                        // Returning here still passes through the outer finally, so the monitor is
                        // completed even when there is nothing to disconnect.
                        return;
                    }

                    // Pending kinds are dropped so that a run which is already scheduled finds
                    // nothing left to restart with.
                    queue.Clear();

                    // The channel is looked up again from the current Sandbox instead of being
                    // kept from the set call.
                    IClientNotificationChannel channel = FSServiceInterfaceManager.DefaultInstance.GetNotificationChannel(Sandbox, new SubProgressMonitor(monitor, 1));
                    channel.RemoveListener("SyncViewDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnRefreshSyncViewEvent));
                    channel.RemoveListener("IgnoredResourcesDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnRefreshIgnoredResourcesEvent));
                    channel.RemoveListener("LockedResourcesDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnLockedResourcesEvent));
                    channel.RemoveListener("AcceptQueueDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnRemovePortListenerEvent));
                    channel.RemoveListener("NewChangeSetDTORefreshNotification", new EventHandler<NotificationEventArgs>(OnNewChangeSetCreatedEvent));

                    /*
                     * Unregister for sandbox corruption events.
                     */
                    AddSandboxCorruptionListener(false, new SubProgressMonitor(monitor, 1));

                    // The channel listener is removed after the client-side unregistration, the
                    // reverse of the order used when attaching them.
                    channel.RemoveListener("SandboxCorruptionNotification", new EventHandler<NotificationEventArgs>(OnSandboxCorruptionEvent));
                }

                /*
                 * Wait until all the "runs" are completed.
                 */
                while (operationRunner != null)
                {
                    // The wait runs outside the lock, so Callback's finally block can take the
                    // lock and clear operationRunner. The queue was emptied above and the handlers
                    // are removed, so that block normally finds nothing to reschedule, and this
                    // loop ends after the current run.
                    Thread.Sleep(1000);
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // Marks the wait as done, the third of the seven units.
                monitor.Worked(1);

                // The path is saved before Sandbox is cleared because the events, the daemon
                // disconnect and the mediator below still need it. Setting Sandbox to null also
                // pushes null to FilesystemClient.CurrentSandbox through the property setter.
                String copyFileArea = Sandbox;

                Sandbox = null;
                // relativeSolutionPathName is cleared, but isSolutionShared keeps its value. After
                // a later reconnect, a SetSolutionPathName call with a null path therefore returns
                // early, because both relative paths compare equal.
                relativeSolutionPathName = null;
                // Dropping the cached view makes every lookup that reads syncViewDTO return its
                // empty result until the next refresh.
                syncViewDTO = null;

                // The maps and sets are replaced with new instances rather than cleared. Callers
                // that hold the old instances keep a consistent snapshot, and the ignore maps keep
                // their case-insensitive comparers.
                path2SyncData = new Dictionary<String, SyncInfo>(StringComparer.OrdinalIgnoreCase);
                path2Projects = new Dictionary<String, HashSet<Object>>(StringComparer.OrdinalIgnoreCase);
                ignoredFiles = new HashSet<String>();
                ignoredFolders = new HashSet<String>();
                loadedComponents = new HashSet<LoadedComponent>();
                // dirtyComponents and targetWorkspaces are not replaced here. The first refresh
                // after reconnecting therefore compares against the sets from the previous sandbox
                // and raises its events only if they differ.
                componentId2DTOMap = new Dictionary<String, ComponentSyncDTO>();

                // Listeners receive a null sync view for the old sandbox. The description is
                // dropped only if the mediator reports that the view actually changed.
                bool syncDTOChanged = SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, copyFileArea, null);
                if (syncDTOChanged)
                {
                    LOG("SyncCache_Common.UnsetCurrentCopyFileArea - Sending SyncViewEvent with empty dto" , TRACING.events);
                    this.syncViewDescription = null;
                }

                LOG("SyncCache_Common.UnsetCurrentCopyFileArea - Sending LoadedComponentsEvent with empty list", TRACING.events);
                // loadedComponents was just replaced with an empty set, so this announces an empty
                // list for the disconnected sandbox.
                SyncEventsMediator.DefaultInstance.RaiseLoadedComponentsEvent(this, copyFileArea, GetLoadedComponents());

                ProgressMonitorUtil.CheckCancel(monitor);

                // Fourth of the seven units, marked after the events.
                monitor.Worked(1);

                // The daemon connection is closed last, after every listener has been told the
                // sandbox is gone.
                FSServiceInterfaceManager.DefaultInstance.Disconnect(copyFileArea, new SubProgressMonitor(monitor, 3));

                /*
                 * Unregister this sandbox with the sandbox context, because we are
                 * disconnecting from it.
                 */
                FilesystemEventMediator.DefaultInstance.OnSandboxDisconnected(copyFileArea);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Clear the current sandbox and sets it again to force the reconstrution of the sandbox
        /// </summary>
        public void ResetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            // Uses the same label choice as SetCurrentCopyFileArea, with the set resources, even
            // though the first step is an unset.
            String operation = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ? FilesystemClientResources.SyncCache_operation_set_workarea : FilesystemClientResources.SyncCache_operation_set_cfa;

            // Ten units, split evenly: five for the unset and five for the set.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, 10);

            try
            {
                // Captured first, because the unset clears Sandbox. If no sandbox was attached,
                // the captured null makes the set call return at once, since it then equals the
                // null Sandbox.
                String copyFileArea = Sandbox;

                UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 5));
                SetCurrentCopyFileArea(copyFileArea, new SubProgressMonitor(monitor, 5));
            }
            catch (TeamRepositoryException e)
            {
                // Only repository exceptions are traced here, as warnings. The bare throw keeps
                // the original stack trace, and other exception types pass through with no trace
                // entry.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Clear the current sandbox and sets it again to force the reconstrution of the sandbox
        /// </summary>
        public void UnsetCurrentAndSetCopyFileArea(String copyFileArea, IProgressMonitor monitor)
        {
            String operation = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ? FilesystemClientResources.SyncCache_operation_set_workarea : FilesystemClientResources.SyncCache_operation_set_cfa;

            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, 10);

            try
            {
                // Because the unset runs first, passing the path of the current sandbox reconnects
                // it. Calling SetCurrentCopyFileArea alone with that path would return without
                // doing anything.
                UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 5));
                SetCurrentCopyFileArea(copyFileArea, new SubProgressMonitor(monitor, 5));
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Records the solution path relative to the sandbox and raises a status event for it. Both
        /// steps are skipped when no sandbox is set, or when the same path was already recorded as
        /// shared.
        /// </summary>
        public void SetSolutionPathName(String solutionPathName, bool switchedSandbox)
        {
            String newSolutionPathName;
            List<String> solutions;

            lock (this)
            {
                // With no sandbox the path cannot be made relative, so nothing is recorded and no
                // event is raised.
                if (Sandbox == null)
                    return;

                // A null solution path gives a null relative path. That null is still recorded and
                // still marks the solution shared, but no event follows, because the check below
                // needs a non-null path.
                newSolutionPathName = solutionPathName != null ? FilesystemClient.DefaultInstance.GetRelativePath(solutionPathName, Sandbox) : null;
                // String.Equals here is case-sensitive, unlike the path maps, so a change only in
                // case counts as a new solution path.
                if (isSolutionShared && String.Equals(relativeSolutionPathName, newSolutionPathName))
                {
                    return;
                }

                // Both fields are updated under the lock, so a concurrent call with the same path
                // sees the new values and returns early.
                relativeSolutionPathName = newSolutionPathName;
                isSolutionShared = true;
            }

            if (relativeSolutionPathName != null)
            {
                // A one-item path list asks listeners to refresh the status of the solution file
                // only.
                solutions = new List<String>();
                solutions.Add(relativeSolutionPathName);

                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, solutions, null, true);

                // After a sandbox switch, SetCurrentCopyFileArea has already queued an
                // ignored-resources refresh, so a second one is not scheduled.
                if (!switchedSandbox)
                {
                    ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO });
                }
            }
        }


        private void OnRefreshSyncViewEvent(object sender, NotificationEventArgs args)
        {
            // Ignores notifications that arrive while no sandbox is attached. Without this check a
            // refresh would be queued, and Update would then discard it straight away.
            if (Sandbox == null)
                return;

            LOG("SyncCache_Common.OnRefreshSyncViewEvent - raw sync view refresh event received from daemon", TRACING.events);

            // Debug.Assert checks only in builds with DEBUG defined. The payload is not used
            // otherwise, so the notification name alone triggers the refresh.
            Debug.Assert(args.notification is SyncViewDTORefreshEvent);

            // Queues only the sync view; repeated notifications that arrive before the run starts
            // produce a single fetch.
            ScheduleUpdate(new JobKind[] { JobKind.SyncViewDTO });
        }

        private void OnRefreshIgnoredResourcesEvent(object sender, NotificationEventArgs args)
        {
            if (Sandbox == null)
                return;

            LOG("SyncCache_Common.OnRefreshIgnoredResourcesEvent - raw ignored resources refresh event received from daemon", TRACING.events);

            // The same assertion pattern as the sync-view handler: only the payload type is
            // checked, not its content.
            Debug.Assert(args.notification is IgnoredResourcesDTORefreshEvent);

            // Queues an ignored-resources refresh, which queries every registered project root and
            // then refreshes all projects.
            ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO });
        }


        private void OnLockedResourcesEvent(object sender, NotificationEventArgs args)
        {
            if (Sandbox == null)
                return;

            LOG("SyncCache_Common.OnLockedResourcesEvent - raw locked resources refresh event received from daemon", TRACING.events);

            Debug.Assert(args.notification is LockedResourcesDTORefreshEvent);

            // Queues a lock refresh. The fetched data goes into the shared lock cache, not into a
            // field of this class.
            ScheduleUpdate(new JobKind[] { JobKind.LockedResourcesDTO });
        }

        /// <summary>
        /// Refreshes cached port data for the components named in an accept-queue event. The ids
        /// from both lists are merged without duplicates. The event is ignored when no ids are
        /// given, when the workspace is not in the current sync view, or when its repository URL is
        /// empty.
        /// </summary>
        private void OnUpdatePortsEvent(object sender, NotificationEventArgs args)
        {
            if (Sandbox == null)
                return;

            // A notification of another type skips the body but still reaches the trace line at
            // the end, whereas the early returns inside the body skip that line.
            AcceptQueueDTORefreshEvent refreshEvent = args.notification as AcceptQueueDTORefreshEvent;
            if (refreshEvent != null)
            {
                String workspaceId = refreshEvent.workspaceId;

                List<String> componentIdsToRefresh = new List<String>();

                // Ids are merged in order using List.Contains, with the patch ids first. Example:
                // patch ids [A, B] and accept-queue ids [B, C] give [A, B, C].
                if (refreshEvent.componentIdsWithCurrentPatchChanges != null)
                {
                    foreach (String id in refreshEvent.componentIdsWithCurrentPatchChanges)
                    {
                        if (!componentIdsToRefresh.Contains(id))
                        {
                            componentIdsToRefresh.Add(id);
                        }
                    }
                }

                if (refreshEvent.componentIdsWithAcceptQueueChanges != null)
                {
                    foreach (String id in refreshEvent.componentIdsWithAcceptQueueChanges)
                    {
                        if (!componentIdsToRefresh.Contains(id))
                        {
                            componentIdsToRefresh.Add(id);
                        }
                    }
                }

                if (componentIdsToRefresh.Count == 0)
                {
                    return;
                }

                // The workspace is looked up in the cached view, so notifications that arrive
                // before the first sync-view refresh are dropped here.
                WorkspaceSyncDTO wkspSyncDTO = GetWorkspaceDtoFromId(workspaceId);
                if (wkspSyncDTO == null)
                {
                    return;
                }

                String repositoryUrl = wkspSyncDTO.RepositoryUrl;
                String workspaceName = wkspSyncDTO.WorkspaceName;
                // An empty repository URL ends the handler without touching the ports cache.
                if (string.IsNullOrEmpty(repositoryUrl))
                {
                    return;
                }

                // Names line up with componentIdsToRefresh by position. An id not found in the
                // workspace falls back to itself as its display name, so both lists always have
                // the same length.
                List<String> allComponentNames = new List<String>(componentIdsToRefresh.Count);
                foreach (String componentId in componentIdsToRefresh)
                {
                    bool foundComponentName = false;
                    foreach (ComponentSyncDTO comp in wkspSyncDTO.Components)
                    {
                        if (comp.ComponentItemId.Equals(componentId))
                        {
                            allComponentNames.Add(comp.ComponentName);
                            foundComponentName = true;
                        }
                    }
                    if (!foundComponentName)
                    {
                        allComponentNames.Add(componentId);
                    }
                }

                // The refresh is started in the background and this handler returns without
                // waiting; this instance is passed as the last argument.
                PortsDataCache.Instance.RefreshCacheInBackground(
                    repositoryUrl,
                    workspaceId,
                    workspaceName,
                    componentIdsToRefresh,
                    allComponentNames,
                    this);
            }

            LOG("SyncCache_Common.OnUpdatePortsEvent - Update ports refresh event received from daemon", TRACING.events);
        }

        /// <summary>
        /// Any accept-queue notification delivered to this handler empties the whole ports cache
        /// rather than single entries.
        /// </summary>
        private void OnRemovePortListenerEvent(object sender, NotificationEventArgs e)
        {
            // clean the cache in memory every time the acceptqueueevent is raise
            PortsDataCache.Instance.ClearAllPortsData();
        }

        /// <summary>
        /// Only change sets reported in the running state, with both change-set and component ids
        /// present, are forwarded. Workspaces missing from the cached view are skipped, because
        /// their repository URL is unknown.
        /// </summary>
        private void OnNewChangeSetCreatedEvent(object sender, NotificationEventArgs e)
        {
            if (Sandbox == null)
                return;

            LOG("SyncCache_Common.OnNewChangeSetCreatedEvent -new change set refresh event received from daemon", TRACING.events);

            NewChangeSetInSyncViewEvent newChangesetEvent = e.notification as NewChangeSetInSyncViewEvent;
            // Only change sets in the running state are forwarded; the state is compared with
            // Equals against the constant from the REST client constants.
            if (newChangesetEvent != null && newChangesetEvent.state.Equals(IFilesystemRestClientConsts.NewChangeSetInSyncViewState_RUNNING))
            {
                if (!string.IsNullOrEmpty(newChangesetEvent.changeSetId) && !string.IsNullOrEmpty(newChangesetEvent.componentId))
                {
                    // The workspace id decides the repository. A workspace missing from the cached
                    // view, or a null id, yields null, and then nothing is forwarded.
                    String repoURL = GetRepoURLForComponent(newChangesetEvent.componentId, newChangesetEvent.workspaceId);

                    if (!string.IsNullOrEmpty(repoURL))
                    {
                        // The mediator receives the repository URL and the change-set, component
                        // and workspace ids as separate arguments.
                        FilesystemEventMediator.DefaultInstance.OnNewChangeSetAdded(this, repoURL, newChangesetEvent.changeSetId, newChangesetEvent.componentId, newChangesetEvent.workspaceId);
                    }
                }
            }
        }

        /// <summary>
        /// Only the workspace id is used to find the repository; the component id is not consulted.
        /// </summary>
        private String GetRepoURLForComponent(String componentId, String workspspaceId)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                for (int i = 0; i < syncViewDTO.Workspaces.Length; i++)
                {
                    // String Equals is an ordinal, case-sensitive comparison; the first workspace
                    // with this id supplies the URL.
                    if (syncViewDTO.Workspaces[i].WorkspaceItemId.Equals(workspspaceId))
                    {
                        return syncViewDTO.Workspaces[i].RepositoryUrl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first workspace DTO in the cached view that has this id, or null when the
        /// view, its workspace array or a match is missing.
        /// </summary>
        private WorkspaceSyncDTO GetWorkspaceDtoFromId(String workspaceId)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                for (int i = 0; i < syncViewDTO.Workspaces.Length; i++)
                {
                    if (syncViewDTO.Workspaces[i].WorkspaceItemId.Equals(workspaceId))
                    {
                        return syncViewDTO.Workspaces[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The three query methods read the pending queue under the lock. They report work that is
        /// waiting, not work in progress, because Callback empties the queue before running.
        /// </summary>
        public bool IsScheduledUpdateSyncView()
        {
            bool hasChanges;

            lock (this)
            {
                hasChanges = queue.Contains(JobKind.SyncViewDTO);
            }

            return hasChanges;
        }

        public bool IsScheduledUpdateIgnoredResources()
        {
            bool hasChanges;

            lock (this)
            {
                hasChanges = queue.Contains(JobKind.IgnoredResourcesDTO);
            }

            return hasChanges;
        }

        public bool IsScheduledUpdateLockedResources()
        {
            bool hasChanges;

            lock (this)
            {
                hasChanges = queue.Contains(JobKind.LockedResourcesDTO);
            }

            return hasChanges;
        }

        /// <summary>
        /// Callers must hold the lock on this; the queue is read without taking it here.
        /// </summary>
        private void SendScheduledUpdatesEvent()
        {
            bool sync = queue.Contains(JobKind.SyncViewDTO);
            bool ignored = queue.Contains(JobKind.IgnoredResourcesDTO);
            bool locks = queue.Contains(JobKind.LockedResourcesDTO);
            // Each flag says whether that kind is still pending. The event is raised while the
            // caller holds lock(this), so listener code runs under that lock.
            SyncEventsMediator.DefaultInstance.RaiseScheduledUpdatesEvent(this, Sandbox, sync, ignored, locks);
        }



        /// <summary>
        /// Adds the kinds to the pending set and starts at most one delayed runner. Because the
        /// queue is a HashSet, repeated notifications of the same kind within the delay fold into a
        /// single refresh. For example, three SyncViewDTO events inside one second produce one
        /// sync-view fetch.
        /// </summary>
        public void ScheduleUpdate(JobKind[] kinds)
        {
            LOG("SyncCache_Common.ScheduleUpdate", TRACING.all);

            lock (this)
            {
                // A null array is allowed. Callback uses it to restart the runner and republish
                // the queue state without adding a kind.
                if(kinds!=null){
                    // Kinds that repeat within the array, or that are already queued, are absorbed
                    // by the set, so the order of kinds does not matter.
                    foreach (JobKind kind in kinds) {                    
                        queue.Add(kind);
                    }
                }

                // Listeners are told the current pending flags every time, even when the kinds
                // were already queued. This keeps progress indicators in step with the queue.
                SendScheduledUpdatesEvent();

                // A non-null runner means a run is already scheduled or executing. That run, or
                // the restart in its finally block, will pick up the kinds just added.
                if (operationRunner == null)
                {
                    // A new runner is created for each run, because Callback sets the field back
                    // to null when it finishes.
                    operationRunner = new OperationRunner<Object, Object>(null);
                    // DelayMilliseconds (1000) is the debounce window between the first request
                    // and the actual fetch from the daemon.
                    operationRunner.Schedule(DelayMilliseconds, Callback, null, null);
                }
            }
        }


        /// <summary>
        /// Runs on the operation runner after the scheduling delay. The pending kinds are copied
        /// and cleared under the lock, so any ScheduleUpdate call made while Update runs adds to a
        /// fresh queue rather than to the batch being processed.
        /// </summary>
        private object Callback(object obj, IProgressMonitor monitor)
        {
            HashSet<JobKind> jobqueue;

            lock (this)
            {
                // Update receives this copy, not the field. Update's parameter is also named
                // queue, so it hides the field inside Update.
                jobqueue = new HashSet<JobKind>(queue);
                queue.Clear();
            }

            try
            {
                // Exceptions from Update are traced as warnings and not rethrown, so the finally
                // block always runs and a failed run cannot leave operationRunner set.
                Update(jobqueue, monitor);
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception while updating Sync cache: " + e);
            }
            finally
            {
                // Clearing operationRunner and checking the queue happen under one lock. A
                // ScheduleUpdate that arrives in between therefore either sees a null runner and
                // starts one, or leaves work that this block picks up. Either way no request is
                // lost.
                lock (this)
                {
                    operationRunner = null;
                    // Kinds queued during this run start another delayed run. Passing null adds
                    // nothing new; it only re-raises the scheduled-updates event and creates a
                    // runner, because operationRunner was just set to null.
                    if (queue.Count > 0)
                    {
                        ScheduleUpdate(null);
                    }
                }
            }

            // Nothing in this class uses the return value.
            return null;
        }


        /// <summary>
        /// Returns the cached status for a path, rooted or sandbox-relative. It never returns null.
        /// With no sandbox, or an unknown path, it returns a fresh SyncInfo with default flags.
        /// </summary>
        public virtual SyncInfo GetSyncStatus(String resourcePath)
        {
            if (Sandbox == null)
            {
                LOG("SyncCache_Common.GetSyncStatus " + resourcePath + ": no cfa/daemon running yet ", TRACING.all);
                // The new SyncInfo is not stored, so callers get default flags on every call until
                // a sandbox is attached.
                return CreateSyncInfo();
            }

            String relativePath;
            // IsPathRooted returns a nullable result. GetValueOrDefault treats an undetermined
            // answer as not rooted, so such a path is used as a map key unchanged.
            if (!ResilientPath.IsPathRooted(resourcePath).GetValueOrDefault())
            {
                relativePath = resourcePath;
            }
            else
            {
                // Rooted paths are made relative to the sandbox so that they match the daemon's
                // relative keys in path2SyncData.
                relativePath = FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox);
            }
            // Perf: There is no need to strive to find the workspacewrapper containing this resource as we query the
            //       info all at once and are using it by relative path; workspace membership is irrelevant.

            SyncInfo syncInfo;
            // The SyncInfo returned may be the cached instance itself, so the solution flags set
            // below are written into the shared cache entry.
            if(!path2SyncData.TryGetValue(relativePath, out syncInfo)) {
                // The new SyncInfo for an unknown path is not added to the map, so any solution
                // flags set on it below last only for this call.
                syncInfo = CreateSyncInfo();
            }

            try
            {
                // Lock lookup needs the OS path, while the map lookup above used the relative
                // path, so both forms are kept.
                if (!ResilientPath.IsPathRooted(resourcePath).GetValueOrDefault())
                {
                    resourcePath = FilesystemClient.DefaultInstance.GetOSPath(Sandbox, resourcePath, null);
                }

                // The solution file gets extra flags that come from SetSolutionPathName rather
                // than from the daemon.
                if (relativeSolutionPathName == relativePath)
                {
                    // The test above uses string ==, which is case-sensitive, so a path that
                    // differs from the recorded solution path only in letter case gets none of
                    // these flags.
                    syncInfo.Solution = true;                    
                    syncInfo.Shared = isSolutionShared;
                    // IsIgnored receives the relative path, while IsLocked receives the OS path
                    // that resourcePath holds at this point.
                    syncInfo.Ignored = IsIgnored(relativeSolutionPathName);
                    syncInfo.Locked = IsLocked(syncInfo, resourcePath);
                }

                LOG("SyncCache_Common.GetSyncStatus " + resourcePath + ": " + syncInfo, TRACING.all);
            }
            catch (System.Exception e)
            {
                // Errors from the path conversion or the lock lookup are logged, and the SyncInfo
                // is returned with whatever flags were set before the failure.
                LOG("SyncCache_Common.GetSyncStatus Exception " + e, TRACING.events);
            }

            return syncInfo;            
        }

        /// <summary>
        /// Refreshes only the data kinds in the given set. The 90 progress units are split evenly
        /// among the requested kinds. For example, with all three present each gets 90 / 3 = 30
        /// units; with one, it gets 90.
        /// </summary>
        public void Update(HashSet<JobKind> queue, IProgressMonitor monitor)
        {
            LOG("SyncCache_Common.Update", TRACING.all);

            // The sandbox may have been unset between scheduling and running; there is then
            // nothing to fetch.
            if (Sandbox == null)
            {
                return;
            }

            try
            {
                // BeginWork is called on the given monitor itself, with 90 units shared among the
                // requested kinds.
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_pending_changes, 90);                

                // These checks read the parameter, the batch that Callback copied. The field with
                // the same name is read only in the finally block, through
                // SendScheduledUpdatesEvent.
                bool updateIgnored = queue.Contains(JobKind.IgnoredResourcesDTO);
                bool updateLocks = queue.Contains(JobKind.LockedResourcesDTO);
                bool updateSync = queue.Contains(JobKind.SyncViewDTO);
                int nJobs = 0;
                if (updateIgnored)
                {
                    nJobs++;
                }
                if (updateLocks)
                {
                    nJobs++;
                }
                if (updateSync)
                {
                    nJobs++;
                }
                // An empty set is counted as one job so that the division below never divides by
                // zero.
                if (nJobs == 0)
                {
                    nJobs++;
                }
                // Integer division gives each kind 45 units when two kinds are requested; with
                // none requested, all 90 are left for Done.
                int worked = 90 / nJobs;

                // Ignored and locked data are fetched before the sync view. The sync-view step
                // raises the status events that decorators read, and at that point the ignore and
                // lock information is already current.
                if (updateIgnored)
                {
                    UpdateIgnoredResourcesDTO(new SubProgressMonitor(monitor, worked));
                }

                if (updateLocks)
                {
                    UpdateLockedResourcesDTO(new SubProgressMonitor(monitor, worked));
                }

                if (updateSync)
                {
                    // Sub-monitors are created only for the requested kinds, so the units meant
                    // for skipped kinds are completed by Done in the finally block.
                    UpdateSyncViewDTO(new SubProgressMonitor(monitor, worked));
                    // The loaded-component, target-workspace and dirty-component sets are all
                    // derived from the sync view just stored, so they run only when the view was
                    // refreshed.
                    UpdateLoadedComponents();
                    // Targets are rebuilt before the dirty components because the dirty-components
                    // event includes GetTargetWorkspaces; this order lets that event carry the
                    // fresh targets.
                    UpdateTargetWorkspaces();
                    UpdateDirtyComponents();
                }
            }
            finally
            {
                // After the run, the queue holds only kinds that arrived during it. Re-sending the
                // flags clears the progress state for the finished kinds.
                lock (this)
                {
                    SendScheduledUpdatesEvent();
                }
                monitor.Done();
            }
        }

        
        /// <summary>
        /// Fetches the joined sync view directly from the daemon rather than using the cached one.
        /// For each requested id it collects matches among local changes, then conflicts and local
        /// conflicts. A version appearing in several places or workspaces is added once per
        /// occurrence.
        /// </summary>
        public void GetUnresolvedChangesDataById(IEnumerable<String> versionableIds, out List<String> bLocalChanges, out List<String> bConflictChanges, IProgressMonitor monitor)
        {
            // Three units: one for the client, one for the fetch, and the last one completed by
            // Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                
                // The private overload does the matching by walking the fetched view; the cached
                // view is neither read nor updated.
                GetUnresolvedChangesDataById(versionableIds, out bLocalChanges, out bConflictChanges, syncView);

            }
            finally
            {
                monitor.Done();
            }

        }

        private void GetUnresolvedChangesDataById(IEnumerable<String> versionableIds, out List<String> bLocalChanges, out List<String> bConflictChanges, SyncViewDTO syncView)
        {
            // Both lists are created before any check, so a view with no workspaces returns two
            // empty lists. Example: an id X that appears as a local change in two components is
            // added to bLocalChanges twice.
            bLocalChanges = new List<String>();
            bConflictChanges = new List<String>();

            if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
            {
                foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                {

                    if (wsDto.Components != null && wsDto.Components.Length > 0)
                    {
                        foreach (ComponentSyncDTO csDto in wsDto.Components)
                        {
                            if (csDto.Unresolved != null && csDto.Unresolved.Length > 0)
                            {
                                foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                {
                                    if (unysDto.LocalChanges != null && unysDto.LocalChanges.Length > 0)
                                    {
                                        foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                        {
                                            // Nested loops make this O(changes times ids); the id
                                            // list is enumerated again for every change.
                                            foreach (String versionableId in versionableIds)
                                            {
                                                if (localChangeSyncDTO.TargetVersionableItemId == versionableId)
                                                {
                                                    bLocalChanges.Add(localChangeSyncDTO.TargetVersionableItemId);
                                                }
                                            }
                                        }
                                    }
                                }

                                // Conflicts are collected in a second pass over the same folders
                                // and local conflicts in a third; both kinds end up in
                                // bConflictChanges.
                                foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                {
                                    if (unysDto.Conflicts != null && unysDto.Conflicts.Length > 0)
                                    {
                                        foreach (ConflictSyncDTO conflictSyncDTO in unysDto.Conflicts)
                                        {
                                                foreach (String versionableId in versionableIds)
                                                {
                                                    if (conflictSyncDTO.VersionableItemId == versionableId)
                                                    {
                                                        bConflictChanges.Add(conflictSyncDTO.VersionableItemId);
                                                    }
                                                }
                                            }
                                        
                                    }
                                }
                                //Check for LocalConflicts also
                                foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                {
                                    if (unysDto.LocalConflicts != null && unysDto.LocalConflicts.Length > 0)
                                    {
                                        foreach (LocalConflictSyncDTO localConflictSyncDTO in unysDto.LocalConflicts)
                                        {
                                            foreach (String versionableId in versionableIds)
                                            {
                                                if (localConflictSyncDTO.VersionableItemId == versionableId)
                                                {
                                                    bConflictChanges.Add(localConflictSyncDTO.VersionableItemId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Matches local changes whose Path equals a given string exactly and case-sensitively.
        /// Despite the parameter name, Path is the change's sandbox-relative form as sent by the
        /// daemon.
        /// </summary>
        public void GetUnresolvedLocalChangesDataByPath(IEnumerable<String> localFullPaths, out List<String> localChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                // The list is created after the client call, so callers see it only when the
                // method returns normally.
                localChanges = new List<String>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {

                        if (wsDto.Components != null && wsDto.Components.Length > 0)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.Unresolved != null && csDto.Unresolved.Length > 0)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        if (unysDto.LocalChanges != null && unysDto.LocalChanges.Length > 0)
                                        {
                                            foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                            {

                                                foreach (String fullPath in localFullPaths)
                                                {
                                                    // Only Path is compared, without the SandboxPath
                                                    // prefix that GetItemId adds. The value stored is
                                                    // the matched Path itself, once for each input
                                                    // string it equals.
                                                    if (localChangeSyncDTO.Path == fullPath)
                                                    {
                                                        localChanges.Add(localChangeSyncDTO.Path);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the paths of every local change in the joined view. Additions and deletions are
        /// included only when their flag is set, and any other change is always included. Nothing
        /// filters the workspaces by load state.
        /// </summary>
        public void GetUnresolvedChangesForLoadedWorkspaces(Boolean includeAdd, Boolean includeDelete, out List<String> localChanges, IProgressMonitor monitor)
        {
            // A hundred units are begun, but only two of them go to sub-monitors; Done completes
            // the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                localChanges = new List<String>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                // Each level is guarded only by a null check; empty arrays simply produce no
                // iterations.
                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.Unresolved != null)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        if (unysDto.LocalChanges != null)
                                        {
                                            foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                            {
                                                // AdditionType is tested first, so a change flagged
                                                // as both an addition and a deletion follows
                                                // includeAdd alone.
                                                if (localChangeSyncDTO.AdditionType)
                                                {
                                                    if (includeAdd)
                                                    {
                                                        localChanges.Add(localChangeSyncDTO.Path);
                                                    }
                                                }
                                                else if (localChangeSyncDTO.DeletionType)
                                                {
                                                    if (includeDelete)
                                                    {
                                                        localChanges.Add(localChangeSyncDTO.Path);
                                                    }
                                                }
                                                else
                                                {
                                                    localChanges.Add(localChangeSyncDTO.Path);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// True when some local addition sits directly below the given folder. Change paths are
        /// made absolute against the current sandbox before the parent test.
        /// </summary>
        public Boolean AreThereAdditionsUnderFolderPath(String parentFolderFullPath, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            Boolean hasLocalChangesBelow = false;

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null && wsDto.Components.Length > 0)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.Unresolved != null && csDto.Unresolved.Length > 0)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        if (unysDto.LocalChanges != null && unysDto.LocalChanges.Length > 0)
                                        {
                                            foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                            {
                                                // Forward slashes in the daemon path become the
                                                // platform separator before GetResilientPath, and
                                                // Combine then joins the result to the sandbox
                                                // backing field.
                                                String localChangeRelativePath = ResilientPath.GetResilientPath(localChangeSyncDTO.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                                String fullChangePath = ResilientPath.Combine(sandbox, localChangeRelativePath);

                                                //Derive the direct child paths
                                                if (ResilientPath.IsDirectChildOf(fullChangePath, parentFolderFullPath) && localChangeSyncDTO.AdditionType)
                                                {
                                                    hasLocalChangesBelow = true;
                                                    // The break leaves only the innermost loop; the flag
                                                    // keeps the result, and the outer loops continue
                                                    // without changing it.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returned inside the try, so Done still runs in the finally block.
                return hasLocalChangesBelow;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the target ids of a local change at exactly this path, plus additions or
        /// deletions anywhere below it. Returns null, not an empty array, when the view has no
        /// workspaces.
        /// </summary>
        public String[] GetTargetVersionableIdsForLocalChange(String path, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                List<String> targetVersionableIds = new List<String>();
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null && wsDto.Components.Length > 0)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.Unresolved != null && csDto.Unresolved.Length > 0)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        if (unysDto.LocalChanges != null && unysDto.LocalChanges.Length > 0)
                                        {
                                            foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                            {
                                                String localChangeRelativePath = ResilientPath.GetResilientPath(localChangeSyncDTO.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                                String fullChangePath = ResilientPath.Combine(sandbox, localChangeRelativePath);

                                                // Example for a folder F: a modified F itself is
                                                // returned, a modified F/a.cs is not, and an added
                                                // or deleted F/a.cs is returned.
                                                if(ResilientPath.Equals(fullChangePath, path)) {
                                                    targetVersionableIds.Add(localChangeSyncDTO.TargetVersionableItemId);
                                                }else if (ResilientPath.IsChildOf(fullChangePath, path)) {
                                                    if (localChangeSyncDTO.AdditionType || localChangeSyncDTO.DeletionType)
                                                    {
                                                        targetVersionableIds.Add(localChangeSyncDTO.TargetVersionableItemId);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }

                return targetVersionableIds.ToArray();

            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Searches the cached view for a versionable's name within the given component. The order
        /// is local changes, conflicts, local conflicts, then outgoing, incoming and suspended
        /// change sets, and the first match wins. Falls back to returning the id itself.
        /// </summary>
        public String GetVersionableName(String componentId, String versionableId)
        {
            // Reads the cached view without a daemon call; when no view is cached, the id itself
            // is returned.
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                for (int i = 0; i < syncViewDTO.Workspaces.Length; i++)
                {
                    if (syncViewDTO.Workspaces[i].Components != null)
                    {
                        for (int j = 0; j < syncViewDTO.Workspaces[i].Components.Length; j++)
                        {
                            // The component id is matched in every workspace, so the first
                            // workspace in view order that holds a match supplies the name.
                            if (syncViewDTO.Workspaces[i].Components[j].ComponentItemId == componentId)
                            {
                                if (syncViewDTO.Workspaces[i].Components[j].Unresolved != null)
                                {
                                    for (int k = 0; k < syncViewDTO.Workspaces[i].Components[j].Unresolved.Length; k++)
                                    {
                                        if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges != null)
                                        {
                                            for (int m = 0; m < syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges.Length; m++)
                                            {
                                                if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges[m].TargetVersionableItemId.Equals(versionableId))
                                                {
                                                    return syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalChanges[m].Name;
                                                }
                                            }
                                        }
                                        if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].Conflicts != null)
                                        {
                                            for (int m = 0; m < syncViewDTO.Workspaces[i].Components[j].Unresolved[k].Conflicts.Length; m++)
                                            {
                                                if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].Conflicts[m].VersionableItemId.Equals(versionableId))
                                                {
                                                    return syncViewDTO.Workspaces[i].Components[j].Unresolved[k].Conflicts[m].Name;
                                                }
                                            }
                                        }
                                        if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalConflicts != null)
                                        {
                                            for (int m = 0; m < syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalConflicts.Length; m++)
                                            {
                                                if (syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalConflicts[m].VersionableItemId.Equals(versionableId))
                                                {
                                                    return syncViewDTO.Workspaces[i].Components[j].Unresolved[k].LocalConflicts[m].Name;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The change-set searches run only after every unresolved folder
                                // of the component has been searched without a match.
                                if (syncViewDTO.Workspaces[i].Components[j].OutgoingChangeSetsAfterBasis != null)
                                {
                                    for (int k = 0; k < syncViewDTO.Workspaces[i].Components[j].OutgoingChangeSetsAfterBasis.Length; k++)
                                    {
                                        if (syncViewDTO.Workspaces[i].Components[j].OutgoingChangeSetsAfterBasis[k].Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfsDTO in syncViewDTO.Workspaces[i].Components[j].OutgoingChangeSetsAfterBasis[k].Changes)
                                            {
                                                if (cfsDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in cfsDTO.Changes)
                                                    {
                                                        if (changeDTO.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return changeDTO.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (syncViewDTO.Workspaces[i].Components[j].IncomingChangeSetsAfterBasis != null)
                                {
                                    for (int k = 0; k < syncViewDTO.Workspaces[i].Components[j].IncomingChangeSetsAfterBasis.Length; k++)
                                    {
                                        if (syncViewDTO.Workspaces[i].Components[j].IncomingChangeSetsAfterBasis[k].Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfsDTO in syncViewDTO.Workspaces[i].Components[j].IncomingChangeSetsAfterBasis[k].Changes)
                                            {
                                                if (cfsDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in cfsDTO.Changes)
                                                    {
                                                        if (changeDTO.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return changeDTO.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (syncViewDTO.Workspaces[i].Components[j].Suspended != null)
                                {
                                    for (int k = 0; k < syncViewDTO.Workspaces[i].Components[j].Suspended.Length; k++)
                                    {
                                        if (syncViewDTO.Workspaces[i].Components[j].Suspended[k].Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfsDTO in syncViewDTO.Workspaces[i].Components[j].Suspended[k].Changes)
                                            {
                                                if (cfsDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in cfsDTO.Changes)
                                                    {
                                                        if (changeDTO.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return changeDTO.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return versionableId;
        }
        /// <summary>
        /// Retrieving conflict changes data based on path (local full path)
        /// </summary>
        public void GetUnresolvedConflictChangesDataByPath(IEnumerable<String> relativePaths, out List<String> conflictChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try { 
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                conflictChanges = new List<String>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {

                        if (wsDto.Components != null && wsDto.Components.Length > 0)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.Unresolved != null && csDto.Unresolved.Length > 0)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        if (unysDto.Conflicts != null && unysDto.Conflicts.Length > 0)
                                        {
                                            foreach (ConflictSyncDTO conflictSyncDTO in unysDto.Conflicts)
                                            {
                                                foreach (String relativePath in relativePaths)
                                                {
                                                    // PathHint is compared with ordinal == against each
                                                    // given string. Only conflicts are searched here,
                                                    // not local conflicts.
                                                    if (conflictSyncDTO.PathHint == relativePath)
                                                    {
                                                        conflictChanges.Add(conflictSyncDTO.PathHint);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieving unresolved changes data for loaded workspaces
        /// </summary>
        /// <param name="unresolvedSyncInfos"></param>
        /// <param name="monitor"></param>
        public void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] unresolvedSyncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));
                List<UnresolvedFileSyncInfo> unresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));
                if (syncView.Workspaces != null)
                {
                    UnresolvedFileSyncInfo unresolvedFileSyncInfo;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        //Process only loaded workspaces
                        if (IsWorkspaceLoaded(wsDto.RepositoryUrl, wsDto.WorkspaceItemId) && wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                //Process only loaded components in a loaded workspace
                                if (IsLoadedComponent(wsDto.RepositoryUrl, wsDto.WorkspaceItemId, csDto.ComponentItemId) &&
                                    csDto.Unresolved != null)
                                {
                                    foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                                    {
                                        //Retrieving only local changes for unresolved changes
                                        if (unysDto.LocalChanges != null)
                                        {
                                            foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                            {
                                                // Every local change of a loaded component is
                                                // returned, whatever its type.
                                                unresolvedFileSyncInfo = CreateUnresolvedFileSyncInfo(wsDto, csDto, localChangeSyncDTO);
                                                unresolvedFileSyncInfos.Add(unresolvedFileSyncInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                unresolvedSyncInfos = unresolvedFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        public void GetUnresolvedChangesDataForComponents(Dictionary<String, IList<String>> workspaceComponentsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, IProgressMonitor monitor)
        {

            try
            {
                // BeginWork sits inside the try here, so Done in the finally block also runs if
                // anything after it throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);

                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));
                List<UnresolvedFileSyncInfo> unresolvedFileSyncInfos2 = new List<UnresolvedFileSyncInfo>();

                // The out value is set to an empty array before the fetch, so an early return on a
                // null view still hands back a valid array.
                unresolvedFileSyncInfos = unresolvedFileSyncInfos2.ToArray();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                if (syncView == null)
                {
                    return;
                }

                if (syncView.Workspaces != null)
                {
                    UnresolvedFileSyncInfo unresolvedFileSyncInfo;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {

                        // Workspaces absent from the dictionary, or mapped to an empty list, are
                        // skipped.
                        if (!workspaceComponentsDict.ContainsKey(wsDto.WorkspaceItemId))
                        {
                            continue;
                        }

                        if (wsDto.Components == null)
                        {
                            continue;
                        }

                        IList<String> componentIds = workspaceComponentsDict[wsDto.WorkspaceItemId];
                        if (componentIds.Count == 0)
                        {
                            continue;
                        }

                        foreach (ComponentSyncDTO csDto in wsDto.Components)
                        {
                            //Process only requested components
                            if (!componentIds.Contains(csDto.ComponentItemId) ||
                                csDto.Unresolved == null)
                            {
                                continue;
                            }

                            foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                            {
                                if (unysDto.LocalChanges != null)
                                {
                                    foreach (LocalChangeSyncDTO localChangeSyncDTO in unysDto.LocalChanges)
                                    {
                                        unresolvedFileSyncInfo = CreateUnresolvedFileSyncInfo(wsDto, csDto, localChangeSyncDTO);
                                        if (unresolvedFileSyncInfo != null)
                                        {
                                            unresolvedFileSyncInfos2.Add(unresolvedFileSyncInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                unresolvedFileSyncInfos = unresolvedFileSyncInfos2.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieving Conflict changes data based on the versionable id include moved and added (Filesystem Only)
        /// </summary>
        public void GetConflictChangesDataById(IEnumerable<String> versionableIds, out List<ConflictFileSyncInfo> conflictChanges, IProgressMonitor monitor)
        {
            // The out list is assigned first, so the early return below still gives the caller an
            // empty list.
            conflictChanges = new List<ConflictFileSyncInfo>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);

            FilesystemClient fsclient = FilesystemClient.DefaultInstance;

            // Fetches through FilesystemClient with the client's CurrentSandbox, which the Sandbox
            // property setter keeps equal to this cache's sandbox.
            SyncViewDTO syncView = fsclient.GetJoinSyncView(FilesystemClient.DefaultInstance.CurrentSandbox, new SubProgressMonitor(monitor, 20));
            if (syncView.Workspaces == null)
            {
                return;
            }

            foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
            {
                if (wsDto.Components != null)
                {
                    foreach (ComponentSyncDTO csDto in wsDto.Components)
                    {
                        if (csDto.Unresolved != null)
                        {
                            foreach (UnresolvedFolderSyncDTO unysDto in csDto.Unresolved)
                            {
                                if (unysDto.Conflicts != null)
                                {
                                    foreach (ConflictSyncDTO conflictSyncDTO in unysDto.Conflicts)
                                    {
                                        foreach (String versionableId in versionableIds)
                                        {
                                            if (versionableId.Equals(conflictSyncDTO.VersionableItemId))
                                            {
                                                // One entry is added per matching occurrence, so an
                                                // id given twice, or a versionable that appears in
                                                // two conflicts, produces duplicate entries.
                                                ConflictFileSyncInfo unresolvedFileSyncInfo = CreateConflictFileSyncInfo(wsDto, csDto, conflictSyncDTO);
                                                conflictChanges.Add(unresolvedFileSyncInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieving change set data for outgoing changes from outgoing after basis data
        /// </summary>
        /// <param name="versionableIds">
        /// List of file item ids.
        /// </param>
        /// <param name="shouldRefresh">
        /// set to true to get latest data from source control, otherwise the cached sync view is used
        /// </param>
        public void GetChangesetDataForOutgoingFiles(String[] versionableIds, Boolean shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileInfos = new List<OutgoingFileSyncInformation>();

                // The cached view is used unless a refresh is requested. It may be null before the
                // first update, and then the result is empty.
                SyncViewDTO syncView = syncViewDTO;

                if (shouldRefresh)
                {
                    // A refresh fetches the joined view; the result is used only for this call and
                    // is not stored back into syncViewDTO.
                    syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                }

                // The null check on the view matters on the cached path, where syncViewDTO is null
                // before the first refresh.
                if (syncView != null && syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (changeSet.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        foreach (String versinableId in versionableIds)
                                                        {
                                                            // Also matches when the id is the change's before or
                                                            // after parent, so passing a folder id collects
                                                            // changes to items whose parent, before or after the
                                                            // change, is that folder.
                                                            if (IsChangedFileOrFolder(changeDTO, versinableId))
                                                            {
                                                                OutgoingFileSyncInformation sameChangeSetInformation = null;

                                                                foreach (OutgoingFileSyncInformation syncInformation in outgoingFileInfos)
                                                                {
                                                                    // Linear search by change-set id. At most one entry
                                                                    // exists per id, because a new entry is created only
                                                                    // when none is found.
                                                                    if (syncInformation.changesetId.Equals(changeSet.ChangeSetItemId))
                                                                    {
                                                                        sameChangeSetInformation = syncInformation;
                                                                    }
                                                                }

                                                                if (sameChangeSetInformation == null)
                                                                {
                                                                    sameChangeSetInformation = CreateOutgoingFileSyncInformation(wsDto, csDto, changeSet);
                                                                    outgoingFileInfos.Add(sameChangeSetInformation);
                                                                }

                                                                // The caller's id is stored, which may be a parent
                                                                // folder's id rather than the changed item's own id;
                                                                // the name and path hint come from the change.
                                                                sameChangeSetInformation.versionableIds.Add(versinableId);
                                                                sameChangeSetInformation.versionableNames.Add(changeDTO.VersionableName);
                                                                sameChangeSetInformation.pathHints.Add(changeDTO.PathHint);
                                                                // One matching id per change is enough, and the
                                                                // remaining ids are not checked against the same
                                                                // change.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // After a change set's folders are scanned, a matched
                                            // change set gets the id and name of every change
                                            // added, skipping those already present. Example:
                                            // changes a, b and c with requested id a give ids [a,
                                            // b, c]. Path hints are not widened in this step.
                                            OutgoingFileSyncInformation changeSetData = null;
                                            foreach (OutgoingFileSyncInformation nextfileSyncInformation in outgoingFileInfos)
                                            {
                                                if (nextfileSyncInformation.changesetId.Equals(changeSet.ChangeSetItemId))
                                                {
                                                    changeSetData = nextfileSyncInformation;
                                                }
                                            }

                                            if (changeSetData != null)
                                            {
                                                foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                                {
                                                    //Process changes
                                                    if (changeFolderDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                        {
                                                            if (!changeSetData.versionableIds.Contains(changeDTO.VersionableItemId))
                                                            {
                                                                //Current change not included yet, so add
                                                                changeSetData.versionableIds.Add(changeDTO.VersionableItemId);
                                                            }
                                                            if (!changeSetData.versionableNames.Contains(changeDTO.VersionableName))
                                                            {
                                                                //Current name not included yet, so add
                                                                changeSetData.versionableNames.Add(changeDTO.VersionableName);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                fileSyncData = outgoingFileInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// A null parent id never matches, so a versionable with no before or after parent is
        /// compared only by its own id.
        /// </summary>
        public static Boolean IsChangedFileOrFolder(ChangeSyncDTO changeDTO, String versionableId)
        {
            // VersionableItemId is dereferenced directly, so it must be non-null; the parent
            // comparisons use ordinal String.Equals.
            if (changeDTO.VersionableItemId.Equals(versionableId) ||
                                                                (changeDTO.AfterParentItemId != null &&
                                                                          String.Equals(changeDTO.AfterParentItemId, versionableId)) ||
                                                                (changeDTO.BeforeParentItemId != null &&
                                                                          String.Equals(changeDTO.BeforeParentItemId, versionableId))
                                                                )
            {
                return true;
            }

            return false;
        }

        public void GetChangesetDataForOutgoingFilesByPath(IEnumerable<String> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try { 
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileInfos = new List<OutgoingFileSyncInformation>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (changeSet.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        foreach (String relativePath in relativePaths)
                                                        {
                                                            // No break follows a match, so a path listed twice
                                                            // in relativePaths adds the change twice. Unlike
                                                            // GetChangesetDataForOutgoingFiles, the change set's
                                                            // other changes are not added.
                                                            if (changeDTO.PathHint == relativePath)
                                                            {
                                                                OutgoingFileSyncInformation sameChangeSetInformation = null;

                                                                foreach (OutgoingFileSyncInformation syncInformation in outgoingFileInfos)
                                                                {
                                                                    if (syncInformation.changesetId.Equals(changeSet.ChangeSetItemId))
                                                                    {
                                                                        sameChangeSetInformation = syncInformation;
                                                                    }
                                                                }

                                                                if (sameChangeSetInformation == null)
                                                                {
                                                                    sameChangeSetInformation = CreateOutgoingFileSyncInformation(wsDto, csDto, changeSet);
                                                                    outgoingFileInfos.Add(sameChangeSetInformation);
                                                                }

                                                                sameChangeSetInformation.versionableIds.Add(changeDTO.VersionableItemId);
                                                                sameChangeSetInformation.versionableNames.Add(changeDTO.VersionableName);
                                                                sameChangeSetInformation.pathHints.Add(changeDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                fileSyncData = outgoingFileInfos.ToArray();
            }finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// It will provide changeset data based on changeset ids
        /// </summary>
        /// <param name="changeSetIds"></param>
        /// <param name="monitor"></param>
        public void GetChangeSetDataForChangeSetIds(String[] changeSetIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileInfos = new List<OutgoingFileSyncInformation>();

                List<String> changeSetIdsList = new List<String>();
                foreach (String changeSetId in changeSetIds)
                {
                    // The array is copied into a list so that Contains can filter the change sets.
                    changeSetIdsList.Add(changeSetId);
                }

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {

                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.OutgoingChangeSetsAfterBasis != null)
                                {
                                    OutgoingFileSyncInformation changeSetData;
                                    foreach (ChangeSetSyncDTO ChangeSet in csDto.OutgoingChangeSetsAfterBasis)
                                    {
                                        //Process on matching change sets
                                        if (ChangeSet.ChangeSetItemId != null && changeSetIdsList.Contains(ChangeSet.ChangeSetItemId))
                                        {
                                            changeSetData = null;

                                            //Check if the same change set information already exists in outgoingFileInfos
                                            foreach (OutgoingFileSyncInformation syncInformation in outgoingFileInfos)
                                            {
                                                if (syncInformation.changesetId.Equals(ChangeSet.ChangeSetItemId))
                                                {
                                                    changeSetData = syncInformation;
                                                    // The break stops at the first existing entry, so a
                                                    // change set seen in two components or workspaces is
                                                    // reported once, with the first workspace and
                                                    // component.
                                                    break;
                                                }
                                            }

                                            //Create a new outgoing sync object
                                            if (changeSetData == null)
                                            {
                                                changeSetData = CreateOutgoingFileSyncInformation(wsDto, csDto, ChangeSet);
                                                // Entries keep their id, name and path lists empty,
                                                // because only change-set metadata is requested.
                                                outgoingFileInfos.Add(changeSetData);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                fileSyncData = (OutgoingFileSyncInformation[])outgoingFileInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method calls Done on the caller's monitor even though the inner call already
        /// completed it through BeginWork.
        /// </summary>
        public void GetActiveChangesetDataForOutgoingFiles(String[] versionableIds, Boolean shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                OutgoingFileSyncInformation[] outgoingFiles = null;
                // The inner call begins and completes its own work on the same monitor; its result
                // is then filtered by the isActive value copied from each change set.
                GetChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out outgoingFiles, monitor);
                List<OutgoingFileSyncInformation> outgoingActiveFiles = new List<OutgoingFileSyncInformation>();

                if (outgoingFiles != null)
                {
                    foreach (OutgoingFileSyncInformation outgoingFile in outgoingFiles)
                    {
                        if (outgoingFile.isActive)
                        {
                            //Only active change set
                            outgoingActiveFiles.Add(outgoingFile);
                        }
                    }
                }

                fileSyncData = outgoingActiveFiles.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        public void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));
                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                List<OutgoingFileSyncInformation> outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();

                if (syncView != null && syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    OutgoingFileSyncInformation changeSetInformation;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.OutgoingChangeSetsAfterBasis)
                                    {
                                        // One entry per outgoing change set, with its id, name and
                                        // path lists left empty, whereas the incoming counterpart
                                        // fills them.
                                        changeSetInformation = CreateOutgoingFileSyncInformation(wsDto, csDto, changeSet);
                                        outgoingFileSyncInfos.Add(changeSetInformation);
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = outgoingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }

        }

        public void GetOutgoingBaselineInformationForAllWorkspaces(String pSandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                // Uses the pSandbox argument, not the current Sandbox, for both the client and the
                // view.
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 10));
                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                List<BaselineSyncInformation> baselineSyncInfos = new List<BaselineSyncInformation>();

                if (syncView != null && syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    BaselineSyncInformation baselineInformation;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                // Only the first outgoing baseline of each component is reported.
                                if (csDto.OutgoingBaselines != null && csDto.OutgoingBaselines.Length > 0)
                                {
                                    if (csDto.OutgoingBaselines != null && csDto.OutgoingBaselines[0] != null)
                                    {
                                        BaselineSyncDTO baselineSyncDTO = csDto.OutgoingBaselines[0];
                                        // false selects the outgoing pair of flow targets in
                                        // CreateBaselineSyncInformation.
                                        baselineInformation = CreateBaselineSyncInformation(wsDto, csDto, baselineSyncDTO, false);
                                        baselineSyncInfos.Add(baselineInformation);
                                    }
                                }
                            }
                        }
                    }
                }
                baselineInfos = baselineSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Retrieving change set data for incoming changes
        /// </summary>
        public void GetChangesetDataForIncomingFilesByPath(IEnumerable<String> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try { 
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                // This method and the next use the plain sync view rather than the joined one used
                // elsewhere.
                List<IncomingFileSyncInformation> incomingFileInfos = new List<IncomingFileSyncInformation>();

                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.IncomingChangeSetsAfterBasis)
                                    {
                                        if (changeSet.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {

                                                        foreach (String relativePath in relativePaths)
                                                        {
                                                            if (changeDTO.PathHint == relativePath)
                                                            {
                                                                IncomingFileSyncInformation sameChangeSetInformation = null;

                                                                foreach (IncomingFileSyncInformation syncInformation in incomingFileInfos)
                                                                {
                                                                    if (syncInformation.sourceChangesetId.Equals(changeSet.ChangeSetItemId))
                                                                    {
                                                                        sameChangeSetInformation = syncInformation;
                                                                    }
                                                                }

                                                                if (sameChangeSetInformation == null)
                                                                {
                                                                    sameChangeSetInformation = CreateIncomingFileSyncInformation(wsDto, csDto, changeSet);
                                                                    incomingFileInfos.Add(sameChangeSetInformation);
                                                                }

                                                                // Each matching path adds the change's id, name and
                                                                // path hint; this variant does not record new path
                                                                // hints.
                                                                sameChangeSetInformation.versionableIds.Add(changeDTO.VersionableItemId);
                                                                sameChangeSetInformation.versionableNames.Add(changeDTO.VersionableName);
                                                                sameChangeSetInformation.pathHints.Add(changeDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileInfos.ToArray();
            }finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieving change set data for incoming changes
        /// </summary>
        public void GetChangesetDataForIncomingFiles(IList<String> versionables, String[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<IncomingFileSyncInformation> incomingFileInfos = new List<IncomingFileSyncInformation>();

                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 1));

                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.IncomingChangeSetsAfterBasis)
                                    {
                                        if (changeSet.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        foreach (String versionableId in versionableIds)
                                                        {
                                                            //File matching resource
                                                            if (changeDTO.VersionableItemId.Equals(versionableId) ||
                                                                String.Equals(changeDTO.AfterParentItemId, versionableId) ||
                                                                String.Equals(changeDTO.BeforeParentItemId, versionableId))
                                                            {
                                                                IncomingFileSyncInformation sameChangeSetInformation = null;
                                                                foreach (IncomingFileSyncInformation syncInformation in incomingFileInfos)
                                                                {
                                                                    if (syncInformation.sourceChangesetId.Equals(changeSet.ChangeSetItemId))
                                                                    {
                                                                        sameChangeSetInformation = syncInformation;
                                                                    }
                                                                }

                                                                if (sameChangeSetInformation == null)
                                                                {
                                                                    sameChangeSetInformation = CreateIncomingFileSyncInformation(wsDto, csDto, changeSet);
                                                                    incomingFileInfos.Add(sameChangeSetInformation);
                                                                }

                                                                // The requested id is stored, not the change's own
                                                                // id, as in the outgoing variant.
                                                                sameChangeSetInformation.versionableIds.Add(versionableId);
                                                                sameChangeSetInformation.versionableNames.Add(changeDTO.VersionableName);

                                                                if (!String.IsNullOrEmpty(changeDTO.PathHint))
                                                                {
                                                                    sameChangeSetInformation.pathHints.Add(changeDTO.PathHint);
                                                                }

                                                                // Either way the inner id loop ends after the first
                                                                // match; the two breaks differ only in whether
                                                                // NewPathHint is recorded.
                                                                if (String.IsNullOrEmpty(changeDTO.NewPathHint))
                                                                {
                                                                    break;
                                                                }
                                                                sameChangeSetInformation.newPathHints.Add(changeDTO.NewPathHint);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The same widening as in the outgoing variant, except
                                            // that path hints and new path hints are also merged
                                            // here, without duplicates and skipping empty ones.
                                            IncomingFileSyncInformation changeSetData = null;
                                            foreach (IncomingFileSyncInformation nextfileSyncInformation in incomingFileInfos)
                                            {
                                                if (nextfileSyncInformation.sourceChangesetId.Equals(changeSet.ChangeSetItemId))
                                                {
                                                    changeSetData = nextfileSyncInformation;
                                                }
                                            }

                                            if (changeSetData != null)
                                            {
                                                foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                                {
                                                    //Process changes
                                                    if (changeFolderDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                        {
                                                            if (!changeSetData.versionableIds.Contains(changeDTO.VersionableItemId))
                                                            {
                                                                //Current change not included yet, so add
                                                                changeSetData.versionableIds.Add(changeDTO.VersionableItemId);
                                                            }
                                                            if (!changeSetData.versionableNames.Contains(changeDTO.VersionableName))
                                                            {
                                                                //Current name not included yet, so add
                                                                changeSetData.versionableNames.Add(changeDTO.VersionableName);
                                                            }
                                                            //Get pathHint
                                                            if (!String.IsNullOrEmpty(changeDTO.PathHint) && !changeSetData.pathHints.Contains(changeDTO.PathHint))
                                                            {
                                                                changeSetData.pathHints.Add(changeDTO.PathHint);
                                                            }

                                                            if (String.IsNullOrEmpty(changeDTO.NewPathHint) ||
                                                                changeSetData.newPathHints.Contains(changeDTO.NewPathHint))
                                                            {
                                                                continue;
                                                            }
                                                            changeSetData.newPathHints.Add(changeDTO.NewPathHint);
                                                       }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        public void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));
                List<IncomingFileSyncInformation> incomingFileSyncInfos = new List<IncomingFileSyncInformation>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                if (syncView != null && syncView.Workspaces != null)
                {
                    IncomingFileSyncInformation changeSetInformation;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSet in csDto.IncomingChangeSetsAfterBasis)
                                    {
                                        // The id and name of every change are appended without
                                        // removing duplicates; path hints and new path hints are
                                        // added only when non-empty.
                                        changeSetInformation = CreateIncomingFileSyncInformation(wsDto, csDto, changeSet);
                                        incomingFileSyncInfos.Add(changeSetInformation);

                                        if (changeSet.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        changeSetInformation.versionableIds.Add(changeDTO.VersionableItemId);
                                                        changeSetInformation.versionableNames.Add(changeDTO.VersionableName);

                                                        if (!String.IsNullOrEmpty(changeDTO.PathHint))
                                                        {
                                                            changeSetInformation.pathHints.Add(changeDTO.PathHint);
                                                        }

                                                        if (!String.IsNullOrEmpty(changeDTO.NewPathHint))
                                                        {
                                                            changeSetInformation.newPathHints.Add(changeDTO.NewPathHint);
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Only the first incoming baseline of each component is taken. The Worked calls are added
        /// on top of the 50 units already spent, so the total can exceed 100 when there are many
        /// components.
        /// </summary>
        public void GetIncomingBaselineDataForAllWorkspaces(out BaselineSyncInformation[] incomingBaselineInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingBaselineInformationInProgress, 100);
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));
                List<BaselineSyncInformation> baselineInfos = new List<BaselineSyncInformation>();

                SyncViewDTO syncView = restftsClient.getJoinSyncView(new SubProgressMonitor(monitor, 40));
                if (syncView.Workspaces != null && syncView.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                if (csDto.IncomingBaselines != null)
                                {
                                    if (csDto.IncomingBaselines.Length > 0 &&
                                        csDto.IncomingBaselines[0] != null)
                                    {
                                        BaselineSyncDTO baselineSyncDTO = csDto.IncomingBaselines[0];
                                        // true selects the incoming pair of flow targets in
                                        // CreateBaselineSyncInformation.
                                        BaselineSyncInformation baselineInfo = CreateBaselineSyncInformation(wsDto, csDto, baselineSyncDTO, true);
                                        baselineInfos.Add(baselineInfo);
                                    }
                                    monitor.Worked(5);
                                }
                            }
                            monitor.Worked(5);
                        }
                    }
                }
                incomingBaselineInfos = baselineInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }

        }
        /// <summary>
        /// Retrieving incoming Baselines
        /// </summary>
        public void GetIncomingBaselinesInformation(List<String> componentIds, out BaselineSyncInformation[] baselineInformation, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingBaselineInformationInProgress, 3);
            List<BaselineSyncInformation> outBaselineInformation = new List<BaselineSyncInformation>();

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                // Uses the plain view and returns every incoming baseline of each requested
                // component, not just the first one as GetIncomingBaselineDataForAllWorkspaces
                // does.
                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 1));
                if (syncView.Workspaces != null)
                {
                    BaselineSyncInformation baselineInfo;
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                //Process only requested components
                                if (componentIds.Contains(csDto.ComponentItemId) &&
                                    csDto.IncomingBaselines != null)
                                {

                                    foreach (BaselineSyncDTO baselineSyncDTO in csDto.IncomingBaselines)
                                    {
                                        baselineInfo = CreateBaselineSyncInformation(wsDto, csDto, baselineSyncDTO, true);
                                        outBaselineInformation.Add(baselineInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            // Assigned after the finally block; if the fetch throws, the exception propagates and
            // this line is never reached.
            baselineInformation = outBaselineInformation.ToArray();
        }

        public void GetWorkspaceSyncInformation(String pSandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingWorkspaceDetailsProgress, 100);
            List<WorkspaceSyncInformation> outWorkspaceDetails = new List<WorkspaceSyncInformation>();

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 20));
                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 30));
                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        // One entry per workspace, carrying only the workspace-level flow targets.
                        outWorkspaceDetails.Add(CreateWorkspaceSyncInfo(wsDto));
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            workspaceSyncInfos = outWorkspaceDetails.ToArray();
        }

        public void GetComponentSyncInformation(String pSandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingComponentDetailsProgress, 100);
            List<ComponentSyncInformation> outComponentDetails = new List<ComponentSyncInformation>();

            try
            {
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 20));

                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 30));
                
                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                    {
                        if (wsDto.Components != null)
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                // Component entries copy the workspace-level flow targets, not the
                                // component-level overrides that the baseline and change-set
                                // builders apply.
                                outComponentDetails.Add(CreateComponentSyncInfo(wsDto, csDto));
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            componentSyncInfos = outComponentDetails.ToArray();
        }

        /// <summary>
        /// True when any workspace in the cached view has an incoming or outgoing target other than
        /// itself. The sandbox path argument is not used.
        /// </summary>
        public bool AnyWorkspaceHasCurrentFlowTarget(String sandboxPath)
        {
            if(syncViewDTO == null)
            {
                return false;
            }
            if (syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                {
                    bool hasincomingflow = false;
                    bool hasoutgoingflow = false;
                    // Example: workspace W with incoming target W and an empty outgoing target has
                    // no flow; an incoming target S that differs from W makes the method return
                    // true.
                    hasincomingflow = !string.IsNullOrEmpty(workspaceDTO.TargetIncomingWorkspaceItemId) &&
                                      !workspaceDTO.WorkspaceItemId.Equals(workspaceDTO.TargetIncomingWorkspaceItemId);
                    hasoutgoingflow = !string.IsNullOrEmpty(workspaceDTO.TargetOutgoingWorkspaceItemId) &&
                                 !workspaceDTO.WorkspaceItemId.Equals(workspaceDTO.TargetOutgoingWorkspaceItemId);
                    if(hasincomingflow ||
                       hasoutgoingflow)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Component-level flow targets override workspace-level ones when non-empty. The incoming
        /// flag chooses which pair applies. For example, a workspace targeting S1 and a component
        /// targeting S2 yields S2.
        /// </summary>
        private BaselineSyncInformation CreateBaselineSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, BaselineSyncDTO baselineSyncDTO, Boolean incoming)
        {
            String targetWorkspaceId = incoming ? wkspSyncDTO.TargetIncomingWorkspaceItemId : wkspSyncDTO.TargetOutgoingWorkspaceItemId;
            String targetRepositoryURI = incoming ? wkspSyncDTO.TargetIncomingRepositoryUrl : wkspSyncDTO.TargetOutgoingRepositoryUrl;
            // Reads as: when incoming, use the component's incoming id if it is non-empty;
            // otherwise use the component's outgoing id if it is non-empty. In each case the
            // fallback is the workspace value chosen above.
            targetWorkspaceId = incoming ?
                                !String.IsNullOrEmpty(compSyncDTO.TargetIncomingWorkspaceItemId) ? compSyncDTO.TargetIncomingWorkspaceItemId : targetWorkspaceId :
                                !String.IsNullOrEmpty(compSyncDTO.TargetOutgoingWorkspaceItemId) ? compSyncDTO.TargetOutgoingWorkspaceItemId : targetWorkspaceId; 
            targetRepositoryURI = incoming ?
                                !String.IsNullOrEmpty(compSyncDTO.TargetIncomingRepositoryUrl) ? compSyncDTO.TargetIncomingRepositoryUrl : targetRepositoryURI :
                                !String.IsNullOrEmpty(compSyncDTO.TargetOutgoingRepositoryUrl) ? compSyncDTO.TargetOutgoingRepositoryUrl : targetRepositoryURI; 
            // The source side always comes from the workspace, so only the target side depends on
            // the incoming flag.
            return CreateBaselineSyncInformation(compSyncDTO.ComponentItemId,
                                     baselineSyncDTO.BaselineItemId,
                                     wkspSyncDTO.RepositoryUrl,
                                     wkspSyncDTO.WorkspaceItemId,
                                     targetRepositoryURI,
                                     targetWorkspaceId,
                                     wkspSyncDTO,
                                     compSyncDTO,
                                     baselineSyncDTO);
        }

        /// <summary>
        /// Fills every field of a new BaselineSyncInformation and keeps the three source DTOs
        /// alongside the ids.
        /// </summary>
        private BaselineSyncInformation CreateBaselineSyncInformation(String componentItemId, String baselineItemId, String sourceRepositoryURI, String sourceWorkspaceId, String targetRepositoryURI, String targetWorkspaceId, WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, BaselineSyncDTO baselineSyncDTO)
        {

            BaselineSyncInformation baselineInfo = new BaselineSyncInformation();
            baselineInfo.componentItemId = componentItemId;
            baselineInfo.baselineItemId = baselineItemId;
            baselineInfo.sourceRepositoryURI = sourceRepositoryURI;
            baselineInfo.sourceWorkspaceId = sourceWorkspaceId;
            baselineInfo.targetRepositoryURI = targetRepositoryURI;
            baselineInfo.targetWorkspaceId = targetWorkspaceId;
            baselineInfo.wkspSyncDTO = wkspSyncDTO;
            baselineInfo.compSyncDTO = compSyncDTO;
            baselineInfo.baselineSyncDTO = baselineSyncDTO;

            return baselineInfo;
        }

        /// <summary>
        /// Uses the same override rule as baselines. Component targets win when non-empty, and a
        /// null comment becomes an empty string so that callers can concatenate it.
        /// </summary>
        public static OutgoingFileSyncInformation CreateOutgoingFileSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            String outgoingTargetRepositoryURI = wkspSyncDTO.TargetOutgoingRepositoryUrl;
            String outgoingTargetWorkspaceId = wkspSyncDTO.TargetOutgoingWorkspaceItemId;
            if (!String.IsNullOrEmpty(compSyncDTO.TargetOutgoingRepositoryUrl))
            {
                outgoingTargetRepositoryURI = compSyncDTO.TargetOutgoingRepositoryUrl;
            }
            if (!String.IsNullOrEmpty(compSyncDTO.TargetOutgoingWorkspaceItemId))
            {
                outgoingTargetWorkspaceId = compSyncDTO.TargetOutgoingWorkspaceItemId;
            }
            // Work items are resolved against the source workspace's repository URL.
            WorkItemInfo[] workItemInfos = WorkItemInfo.GetWorkItemInfo(wkspSyncDTO.RepositoryUrl, changeSetSyncDTO.WorkItems);
            return CreateOutgoingFileSyncInformation(changeSetSyncDTO.ChangeSetItemId, wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, outgoingTargetRepositoryURI, outgoingTargetWorkspaceId, workItemInfos, changeSetSyncDTO.IsActive, changeSetSyncDTO.ChangeSetComment, wkspSyncDTO, compSyncDTO, changeSetSyncDTO);
        }

        private static OutgoingFileSyncInformation CreateOutgoingFileSyncInformation(String changeSetItemId, String sourceRepositoryURI, String sourceWorkspaceId ,String targetRepositoryURI, String targetWorkspaceId, WorkItemInfo[] workItemInfos, Boolean isActive, String changeSetComment, WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            OutgoingFileSyncInformation outgoingFileSyncInfo = new OutgoingFileSyncInformation();
            // The lists start empty; callers append ids, names and path hints afterwards.
            outgoingFileSyncInfo.versionableIds = new List<String>();
            outgoingFileSyncInfo.versionableNames = new List<String>();
            outgoingFileSyncInfo.pathHints = new List<String>();
            outgoingFileSyncInfo.changesetId = changeSetItemId;
            outgoingFileSyncInfo.sourceRepositoryURI = sourceRepositoryURI;
            outgoingFileSyncInfo.targetRepositoryURI = targetRepositoryURI;
            outgoingFileSyncInfo.sourceWorkspaceId = sourceWorkspaceId;
            outgoingFileSyncInfo.targetWorkspaceId = targetWorkspaceId;
            outgoingFileSyncInfo.workItemInfos = workItemInfos;
            outgoingFileSyncInfo.isActive = isActive;
            outgoingFileSyncInfo.changeSetComment = changeSetComment == null ? String.Empty : changeSetComment;
            outgoingFileSyncInfo.wkspSyncDTO = wkspSyncDTO;
            outgoingFileSyncInfo.compSyncDTO = compSyncDTO;
            outgoingFileSyncInfo.changeSetSyncDTO = changeSetSyncDTO;

            return outgoingFileSyncInfo;
        }

        public static IncomingFileSyncInformation CreateIncomingFileSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            String incomingTargetWorkspaceId = wkspSyncDTO.TargetIncomingWorkspaceItemId;
            String incomingTargetRepositoryURI = wkspSyncDTO.TargetIncomingRepositoryUrl;
            if (!String.IsNullOrEmpty(compSyncDTO.TargetIncomingWorkspaceItemId))
            {
                incomingTargetWorkspaceId = compSyncDTO.TargetIncomingWorkspaceItemId;
            }
            if (!String.IsNullOrEmpty(compSyncDTO.TargetIncomingRepositoryUrl))
            {
                incomingTargetRepositoryURI = compSyncDTO.TargetIncomingRepositoryUrl;
            }
            return CreateIncomingFileSyncInformation(changeSetSyncDTO.ChangeSetItemId, wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, incomingTargetRepositoryURI, incomingTargetWorkspaceId, wkspSyncDTO, compSyncDTO, changeSetSyncDTO);
        }

        private static IncomingFileSyncInformation CreateIncomingFileSyncInformation(String changeSetItemId, String sourceRepositoryURI, String sourceWorkspaceId, String targetRepositoryURI, String targetWorkspaceId, WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            IncomingFileSyncInformation incomingFileSyncInfo = new IncomingFileSyncInformation();
            incomingFileSyncInfo.versionableIds = new List<String>();
            incomingFileSyncInfo.versionableNames = new List<String>();
            incomingFileSyncInfo.pathHints = new List<String>();
            // Incoming entries also get a newPathHints list, which the outgoing type does not have
            // here.
            incomingFileSyncInfo.newPathHints = new List<String>();
            incomingFileSyncInfo.sourceChangesetId = changeSetItemId;
            incomingFileSyncInfo.sourceRepositoryURI = sourceRepositoryURI;
            incomingFileSyncInfo.sourceWorkspaceId = sourceWorkspaceId;
            incomingFileSyncInfo.targetRepositoryURI = targetRepositoryURI;
            incomingFileSyncInfo.targetWorkspaceId = targetWorkspaceId;
            incomingFileSyncInfo.changeSetSyncDTO = changeSetSyncDTO;
            incomingFileSyncInfo.compSyncDTO = compSyncDTO;
            incomingFileSyncInfo.wkspSyncDTO = wkspSyncDTO;

            return incomingFileSyncInfo;
        }

        private UnresolvedFileSyncInfo CreateUnresolvedFileSyncInfo(WorkspaceSyncDTO wsDto, ComponentSyncDTO csDto, LocalChangeSyncDTO localChangeSyncDTO)
        {
            // versionId takes the change's TargetVersionableItemId, and path and sandboxPath stay
            // separate fields, the same two parts that GetItemId joins.
            UnresolvedFileSyncInfo unresFileInfo = new UnresolvedFileSyncInfo
            {
                added = localChangeSyncDTO.AdditionType,
                deleted = localChangeSyncDTO.DeletionType,
                moved = localChangeSyncDTO.MoveType,
                path = localChangeSyncDTO.Path,
                originalPath = localChangeSyncDTO.OriginalPath,
                resultingPath = localChangeSyncDTO.ResultingPath,
                versionId = localChangeSyncDTO.TargetVersionableItemId,
                sandboxPath = localChangeSyncDTO.SandboxPath,
                versionableItemType = localChangeSyncDTO.VersionableItemType,
                workspaceItemId = wsDto.WorkspaceItemId,
                componentItemId = csDto.ComponentItemId
            };
            return unresFileInfo;
        }

        private ConflictFileSyncInfo CreateConflictFileSyncInfo(WorkspaceSyncDTO wsDTO, ComponentSyncDTO csDTO, ConflictSyncDTO cfsDTO)
        {
            // Keeps the conflict's id, its versionable id and both path hints, plus the three
            // source DTOs.
            ConflictFileSyncInfo cfsInfo = new ConflictFileSyncInfo
            {
                conflictId = cfsDTO.Id,
                versionableItemid = cfsDTO.VersionableItemId,
                pathHint = cfsDTO.PathHint,
                newPathHint = cfsDTO.NewPathHint,
                wsDTO = wsDTO,
                csDTO = csDTO,
                cfsDTO = cfsDTO
            };
            return cfsInfo;
        }

        private WorkspaceSyncInformation CreateWorkspaceSyncInfo(WorkspaceSyncDTO wsDto)
        {
            // Copies only workspace-level data; components are not included.
            WorkspaceSyncInformation workspaceDetail = new WorkspaceSyncInformation
            {
                sourceRepositoryURI = wsDto.RepositoryUrl,
                workspaceItemId = wsDto.WorkspaceItemId,
                targetIncomingRepositoryURI = wsDto.TargetIncomingRepositoryUrl,
                targetIncomingWorkspaceId = wsDto.TargetIncomingWorkspaceItemId,
                targetOutgoingRepositoryURI = wsDto.TargetOutgoingRepositoryUrl,
                targetOutgoingWorkspaceId = wsDto.TargetOutgoingWorkspaceItemId,
                wkspSyncDTO = wsDto
            };
            return workspaceDetail;
        }

        private ComponentSyncInformation CreateComponentSyncInfo(WorkspaceSyncDTO wsDto, ComponentSyncDTO csDto)
        {
            ComponentSyncInformation componentDetail = new ComponentSyncInformation
            {
                sourceRepositoryURI = wsDto.RepositoryUrl,
                sourceWorkspaceId = wsDto.WorkspaceItemId,
                targetIncomingRepositoryURI = wsDto.TargetIncomingRepositoryUrl,
                targetIncomingWorkspaceId = wsDto.TargetIncomingWorkspaceItemId,
                targetOutgoingRepositoryURI = wsDto.TargetOutgoingRepositoryUrl,
                targetOutgoingWorkspaceId = wsDto.TargetOutgoingWorkspaceItemId,
                componentItemId = csDto.ComponentItemId,
                wkspSyncDTO = wsDto,
                compSyncDTO = csDto
            };
            return componentDetail;
        }

        /// <summary>
        /// Fetches the sync view and rebuilds the path-to-SyncInfo map, then raises status events
        /// only for paths whose state changed. Keys are relative paths compared case-insensitively,
        /// the same as path2SyncData.
        /// </summary>
        private void UpdateSyncViewDTO(IProgressMonitor monitor)
        {
            try
            {
                // The three sub-monitors use up all three units, and the Worked(1) near the end
                // adds one more.
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_pending_changes, 3);

                LOG("SyncCache_Common.UpdateSyncViewDTO", TRACING.all);

                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                // The plain view is stored here, whereas most query methods fetch the joined view.
                SyncViewDTO syncView = restftsClient.getSyncView(new SubProgressMonitor(monitor, 1));
                // The view is published before the map is rebuilt. Lookups such as GetItemId may
                // therefore see the new view while GetSyncStatus still answers from the previous
                // map until the swap below.
                syncViewDTO = syncView;

                ParmsSyncDescription parms = new ParmsSyncDescription();
                // The description is requested with the id of the view just fetched.
                parms.id = syncView.Id;
                DescriptionSyncDTO descriptionDTO = restftsClient.getSyncDescription(parms, new SubProgressMonitor(monitor, 1));
                // A description is kept only when the daemon returns exactly one item. None, or
                // more than one, leaves it null.
                if(descriptionDTO.Items != null && descriptionDTO.Items.Length == 1)
                {
                   // Only the Value of the single item is kept.
                   syncViewDescription = descriptionDTO.Items[0].Value;
                } else {
                    syncViewDescription = null;
                }

                // Built from scratch on every refresh, with the same case-insensitive comparer as
                // path2SyncData, so the comparison below matches keys the same way.
                Dictionary<String, SyncInfo> newpath2SyncInfo = new Dictionary<String, SyncInfo>(StringComparer.OrdinalIgnoreCase);

                if (syncView.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wkspSyncDTO in syncView.Workspaces)
                    {
                        if (wkspSyncDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO compSyncDTO in wkspSyncDTO.Components)
                            {
                                // Only loaded components contribute file status. Every component,
                                // loaded or not, still goes into componentId2DTOMap below so that
                                // name lookups work.
                                if (compSyncDTO.Loaded)
                                {
                                    if (compSyncDTO.Unresolved != null)
                                    {
                                        foreach (UnresolvedFolderSyncDTO unresFolderSyncDTO in compSyncDTO.Unresolved)
                                        {
                                            if (unresFolderSyncDTO.LocalChanges != null)
                                            {
                                                foreach (LocalChangeSyncDTO localChangeSyncDTO in unresFolderSyncDTO.LocalChanges)
                                                {
                                                    LOG("SyncCache_Common.Update - Local change: " + localChangeSyncDTO.Path + " - " + localChangeSyncDTO.ResultingPath, TRACING.all);

                                                    SyncInfo syncInfo;
                                                    // A path can appear in several categories, such as a
                                                    // local change that is also incoming. The flags
                                                    // accumulate on one SyncInfo per path, and later
                                                    // categories add flags without clearing earlier
                                                    // ones.
                                                    if (!newpath2SyncInfo.TryGetValue(localChangeSyncDTO.Path, out syncInfo))
                                                    {
                                                        syncInfo = CreateSyncInfo();
                                                        // The daemon's relative Path becomes the key, so
                                                        // GetSyncStatus has to look up relative paths as
                                                        // well.
                                                        newpath2SyncInfo.Add(localChangeSyncDTO.Path, syncInfo);
                                                    }
                                                    syncInfo.Unresolved = true;
                                                    // Addition is overwritten by each local change on
                                                    // the same path, so the last one seen wins.
                                                    syncInfo.Addition = localChangeSyncDTO.AdditionType;
                                                }
                                            }
                                            if (unresFolderSyncDTO.Conflicts != null)
                                            {
                                                foreach (ConflictSyncDTO conflictSyncDTO in unresFolderSyncDTO.Conflicts)
                                                {
                                                    SyncInfo syncInfo;
                                                    // Conflicts are keyed by PathHint rather than Path,
                                                    // so a conflict and a local change share an entry
                                                    // only when the two strings are equal ignoring case.
                                                    if (!newpath2SyncInfo.TryGetValue(conflictSyncDTO.PathHint, out syncInfo))
                                                    {
                                                        syncInfo = CreateSyncInfo();
                                                        newpath2SyncInfo.Add(conflictSyncDTO.PathHint, syncInfo);
                                                    }
                                                    syncInfo.Conflict = true;
                                                }
                                            }

                                            if (unresFolderSyncDTO.LocalConflicts != null)
                                            {
                                                foreach (LocalConflictSyncDTO localConflictSyncDTO in unresFolderSyncDTO.LocalConflicts)
                                                {
                                                    SyncInfo syncInfo;
                                                    if (!newpath2SyncInfo.TryGetValue(localConflictSyncDTO.PathHint, out syncInfo))
                                                    {
                                                        syncInfo = CreateSyncInfo();
                                                        newpath2SyncInfo.Add(localConflictSyncDTO.PathHint, syncInfo);
                                                    }
                                                    syncInfo.LocalConflict = true;
                                                }
                                            }
                                        }
                                    }

                                    if (compSyncDTO.IncomingChangeSetsAfterBasis != null)
                                    {
                                        foreach (ChangeSetSyncDTO changeSetSyncDTO in compSyncDTO.IncomingChangeSetsAfterBasis)
                                        {
                                            if (changeSetSyncDTO.Changes != null)
                                            {
                                                foreach (ChangeFolderSyncDTO cfsDTO in changeSetSyncDTO.Changes)
                                                {
                                                    if (cfsDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO changeSyncDTO in cfsDTO.Changes)
                                                        {                                                                                                                   
                                                            SyncInfo syncInfo;
                                                            if (!newpath2SyncInfo.TryGetValue(changeSyncDTO.PathHint, out syncInfo))
                                                            {
                                                                syncInfo = CreateSyncInfo();
                                                                newpath2SyncInfo.Add(changeSyncDTO.PathHint, syncInfo);
                                                            }

                                                            // Incoming changes mark only their PathHint; the
                                                            // NewPathHint of an incoming rename is not added.
                                                            syncInfo.Incoming = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (compSyncDTO.OutgoingChangeSetsAfterBasis != null)
                                    {
                                        foreach (ChangeSetSyncDTO changeSetSyncDTO in compSyncDTO.OutgoingChangeSetsAfterBasis)
                                        {
                                            if (changeSetSyncDTO.Changes != null)
                                            {
                                                foreach (ChangeFolderSyncDTO cfsDTO in changeSetSyncDTO.Changes)
                                                {
                                                    if (cfsDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO changeSyncDTO in cfsDTO.Changes)
                                                        {
                                                            SyncInfo syncInfo;
                                                            // A rename marks both the old PathHint and the
                                                            // NewPathHint as outgoing, but only the first time
                                                            // the old path is met. A later change with the same
                                                            // PathHint does not add its new path.
                                                            if (!newpath2SyncInfo.TryGetValue(changeSyncDTO.PathHint, out syncInfo))
                                                            {
                                                                syncInfo = CreateSyncInfo();
                                                                newpath2SyncInfo.Add(changeSyncDTO.PathHint, syncInfo);
                                                                if (!String.IsNullOrEmpty(changeSyncDTO.NewPathHint))
                                                                {
                                                                    SyncInfo syncNewInfo;
                                                                    if(!newpath2SyncInfo.TryGetValue(changeSyncDTO.NewPathHint, out syncNewInfo))
                                                                    {
                                                                        syncNewInfo = CreateSyncInfo();
                                                                        newpath2SyncInfo.Add(changeSyncDTO.NewPathHint, syncNewInfo);
                                                                    }
                                                                    syncNewInfo.Outgoing = true;
                                                                }
                                                            }

                                                            // Outgoing is set on the PathHint entry for every
                                                            // outgoing change, whether that entry is new or
                                                            // already present.
                                                            syncInfo.Outgoing = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Existing entries are kept. A component id seen before keeps its
                                // first DTO, even across refreshes, because the map is cleared
                                // only on initialise or unset.
                                ComponentSyncDTO csDto;
                                if (!componentId2DTOMap.TryGetValue(compSyncDTO.ComponentItemId, out csDto))
                                {
                                    componentId2DTOMap.Add(compSyncDTO.ComponentItemId, compSyncDTO);
                                }
                            }
                        }
                    }
                }

                {
                    // compute set of changed Sync Info
                    HashSet<string> changedPaths = new HashSet<string>();

                    // First pass: paths that are new in this refresh, or whose flags do not match
                    // the old entry.
                    foreach (KeyValuePair<string, SyncInfo> partPath2Info in newpath2SyncInfo)
                    {
                        SyncInfo existingInfo;
                        if (!path2SyncData.TryGetValue(partPath2Info.Key, out existingInfo) || !SyncInfo.Match(partPath2Info.Value, existingInfo))
                        {
                            changedPaths.Add(partPath2Info.Key);
                        }
                    }

                    // Second pass: paths that vanished or differ; a path found by both passes is
                    // kept once. Example: old keys {a, c} and new keys {a, b}, with a matching,
                    // give changed {b, c}.
                    foreach (KeyValuePair<string, SyncInfo> partPath2Info in path2SyncData) {
		                    SyncInfo newInfo;
                            if (!newpath2SyncInfo.TryGetValue(partPath2Info.Key, out newInfo) || !SyncInfo.Match(partPath2Info.Value, newInfo))
                            {
                                changedPaths.Add(partPath2Info.Key);
                            }
                    }

                    // The map is replaced by reference rather than edited in place. Readers in
                    // GetSyncStatus see either the whole old map or the whole new one.
                    path2SyncData = newpath2SyncInfo;

                    LOG("SyncCache_Common.SyncViewEvent", TRACING.events);
                    // The sync view event fires on every refresh, while the per-path status event
                    // below fires only when something differs.
                    SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, Sandbox, syncView);

                    if (changedPaths.Count > 0)
                    {
                        LOG("SyncCache.SyncStatusEvent - " + changedPaths.Count, TRACING.events);
                        foreach (string path in changedPaths)
                        {
                            LOG(path, TRACING.all);
                        }

                        // The final flag is false here, whereas the project-wide refreshes use
                        // true.
                        SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, new List<string>(changedPaths), null, false);
                    }
                    monitor.Worked(1);
                }
            
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the daemon for ignored files and folders under every path in path2Projects and
        /// swaps in the new sets. A repository error leaves the previous sets in place and raises
        /// no event.
        /// </summary>
        private void UpdateIgnoredResourcesDTO(IProgressMonitor monitor)
        {
            IFilesystemRestClient restftsClient;
            List<string> pathsToRefresh;

            HashSet<string> newIgnoredFiles, newIgnoredFolders;

            try
            {
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_ignored_resources, 3);

                LOG("SyncCache_Common.UpdateIgnoredResourcesDTO", TRACING.all);

                // The client is fetched before the lock is taken.
                restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                lock (this)
                {
                    // Keys are copied under the lock, so a project registered during the daemon
                    // call is handled on the next refresh.
                    pathsToRefresh = new List<string>(path2Projects.Keys);
                }
                newIgnoredFiles = new HashSet<string>();
                newIgnoredFolders = new HashSet<string>();

                ParmsGetIgnoredResourcesPaths request = new ParmsGetIgnoredResourcesPaths();
                request.sandboxRoot = Sandbox;
                // A depth of -1 is passed for every root in the request.
                request.depth = -1;
                // One root slot per registered path; with no projects registered, the request
                // carries an empty array.
                request.roots = new string[pathsToRefresh.Count];

                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 1);
                try
                {
                    // One unit per root, all handed to the daemon call below.
                    subMonitor.BeginWork(FilesystemClientResources.SyncCache_operation_fetching_ignore_resources, pathsToRefresh.Count);
                    for (int i = 0; i < pathsToRefresh.Count; i++)
                    {
                        // Each key goes through GetRelativePath against the sandbox, and the
                        // request carries these relative roots.
                        String relativePath = FilesystemClient.DefaultInstance.GetRelativePath(pathsToRefresh[i], Sandbox);

                        request.roots[i] = relativePath;
                    }

                    IgnoredResourcesDTO resourcesDto = null;
                    try
                    {
                        resourcesDto = restftsClient.getIgnoredResources(request, new SubProgressMonitor(subMonitor, pathsToRefresh.Count));
                    }
                    catch (TeamRepositoryException exc)
                    {
                        LOG("SyncCache_Common.UpdateIgnoredResourcesDTO Exception " + exc, TRACING.events);
                        // This return sits inside the inner try, so both subMonitor.Done and the
                        // outer Done still run.
                        return;
                    }

                    // A null array from the daemon leaves the matching new set empty.
                    if (resourcesDto.IgnoredFiles != null)
                    {
                        foreach (PathDTO pathDto in resourcesDto.IgnoredFiles)
                        {
                            // Each PathDTO is converted to a path string, which IsIgnored compares
                            // against sandbox-relative paths.
                            newIgnoredFiles.Add(com.ibm.team.foundation.dtos.PathUtil.GetResourcePath(pathDto));
                        }
                    }

                    if (resourcesDto.IgnoredFolders != null)
                    {
                        foreach (PathDTO pathDto in resourcesDto.IgnoredFolders)
                        {
                            newIgnoredFolders.Add(com.ibm.team.foundation.dtos.PathUtil.GetResourcePath(pathDto));
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // Both sets are replaced by reference rather than edited. IsIgnored copies the
                // references first and so never sees a half-built set.
                ignoredFiles = newIgnoredFiles;
                ignoredFolders = newIgnoredFolders;

                // Filled after the swap above, so it lists the files and folders just fetched; it
                // is passed as the extra path list of the event below.
                List<String> oldPathList = new List<string>();
                {
                    oldPathList.AddRange(ignoredFiles);
                    oldPathList.AddRange(ignoredFolders);
                }

                // Every known project is refreshed, because ignore rules can affect any file under
                // it.
                List<Object> projectsToRefresh = new List<Object>();

                lock (this)
                {
                    foreach (HashSet<Object> eolProjectsPerPath in path2Projects.Values)
                    {
                        projectsToRefresh.AddRange(eolProjectsPerPath);
                    }
                }

                if (projectsToRefresh.Count > 0)
                {
                    LOG("SyncCache_Common.UpdateIgnoredResourcesDTO - Sending SyncStatusEvent to refresh " + projectsToRefresh.Count + " project(s)", TRACING.events);
                    // This overload takes the extra path list, and false as its final flag.
                    SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projectsToRefresh, oldPathList, false);
                }

                monitor.Worked(1);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Progress is split as 5 at start, 10 for the client, 70 for fetch and cache update, 10
        /// after the events and 5 in finally, totalling 100.
        /// </summary>
        private void UpdateLockedResourcesDTO(IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_locked_resources1, 100);
            // Five units are marked at once, before any work, and five more in the finally block.
            monitor.Worked(5);
            try
            {
                LOG("SyncCache_Common.UpdateLockedResourcesDTO", TRACING.all);

                // Ten units for the client.
                IFilesystemRestClient restftsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 70);
                try
                {
                    // The 70-unit sub-monitor is split into 50 units for the daemon fetch and 20
                    // for the cache update.
                    subMonitor.BeginWork(FilesystemClientResources.SyncCache_operation_fetching_locked_resources1, 70);

                    LockedResourcesDTO lockedResourcesDTO = null;
                    try
                    {
                        lockedResourcesDTO = restftsClient.getLockedResources(new SubProgressMonitor(subMonitor, 50));
                    }
                    catch (TeamRepositoryException exc)
                    {
                        LOG("SyncCache_Common.UpdateLockedResourcesDTO Exception " + exc, TRACING.events);
                        // On a repository error the lock cache keeps its old contents and no
                        // refresh events are sent.
                        return;
                    }
                    // Lock data lives in the shared LockedResourcesCache singleton; IsLocked reads
                    // it back by OS path.
                    LockedResourcesCache.Instance.Update(lockedResourcesDTO, new SubProgressMonitor(subMonitor, 20));
                }
                finally
                {
                    subMonitor.Done();
                }
                LOG("SyncCache_Common.UpdateLockedResourcesDTO - Sending ScheduledUpdatesEvent", TRACING.events);
                // Only the locks flag is set in this event.
                SyncEventsMediator.DefaultInstance.RaiseScheduledUpdatesEvent(this, Sandbox, false, false, true);

                List<Object> projects = new List<Object>();
                lock (this)
                {
                    foreach (HashSet<Object> eolProjectsPerPath in path2Projects.Values)
                    {
                        projects.AddRange(eolProjectsPerPath);
                    }
                }
                LOG("SyncCache_Common.UpdateLockedResourcesDTO - Sending SyncStatusEvent to refresh " + projects.Count + " project(s)", TRACING.events);
                // All project decorations are refreshed, because lock state is not tracked per
                // path in this class.
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projects, null, true);

                monitor.Worked(10);
            }
            finally
            {
                // These last five units are marked even when the method returns early on a
                // repository error.
                monitor.Worked(5);
                monitor.Done();
            }
        }

        public bool IsShared(String resourcePath)
        {
            // Uses the backing field; a resource counts as shared when ResilientPath reports it as
            // a child of the sandbox folder.
            return ResilientPath.IsChildOf(resourcePath, sandbox);
        }

        /// <summary>
        /// Accepts a rooted path or one relative to the sandbox. Files match exactly on the
        /// relative form; folders match by string prefix.
        /// </summary>
        public bool IsIgnored(String resourcePath)
        {
            // The references are read once, so a refresh that swaps the sets midway cannot mix old
            // file data with new folder data.
            HashSet<String> newIgnoredFiles = ignoredFiles;
            HashSet<String> newIgnoredFolders = ignoredFolders;

            String path;
            // GetValueOrDefault treats an undetermined answer as relative, the same as in
            // GetSyncStatus.
            if (ResilientPath.IsPathRooted(resourcePath).GetValueOrDefault())
            {
                path = FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox);
            }
            else
            {
                path = resourcePath;
            }

            // Files are tested first, by exact case-sensitive lookup, and then folders, by prefix.
            if (newIgnoredFiles.Contains(path))
            {
                return true;
            }
            foreach (String ignoredFolder in newIgnoredFolders)
            {
                // The first prefix match ends the search; String.StartsWith(string) compares using
                // the current culture.
                if (path.StartsWith(ignoredFolder))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A non-empty decoration from the lock cache means locked. The decoration is also stored
        /// on the passed SyncInfo as a side effect.
        /// </summary>
        protected bool IsLocked(SyncInfo syncInfo, String resourceFullPath)
        {
            // The lock cache is queried with the OS path; the decoration text, if any, is copied
            // into syncInfo.LockInfo.
            String decoration = LockedResourcesCache.Instance.GetLockDecoration(resourceFullPath);
            if (!String.IsNullOrEmpty(decoration))
            {
                syncInfo.LockInfo = decoration;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Virtual so that subclasses can supply their own SyncInfo type; every new entry in the
        /// cache is built through this.
        /// </summary>
        public virtual SyncInfo CreateSyncInfo()
        {
            return new SyncInfo();
        }

        public bool IsLoadedComponent(String repositoryUrl, String workspaceItemId, String componentItemId)
        {
            bool isPartOfCurrentCFA;
            lock (this)
            {
                // A LoadedComponent is built from the three values and tested against the set
                // under the lock.
                isPartOfCurrentCFA = loadedComponents.Contains(new LoadedComponent(repositoryUrl, workspaceItemId, componentItemId));
            }
            return isPartOfCurrentCFA;
        }

        /// <summary>
        /// Needs both a known DTO and a loaded entry for the component. The first loaded entry with
        /// that id supplies the repository, even if the component is loaded from several
        /// workspaces.
        /// </summary>
        public ComponentWrapper GetLoadedComponent(String componentItemId)
        {
            ComponentSyncDTO compDto;
            // componentId2DTOMap is read without the lock, while the loaded list below is a copy
            // taken under it.
            if (componentId2DTOMap.TryGetValue(componentItemId, out compDto))
            {
                String repositoryUrl = null;
                List<LoadedComponent> loadedComponents = GetLoadedComponents();
                foreach (LoadedComponent loadedComponent in loadedComponents)
                {
                    if (loadedComponent.componentItemId.Equals(componentItemId))
                    {
                        // The first loaded entry in the copied list that has this component id
                        // supplies the repository URL.
                        repositoryUrl = loadedComponent.repositoryUrl;
                        break;
                    }
                }
                if (repositoryUrl != null)
                {
                    // The wrapper combines the repository URL from the loaded entry with the name
                    // and DTO from the map.
                    ComponentWrapper comp = new ComponentWrapper(repositoryUrl, componentItemId, compDto.ComponentName, compDto);
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on workspace id only; the repository URL is not compared.
        /// </summary>
        public bool IsWorkspaceLoaded(String repositoryUrl, String workspaceItemId)
        {
            bool isWorkspaceLoaded = false;
            lock (this)
            {
                foreach (LoadedComponent comp in loadedComponents)
                {
                    if (comp.workspaceItemId.Equals(workspaceItemId))
                    {
                        isWorkspaceLoaded = true;
                        break;
                    }
                }
            }
            return isWorkspaceLoaded;
        }

        /// <summary>
        /// True when at least one of the listed components is not loaded in this workspace. An
        /// empty list gives false.
        /// </summary>
        public bool IsWorkspacePartiallyLoaded(String repositoryUrl, String workspaceItemId, List<String> componentItemIds)
        {
            bool isWorkspacePartiallyLoaded = false;
            lock (this)
            {
                if (componentItemIds.Count > 0)
                {
                    // Example: ids [A, B] with only A loaded give presence [true, false], so the
                    // result is true.
                    bool[] areComponentsPresent = new bool[componentItemIds.Count];
                    for (int i = 0; i < componentItemIds.Count; i++)
                    {
                        areComponentsPresent[i] = loadedComponents.Contains(new LoadedComponent(repositoryUrl, workspaceItemId, componentItemIds[i]));
                    }
                    foreach (bool isComponentPresent in areComponentsPresent)
                    {
                        if (!isComponentPresent)
                        {
                            isWorkspacePartiallyLoaded = true;
                            break;
                        }
                    }
                }
            }
            return isWorkspacePartiallyLoaded;
        }

        public Dictionary<String, String> GetLoadedWorkspacesForComponent(String repositoryUrl, String componentItemId)
        {
            Dictionary<String, String> workspaceItemIdToName = new Dictionary<String, String>();

            lock (this)
            {
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncViewDTO.Workspaces)
                    {
                        // Only workspaces in the cached view are considered, and each one kept is
                        // mapped to its display name.
                        if (loadedComponents.Contains(new LoadedComponent(repositoryUrl, wsDto.WorkspaceItemId, componentItemId)))
                        {
                            workspaceItemIdToName.Add(wsDto.WorkspaceItemId, wsDto.WorkspaceName);
                        }
                    }
                }
            }
            return workspaceItemIdToName;
        }

        /// <summary>
        /// Finds a workspace in the cached view that loads the component and whose flow target
        /// equals the stream. Each target check applies only when its match flag is set, so with
        /// both flags false the first workspace loading the component is returned.
        /// </summary>
        public WorkspaceSyncDTO GetLoadedWorkspaceForStream(String streamId, String componentId, Boolean matchIncoming, Boolean matchOutgoing)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO wsDto in syncViewDTO.Workspaces)
                {
                    if (wsDto.Components != null)
                    {
                        // Example: matchIncoming true and matchOutgoing false keep workspaces
                        // whose incoming target equals streamId and ignore the outgoing target.
                        if ((!matchIncoming || streamId.Equals(wsDto.TargetIncomingWorkspaceItemId)) && (!matchOutgoing || streamId.Equals(wsDto.TargetOutgoingWorkspaceItemId)))
                        {
                            foreach (ComponentSyncDTO csDto in wsDto.Components)
                            {
                                //The component must be actually loaded into the sandbox
                                if (csDto.Loaded && componentId.Equals(csDto.ComponentItemId))
                                {
                                    return wsDto;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public List<LoadedComponent> GetLoadedComponents()
        {
            List<LoadedComponent> loadedComps;
            lock (this)
            {
                // A copy is returned so callers can iterate it without holding the lock while the
                // set is replaced.
                loadedComps = new List<LoadedComponent>(loadedComponents);
            }
            return loadedComps;
        }

        public List<WorkspaceWrapper> GetLoadedWorkspaces()
        {
            List<WorkspaceWrapper> workspaces;
            lock (this)
            {
                workspaces = new List<WorkspaceWrapper>();
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDto in syncViewDTO.Workspaces)
                    {
                        // Every workspace in the view is wrapped, whether or not it has loaded
                        // components; the fourth argument is null and the last is false.
                        var ws = new WorkspaceWrapper(wsDto.RepositoryUrl, wsDto.WorkspaceItemId, wsDto.WorkspaceName, null, wsDto, false);
                        workspaces.Add(ws);
                    }
                }
            }
            return workspaces;
        }

        /// <summary>
        /// The set is rebuilt from the cached view, and the event fires only when it differs from
        /// the old one, compared as sets.
        /// </summary>
        private void UpdateLoadedComponents()
        {
            // The field is read once, so the whole rebuild uses one view even if another refresh
            // replaces the field meanwhile.
            SyncViewDTO syncView = syncViewDTO;

            HashSet<LoadedComponent> compIDs = new HashSet<LoadedComponent>();
            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO wkspSyncDTO in syncView.Workspaces)
                {
                    if (wkspSyncDTO.Components != null)
                    {
                        foreach (ComponentSyncDTO compSyncDTO in wkspSyncDTO.Components)
                        {
                            if (compSyncDTO.Loaded)
                            {
                                compIDs.Add(new LoadedComponent(wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, compSyncDTO.ComponentItemId));
                            }
                        }
                    }
                }
            }

            bool changed;
            lock (this)
            {
                // The comparison runs under the lock; the assignment below happens after the lock
                // is released.
                changed = !loadedComponents.SetEquals(compIDs);
            }

            if (changed)
            {
                // The event reads a fresh copy through GetLoadedComponents instead of handing out
                // the set.
                loadedComponents = compIDs;
                SyncEventsMediator.DefaultInstance.RaiseLoadedComponentsEvent(this, Sandbox, GetLoadedComponents());
            }
        }

        /// <summary>
        /// A component is dirty when the workspace is not at its local baseline. Its incoming
        /// target is dirty when that target is not at the incoming baseline, keyed by the target
        /// repository and workspace.
        /// </summary>
        private void UpdateDirtyComponents()
        {
            SyncViewDTO syncView = syncViewDTO;

            HashSet<LoadedComponent> dirtyComponentsSet = new HashSet<LoadedComponent>();
            if (syncView != null && syncView.Workspaces != null)
            {

                // The Where clause filters out workspaces that have no component array.
                foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces.Where(wsDto => (wsDto.Components != null)))
                {

                    foreach (ComponentSyncDTO csDto in wsDto.Components)
                    {
                        if (!csDto.AtLocalBaseline)
                        {
                            dirtyComponentsSet.Add(new LoadedComponent(wsDto.RepositoryUrl, wsDto.WorkspaceItemId, csDto.ComponentItemId));
                        }
                        if (!csDto.IncomingTargetAtIncomingBaseline)
                        {
                            // The target entry uses the workspace-level incoming target, even when
                            // a component names a target of its own.
                            dirtyComponentsSet.Add(new LoadedComponent(wsDto.TargetIncomingRepositoryUrl, wsDto.TargetIncomingWorkspaceItemId, csDto.ComponentItemId));
                        }
                    }
                }
            }

            bool changed;
            lock (this)
            {
                changed = !dirtyComponents.SetEquals(dirtyComponentsSet);
            }

            if (changed)
            {
                dirtyComponents = dirtyComponentsSet;
                // The event carries the dirty components, every workspace in the view and the
                // current targets together.
                SyncEventsMediator.DefaultInstance.RaiseDirtyComponentsEvent(this, Sandbox, GetDirtyComponents(), GetLoadedWorkspaces(), GetTargetWorkspaces());
            }
        }

        private List<LoadedComponent> GetDirtyComponents()
        {
            List<LoadedComponent> result;
            lock (this)
            {
                result = new List<LoadedComponent>(dirtyComponents);
            }
            return result;
        }

        /// <summary>
        /// Collects the distinct flow targets named by workspaces and by their components, and
        /// raises an event only when the set changes.
        /// </summary>
        private void UpdateTargetWorkspaces()
        {


            SyncViewDTO syncView = syncViewDTO;

            HashSet<TargetWorkspace> workspaceSet = new HashSet<TargetWorkspace>();
            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO wsDto in syncView.Workspaces)
                {
                    // Only a null id is skipped here; an empty id is collected as a target.
                    if (wsDto.TargetIncomingWorkspaceItemId != null)
                    {
                        TargetWorkspace targetWorkspace = new TargetWorkspace(
                            wsDto.TargetIncomingRepositoryUrl,
                            wsDto.TargetIncomingWorkspaceItemId);

                        if (!workspaceSet.Contains(targetWorkspace))
                        {
                            workspaceSet.Add(targetWorkspace);
                        }


                    }

                    if (wsDto.TargetOutgoingWorkspaceItemId != null)
                    {
                        TargetWorkspace targetWorkspace = new TargetWorkspace(
                            wsDto.TargetOutgoingRepositoryUrl,
                            wsDto.TargetOutgoingWorkspaceItemId);

                        if (!workspaceSet.Contains(targetWorkspace))
                        {
                            workspaceSet.Add(targetWorkspace);
                        }
                    }

                    if (wsDto.Components != null)
                    {

                        foreach (ComponentSyncDTO compDto in wsDto.Components)
                        {
                            if (compDto.TargetIncomingWorkspaceItemId != null)
                            {
                                TargetWorkspace targetWorkspace = new TargetWorkspace(
                                    compDto.TargetIncomingRepositoryUrl,
                                    compDto.TargetIncomingWorkspaceItemId);

                                if (!workspaceSet.Contains(targetWorkspace))
                                {
                                    workspaceSet.Add(targetWorkspace);
                                }

                            }


                            if (compDto.TargetOutgoingWorkspaceItemId != null)
                            {
                                TargetWorkspace targetWorkspace = new TargetWorkspace(
                                    compDto.TargetOutgoingRepositoryUrl,
                                    compDto.TargetOutgoingWorkspaceItemId);

                                if (!workspaceSet.Contains(targetWorkspace))
                                {
                                    workspaceSet.Add(targetWorkspace);
                                }

                            }
                        }
                    }
                }
            }

            bool changed;
            lock (this)
            {
                changed = !targetWorkspaces.SetEquals(workspaceSet);
            }

            if (changed)
            {
                targetWorkspaces = workspaceSet;
                // This event takes no sender argument, unlike the other mediator events raised in
                // this class.
                SyncEventsMediator.DefaultInstance.RaiseSyncTargetsChangedEvent(Sandbox, GetTargetWorkspaces());
            }

        }


        public List<TargetWorkspace> GetTargetWorkspaces()
        {
            List<TargetWorkspace> result;
            lock (this)
            {
                // A copy taken under the lock, like the other Get methods that return sets.
                result = new List<TargetWorkspace>(targetWorkspaces);
            }
            return result;
        }

        public string GetComponentName(string componentId)
        {
            ComponentSyncDTO componentDTO;
            
            // Read without the lock; unknown ids get a resource string used for unknown lock
            // contributors.
            if (componentId2DTOMap.TryGetValue(componentId, out componentDTO))
            {
                return componentDTO.ComponentName;
            }
            else
            {
                return FilesystemClientResources.LockInfoContributorName_Unknown;
            }            
        }

        /// <summary>
        /// Components unknown to the map are treated as not local.
        /// </summary>
        public bool IsComponentNotLocal(string componentId)
        {
            ComponentSyncDTO componentDTO;

            if (!componentId2DTOMap.TryGetValue(componentId, out componentDTO))
            {
                return true;
            }

            // A known component counts as not local when it was added in the target or removed
            // locally.
            return componentDTO.TargetAddedType || componentDTO.LocalRemovedType;
        }

        /// <summary>
        /// Lets code outside the daemon notification path request a sync-view refresh, which goes
        /// through the same debounced queue.
        /// </summary>
        public void RaiseSyncViewEvent()
        {
            LOG("SyncCache_Common.OnRefreshSyncViewEvent - sync view refresh event received from outside daemon", TRACING.events);
            // The log text names the sync-view handler, but this is the request from outside the
            // daemon; the kind queued is the same.
            ScheduleUpdate(new JobKind[] { JobKind.SyncViewDTO });
        }
    }
}
