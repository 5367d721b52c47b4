/*
 * Holds one visibility setting as plain mutable strings: the kind of visibility, the ID of the
 * item it defers to, and an optional name to show for that item. The constructors only prefill
 * these three properties.
 */
namespace com.ibm.team.scm.common {
    public class SourceArtifactVisibility {

        public SourceArtifactVisibility () {}

        public SourceArtifactVisibility(string visibility, string defersToItemId){
            this.Visibility = visibility ;
            this.DefersToItemId = defersToItemId ;
        }

        public SourceArtifactVisibility(string visibility, string defersToItemId, string optionalDeferToName){
            this.Visibility = visibility ;
            this.DefersToItemId = defersToItemId ;
            this.OptionalDeferToName = optionalDeferToName ;
        }

        public string Visibility {
            get; set; 
        }

        public string DefersToItemId {
            get; set; 
        }

        /// <summary>
        /// Working copies show this name next to the visibility when they cannot derive a parent
        /// area name themselves.
        /// </summary>
        public string OptionalDeferToName {
            get; set;
        }
    }
}
