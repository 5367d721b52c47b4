/*
 * Groups item handles into added, removed and identical arrays, and lists changed items as
 * BaselineMemberComparison entries carrying prior and after state identifiers.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class BaselineComparison : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Interface-typed elements serialize only when their concrete handle types are known to
        /// the serializer.
        /// </summary>
        [DataMember(Name="addedItems", Order=1)]    
        public IAuditableHandle[] AddedItems { get; set; }
        [DataMember(Name="removedItems", Order=2)]    
        public IAuditableHandle[] RemovedItems { get; set; }
        [DataMember(Name="identicalItems", Order=3)]    
        public IAuditableHandle[] IdenticalItems { get; set; }
        [DataMember(Name="changedItems", Order=4)]    
        public BaselineMemberComparison[] ChangedItems { get; set; }
    }
}
