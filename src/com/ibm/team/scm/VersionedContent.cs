/*
 * Describes stored content by a hash string, a size, a predecessor hint string and a handle to the
 * versionable state that originally contained it.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class VersionedContent : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="stringHash", Order=1)]
        public string StringHash
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as a long, so sizes beyond the int range fit; an absent element reads as zero.
        /// </summary>
        [DataMember(Name="size", Order=2)]
        public long Size
        {
            get;
            set;
        }

        [DataMember(Name="predecessorHint", Order=3)]
        public string PredecessorHint
        {
            get;
            set;
        }

        [DataMember(Name="originalContainingState", Order=4)]
        public IVersionableHandle OriginalContainingState
        {
            get;
            set;
        }

    }

}
