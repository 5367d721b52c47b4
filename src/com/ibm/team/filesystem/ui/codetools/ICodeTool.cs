using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// Contract for an external code-analysis tool. A caller can check IsToolPathValid before
    /// Execute and, when the path is not valid, report the failure through RaiseToolNotFound rather
    /// than running the tool. GetToolData builds the ToolConfigData that Execute and the path check
    /// take, so a tool provider can read extra settings from optional XML and mark whether its
    /// arguments may be overruled.
    /// </summary>
    public interface ICodeTool
    {
        /// <summary>
        /// Run a code tool.
        /// </summary>
        /// <param name="configData">The code tool's configuration including the tool path and arguments to be substituted.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Returns a list of sub-operations where errors are stored.</returns>
        List<SubOperationData> Execute(ToolConfigData configData, IProgressMonitor monitor);

        /// <summary>
        /// The path to the tool may need to be verified before running the tool.
        /// </summary>
        bool IsToolPathValid(ToolConfigData configData);

        /// <summary>
        /// If the path to the tool is not valid then this method will create a sub-operation that
        /// informs the user about a tool not found exception.
        /// </summary>
        SubOperationData RaiseToolNotFound(ToolConfigData configData);

        /// <summary>
        /// Defines the tool id, so that others can get it ot know if the tool is supported.
        /// </summary>
        String ToolID { get; }

        /// <summary>
        /// Gets the configuration that can be used to execute the tool.
        /// </summary>
        /// <param name="overrulable">False if specified arguments must be use when executing the tool. Otherwise true.</param>
        /// <param name="toolDataXML">The configuration can be defined as XML in case that the tool provider needs more info.</param>
        /// <returns>Returns a configuration that can be used to execute a code tool.</returns>
        ToolConfigData GetToolData(Boolean overrulable, String toolDataXML);
    }
}
