/*
 * Wraps one snapshot DTO as a search result row and carries the owning workspace wrapper and
 * repository URL with it. Name, Description and DateCreated are filled in by whoever creates it,
 * and ObjectType and FontStyle are fixed strings. DisplayName puts the name and description
 * together through a resource format string.
 */
using System.Windows;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.searchdata {
    public class SnapshotViewObject : ISearchResultObject {
        #region fields

        private Value dto;
        private string repoURL;
        private WorkspaceWrapper parentDTO;
        #endregion
        

        #region constructor
        
        public SnapshotViewObject(Value dto, WorkspaceWrapper parentDTO, string repoURL) {
            this.dto = dto;
            this.repoURL = repoURL;
            this.parentDTO = parentDTO;
        }
        #endregion


        #region properties

        public string FontStyle {
            get {
                return "Normal";
            }
        }
        public Value DTO {
            get {
                return dto;
            }
            set {
                this.dto = value;
            }
        }

        public WorkspaceWrapper ParentDTO {
            get {
                return this.parentDTO;
            }
            set {
                this.parentDTO = value;
            }
        }
        public string RepositoryURL {
            get {
                return this.repoURL;
            }
        }

        public string ObjectType {
            get {
                return "Snapshot";
            }
        }
        public string Name { get; set; }
        public string Description { get; set; }
        
        public string DisplayName { get {
            // Example: with Description null or "", DisplayName is just Name; otherwise both go
            // into the BaselineDisplayNameComment format.
            if ( ! string.IsNullOrEmpty(Description) ) {
                return string.Format(SCMUILibraryResources.BaselineDisplayNameComment, Name, Description);
            } else return Name;    
            }
        }
        /// <summary>
        /// Filled with a millisecond count when built by SnapshotSearchData.
        /// </summary>
        public long DateCreated { get; set; }
        
        #endregion
    }
}
