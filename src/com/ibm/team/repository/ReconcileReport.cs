/*
 * Serializable reconcile result that holds a kind plus four Auditable states: incoming, outgoing,
 * base and merge result.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ReconcileReport : Value
    {
        [DataMemberAttribute(Name="internalKind", Order=1)]
        public ReconcileKind InternalKind { get; set; }
        /// <summary>
        /// Any of the four Auditable members can be null when its element is absent, so readers
        /// must check each one before use.
        /// </summary>
        [DataMemberAttribute(Name="incoming", Order=2)]
        public Auditable Incoming { get; set; }
        [DataMemberAttribute(Name="outgoing", Order=3)]
        public Auditable Outgoing { get; set; }
        [DataMemberAttribute(Name="base", Order=4)]
        public Auditable Base { get; set; }
        [DataMemberAttribute(Name="mergeResult", Order=5)]
        public Auditable MergeResult { get; set; }
    }

}
