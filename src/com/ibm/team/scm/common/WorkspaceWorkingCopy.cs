/*
 * Pairs a workspace DTO with its repository and keeps a display string for the workspace's
 * visibility, rebuilt each time the visibility is set.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common {

    /// <summary>
    /// A workspace working copy that keeps tracks of the visibility of a workspace.
    /// </summary>
    public class WorkspaceWorkingCopy {
        private ITeamRepository parentRepository;

        public ITeamRepository Parent {
            get { return parentRepository; }
            set { parentRepository = value; }
        }

        private Workspace workspaceDTO;

        public Workspace DTO {
            get { return workspaceDTO; }
            set { workspaceDTO = value; }
        }

        public SourceArtifactVisibility workspaceVisibility;

        /// <summary>
        /// Visibility is not set here, so DisplayVisibility stays null until WorkspaceVisibility is
        /// assigned.
        /// </summary>
        public WorkspaceWorkingCopy(ITeamRepository repository, Workspace dto) {
            this.Parent = repository;
            this.DTO = dto;
        }

        public SourceArtifactVisibility WorkspaceVisibility {
            get {
                return this.workspaceVisibility;
            }

            // Unlike streams, no parent area is consulted: the defer-to name shown is the
            // setting's OptionalDeferToName as stored. Setting null clears DisplayVisibility as
            // well.
            set {
                this.workspaceVisibility = value;

                if (this.workspaceVisibility != null) {
                    this.DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(this.WorkspaceVisibility.Visibility, this.WorkspaceVisibility.OptionalDeferToName);
                } else {
                    this.DisplayVisibility = null;
                }
            }
        }

        public string DisplayVisibility { get; private set; }
    }
}
