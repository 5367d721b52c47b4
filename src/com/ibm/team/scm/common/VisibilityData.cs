/*
 * Holds the visibility being edited for a source artifact together with the process areas it can
 * be scoped to. Visibility, DefersToItemId and DefersToName all read and write the single
 * SourceArtifactVisibility created with this object, so changes made through Artifact show through
 * them too. The string constants are the raw visibility kinds that other code compares against.
 * The integer constants are the read scope values that VisibilityUtils maps those kinds to.
 */
using com.ibm.team.repository.common;
using System.Collections.Generic;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.common {
    public class VisibilityData {
        /// <summary>
        /// Public scope also maps to this value; kinds that match none of the three map to -1.
        /// </summary>
        public const int ReadPermissionContributorOrProjectArea = 0 ;     // read scope value derived from private visibility or project scoped visibility

        public const int ReadPermissionTeamAreaPrivate = 1 ;              // read scope value derived from team area private visibility

        public const int ReadPermissionAccessGroup = 2 ;                 // read scope value derived from access group visibility

		// On the client side, the values have to be converted to translatable names.

        public static string PUBLIC_SCOPE = "public_scope";
        
        public static string PRIVATE_SCOPE = "private_scope";
        
        public static string CONTRIBUTOR_OWNED_PROJECT_SCOPE = "contributor_deferring_scope";
        
        public static string PROCESS_AREA_OWNED_PROJECT_SCOPE = "process_area_scope";
        
        public static string TEAM_AREA_OWNED_PRIVATE_SCOPE = "team_area_private_scope";
        
        public static string ACCESS_GROUP_SCOPE = "access_group_scope";

        public static string UNKNOWN_SCOPE = "unknown_scope" ;

        private ITeamRepository repository;

        public ITeamRepository Repository {
            get { return repository; }
            set { repository = value; }
        }

        public string Visibility{
            get{
                return this.Artifact.Visibility ;
            }
            set {
                this.Artifact.Visibility = value ;
            }
        }

        /// <summary>
        /// ProcessAreasInScope returns this list itself, so callers may add entries such as team
        /// areas to it directly.
        /// </summary>
        private List<VisibilityProcessArea> processAreasInScope = new List<VisibilityProcessArea>();
         
        public List<VisibilityProcessArea> ProcessAreasInScope {
            get { return processAreasInScope ; }
        }

        public List<ProjectAreaWorkingCopy> ProjectAreasInScope {
            // Replaces the whole list, wrapping each project area as a VisibilityProcessArea
            // flagged as a project area. An empty list leaves no areas in scope.
            set {
                this.processAreasInScope.Clear() ;
                foreach(ProjectAreaWorkingCopy projectArea in value) {
                    this.processAreasInScope.Add(new VisibilityProcessArea(projectArea)) ;
                }
            }
        }

        public string DefersToItemId{
            get{
                return this.Artifact.DefersToItemId ;
            }
            set {
                this.Artifact.DefersToItemId = value ;
            }
        }

        public string DefersToName{
            get{
                return this.artifactVisibility.OptionalDeferToName ;
            }
            set {
                this.Artifact.OptionalDeferToName = value ;
            }
        }

        private SourceArtifactVisibility artifactVisibility = new SourceArtifactVisibility();

        public SourceArtifactVisibility Artifact {
          get { return this.artifactVisibility ; }
        }


        public string OwnerType { get; set; }
    }
}
