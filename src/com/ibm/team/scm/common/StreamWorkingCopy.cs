/*
 * Wraps a stream's Workspace DTO together with the team or project area it belongs to, and derives
 * two display strings from them. Setting DTO rebuilds DisplayName from the parent area's name and
 * the lock properties on the DTO. Setting StreamVisibility rebuilds DisplayVisibility from the
 * visibility and a defer-to name resolved through the parent areas. Both rebuilds read the parent
 * areas, so those must be set before DTO or StreamVisibility is assigned, and the constructors do
 * this.
 */
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.common {
    public class StreamWorkingCopy {
        public ITeamRepository Repository { get; private set; }

        /// <summary>
        /// U+200E, the Unicode left-to-right mark, placed just before the parenthesised parent name
        /// in DisplayName.
        /// </summary>
        private const char LRM = (char) 0x200E;

        private TeamAreaWorkingCopy teamArea;

        public TeamAreaWorkingCopy ParentTeamArea {
            get { return teamArea; }
            set { teamArea = value; }
        }

        private ProjectAreaWorkingCopy projectArea;

        public ProjectAreaWorkingCopy ParentProjectArea {
            get { return projectArea; }
            set { projectArea = value; }
        }

        private Workspace streamDTOObject = null;

        public Workspace DTO {
            get { return streamDTOObject; }

            // Each new DTO rebuilds DisplayName, so the shown name and lock text follow the DTO
            // that was just set.
            set {
                streamDTOObject = value;
                UpdateDisplayName();
            }
        }

        public string DisplayName { get; private set; }

        public SourceArtifactVisibility streamVisibility;

        public SourceArtifactVisibility StreamVisibility {
            get { return streamVisibility; }
            // The field is assigned before the name lookup because GetVisibilityDefersToName reads
            // it back through StreamVisibility. When that lookup finds no name from a parent area,
            // the setting's own OptionalDeferToName is shown instead.
            set {
                streamVisibility = value;

                string visibilityDefersToItemId = this.GetVisibilityDefersToName() != null ? this.GetVisibilityDefersToName() : StreamVisibility.OptionalDeferToName;

                DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(StreamVisibility.Visibility, visibilityDefersToItemId);
            }
        }

        public string DisplayVisibility { get; private set; }

        public StreamWorkingCopy(TeamAreaWorkingCopy teamArea, Workspace dto) {
            this.ParentTeamArea = teamArea;
            // Repository comes from two levels up: team area, then project area, then its parent.
            this.ParentProjectArea = teamArea.Parent;
            Repository = teamArea.Parent.Parent;
            this.DTO = dto;
            UpdateDisplayName();
        }

        /// <summary>
        /// ParentTeamArea stays null here, so display names and team-private lookups fall back to
        /// the project area.
        /// </summary>
        public StreamWorkingCopy(ProjectAreaWorkingCopy projectArea, Workspace dto) {
            this.ParentProjectArea = projectArea;
            Repository = projectArea.Parent;
            this.DTO = dto;
            UpdateDisplayName();
        }

        /// <summary>
        /// Chooses the name shown next to the visibility. Either project-scoped kind gives the
        /// project area's name. Team-private gives the team area's name, but only when a team area
        /// is set. Access group gives the stored OptionalDeferToName. Any other kind, or no
        /// visibility at all, gives null.
        /// </summary>
        public string GetVisibilityDefersToName() {
            if (StreamVisibility != null) {
                if (StreamVisibility.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) || StreamVisibility.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)) {
                    return ParentProjectArea.DTO.Name;
                } else if (StreamVisibility.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE) && ParentTeamArea != null) {
                    return ParentTeamArea.Name;
                } else if (StreamVisibility.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE)) {
                    return StreamVisibility.OptionalDeferToName;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "name", the left-to-right mark and "(parent)", then appends " (lock text)" when
        /// the DTO carries a lock owner user name. For example, a stream Main in team area Web
        /// gives "Main (Web)" with the mark before the parenthesis. If it is locked by another user
        /// U, LOCKED_BY formatted with U is added in a second pair of parentheses.
        /// </summary>
        public void UpdateDisplayName() {
            string parentName;
            if (ParentTeamArea != null) {
                parentName = ParentTeamArea.Name;
            } else {
                parentName = ParentProjectArea.DTO.Name;
            }

            string userName = getLockedByUserName();
            if (userName != null) {
                string str;
                if (IsLockedByLoggedInUser()) {
                    str = ScmCommonResources.LOCKED_BY_ME;
                } else {
                    str = string.Format(ScmCommonResources.LOCKED_BY, userName);
                }
                DisplayName = string.Format("{0} {3}({1}) ({2})", DTO.Name, parentName, str, LRM);
            } else {
                DisplayName = string.Format("{0} {2}({1})", DTO.Name, parentName, LRM);
            }
        }

        /// <summary>
        /// Each lock lookup scans DTO.Properties in order and returns the value of the first exact
        /// key match, or null when the key is absent.
        /// </summary>
        public string getLockedByUserName() {
            foreach (Property prop in DTO.Properties) {
                if (prop.Key.Equals("scmLockOwnerUserName")) {
                    return prop.Value;
                }
            }
            return null;
        }

        public string getLockedByContributorId() {
            foreach (Property prop in DTO.Properties) {
                if (prop.Key.Equals("scmLockOwnerContributorID")) {
                    return prop.Value;
                }
            }
            return null;
        }

        public string GetLockedByUserId() {
            foreach (Property prop in DTO.Properties) {
                if (prop.Key.Equals("scmLockOwnerUserID")) {
                    return prop.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the repository's login display name with the lock owner's user ID property
        /// using an exact, case-sensitive match. A missing lock, repository, connection info or
        /// login name yields false rather than an error.
        /// </summary>
        public bool IsLockedByLoggedInUser() {
            ITeamRepository repo = Repository;
            string lockOwnerUserId = GetLockedByUserId();
            if (lockOwnerUserId == null || repo == null || repo.ConnectionInfo == null || repo.ConnectionInfo.LoginDisplayName == null) {
                return false;
            }
            return repo.ConnectionInfo.LoginDisplayName.Equals(lockOwnerUserId);
        }
    }
}
