/*
 * Describes one versionable change inside a change set: before and after state ids, parent item
 * ids, path hints, item identity, a start line and a set of independent bool flags. No logic lives
 * here, and every value is exactly what the serializer or the caller put in.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeSyncDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// AddType, DeleteType, ModifyType, MoveType and NoopType are separate bools with no check
        /// between them, so several can be true at once or none at all.
        /// </summary>
        [DataMember(Name = "addType", Order = 1)]
        public bool AddType { get; set; }

        /// <summary>
        /// AfterStateId and BeforeStateId are opaque strings; an absent key leaves null rather than
        /// an empty string.
        /// </summary>
        [DataMember(Name = "afterStateId", Order = 2)]
        public string AfterStateId { get; set; }

        [DataMember(Name = "beforeStateId", Order = 3)]
        public string BeforeStateId { get; set; }

        [DataMember(Name = "contentChange", Order = 4)]
        public bool ContentChange { get; set; }

        [DataMember(Name = "deleteType", Order = 5)]
        public bool DeleteType { get; set; }

        [DataMember(Name = "id", Order = 6)]
        public int Id { get; set; }

        [DataMember(Name = "lastMergeState", Order = 7)]
        public string LastMergeState { get; set; }

        [DataMember(Name = "missingDetails", Order = 8)]
        public bool MissingDetails { get; set; }

        [DataMember(Name = "modifyType", Order = 9)]
        public bool ModifyType { get; set; }

        [DataMember(Name = "moveType", Order = 10)]
        public bool MoveType { get; set; }

        /// <summary>
        /// PathHint and NewPathHint are independent fields, and nothing here keeps them different
        /// or requires NewPathHint to be set when MoveType is true.
        /// </summary>
        [DataMember(Name = "newPathHint", Order = 11)]
        public string NewPathHint { get; set; }

        [DataMember(Name = "noopType", Order = 12)]
        public bool NoopType { get; set; }

        [DataMember(Name = "pathHint", Order = 13)]
        public string PathHint { get; set; }

        [DataMember(Name = "potentialConflict", Order = 14)]
        public bool PotentialConflict { get; set; }

        [DataMember(Name = "propertyChange", Order = 15)]
        public bool PropertyChange { get; set; }

        /// <summary>
        /// An int that reads as 0 when the key is missing, so 0 cannot be told apart from an absent
        /// value.
        /// </summary>
        [DataMember(Name = "startLine", Order = 16)]
        public int StartLine { get; set; }

        [DataMember(Name = "versionableItemId", Order = 17)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "versionableItemType", Order = 18)]
        public string VersionableItemType { get; set; }

        [DataMember(Name = "versionableName", Order = 19)]
        public string VersionableName { get; set; }
        /// <summary>
        /// Orders 20 and 21 come after every other member, so in XML output these two elements are
        /// written last; the XML DataContractSerializer reads members in Order sequence, and any
        /// renumbering changes the expected element order.
        /// </summary>
        [DataMember(Name = "beforeParentItemId", Order = 20)]
        public string BeforeParentItemId { get; set; }

        [DataMember(Name = "afterParentItemId", Order = 21)]
        public string AfterParentItemId { get; set; }
    }
}
