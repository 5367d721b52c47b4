using System.Collections.Generic;
using System.Globalization;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// A project area as the client holds it: the repository it lives in, the data the server sent
    /// (<see cref="DTO"/>), its state in this client, and the team areas read for it so far.
    /// </summary>
    public class ProjectAreaWorkingCopy
    {
        /// <summary>
        /// The team areas of this project area as last read from the server (empty until they are
        /// read, and cleared when the repository logs out).
        /// </summary>
        public List<TeamAreaWorkingCopy> teamAreas = new List<TeamAreaWorkingCopy>();

        public ProjectAreaWorkingCopy(ITeamRepository repository, ProjectAreaDTO dto)
        {
            this.Parent = repository;
            this.DTO = dto;
            this.State = ProjectAreaState.STATE_INITIAL;
            UpdateDisplayName();
        }

        /// <summary>
        /// The repository that holds the project area.
        /// </summary>
        public ITeamRepository Parent { get; private set; }

        /// <summary>
        /// The project area data. After replacing it, call <see cref="ProjectAreaDTOChanged"/> so
        /// the display name follows.
        /// </summary>
        public ProjectAreaDTO DTO { get; set; }

        public ProjectAreaState State { get; set; }

        /// <summary>
        /// The repository's display name followed by the project area name, which tells apart
        /// project areas of the same name on different servers.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Called after <see cref="DTO"/> was replaced.
        /// </summary>
        public void ProjectAreaDTOChanged()
        {
            UpdateDisplayName();
        }

        /// <summary>
        /// Called after the repository connection was renamed.
        /// </summary>
        public void RepositoryNameChanged()
        {
            UpdateDisplayName();
        }

        private void UpdateDisplayName()
        {
            string name = DTO != null ? DTO.Name : null;
            string repositoryName = Parent != null && Parent.ConnectionInfo != null ? Parent.ConnectionInfo.DisplayName : null;
            if (string.IsNullOrEmpty(repositoryName))
                DisplayName = name;
            else
                DisplayName = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", repositoryName, name);
        }
    }
}
