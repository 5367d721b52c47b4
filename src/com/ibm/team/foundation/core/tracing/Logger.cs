using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using System.Linq;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.tracing {


    /// <summary>
    /// Registry for LogFileProviders, to be used by plugins which wish to contribute additional log files to the
    /// zip before bugsubmit. The zip will contain the log file of the core-ui plugin by default.
    /// </summary>
    public class LogFileProviders {

        /// <summary>
        /// One list for the whole process. The default Logger adds its own file here once its file
        /// opens.
        /// </summary>
        private static readonly List<LogFileProvider> logFileProviders = new List<LogFileProvider>();

        public static List<LogFileProvider> Providers {
            get {
                return LogFileProviders.logFileProviders;
            }
        }
    }

    /// <summary>
    /// Abstraction of something which contributes zip paths and names of log files.
    /// </summary>
    public class LogFileProvider {

        private readonly string name;

        private readonly string logFilePath;

        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        /// <param name="name"> The name to use in the zip file. </param>
        /// <param name="logFilePath"> name if the log file (e.g. "d:/temp/A-trace-20110620.txt" </param>
        public LogFileProvider(string name, string logFilePath) {
            this.name = name;
            this.logFilePath = logFilePath;
        }

        public string Name {
            get {
                return this.name;
            }
        }

        public string LogFilePath {
            get {
                return this.logFilePath;
            }
        }
    }


    /// <summary>
    /// Logger for tracing and logging. 
    /// </summary>
    public class Logger {

        /// <summary>
        /// Holds the last known trace switch state.
        /// </summary>
        public TraceSwitch LastKnownTraceSwitch { get; set; }

        /// <summary>
        /// Indicator of when the current instance has been created.
        /// </summary>
        public string Timestamp { get; set; }

 
        /// <summary>
        /// Set the filename prefix of the log file to create.
        /// </summary>
        public static string FileNamePrefix { get; set; }


        /// <summary>
        /// Event fired to collect the log file paths to include in the zip.
        /// </summary>
        public static event EventHandler<EventArgs> FireContributePaths;

        /// <summary>
        /// the log file path of the default logger, inside the application folder under user's Application data folder
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// the log file path where the daemon probably logs, if any exists.
        /// </summary>
        public string ProbableDaemonTracePath { get; private set; }

        /// <summary>
        /// stores delegates to the registered listeners.
        /// </summary>
        public event EventHandler<EventArgs> LogLevelChanged;

        private static object lockObj = new Object();

        private readonly string APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory();

        private static Logger instance;

        private Logger() {

            int i = 0;
            // Minute resolution: loggers started within the same minute compute the same file
            // name.
            this.Timestamp = DateTime.Now.ToString("yyyyMMdd-HHmm");

            string fileName = null;
            // With no prefix the name is "trace-" plus the timestamp, e.g.
            // trace-<yyyyMMdd-HHmm>.txt.
            if ((Logger.FileNamePrefix == null) || (Logger.FileNamePrefix.Length == 0)) {
                fileName = String.Format("trace-{0}.txt", Timestamp);
            } else {
                fileName = String.Format("{0}-{1}.txt", Logger.FileNamePrefix, Timestamp);
            }
            // The handler is attached to the static event, so every log collection offers the
            // default instance's file.
            Logger.FireContributePaths += new EventHandler<EventArgs>(Logger_FireContributePaths);
            // The switch is set first, so tracing works even when no log file can be opened.
            this.LastKnownTraceSwitch = new TraceSwitch("RTCTraceLevel", "Controls global trace level for Rational Team Concert");
            try {
                string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string dir = Path.Combine(specialFolder, APP_DIR);
                if (!Directory.Exists(dir)) {
                    Directory.CreateDirectory(dir);
                }
                while (true) {
                    try {
                        this.FilePath = Path.Combine(dir, fileName);
                        // FileShare.Read lets readers such as the zip step open the file while it
                        // is written. A second writer on the same name fails here and falls to the
                        // numbered retry.
                        FileStream fstream = new FileStream(this.FilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
                        // Each trace write reaches the file at once, so a zipped log holds
                        // everything traced so far.
                        Trace.AutoFlush = true;
                        Trace.Listeners.Add(new TextWriterTraceListener(fstream));
                        LogFileProviders.Providers.Add(new LogFileProvider(CoreResources.Logger_log_name, this.FilePath));
                        break;
                    } catch {
                        if (!File.Exists(this.FilePath)) {
                            throw;
                        }
                        // Retries append -1, -2 and so on to the timestamp and use the fixed
                        // "trace-" name without FileNamePrefix.
                        Timestamp = String.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), ++i);
                        fileName = String.Format("trace-{0}.txt", Timestamp);
                        continue;
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Collects the log file paths contributed by the registered handlers, reporting progress
        /// with each handler getting a 1/n portion, where n is the number of handlers.
        /// </summary>
        /// <returns> the list of file names to include in the zip file </returns>
        public List<string> FindLogFiles(string taskName, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            if (FireContributePaths != null) {
                Delegate[] delegates = FireContributePaths.GetInvocationList();
                // Three handlers get 33 each, for 99 in total. More than 100 handlers get 0 each.
                int perTask = 100 / delegates.Length;
                foreach (Delegate del in delegates) {
                    try {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // so the logged message is the wrapper's. One failing handler does not
                        // stop the rest, and progress still advances in finally.
                        del.DynamicInvoke(this, new EventArgs());
                    } catch (Exception re) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error Invoking delegate: " + re.Message);
                    } finally {
                        monitor.Worked(perTask);
                    }
                }
                monitor.Done();
            }
            // The list is static and keeps its contents across calls. Repeated collection does not
            // duplicate entries, because AddLogFileToZip skips paths already present.
            return pathsToZip;
        }

        private void Logger_FireContributePaths(object sender, EventArgs e) {
            // Reads the default instance's path rather than this object's.
            if (File.Exists(Logger.DefaultInstance.FilePath)) {
                Logger.AddLogFileToZip(Logger.DefaultInstance.FilePath);
            }
        }
        /// <summary>
        /// Contribute the given path to be included in the log file zip.
        /// </summary>
        /// <param name="path"> the file path to contribute </param>
        public static void AddLogFileToZip(string path) {
            // Paths are compared as exact strings, so the same file written with different casing
            // or separators is added twice.
            if (!pathsToZip.Contains(path)) {
                pathsToZip.Add(path);
            }
        }

        private static List<String> pathsToZip = new List<string>();


        public static Logger DefaultInstance {
            get {
                if (instance == null) {
                    lock (lockObj) {
                        // Checked again under the lock so only one Logger is built, and its
                        // handler is subscribed only once.
                        if (instance == null) {
                            instance = new Logger();
                        }
                    }
                    RTCTrace.Msg(TraceLevel.Error, "---------------------------------------------Tracing starts: " + DateTime.Now.ToString());
                }
                return instance;
            }
        }

        public void RaiseLogLevelChanged() {
            // The local copy keeps a listener removed between the null check and the call from
            // causing a null reference.
            var handler = this.LogLevelChanged;
            if (handler != null) {
                Delegate[] delegates = handler.GetInvocationList();
                foreach (Delegate del in delegates) {
                    try {
                        // Each listener runs in its own try block, so one failure does not keep
                        // the others from being notified.
                        del.DynamicInvoke(this, new EventArgs());
                    } catch (Exception re) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error Invoking loglevel change delegate: " + re.Message);
                    }
                }
            }
        }

    }
}
