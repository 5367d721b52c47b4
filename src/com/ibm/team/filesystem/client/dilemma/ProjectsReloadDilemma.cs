using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// The project files an operation changes on disk, and the user's answer whether they are
    /// unloaded before and reloaded after it: true for yes, false for no, null for cancel.
    /// </summary>
    public class ProjectsReloadDilemma
    {
        public IList<String> ProjectFiles { get; set; }

        public bool? UserChoice { get; set; }

        public ProjectsReloadDilemma()
        {
            ProjectFiles = new List<String>();
        }
    }
}
