/*
 * Describes one conflict on a versionable item. It holds up to four versionable state ids, the
 * common ancestor, original selected, proposed and selected, together with three conflict type
 * strings, a kind, a name, path hints and two bools saying whether content or properties conflict.
 * All values are plain strings and bools with no validation in this class.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ConflictSyncDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Each state id is a separate nullable string, and nothing here requires any of them to be
        /// present.
        /// </summary>
        [DataMember(Name = "commonAncestorVersionableStateId", Order = 1)]
        public string CommonAncestorVersionableStateId { get; set; }

        /// <summary>
        /// ConflictType, ConflictTypeOutgoing and ConflictTypeProposed are free strings rather than
        /// an enum, so the serializer accepts any value and leaves the interpretation to the
        /// reader.
        /// </summary>
        [DataMember(Name = "conflictType", Order = 2)]
        public string ConflictType { get; set; }

        [DataMember(Name = "conflictTypeOutgoing", Order = 3)]
        public string ConflictTypeOutgoing { get; set; }

        [DataMember(Name = "conflictTypeProposed", Order = 4)]
        public string ConflictTypeProposed { get; set; }

        /// <summary>
        /// ContentConflict and PropertyConflict are independent bools, and both may be true for the
        /// same conflict.
        /// </summary>
        [DataMember(Name = "contentConflict", Order = 5)]
        public bool ContentConflict { get; set; }

        [DataMember(Name = "id", Order = 6)]
        public int Id { get; set; }

        [DataMember(Name = "kind", Order = 7)]
        public string Kind { get; set; }

        [DataMember(Name = "name", Order = 8)]
        public string Name { get; set; }

        [DataMember(Name = "newPathHint", Order = 9)]
        public string NewPathHint { get; set; }

        [DataMember(Name = "originalSelectedContributorVersionableStateId", Order = 10)]
        public string OriginalSelectedContributorVersionableStateId { get; set; }

        [DataMember(Name = "pathHint", Order = 11)]
        public string PathHint { get; set; }

        [DataMember(Name = "propertyConflict", Order = 12)]
        public bool PropertyConflict { get; set; }

        [DataMember(Name = "proposedContributorVersionableStateId", Order = 13)]
        public string ProposedContributorVersionableStateId { get; set; }

        [DataMember(Name = "selectedContributorVersionableStateId", Order = 14)]
        public string SelectedContributorVersionableStateId { get; set; }

        [DataMember(Name = "versionableItemId", Order = 15)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "versionableItemType", Order = 16)]
        public string VersionableItemType { get; set; }


    }
}
