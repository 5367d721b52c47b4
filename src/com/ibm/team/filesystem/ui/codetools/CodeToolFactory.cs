using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// The code tools the client can run before a deliver, by tool id. The package adds the tools
    /// at start; the analyzer asks for the configuration of the tool a flow target's process
    /// names and runs it.
    /// </summary>
    public class CodeToolFactory
    {
        public static readonly CodeToolFactory DefaultInstance = new CodeToolFactory();

        private readonly Dictionary<string, ICodeTool> tools = new Dictionary<string, ICodeTool>();

        private CodeToolFactory()
        {
        }

        /// <summary>
        /// Adds a tool, in place of a tool added before with the same id.
        /// </summary>
        public void AddTool(ICodeTool tool)
        {
            lock (tools)
            {
                tools[tool.ToolID] = tool;
            }
        }

        private ICodeTool GetTool(string toolID)
        {
            ICodeTool tool = null;
            if (toolID != null)
            {
                lock (tools)
                {
                    tools.TryGetValue(toolID, out tool);
                }
            }
            return tool;
        }

        /// <summary>
        /// The configuration of the tool with the id from the given XML, or null when no such tool
        /// was added.
        /// </summary>
        public ToolConfigData GetConfigData(string toolID, bool overrulable, string toolDataXML)
        {
            ICodeTool tool = GetTool(toolID);
            if (tool == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("No code tool with the id {0}", toolID));
                return null;
            }
            return tool.GetToolData(overrulable, toolDataXML);
        }

        /// <summary>
        /// Runs the tool with the id on the configuration and returns its advice: that the tool
        /// is not found when its path is not valid, otherwise what the run reported (null when
        /// nothing).
        /// </summary>
        public List<SubOperationData> Analyse(ToolConfigData configData, string toolID)
        {
            ICodeTool tool = GetTool(toolID);
            if (tool == null || configData == null)
            {
                return null;
            }
            if (!tool.IsToolPathValid(configData))
            {
                SubOperationData notFound = tool.RaiseToolNotFound(configData);
                return notFound == null ? null : new List<SubOperationData> { notFound };
            }
            return tool.Execute(configData, new NullProgressMonitor());
        }
    }
}
