/*
 * Carries one change set through the sync REST layer as a data contract. It holds author, comment,
 * component and repository strings, three int counters, an active flag and a date stored both as a
 * long and as preformatted text. It also nests arrays of ChangeFolderSyncDTO, OslcLinkDTO and
 * WorkItemSyncDTO. Each DataMember Name fixes the serialized key, so a property can be renamed
 * freely but a changed Name alters the exchanged format.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeSetSyncDTO : com.ibm.team.repository.dtos.Value
    {

        [DataMember(Name = "authorContributorItemId", Order = 1)]
        public string AuthorContributorItemId { get; set; }

        [DataMember(Name = "authorContributorName", Order = 2)]
        public string AuthorContributorName { get; set; }

        [DataMember(Name = "changeSetComment", Order = 3)]
        public string ChangeSetComment { get; set; }

        [DataMember(Name = "changeSetItemId", Order = 4)]
        public string ChangeSetItemId { get; set; }

        /// <summary>
        /// Deserialization leaves this null when the key is absent, because DataContractSerializer
        /// does not run constructors or initializers, so readers must handle null as well as an
        /// empty array.
        /// </summary>
        [DataMember(Name = "changes", Order = 5)]
        public ChangeFolderSyncDTO[] Changes { get; set; }

        [DataMember(Name = "componentItemId", Order = 6)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName", Order = 7)]
        public string ComponentName { get; set; }

        /// <summary>
        /// HiddenChanges and InaccessibleChanges are plain counts that nothing here ties to the
        /// length of Changes; an absent key reads as 0.
        /// </summary>
        [DataMember(Name = "hiddenChanges", Order = 8)]
        public int HiddenChanges { get; set; }

        [DataMember(Name = "id", Order = 9)]
        public int Id { get; set; }

        [DataMember(Name = "inaccessibleChanges", Order = 10)]
        public int InaccessibleChanges { get; set; }

        [DataMember(Name = "isActive", Order = 11)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Nothing here derives LastChangeDate and LastChangeFormattedDate from each other, so
        /// whoever builds the object must set both.
        /// </summary>
        [DataMember(Name = "lastChangeDate", Order = 12)]
        public long LastChangeDate { get; set; }

        [DataMember(Name = "lastChangeFormattedDate", Order = 13)]
        public string LastChangeFormattedDate { get; set; }

        [DataMember(Name = "oslcLinks", Order = 14)]
        public OslcLinkDTO[] OslcLinks { get; set; }

        [DataMember(Name = "repositoryId", Order = 15)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "repositoryUrl", Order = 16)]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "workItems", Order = 17)]
        public WorkItemSyncDTO[] WorkItems { get; set; }
    }
}
