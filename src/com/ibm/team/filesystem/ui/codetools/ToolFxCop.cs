/*
 * Runs the FxCop command-line tool over each affected, non-excluded project and turns failed runs
 * into SubOperationData errors for the caller. Execute drives a per-project loop. It skips
 * projects whose build output is stale or already analysed, deletes old logs, starts the tool with
 * both streams redirected, and judges success by the exit code plus a scan of the XML log. The
 * successfulRuns map is shared with CodeToolUtil helpers and keyed by project unique name. Each
 * failure carries XML whose root element is the problem id, and the advisor handler subscribed in
 * the constructor matches that id and offers to open the file named in its outputfilepath
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;

using FilesystemUIResources = com.ibm.team.filesystem.ui.resources.FilesystemUIResources;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.filesystem.ui.codetools
{
    public class ToolFxCop : ICodeTool
    {
        public const String TOOL_ID = "com.ibm.team.scm.vsclient.fxcop";
        /// <summary>
        /// Used both as the root element name in GetXMLData and as the problem id NewActionAdvises
        /// matches, so the two must stay equal for the open-log action to appear on FxCop failures.
        /// </summary>
        private const String FXCOP_PROBLEM_ID = "fxcop_analysys_failed_error";
        private const string ProjectNameAttribute = "projectname";
        private const string ProjectPathAttribute = "projectpath";
        /// <summary>
        /// Attribute names written by GetXMLData; OutputfilePathAttribute is also the key
        /// OpenOutputFile looks up in the parsed action data.
        /// </summary>
        private const string OutputfilePathAttribute = "outputfilepath";
        /// <summary>
        /// Literal attribute text searched for in the FxCop XML log; if it is found,
        /// IfAnalysisSucceed treats the run as failed even though the exit code was 0.
        /// </summary>
        private const String FxCopError = "FixCategory=\"Breaking\"";

        /// <summary>
        /// Per-project record of successful analyses, keyed by ProjectInfo.UniqueName, with the
        /// build output's UTC last-write ticks as value (see IfAnalysisSucceed). It is held in
        /// memory on the singleton, so it only covers runs made in the current process.
        /// </summary>
        private readonly IDictionary<string, long> successfulRuns;

        /// <summary>
        /// Only instance; the private constructor runs here once and subscribes NewActionAdvises to
        /// the mediator.
        /// </summary>
        public static ToolFxCop DefaultInstance = new ToolFxCop();

        private ToolFxCop()
        {
            successfulRuns = new Dictionary<string, long>(1);
            // Subscribes the static handler to the process-wide mediator; there is no unsubscribe,
            // so it stays attached for the life of the mediator.
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        /// <summary>
        /// Called for every advice the mediator raises; only advice whose problem id equals
        /// FXCOP_PROBLEM_ID, that is advice built from GetXMLData output, gets the open-log action
        /// appended.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            string problem = CodeToolUtil.GetAdviceProblemId(e.Data);
            if (FXCOP_PROBLEM_ID.Equals(problem))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, OpenOutputFile));
            }
        }

        /// <summary>
        /// Action callback: parses the XML produced by GetXMLData back into attribute name/value
        /// pairs and opens the path stored under outputfilepath. A missing or empty path, as when
        /// GetLogFilePath found neither file, does nothing; repositoryurl is not used.
        /// </summary>
        private static void OpenOutputFile(string repositoryurl, string xmldata)
        {
            IDictionary<string, string> dict = CodeToolUtil.GetActionData(xmldata);
            string outFile;
            dict.TryGetValue(OutputfilePathAttribute, out outFile);
            if (!String.IsNullOrEmpty(outFile))
            {
                try
                {
                    // Passes the log path straight to Process.Start instead of naming a program to
                    // open it with.
                    Process.Start(outFile);
                }
                catch (Exception excp)
                {
                    // Any failure to open is shown to the user in an error dialog and traced as a
                    // warning rather than propagating to the advisor.
                    MessageDetails probDetails = new MessageDetails(FilesystemUIResources.ErrorOpeningLogFile,
                            FilesystemUIResources.ErrorOpeningLogFile_MessageId,
                            FilesystemUIResources.ErrorOpeningLogFile_UserAction,
                            FilesystemUIResources.ErrorOpeningLogFile_UserExplanation);
                    MessageDialog.Error(null, FilesystemUIResources.OpenFileTitle, probDetails);
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Unable to open the FxCop file {0}", outFile));
                    RTCTrace.Msg(TraceLevel.Warning, excp.Message);
                }
            }
        }

        /// <summary>
        /// This method runs FxCop on each affected project that is not excluded.
        /// </summary>
        /// <param name="toolConfigData">FxCop configuration data</param>
        /// <param name="monitor">Progress monitor: Can't be null</param>
        /// <returns>list of errors, or null if there are none</returns>
        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            // Callers must pass an FxCopConfigData: as yields null for other types, and configData
            // is then used without a null check.
            FxCopConfigData configData = toolConfigData as FxCopConfigData;
            ProjectInfo[] prodInfo = getEffectedProjects(configData);
            List<SubOperationData> errData = new List<SubOperationData>(1);

            // A null or empty project list skips the monitor setup entirely and the method returns
            // null.
            if (prodInfo != null && prodInfo.Length > 0)
            {
                // Each project is worth 25 units; for example 4 projects give BeginWork a total of
                // 100, and each finally block reports 25 so the total is reached even when a
                // project throws.
                const int COUNTERWORK = 25;
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUIResources.RunningCodeAnalysisToolMsg, configData.ToolName),
                                                    COUNTERWORK * prodInfo.Length);

                // There is no catch in the loop: an exception from one project still logs and
                // advances the monitor in finally, then leaves Execute, and errors already
                // collected in errData are not returned.
                foreach (ProjectInfo pData in prodInfo)
                {
                    try
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Running FxCop on project: " + pData.ProjectName);

                        monitor.Subtask = string.Format(FilesystemUIResources.AnalysingProjectMsg, pData.ProjectName);

                        String buildOutFile = CodeToolUtil.GetProjectOutputFilePath(pData);
                        String projUniqName = pData.UniqueName;
                        // Stale build output is reported as an error and FxCop is not run for that
                        // project; otherwise the run depends on what IfAnalysisRequired reports
                        // for this output and unique name.
                        if (CodeToolUtil.IfProjectBuildRequired(buildOutFile, pData.LastModified))
                        {
                            errData.Add(new SubOperationData(string.Empty)
                                            {
                                                Severity = Severity.ERROR,
                                                Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName),
                                                Problem = FilesystemUIResources.ProjectOutputFileNotValdMsg,
                                                Reason = string.Format(FilesystemUIResources.ProjectOutputFileNotValidError, pData.ProjectName)
                                            });
                        }
                        else if (CodeToolUtil.IfAnalysisRequired(buildOutFile, successfulRuns, projUniqName))
                        {
                            CodeToolUtil.OutputBuffer outBuf = new CodeToolUtil.OutputBuffer();
                            CodeToolUtil.OutputBuffer errorBuf = new CodeToolUtil.OutputBuffer();
                            // Old logs are deleted first so IfAnalysisSucceed and GetLogFilePath
                            // cannot pick up files left by an earlier run.
                            ClearFxCopLogs(pData);
                            // The working directory is the project folder, so the relative output
                            // names in the arguments are written there, the same folder
                            // ClearFxCopLogs, IfAnalysisSucceed and GetLogFilePath look in.
                            Process p = CreateFxCopProcess(configData, pData.FullPath, GetArguments(configData, pData));
                            p.OutputDataReceived += outBuf.ReadHandler;
                            p.ErrorDataReceived += errorBuf.ReadHandler;
                            p.Start();
                            // Asynchronous reading of both streams has to start before
                            // WaitForExit; if nobody drains a redirected pipe, the tool can block
                            // once its buffer fills and never exit.
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                            // Short-circuit: IfAnalysisSucceed, which also writes the success
                            // entry into successfulRuns, runs only when the exit code is 0. A zero
                            // exit with a log containing a breaking fix category still counts as
                            // failure.
                            if (p.ExitCode != 0 || !IfAnalysisSucceed(pData, successfulRuns))
                            {
                                // The console log is written before GetXMLData so that
                                // GetLogFilePath can fall back to it; stdout and stderr are
                                // separated by one blank line.
                                StreamWriter aFile = File.CreateText(Path.Combine(pData.FullPath, GetConsoleLogFileName(pData.OutFileName)));
                                aFile.Write(outBuf.Buffer);
                                aFile.WriteLine(string.Empty);
                                aFile.Write(errorBuf.Buffer);
                                aFile.Close();
                                errData.Add(new SubOperationData(string.Empty)
                                {
                                    Severity = Severity.ERROR,
                                    Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName),
                                    Problem = string.Format(FilesystemUIResources.ProjectFailedAnalysisError, pData.ProjectName, configData.ToolName),
                                    Data = GetXMLData(pData, p.ExitCode == 0),
                                    Reason = GetProblemText(outBuf.Buffer)
                                });
                            }
                            else
                            {
                                // Reached only on success, after IfAnalysisSucceed has already
                                // stored a timestamp under the same unique name.
                                CodeToolUtil.AddSuccessRun(buildOutFile, successfulRuns, projUniqName);
                            }
                        }
                    }
                    finally
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Finished Running FxCop on project: " + pData.ProjectName);
                        monitor.Worked(COUNTERWORK);
                    }
                }
            }

            // Callers get null, not an empty list, when every project passed or was skipped.
            if (errData.Count > 0)
            {
                return errData;
            }
            return null;
        }

        /// <summary>
        /// Filters EffectedProjects by exact, case-sensitive ProjectName matches against the
        /// excluded list. A null project list returns null, and a null exclusion list returns the
        /// array unchanged.
        /// </summary>
        private static ProjectInfo[] getEffectedProjects(FxCopConfigData configData)
        {
            ProjectInfo[] prodInfo = configData.EffectedProjects;
            if (prodInfo != null)
            {
                List<string> excludes = configData.GetExcludedProjects();
                if (excludes != null)
                {
                    List<ProjectInfo> prjs = new List<ProjectInfo>();
                    foreach (ProjectInfo prj in configData.EffectedProjects)
                    {
                        if (!excludes.Contains(prj.ProjectName))
                            prjs.Add(prj);
                    }

                    prodInfo = prjs.ToArray();
                }
            }

            return prodInfo;
        }

        /// <summary>
        /// Method that check whether the command is valid or not
        /// </summary>
        /// <returns>'true' if the command is valid, 'false' otherwise</returns>
        public bool IsToolPathValid(ToolConfigData configData)
        {
            // Any non-FxCop config is reported invalid; when the tool home is invalid,
            // GetFxCopPath returns null and that null is what IsValidFile receives.
            return (configData is FxCopConfigData) ? CodeToolUtil.IsValidFile(GetFxCopPath((FxCopConfigData)configData)) : false;
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            // Builds the not-found error from the configured tool name, id and home; only Message
            // and Problem are set.
            SubOperationData data = new SubOperationData(string.Empty)
            {
                Message = FilesystemUIResources.AnalysisErrorMsg,
                Problem = string.Format(FilesystemUIResources.AnalysisToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome)
            };
            RTCTrace.Msg(TraceLevel.Error, String.Format("FxCop command not found"));
            return data;
        }

        public String ToolID
        {
            get
            {
                return TOOL_ID;
            }
        }

        public ToolConfigData GetToolData(bool overrulable, String toolDataXML)
        {
            return new FxCopConfigData(overrulable, toolDataXML);
        }

        /// <summary>
        /// Counts the non-empty CRLF-separated lines of console output and puts that count in the
        /// header. For example, lines "a", blank, "b" give 2, while lines separated only by LF
        /// count as one. Null output gives the generic header.
        /// </summary>
        private static string GetProblemText(string outputBuffer)
        {
            if (outputBuffer != null)
            {
                string[] analysisWarnings = outputBuffer.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                return string.Format(FilesystemUIResources.FxCopAnalysisErrorMsgHeader, analysisWarnings.Length);
            }
            else
                return FilesystemUIResources.AnalysisErrorMsgGenericHeader;
        }

        /// <summary>
        /// Removes the FxCop log files from the project directory.
        /// </summary>
        /// <param name="info">Project whose log files are removed</param>
        static private void ClearFxCopLogs(ProjectInfo info)
        {
            // Deletes the three files derived from OutFileName N in the project folder, N.xml,
            // N.fxcop and N.fxcop.console.log, and skips any that do not exist.
            string logFile = Path.Combine(info.FullPath, GetLogFileName(info.OutFileName));

            if (File.Exists(logFile))
            {
                File.Delete(logFile);
            }

            string outFile = Path.Combine(info.FullPath, GetOutPutFileName(info.OutFileName));

            if (File.Exists(outFile))
            {
                File.Delete(outFile);
            }

            string consoleLogFile = Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));

            if (File.Exists(consoleLogFile))
            {
                File.Delete(consoleLogFile);
            }
        }



        /// <summary>
        /// Checks whether FxCop analysis is successful.
        /// </summary>
        /// <param name="info">Project to be checked</param>
        /// <param name="successMap">Successful run map to be updated</param>
        /// <returns>'true' if successful, 'false' otherwise</returns>
        private static bool IfAnalysisSucceed(ProjectInfo info, IDictionary<string, long> successMap)
        {
            // Only the N.xml log named by the second /o: switch is scanned; when IsValidFile
            // rejects that path the scan is skipped and the run counts as successful.
            string logFile = Path.Combine(info.FullPath, GetLogFileName(info.OutFileName));

            if (CodeToolUtil.IsValidFile(logFile))
            {
                string logtxt = File.ReadAllText(logFile);

                //The analysis fails if the log reports any breaking fix category
                if (logtxt.Contains(FxCopError))
                    return false;
            }

            //Remove if any old value for the project if FxCop task is successful
            if (successMap.ContainsKey(info.UniqueName))
            {
                successMap.Remove(info.UniqueName);
            }

            // The value is the build output's last-write time in UTC ticks, read at this moment,
            // not the time the analysis ran.
            successMap[info.UniqueName] = File.GetLastWriteTimeUtc(CodeToolUtil.GetProjectOutputFilePath(info)).Ticks;

            return true;
        }

        /// <summary>
        /// Creates a process object for running FxCop command
        /// </summary>
        /// <param name="configData">FxCop Configuration Data</param>
        /// <param name="workingDirectory">Working directory for the process</param>
        /// <param name="arguments">Command line arguments for the process</param>
        /// <returns>process object based on given arguments.</returns>
        static private Process CreateFxCopProcess(FxCopConfigData configData, string workingDirectory, string arguments)
        {
            // Runs the configured executable without a window and with both streams redirected,
            // which requires UseShellExecute to be false; FileName is null when GetFxCopPath could
            // not build a path.
            return new Process()
            {
                StartInfo =
                {
                    WorkingDirectory = workingDirectory,
                    FileName = GetFxCopPath(configData),
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
        }

        /// <summary>
        /// Generates FxCop arguments
        /// </summary>
        /// <param name="configData">FxCop Configuration Data</param>
        /// <param name="pData">Project information</param>
        /// <returns>FxCop arguments</returns>
        static private string GetArguments(FxCopConfigData configData, ProjectInfo pData)
        {
            // Example for OutFileName N with no configured arguments: "/f:N /o:N.fxcop /o:N.xml
            // /searchgac /c /s /q". Configured arguments are inserted after the second /o: switch.
            return (string.IsNullOrEmpty(configData.Arguments))
                            ? string.Format("/f:{0} /o:{1} /o:{2} /searchgac /c /s /q", pData.OutFileName, GetOutPutFileName(pData.OutFileName), GetLogFileName(pData.OutFileName))
                            : string.Format("/f:{0} /o:{1} /o:{2} {3} /searchgac /c /s /q", pData.OutFileName, GetOutPutFileName(pData.OutFileName), GetLogFileName(pData.OutFileName), configData.Arguments);
        }

        /// <summary>
        /// The report, XML log and console log names are OutFileName plus a suffix, and
        /// ClearFxCopLogs, IfAnalysisSucceed and GetLogFilePath depend on these same suffixes to
        /// find the files.
        /// </summary>
        static private string GetOutPutFileName(string name)
        {
            return name + ".fxcop";
        }

        static private string GetLogFileName(string name)
        {
            return name + ".xml";
        }

        static private string GetConsoleLogFileName(string name)
        {
            return name + ".fxcop.console.log";
        }

        /// <summary>
        /// Gets FxCop path from the FxCop configuration data.
        /// </summary>
        /// <param name="configData">Configuration data</param>
        /// <returns>FxCop path string</returns>
        static private string GetFxCopPath(FxCopConfigData configData)
        {
            try
            {
                // An ArgumentException from GetToolHomePath is traced as an invalid tool home and
                // turned into null, which both IsToolPathValid and CreateFxCopProcess then
                // receive.
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("The FXCOP_HOME path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        /// <summary>
        /// Generates project information for Xml format
        /// </summary>
        /// <param name="info">Project information</param><param name="isCmdRunOk">Whether the FxCop command ran successfully or not</param>
        /// <returns>XML format string</returns>
        private string GetXMLData(ProjectInfo info, bool isCmdRunOk)
        {
            // Builds one element named by FXCOP_PROBLEM_ID carrying projectname, projectpath and
            // outputfilepath attributes and returns it as a string; OpenOutputFile later reads
            // outputfilepath back.
            XmlDocument doc = new XmlDocument();
            XmlElement ele = doc.CreateElement(FXCOP_PROBLEM_ID);
            XmlAttribute attri = doc.CreateAttribute(ProjectNameAttribute);
            attri.Value = info.ProjectName;
            ele.Attributes.Append(attri);
            attri = doc.CreateAttribute(ProjectPathAttribute);
            attri.Value = info.ProjectPath;
            ele.Attributes.Append(attri);
            attri = doc.CreateAttribute(OutputfilePathAttribute);
            attri.Value = GetLogFilePath(info, isCmdRunOk);
            ele.Attributes.Append(attri);
            doc.AppendChild(ele);
            return doc.InnerXml;
        }

        private static String GetLogFilePath(ProjectInfo info, bool isCmdRunOk)
        {
            //If the tool is successful then use the FxCop output file, else use the console log
            String filePath = Path.Combine(info.FullPath, GetOutPutFileName(info.OutFileName));
            // Falls back to the console log when the report is missing or the exit code was
            // non-zero, and to null when the console log is missing too.
            if ((!File.Exists(filePath)) || !isCmdRunOk)
            {
                filePath = Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));
                if (!File.Exists(filePath))
                {
                    filePath = null;
                }
            }
            return filePath;
        }

    }
}
