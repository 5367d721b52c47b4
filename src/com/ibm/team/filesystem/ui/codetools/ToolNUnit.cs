/*
 * Describes the NUnit test tool as one shared instance and builds the nunit-console command line
 * for it. GetArguments joins the configured arguments, the quoted test file path and an /xml
 * option that points at a new temporary results path. It stores that path in testResultsFile, and
 * GetOutPutFileName later returns the same path. The output file therefore always reflects the
 * most recent GetArguments call and is null before the first one. GetToolData wraps the tool's id,
 * name and executable in an NUnitToolConfigData, and GetProblemText turns captured console output
 * into a failure message.
 */
namespace com.ibm.team.filesystem.ui.codetools
{
    using System;
    using System.IO;
    using com.ibm.team.filesystem.ui.resources;
    using System.Text;
    using com.ibm.team.filesystem.ui.core;

    /**
    * This class defines the properties about a test tool, and can be used to 
    * create proper data objects to be used by the C# APIs to communicate with
    * the server.
    */
    public class ToolNUnit : AbstractUnitTestTool {

        // We use SingletonPattern here. Code your own logic to constuct new tools if needed.
        public static ToolNUnit DefaultInstance = new ToolNUnit();

        private const string TOOL_ID = "com.ibm.team.scm.vsclient.nunit";
        private const string TOOL_NAME = "NUnit";
        private const string TOOL_CMD = "nunit-console.exe";

        private const String MSTEST_PROBLEM_ID = "nunit_run_failed_error";

        /// <summary>
        /// Only CreateTestResultsFile sets this field; it carries state from building the arguments
        /// to reporting the output file, so the single instance holds one results path at a time.
        /// </summary>
        private string testResultsFile;

        private ToolNUnit() {
        }

        /*
         * Get NUnit Arguments. 
         */
        protected override string GetArguments(AbstractUnitTestToolConfigData configData) {
            string commandArgs = configData.Arguments;
            string testFile = GetTestFilePath(configData);
            StringBuilder builder = new StringBuilder(); 
            
            if (!String.IsNullOrEmpty(commandArgs)) {
                builder.Append(commandArgs);
            }
            if (!string.IsNullOrEmpty(testFile)) {
                // The path is quoted so that spaces in it survive; when no configured arguments
                // were appended, the result begins with this leading space.
                builder.Append(String.Format(" \"{0}\"", testFile));
            }
            
            // Every call makes a new results path, so each run writes to its own file. Example:
            // arguments "/run:X" and test file C:\t\a.dll give /run:X "C:\t\a.dll"
            // /xml="<temp>.xml" /nodots /nologo.
            CreateTestResultsFile();
            builder.Append(String.Format(" /xml=\"{0}\"", this.testResultsFile));
            builder.Append(" /nodots");
            builder.Append(" /nologo");

            return builder.ToString();
        }

        public override string ToolID {
            get { return TOOL_ID; }
        }

        public override ToolConfigData GetToolData(bool overrulable, string toolDataXML) {
            ToolConfigData result;
            result = new NUnitToolConfigData(overrulable, toolDataXML, TOOL_ID, TOOL_NAME, TOOL_CMD);
            return result;
        }

        protected override string GetOutPutFileName(AbstractUnitTestToolConfigData configData) {
            return this.testResultsFile;
        }

        protected override string GetAdviseProblemID() {
            return MSTEST_PROBLEM_ID;
        }

        protected override string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer) {
            // If there's no output, still display an error message.
            if (outputBuffer != null) {
                StringBuilder readableOPBuilder = new StringBuilder();

                // Only CRLF separates lines here, and blank lines are dropped; at most the first
                // 25 remaining lines are kept, so 40 lines of output yield 25.
                string[] opLines = outputBuffer.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; (i < opLines.Length) && (i < 25); i++) {
                    readableOPBuilder.AppendLine(opLines[i]);
                }

                return String.Format("{0} \n {1} \n {2}",
                    String.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName),
                    readableOPBuilder,
                    FilesystemUIResources.OpenLogFileMsg);
            } else {
                return String.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName);
            }
        }

        private void CreateTestResultsFile() {
            // GetTempFileName supplies a unique name in the user's temp folder, and ".xml" is
            // appended to it.
            this.testResultsFile = Path.GetTempFileName() + ".xml";
        }


    }

}
