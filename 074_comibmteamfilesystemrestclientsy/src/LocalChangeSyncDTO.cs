/*
 * Describes one local change in a sandbox. It carries change kind flags, several path strings, the
 * target versionable item and state ids, and an item type. As in ChangeSyncDTO, each kind is its
 * own bool, so combinations such as a move that also changes content can be represented. No member
 * is computed, so all the paths must be filled in by whoever builds the object.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class LocalChangeSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "additionType", Order = 1)]
        public bool AdditionType { get; set; }

        [DataMember(Name = "attributesType", Order = 2)]
        public bool AttributesType { get; set; }

        [DataMember(Name = "contentType", Order = 3)]
        public bool ContentType { get; set; }

        [DataMember(Name = "deletionType", Order = 4)]
        public bool DeletionType { get; set; }

        [DataMember(Name = "id", Order = 5)]
        public int Id { get; set; }

        [DataMember(Name = "moveType", Order = 6)]
        public bool MoveType { get; set; }

        [DataMember(Name = "name", Order = 7)]
        public string Name { get; set; }

        /// <summary>
        /// OriginalPath, Path, ResultingPath and SandboxPath are four independent strings, with no
        /// rule here relating them or requiring ResultingPath to differ from OriginalPath when
        /// MoveType is true.
        /// </summary>
        [DataMember(Name = "originalPath", Order = 8)]
        public string OriginalPath { get; set; }

        [DataMember(Name = "path", Order = 9)]
        public string Path { get; set; }

        [DataMember(Name = "resultingPath", Order = 10)]
        public string ResultingPath { get; set; }

        [DataMember(Name = "sandboxPath", Order = 11)]
        public string SandboxPath { get; set; }

        /// <summary>
        /// These two target ids read as null when absent.
        /// </summary>
        [DataMember(Name = "targetVersionableItemId", Order = 12)]
        public string TargetVersionableItemId { get; set; }

        [DataMember(Name = "targetVersionableStateId", Order = 13)]
        public string TargetVersionableStateId { get; set; }

        [DataMember(Name = "versionableItemType", Order = 14)]
        public string VersionableItemType { get; set; }
    }
}
