using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.ui.resources;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// Search view object for Stream/Workspaces
    /// </summary>
    public class WorksapceStreamViewObject : ISearchResultObject {
        private Value dto;
        private readonly string repoURL;
        private bool isStream;
        private readonly string icon;
        private readonly string ownerIcon;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="repoURL"></param>
        /// <param name="isStream"></param>
        /// <param name="owner"></param>
        /// <param name="visibility"></param>
        public WorksapceStreamViewObject(Value dto, string repoURL, bool isStream, OwnerType owner, SourceArtifactVisibility visibility) {
            this.dto = dto;
            this.repoURL = repoURL;
            this.isStream = isStream;
            // Icon paths are relative and start with "..\\".
            this.icon = isStream ? "..\\images\\stream_obj.gif" : "..\\images\\workspace_obj.gif";
            this.ownerIcon = GetIcon(owner);
            // The display string is computed once here, so replacing DTO later does not update
            // Visibility.
            this.Visibility = VisibilityUtils.GetDisplayStringForVisibility(visibility.Visibility, visibility.OptionalDeferToName);
        }

        /// <summary>
        /// An unknown owner type gives a null owner icon.
        /// </summary>
        private string GetIcon(OwnerType owner) {
            switch(owner) {
                case OwnerType.OWNER_PROJECT:
                    return @"..\" + FilesystemImageCollection.PROJECT_AREA;
                case OwnerType.OWNER_TEAM:
                    return @"..\" + FilesystemImageCollection.TEAM_AREA;
                case OwnerType.OWNER_CONTRIBUTOR:
                    return @"..\" + FilesystemImageCollection.USER;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the style to be used to render this item in the result table.
        /// </summary>
        public string FontStyle {
            get {
                return "Normal";
            }
        }

        /// <summary>
        /// Gets and sets the DTO of the workspace or stream.
        /// </summary>
        public Value DTO {
            get {
                return dto;
            }
            set {
                dto = value;
            }
        }

        /// <summary>
        /// Setting to true stars a shared stream
        /// </summary>
        public bool IsStream {
            get {
                return isStream;
            }
            // Setting IsStream after construction leaves Icon unchanged, because the icon was
            // fixed in the constructor.
            set {
                isStream = value;
            }
        }

        /// <summary>
        /// Gets the repository URL.
        /// </summary>
        public string RepositoryURL {
            get {
                return repoURL;
            }
        }

        public string ObjectType {
            get {
                // A fixed type tag, spelled as shown.
                return "WorksapceOrStream";
            }
        }

        public string Name {
            get;
            set;
        }

        public string Owner {
            get;
            set;
        }

        /// <summary>
        /// Gets the read visibility of the workspace.
        /// </summary>
        public string Visibility {
            get;
            private set;
        }

        public string Icon {
            get {
                return icon;
            }
        }

        public string OwnerIcon {
            get {
                return ownerIcon;
            }
        }
    }
}
