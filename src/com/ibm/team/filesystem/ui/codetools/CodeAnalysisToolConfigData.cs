using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// Configuration of a code analysis tool, which runs once per affected project except the
    /// projects the configuration excludes.
    /// </summary>
    public abstract class CodeAnalysisToolConfigData : ToolConfigData
    {
        protected CodeAnalysisToolConfigData(bool overrulable) : base(overrulable)
        {
        }

        /// <summary>
        /// Names of the projects not to analyse, or null.
        /// </summary>
        protected abstract string[] ExcludedProjects { get; }

        /// <summary>
        /// The names of the projects not to analyse, or null when the configuration excludes none.
        /// </summary>
        public List<string> GetExcludedProjects()
        {
            string[] excluded = ExcludedProjects;
            return excluded == null ? null : new List<string>(excluded);
        }
    }
}
