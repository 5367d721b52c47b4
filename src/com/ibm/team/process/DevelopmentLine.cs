/*
 * Describes a development line: a named, archivable item in a project area that lists its
 * iterations and marks one as current. Iterations and the project area are declared through handle
 * interfaces, so either a handle or a full item implementing that interface fits.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class DevelopmentLine : com.ibm.team.repository.Auditable, IDevelopmentLineHandle
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        
        [DataMember(Name = "id", Order = 2)]
        public string Id { get; set; }
        
        [DataMember(Name = "internalIterations", Order = 3)]
        public IIterationHandle[] InternalIterations {get; set; }
        
        [DataMember(Name = "descSummary", Order = 4)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 5)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        [DataMember(Name = "internalProjectArea", Order = 6)]
        public IProjectAreaHandle InternalProjectArea { get; set; }
        
        /// <summary>
        /// An absent archived element leaves the default false.
        /// </summary>
        [DataMember(Name = "archived", Order = 7)]
        public bool Archived { get; set; }
        
        /// <summary>
        /// Set separately from InternalIterations, and nothing in this class checks that the
        /// current iteration appears in that array.
        /// </summary>
        [DataMember(Name = "internalCurrentIteration", Order = 8)]
        public IIterationHandle InternalCurrentIteration { get; set; }
        
        /// <summary>
        /// Start and end dates are kept as raw strings, and nothing here parses them or checks that
        /// start comes before end.
        /// </summary>
        [DataMember(Name = "internalStartDate", Order = 9)]
        public string InternalStartDate { get; set; }
        
        [DataMember(Name = "internalEndDate", Order = 10)]
        public string InternalEndDate { get; set; }
        
    }
}
