using System;
using System.Collections.Generic;

namespace com.ibm.team.process.common.events
{
    /// <summary>
    /// The project areas a process event is about (connected, disconnected, logged in or out,
    /// refreshed).
    /// </summary>
    public class ProjectAreaOperationEventArgs : EventArgs
    {
        private readonly List<ProjectAreaWorkingCopy> projectAreas;

        public ProjectAreaOperationEventArgs(List<ProjectAreaWorkingCopy> projectAreas)
        {
            this.projectAreas = projectAreas;
        }

        /// <summary>
        /// The list given to the constructor (not a copy).
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetProjectAreas()
        {
            return projectAreas;
        }
    }
}
