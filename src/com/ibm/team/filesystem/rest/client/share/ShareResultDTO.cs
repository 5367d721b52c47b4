/*
 * Reports a share result: a cancelled flag, ids of committed change sets, commit and sandbox
 * update dilemma objects, and arrays of MultipleSandboxShareDTO and ShareOverlapDTO from this
 * namespace. The dilemma objects and arrays are null when their members are absent, and cancelled
 * then reads false.
 */
namespace com.ibm.team.filesystem.rest.client.share
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.share")]
    public class ShareResultDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="cancelled", Order=1)]
        public bool Cancelled { get; set; }
        [DataMember(Name="changeSetsCommitted", Order=2)]
        public string[] ChangeSetsCommitted { get; set; }
        [DataMember(Name="commitDilemma", Order=3)]
        public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
        [DataMember(Name="multipleSandboxShares", Order=4)]
        public MultipleSandboxShareDTO[] MultipleSandboxShares { get; set; }
        [DataMember(Name="sandboxUpdateDilemma", Order=5)]
        public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
        [DataMember(Name="shareOverlaps", Order=6)]
        public ShareOverlapDTO[] ShareOverlaps { get; set; }
    }
}
