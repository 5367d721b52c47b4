using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;

using FilesystemUIResources = com.ibm.team.filesystem.ui.resources.FilesystemUIResources;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// Shared run of a unit test tool before a deliver: the tool runs once over the solution's
    /// tests, and a non-zero exit code becomes advice that shows the tool's output and offers to
    /// open its results file. Subclasses give the arguments, the results file and the text of the
    /// advice.
    /// </summary>
    public abstract class AbstractUnitTestTool : ICodeTool
    {
        private const string OutputfilePathAttribute = "outputfilepath";

        protected AbstractUnitTestTool()
        {
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        /// <summary>
        /// The command line arguments of a run; may create the results file name.
        /// </summary>
        protected abstract string GetArguments(AbstractUnitTestToolConfigData configData);

        /// <summary>
        /// The results file of the last run built by GetArguments.
        /// </summary>
        protected abstract string GetOutPutFileName(AbstractUnitTestToolConfigData configData);

        /// <summary>
        /// The problem id the advice of a failed run carries.
        /// </summary>
        protected abstract string GetAdviseProblemID();

        /// <summary>
        /// The text of the advice of a failed run, from the tool's console output (null when it
        /// wrote none).
        /// </summary>
        protected abstract string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer);

        public abstract String ToolID { get; }

        public abstract ToolConfigData GetToolData(bool overrulable, String toolDataXML);

        /// <summary>
        /// Runs the tool and returns the advice of a failed run, or null when the tests passed.
        /// </summary>
        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            AbstractUnitTestToolConfigData configData = toolConfigData as AbstractUnitTestToolConfigData;
            if (configData == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Config data is not unit test tool data");
                return null;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemUIResources.UnitTestRunMsg, configData.ToolName), 1);
            try
            {
                CodeToolUtil.OutputBuffer outBuf = new CodeToolUtil.OutputBuffer();
                CodeToolUtil.OutputBuffer errorBuf = new CodeToolUtil.OutputBuffer();
                Process p = new Process()
                {
                    StartInfo =
                    {
                        WorkingDirectory = GetWorkingDirectory(configData),
                        FileName = GetToolPath(configData),
                        Arguments = GetArguments(configData),
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }
                };
                p.OutputDataReceived += outBuf.ReadHandler;
                p.ErrorDataReceived += errorBuf.ReadHandler;
                p.Start();
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                if (p.ExitCode == 0)
                {
                    return null;
                }
                RTCTrace.Msg(TraceLevel.Info, String.Format("{0} ended with exit code {1}", configData.ToolName, p.ExitCode));
                List<SubOperationData> errData = new List<SubOperationData>(1);
                errData.Add(new SubOperationData(string.Empty)
                {
                    Severity = Severity.ERROR,
                    Message = String.Format(FilesystemUIResources.UnitTestRunFailedMsg, configData.ToolName),
                    Problem = FilesystemUIResources.UnitTestErrorMsgGenericHeader,
                    Data = GetXMLData(GetOutPutFileName(configData)),
                    Reason = GetProblemText(configData, outBuf.Buffer)
                });
                return errData;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public bool IsToolPathValid(ToolConfigData configData)
        {
            return (configData is AbstractUnitTestToolConfigData) && CodeToolUtil.IsValidFile(GetToolPath((AbstractUnitTestToolConfigData)configData));
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            RTCTrace.Msg(TraceLevel.Error, "Unit test tool command not found");
            return new SubOperationData(string.Empty)
            {
                Message = FilesystemUIResources.UnitTestRunError,
                Problem = String.Format(FilesystemUIResources.UnitTestToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome)
            };
        }

        /// <summary>
        /// The test file of the configuration as a full path: a relative one is taken from the
        /// solution folder. Null when the configuration names none.
        /// </summary>
        protected string GetTestFilePath(AbstractUnitTestToolConfigData configData)
        {
            string testFile = configData.TestFile;
            if (String.IsNullOrEmpty(testFile))
            {
                return null;
            }
            if (Path.IsPathRooted(testFile))
            {
                return testFile;
            }
            return Path.Combine(ScmUtil.GetSolutionDirectory(), testFile);
        }

        private static string GetWorkingDirectory(AbstractUnitTestToolConfigData configData)
        {
            string solutionDirectory = ScmUtil.GetSolutionDirectory();
            return String.IsNullOrEmpty(solutionDirectory) ? Environment.CurrentDirectory : solutionDirectory;
        }

        private static string GetToolPath(AbstractUnitTestToolConfigData configData)
        {
            try
            {
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("The unit test tool path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        /// <summary>
        /// The advice data of a failed run: an element named by the problem id, with the results
        /// file the open-log action opens.
        /// </summary>
        private string GetXMLData(string outputFile)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement ele = doc.CreateElement(GetAdviseProblemID());
            XmlAttribute attri = doc.CreateAttribute(OutputfilePathAttribute);
            attri.Value = (outputFile != null && File.Exists(outputFile)) ? outputFile : String.Empty;
            ele.Attributes.Append(attri);
            doc.AppendChild(ele);
            return doc.InnerXml;
        }

        /// <summary>
        /// Adds the open-log action to the advice of this tool's failed runs.
        /// </summary>
        private void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            string problem = CodeToolUtil.GetAdviceProblemId(e.Data);
            if (GetAdviseProblemID().Equals(problem))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, OpenOutputFile));
            }
        }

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
    }
}
