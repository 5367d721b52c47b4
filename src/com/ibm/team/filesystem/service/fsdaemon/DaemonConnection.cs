namespace com.ibm.team.filesystem.service.fsdaemon {

using System;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.locking;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.RTC.NET.diagnostic;


/**
 * Class that manages the connection to the daemon that is raising events from managed files in a sandbox. 
 */
public class DaemonConnection {

	/**
	 * Event triggered when the connection to the daemon is created.
	 */
	public event ProgressMonitorEventHandler<EventArgs> Connected;

	/**
	 * Event triggered before the connection to the daemon is terminated.
	 */
	public event ProgressMonitorEventHandler<EventArgs> Disconnecting;

	/// <summary>
	/// Sandbox path as given by the caller; the controller normalizes it on each lookup, so it need
	/// not be canonical here.
	/// </summary>
	private readonly string localFileArea;

	private readonly object lockObject = new object();
	private readonly FSDClientNotificationChannel notificationChannel;

	private FilesystemDaemonController controller = FilesystemDaemonController.DefaultInstance;

	/**
	 * Create a connection to the daemon.
	 * @param localFileArea the sandbox
	 */
	public DaemonConnection(string localFileArea) {
		this.localFileArea = localFileArea;
	    
		// The channel is registered with the controller at construction, before any daemon is
		// started, so notifications have a destination once Start runs.
		this.notificationChannel = new FSDClientNotificationChannel(this);
		controller.AddNotificationChannel(localFileArea, notificationChannel);
	}

	/**
	 * Return the current sandbox.
	 * @return the absolute path of a sandbox.
	 */
	public string LocalFileArea {
		get { return localFileArea; }
	}

	/**
	 * Checks whether connection to daemon monitor is established or not.
	 * @return true if connection has been established false otherwise
	 */
	public bool IsConnected {
	    get { return this.controller.HasDaemon(this.localFileArea); }
	}

	/**
	 * Return the connection info that is needed to connect to a daemon.
	 * @return
	 */
	public FSDaemonConnectionInfo ConnectionInfo {
	    get { return controller.GetDaemonConnectionInfo(localFileArea); }
	}

	/**
	 * Return the channel on which notifications from the daemon are received.
	 */
	public IClientNotificationChannel NotificationChannel {
	    get { return notificationChannel; }
	}

	/**
	 * Start the daemon.
	 * @param monitor
	 */
	public void Start(IProgressMonitor monitor) {
		// Five work units: four for starting the daemon and one for the Connected handlers.
		monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.DaemonConnection_operation_start, 5);
		try {
	        // Already running for this sandbox: the early return skips the Connected event, and
	        // the finally still calls Done.
	        if (controller.HasDaemon(localFileArea))
	            return;

	        int count = 0;
	        // Retries until the lock is taken, warning after each failed 5-second wait; this loop
	        // never gives up, so a holder that never releases blocks Start indefinitely.
	        while (true) {
	          using(TimedLock<object> lockCount = new TimedLock<object>(lockObject, 5000))
	          { 
	              if(lockCount.HasLock)
	              {
	                  controller.StartDaemon(localFileArea, new SubProgressMonitor(monitor, 4));
	                  notificationChannel.StartChannel();
	                  // Break leaves the using block first, so the lock is released before
	                  // Connected handlers run.
	                  break;
	              }
	          }
	          RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function Start {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
	        }

			// Handler failures are collected into the MultiStatus and only traced as a warning;
			// they do not make Start fail.
			if (Connected != null) {
				MultiStatus error = new MultiStatus(FilesystemServiceResources.DaemonConnection_error_start);
				ProgressMonitorEvents.RaiseEvent(Connected.GetInvocationList(), this, new EventArgs(), new SubProgressMonitor(monitor, 1), error);
				if (error.Severity != Severity.OK) {
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error);
				}
			}
		} finally {
			monitor.Done();
		}
	}

	/**
	 * Stop the daemon.
	 * @param monitor
	 */
	public void Stop(IProgressMonitor monitor) {
		InternalStop(/*stopNotificationChannel*/true, monitor);
	}

	/**
	 * Stop the daemon.
	 * @param monitor
	 */
	public void InternalStop(bool stopNotificationChannel, IProgressMonitor monitor) {
		// Five work units: one for the Disconnecting handlers and four for stopping the daemon.
		monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.DaemonConnection_operation_stop, 5);
		try {
			// With no running daemon nothing is done, and the notification channel stays open even
			// when stopNotificationChannel is true.
			if (controller.HasDaemon(localFileArea)) {
				// Disconnecting is raised before the lock is taken and before the daemon is
				// stopped, so handlers can still reach it.
				if (Disconnecting != null) {
					MultiStatus error = new MultiStatus(FilesystemServiceResources.DaemonConnection_error_stop);
					ProgressMonitorEvents.RaiseEvent(Disconnecting.GetInvocationList(), this, new EventArgs(), new SubProgressMonitor(monitor, 1), error);
					if (error.Severity != Severity.OK) {
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error);
					}
				}
		        int count = 0;
		        while (true) {
		          using(TimedLock<object> lockCount = new TimedLock<object>(lockObject, 5000))
		          { 
		              if(lockCount.HasLock)
		              {
		                // The channel is closed in a finally so it is closed even when StopDaemon
		                // throws.
		                try {
		                    controller.StopDaemon(localFileArea, new SubProgressMonitor(monitor, 4));
		                } finally {
		                    if (stopNotificationChannel) {
		                        notificationChannel.CloseChannel();
		                    }
		                }
		                break;
		              }
		          }
		          RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("Failed to acquire lock in function InternalStop {0} times for thread {1}", ++count, System.Threading.Thread.CurrentThread.ManagedThreadId));
		        }
			}
		} finally {
			monitor.Done();
		}
	}

	public void NotificationChannelClosed() {
	}
}

}
