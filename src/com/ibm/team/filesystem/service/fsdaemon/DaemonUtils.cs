/*
 * Finds the connection info of the daemon that serves a sandbox by scanning the per-daemon
 * subdirectories of a shared daemon directory. GetDaemonConnectionInformation holds a common lock
 * file while it visits each subdirectory, passing the result found so far into each visit. A visit
 * takes that directory's lock and probes its alive lock to tell whether a daemon is running. It
 * then reads the sandboxes list and, if the sandbox is listed, reads the port and key from the
 * location file. Read failures are traced and give an empty list or null instead of throwing.
 */
namespace com.ibm.team.filesystem.service.fsdaemon {

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

class DaemonUtils {

	private const string SANDBOXES = "sandboxes";
	private const string DAEMONLOCATION = "location";
	private const string ALIVELOCK = "alivelock";
	private const string LOCK = "lock";

	private const int MAX_REGISTRY_WAIT = 20000;
	private const int WAIT_TIME = 5000;
	private const int SHORT_WAIT_TIME = 50;

	/// <summary>
	/// SCM_CONFIG_DIRECTORY wins when it is non-empty and is used as given. Otherwise LOCALAPPDATA
	/// plus "jazz-scm\daemons\" is used, and only when both are empty does USERPROFILE plus
	/// ".jazz-scm\daemons\" remain.
	/// </summary>
	public static string GetDaemonDirectory() {
		string userProfileDir = Environment.GetEnvironmentVariable("USERPROFILE");
		string daemonLocation = Path.Combine(userProfileDir, ".jazz-scm\\daemons\\");

		string scmConfigDir = Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY");
		if (!String.IsNullOrEmpty(scmConfigDir))    {
			daemonLocation = scmConfigDir;
		}
		else {
			// LOCALAPPDATA should point to %USERPROFILE%\AppData\Local
			string localData = Environment.GetEnvironmentVariable("LOCALAPPDATA");
			if (!String.IsNullOrEmpty(localData)){
				daemonLocation = Path.Combine(localData, "jazz-scm\\daemons\\");
			}
		}

		return daemonLocation;
	}

	public static FSDaemonConnectionInfo GetDaemonConnectionInformation(string sandbox, IProgressMonitor monitor) {
		FSDaemonConnectionInfo info = null;

		// This file serializes scanners across the whole directory; each daemon subdirectory has
		// its own file of the same name.
		string commonLock = Path.Combine(GetDaemonDirectory(), LOCK);
		monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox), 100);
		try {
		    /* serialize access to all the daemon locks*/
			bool isCommonLocked = FileLocking.DefaultInstance.Lock(commonLock, MAX_REGISTRY_WAIT, new SubProgressMonitor(monitor, 20));

		    // If the common lock is not obtained within MAX_REGISTRY_WAIT, no directory is read
		    // and null is returned; the finally block still runs Unlock.
		    if (isCommonLocked) {
			    string[] daemonDirs = Directory.GetDirectories(DaemonUtils.GetDaemonDirectory());
			    if (daemonDirs != null && daemonDirs.Length > 0) {
					SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 80);
					subMonitor.BeginWork(String.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox), daemonDirs.Length);

					foreach (string daemonDir in daemonDirs) {
					    // Each visit returns the info it was given unless its directory owns the
					    // sandbox. The result is therefore the one from the last matching
					    // directory visited.
					    info = GetDaemonInfoForDaemonDirectory(new SubProgressMonitor(subMonitor, 1), sandbox, daemonDir, info);
					}
				}
		    }
		} finally {
			FileLocking.DefaultInstance.Unlock(commonLock);
			monitor.Done();
		}

		return info;
	}

	private static FSDaemonConnectionInfo GetDaemonInfoForDaemonDirectory(IProgressMonitor monitor, string sandbox, string daemonDir, FSDaemonConnectionInfo info) {
		monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox), 120);
		string daemonLock = Path.Combine(daemonDir, LOCK);
		string alive = Path.Combine(daemonDir, ALIVELOCK);
		
		try {
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Getting daemon information for " + daemonDir);
			bool isLocked = FileLocking.DefaultInstance.Lock(daemonLock, WAIT_TIME, new SubProgressMonitor(monitor, 30));
			if (isLocked) {
			    // Obtaining the alive lock means no running daemon holds it. It is released at
			    // once so that the probe leaves no lock behind, and the directory is skipped.
			    bool daemonNotRunning = FileLocking.DefaultInstance.Lock(alive, SHORT_WAIT_TIME, new SubProgressMonitor(monitor, SHORT_WAIT_TIME));
			    if (daemonNotRunning) {
				    FileLocking.DefaultInstance.Unlock(alive);
				    return info;
			    } else {
				    List<string> sandboxes = GetSandboxes(daemonDir);
				    monitor.Worked(20);
				    bool isCurrentDaemon = DoesDaemonOwnCurrentSandbox(sandboxes, sandbox);
				    if (isCurrentDaemon) {
				        info = GetKeyPortForDaemon(daemonDir);
				        monitor.Worked(30);
				        return info;
				    }
			    }
			}
		} finally {
			FileLocking.DefaultInstance.Unlock(daemonLock);
			monitor.Done();
		}
		return info;
	}

  private static bool DoesDaemonOwnCurrentSandbox(List<string> sandboxes, string sandbox) {
      foreach (string s in sandboxes) {
          // Entries must equal the sandbox as whole strings, ignoring case; no path normalization
          // is applied.
          if (sandbox.Equals(s, StringComparison.OrdinalIgnoreCase)) {
              return true;
          }
      }
      return false;
  }

  private static List<string> GetSandboxes(string daemonDir) {
    string sandboxFile = Path.Combine(daemonDir, SANDBOXES);
    StreamReader fin = null;
    try {
      fin = new StreamReader(File.OpenRead(sandboxFile));
      List<string> sandboxes = new List<string>();
      string line;
      while ((line = fin.ReadLine()) != null) {
        sandboxes.Add(line);
      }
      return sandboxes;
    } catch (Exception) {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error reading sandboxes from " + sandboxFile);
      return new List<string>();
    } finally {
      if (fin != null) {
        try {
          fin.Close();
        } catch (IOException) {
        }
      }
    }
  }

	private static FSDaemonConnectionInfo GetKeyPortForDaemon(string daemonDir) {
	    string daemonLocation = Path.Combine(daemonDir, DAEMONLOCATION);
	    BinaryReader din = null;
	    int listenPort = 0;
	    try {
			din = new BinaryReader(File.OpenRead(daemonLocation));
			StringBuilder key = new StringBuilder();
			// The location file starts with a 4-byte big-endian port. For bytes 00 00 1F 90, the
			// port goes 0, 0, 31, then 31*256+144 = 8080. The next 16 bytes become the key as 32
			// uppercase hex digits.
			for(int i=0;i<4;++i) {
				byte b = din.ReadByte();
				listenPort = (listenPort << 8) + b;
			}
			for (int i = 0; i < 16; i++) {
			    key.Append(String.Format("{0:X2}", din.ReadByte()));
			}
			return new FSDaemonConnectionInfo(Convert.ToString(listenPort), key.ToString());
	    } catch (Exception) {
	      RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error reading key/port from " + daemonLocation);
	      return null;
	    } finally {
	      if (din != null) {
	        try {
	          din.Close();
	        } catch (IOException) {
	        }

	      }
	    }
  }
}

}
