/*
 * A value holding the descriptive part of a process: name, summary, detailed Content and content
 * path. It is embedded in ProcessArea.InternalProcessDescription. The same fields also sit on
 * ProcessDefinition, and no code in this class copies between them.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDescription : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        
        [DataMember(Name = "descSummary", Order = 2)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 3)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        [DataMember(Name = "processContentPath", Order = 4)]
        public string ProcessContentPath { get; set; }
        
    }
}
