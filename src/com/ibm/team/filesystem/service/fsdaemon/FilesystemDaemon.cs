/*
 * Launches and tracks an SCM daemon process for one sandbox folder and hands back the connection
 * information the daemon reports. The constructor resolves the scm.exe path and reads the
 * DEBUG_DAEMON and LOG_DAEMON_OUTPUT environment switches, which decide whether debug arguments
 * are added and whether output is mirrored to files under the application data folder. Start first
 * reuses an attached notification channel or a running daemon's metadata, and only otherwise
 * builds a command line and runs scm.exe. It then polls the captured standard output and error
 * until one of them yields connection information, the retries run out, or the monitor is
 * cancelled. Stop clears that information and closes any log files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.service.fsdaemon
{
	/// <summary>
	/// Controls starting and stopping an SCM file system daemon in a separate process.
	/// </summary>
	internal class FilesystemDaemon
	{
		/// <summary>
		/// In every start template {0} is the language passed with -nl and {1} (or {0} in the
		/// templates without -nl) is the sandbox folder; the NO_CFA variants take no folder at all.
		/// The quoted forms are used for ordinary folders, the unquoted ROOT_FOLDER forms for a
		/// directory root.
		/// </summary>
		private const String COMMAND_START_WITH_NL = "-nl {0} daemon start \"{1}\" -c 120000 -i 1000";
        private const String COMMAND_START_ROOT_FOLDER_WITH_NL = "-nl {0} daemon start {1} -c 120000 -i 1000";
        private const String COMMAND_START_WITH_NL_NO_CFA = "-nl {0} daemon start -c 120000 -i 1000";
		private const String COMMAND_START = "daemon start \"{0}\" -c 120000 -i 1000";
        private const String COMMAND_START_ROOT_FOLDER = "daemon start {0} -c 120000 -i 1000";
		private const String COMMAND_START_NO_CFA = "daemon start -c 120000 -i 1000";
		private const String COMMAND_STOP = "daemon stop \"{0}\"";

		/// <summary>
		/// Bounds passed to Random.Next, whose upper bound is exclusive, so a debug port falls
		/// between 7777 and 9999.
		/// </summary>
		private static int RANDOM_SEED_MIN = 7777;
		private static int RANDOM_SEED_MAX = 10000;
		private static Random random = new Random();

        private readonly String APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory();
        private int debugPort = 7777;
        private String logFilePath = String.Empty;
        private String daemonOutputFilePath = String.Empty;
        private String daemonErrorFilePath = String.Empty;

        /// <summary>
        /// {0} is filled with debugPort when a start runs with debugging on. The -Xrunjdwp option
        /// makes the Java process listen on that socket port for a debugger without suspending at
        /// launch.
        /// </summary>
        private String debugArgs = " -vmargs -Xrunjdwp:transport=dt_socket,server=y,suspend=n,address={0} -Dorg.eclipse.emf.ecore.plugin.EcorePlugin.doNotLoadResourcesPlugin=true";

		private const String RELATIVE_SCM_PATH = @"scmtools\eclipse\scm.exe";
		private const String RELATIVE_LOCK_FILE_PATH = @".jazz5\.descriptors.dat";

		private String localFileArea;
		private readonly String scmPath;

		/// <summary>
		/// Kept only while this instance owns the daemon; InternalStart clears it when the
		/// connection came from error output.
		/// </summary>
		private System.Diagnostics.Process daemonProcess;
		private bool ownDaemon;

		private bool debugDaemon = false;
		private bool logDaemonOutputAndError = false;
		
		private OutputBuffer standardOut;
		private OutputBuffer standardError;

		private String LogPath { get; set; }
		private String DaemonOutputFilePath { get { return daemonOutputFilePath; } set { daemonOutputFilePath = value; } }
		private String DaemonErrorFilePath { get { return daemonErrorFilePath; } set { daemonErrorFilePath = value; } }

		internal FilesystemDaemon (String sandbox)
		{
			// GetSCMExePath throws when scm.exe is missing, so no instance exists without a valid
			// executable path.
			scmPath = GetSCMExePath();
			localFileArea = sandbox;
			
			this.SetupDaemonDebugging();
			
			// The handler runs when the logger gathers files for its zip and adds this daemon's
			// log files that exist on disk.
			Logger.FireContributePaths += Logger_FireContributePaths;
		}

		private void Logger_FireContributePaths(object sender, EventArgs e) {
			// LogPath holds the unquoted path, so File.Exists can test it.
			if (debugDaemon && !String.IsNullOrEmpty(LogPath) && File.Exists(LogPath)) {
				Logger.AddLogFileToZip(LogPath);
			}
			
			if (logDaemonOutputAndError) {
				if (!String.IsNullOrEmpty(DaemonOutputFilePath) && File.Exists(DaemonOutputFilePath)) {
					Logger.AddLogFileToZip(DaemonOutputFilePath);
				}
				if (!String.IsNullOrEmpty(DaemonErrorFilePath) && File.Exists(DaemonErrorFilePath)) {
					Logger.AddLogFileToZip(DaemonErrorFilePath);
				}
			}
		}
        
        private void SetupDaemonDebugging()
        {
			try {
				// Setup Debugging for daemon
				String debug = Environment.GetEnvironmentVariable("DEBUG_DAEMON");
				// The match ignores case, so "true" or "True" also turns debugging on. An unset
				// variable or any other value leaves the flag false.
				if (String.Equals(debug, "TRUE", StringComparison.OrdinalIgnoreCase)) {
					debugDaemon = true;
				}
	
				String logFlag = Environment.GetEnvironmentVariable("LOG_DAEMON_OUTPUT");
				if (String.Equals(logFlag, "TRUE", StringComparison.OrdinalIgnoreCase)) {
					logDaemonOutputAndError = true;
				}
			} catch (Exception e) {
				RTCTrace.Msg(TraceLevel.Info, "Exception getting environment variable DEBUG_DAEMON or LOG_DAEMON_OUTPUT" + e);
			}
            
            try {
				// The application data folder is created only when one of the switches needs a
				// place to write files.
				if (debugDaemon || logDaemonOutputAndError) {
	                String appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
	                String applicationFolder = Path.Combine(appDataFolder, APP_DIR);
	                if (!Directory.Exists(applicationFolder)) {
	                 	Directory.CreateDirectory(applicationFolder);
	                }
	
	                if (debugDaemon) {
						//generate random debug port from 7777 to 10000
						String daemonLogFileName = String.Format("daemonLog-{0}.txt", RTCTrace.Timestamp);
						logFilePath = Path.Combine(applicationFolder, daemonLogFileName);
						LogPath = logFilePath;
						// The log path is wrapped in double quotes here, while LogPath keeps the
						// bare form.
						logFilePath = '"' + logFilePath + '"';
						debugPort = random.Next(RANDOM_SEED_MIN, RANDOM_SEED_MAX);
	                }
	                
	                if (logDaemonOutputAndError) {
	                	// The counter is bumped before it is read, and both file names then carry
	                	// the same timestamp and counter value.
	                	FilesystemDaemonController.DefaultInstance.IncrementCounter();
	                	String daemonOutputFileName = String.Format("daemonOutput-{0}-{1}.txt", RTCTrace.Timestamp, FilesystemDaemonController.DefaultInstance.Counter);
	                	DaemonOutputFilePath = Path.Combine(applicationFolder, daemonOutputFileName);
	                	String daemonErrorFileName = String.Format("daemonError-{0}-{1}.txt", RTCTrace.Timestamp, FilesystemDaemonController.DefaultInstance.Counter);
	                	DaemonErrorFilePath = Path.Combine(applicationFolder, daemonErrorFileName);
	                }
				}
			} catch (Exception e) {
            	RTCTrace.Msg(TraceLevel.Info, "Exception generating random debug port " + e);
			}
		}

		internal FSDaemonConnectionInfo ConnectionInfo { get; private set; }

		internal void Start (IProgressMonitor monitor) {
			// ConnectionInfo is also assigned inside InternalStart. Stop resets it to null.
			ConnectionInfo = InternalStart(monitor);
		}

		private FSDaemonConnectionInfo InternalStart(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_start, 11);
			try {
				if (debugDaemon) {
					// The formatted result replaces debugArgs, so a later start formats a string
					// that already holds the port.
					debugArgs = String.Format (debugArgs, debugPort);
				}
				
				if (IsAttachedToARunningDaemon())
				{
					RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: using an already running daemon");
					// The existing ConnectionInfo is returned unchanged and no process is started.
					return ConnectionInfo;
				}
				
				// Find appropriate command to start the daemon. 
				
				// We prefer to start a daemon at the specific sandbox folder if this folder has the SCM
				// meta-data folder already. This allows daemon use in scenarios where the SCM invocation
				// by a user specified sandbox root, and thereby the meta-data folder, are in places that
				// do not allow the sandbox root folder to be found by traversing upwards from the current work current directory.
				
				// If the SCM meta-data does not exist or is not a valid folder then allow daemon creation
				// that will search for the meta-data folder and, if required, create a new meta-data folder
				// in the sandbox root.
				
				String command;
                String userDefaultLanguage = ClientEnvironment.CurrentLanguageProvider.GetLanguage();
                String updatedFolder = localFileArea;

			    // With NO_CFA no folder is passed, and the command carries only the language
			    // prefix when one is known.
			    if (FileSystemConstants.NO_CFA.Equals(updatedFolder)) {
			        // Complete SCM locations are not available. The SCM will be at its own default location.
			        if (!String.IsNullOrEmpty(userDefaultLanguage)) {
                        command = String.Format(COMMAND_START_WITH_NL_NO_CFA, userDefaultLanguage);
                    }
                    else {
    			        command = COMMAND_START_NO_CFA;
                    }
			    } else {
                    // Command can start a daemon for a specific meta-data folder.
				    FSDaemonConnectionInfo info = DaemonUtils.GetDaemonConnectionInformation(localFileArea, monitor);
				    // When a running daemon's metadata already gives connection information, no
				    // new process is started and this instance does not own the daemon.
				    if (info != null) {
					    RTCTrace.Msg(TraceLevel.Warning, String.Format("Getting port and key information from the metadata of a running Daemon, URI {0}", info.BaseURI));
					    ownDaemon = false;
					    return info;
				    }

                    // Command can start a daemon using a folder that needs to be searched to find the SCM meta-data folder.

				    if (!ResilientPath.IsDirectoryRoot(updatedFolder))
				    {
                        if (!String.IsNullOrEmpty(userDefaultLanguage))
                        {
                            command = String.Format(COMMAND_START_WITH_NL, userDefaultLanguage, updatedFolder);
                        }
                        else 
                        {
					        command = String.Format(COMMAND_START, updatedFolder);
                        }
				    }
				    else
				    {
                        if (!String.IsNullOrEmpty(userDefaultLanguage))
                        {
                            command = String.Format(COMMAND_START_ROOT_FOLDER_WITH_NL, userDefaultLanguage, updatedFolder);
                        }
                        else
                        {
                            command = String.Format(COMMAND_START_ROOT_FOLDER, updatedFolder);
                        }
				    }
			    }
				
				if (debugDaemon) {
					// debugArgs starts with a space, so it can be appended directly after the -i
					// value.
					command += debugArgs;
				}
				
				RTCTrace.Msg(TraceLevel.Info, "Running daemon with arguments " + command);
				
				daemonProcess = CreateProcess(scmPath, command);
				// Buffers are created once per instance, and a repeated start reuses them after Reset
				// clears their text. Their log files are opened for appending, so earlier output is kept there.
				if (standardOut == null) {
					standardOut = new OutputBuffer(logDaemonOutputAndError, DaemonOutputFilePath);
				} else {
					standardOut.Reset();
				}
				if (standardError == null) {
					standardError = new OutputBuffer(logDaemonOutputAndError, DaemonErrorFilePath);
				} else {
					standardError.Reset();
				}

				// The handlers must be attached before Start and BeginOutputReadLine, or early
				// lines would not reach the buffers.
				daemonProcess.OutputDataReceived += standardOut.ReadHandler;
				daemonProcess.ErrorDataReceived += standardError.ReadHandler;
				daemonProcess.Exited += OnProcessExited;

				RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: trying to start a new daemon process");
				daemonProcess.Start();
				daemonProcess.BeginOutputReadLine();
				daemonProcess.BeginErrorReadLine();
				monitor.Worked( 1 );

				// Wait a few minutes for the daemon to start
				if (monitor.Canceled) {
					Stop(null);
					throw new OperationCanceledException();
				}

				int waitTimeForDaemonToStart = 60;

				FSDaemonConnectionInfo info1 = null;
				int completedLines = 0;
				// At most 60 passes of up to 2000 ms each, so about two minutes at most. The loop
				// ends early once info1 is set.
				for(; info1 == null && waitTimeForDaemonToStart > 0; --waitTimeForDaemonToStart) {
				    monitor.Worked( 1 );
					if (monitor.Canceled) {
						Stop(null);
						throw new OperationCanceledException();
					}

					lock(standardOut) {
						// Monitor.Wait releases the lock and is woken by PulseAll in
						// OutputBuffer.ReadHandler whenever a line arrives, or after 2 seconds.
						// This works because ReadHandler locks the same buffer object.
						Monitor.Wait(standardOut, 2000 /*ms*/);

                        int lines = standardOut.NumberOfLines;
					    String message = "FileSystemDaemon: trying to create connection info from command output, lines: " + lines;
					    RTCTrace.Msg(TraceLevel.Warning, message);
					    // Output is parsed only when at least two lines exist and the count has
					    // changed since the last attempt. For example, if two lines fail to parse,
					    // completedLines becomes 2 and the next pass with still two lines skips
					    // the reparse.
					    if (lines >= 2 && lines != completedLines) {
						    info1 = FSDaemonConnectionInfo.CreateFromCommandOutput(standardOut.Buffer);
						    completedLines = lines;
						    if (info1 != null) {
							    ownDaemon = true;
						    }
					    }

					    // When standard output gives nothing, error output is tried on every pass,
					    // and information found there means the daemon is not owned.
					    if (info1 == null) {
						    info1 = FSDaemonConnectionInfo.CreateFromErrorOutput(standardError.Buffer);
						    ownDaemon = false;
					    }
					}
				}

				// For a process that exited without information, the error text goes into the
				// message when present; otherwise the standard output does.
				if (daemonProcess.HasExited && info1 == null) {
					String err = standardError.Buffer;
					if (err.Length > 0)
					{
						throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_start_error_in_output, scmPath, localFileArea, err));
					}
					else
					{
						throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_start_exited, scmPath, localFileArea, standardOut.Buffer));
					}
				}

				// Reached when the retries run out while the process is still running.
				if (info1 == null) {
					throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_cannot_get_key_port, scmPath, localFileArea, standardOut.Buffer));
				}

				// Detaching the handlers stops further lines from being buffered once the
				// connection is known.
				daemonProcess.OutputDataReceived -= standardOut.ReadHandler;
				daemonProcess.ErrorDataReceived -= standardError.ReadHandler;

				RTCTrace.Msg(TraceLevel.Warning, String.Format("Started new SCM daemon ({0}) at {1}: URI {2}", scmPath, localFileArea, info1.BaseURI));
				
				if (!ownDaemon) {
					daemonProcess = null;
				}
				
				ConnectionInfo = info1;
				return info1;
			} catch (OperationCanceledException) {
				throw;
			} catch (FSDaemonConnectionException) {
				throw;
			} catch (Exception e) {
				throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_exeption_thrown, scmPath, localFileArea, e));
			} finally {
				monitor.Done();
			}
		}
        
        private void OnProcessExited (object sender, EventArgs e)
        {
        	RTCTrace.Msg(TraceLevel.Info, String.Format("Process exited for SCM daemon ({0}) on {1}", this.scmPath, this.localFileArea));
        }

		internal bool IsAttachedToARunningDaemon()
		{
            // True when the controller already holds a notification channel for this sandbox
            // folder.
            return FilesystemDaemonController.DefaultInstance.HasActiveNotificationChannel(localFileArea);
		}

		internal void Stop(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_stop, 1);
			try {
				RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: daemon stop for CFA " + localFileArea);
				// Clearing ConnectionInfo is the only change to connection state here. The log
				// files are closed only when output logging was switched on.
				ConnectionInfo = null;
				if (logDaemonOutputAndError) {
					standardError.CloseLogFile();
					standardOut.CloseLogFile();
				}
            } catch (Exception e) {
				throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_stop_exception_occurred, scmPath, localFileArea, e));
			} finally {
				monitor.Done();
			}
		}

		private static Process CreateProcess(String commandName, String arguments)
		{
			Process pr = new Process ();
			pr.StartInfo.FileName = commandName;
			pr.StartInfo.Arguments = arguments;
			pr.StartInfo.CreateNoWindow = true;
			// Redirecting standard output and error in .NET requires UseShellExecute to be false.
			pr.StartInfo.UseShellExecute = false;
			pr.StartInfo.RedirectStandardOutput = true;
			pr.StartInfo.RedirectStandardError = true;
			return pr;
		}

		private static String GetSCMExePath()
		{
			String thirdPartyFolder = EnvironmentUtil.Get3rdPartyFolderLocation();
			String exePath = ResilientPath.Combine(thirdPartyFolder, RELATIVE_SCM_PATH);
			// The path is built from the third-party folder plus scmtools\eclipse\scm.exe, and a
			// missing file raises FSDaemonConnectionException with that path.
			if (File.Exists(exePath)) {
				return exePath;
			}
			throw new FSDaemonConnectionException(String.Format(FilesystemServiceResources.FilesystemDaemon_error_scm_path_not_valid, exePath));
		}

		/// <summary>
		/// Collects one redirected stream line by line and optionally mirrors it to a file. Its own
		/// instance is the lock object for the text, the line count, and the wait and pulse
		/// signalling used in InternalStart.
		/// </summary>
		private class OutputBuffer {
			
			private int numLines = 0;
			private readonly StringBuilder processOutput = new StringBuilder();
			
			private String outputFile;
			private bool logOutput = false;
			private FileStream logOutputFile;

			public OutputBuffer(bool logOutputInFile, String outputFilePath) {
				if (logOutputInFile) {
					this.outputFile = outputFilePath;
					this.logOutput = true;
					// Append mode keeps earlier content when the same file path is opened again.
					this.logOutputFile = new FileStream(this.outputFile, FileMode.Append);
				}
			}

			public void ReadHandler (Object sendingProcess, DataReceivedEventArgs outLine)
			{
				// Null or empty Data is ignored, including the null that marks the end of the
				// stream, so blank lines neither count nor wake the waiter.
				if (!String.IsNullOrEmpty(outLine.Data)) {
					lock (this) {
						processOutput.Append(outLine.Data).Append(Environment.NewLine);
						numLines++;

						if (logOutput) {
							try {
								// Each line is written as UTF-8 and flushed at once. A write
								// failure is only traced and does not stop the buffering.
								byte[] bytes = Encoding.UTF8.GetBytes(outLine.Data + Environment.NewLine);
								int len = bytes.Length;
								logOutputFile.Write(bytes, 0, len);
								logOutputFile.Flush();
							}
							catch (Exception e) {
								RTCTrace.Msg(TraceLevel.Info, "Exception writing into " + this.outputFile + " " + e);
							}
						}
						// Wakes the start loop waiting on this buffer so it can recheck the line
						// count.
						Monitor.PulseAll(this);
					}
				}
			}
			public int NumberOfLines {
				get {
					lock (this) {
						return numLines;
					}
				}
			}

			public String Buffer {
				get {
					lock (this) {
						return processOutput.ToString();
					}
				}
			}

			public void Reset () {
				lock (this) {
					// Clears the text and count but leaves the log file open for further appends.
					processOutput.Length = 0;
					numLines = 0;
				}
			}

			public void CloseLogFile () {
				// Closes the log stream.
				logOutputFile.Close();
			}
		}
	}
}
