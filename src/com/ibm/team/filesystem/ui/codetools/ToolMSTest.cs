/*
 * Supplies the MSTest-specific parts of a unit test run to AbstractUnitTestTool: tool id and
 * config data, command-line arguments, the results file path and the failure text for the advisor.
 * GetArguments picks a new temporary .trx path on each call and stores it in testResultsFile,
 * which GetOutPutFileName then returns, so the results path is known only after the arguments have
 * been built.
 */
using System;
using System.IO;
using System.Text;

using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;

using FilesystemUIResources = com.ibm.team.filesystem.ui.resources.FilesystemUIResources;
using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.filesystem.ui.codetools
{
    public class ToolMSTest : AbstractUnitTestTool
    {
        private const String TOOL_ID = "com.ibm.team.scm.vsclient.mstest";
        private const string TOOL_NAME = "Microsoft MSTest";
        private const string TOOL_CMD = "mstest.exe";

        private const string MSTEST_PROBLEM_ID = "mstest_run_failed_error";

        /// <summary>
        /// GetProblemText copies at most 24 output lines after the start marker, at indexes
        /// currentPos+1 to currentPos+24.
        /// </summary>
        private const int MAX_ADVISOR_MESSAGE_LINES = 25;

        /// <summary>
        /// Only instance; the constructor is private and empty.
        /// </summary>
        public static ToolMSTest DefaultInstance = new ToolMSTest();

        /// <summary>
        /// Path of the .trx results file for the latest run; null until GetArguments is first
        /// called.
        /// </summary>
        private string testResultsFile;
        



        private ToolMSTest()
        {

        }

        #region AbstractUnitTestTool methods


        /// <summary>
        /// Example: configured "/testcontainer:T.dll" with metadata file M gives
        /// "/testcontainer:T.dll /testmetadata:"M" /resultsfile:"&lt;temp&gt;.trx""; every added
        /// switch starts with a space.
        /// </summary>
        protected override string GetArguments(AbstractUnitTestToolConfigData configData)
        {
            String argument = configData.Arguments;

            //Get the testmeta data file path-- for TFS.
            String testFilePath = GetTestFilePath(configData);

            StringBuilder arg = new StringBuilder();

            //Two arguments to be passed tfs and trx

            if (!String.IsNullOrEmpty(argument))
            {
                arg.Append(argument);
            }

            if (!String.IsNullOrEmpty(testFilePath))
            {
                arg.Append(String.Format(" /testmetadata:\"{0}\"", testFilePath));
            }

            // Called before the results switch is appended because it sets testResultsFile; each
            // call replaces the previous path.
            CreateTestResultsFile();
            arg.Append(String.Format(" /resultsfile:\"{0}\"", testResultsFile));

            return arg.ToString();
        }


        public override String ToolID
        {
            get
            {
                return TOOL_ID;
            }
        }

        public override ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            return new MSTestToolConfigData(overrulable, toolDataXML, TOOL_ID, TOOL_NAME, TOOL_CMD);
        }



        /// <summary>
        /// Returns the path chosen by the last GetArguments call, so it matches a run only after
        /// that run's arguments were built.
        /// </summary>
        protected override string GetOutPutFileName(AbstractUnitTestToolConfigData configData)
        {
            return testResultsFile;

        }

      
        protected override string GetAdviseProblemID()
        {
            return MSTEST_PROBLEM_ID;
        }

        protected override string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer)
        {
            if (outputBuffer != null)
            {
                StringBuilder errorMessage = new StringBuilder();
                string[] messageLines = outputBuffer.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                //Find the first occurence of the string "Starting Execution".
                int currentPos = 0;
                // If the marker is absent, currentPos ends at messageLines.Length, the copy loop
                // runs zero times, and the message holds only the header and the open-log hint.
                for (currentPos = 0; currentPos < messageLines.Length; currentPos++)
                {
                    if ("Starting execution...".Equals(messageLines[currentPos], StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                }

                for (int index = currentPos + 1; (index < messageLines.Length && index < (MAX_ADVISOR_MESSAGE_LINES + currentPos)); index++)
                {
                    errorMessage.AppendLine(messageLines[index]);

                }

                return (string.Format("{0} \n {1} \n {2}", string.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName), errorMessage, FilesystemUIResources.OpenLogFileMsg));

            }

            // Null output yields only the run-failed header.
            return string.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName);

        }
       
       

        #endregion

        #region MSTest specific methods


        private void CreateTestResultsFile()
        {
            // GetTempFileName creates an empty temporary file and returns its name; appending .trx
            // gives a separate path that does not exist yet.
            testResultsFile = Path.GetTempFileName() + ".trx";

        }
     
     

        #endregion
    }
}
