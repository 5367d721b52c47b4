/*
 * Pairs each of three sync view settings with a matching Default member: two bool toggles and one
 * int change limit per change set.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewFiltersDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "allFlowTargets", Order = 1)]
        public bool AllFlowTargets { get; set; }

        [DataMember(Name = "allFlowTargetsDefault", Order = 2)]
        public bool AllFlowTargetsDefault { get; set; }

        /// <summary>
        /// An int limit that reads as 0 when the key is missing; nothing here treats 0 specially or
        /// falls back to MaxNumberChangesShownInChangeSetDefault.
        /// </summary>
        [DataMember(Name = "maxNumberChangesShownInChangeSet", Order = 3)]
        public int MaxNumberChangesShownInChangeSet { get; set; }

        [DataMember(Name = "maxNumberChangesShownInChangeSetDefault", Order = 4)]
        public int MaxNumberChangesShownInChangeSetDefault { get; set; }

        [DataMember(Name = "showAllBaselines", Order = 5)]
        public bool ShowAllBaselines { get; set; }

        [DataMember(Name = "showAllBaselinesDefault", Order = 6)]
        public bool ShowAllBaselinesDefault { get; set; }
    }
}
