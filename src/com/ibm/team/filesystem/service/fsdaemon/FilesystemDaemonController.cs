namespace com.ibm.team.filesystem.service.fsdaemon {

using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.locking;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;


/// <summary>
/// Process-wide registry of one daemon and one notification channel per normalized sandbox path.
/// </summary>
class FilesystemDaemonController {
  
  // Maintain a map of sandboxes to daemons
  private Dictionary<string, FilesystemDaemon> fsDaemons = new Dictionary<string, FilesystemDaemon>(StringComparer.OrdinalIgnoreCase);
  private object lockMap = new object();
  
  // Maintain a map of sandboxes to channels
  Dictionary<string, FSDClientNotificationChannel> channels = new Dictionary<string, FSDClientNotificationChannel>();
  private object lockChannels = new object();


  private static object lockClass = new object();
  // the singleton instance
  private static FilesystemDaemonController instance = null;

  public FilesystemDaemonController() { }

  public static FilesystemDaemonController DefaultInstance {
    get {
      // The lock makes lazy creation of the singleton happen once across threads.
      lock (lockClass) {
        if (instance == null) {
          instance = new FilesystemDaemonController();
        }
        return instance;
      }
    }
  }

  private int counter = 0;
  public void IncrementCounter() {
    // Not synchronized; concurrent calls can lose increments.
    counter++;
  }

  public int Counter {
    get { return counter; }
  }

  private string NormalizeSandbox(string sandbox) {
    // First ensure that only one form of path name is used for the sandbox
    // since FilesystemHelper.CanonicalizePath(...) calls on Windows do not
    // resolve drive letters substed to a folder.

    // Symlinks are not resolved by this call, so that Jazz can represent and
    // work on symlinks that point to the same underlying resource.
    string path = ResilientPath.GetResilientPath(sandbox).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
    return path;
  }

  /// <summary>
  /// Determine whether a daemon is associated with a given sandbox.
  /// </summary>
  /// <param name="sandbox">Sandbox which should be checked.</param>
  /// <returns>True if a daemon is associated with the sandbox.</returns>
  public bool HasDaemon(string sandbox) {
    int count = 0;
    while (true) {
      // Like every method here, this retries every 5 seconds until lockMap is acquired and never
      // times out.
      using(TimedLock<object> lockCount = new TimedLock<object>(lockMap, 5000))
      { 
          if(lockCount.HasLock)
          {
              // Normalization happens under the lock so the key used for lookup and removal is the
              // same.
              sandbox = NormalizeSandbox(sandbox);
              if (fsDaemons.ContainsKey(sandbox)) {
                  FilesystemDaemon daemon = fsDaemons[sandbox];
                  // A dead daemon's entry is dropped here, so HasDaemon has the side effect of
                  // pruning stale entries.
                  if (daemon.IsAttachedToARunningDaemon() == false) {
                      // Daemon has exited but has stale entry in daemon controller
                      // remove from map and return false
                      fsDaemons.Remove(sandbox);
                      daemon = null;
                      return false;
                  }
                  return true;
              }

              return false;
          }
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function HasDaemon {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
    }
  }
  
  /// <summary>
  /// Determine whether a notification channel is associated with a given sandbox.
  /// </summary>
  /// <param name="sandbox">Sandbox which should be checked.</param>
  /// <returns>True if a notification channel is associated with the sandbox and active.</returns>
  public bool HasActiveNotificationChannel(string sandbox) {
    int count = 0;
    while (true) {
      using(TimedLock<object> lockCount = new TimedLock<object>(lockChannels, 5000))
      { 
          if(lockCount.HasLock)
          {
              sandbox = NormalizeSandbox(sandbox);
              if (channels.ContainsKey(sandbox)) {
                  FSDClientNotificationChannel channel = channels[sandbox];
                  if (channel.IsActive) {
                      return true;
                  }
                  return false;
              }
              
              return false;
          }
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function HasNotificationChannel {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
    }
  }
  
  /// <summary>
  /// Start a filesystem daemon for a given sandbox.
  /// </summary>
  /// <param name="sandbox">Sandbox for which a daemon should be started.</param>
  /// <param name="monitor">Monitor with which time needed for execution is reported.</param>
  public void StartDaemon(string sandbox, IProgressMonitor monitor) {
    int count = 0;
    while (true) {
      using(TimedLock<object> lockCount = new TimedLock<object>(lockMap, 5000))
      { 
          if(lockCount.HasLock)
          {
              sandbox = NormalizeSandbox(sandbox);
              RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FilesystemDaemonController:Trying to start daemon for sandbox " + sandbox);
              FilesystemDaemon fsDaemon = null;
              if (fsDaemons.ContainsKey(sandbox)) {
                  fsDaemon = fsDaemons[sandbox];
                  // A stale entry is replaced; a live one is reused and Start is called on it
                  // again.
                  if (fsDaemon.IsAttachedToARunningDaemon() == false) {
                      // Daemon has exited but has stale entry in daemon controller
                      // remove from map
                      fsDaemons.Remove(sandbox);
                      fsDaemon = null;
                  }
              }
              
              if (fsDaemon == null) {
                  fsDaemon = new FilesystemDaemon(sandbox);
                  fsDaemons.Add(sandbox, fsDaemon);
              }
              
              // Daemon start runs while lockMap is held, so every other map operation waits until
              // it finishes.
              monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_start, 1);
              try {
                fsDaemon.Start(monitor);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FilesystemDaemonController:Started daemon for sandbox " + sandbox);
              } finally {
                monitor.Done();
              }

              break;
          }
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function StartDaemon {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
    }
  }

  /// <summary>
  /// Stop a filesystem daemon which is associated with a given sandbox.
  /// </summary>
  /// <param name="sandbox">Sandbox whose associated daemon should be stopped.</param>
  /// <param name="monitor">Monitor with which time needed for execution is reported.</param>
  public void StopDaemon(string sandbox, IProgressMonitor monitor) {
    int count = 0;
    while (true) {
      using(TimedLock<object> lockCount = new TimedLock<object>(lockMap, 5000))
      { 
          if(lockCount.HasLock)
          {
              sandbox = NormalizeSandbox(sandbox);
              RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FilesystemDaemonController:Trying to stop daemon for sandbox " + sandbox);
              FilesystemDaemon fsDaemon = null;
              if (fsDaemons.ContainsKey(sandbox)) {
                  fsDaemon = fsDaemons[sandbox];
              }
              else {
                  RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FilesystemDaemonController:Unable to find running daemon for sandbox " + sandbox);
                  // An unknown sandbox is only traced; StopDaemon returns without error.
                  break;
              }
              monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_stop, 1);
              try {
                  fsDaemon.Stop(monitor);
                  RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FilesystemDaemonController:Stopped daemon for sandbox " + sandbox);
              } finally {
                // The entry is removed even when Stop throws, so the map never keeps a daemon
                // whose stop failed.
                fsDaemons.Remove(sandbox);
                monitor.Done();
              }

              break;
          }
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function StopDaemon {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
    }
  }

  /// <summary>
  /// Retrieve the connection information to connect to a filesystem daemon which is associated with a given sandbox.
  /// </summary>
  /// <param name="sandbox">The sandbox for which the connection information for the associated daemon  should be retrieved.</param>
  /// <returns>The connection information to connect to the filesystem daemon for the given sandbox.</returns>
  public FSDaemonConnectionInfo GetDaemonConnectionInfo(string sandbox) {
    int count = 0;
    while (true) {
      using(TimedLock<object> lockCount = new TimedLock<object>(lockMap, 5000))
      { 
          if(lockCount.HasLock)
          {
              sandbox = NormalizeSandbox(sandbox);
              if (fsDaemons.ContainsKey(sandbox)) {
                  FilesystemDaemon daemon = fsDaemons[sandbox];
                  // Unlike HasDaemon, this does not check that the daemon is still running, so
                  // stale info can be returned.
                  return daemon.ConnectionInfo;
              }
              return null;
          }
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function GetDaemonConnectionInfo {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
    }
  }
  
  internal void AddNotificationChannel(string sandbox, FSDClientNotificationChannel notificationChannel)
  {
      int count = 0;
      while (true) {
        using(TimedLock<object> lockCount = new TimedLock<object>(lockChannels, 5000))
        { 
            if(lockCount.HasLock)
            {
                sandbox = NormalizeSandbox(sandbox);
                // A later connection for the same sandbox replaces the earlier channel; only one
                // channel per path is kept.
                if (channels.ContainsKey(sandbox)) {
                    channels.Remove(sandbox);
                }
                channels.Add(sandbox, notificationChannel);

                break;
            }
        }
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function AddNotificationChannel {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
      }
  }
}

}
