/*
 * Links a change set to a work item through an int Id, a display label and the work item's item
 * id.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class WorkItemSyncDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Id and WorkItemItemId are separate fields: one is an int, the other an opaque string.
        /// </summary>
        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }

        [DataMember(Name = "label", Order = 2)]
        public string Label { get; set; }

        [DataMember(Name = "workItemItemId", Order = 3)]
        public string WorkItemItemId { get; set; }
    }
}
