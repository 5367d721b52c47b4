/*
 * Describes an iteration type scoped to a project area, with an id, name, summary, detailed
 * Content and an archived flag. Iteration and IterationTypeCacheItem refer to it through
 * IIterationTypeHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class IterationType : com.ibm.team.repository.Auditable, IIterationTypeHandle
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }
        
        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }
        
        [DataMember(Name = "descSummary", Order = 3)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 4)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        /// <summary>
        /// An absent archived element leaves the default false.
        /// </summary>
        [DataMember(Name = "archived", Order = 5)]
        public bool Archived { get; set; }
        
        [DataMember(Name = "internalProjectArea", Order = 6)]
        public IProjectAreaHandle InternalProjectArea { get; set; }
        
    }
}
