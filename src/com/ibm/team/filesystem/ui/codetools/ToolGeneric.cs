/*
 * Runs a user-configured external analysis command on each affected, non-excluded project and
 * reports failed runs as SubOperationData errors. For each project, Execute skips stale or
 * already-analysed outputs and deletes old logs. It then takes the tool's output file extension
 * from the argument template, expands the ${0} and ${1} placeholders, runs the command with
 * redirected streams, and judges it by exit code alone. The instance field outFileExt carries that
 * extension from Execute to GetLogFileName, ClearLogs and GetLogFilePath, so their results depend
 * on when Execute last set it. Failures carry XML whose root is the generic problem id, which the
 * advisor handler matches to offer opening the log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;

using FilesystemUIResources = com.ibm.team.filesystem.ui.resources.FilesystemUIResources;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.filesystem.ui.codetools
{
    public class ToolGeneric : ICodeTool
    {
        public const String TOOL_ID = "com.ibm.team.scm.vsclient.generic";
        /// <summary>
        /// Used both as the root element name in GetXMLData and as the id NewActionAdvises matches,
        /// so the two stay in step.
        /// </summary>
        private const string GENERIC_TOOL_PROBLEM_ID = "generic_tool_analysys_failed_error";
        private const string ProjectNameAttribute = "projectname";
        private const string ProjectPathAttribute = "projectpath";
        private const string OutputfilePathAttribute = "outputfilepath";
        /// <summary>
        /// Placeholders in the configured arguments: ${0} and ${1} are both replaced by the
        /// project's OutFileName, and the text after "${1}." up to the next space is taken as the
        /// tool's output file extension.
        /// </summary>
        private const string ProjectNamePattern = "${0}";
        private const string ProjectNameNoExtPattern = "${1}";
        private const string OutFileExtensionPattern = "${1}.";
        public static ToolGeneric DefaultInstance = new ToolGeneric();
        /// <summary>
        /// In-memory record of successful runs, keyed by ProjectInfo.UniqueName and handed to the
        /// CodeToolUtil helpers in Execute.
        /// </summary>
        private readonly IDictionary<string, long> successfulRuns;
        /// <summary>
        /// Extension taken from the arguments for the latest analysed project. It is null until
        /// then, or when the arguments hold no "${1}." pattern. Being instance state on the shared
        /// singleton, it is overwritten for each project.
        /// </summary>
        private string outFileExt = null;

        private ToolGeneric()
        {
            successfulRuns = new Dictionary<string, long>(1);
            // Subscribes the static handler to the process-wide mediator with no matching
            // unsubscribe.
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        /// <summary>
        /// Adds the open-log action only to advice whose problem id equals GENERIC_TOOL_PROBLEM_ID,
        /// that is advice built from GetXMLData output.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            string problem = CodeToolUtil.GetAdviceProblemId(e.Data);
            if (GENERIC_TOOL_PROBLEM_ID.Equals(problem))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, OpenOutputFile));
            }
        }

        /// <summary>
        /// Parses the XML from GetXMLData and passes its outputfilepath value to Process.Start; an
        /// empty or missing path does nothing, and open failures show an error dialog and a trace
        /// warning.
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
                    Process.Start(outFile);
                }
                catch (Exception excp)
                {
                    MessageDetails probDetails = new MessageDetails(FilesystemUIResources.ErrorOpeningLogFile,
                            FilesystemUIResources.ErrorOpeningLogFile_MessageId,
                            FilesystemUIResources.ErrorOpeningLogFile_UserAction,
                            FilesystemUIResources.ErrorOpeningLogFile_UserExplanation);
                    MessageDialog.Error(null, FilesystemUIResources.OpenFileTitle, probDetails);
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Unable to open the log file {0}", outFile));
                    RTCTrace.Msg(TraceLevel.Warning, excp.Message);
                }
            }
        }

        /// <summary>
        /// This method runs the configured analysis tool on each affected project that is not excluded.
        /// </summary>
        /// <param name="toolConfigData">Tool configuration data</param>
        /// <param name="monitor">Progress monitor: Can't be null</param>
        /// <returns>list of errors, or null if there are none</returns>
        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            // Callers must pass a GenericConfigData: as yields null for other types, and
            // configData is used without a null check.
            GenericConfigData configData = toolConfigData as GenericConfigData;
            ProjectInfo[] prodInfo = getEffectedProjects(configData);
            List<SubOperationData> errData = new List<SubOperationData>(1);
            if (prodInfo != null && prodInfo.Length > 0)
            {
                // Each project is worth 25 units of the total given to BeginWork, reported in
                // finally even when a project throws.
                const int COUNTERWORK = 25;
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUIResources.RunningCodeAnalysisToolMsg, configData.ToolName),
                                                    COUNTERWORK * prodInfo.Length);

                // There is no catch: an exception from one project advances the monitor, then
                // leaves Execute and drops the errors already collected.
                foreach (ProjectInfo pData in prodInfo)
                {
                    try
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Running Analysis on project: " + pData.ProjectName);
                        monitor.Subtask = string.Format(FilesystemUIResources.AnalysingProjectMsg, pData.ProjectName);
                        String buildOutFile = CodeToolUtil.GetProjectOutputFilePath(pData);
                        String projUniqName = pData.UniqueName;
                        // Stale build output is reported as an error and the tool is not run for
                        // that project.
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
                            ClearLogs(pData);
                            // Set before the process runs so that GetXMLData, through
                            // GetLogFilePath, looks for the output file with this project's
                            // extension.
                            outFileExt = GetOutFileExtension(configData.Arguments);
                            // The working directory is the project folder, so relative names in
                            // the expanded arguments are written where GetLogFilePath looks.
                            Process p = CreateProcess(configData, pData.FullPath, GetArguments(configData, pData));
                            p.OutputDataReceived += outBuf.ReadHandler;
                            p.ErrorDataReceived += errorBuf.ReadHandler;
                            p.Start();
                            // Both streams are read asynchronously before WaitForExit so a full
                            // pipe buffer cannot block the tool.
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                            // Success is judged by exit code alone; the tool's own output file is
                            // not inspected.
                            if (p.ExitCode != 0)
                            {
                                // Written before GetXMLData so GetLogFilePath can fall back to the
                                // console log; stdout and stderr are separated by a blank line.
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
                                    Data = GetXMLData(pData),
                                    Reason = GetProblemText(outBuf.Buffer)
                                });
                            }
                            else
                            {
                                // Reached only when the tool exited with code 0.
                                CodeToolUtil.AddSuccessRun(buildOutFile, successfulRuns, projUniqName);
                            }
                        }
                    }
                    finally
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Finished Analysing the project: " + pData.ProjectName);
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
        /// Filters EffectedProjects by exact, case-sensitive ProjectName against the excluded list;
        /// null projects give null, and null exclusions leave the array unchanged.
        /// </summary>
        private static ProjectInfo[] getEffectedProjects(GenericConfigData configData)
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
            // Non-generic configs are invalid; an invalid tool home gives a null path to
            // IsValidFile.
            return (configData is GenericConfigData) ? CodeToolUtil.IsValidFile(GetToolPath((GenericConfigData)configData)) : false;
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            // Only Message and Problem are set, from the configured tool name, id and home.
            SubOperationData data = new SubOperationData(string.Empty)
            {
                Message = FilesystemUIResources.AnalysisErrorMsg,
                Problem = string.Format(FilesystemUIResources.AnalysisToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome)
            };
            RTCTrace.Msg(TraceLevel.Error, String.Format("Analysis tool command not found"));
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
            return new GenericConfigData(overrulable, toolDataXML);
        }

        /// <summary>
        /// Returns the characters after the first "${1}." up to the next space or the end. For
        /// example, "/out:${1}.xml /v" gives "xml". Null is returned when the arguments are empty,
        /// lack the pattern, or the pattern is followed directly by a space or the end.
        /// </summary>
        private static String GetOutFileExtension(String arguments)
        {
            if (!String.IsNullOrEmpty(arguments) && arguments.Contains(OutFileExtensionPattern))
            {
                int start = arguments.IndexOf(OutFileExtensionPattern) + OutFileExtensionPattern.Length;
                StringBuilder extStr = new StringBuilder();
                while ((start < arguments.Length) && (arguments[start] != ' '))
                {
                    extStr.Append(arguments[start]);
                    ++start;
                }
                if (extStr.Length > 0)
                    return extStr.ToString();
            }
            return null;
        }

        /// <summary>
        /// An ArgumentException from GetToolHomePath is traced and turned into null for
        /// IsToolPathValid and CreateProcess.
        /// </summary>
        private static String GetToolPath(GenericConfigData configData)
        {
            try
            {
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("The CUSTOM_TOOL path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        /// <summary>
        /// Deletes the tool's own output file in the project folder, only when an extension is
        /// known, and always checks for the console log.
        /// </summary>
        private void ClearLogs(ProjectInfo info)
        {
            string logFileName = GetLogFileName(info.OutFileName);
            if (!String.IsNullOrEmpty(logFileName))
            {
                string logFile = Path.Combine(info.FullPath, logFileName);

                if (File.Exists(logFile))
                {
                    File.Delete(logFile);
                }
            }

            string consoleLogFile = Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));

            if (File.Exists(consoleLogFile))
            {
                File.Delete(consoleLogFile);
            }
        }

        /// <summary>
        /// Gives OutFileName, a dot and outFileExt, for example N.xml for extension xml, the same
        /// path that "${1}.xml" expands to; null while no extension is known.
        /// </summary>
        private String GetLogFileName(String name)
        {
            if (!String.IsNullOrEmpty(outFileExt))
                return name + "." + outFileExt;

            return null;
        }

        private static Process CreateProcess(GenericConfigData configData, string workingDirectory, string arguments)
        {
            return new Process()
            {
                StartInfo =
                {
                    WorkingDirectory = workingDirectory,
                    FileName = GetToolPath(configData),
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
        }

        /// <summary>
        /// With no configured arguments the tool is started with an empty argument string.
        /// </summary>
        private static String GetArguments(GenericConfigData configData, ProjectInfo pData)
        {
            return (String.IsNullOrEmpty(configData.Arguments)) ? string.Empty : ProcessArguments(configData.Arguments, pData.OutFileName);
        }

        /// <summary>
        /// Example: "/in:${0} /out:${1}.xml" with OutFileName N becomes "/in:N /out:N.xml";
        /// String.Replace matches literally and case-sensitively.
        /// </summary>
        private static string ProcessArguments(string arguments, string name)
        {
            arguments = arguments.Replace(ProjectNamePattern, name);
            return arguments.Replace(ProjectNameNoExtPattern, name);
        }

        /// <summary>
        /// Returns the generic header whatever the output; the buffer does not affect the text.
        /// </summary>
        private static string GetProblemText(string outputBuffer)
        {
            return FilesystemUIResources.AnalysisErrorMsgGenericHeader;
        }

        /// <summary>
        /// Gives names like N.custom.tool.console.log, distinct from the FxCop console log suffix,
        /// so both can sit in one project folder.
        /// </summary>
        static private string GetConsoleLogFileName(string name)
        {
            return name + ".custom.tool.console.log";
        }

        /// <summary>
        /// Builds one element named by GENERIC_TOOL_PROBLEM_ID with projectname, projectpath and
        /// outputfilepath attributes; OpenOutputFile reads outputfilepath back.
        /// </summary>
        private string GetXMLData(ProjectInfo info)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement ele = doc.CreateElement(GENERIC_TOOL_PROBLEM_ID);
            XmlAttribute attri = doc.CreateAttribute(ProjectNameAttribute);
            attri.Value = info.ProjectName;
            ele.Attributes.Append(attri);
            attri = doc.CreateAttribute(ProjectPathAttribute);
            attri.Value = info.ProjectPath;
            ele.Attributes.Append(attri);
            attri = doc.CreateAttribute(OutputfilePathAttribute);
            attri.Value = GetLogFilePath(info);
            ele.Attributes.Append(attri);
            doc.AppendChild(ele);
            return doc.InnerXml;
        }

        /// <summary>
        /// Prefers the tool's own output file, then the console log, otherwise null; File.Exists
        /// returns false for a null path, so an unknown extension goes straight to the console log.
        /// </summary>
        private string GetLogFilePath(ProjectInfo info)
        {
            string logFileName = GetLogFileName(info.OutFileName);
            string filePath = null;
            if (!String.IsNullOrEmpty(logFileName))
            {
                filePath = Path.Combine(info.FullPath, logFileName);
            }

            if (!File.Exists(filePath))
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
