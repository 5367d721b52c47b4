using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// The configuration a code tool runs with, as the process configuration of a flow target
    /// gives it: where the tool is, what to run and with which arguments, and the projects the
    /// change sets to deliver touch.
    /// </summary>
    public abstract class ToolConfigData
    {
        protected ToolConfigData(bool overrulable)
        {
            IsOverrulable = overrulable;
        }

        /// <summary>
        /// False when the arguments of the configuration must be used as given.
        /// </summary>
        public bool IsOverrulable { get; private set; }

        /// <summary>
        /// The id of the tool that runs this configuration (ICodeTool.ToolID).
        /// </summary>
        public abstract string ToolID { get; }

        /// <summary>
        /// The folder of the tool, or an environment variable naming it.
        /// </summary>
        public abstract string ToolHome { get; }

        public abstract string ToolName { get; }

        public abstract string Arguments { get; }

        /// <summary>
        /// The executable run in the tool's folder.
        /// </summary>
        public abstract string Command { get; }

        /// <summary>
        /// The projects of the solution the changes to deliver touch; set before the tool runs.
        /// </summary>
        public ProjectInfo[] EffectedProjects { get; set; }
    }
}
