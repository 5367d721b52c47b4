/*
 * Describes a baseline by int and item ids and name, a creation date as a string, an array of
 * ChangeSetSyncDTO with a changeSetsResolved flag, and the previous baseline's item id and name.
 * The previous-baseline members let a reader link one entry to another by item id.
 */
namespace com.ibm.team.filesystem.rest.client.sync
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
    public class BaselineSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="baselineId", Order=1)]
        public int BaselineId { get; set; }
        [DataMember(Name="baselineItemId", Order=2)]
        public string BaselineItemId { get; set; }
        [DataMember(Name="baselineName", Order=3)]
        public string BaselineName { get; set; }
        [DataMember(Name="changeSets", Order=4)]
        public ChangeSetSyncDTO[] ChangeSets { get; set; }
        /// <summary>
        /// ChangeSetsResolved reads false when absent, which cannot be told apart from an explicit
        /// false.
        /// </summary>
        [DataMember(Name="changeSetsResolved", Order=5)]
        public bool ChangeSetsResolved { get; set; }
        [DataMember(Name="creationDate", Order=6)]
        public string CreationDate { get; set; }
        /// <summary>
        /// Id is a second int, separate from BaselineId; the two serialize as different members.
        /// </summary>
        [DataMember(Name="id", Order=7)]
        public int Id { get; set; }
        [DataMember(Name="previousBaselineItemId", Order=8)]
        public string PreviousBaselineItemId { get; set; }
        [DataMember(Name="previousBaselineName", Order=9)]
        public string PreviousBaselineName { get; set; }
    }
}
