/*
 * Adds source-control features to a tree explorer and runs an auto-lock feature for the connected
 * sandbox. A single lazily created instance subscribes in its constructor to
 * repository-connection, filesystem and process event mediators. It adds the "My Workspaces" and
 * sandbox-root nodes when connections load, answers node expansion through per-node data
 * providers, and builds a context menu from the type of the first selected node. For auto-lock, a
 * sandbox connect with the preference enabled starts a shell watcher. Its attribute-change events
 * lock files whose paths match the stream's lock patterns and record each outcome per path in
 * autolockNotification. A 5-second timer started by those events turns the collected outcomes into
 * one notification and then clears the map.
 */
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.contextmenus.component;
using com.ibm.team.explorer.scm.contextmenus.sandbox;
using com.ibm.team.explorer.scm.contextmenus.stream;
using com.ibm.team.explorer.scm.contextmenus.workspace;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.explorer.threading;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Instances come only from DefaultInstance because the constructor is private. Creating the
    /// instance is what subscribes every handler, so it must exist before the events it reacts to
    /// are raised.
    /// </summary>
    public class ScmWinExplorerContributions
    {
        /// <summary>
        /// A new 5000 ms timer replaces this one on each sandbox connect. WatcherChanged enables it
        /// and DelayTimerTick disables it again, so it fires once per burst of attribute events.
        /// </summary>
        private System.Timers.Timer _delayTimer;
        /// <summary>
        /// Set once, from the repository id of the first changed file whose properties carry a
        /// share, and reused for all later lock-pattern lookups. It is null until then.
        /// </summary>
        private ITeamRepository _repository;

        /// <summary>
        /// Map value for a path whose cached lock info shows a user lock. Such paths skip the
        /// pattern lookup and are left out of every count in RaiseAutoLockNotification.
        /// </summary>
        public const string ALREADYLOCKED = "alreadylocked";
        /// <summary>
        /// Set by the lock completion callback when the operation reports cancellation. It counts
        /// as a failed auto-lock in the notification.
        /// </summary>
        private const string CANCELLED = "cancelled";
        /// <summary>
        /// Set after a lock attempt finishes without an ERROR value. Later attribute events for the
        /// same path return early until the map is cleared.
        /// </summary>
        private const string LOCKED = "locked";
        /// <summary>
        /// Written by the UI-thread lock delegate when locking throws. The completion callback
        /// checks for it so that it does not overwrite the failure with LOCKED.
        /// </summary>
        private const string ERROR = "Error";

        /// <summary>
        /// Guards only the lazy creation in DefaultInstance.
        /// </summary>
        private static readonly object lockInstance = new Object();

        private static ScmWinExplorerContributions instance;

        /// <summary>
        /// Passed to every MWDataProvider call that takes it, so component folders are not
        /// populated under repositories.
        /// </summary>
        private static readonly bool ShouldPopulateComponentFolders = false;
        /// <summary>
        /// At most one watcher exists. It is replaced on each sandbox connect and rebuilt after a
        /// buffer overflow.
        /// </summary>
        private ShellWatcher _fileWatcher;

        /// <summary>
        /// Keys are full file paths plus the special key "WatcherError". Values are null for a path
        /// that was seen but not acted on, one of the status strings, or the Exception reported by
        /// the lock runner. The map is cleared after each timer tick and on sandbox disconnect.
        /// </summary>
        private Dictionary<string, Object> autolockNotification = new Dictionary<string, Object>();

        /// <summary>
        /// Exposes the live map rather than a copy, so changes made through this property are seen
        /// by the watcher handlers and the timer tick.
        /// </summary>
        public Dictionary<string, Object> AutolockNotification
        {
            get { return autolockNotification; }
            set { autolockNotification = value; }
        }

        /// <summary>
        /// Held around reads and writes of autolockNotification by WatcherChanged, the error
        /// handler, the UI-thread lock delegate and the timer tick.
        /// </summary>
        private object watcherInstanceLock = new object();

        /// <summary>
        /// Takes the lock on every access, so concurrent first callers still create exactly one
        /// instance.
        /// </summary>
        public static ScmWinExplorerContributions DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmWinExplorerContributions();
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Providers are kept as pairs and matched by reference equality on the tree item, one
        /// provider per sandbox-root node.
        /// </summary>
        private readonly List<KeyValuePair<TATreeItem, SandboxDataProvider>> _sandboxDataProviders = new List<KeyValuePair<TATreeItem, SandboxDataProvider>>();
        /// <summary>
        /// Used only by the finalizer, which removes its subscriptions.
        /// </summary>
        private readonly StreamDataManager streamDataManager = new StreamDataManager();
        /// <summary>
        /// One stream provider per project area, created the first time that area is expanded. The
        /// stream and streams-root expansions read it with the indexer, which throws
        /// KeyNotFoundException if the area has not been expanded yet.
        /// </summary>
        private Dictionary<ProjectAreaWorkingCopy, StreamDataProvider> streamDataProviders = new Dictionary<ProjectAreaWorkingCopy, StreamDataProvider>();
        /// <summary>
        /// Providers for "My Workspaces" nodes, matched by reference on the tree item in the same
        /// way as the sandbox list.
        /// </summary>
        private readonly List<KeyValuePair<TATreeItem, MWDataProvider>> _mwDataProviders = new List<KeyValuePair<TATreeItem, MWDataProvider>>();
        private readonly object _myWorkspacesDataLock = new object();
        private readonly object _sandboxDataLock = new object();
        /// <summary>
        /// Placeholder handles for the two root nodes created in UpdateMyWorkspacesRootInTAN and
        /// UpdateSandboxHistoryRootInTAN.
        /// </summary>
        private readonly DummyHandle _myWorkspacesDummHandle = new DummyHandle();
        private readonly DummyHandle _sandboxRootDummyHandle = new DummyHandle();

        /// <summary>
        /// Wires every handler to the mediators. No handler is ever unsubscribed, because the
        /// instance lives for the whole process through the static field.
        /// </summary>
        private ScmWinExplorerContributions()
        {
            RepositoryConnectionsEventMediator.DefaultInstance.MyWorkspacesWindowsRTCExpanded += OnMyWorkspacesExpanded;
            RepositoryConnectionsEventMediator.DefaultInstance.ProjectAreaWindowsRTCExpanded += OnProjectAreaExpanded;
            RepositoryConnectionsEventMediator.DefaultInstance.SandboxRootWindowsRTCExpanded += OnSandboxRootExpanded;
            FilesystemEventMediator.DefaultInstance.SandboxConnected += OnSandboxConnected;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += OnSandboxDisconnected;
            RepositoryConnectionsEventMediator.DefaultInstance.ContextMenuWindowsRTCOpening += OnContextMenuOpening;
            RepositoryConnectionsEventMediator.DefaultInstance.WindowsRTCNodeDeleteKeyClicked += OnNodeDeleteKeyClicked;
            RepositoryConnectionsEventMediator.DefaultInstance.WindowsRTCNodeExpanded += OnWindowsRTCNodeExpanded;
            RepositoryConnectionsEventMediator.DefaultInstance.WindowsRTCNodeDoubleClicked += OnWindowsRTCNodeDoubleClicked;
            ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += OnProjectAreaDisconnected;
            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += OnProjectAreaLoggedout;
            RepositoryConnectionsEventMediator.DefaultInstance.WindowsRTCConnectionsLoaded += OnWindowsRTCConnectionsLoaded;
            RepositoryConnectionsEventMediator.DefaultInstance.MyWorkspacesWindowClosingEvent += OnMyWorkspacesWindowClosing;
            RepositoryConnectionsEventMediator.DefaultInstance.MySandboxesWindowClosingEvent += OnMySandboxesWindowClosing;
        }

        /// <summary>
        /// Starts a fresh auto-lock cycle. Any earlier watcher is disposed, and a new one watches
        /// the sandbox's DisplayName folder only when auto-lock is enabled and that folder exists.
        /// </summary>
        private void OnSandboxConnected(object sender, SandboxEventArgs e)
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            // The 5000 ms interval is the batching window for auto-lock outcomes. The timer is
            // created even when the sandbox turns out to be null.
            _delayTimer = new System.Timers.Timer(5000);
            _delayTimer.Elapsed += DelayTimerTick;
            _delayTimer.Enabled = false;
            var sourceControlPreferences = RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences();
            var sandboxWorkingCopy = e.sandbox;
            // A null sandbox returns before the old watcher is touched, so that watcher keeps
            // running.
            if (sandboxWorkingCopy == null)
            {
                return;
            }
            if (_fileWatcher != null)
            {
                _fileWatcher.Dispose();
                _fileWatcher = null;
            }
            // The && short-circuits, so with auto-lock disabled InitWatcher is never called and
            // _fileWatcher stays null.
            if (sourceControlPreferences.EnableAutoLock && InitWatcher(e.sandbox.DisplayName) && _fileWatcher != null)
            {
                _fileWatcher.Start();
            }
        }
        /// <summary>
        /// Detaches the handlers before disposing so no further changes reach WatcherChanged.
        /// Clearing the map means a timer tick that is still pending finds a count of 0 and shows
        /// nothing.
        /// </summary>
        private void OnSandboxDisconnected(object sender, SandboxEventArgs e)
        {
            if (_fileWatcher != null)
            {
                ManageEventHandlers(false);
                _fileWatcher.Dispose();
                _fileWatcher = null;
            }
            autolockNotification.Clear();
        }


        /// <summary>
        /// Returns null when the repository is not logged in, which makes WatcherChanged skip
        /// locking. It returns an empty list when the properties have no share or the lookup
        /// throws, so no path matches; otherwise it returns the stream's patterns.
        /// </summary>
        private IEnumerable<StringMatcher> GetLockPatterns(string sandbox, ITeamRepository repo, ResourcePropertiesDTO dto, IProgressMonitor monitor)
        {
            List<StringMatcher> list = new List<StringMatcher>();
            try
            {
                if (_repository.State != TeamRepositoryState.LoggedIn)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Unable to get the lock patterns for the respective stream, because you are not logged into the repository" + _repository.ConnectionInfo.RepositoryURI);
                    ShowAutoLockNotification(ScmTANContributions_WinExplorerResources.AUTOLOCK_TITLE_ERROR, ScmTANContributions_WinExplorerResources.AUTOLOCK_ERROR_MESSAGE);
                    // Clearing here drops the other outcomes of the current batch, so the user
                    // sees this error instead of a second summary.
                    autolockNotification.Clear();
                    return null;
                }

                if (dto != null && dto.Share != null)
                {
                    list = FilesystemClient.DefaultInstance.GetLockedPatterns(sandbox, repo, dto, monitor);
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "GetLockPatterns:-" + exception.Message);
            }
            return list;
        }


        /// <summary>
        /// Returns false and leaves _fileWatcher untouched when the directory does not exist. On
        /// success the watcher is created with its handlers attached but not yet started; callers
        /// call Start.
        /// </summary>
        private bool InitWatcher(string path)
        {
            var isInitialized = false;
            if (Directory.Exists(path))
            {
                WatcherInfo info = new WatcherInfo(path, true, true, true);
                // Only attribute changes are reported. WatcherChanged also rejects any event whose
                // filter is not Attributes.
                info.ChangesFilters = NotifyFilters.Attributes;
                info.WatchesFilters = WatcherChangeTypes.All;
                // 64 KB is the watcher buffer size. An overflow of this buffer is the one error
                // WatcherEventError recovers from.
                info.BufferKBytes = 64;
                _fileWatcher = new ShellWatcher(info);
                ManageEventHandlers(true);
                isInitialized = true;
            }
            return isInitialized;
        }

        /// <summary>
        /// Removing works with new delegate instances because delegates compare equal when their
        /// target and method match.
        /// </summary>
        private void ManageEventHandlers(bool add)
        {
            if (_fileWatcher != null)
            {
                if (add)
                {
                    _fileWatcher.EventChangedAttribute += new ShellWatcherEventHandler(WatcherChanged);
                    _fileWatcher.EventDisposed += new ShellWatcherEventHandler(WatcherEventDisposed);
                    _fileWatcher.EventError += new ShellWatcherEventHandler(WatcherEventError);
                }
                else
                {
                    _fileWatcher.EventChangedAttribute -= new ShellWatcherEventHandler(WatcherChanged);
                    _fileWatcher.EventDisposed -= new ShellWatcherEventHandler(WatcherEventDisposed);
                    _fileWatcher.EventError -= new ShellWatcherEventHandler(WatcherEventError);
                }
            }
        }
        

        /// <summary>
        /// Only an InternalBufferOverflowException triggers recovery. Events may have been lost, so
        /// the "WatcherError" key is recorded, which makes the next tick show no summary, and the
        /// watcher is rebuilt on the same path.
        /// </summary>
        private void WatcherEventError(object sender, ShellWatcherEventArgs e)
        {
            // The argument's text is traced before the cast so the message is logged even when no
            // exception is attached.
            var message = (e.Arguments == null) ? "Null argument object" : e.Arguments.ToString();
            RTCTrace.Msg(TraceLevel.Error, "ShellWatcher detects an error event :" + message);
            ErrorEventArgs argument = (ErrorEventArgs)e.Arguments;
            if (argument != null && argument.GetException() is InternalBufferOverflowException)
            {
                lock (watcherInstanceLock)
                {
                    autolockNotification["WatcherError"] = e;
                }
                ResetWatcher(e.Watcher.Path);

            }
        }

        /// <summary>
        /// Rebuilds the watcher on the given path. Unlike OnSandboxConnected, it does not re-check
        /// the auto-lock preference.
        /// </summary>
        private void ResetWatcher(string path)
        {
            if (_fileWatcher != null)
            {
                ManageEventHandlers(false);
                _fileWatcher.Dispose();
                _fileWatcher = null;
            }
            if (InitWatcher(path) && _fileWatcher != null)
            {
                _fileWatcher.Start();
            }
        }
        /// <summary>
        /// Only traces the event; no state changes.
        /// </summary>
        private void WatcherEventDisposed(object sender, ShellWatcherEventArgs e)
        {
            var message = (e.Arguments == null) ? "Null argument object" : e.Arguments.ToString();
            RTCTrace.Msg(TraceLevel.Error, "ShellWatcher event disposed :" + message);
        }

        /// <summary>
        /// Converts each glob into an anchored, case-insensitive regex. For example, "*.docx"
        /// escapes to "\*\.docx" and becomes "^.*\.docx$", which matches "C:\s\a.DOCX". The full
        /// path is matched, so a pattern without wildcards must equal the whole path. An empty
        /// pattern list returns false.
        /// </summary>
        private static bool IsPatternMatches(string fileName, IEnumerable<StringMatcher> matchers)
        {
            try
            {
                return matchers
                     .Select(matcher => "^" + Regex.Escape(matcher.GetPattern()).Replace("\\*", ".*").Replace("\\?", ".") + "$")
                     .Select(convertedMask => new Regex(convertedMask, RegexOptions.IgnoreCase))
                    .Any(regexMask => regexMask.IsMatch(fileName));
            }
            catch (Exception exception)
            {
                // A bad pattern or a null matcher lands here and counts as no match for every
                // pattern in the list.
                RTCTrace.Msg(TraceLevel.Error, "IsPatternMatches: " + exception.InnerException);
                return false;
            }
        }




        /// <summary>
        /// A click on the notification is not handled and it carries no detail text. Only the title
        /// and message are shown, through the current notification provider.
        /// </summary>
        private static void ShowAutoLockNotification(string title, string message)
        {
            NotificationData notificationData = new NotificationData();

            notificationData.DetailedMessage = string.Empty;
            notificationData.HandleClick = false;
            notificationData.Message = message;
            notificationData.Title = title;

            ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
        }

        /// <summary>
        /// A path is lockable only if it is an existing file that is not a directory and not
        /// hidden, read-only or temporary. An invalid path or a failed access returns false.
        /// </summary>
        private bool IsFileLockable(string filepath)
        {
            try
            {
                FileInfo finfo = new FileInfo(filepath);
                return (finfo.Exists && !finfo.Attributes.HasFlag(FileAttributes.Directory)
                    && !finfo.Attributes.HasFlag(FileAttributes.Hidden)
                    && !finfo.Attributes.HasFlag(FileAttributes.ReadOnly)
                    && !finfo.Attributes.HasFlag(FileAttributes.Temporary));
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "IsFileLockable: " + exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Decides for one attribute change whether to auto-lock the file. It records the outcome
        /// in autolockNotification and starts the batch timer. Paths containing ".jazz", unlockable
        /// files and files with outgoing changes are ignored before the map is touched.
        /// </summary>
        private void WatcherChanged(object sender, ShellWatcherEventArgs e)
        {
            // The cast assumes the watcher always passes FileSystemEventArgs for attribute events.
            var path = ((FileSystemEventArgs)e.Arguments).FullPath;
            if (e.Filter != NotifyFilters.Attributes || path.Contains(".jazz") || !IsFileLockable(path))
            {
                return;
            }
            // A file the sync cache already reports as outgoing is skipped, and no timer is
            // started for it.
            var syncInfo = SyncCache.Instance.GetSyncStatus(path);
            if (syncInfo != null && syncInfo.Outgoing)
            {
                return;
            }
            // The first event for a path adds a null entry. The map is shared with other watcher
            // events, the batch tick and the lock callbacks, so it is only touched under
            // watcherInstanceLock.
            lock (watcherInstanceLock)
            {
                if (!autolockNotification.ContainsKey(path))
                {
                    autolockNotification.Add(path, null);
                }
                // The path was already locked earlier in this batch, so repeated attribute events
                // do not lock it again.
                if (Equals(autolockNotification[path], LOCKED))
                {
                    return;
                }
                // A "manualock" entry is consumed: it is removed and this event ignored, so the
                // next attribute event for the path is processed normally.
                if (Equals(autolockNotification[path], "manualock"))
                {
                    autolockNotification.Remove(path);
                    return;
                }
                var sandbox = SyncCache.Instance.GetCopyFileArea();
                // Properties are read from the sync cache's current sandbox, not from the path the
                // watcher was started on.
                ResourcePropertiesDTO dto = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, new NullProgressMonitor());
                if (dto != null)
                {
                    // Properties without a state id or file properties end processing here,
                    // leaving the null entry, which the notification counts ignore. A null dto
                    // does not return and falls through.
                    if (string.IsNullOrEmpty(dto.StateId) || dto.FileProperties == null)
                    {
                        return;
                    }
                }
                // Only the first share seen sets _repository, so files from another repository use
                // the cached one.
                if (dto != null && dto.Share != null && _repository == null)
                {
                    _repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(dto.Share.RepositoryId);
                }
                LockedResourcesCache.LockedResourcesInfo info = LockedResourcesCache.Instance.GetLockInfo(path);
                // A user lock marks the path ALREADYLOCKED. The entry is kept so the pattern
                // lookup below is skipped and the notification ignores it.
                if (info != null && info.IsUserLock)
                {
                    autolockNotification[path] = ALREADYLOCKED;
                    RTCTrace.Msg(TraceLevel.Error, path + " already locked by " + info.ContributorName + " in " + info.StreamName);
                }
                IEnumerable<StringMatcher> list = null;

                // When list stays null, nothing is locked and the entry keeps its current value.
                if (!autolockNotification.ContainsKey(path) || !Equals(autolockNotification[path], ALREADYLOCKED))
                {
                    list = GetLockPatterns(sandbox, _repository, dto, new NullProgressMonitor());
                }
                // A matching file is locked through a blocking, non-cancellable runner with a
                // status viewer bound to the current thread's dispatcher.
                if (list != null && IsPatternMatches(path, list))
                {
                    IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, ScmTANContributions_WinExplorerResources.AUTOLOCK_TITLE);
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
                    runner.IsBlocking = true;
                    runner.CanCancel = false;

                    // The runner's work posts the lock call to the UI thread through
                    // UIThreadManager and returns null. The lock itself runs inside that UI
                    // operation.
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor)
                    {
                        UIOperation uiOperation = new UIOperation(delegate(DependencyObject param0)
                        {
                            try
                            {
                                FilesystemUtil.LockInDefaultFlowTargetWithProgress(new List<string> { path },
                                        true, true, false, true);
                            }
                            catch (Exception exception)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "Error in auto-lock: " + exception.Message);
                                // The delegate runs on the UI thread, so it takes the same lock
                                // before recording ERROR.
                                lock (watcherInstanceLock)
                                {
                                    autolockNotification[path] = ERROR;
                                }
                            }
                        });
                        UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread
                          (ThreadKey._POST_TO_UI_THREAD_ASYNC_KEY,
                            uiOperation, new SubProgressMonitor(
                              monitor, 10));
                        return null;
                    }, null, delegate(object nullObj, object result, bool isCancelled, Exception exp)
                 {
                     if (!Equals(autolockNotification.ContainsKey(path) ? autolockNotification[path] : null, ERROR))
                     {
                         autolockNotification[path] = LOCKED;
                     }
                     if (isCancelled)
                     {
                         autolockNotification[path] = CANCELLED;
                     }
                     if (exp != null)
                     {
                         RTCTrace.Msg(TraceLevel.Error, "Error in auto-lock: " + exp.Message);
                         autolockNotification[path] = exp;
                     }
                 });
                }
            }
            // Reached only when no early return was taken. A running timer is left alone, so the
            // batch closes 5 seconds after its first qualifying event, not its last.
            if (!_delayTimer.Enabled)
            {
                _delayTimer.Enabled = true;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object. Disabling it
        /// first makes the tick fire once per batch, and the finally block clears the map even if
        /// the notification throws.
        /// </summary>
        private void DelayTimerTick(object sender, EventArgs e)
        {
            lock (watcherInstanceLock)
            {
                try
                {
                    _delayTimer.Enabled = false;
                    RaiseAutoLockNotification();
                }
                catch (Exception exception)
                {
                    RTCTrace.Msg(TraceLevel.Error, exception.Message);
                }
                finally
                {
                    autolockNotification.Clear();
                }
            }
        }

        /// <summary>
        /// Summarises one batch. Entries that are null, "manualock" or ALREADYLOCKED are excluded;
        /// every other entry counts as an attempt. Example: {a: LOCKED, b: LOCKED, c: null, d:
        /// ALREADYLOCKED, e: ERROR} gives 3 attempts and 2 locked. One failure remains, so the
        /// message reports 2 of 3 and names e.
        /// </summary>
        private void RaiseAutoLockNotification()
        {
            // A buffer overflow in this batch suppresses the summary entirely, because events may
            // have been missed.
            if (autolockNotification.ContainsKey("WatcherError"))
            {
                return;
            }
            // CANCELLED, ERROR and Exception values all count here as attempts that did not lock.
            int totalAutolockedCount = autolockNotification.Count(item => !Equals(item.Value, "manualock") && !Equals(item.Value, ALREADYLOCKED) && !Equals(item.Value, null));
            if (totalAutolockedCount == 0)
            {
                return;
            }
            List<string> autoLockedFiles = autolockNotification.Where(pair => Equals(pair.Value, LOCKED)).Select(pair => pair.Key).ToList();
            // When every attempt locked, one file is named and several files are reported by
            // count.
            if (autoLockedFiles.Count == totalAutolockedCount)
            {
                string autoLockedMessage;
                if (autoLockedFiles.Count == 1)
                {
                    autoLockedMessage = string.Format(ScmTANContributions_WinExplorerResources.AUTOLOCKED_ONE_FILE, autoLockedFiles[0]);
                }
                else
                {
                    autoLockedMessage = string.Format(ScmTANContributions_WinExplorerResources.AUTOLOCK_MULTIPLE_FILES, totalAutolockedCount);
                }
                ShowAutoLockNotification(ScmTANContributions_WinExplorerResources.AUTOLOCK_TITLE, autoLockedMessage);
                return;
            }
            var errorMessage = string.Empty;
            // With exactly one failure, that file is named. With more, a generic multi-file error
            // line is used.
            if ((totalAutolockedCount - autoLockedFiles.Count) == 1)
            {
                List<string> errorFiles = autolockNotification.Where(pair => !Equals(pair.Value, LOCKED) && !Equals(pair.Value, "manualock") && !Equals(pair.Value, ALREADYLOCKED) && !Equals(pair.Value, null)).Select(pair => pair.Key).ToList();
                errorMessage = string.Format(ScmTANContributions_WinExplorerResources.AUTOLOCK_ERROR, errorFiles[0]);
            }
            else
            {
                errorMessage = ScmTANContributions_WinExplorerResources.AUTOLOCK_ON_MULTIPLE_FILES_ERROR;
            }
            ShowAutoLockNotification(ScmTANContributions_WinExplorerResources.AUTOLOCK_TITLE, string.Format(ScmTANContributions_WinExplorerResources.PARTIAL_AUTOLOCKED_MULTIPLE_FILES, autoLockedFiles.Count, totalAutolockedCount) + Environment.NewLine + errorMessage);
        }

        /// <summary>
        /// Cleans up and drops the provider of the closing sandbox-root node, found by reference.
        /// Sender types other than TATreeItem, and nodes with no provider, are ignored.
        /// </summary>
        private void OnMySandboxesWindowClosing(object sender, EventArgs e)
        {
            TATreeItem itemToRemove = sender as TATreeItem;
            if (itemToRemove == null)
            {
                return;
            }
            lock (_sandboxDataLock)
            {
                KeyValuePair<TATreeItem, SandboxDataProvider> pair = new KeyValuePair<TATreeItem, SandboxDataProvider>(null, null);
                TATreeItem item = itemToRemove as TATreeItem;
                foreach (KeyValuePair<TATreeItem, SandboxDataProvider> kvp in _sandboxDataProviders)
                {
                    if (kvp.Key == item)
                    {
                        pair = kvp;
                        break;
                    }
                }
                if (pair.Key != null)
                {
                    pair.Value.Cleanup();
                    _sandboxDataProviders.Remove(pair);
                }
            }
        }

        /// <summary>
        /// Same lifecycle as the sandbox case, for "My Workspaces" providers under their own lock.
        /// </summary>
        private void OnMyWorkspacesWindowClosing(object sender, EventArgs e)
        {
            TATreeItem itemToRemove = sender as TATreeItem;
            if (itemToRemove == null)
            {
                return;
            }
            lock (_myWorkspacesDataLock)
            {
                KeyValuePair<TATreeItem, MWDataProvider> pair = new KeyValuePair<TATreeItem, MWDataProvider>(null, null);
                TATreeItem item = itemToRemove as TATreeItem;
                foreach (KeyValuePair<TATreeItem, MWDataProvider> kvp in _mwDataProviders)
                {
                    if (kvp.Key == item)
                    {
                        pair = kvp;
                        break;
                    }
                }
                if (pair.Key != null)
                {
                    pair.Value.Cleanup();
                    _mwDataProviders.Remove(pair);
                }
            }
        }

        /// <summary>
        /// Handles double-clicks only on local sandbox history items whose handle is a
        /// SandboxWorkingCopy. If the folder is the current sandbox (compared case-insensitively),
        /// its window is opened; otherwise the set-current-sandbox command runs. The event is
        /// marked handled even when the folder is missing.
        /// </summary>
        private void OnWindowsRTCNodeDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            // The casts throw if the source is not a TreeViewItem or its header is not a TreeItem.
            TreeViewItem item = (TreeViewItem)e.Source;

            object obj = (TreeItem)item.Header;
            if (obj is SandboxHistoryTreeItem)
            {
                SandboxHistoryTreeItem sandbox = obj as SandboxHistoryTreeItem;
                switch (sandbox.Type)
                {
                    case SandboxHistoryTreeItemType.LOCAL_SANDBOX:
                        object handle = sandbox.Handle;

                        if (handle is SandboxWorkingCopy)
                        {
                            String sandboxLocation = (handle as SandboxWorkingCopy).DisplayName;
                            if (Directory.Exists(sandboxLocation))
                            {
                                var currentSandbox = com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea();
                                if (currentSandbox != null && String.Equals(currentSandbox, sandboxLocation, StringComparison.OrdinalIgnoreCase))
                                {
                                    com.ibm.team.foundation.core.utils.Shell32.DisplayWindow(sandboxLocation);
                                }
                                else
                                {
                                    SetSandboxCommandHandler handler = new SetSandboxCommandHandler(obj as TreeItem, FilesystemWinExplorerCommands.SetCurrentSandbox);
                                    handler.ExecuteCommandExplicitly(this);
                                }
                            }
                            e.Handled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the two root nodes, "My Workspaces" first, every time a connection tree finishes
        /// loading.
        /// </summary>
        private void OnWindowsRTCConnectionsLoaded(object sender, com.ibm.team.foundation.ui.events.TreeLoadedEventArgs e)
        {
            TreeItems items = e.items;
            UpdateMyWorkspacesRootInTAN(items);
            UpdateSandboxHistoryRootInTAN(items);

        }

        private void UpdateSandboxHistoryRootInTAN(TreeItems items)
        {
            lock (items)
            {
                TATreeItem sandboxRoot = new TATreeItem(ScmTANContributions_WinExplorerResources.SANDBOX_ROOT, TATreeItemType.TODO_ENTRY, null, _sandboxRootDummyHandle);
                sandboxRoot.Add(new UnresolvedChildrenPlaceholderItem(sandboxRoot));
                items.Add(sandboxRoot);
            }
        }

        /// <summary>
        /// Built like the sandbox root. MYWORKITEMS is the type OnContextMenuOpening maps to the
        /// "My Workspaces" menu.
        /// </summary>
        private void UpdateMyWorkspacesRootInTAN(TreeItems items)
        {
            lock (items)
            {
                TATreeItem myWorkspacesItem = new TATreeItem(ScmTANContributions_WinExplorerResources.MY_WORKSPACES_TITLE, TATreeItemType.MYWORKITEMS, null, _myWorkspacesDummHandle);
                myWorkspacesItem.Add(new UnresolvedChildrenPlaceholderItem(myWorkspacesItem));
                items.Add(myWorkspacesItem);
            }
        }
        private void OnProjectAreaLoggedout(object sender, ProjectAreaOperationEventArgs e)
        {
        }
        private void OnProjectAreaDisconnected(object sender, ProjectAreaOperationEventArgs e)
        {
        }
        /// <summary>
        /// Chooses children by the handle type of an ScmTreeItem. Progress totals 120 units: 10 at
        /// the start, 100 for the provider call and 10 in finally. Unmatched node types, and
        /// component folders whose parent is not a repository, return an empty list.
        /// </summary>
        private List<TreeItem> OnWindowsRTCNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmTANContributions_WinExplorerResources.COMPUTING_CHILDREN, 10 + 100 + 10);
            try
            {
                monitor.Worked(10);

                // Locking the node serialises repeated expansions of the same node, matching the
                // lock OnProjectAreaExpanded takes on its item.
                lock (parent)
                {
                    if (parent is ScmTreeItem)
                    {
                        ScmTreeItem item = (ScmTreeItem)parent;

                        if (item.Handle is WorkspaceWorkingCopy)
                        {
                            result = MWDataProvider.RepopulateWorkspace(item, new SubProgressMonitor(monitor, 100));
                        }
                        else if (item.Handle is ITeamRepository)
                        {
                            result = MWDataProvider.PopulateWorkspacesAndComponentsForRepository(item, ShouldPopulateComponentFolders, new SubProgressMonitor(monitor, 100));
                        }
                        else if (item.Handle is ComponentFolderWorkingCopy)
                        {
                            var parentTreeItem = item.Parent;
                            if (parentTreeItem != null && parentTreeItem.Handle is ITeamRepository)
                            {
                                result = MWDataProvider.PopulateComponentsForFolder(item, new SubProgressMonitor(monitor, 100));
                            }
                        }
                        else if (item.Handle is ComponentWorkingCopy)
                        {
                            result = MWDataProvider.PopulateSubcomponents(item, new SubProgressMonitor(monitor, 100));
                        }
                        else if (item.Handle is StreamWorkingCopy)
                        {
                            // A stream node's grandparent must be its project area, whose provider
                            // was created when that area was expanded.
                            var projectArea = item.Parent.Parent.Handle as ProjectAreaWorkingCopy;
                            if (projectArea != null)
                            {
                                StreamDataProvider sdp = streamDataProviders[projectArea];
                                result = sdp.RepopulateStream(item, new SubProgressMonitor(monitor, 100));
                            }
                        }
                        else if (item.Handle == ScmTreeItem.StreamsDummyHandle)
                        {
                            // The streams root sits directly under the project area, one level
                            // higher than a stream node.
                            var projectArea = item.Parent.Handle as ProjectAreaWorkingCopy;
                            if (projectArea != null)
                            {
                                StreamDataProvider sdp = streamDataProviders[projectArea];
                                result = sdp.RepopulateStreamsAndComponents(item, false, new SubProgressMonitor(monitor, 100));
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return result;
        }
        private void OnNodeDeleteKeyClicked(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Only the first selected node decides which menu is built. Node kinds without a case get
        /// no extra menu.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CustomTreeView tree = (CustomTreeView)e.Source;
            List<object> selectedNodes = tree.GetSelectedItems();
            if (selectedNodes.Count == 0)
            {
                return;
            }
            object obj = selectedNodes[0];

            if (obj is ScmTreeItem)
            {
                ScmTreeItem item = (ScmTreeItem)obj;
                switch (item.Type)
                {
                    case ScmTreeItemType.WORKSPACE_GROUP_FILE_AREA:
                        if (item.Handle is ITeamRepository)
                        {
                            WorkspaceWinExplorerContextMenu.CreateWorkspaceGroupContextMenu(e, tree);
                        }

                        break;
                    case ScmTreeItemType.WORKSPACE_DATA:
                        if (item.Handle is WorkspaceWorkingCopy)
                        {
                            WorkspaceWinExplorerContextMenu.ExportWorkspaceContextMenu(e, tree);
                        }
                        break;
                    //Streams
                    case ScmTreeItemType.STREAMS_ROOT:
                        StreamWinExplorerContextMenu.CreateStreamsContextMenu(e, tree);
                        break;
                    case ScmTreeItemType.STREAM_DATA:
                        if (item.Handle is StreamWorkingCopy)
                        {
                            StreamWinExplorerContextMenu.ExportWorkspaceContextMenu(e, tree);
                        }
                        break;
                    //Component
                    case ScmTreeItemType.COMPONENT:
                        // Component menus appear only for component handles under a workspace,
                        // stream, component folder or component parent.
                        if ((item.Handle is ComponentWorkingCopy || item.Handle is IHierarchicalComponentWorkingCopy) && (item.Parent.Handle is WorkspaceWorkingCopy   // MyWorkspaces
                                                                                                                    || item.Parent.Handle is StreamWorkingCopy        // MyStreams
                                                                                                                    || item.Parent.Handle is ComponentFolderWorkingCopy
                                                                                                                    || item.Parent.Handle is ComponentWorkingCopy))
                        {
                            ComponentWinExplorerContextMenu.ExportComponentContextMenu(e, tree);
                        }
                        break;
                }
            }
            else
            {
                if (obj is SandboxHistoryTreeItem)
                {
                    SandboxHistoryTreeItem sandbox = obj as SandboxHistoryTreeItem;
                    switch (sandbox.Type)
                    {
                        case SandboxHistoryTreeItemType.LOCAL_SANDBOX:
                            if (sandbox.Handle is SandboxWorkingCopy)
                            {
                                // A sandbox whose folder no longer exists, selected alone, leads
                                // to a yes/no prompt instead of a menu. Yes removes the node from
                                // the tree and the history; No builds nothing. With several nodes
                                // selected, the normal menu is built.
                                if (!Directory.Exists((sandbox.Handle as SandboxWorkingCopy).DisplayName) && selectedNodes.Count == 1)
                                {
                                    
                                    MessageBoxResult dialogResult = MessageDialog.YesNo(tree as DependencyObject,
                                    ScmTANContributions_WinExplorerResources.REMOVE_SANDBOX_TITLE,
                                    String.Format(ScmTANContributions_WinExplorerResources.REMOVE_SANDBOX_MESSAGE, (sandbox.Handle as SandboxWorkingCopy).DisplayName),
                                    MessageBoxResult.Yes);
                                    if (dialogResult != MessageBoxResult.Yes)
                                        break;
                                    (sandbox as SandboxHistoryTreeItem).Parent.Remove(sandbox as SandboxHistoryTreeItem);
                                    SandboxHistoryManager.DefaultInstance.RemoveHistoryEntry(sandbox.Handle as SandboxWorkingCopy);
                                    break;
                                }
                                SandboxWinExplorerContextMenu.ExportSandboxContextMenu(e, tree);
                            }
                            break;
                    }
                }
                else
                {
                    if (obj is TATreeItem)
                    {
                        TATreeItem item = (TATreeItem)obj;
                        switch (item.Type)
                        {
                            case TATreeItemType.MYWORKITEMS:
                                MyWorkspacesWinExplorerContextMenu.CreateMyWorkspacesContextMenu(e, tree);
                                break;
                            case TATreeItemType.TODO_ENTRY:
                                SandboxRootWinExplorerContextMenu.CreateSandboxRootContextMenu(e, tree);
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates the area's stream provider on first expansion and reuses it afterwards, then
        /// returns only its root stream item. Progress is 10 units: 1 first, 8 for provider
        /// creation (spent only when new) and 1 in finally. The locks nest as item, then the
        /// provider map, then the provider.
        /// </summary>
        private List<TreeItem> OnProjectAreaExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmTANContributions_WinExplorerResources.FETCHING_STREAMS, 1 + 1 + 8);
            List<TreeItem> result = new List<TreeItem>();
            try
            {
                monitor.Worked(1);
                if (parent is TATreeItem)
                {
                    TATreeItem item = (TATreeItem)parent;
                    ProjectAreaWorkingCopy projectArea = null;
                    object handle = item.Handle;

                    if (handle is ProjectAreaWorkingCopy)
                    {
                        projectArea = handle as ProjectAreaWorkingCopy;

                        StreamDataProvider sdp = null;
                        lock (item)
                        {
                            lock (streamDataProviders)
                            {
                                if (!streamDataProviders.ContainsKey(projectArea))
                                {
                                    sdp = new StreamDataProvider(item, new SubProgressMonitor(monitor, 8));
                                    streamDataProviders.Add(projectArea, sdp);
                                }
                                else
                                {
                                    sdp = streamDataProviders[projectArea];
                                }
                            }
                            if (sdp != null)
                            {
                                lock (sdp)
                                {
                                    sdp.PopulateStreams(item);
                                    result.Add(sdp.GetRootStreamItem());
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(1);
                ProgressMonitorUtil.Done(monitor);
            }
            return result;
        }

        /// <summary>
        /// Finds or creates the provider for this node under the workspaces lock, then populates
        /// outside that lock. Progress is 120 units, with 50 each for creation and population.
        /// </summary>
        private List<TreeItem> OnMyWorkspacesExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmTANContributions_WinExplorerResources.COMPUTING_CHILDREN, 10 + 50 + 50 + 10);
            List<TreeItem> list = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem item = (TATreeItem)parent;
                    MWDataProvider mwdp = null;
                    lock (_myWorkspacesDataLock)
                    {
                        foreach (KeyValuePair<TATreeItem, MWDataProvider> kvp in _mwDataProviders)
                        {
                            if (kvp.Key == item)
                            {
                                mwdp = kvp.Value;
                                break;
                            }
                        }
                        if (mwdp == null)
                        {
                            mwdp = new MWDataProvider(item, ShouldPopulateComponentFolders, new SubProgressMonitor(monitor, 50));
                            _mwDataProviders.Add(new KeyValuePair<TATreeItem, MWDataProvider>(item, mwdp));
                        }
                    }

                    list = mwdp.PopulateAllWorkspaceGroups(new SubProgressMonitor(monitor, 50));

                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return list;
        }

        /// <summary>
        /// The search does not break, so if duplicates existed the last match would win. Population
        /// runs while the sandbox lock is still held, so it waits for any concurrent window-closing
        /// cleanup.
        /// </summary>
        private List<TreeItem> OnSandboxRootExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmTANContributions_WinExplorerResources.COMPUTING_CHILDREN, 10 + 100 + 10);
            List<TreeItem> list = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem item = (TATreeItem)parent;

                    lock (_sandboxDataLock)
                    {
                        SandboxDataProvider sdp = null;
                        foreach (KeyValuePair<TATreeItem, SandboxDataProvider> kvp in _sandboxDataProviders)
                        {
                            if (kvp.Key == item)
                            {
                                sdp = kvp.Value;
                            }
                        }
                        if (sdp == null)
                        {
                            sdp = new SandboxDataProvider();
                            sdp.SetSandboxRoot(item);
                            _sandboxDataProviders.Add(new KeyValuePair<TATreeItem, SandboxDataProvider>(item, sdp));
                        }
                        list = sdp.PopulateSandboxHistoryTree(new SubProgressMonitor(monitor, 50));
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return list;
        }

        /// <summary>
        /// Runs on the finalizer thread and only removes the stream data manager's subscriptions.
        /// </summary>
        ~ScmWinExplorerContributions()
        {
            streamDataManager.RemoveSubscriptions();
        }
    }
}
