/*
 * Code tool that runs nothing and reports the advice stored in a DummyErrorConfigData, which turns
 * configuration errors into analysis results. It is a single shared instance with a private
 * constructor. Its path check always passes and it never raises a tool-not-found advice, since
 * there is no executable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.filesystem.ui.codetools
{
    public class DummyErrorTool : ICodeTool
    {
        public const String TOOL_ID = "com.ibm.team.com.vs.tool.AlwaysError";

        public static DummyErrorTool DefaultInstance = new DummyErrorTool();
        private DummyErrorTool() { }

        /// <summary>
        /// Returns the config's own Advises list. Any other config type is traced and yields null.
        /// </summary>
        public List<SubOperationData> Execute(ToolConfigData configData, IProgressMonitor monitor)
        {
            if (configData is DummyErrorConfigData)
            {
                return ((DummyErrorConfigData)configData).Advises;
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Error, "Config data is not of type DummyErrorConfigData");
            }
            return null;
        }
        public bool IsToolPathValid(ToolConfigData configData)
        {
            return true;
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            return null;
        }
        public String ToolID
        {
            get { return TOOL_ID; }
        }

        /// <summary>
        /// The XML is ignored, and the result starts with no advice.
        /// </summary>
        public ToolConfigData GetToolData(bool overrulable, String toolDataXML)
        {
            return new DummyErrorConfigData(overrulable);
        }
    }
}
