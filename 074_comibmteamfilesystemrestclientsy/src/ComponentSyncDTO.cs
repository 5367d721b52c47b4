/*
 * Describes one component in a sync view by aggregating other sync contracts. Incoming and
 * outgoing ChangeSetSyncDTO and BaselineSyncDTO arrays sit beside a Suspended change set list and
 * an UnresolvedFolderSyncDTO array, along with target repository and workspace fields and several
 * bool state flags. The class only carries data, so any meaning linking these flags, such as which
 * of them may be true together, is enforced elsewhere if at all.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ComponentSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "bothType", Order = 1)]
        public bool BothType { get; set; }

        [DataMember(Name = "componentName", Order = 2)]
        public string ComponentName { get; set; }

        [DataMember(Name = "componentItemId", Order = 3)]
        public string ComponentItemId { get; set; }

        /// <summary>
        /// A single id string that nothing here checks against the ids in
        /// OutgoingChangeSetsAfterBasis.
        /// </summary>
        [DataMember(Name = "currentOutgoingChangeSetItemId", Order = 4)]
        public string CurrentOutgoingChangeSetItemId { get; set; }

        [DataMember(Name = "id", Order = 5)]
        public int Id { get; set; }

        /// <summary>
        /// The incoming and outgoing arrays are separate members, and each is null when its key is
        /// absent, so readers should not assume a missing key means an empty array.
        /// </summary>
        [DataMember(Name = "incomingBaselines", Order = 6)]
        public BaselineSyncDTO[] IncomingBaselines { get; set; }

        [DataMember(Name = "incomingChangeSetsAfterBasis", Order = 7)]
        public ChangeSetSyncDTO[] IncomingChangeSetsAfterBasis { get; set; }

        [DataMember(Name = "loaded", Order = 8)]
        public bool Loaded { get; set; }

        [DataMember(Name = "localAddedType", Order = 9)]
        public bool LocalAddedType { get; set; }

        [DataMember(Name = "localRemovedType", Order = 10)]
        public bool LocalRemovedType { get; set; }

        [DataMember(Name = "outgoingChangeSetsAfterBasis", Order = 11)]
        public ChangeSetSyncDTO[] OutgoingChangeSetsAfterBasis { get; set; }

        [DataMember(Name = "outgoingBaselines", Order = 12)]
        public BaselineSyncDTO[] OutgoingBaselines { get; set; }

        [DataMember(Name = "privateType", Order = 13)]
        public bool PrivateType { get; set; }

        [DataMember(Name = "replaced", Order = 14)]
        public bool Replaced { get; set; }

        /// <summary>
        /// This member reuses ChangeSetSyncDTO, so suspended entries have exactly the same shape as
        /// incoming and outgoing ones.
        /// </summary>
        [DataMember(Name = "suspended", Order = 15)]
        public ChangeSetSyncDTO[] Suspended { get; set; }

        /// <summary>
        /// TargetRepositoryId, TargetRepositoryUrl and TargetRepositoryLoggedIn are set
        /// independently; a false TargetRepositoryLoggedIn does not clear the other target fields.
        /// </summary>
        [DataMember(Name = "targetRepositoryId", Order = 16)]
        public string TargetRepositoryId { get; set; }

        [DataMember(Name = "targetRepositoryUrl", Order = 17)]
        public string TargetRepositoryUrl { get; set; }

        [DataMember(Name = "targetRepositoryLoggedIn", Order = 18)]
        public bool TargetRepositoryLoggedIn { get; set; }

        [DataMember(Name = "targetWorkspaceItemId", Order = 19)]
        public string TargetWorkspaceItemId { get; set; }

        [DataMember(Name = "targetWorkspaceName", Order = 20)]
        public string TargetWorkspaceName { get; set; }

        [DataMember(Name = "targetAddedType", Order = 21)]
        public bool TargetAddedType { get; set; }

        [DataMember(Name = "targetRemovedType", Order = 22)]
        public bool TargetRemovedType { get; set; }

        /// <summary>
        /// Each element in turn nests conflicts and local changes (see UnresolvedFolderSyncDTO).
        /// </summary>
        [DataMember(Name = "unresolved", Order = 23)]
        public UnresolvedFolderSyncDTO[] Unresolved { get; set; }
        
        /// <summary>
        /// Order 24 places this member last in XML output; keep new members above 24 so the
        /// existing element order is preserved.
        /// </summary>
        [DataMember(Name = "isTargetStream", Order = 24)]
        public bool IsTargetStream { get; set; }
    }
}
