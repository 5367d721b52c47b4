/*
 * Carries one conflict as a plain value: several state identifiers held as strings, the
 * versionable involved, an incidental flag and any item-specific merge details. Members are
 * written in their Order sequence, one to nine, under the given element names. Renaming a property
 * changes nothing on the wire, but editing Name or Order does.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Conflict : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="oldCurrent", Order=1)]
        public string OldCurrent
        {
            get;
            set;
        }

        [DataMember(Name="selectedContributorStateId", Order=2)]
        public string SelectedContributorStateId
        {
            get;
            set;
        }

        [DataMember(Name="commonAncestorStateId", Order=3)]
        public string CommonAncestorStateId
        {
            get;
            set;
        }

        [DataMember(Name="proposedContributorStateId", Order=4)]
        public string ProposedContributorStateId
        {
            get;
            set;
        }

        [DataMember(Name="versionable", Order=5)]
        public IVersionableHandle Versionable
        {
            get;
            set;
        }

        [DataMember(Name="originalSelectedContributorStateId", Order=6)]
        public string OriginalSelectedContributorStateId
        {
            get;
            set;
        }

        [DataMember(Name="mergeStateId", Order=7)]
        public string MergeStateId
        {
            get;
            set;
        }

        /// <summary>
        /// A missing element leaves this false, since the member is not marked required.
        /// </summary>
        [DataMember(Name="incidental", Order=8)]
        public bool Incidental
        {
            get;
            set;
        }

        [DataMember(Name="itemSpecificMergeDetails", Order=9)]
        public MergeDetail[] ItemSpecificMergeDetails
        {
            get;
            set;
        }

    }

}
