/*
 * Pairs an IterationType with an Iteration. Both are concrete classes rather than handle
 * interfaces, so each is serialized in full inside this value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class CurrentIterationInfo : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "internalIterationType", Order = 1)]
        public IterationType InternalIterationType { get; set; }
        
        [DataMember(Name = "internalIteration", Order = 2)]
        public Iteration InternalIteration { get; set; }
        
    }
}
