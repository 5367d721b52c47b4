/*
 * Describes one iteration. Iterations nest: InternalParent and InternalChildren link them into a
 * tree by handle, and InternalDevelopmentLine ties each one to its line. The class also carries
 * descriptive text, archived and deliverable flags, string dates and an iteration type handle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class Iteration : com.ibm.team.repository.Auditable, IIterationHandle
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        
        [DataMember(Name = "id", Order = 2)]
        public string Id { get; set; }
        
        /// <summary>
        /// Parent and children are independent properties. Nothing here keeps a child's
        /// InternalParent in step with its parent's InternalChildren.
        /// </summary>
        [DataMember(Name = "internalParent", Order = 3)]
        public IIterationHandle InternalParent { get; set; }
        
        [DataMember(Name = "internalChildren", Order = 4)]
        public IIterationHandle[] InternalChildren {get; set; }
        
        [DataMember(Name = "internalDevelopmentLine", Order = 5)]
        public IDevelopmentLineHandle InternalDevelopmentLine { get; set; }
        
        [DataMember(Name = "descSummary", Order = 6)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 7)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        [DataMember(Name = "archived", Order = 8)]
        public bool Archived { get; set; }
        
        /// <summary>
        /// Dates stay as the serialized strings, and no parsing or range check happens in this
        /// class.
        /// </summary>
        [DataMember(Name = "internalStartDate", Order = 9)]
        public string InternalStartDate { get; set; }
        
        [DataMember(Name = "internalEndDate", Order = 10)]
        public string InternalEndDate { get; set; }
        
        [DataMember(Name = "internalHasDeliverable", Order = 11)]
        public bool InternalHasDeliverable { get; set; }
        
        [DataMember(Name = "iterationType", Order = 12)]
        public IIterationTypeHandle IterationType { get; set; }
        
    }
}
